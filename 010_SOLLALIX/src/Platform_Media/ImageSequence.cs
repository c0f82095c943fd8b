using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using SOLLALIX.Platform_2D;

namespace SOLLALIX.Platform_Media
{
    /// <summary>
    /// A sequence of images shown one after another: an integer animation runs over the frame
    /// index and each frame is handed to the element's image setter.
    /// </summary>
    internal class ImageSequence : Animatable
    {
        private const string Name = "ImageSequence";

        /// <summary>
        /// The default of -1 makes an animation starting at 0 a change, so frame 0 is shown. The
        /// callback fires only when the value changes.
        /// </summary>
        private static readonly DependencyProperty FrameProperty = DependencyProperty.Register(
            "Frame", typeof(int), typeof(ImageSequence), new PropertyMetadata(-1, (d, e) => ((ImageSequence)d).ShowFrame((int)e.NewValue)));

        private readonly List<ImageSource> scFrame = new List<ImageSource>();
        private ImageSource fwFirst;
        private ActionBrush ndSetImage;

        public int ndCount => scFrame.Count;

        private void ShowFrame(int parFrame)
        {
            // Indices outside the loaded frames, including the -1 base value, show nothing.
            if (parFrame >= 0 && parFrame < scFrame.Count) { ndSetImage?.Invoke(scFrame[parFrame]); }
        }

        public bool LoadDecoder(BitmapDecoder parDecoder)
        {
            scFrame.Clear();
            scFrame.AddRange(parDecoder.Frames);
            return scFrame.Count > 0;
        }

        public bool LoadPng(string[] parFileName)
        {
            scFrame.Clear();
            foreach (string sFile in parFileName) { scFrame.Add(new BitmapImage(new System.Uri(sFile, System.UriKind.RelativeOrAbsolute))); }
            return scFrame.Count > 0;
        }

        /// <summary>
        /// Runs the animation; true once it has completed.
        /// </summary>
        public Task<bool> BeginAnimation(RawAnimeInt parAnime)
        {
            TaskCompletionSource<bool> tcDone = new TaskCompletionSource<bool>();
            // The handler goes on a copy so it does not pile up on the shared animation across
            // runs.
            Int32Animation fwAnime = parAnime.fwAnimeInt.Clone();
            // TrySetResult tolerates a second Completed on the same copy.
            fwAnime.Completed += (s, e) => tcDone.TrySetResult(true);
            BeginAnimation(FrameProperty, fwAnime);
            return tcDone.Task;
        }

        /// <summary>
        /// Stops on the first image the element had.
        /// </summary>
        public void StopAnimation()
        {
            // Removing the animation returns Frame to -1, which ShowFrame ignores. The first image
            // is then restored explicitly.
            BeginAnimation(FrameProperty, null);
            if (fwFirst != null) { ndSetImage?.Invoke(fwFirst); }
        }

        public void Close()
        {
            scFrame.Clear();
            // After Close, frame changes reach no setter and find no frames.
            ndSetImage = null;
        }

        /// <summary>
        /// Animatable is a Freezable. The copy shares the first image and the setter, but not the
        /// loaded frames.
        /// </summary>
        protected override Freezable CreateInstanceCore() { return new ImageSequence(fwFirst, ndSetImage); }

        public ImageSequence(ImageSource parFirst, ActionBrush parSetImage)
        {
            fwFirst = parFirst;
            ndSetImage = parSetImage;
        }

        public ImageSequence(ImageBrush parBrush, ActionBrush parSetImage) : this(parBrush?.ImageSource, parSetImage) { }
    }
}
