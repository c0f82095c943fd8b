/*
 * Builds WPF brushes of three kinds: visual brushes that paint an element, image brushes, and
 * solid color brushes. Every CreateImage overload ends in the three-argument form. That form fills
 * in Stretch.Fill and opacity 1 when the caller leaves them out, and the file-name overloads first
 * load the image through GearWpfImaging.CreateBitmap. The SolidColor overloads for Border, Control
 * and Panel set the element's Background and report whether a brush was actually produced. When
 * building a brush fails, the exception goes to GearPlatform.ShowException and the result is null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SOLLALIX.Platform_Core;

namespace SOLLALIX.Platform_2D
{
    public static class GearWpfBrush
    {
        private const string Name = nameof(GearWpfBrush);

        /// <summary>
        /// Returns a wrapper only when the brush is a VisualBrush whose Visual is a MediaElement.
        /// Any other brush, a VisualBrush showing some other visual, or a null brush gives null.
        /// </summary>
        internal static RawMediaControl ParseMedia(Brush parBrush)
        {
            RawMediaControl vrReturn = null;
            MediaElement vrElement = null;

            if (parBrush is VisualBrush)
            {
                // The as cast leaves vrElement null when the visual is not a MediaElement, which
                // skips the wrapping below.
                vrElement = ((VisualBrush)parBrush).Visual as MediaElement;
            }

            if (vrElement != null)
            {
                vrReturn = new RawMediaControl(vrElement);
            }

            return vrReturn;
        }


        /// <summary>
        /// Uses Stretch.None, so the element is painted at its natural size instead of being scaled
        /// to fill the painted area.
        /// </summary>
        internal static VisualBrush CreateVisualBrush(FrameworkElement parElement)
        {
            return CreateVisualBrush(parElement, Stretch.None);
        }

        internal static VisualBrush CreateVisualBrush(FrameworkElement parElement, Stretch parStretch)
        {
            VisualBrush vrReturn = new VisualBrush(parElement);

            // The requested mode is set whatever it is, so Stretch.None, which the one-argument
            // overload asks for, keeps the element unstretched.
            vrReturn.Stretch = parStretch;

            return vrReturn;
        }

        /// <summary>create image</summary>
        public static ImageBrush CreateImage(string parFileName)
        {
            // If CreateBitmap fails it returns null, and the brush is still built, with a null
            // ImageSource.
            return CreateImage(GearWpfImaging.CreateBitmap(parFileName), Stretch.Fill);
        }

        internal static ImageBrush CreateImage(string parFileName, double parOpacity)
        {
            return CreateImage(GearWpfImaging.CreateBitmap(parFileName), Stretch.Fill, parOpacity);
        }

        internal static ImageBrush CreateImage(ImageSource parImgSource, double parOpacity)
        {
            return CreateImage(parImgSource, Stretch.Fill, parOpacity);
        }

        internal static ImageBrush CreateImage(string parFileName, Stretch parFillMode)
        {
            return CreateImage(GearWpfImaging.CreateBitmap(parFileName), parFillMode);
        }

        internal static ImageBrush CreateImage(ImageSource parImgSource, Stretch parFillMode)
        {
            // An opacity of 1 makes the brush fully opaque.
            return CreateImage(parImgSource, parFillMode, 1);
        }

        internal static ImageBrush CreateImage(ImageSource parImgSource, Stretch parFillMode, double parOpacity)
        {
            ImageBrush vrBrush;

            try
            {
                // Exceptions from setting these properties are reported, and the method returns
                // null.
                vrBrush = new ImageBrush()
                {
                    ImageSource = parImgSource,
                    Opacity = parOpacity,
                    Stretch = parFillMode,
                };
            }
            catch (Exception e)
            {
                vrBrush = null;
                GearPlatform.ShowException(e, Name, nameof(CreateImage));
            }

            return vrBrush;
        }

        /// <summary>
        /// Background is assigned even when the brush could not be made, so a failed call replaces
        /// the old background with null and returns false.
        /// </summary>
        internal static bool SolidColor(Border parElement, string parColor, double parOpacity)
        {
            parElement.Background = SolidColor(parColor, parOpacity);
            return (parElement.Background != null);
        }

        internal static bool SolidColor(Control parElement, string parColor, double parOpacity)
        {
            parElement.Background = SolidColor(parColor, parOpacity);
            return (parElement.Background != null);
        }

        internal static bool SolidColor(Panel parElement, string parColor, double parOpacity)
        {
            parElement.Background = SolidColor(parColor, parOpacity);
            return (parElement.Background != null);
        }

        /// <summary>
        /// Opacity scales the brush's alpha from 0 (invisible) to 1 (unchanged) and defaults to 1.
        /// </summary>
        public static System.Windows.Media.SolidColorBrush SolidColor(string parColor, double parOpacity = 1)
        {
            System.Windows.Media.SolidColorBrush vrReturn;

            try
            {
                // Any exception thrown by GearWpfColor.Parse is caught below, so a color string it
                // cannot handle yields a null brush instead of propagating.
                var vrColor = GearWpfColor.Parse(parColor);
                vrReturn = new System.Windows.Media.SolidColorBrush(vrColor)
                {
                    Opacity = parOpacity,
                };

            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(SolidColor));
            }

            return vrReturn;
        }

        /// <summary>
        /// This overload takes a ready Color, so there is no parse step. TakeSnapShot uses it to
        /// paint a Transparent background.
        /// </summary>
        public static System.Windows.Media.SolidColorBrush SolidColor(System.Windows.Media.Color parColor, double parOpacity = 1)
        {
            System.Windows.Media.SolidColorBrush vrReturn;

            try
            {
                vrReturn = new System.Windows.Media.SolidColorBrush(parColor)
                {
                    Opacity = parOpacity,
                };

            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(SolidColor));
            }

            return vrReturn;
        }
    }
}
