/*
 * Keeps one exported shape image of a slide as an XML node; the slide fills in its attributes, and
 * a canvas later reads back the file name, the size and a margin built from Left and Top to place
 * the image.
 */
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Interop_PptxSpire {
	public class NodePPTXShape : RawXml {
		#region Declaration
		private const string Name = "NodePPTXShape";

		public const string c_node = "NodePPTXShape";
		internal string atName;

		private const string c_filename = "FileName";
		private const string c_margin = "Margin";
		private const string c_height = "Height";
		private const string c_width = "Width";
		#endregion
		// Atributes ...
		public string atLeft => ValueStr("Left");
		public string atTop => ValueStr("Top");
		internal string atFileName {
			get => ValueStr(c_filename);
			set => SetValue(c_filename, value);
		}
		internal string atMargin {
			// The margin comes from Left and Top rather than from the stored Margin attribute, so
			// Left 12.5 and Top 40 give "12.5,40,0,0".
			get => atLeft + "," + atTop + ",0,0";
			set => SetValue(c_margin, value);
		}
		internal string atHeight {
			get => ValueStr(c_height);
			set => SetValue(c_height, value);
		}
		internal string atWidth {
			get => ValueStr(c_width);
			set => SetValue(c_width, value);
		}
		public int atId { get; internal set; }
		#region Constructors
		public NodePPTXShape(RawXml parXml) : base(parXml) { }
		#endregion
	}
}
