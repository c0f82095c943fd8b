/*
 * SectorWorkScene wraps an existing node. When built with parInit, it indexes the node's
 * NodeWorkScene children into scWorkScene, keyed by their WorkSceneId field, or by a sequential
 * key when that field is empty. Both indexers read that index rather than the XML, so they see
 * only the children present when Init ran; without Init, scWorkScene is null and they throw.
 * CurrentScene is kept as a value on the node itself.
 */
using SOLLALIX.Model_Core;
using System.Diagnostics.Contracts;

using System.Runtime.CompilerServices;
using System.Data.SqlClient;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_AppXml
{
	//----------------------------------------------------------------------------
	public class SectorWorkScene : RawXml
	//----------------------------------------------------------------------------
	{
		//--------
		private const string Name                      = "SectorWorkScene";
		//--------

		//--------
		protected SectorNode scWorkScene;
		//--------
		//--------
		private const string c_current                 = "CurrentScene";
		//--------
		protected const string c_id                    = "WorkSceneId";
		public const string   c_node                   = "NodeWorkScene";
		public const string   c_sector                 = "SectorWorkScene";
		//--------

		//--------
		public new NodeWorkScene this[int index]
		//--------
		{
			get { return scWorkScene.ValueAs<NodeWorkScene>(index); }
		}
		//--------

		//--------
		public new NodeWorkScene this[string key]
		//--------
		{
			get { return scWorkScene.ValueAs<NodeWorkScene>(key); }
		}
		//--------

		//--------
		public  string atCurScene
		//--------
		{
			get { return ValueStr(c_current); }
			protected set { SetValue(c_current, value); }
		}
		//--------

		//--------
		new public NodeWorkScene NodeCreate ()
		//--------
		{
			// Returns a detached NodeWorkScene; it enters the tree and the index only after
			// NodeAdd and a new Init.
			return NodeCreate<NodeWorkScene>(c_node);
		}
		//--------

		//--------
		protected void Init<T>() where T : RawXml
		//--------
		{
			// The type parameter lets subclasses index the same children as a richer node type.
			scWorkScene = SectorOf<T>(c_node, c_id);
		}
		//--------

		//--------
		public SectorWorkScene (RawXml parRawXml, bool parInit) : base(parRawXml)
		//--------
		{
			if (parInit)
			{
				Init<NodeWorkScene>();
			}
		}
		//--------

		//--------
		public override void Close()
		//--------
		{
			// The index is closed before the base drops the node it was built from.
			scWorkScene?.Close();
			scWorkScene = null;
			base.Close();
		}
		//--------
	}
}
