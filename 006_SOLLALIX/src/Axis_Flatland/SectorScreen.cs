/*
 * Keeps a keyed list of screens, each a scroll area with a device and an active flag, and loads
 * the device list when it is built. Screens get sequential keys from the pattern "Window_{0}". A
 * resize is passed with one shared command to each active screen in list order and stops at the
 * first failure. Inactive screens are skipped, so with no active screen the result is false.
 */
using System;

using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Model_Collection;
using SOLLALIX.View_Core;
using SOLLALIX.Model_Command;

namespace SOLLALIX.Axis_Flatland
{
    public class SectorScreen : SectorNode
    {
        private const string Name = "SectorScreen";
        public DiceScreen this[int index] { get { return ValueAs<DiceScreen>(index); } }
        public DiceScreen this[string key] { get { return ValueAs<DiceScreen>(key); } }
        public SectorNode scDevice { get; private set; }
        public bool Add(string parName, RawDevice parDevice, bool parActive)
        {
            return Add(new RawScrollArea(parName), parDevice, parActive);
        }
        public bool Add(RawScrollArea parElement, RawDevice parDevice, bool parActive)
        {
            bool retValue = false;
            try
            {
                // The screen must receive its area before it is added, and it is added only when
                // ScreenArea succeeds.
                DiceScreen ndScreen = new DiceScreen(this, parDevice, parActive);
                retValue = ndScreen.ScreenArea(parElement);
                if (retValue) { retValue = Add(ndScreen); }
            }
            catch (Exception err) { GearViewCore.ShowException(err, Name, "Add"); }
            return retValue;
        }
        public bool Add(DiceScreen parScreen)
        {
            // The key comes from the pattern, so callers never pick keys and cannot clash with
            // each other.
            base.Add(SequentialKey("Window_{0}"), parScreen);
            return true;
        }
        public DiceScreen[] ArrayNode()
        {
            return ArrayOf<DiceScreen>();
        }
        public bool Resize(ResizeCommand parCommand)
        {
            bool retValue = false;
            try
            {
                foreach (DiceScreen sector in ArrayNode())
                {
                    if (sector.atActive)
                    {
                        // The same command object reaches every active screen, so any change a
                        // screen makes to it is seen by the screens after it.
                        if (!(retValue = sector.Resize(parCommand))) { return retValue; }
                    }
                }
            }
            catch (Exception err) { GearViewCore.ShowException(err, Name, "Resize"); }
            return retValue;
        }
        /// <summary>
        /// Active screens take the given maximum size.
        /// </summary>
        public virtual bool ScreenResize(RawPoint parPoint)
        {
            // The point's X becomes the maximum width and its Y the maximum height.
            return Resize(new ResizeCommand { atMaxWidth = parPoint.X, atMaxHeight = parPoint.Y });
        }
        internal RawDevice GetDevice(int parIndex)
        {
            // The index refers to the device list loaded in the constructor, not to the screen
            // list.
            return scDevice.ValueAs<RawDevice>(parIndex);
        }
        public SectorScreen()
        {
            scDevice = RawDevice.LoadDevices();
        }
        public override void Close()
        {
            this.scDevice?.Close(); this.scDevice = null;
            base.Close();
        }
    }
}
