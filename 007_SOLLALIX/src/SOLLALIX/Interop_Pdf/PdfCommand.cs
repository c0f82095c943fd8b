/*
 * Holds the outcome of a PDF action as a command. Error and password flags, page figures, file
 * name and message are kept in the base command's keyed value store under the string keys below,
 * while the source file id lives in an ordinary property. Setters are internal, so outside code
 * can only read what this assembly records. An exception raised during the action is reached
 * through a parameter lookup rather than a stored value.
 */
using SOLLALIX.Model_Exception;
using SOLLALIX.Model_Command;


namespace SOLLALIX.Interop_Pdf
{
	public class PdfCommand : DiceCommand
	{
        private const string c_pdferror = "PdfError";

        private const string c_ndpass = "NeedPass";

        private const string c_filenm = "FileName";

        private const string c_pagenum = "PageNum";
        private const string c_pagecnt = "PageCount";
        private const string c_pagetyp = "PageType";

        private const string c_message = "Message";

		internal PdfCommand(sollalix_PdfAction parAction)
            : base(parAction)
        {
        }

        #region Public Attributes

        public bool atPdfError
        {
            get { return ValueBool(c_pdferror); }
            internal set { SetValue(c_pdferror, value); }
        }

        public bool atNeedPass
        {
            get { return ValueBool(c_ndpass); }
            internal set { SetValue(c_ndpass, value); }
        }

        public int atPageCount
        {
            get { return ValueInt(c_pagecnt); }
            internal set { SetValue(c_pagecnt, value); }
        }

        public int atPageNum
        {
            get { return ValueInt(c_pagenum); }
            internal set { SetValue(c_pagenum, value); }
        }

        public string atFileName
        {
            get { return ValueStr(c_filenm); }
            internal set { SetValue(c_filenm, value); }
        }

        public string atMessage
        {
            get { return ValueStr(c_message); }
            internal set { SetValue(c_message, value); }
        }

        /// <summary>
        /// Unlike the other attributes, this one is not written into the keyed store, so its value
        /// exists only on this object.
        /// </summary>
        public int atSrcFileId { get; internal set; }

        #endregion

        #region Nodes

        public NodeException ndPdfException
        {
            // Looks up a NodeException among this command's parameters through the static base
            // helper.
            get { return DiceCommand.ParamFindByType<NodeException>(this); }
        }

        #endregion

    }
}
