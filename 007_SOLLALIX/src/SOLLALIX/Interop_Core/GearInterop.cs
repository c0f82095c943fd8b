/*
 * Static helpers that find a running COM application and save PNG data from the clipboard to disk.
 * SaveClipBoardPNG takes the stream from ClipBoardPNG and writes its bytes through
 * GearPath.SaveBinary. Failures are reported through InteropRoot and come back as false or null.
 */
using SOLLALIX.Model_Core;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace SOLLALIX.Interop_Core
{
    internal static class GearInterop
    {
        private const string Name = "GearInterop";

        // --------------------
        internal static object GetRunningApp(string parProgId)
        {
            object vrRC;
            // GetActiveObject throws when no running instance is registered under this ProgID, and
            // the catch turns that into null.
            try { vrRC = Marshal.GetActiveObject(parProgId); }
            catch { vrRC = null; }
            return vrRC;
        }

        // --------------------
        internal static bool SaveClipBoardPNG(string parFileName)
        {
            bool vrTF = false;
            try
            {
                MemoryStream mem = ClipBoardPNG();
                // A null stream, meaning no PNG was found, leaves the result false without calling
                // SaveBinary.
                if (mem != null) { vrTF = GearPath.SaveBinary(parFileName, mem.ToArray()); }
            }
            catch (Exception e) { InteropRoot.ShowException(e, Name, "SaveClipBoardPNG"); }
            return vrTF;
        }
        public static System.IO.MemoryStream ClipBoardPNG()
        {
            MemoryStream vrRC;
            try
            {
                var obj = System.Windows.Clipboard.GetDataObject().GetData("PNG");
                // GetData returns null when the clipboard has no PNG format, and casting null
                // gives null without throwing.
                vrRC = (System.IO.MemoryStream)obj;
            }
            catch (Exception e)
            { vrRC = null; InteropRoot.ShowException(e, Name, "ClipBoardPNG"); }
            return vrRC;
        }
    }
}
