/*
 * Chromium engine settings read from XML: the relative engine folder, user agent, and a
 * SectorCefLineArg section of NodeCefLineArg entries keyed by Id, which GearCefBrowser.Init turns
 * into command-line switches.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Platform_Chromium
{
	public class XmlChromiumEngine : RawXml
	{
		private const string Name = "XmlChromiumEngine";

		public string atCache { get; set; }

		internal string atRelativePath => ValueStr("RelativePath");
		internal string atDebugPath    => ValueStr("DebugPath");
		internal string atUserAgent    => ValueStr("UserAgent");
		private SectorNode scCefLineArg { get; set; }

		public NodeCefLineArg[] ArrayNode()
		{
			return scCefLineArg.ArrayOf<NodeCefLineArg>();
		}

		public XmlChromiumEngine(RawXml parXml) : base(parXml)
		{
			scCefLineArg = GetOrAdd("SectorCefLineArg").SectorOf<NodeCefLineArg>(NodeCefLineArg.c_node, NodeCefLineArg.c_id);
		}
		
		/// <summary>
		/// Releases the switch section before the base close.
		/// </summary>
		public override void Close()
		{
			scCefLineArg?.Close();
			scCefLineArg = null;
			base.Close();
		}
	}
}
