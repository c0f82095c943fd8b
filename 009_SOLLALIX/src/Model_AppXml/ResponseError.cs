/*
 * Wraps an "Err" element that carries an error returned by the server. The class name, function
 * and message are stored as values on the element through RawXml's ValueStr and SetValue. The
 * internal RawXml constructor wraps an existing node so its values can be read. The three-argument
 * constructor first builds an empty "Err" node through the parameterless one and then fills in the
 * three values.
 */
using System.Data.SqlClient;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_AppXml
{
	//----------------------------------------------------------------------------
	public class ResponseError : RawXml
	// Errori di ritorno da server
	//----------------------------------------------------------------------------
	{
		//--------
		private const string c_node     = "Err";
		private const string c_message  = "ErrMessage";
		private const string c_class    = "ClassName";
		private const string c_function = "Function";
		//--------

		//--------
		public string atName
		//--------
		{
			get { return ValueStr(c_class); }
			set { SetValue(c_class, value); }
		}
		//--------

		//--------
		public string atFunction
		//--------
		{
			get { return ValueStr(c_function); }
			set { SetValue(c_function, value); }
		}
		//--------

		//--------
		public string atMessage
		//--------
		{
			get { return ValueStr(c_message); }
			set { SetValue(c_message, value); }
		}
		//--------

		//--------
		internal ResponseError(RawXml parRawXml) : base(parRawXml)
		//--------
		{
		}
		//--------

		//--------
		public ResponseError(string parClass, string parFunction, string parMessage) : this()
		//--------
		{
			// The chained this() must run first, because these setters need the node and its
			// key/value store that the base constructor creates.
			atName     = parClass;
			atFunction = parFunction;
			atMessage  = parMessage;
		}
		//--------

		//--------
		internal ResponseError() : base(c_node, sollalix_NodeType.XmlNodeName)
		//--------
		{
		}
		//--------
	}
}
