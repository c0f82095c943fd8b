/*
 * An XML node holding one slab's URL in its url attribute; NodeProduct creates these nodes inside
 * its slab sector.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace HyperStone
{
	public class NodeSlab : RawXml
	{
		private const string Name = "NodeSlab";
		private const string c_url = "url";

		internal const string c_id = "pkeyStoneSlab";

		internal const string c_node = "NodeSlab";

		/// <summary>
		/// Reads through ValueStr and writes through SetDefault.
		/// </summary>
		public string atUrl { get => ValueStr(c_url); set => SetDefault(c_url, value); }

		public NodeSlab(RawXml parXml) : base(parXml) { }
	}
}
