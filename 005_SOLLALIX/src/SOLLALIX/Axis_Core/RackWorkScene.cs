/*
 * Keeps the project's work scenes keyed by scene id in two places: the scWorkScene collection and
 * the base XML nodes. Add writes to both and DeleteAll clears both, so they stay in step. Create
 * builds a scene node with id, link and instance but does not insert it. atCurScene names the
 * current scene.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Axis_Core {
	public class RackWorkScene : SectorWorkScene {
		private const string Name = "RackWorkScene";

		public DiceWorkScene this[int index] { get { return this.scWorkScene.ValueAs<DiceWorkScene>(index); } }
		public DiceWorkScene this[string key] { get { return this.scWorkScene.ValueAs<DiceWorkScene>(key); } }

		/// <summary>
		/// The id is stored without checking that a scene with it exists.
		/// </summary>
		internal bool CurScene(string parScene) {
			this.atCurScene = parScene;
			return true;
		}
		/// <summary>
		/// When Create fails it returns null, so inserting it throws. That exception is reported
		/// and the result is null.
		/// </summary>
		internal DiceWorkScene Add(string parSceneId, string parLinkId, int parInstance) {
			DiceWorkScene vrAnswer;
			try {
				vrAnswer = Create(parSceneId, parLinkId, parInstance);
				Add(vrAnswer);
			} catch (Exception vrErr) {
				vrAnswer = null;
				AxisMundi.ShowException(vrErr, Name, "Add");
			}
			return vrAnswer;
		}
		internal void Add(DiceWorkScene parScene) {
			this.scWorkScene.Add(parScene.atId, parScene);
			NodeAdd(parScene);
		}

		internal DiceWorkScene[] ArrayNode() { return this.scWorkScene.ArrayOf<DiceWorkScene>(); }

		internal void DeleteAll() {
			this.scWorkScene.DeleteAll();
			base.DeleteAll();
		}

		/// <summary>
		/// Builds the scene as a "NodeWorkScene" element and returns it without inserting it.
		/// </summary>
		public DiceWorkScene Create(string parSceneId, string parLinkId, int parInstance) {
			DiceWorkScene vrAnswer;
			try {
				vrAnswer = NodeCreate();
				vrAnswer.atId = parSceneId;
				vrAnswer.atLinkId = parLinkId;
				vrAnswer.atInstance = parInstance;
			} catch (Exception vrErr) {
				vrAnswer = null;
				AxisMundi.ShowException(vrErr, Name, "Create");
			}
			return vrAnswer;
		}
		public DiceWorkScene NodeCreate() { return NodeCreate<DiceWorkScene>("NodeWorkScene"); }

		internal bool ExistScene(string parKey) { return this.scWorkScene.ExistKey(parKey); }

		public RackWorkScene(RawXml parRawXml) : base(parRawXml, false) {
			base.Init<DiceWorkScene>();
		}
	}
}
