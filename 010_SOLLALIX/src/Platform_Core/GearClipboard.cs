using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using SOLLALIX.Platform_3D;

namespace SOLLALIX.Platform_Core
{
    /// <summary>
    /// The system clipboard: plain text and images.
    /// </summary>
    public static class GearClipboard
    {
        private const string Name = "GearClipboard";

        /// <summary>
        /// Puts plain text only (an empty text clears the clipboard).
        /// </summary>
        public static bool SetCleanText(string parText)
        {
            bool retValue = false;
            try
            {
                // An empty or null text clears the clipboard, so a later GetPlainText returns "".
                if (string.IsNullOrEmpty(parText)) { Clipboard.Clear(); }
                else { Clipboard.SetText(parText, TextDataFormat.UnicodeText); }
                retValue = true;
            }
            catch (Exception err) { GearPlatform.ShowException(err, Name, "SetCleanText"); }
            return retValue;
        }

        public static string GetPlainText()
        {
            string retValue = "";
            // When the clipboard holds no text the result is "", never null. Clipboard errors are
            // reported and also give "".
            try { retValue = Clipboard.ContainsText() ? Clipboard.GetText(TextDataFormat.UnicodeText) : ""; }
            catch (Exception err) { GearPlatform.ShowException(err, Name, "GetPlainText"); }
            return retValue;
        }

        /// <summary>
        /// The clipboard image as PNG; null when it holds none.
        /// </summary>
        public static MemoryStream GetImagePNG()
        {
            MemoryStream retValue = null;
            try
            {
                if (!Clipboard.ContainsImage()) { return null; }
                // The caller owns the stream and must dispose it.
                MemoryStream msPng = new MemoryStream();
                PngBitmapEncoder enPng = new PngBitmapEncoder();
                enPng.Frames.Add(BitmapFrame.Create(Clipboard.GetImage()));
                enPng.Save(msPng);
                // Rewound so a reader starts at the PNG header, not at the end the encoder left.
                msPng.Position = 0;
                retValue = msPng;
            }
            catch (Exception err) { GearPlatform.ShowException(err, Name, "GetImagePNG"); }
            return retValue;
        }

        /// <summary>
        /// The face's texture as an image.
        /// </summary>
        public static bool SetImage(DiceFace parFace)
        {
            bool retValue = false;
            try
            {
                // A face with no texture leaves the clipboard untouched.
                if (parFace.fwTexture == null) { return false; }
                Clipboard.SetImage(parFace.fwTexture);
                retValue = true;
            }
            catch (Exception err) { GearPlatform.ShowException(err, Name, "SetImage"); }
            return retValue;
        }
    }
}
