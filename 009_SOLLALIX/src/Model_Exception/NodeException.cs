/*
 * Exception whose Message is an overridden get-only property set by whichever constructor runs.
 * Its text can come from the global string table, a format string, another exception or an XML
 * error response. The string-table route resolves through GearModelCore.axModel.GetStringTable,
 * which the base VirtualAxisModel answers with an empty string.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Exception
{
    // data driven exception
    public class NodeException : Exception
    {
        #region declaration

        const string Name = "NodeException";

        #endregion
        #region public

        public override string Message { get; }
        public string atName { get; private set; }
        public string atFunction { get; private set; }
        public string atExtraInfo { get; private set; }
        public Enum atStringId { get; private set; }
        public object[] arArg { get; private set; }

        // from global language
        internal NodeException(Enum parStringId, params object[] parArgs) :
            this(GearModelCore.axModel.GetStringTable(parStringId.ToString(), parArgs))
        {
            
        }

        public NodeException(string parMessage, params object[] parArgs)
        {
            // string.Format throws FormatException when the message names more placeholders than
            // parArgs supplies.
            Message = string.Format(parMessage, parArgs);
        }

        // constructor
        public NodeException(string parMessage) { Message = parMessage; }

        // constructor
        public NodeException(Exception parErr, string parName, string parFunction, string parExtraInfo) : base(parErr.Message, parErr.InnerException) 
        {
            // The base receives parErr's message and parErr's own inner exception, not parErr
            // itself; these fields record where the error was caught.
            atName = parName;
            atFunction = parFunction;
            atExtraInfo = parExtraInfo;
            Message = parErr.Message;
        }

        public NodeException(string parMessage, Exception parErr) : base(parMessage, parErr) 
        {
            Message = parMessage;
        }

        public NodeException(RawXml parRawXml)
        {
            // Name, function and message are all read from a ResponseError built over the XML
            // node.
            ResponseError node = new ResponseError(parRawXml);
            atName = node.atName;
            atFunction = node.atFunction;
            Message = node.atMessage;
        }
    }

    #endregion
}
