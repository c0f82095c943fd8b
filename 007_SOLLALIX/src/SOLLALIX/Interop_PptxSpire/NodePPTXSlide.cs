/*
 * Models one slide as an XML node that collects its shape nodes. The PNG exporter calls Add once
 * per shape with that shape's frame geometry, and the canvas renderer later reads the shapes back
 * through ArrayNode. The slide's id, name and title are attributes, and each shape is both a child
 * node and an entry in a sequentially keyed sector.
 */
using System;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Interop_PptxSpire {
	public class NodePPTXSlide : RawXml {
		#region Declaration
		private const string Name = "NodePPTXSlide";

		public const string c_node = "NodePPTXSlide";

		internal const string c_id = "Id";
		private const string c_name = "Name";
		private const string c_title = "Title";
		#endregion
		// Atributes ...
		public int atID {
			get => ValueInt(c_id);
			internal set => SetValue(c_id, value);
		}
		public string atName {
			get => ValueStr(c_name);
			internal set => SetValue(c_name, value);
		}
		public string atTitle {
			get => ValueStr(c_title);
			internal set => SetValue(c_title, value);
		}

		/// <summary>
		/// Created in the constructor, so Add and ArrayNode can use it at once.
		/// </summary>
		private SectorNode scPptxShape { get; set; }
		// Methods ...
		/// <summary>
		/// Array of the slide's shape nodes...
		/// </summary>
		public NodePPTXShape[] ArrayNode() => scPptxShape.ArrayOf<NodePPTXShape>();
		public NodePPTXShape Add(int parId, string parName, string parFileName, 
			bool parIsFlipX, bool parIsFlipY,
			float parCenterX, float parCenterY,
			float parLeft, float parTop,
			float parWidth, float parHeight) {
			var objShape = NodeCreate<NodePPTXShape>(NodePPTXShape.c_node);
			objShape.atId = parId;
			objShape.atName = parName;
			objShape.atFileName = parFileName;
			// Flip is written only when at least one axis is flipped; a horizontal flip alone
			// gives "True,False".
			if (parIsFlipX || parIsFlipY) {
				objShape.SetValue("Flip", String.Format("{0},{1}", parIsFlipX, parIsFlipY));
			}
			// Floats are formatted with a decimal point, as Left, Top, Width and Height are, so
			// the comma only separates the two values.
			objShape.SetValue("Center", String.Format("{0},{1}", parCenterX.FormatUS(), parCenterY.FormatUS()));
			objShape.SetValue("Left", parLeft);
			objShape.SetValue("Top", parTop);
			objShape.SetValue("Width", parWidth);
			objShape.SetValue("Height", parHeight);

			// The shape is appended to the XML tree and also registered under the next sequential
			// key, which is how ArrayNode finds it.
			NodeAdd(objShape);
			scPptxShape.Add(scPptxShape.SequentialKey(), objShape);
			return objShape;
		}
		#region Constructors
		public NodePPTXSlide(RawXml parXml) : base(parXml) {
			scPptxShape = SectorOf<NodePPTXShape>(NodePPTXShape.c_node, "");
		}
		#endregion
	}
}
