/*
 * Holds the NodeSourceData entries of one origin and keeps a SectorNode index over them. The index
 * is keyed by each entry's FileName child, so entries can be found by position or by file name.
 * Add and Delete change the XML and the index together. scOrigin reaches the enclosing
 * SectorOrigin through the root cast.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Xml {
	public class SectorSourceData : RawXml {
		#region declaration
		private const string Name = "SectorSourceData";
		#endregion

		#region variavel exerna
		public const string c_sector = "SectorSourceData";
		#endregion

		#region propriedade indexadora
		public NodeSourceData this[int index] { get { return scSourceData.ValueAs<NodeSourceData>(index); } }
		public NodeSourceData this[string key] { get { return scSourceData.ValueAs<NodeSourceData>(key); } }
		#endregion

		#region propriedade privada
		public SectorOrigin scOrigin { get { return (SectorOrigin)ndRoot; } }

		#endregion

		#region propriedade privada
		protected SectorNode scSourceData { get; private set; }
		#endregion

		#region funcao privada
		public NodeSourceData[] ArrayNode() {
			return scSourceData.ArrayOf<NodeSourceData>();
		}

		internal virtual void Add(string parFileName, NodeSourceData parSouceData) {
			// NodeAdd attaches the node to the XML, and its result is what the index stores under
			// parFileName.
			scSourceData.Add(parFileName, NodeAdd(parSouceData)); //reserva com nro do FileName para facilitar busca
		}

		public void Delete(NodeSourceData parSourceData) {
			//definição mais formal de ndeleteSource
			scSourceData.Delete(parSourceData.atFileName);
			base.Delete(parSourceData);
		}

		public void InitSourceData<T>() where T : NodeSourceData {
			// Builds the index from child elements named NodeSourceData, keyed by their FileName
			// child. The method is generic so a subclass can index a derived entry type.
			scSourceData = SectorOf<T>(NodeSourceData.c_node, NodeSourceData.c_id);
		}

		#endregion

		#region constructor/destructor
		public SectorSourceData(RawXml parXml) : this(parXml, true) { }

		public SectorSourceData(RawXml parXml, bool parInit) : base(parXml) {
			if (parInit) InitSourceData<NodeSourceData>();
		}

		public override void Close() {
			scSourceData?.Close(); scSourceData = null;
		}
		#endregion
	}
}
