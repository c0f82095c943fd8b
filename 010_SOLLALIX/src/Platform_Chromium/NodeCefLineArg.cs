/*
 * XML node for one Chromium command-line switch: atId is the switch name and atValue its value,
 * both read by key.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Platform_Chromium
{
	public class NodeCefLineArg : RawXml
	{
		private const string Name   = "NodeCefLineArg";
		private const string c_value  = "Value";
		internal const string c_id    = "Id";
		internal const string c_node  = "NodeCefLineArg";

		public string atId              => ValueStr(c_id);
		public string atValue           => ValueStr(c_value);

		public NodeCefLineArg(RawXml parXml) : base(parXml)
		{

		}
	}

}
