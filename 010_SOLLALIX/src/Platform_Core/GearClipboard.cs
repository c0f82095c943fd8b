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
            if (string.IsNullOrEmpty(parText)) { Clipboard.Clear(); }
            else { Clipboard.SetText(parText, TextDataFormat.UnicodeText); }
            return true;
        }

        public static string GetPlainText()
        {
            return Clipboard.ContainsText() ? Clipboard.GetText(TextDataFormat.UnicodeText) : "";
        }

        /// <summary>
        /// The clipboard image as PNG; null when it holds none.
        /// </summary>
        public static MemoryStream GetImagePNG()
        {
            if (!Clipboard.ContainsImage()) { return null; }
            MemoryStream msPng = new MemoryStream();
            PngBitmapEncoder enPng = new PngBitmapEncoder();
            enPng.Frames.Add(BitmapFrame.Create(Clipboard.GetImage()));
            enPng.Save(msPng);
            msPng.Position = 0;
            return msPng;
        }

        /// <summary>
        /// The face's texture as an image.
        /// </summary>
        public static bool SetImage(DiceFace parFace)
        {
            if (parFace.fwTexture == null) { return false; }
            Clipboard.SetImage(parFace.fwTexture);
            return true;
        }
    }
}
