/*
 * Wraps a paragraph node and gives it an in-memory SectorNode collection, scDocSpan. The
 * constructor creates it and Close closes and clears it.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;


namespace SOLLALIX.Model_Xml {
	public class NodeParagraph : RawXml {
		#region declaration
		private const string Name = "NodeParagraph";
		#endregion

		#region propriedade privada
		public SectorNode scDocSpan { get; protected set; }
		#endregion

		#region constructor/destructor
		public NodeParagraph(RawXml parRawXml) : base(parRawXml) {
			scDocSpan = new SectorNode();
		}

		public override void Close() {
			scDocSpan?.Close(); scDocSpan = null;
		}
		#endregion
	}
}
