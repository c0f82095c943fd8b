/*
 * Wraps one scroll area as a screen, holding the owning screen list, a device and an active flag
 * that the owning list checks before resizing it. ScreenArea must run first: it makes the scroll
 * area both the flat's element and the target of the resize, background, scroll-bar and animation
 * calls, which otherwise act on a null area. Content set later is placed inside that area and kept
 * so that Close can dispose of it. Splash animation creates an image sequence on the area, and
 * AnimeStop halts that same sequence.
 */
using System;
using System.Threading.Tasks;

using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_Media;
using SOLLALIX.View_Core;

namespace SOLLALIX.Axis_Flatland
{
    public class DiceScreen : DiceFlat
    {
        private const string Name = "DiceScreen";
        public bool atActive { get; private set; }
        protected RawScrollArea ndScrollArea { get; set; }
        protected RawElement ndContent { get; set; }
        protected RawDevice ndDevice { get; private set; }
        private SectorScreen rcScreen { get; set; }
        public override bool Resize(ResizeCommand parCommand)
        {
            return SizeMax(parCommand.atMaxWidth, parCommand.atMaxHeight);
        }
        public bool AjustScrollBar()
        {
            return ndScrollArea.AjustScrollBar();
        }
        public bool SetBackColor(string parColor, double parOpacity)
        {
            return ndScrollArea.SetBackColor(parColor, parOpacity);
        }
        public bool SetBackImage(string parFileName)
        {
            return ndScrollArea.SetBackImage(GearPath.FullPath(parFileName));
        }
        public bool AnimeStop()
        {
            bool retValue = false;
            try
            {
                // With no sequence created yet there is nothing to stop, so the result stays
                // false.
                if (ndScrollArea.ndImageSequence != null) { retValue = ndScrollArea.ndImageSequence.StopAnimation(); }
            }
            catch (Exception err) { GearViewCore.ShowException(err, Name, "AnimeStop"); }

            return retValue;
        }
        public async Task<bool> ImageAnimation(int parFrameRate, bool parForever, string atSplashScreen)
        {
            bool retValue = false;
            try
            {
                // The sequence is created on the scroll area and read back from it; if creation
                // fails, no GIF is loaded and the result is false.
                if (!ndScrollArea.CreateImageSequence()) { return retValue; }

                RawImageSequence ndSequence = ndScrollArea.ndImageSequence;
                ndSequence.LoadGif(atSplashScreen);
                ndSequence.SetAnimation(parFrameRate, parForever);
                // The frame rate and the repeat flag must be set before the awaited start, which
                // yields the sequence's own success flag.
                retValue = await ndSequence.BeginAnimation();
            }
            catch (Exception err) { GearViewCore.ShowException(err, Name, "ImageAnimation"); }
            return retValue;
        }
        public bool SetContent(string parName)
        {
            return SetContent(new RawGrid(parName));
        }
        public bool SetContent(DiceFlat parFlat)
        {
            return SetContent(parFlat.ndElement);
        }
        public bool SetContent(RawElement parElement)
        {
            // The content is kept as well as placed in the area, so that Close can close it
            // separately from the area.
            ndContent = parElement;
            return ndElement.SetContent(ndContent);
        }
        public bool ScreenArea(string parName)
        {
            return ScreenArea(new RawScrollArea(parName));
        }
        public bool ScreenArea(RawScrollArea parElement)
        {
            // The same object becomes both the base element and the typed area, which is why the
            // content setters and the resize calls reach the same control.
            ndElement = parElement;
            ndScrollArea = ndElement as RawScrollArea;
            return true;
        }
        public bool SizeMax(double parWidth, double parHeight)
        {
            return ndScrollArea.SizeMax(parWidth, parHeight);
        }
        public DiceScreen(SectorScreen parScreen, RawDevice parDevice, bool parActive)
        {
            this.rcScreen = parScreen;
            this.ndDevice = parDevice;
            this.atActive = parActive;
        }
        public override void Close()
        {
            // Content is closed before the area that holds it, and both happen before base.Close
            // releases the shared element.
            ndContent?.Close(); ndContent = null;
            ndScrollArea?.Close(); ndScrollArea = null;
            rcScreen = null;
            ndDevice = null;
            base.Close();
        }
    }
}
