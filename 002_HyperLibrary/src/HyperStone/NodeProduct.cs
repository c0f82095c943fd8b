using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace HyperStone
{
	public class NodeProduct : RawXml
	{
		private const string Name = "NodeProduct";

		internal const string c_id = "pkeyStoneProduct";

		internal const string c_node = "NodeProduct";

		SectorNode scSlab { get; set; }

		public NodeSlab[] ArrayNode() { return scSlab.ArrayOf<NodeSlab>(); }

		/// <summary>
		/// Stores the URL in a new NodeSlab child and adds it to the slab list under the next
		/// sequential key.
		/// </summary>
		internal NodeSlab Add(string parUrl)
		{
			NodeSlab oRetValue;

			try
			{
				oRetValue = NodeAdd<NodeSlab>(NodeSlab.c_node);
				oRetValue.atUrl = parUrl;

				scSlab.Add(scSlab.SequentialKey("0000"), oRetValue);
			}
			catch (Exception)
			{
				throw;
			}

			return oRetValue;
		}

		/// <summary>
		/// Only this constructor sets scSlab; after the parameterless one, ArrayNode and Add would
		/// find it null.
		/// </summary>
		public NodeProduct(RawXml parXml) : base(parXml) { scSlab = SectorOf<NodeSlab>(NodeSlab.c_node, NodeSlab.c_id); }

		public NodeProduct() : base(c_node, sollalix_NodeType.XmlNodeName) { }
	}
}
