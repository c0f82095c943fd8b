/*
 * Renders WPF elements into frozen BitmapImage objects backed by PNG data, loads images from
 * files, URLs, streams, bytes and GIF or PNG sequences, and turns images back into PNG bytes. The
 * rendering paths end in the five-argument RenderImage. That method draws the element through a
 * scaled VisualBrush into a RenderTargetBitmap, then EncodePngBitMap encodes it as PNG and reloads
 * it through CreateBitmap(byte[]). BorderedDataGrid fits a table element into a target resolution,
 * renders it and stores the bitmap as a face on a RackFace. Most methods catch exceptions, report
 * them through GearPlatform.ShowException and return null, false or a default.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_3D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Media;

namespace SOLLALIX.Platform_2D
{
    public static class GearWpfImaging
    {
        private const string Name = nameof(GearWpfImaging);

        #region Grid

        /// <summary>
        /// Fits the element into the resolution with one uniform scale. A side that is too large is
        /// first trimmed to the whole columns or rows that fit, using MaxDimension. Example:
        /// resolution 1000x800, desired size 1200x600, column widths [300,300,300,300]. Width trims
        /// to 900, so scaleX = 1000/900 ≈ 1.11 and scaleY = 800/600 ≈ 1.33, and both become 1.11.
        /// Returns true only when the face was added and initialised.
        /// </summary>
        public static bool BorderedDataGrid(RackFace parRcFace, RawPoint parResolution, RawElement parElement,
                                            RawTable parRawTable, double[] parSerieWidth, double[] parRowHeight,
                                            string parLastUpdate)
        {
            bool vrReturn = false;

            double vrRndWidth, vrRndHeight, vrScaleX, vrScaleY;
            RawSize vrMeasure;
            BitmapImage vrBitmap;
            Size vrSize;
            Border vrBorder = null;
            try
            {
                vrRndWidth = parResolution.X;
                vrRndHeight = parResolution.Y;

                parElement.Disconnect();
                parElement.RefreshMeasure();
                vrMeasure = parElement.ndDesiredSize;

                if (vrMeasure.atWidth > vrRndWidth)
                {
                    vrMeasure.atWidth = MaxDimension(vrRndWidth, parSerieWidth);
                }

                if (vrMeasure.atHeight > vrRndHeight)
                {
                    vrMeasure.atHeight = MaxDimension(vrRndHeight, parRowHeight);
                }


                // MaxDimension returns 0 when the first column alone reaches the resolution. In
                // that case the full desired width is used again, so scaleX does not become
                // infinite.
                if (vrMeasure.atWidth == 0)
                {
                    vrMeasure.atWidth = parElement.ndDesiredSize.atWidth;
                }


                vrScaleX = vrRndWidth / vrMeasure.atWidth;
                vrScaleY = vrRndHeight / vrMeasure.atHeight;

                // Both axes take the smaller factor, so the content fits in both directions and
                // keeps its aspect ratio.
                if (vrScaleY > vrScaleX)
                {
                    vrScaleY = vrScaleX;
                }
                else
                {
                    vrScaleX = vrScaleY;
                }


                // The element is hosted in a temporary Border, so the background and scaling apply
                // to the Border and the element's own properties are left alone.
                vrBorder = new Border()
                {
                    Child = parElement.fwElement,
                };

                // The Border is measured with unlimited space, so it reports its natural size. It
                // is then arranged at the full resolution, and the LayoutTransform carries the
                // scaling.
                vrBorder.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                vrBorder.LayoutTransform = new ScaleTransform(vrScaleX, vrScaleY);
                vrBorder.Background = GearWpfBrush.SolidColor("DarkGray", 0.5);

                vrSize = new Size(vrRndWidth, vrRndHeight);
                vrBorder.Arrange(new Rect(vrSize));
                // Scale factors of 1 are passed because the LayoutTransform on the Border already
                // scales the content.
                vrBitmap = GearWpfImaging.RenderImage(vrBorder, vrSize, 1, 1);


                // The face is named after the table and uses a static texture. Init receives the
                // bitmap and the column count, and the scale used is stored on the face.
                DiceFace vrFace = parRcFace.Add(parRawTable.atName, sollalix_Texture.Static);
                vrFace.Init(vrBitmap, 0, parSerieWidth.Length, parLastUpdate);

                vrFace.atScaleX = vrScaleX;
                vrFace.atScaleY = vrScaleY;

                vrReturn = true;
            }
            catch (Exception e)
            {
                GearPlatform.ShowException(e, Name, nameof(BorderedDataGrid));
            }
            finally
            {
                // Removing the child in finally frees the element from the temporary Border even
                // after a failure. A WPF element can have only one parent, so without this it
                // could not be placed elsewhere.
                if (vrBorder != null)
                {
                    vrBorder.Child = null;
                }
            }
            return vrReturn;
        }

        /// <summary>
        /// Adds units in order and stops at the first one that brings the sum to the resolution or
        /// beyond. That unit is then taken off again, so the result is the total of the leading
        /// units that stay strictly below it. Example: resolution 1000 and [300,300,300,300] give
        /// 300, 600, 900, then 1200, so the result is 900. Resolution 900 and [300,300,300] give
        /// 600. If every unit fits, the full sum is returned. An empty array gives 0.
        /// </summary>
        public static double MaxDimension(double parResolution, double[] parUnit)
        {
            int i;
            double vrRender = 0;

            for (i = 0; i < parUnit.Length; i++)
            {
                vrRender += parUnit[i];
                if (parResolution <= vrRender)
                {
                    vrRender -= parUnit[i];
                    break;
                }
            }

            return vrRender;
        }
        #endregion Grid

        #region Image

        /// <summary>get data from image</summary>
        public static sollalix_Orientation Orientation(string parFileName)
        {
            sollalix_Orientation vrReturn;
            try
            {
                // Any failure, including a null dimension array, ends in the catch below and gives
                // Plan.
                vrReturn = GearAux.GetOrientation(ImageDimension(parFileName));
            }
            catch (Exception e)
            {
                vrReturn = sollalix_Orientation.Plan;
                GearPlatform.ShowException(e, Name, nameof(Orientation));
            }
            return vrReturn;
        }

        /// <summary>get data from image</summary>
        public static double[] ImageDimension(string parFileName)
        {
            double[] vrDimension;
            try
            {
                BitmapImage vrImage = CreateBitmap(parFileName);
                // BitmapImage Width and Height are in device-independent units of 1/96 inch, so
                // they equal pixel counts only for a 96 DPI image. If CreateBitmap returns null,
                // this line throws, and the method returns null.
                vrDimension = new double[2] { vrImage.Width, vrImage.Height };
            }
            catch (Exception e)
            {
                vrDimension = null;
                GearPlatform.ShowException(e, Name, nameof(ImageDimension));
            }
            return vrDimension;
        }

        /// <summary>cut image</summary>
        public static BitmapImage CropBitMap(BitmapImage parImage, int parX, int parY, int parWidth, int parHeight)
        {
            BitmapImage vrReturn;

            try
            {
                // The rectangle is in pixels. A rectangle outside the image throws and gives null.
                // The cropped frame is encoded as PNG and reloaded, so the result is a standalone
                // BitmapImage.
                BitmapFrame vrBitmapFrame = BitmapFrame.Create(new CroppedBitmap(parImage, new Int32Rect(parX, parY, parWidth, parHeight)));
                vrReturn = EncodePngBitMap(vrBitmapFrame);
            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(CropBitMap));
            }

            return vrReturn;
        }

        /// <summary>get data from image</summary>
        internal static BitmapImage TakeSnapShot(FrameworkElement parElement, RawPoint parResolution,
                                                 sollalix_Orientation parOrientation, bool parTransparent)
        {
            BitmapImage vrReturn;
            try
            {
                RawPoint vrSwitch;

                // In Portrait orientation, width and height are swapped.
                if (parOrientation == sollalix_Orientation.Portrait)
                {
                    vrSwitch = new RawPoint(parResolution.Y, parResolution.X);
                }
                else
                {
                    vrSwitch = new RawPoint(parResolution.X, parResolution.Y);
                }

                Control vrControl = null;
                // Only a Control has a Background to swap, so the transparent path is taken only
                // when the element is a Control. Any other element is rendered as it is.
                if (parTransparent)
                {
                    vrControl = parElement as Control;
                }

                if (vrControl != null)
                {
                    vrReturn = TakeSnapShot(vrControl, vrSwitch.X, vrSwitch.Y, parTransparent);
                }
                else
                {
                    vrReturn = TakeSnapShot(parElement, vrSwitch.X, vrSwitch.Y);
                }
            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(TakeSnapShot));
            }
            return vrReturn;
        }

        /// <summary>get data from image</summary>
        internal static BitmapImage TakeSnapShot(Control parElement, double parWidth, double parHeight,
                                                 bool parTransparent)
        {
            BitmapImage vrReturn;
            // The original background is kept here and put back in finally, so the element looks
            // the same afterwards even if rendering fails.
            Brush vrBrush = parElement.Background;

            try
            {
                if (parTransparent)
                {
                    // The background is set to transparent and the element is refreshed before the
                    // capture, so the snapshot's alpha channel shows through where the background
                    // was.
                    parElement.Background = GearWpfBrush.SolidColor(Colors.Transparent, 1);
                    GearWpfElement.Refresh(parElement);
                }

                vrReturn = TakeSnapShot(parElement, parWidth, parHeight);
            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(TakeSnapShot));
            }
            finally
            {
                parElement.Background = vrBrush;
            }
            return vrReturn;
        }
        /// <summary>get data from image</summary>
        public static BitmapImage TakeSnapShot(FrameworkElement parElement, double parWidth, double parHeight)
        {
            double vrScaleX, vrScaleY;
            BitmapImage vrReturn;

            try
            {
                // The scales map the element's current rendered size onto the target size. For
                // example, an element rendered at 500x250 into 1000x500 gives 2 and 2. A zero
                // RenderSize makes the scale infinite.
                vrScaleX = parWidth / parElement.RenderSize.Width;
                vrScaleY = parHeight / parElement.RenderSize.Height;
                vrReturn = RenderImage(parElement, new Size(parWidth, parHeight), vrScaleX, vrScaleY);
            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(TakeSnapShot));
            }
            return vrReturn;
        }

        public static RawBitmapImage RenderBitmap(RawElement parElement, RawSize parSize, double parScaleX, double parScaleY)
        {
            RawBitmapImage vrReturn = null;
            // Returns null when rendering failed, and never wraps a null image.
            BitmapImage vrSnapShot = RenderImage(parElement, parSize, parScaleX, parScaleY);
            if (vrSnapShot != null)
            {
                vrReturn = new RawBitmapImage(vrSnapShot);
            }
            return vrReturn;
        }

        /// <summary>get data from image</summary>
        public static BitmapImage RenderImage(RawElement parElement, RawSize parSize, double parScaleX, double parScaleY)
        {
            return RenderImage(parElement.fwElement, parSize.fwSize, parScaleX, parScaleY);
        }


        public static BitmapImage RenderImage(FrameworkElement parElement, Size parSize, double parScaleX, double parScaleY)
        {
            return RenderImage(parElement, parSize, parScaleX, parScaleY, Stretch.None);
        }


        /// <summary>get data from image</summary>
        /// <remarks>
        /// https://stackoverflow.com/questions/3446859/rendering-tile-by-tile-a-control-that-does-not-load-into-a-bitmap
        /// </remarks>
        public static BitmapImage RenderImage(FrameworkElement parElement, Size parSize, double parScaleX, double parScaleY, Stretch parStretch)
        {
            BitmapImage vrReturn;
            try
            {

                // The size is truncated to whole pixels. At 96 DPI one device-independent unit is
                // one pixel, and Pbgra32 keeps an alpha channel, so transparent areas stay
                // transparent.
                RenderTargetBitmap vrRtb = new RenderTargetBitmap((int)parSize.Width, (int)parSize.Height, 96, 96, PixelFormats.Pbgra32);
                DrawingVisual vrDv = new DrawingVisual();
                using (DrawingContext vrDc = vrDv.RenderOpen())
                {
                    // The brush is anchored at the top left, so any spare area is at the right and
                    // the bottom.
                    VisualBrush vrVb = new VisualBrush(parElement)
                    {
                        AlignmentX = AlignmentX.Left,
                        AlignmentY = AlignmentY.Top,
                        Stretch = parStretch
                    };
                    // The transform is pushed before the draw call, so both the rectangle and the
                    // brush are scaled. For example, a scale of 2 draws the content at twice its
                    // size, and the bitmap clips whatever falls outside it.
                    vrDc.PushTransform(new ScaleTransform(parScaleX, parScaleY));
                    vrDc.DrawRectangle(vrVb, null, new Rect(new Point(), parSize));
                }
                // The DrawingContext must be closed, which the using block does, before the visual
                // is rendered. Until then its content is not committed.
                vrRtb.Render(vrDv);

                BitmapFrame vrBitmapFrame = BitmapFrame.Create(vrRtb);

                vrReturn = EncodePngBitMap(vrBitmapFrame);

            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(RenderImage));
            }

            return vrReturn;
        }

        /// <summary>get data from image</summary>
        public static BitmapImage ParseImage(System.Drawing.Bitmap parBitmap)
        {
            MemoryStream vrStream = new MemoryStream();
            // The bitmap is saved as PNG into memory and decoded again, which turns a
            // System.Drawing bitmap into a WPF BitmapImage.
            parBitmap.Save(vrStream, System.Drawing.Imaging.ImageFormat.Png);
            return CreateBitmap(vrStream.GetBuffer());
        }

        /// <summary>get data from image</summary>
        public static BitmapImage CreateBitmap(byte[] parByte)
        {
            BitmapImage vrReturn = null;
            // A null or empty array returns null without trying to decode.
            if ((parByte != null) && (parByte.Length > 0))
            {
                vrReturn = CreateBitmap(new MemoryStream(parByte));
            }
            return vrReturn;
        }

        /// <summary>get data from image</summary>
        public static BitmapImage CreateBitmap(Stream parStream)
        {
            BitmapImage vrReturn;
            try
            {
                vrReturn = new BitmapImage();
                vrReturn.BeginInit();
                // OnLoad reads the whole stream during EndInit, so the image does not depend on
                // the stream afterwards. Freeze makes the image read-only and usable from other
                // threads.
                vrReturn.CacheOption = BitmapCacheOption.OnLoad;
                vrReturn.StreamSource = parStream;
                vrReturn.EndInit();
                vrReturn.Freeze();
            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(CreateBitmap));
            }

            return vrReturn;
        }


        /// <summary>https://stackoverflow.com/questions/14520512/when-is-it-useful-to-freeze-a-bitmapimage</summary>
        public static BitmapImage CreateBitmap(string parFileName)
        {
            BitmapImage vrReturn;

            try
            {
                // Only local files are frozen. An image from a URL may still be downloading after
                // EndInit, and a BitmapImage cannot be frozen while it is downloading.
                bool vrLocalFile = !GearPath.IsUrl(parFileName);
                vrReturn = new BitmapImage();
                vrReturn.BeginInit();
                vrReturn.CacheOption = BitmapCacheOption.OnLoad;
                // RelativeOrAbsolute accepts relative paths, absolute paths and URLs.
                vrReturn.UriSource = new Uri(parFileName, UriKind.RelativeOrAbsolute);
                vrReturn.EndInit();

                if (vrLocalFile)
                {
                    vrReturn.Freeze();
                }
            }
            catch (Exception e)
            {
                vrReturn = null;
                // The file name is passed to the report so the failing image can be identified.
                GearPlatform.ShowException(e, Name, nameof(CreateBitmap), parFileName);
            }

            return vrReturn;
        }

        /// <summary>GetFileName from BitMap </summary>
        /// <remarks>https://stackoverflow.com/questions/14201730/finding-the-file-name-from-a-wpf-image-control-as-displayed</remarks>
        internal static string GetFileName(Image parImage)
        {
            // An empty string is returned when the image has no URI source, its source is of
            // another type, or reading the source fails.
            string vrReturn = String.Empty;

            try
            {
                ImageSource vrSource = parImage.Source;
                if (vrSource is BitmapImage)
                {
                    BitmapImage vrBitmapImage = vrSource as BitmapImage;
                    if (vrBitmapImage.UriSource != null)
                    {
                        vrReturn = vrBitmapImage.UriSource.OriginalString;
                    }

                }
                else if (vrSource is BitmapFrame)
                {
                    vrReturn = (vrSource as BitmapFrame).ToString();
                }

                if (vrReturn.StartsWith("file://"))
                {
                    vrReturn = new Uri(vrReturn).LocalPath;
                }
            }
            catch (Exception e)
            {
                GearPlatform.ShowException(e, Name, nameof(GetFileName));
            }

            return vrReturn;
        }

        internal static RawIndex LoadGifSequence(string parFileName)
        {
            RawIndex vrBitmapFrames;

            try
            {
                GifBitmapDecoder vrGif = LoadGif(parFileName);
                // There is one entry per frame of the GIF, in the decoder's frame order.
                vrBitmapFrames = new RawIndex(vrGif.Frames);
            }
            catch (Exception e)
            {
                vrBitmapFrames = null;
                GearPlatform.ShowException(e, Name, nameof(LoadGifSequence));
            }

            return vrBitmapFrames;
        }

        internal static GifBitmapDecoder LoadGif(string parFileName)
        {
            // UriKind.Relative accepts only relative paths, so an absolute path throws.
            // LoadGifSequence catches that and returns null.
            return new GifBitmapDecoder(new Uri(parFileName, UriKind.Relative),
                                        BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
        }

        internal static byte[] ParseByte(ImageBrush parImgBrush)
        {
            // A source that is not a BitmapImage becomes null through the as cast. ParseByte then
            // fails inside its try and returns null.
            return ParseByte(parImgBrush.ImageSource as BitmapImage);
        }

        /// <summary>
        /// Always produces PNG bytes, whatever format the image was loaded from. If ParseStream
        /// returns null, ToArray throws, and the method returns null.
        /// </summary>
        public static byte[] ParseByte(this BitmapImage parImage)
        {
            byte[] vrReturn;

            try
            {
                MemoryStream vrStream = ParseStream(parImage);
                // ToArray copies only the bytes that were written.
                vrReturn = vrStream.ToArray();
            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(ParseByte));
            }

            return vrReturn;
        }

        public static MemoryStream ParseStream(BitmapImage parBitmap)
        {
            MemoryStream vrReturn;
            try
            {
                vrReturn = new MemoryStream();
                PngBitmapEncoder vrEncoder = new PngBitmapEncoder();

                vrEncoder.Frames.Add(BitmapFrame.Create(parBitmap));
                vrEncoder.Save(vrReturn);
            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(ParseStream));
            }

            return vrReturn;
        }

        internal static PngBitmapDecoder LoadPng(string parFileName)
        {
            // Like LoadGif, this accepts only relative paths.
            return new PngBitmapDecoder(new Uri(parFileName, UriKind.Relative),
                                                        BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
        }

        /// <summary>
        /// One decoder is added per file, in array order. If any file fails, the whole sequence is
        /// dropped and the method returns null.
        /// </summary>
        internal static RawIndex LoadPngSequence(string[] parFileName)
        {
            RawIndex vrBitmapFrames;
            try
            {
                vrBitmapFrames = new RawIndex();
                foreach (string vrFileName in parFileName)
                {
                    vrBitmapFrames.Add(LoadPng(vrFileName));
                }
            }
            catch (Exception e)
            {
                vrBitmapFrames = null;
                GearPlatform.ShowException(e, Name, nameof(LoadPngSequence));
            }

            return vrBitmapFrames;
        }

        /// <summary>get data from BitmapImage</summary>
        public static BitmapImage EncodePngBitMap(BitmapFrame parFrame)
        {
            BitmapImage vrReturn;
            try
            {
                PngBitmapEncoder vrEncoder = new PngBitmapEncoder();
                MemoryStream vrStream = new MemoryStream();
                vrEncoder.Frames.Add(parFrame);
                vrEncoder.Save(vrStream);
                // The PNG data is decoded again through CreateBitmap(byte[]), so the caller gets a
                // frozen, fully loaded BitmapImage.
                vrReturn = CreateBitmap(vrStream.GetBuffer());
            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(EncodePngBitMap));
            }

            return vrReturn;
        } 
        #endregion Image



    }
}
