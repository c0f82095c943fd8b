/*
 * Carries the result of a PPTX action: an error flag and presentation name go through the base
 * command's keyed value store, while a slide picture is taken from the clipboard as PNG. PNGStream
 * fetches the image on first use and keeps it, and PNGBytes builds on that cached stream, so both
 * reflect the clipboard content at the first successful fetch.
 */
using System;
using System.IO;
using SOLLALIX.Model_Command;
using SOLLALIX.Interop_Core;
using SOLLALIX.Platform_Core;


namespace SOLLALIX.Interop_PptxCore
{
    public class PPTXCommand : AsyncCommand
    {
        private const string Name = "PPTXCommand";
        public string atPptxComment = "";
        public PPTXCommand(hcActPPTX parAction)
            : base(parAction)
        {
        }

        #region Parameters

        private const string c_err = "slderr";
        public bool atPptxError
        {
            get { return ValueBool(c_err); }
            set { SetValue(c_err, value); }
        }

        private const string c_msg = "sldmsg";

        private const string c_pres = "presnm";
        public string atPresentationName
        {
            get { return ValueStr(c_pres); }
            set { SetValue(c_pres, value); }
        }

        private const string c_num = "sldnum";

        private const string c_cnt = "sldcnt";

        #endregion

        #region PNG

        private MemoryStream ndPNGStream { get; set; }
        public MemoryStream PNGStream()
        {
            try
            {
                // A null result from the clipboard is not cached, so a later call tries again; an
                // exception is only reported and leaves the stream null.
                if (ndPNGStream == null)
                {
                    ndPNGStream = GearClipboard.GetImagePNG();
                }
            }
            catch (Exception eX)
            {
                InteropRoot.ShowException(eX, Name, "PNGStream");
            }
            return ndPNGStream;
        }

        public byte[] PNGBytes()
        {
            byte[] tArray = null;
            MemoryStream tStream = PNGStream( );
            if (tStream != null)
            {
                // ToArray copies the whole buffer regardless of the stream position, so the shared
                // cached stream is left untouched.
                tArray = tStream.ToArray();
            }
            return tArray;
        }

        #endregion
    }
}
