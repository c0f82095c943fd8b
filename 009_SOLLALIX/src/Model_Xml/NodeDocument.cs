/*
 * Wraps a document node and gives it an in-memory SectorNode collection, scPage. Close releases
 * that collection and clears it before the base node is closed.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;


namespace SOLLALIX.Model_Xml {
	public class NodeDocument : RawXml {
		#region declaration
		private const string Name = "NodeDocument";
		#endregion

		#region propriedade privada
		public SectorNode scPage { get; protected set; }
		#endregion

		#region constructor/destructor
		public NodeDocument(RawXml parRawXml) : base(parRawXml) {
			scPage = new SectorNode();
		}

		public override void Close() {
			scPage?.Close(); scPage = null;
			base.Close();
		}
		#endregion
	}
}
