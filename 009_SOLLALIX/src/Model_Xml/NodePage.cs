/*
 * Wraps a page node and gives it an in-memory SectorNode collection, scParagraph. Close releases
 * that collection and clears it before the base node is closed.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;


namespace SOLLALIX.Model_Xml {
	public class NodePage : RawXml {
		#region declaration
		private const string Name = "NodePage";

		#endregion

		#region propriedade privada
		public SectorNode scParagraph { get; protected set; }
		#endregion

		#region constructor/destructor
		public NodePage(RawXml parRawXml) : base(parRawXml) {
			scParagraph = new SectorNode();
		}

		public override void Close() {
			scParagraph?.Close(); scParagraph = null;
			base.Close();
		}
		#endregion
	}
}
