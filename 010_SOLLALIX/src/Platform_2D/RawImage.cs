/*
 * Wraps a WPF Image as an input whose value is the picture itself: it loads from a file name,
 * bytes or stream through GearWpfImaging and reads back as a byte array. The Tag holds a separate
 * small value, used as a string or as an integer index that HandleToggle steps through parallel
 * arrays of image paths and tooltips. SetValue falls back once to a fixed "could not load" picture
 * when a load leaves no source.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Media;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SOLLALIX.Platform_2D
{
    public class RawImage : RawElement, IRawInput
    {
        private const string Name = "RawImage";

        private Image fwImage
        {
            get { return (fwElement as Image); }
        }
        internal ImageSource fwSource
        {
            get { return (fwImage.Source); }
        }
        //=== Property
        public string atValue
        {
            // atValue and atValueInt share the Tag, so writing one replaces what the other reads.
            get { return (GearBase.ParseStr(fwImage.Tag)); }
            set { fwImage.Tag = value; }
        }
        public int atValueInt
        {
            get { return (GearBase.ParseInt(fwImage.Tag)); }
            set { fwImage.Tag = value; }
        }
        public string atSource
        {
            get { return (GearWpfImaging.GetFileName(fwImage)); }
            set { fwImage.Source = GearWpfImaging.CreateBitmap(value); }
        }

        public object GetValue()
        {
            byte[] buResult = null;
            if (fwImage.Source != null)
            {
                // Encodes the current source through an ImageBrush; the result stays null when no
                // image is loaded.
                buResult = GearWpfImaging.ParseByte(new ImageBrush(fwSource));
            }
            return (buResult);
        }
        public bool SetValue(object parValue)
        {
            bool blResult = false;
            string strImageNotFound = @"images\could_not_load_image.png";
            try
            {
                // Null is accepted as success and leaves the current image in place.
                if (parValue == null)
                    return (true);

                // Types other than string and byte[] change nothing, so the check below then
                // depends on whatever source was already there.
                if (parValue is string)
                    fwImage.Source = GearWpfImaging.CreateBitmap(parValue.ToString());
                else if (parValue is byte[])
                    fwImage.Source = GearWpfImaging.CreateBitmap(parValue as byte[]);

                // A source that is still null means the load failed; the fallback is tried once,
                // and comparing with its path stops the recursion when the fallback itself cannot
                // load.
                if (fwSource == null)
                {
                    if (strImageNotFound.Equals(parValue))
                        return (false);
                    else
                        SetValue(strImageNotFound);
                }
                else
                    blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SetValue");
            }
            return (blResult);
        }
        public bool SetDefault(object parValue)
        {
            bool blResult = false;
            // Only an empty image takes the default; an image already present is kept and false is
            // returned.
            if (fwSource == null)
            {
                blResult = SetValue(parValue);
            }
            return (blResult);
        }

        public bool HandleToggle()
        {
            // Two empty entries make the index flip between 0 and 1 without touching the picture
            // or tooltip.
            return (GearBase.ParseBool(HandleToggle(new string[] { "", "" }, new string[] { "", "" })));
        }

        public int HandleToggle(string[] parImagePath, string[] parToolTip)
        {
            int intResult = 0;
            try
            {
                // Steps the index kept in Tag and wraps to 0 past the last path: with three paths,
                // 0 becomes 1 and 2 becomes 0.
                intResult = atValueInt + 1;
                if (intResult > (parImagePath.Length - 1))
                    intResult = 0;

                atValueInt = intResult;
                // Empty entries keep the current picture or tooltip; parToolTip must be at least
                // as long as parImagePath, or the lookup below throws after the picture has
                // changed and is reported.
                if (parImagePath[intResult].Length > 0)
                    atSource = GearPath.FullPath(parImagePath[intResult]);

                if (parToolTip[intResult].Length > 0)
                    atToolTip = parToolTip[intResult];
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "HandleToggle");
            }
            return (intResult);
        }

        public bool SetImage(string parFileName)
        {
            fwImage.Source = GearWpfImaging.CreateBitmap(parFileName);
            return (true);
        }

        public bool SetImage(byte[] parByte)
        {
            fwImage.Source = GearWpfImaging.CreateBitmap(parByte);
            return (true);
        }

        public bool SetImage(Stream parStream)
        {
            fwImage.Source = GearWpfImaging.CreateBitmap(parStream);
            return (true);
        }

        internal bool SetImage(ImageSource parSource)
        {
            fwImage.Source = parSource;
            return (true);
        }

        public bool CreateImageSequence()
        {
            // Replaces any earlier sequence with a new one bound to this image.
            ndImageSequence = new RawImageSequence(this);
            return (true);
        }
        //==== Constructor
        public RawImage(string parName)
            : base(new Image(), parName)
        {
        }
        public RawImage(Image parElement)
            : base(parElement)
        {
        }
    }
}
