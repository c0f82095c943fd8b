/*
 * Wraps a MediaElement with play, pause and stop calls and a loader that shows the first frame.
 * The element built here uses manual loaded behaviour, which WPF requires before these calls can
 * control the media. It also enables scrubbing, which lets a paused element render a frame.
 */
using System;
using SOLLALIX.Model_Core;
using System.Windows.Controls;
using System.Windows;

namespace SOLLALIX.Platform_2D
{
    public class RawMediaControl : RawElement
    {
        private const string Name = "RawMediaControl";

        private MediaElement fwMedia
        {
            get { return (fwElement as MediaElement); }
        }
        //==== Method
        public bool Play()
        {
            fwMedia.Play();
            return (true);
        }
        public bool Pause()
        {
            fwMedia.Pause();
            return (true);
        }
        public bool Stop()
        {
            fwMedia.Stop();
            return (true);
        }
        public bool LoadMedia(string parUri)
        {
            // new Uri throws for a relative path string before the try below is reached.
            return(LoadMedia(new Uri(parUri)));
        }

        public bool LoadMedia(Uri parUri)
        {
            bool blResult = false;
            try
            {
                fwMedia.Source = parUri;
                // Show first frame of video to start with:
                fwMedia.Play();
                // Pausing right after Play leaves the media at its start, and with scrubbing
                // enabled that frame is drawn.
                fwMedia.Pause();
                blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "LoadMedia");
            }
            return (blResult);
        }
        //==== Constructor
        public RawMediaControl(string parName)
            : base(new MediaElement()
            {
                ScrubbingEnabled = true,
                LoadedBehavior = MediaState.Manual
            }, parName)
        {
        }
        /// <summary>
        /// An element passed in keeps its own LoadedBehavior, which must also be Manual for Play,
        /// Pause and Stop to work.
        /// </summary>
        public RawMediaControl(MediaElement parElement)
            : base(parElement)
        {
        }
    }
}
