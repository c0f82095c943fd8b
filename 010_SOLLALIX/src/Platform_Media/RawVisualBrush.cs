/*
 * Wraps WPF brush and bitmap objects so other layers can hold them. RawVisualBrush keeps a
 * VisualBrush, which can come from an element or an existing brush or be empty, and can turn it
 * into a 3D diffuse material. RawBitmapImage keeps a BitmapImage, which can come from a URI or an
 * existing image or be empty.
 */
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;
using SOLLALIX.Platform_Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace SOLLALIX.Platform_Media
{
    public class RawVisualBrush
    {
        #region Implement

        private const string Name = "RawVisualBrush";
        #endregion
        #region Property 

        private VisualBrush fwVisualBrush { get; set;}
        #endregion
        #region Conversion

        /// <summary>
        /// Each call makes a new DiffuseMaterial, but they all paint with the same held brush, so
        /// changes to that brush show on every material.
        /// </summary>
        public DiffuseMaterial GetDiffuseMaterial()
        {
            return new DiffuseMaterial(fwVisualBrush);
        }

        public VisualBrush GetVisualBrush()
        {
            return fwVisualBrush;
        }
        #endregion 
        #region C-Tor

        /// <summary>
        /// The element becomes the brush's visual, so the brush paints that element's live look.
        /// </summary>
        public RawVisualBrush (RawElement parElement) : this(parElement.fwElement)
        {
        }

        public RawVisualBrush(VisualBrush parVisualBrush)
        {
            fwVisualBrush = parVisualBrush;
        }

        public RawVisualBrush() : this (new VisualBrush())
        {
        }

        internal RawVisualBrush(FrameworkElement parElement): this(new VisualBrush(parElement))
        {
        }
        #endregion
    }

    public class RawBitmapImage
    {
        #region Implement

        private const string Name = "RawBitmapImage";
        #endregion
        #region Property 

        private BitmapImage fwBitmapImage { get; set;}
        #endregion
        #region Conversion

        public BitmapImage GetBitmap()
        {
            return fwBitmapImage;
        }
        #endregion 
        #region C-Tor

        public RawBitmapImage(BitmapImage parBitmapImage)
        {
            fwBitmapImage = parBitmapImage;
        }

        /// <summary>
        /// BitmapImage(Uri) starts loading the given source as part of construction.
        /// </summary>
        public RawBitmapImage(Uri parSource) : this (new BitmapImage(parSource))
        {
        }

        public RawBitmapImage () : this (new BitmapImage())
        {
        }
        #endregion
    }
}
