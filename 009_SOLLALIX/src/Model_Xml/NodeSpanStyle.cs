/*
 * Holds the font settings of a text span as five named XML children under the element
 * NodeSpanStyle. Font size is read through NeutralDbl and the other four as strings.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Xml {
	public class NodeSpanStyle : RawXml {
		#region declaration
		private const string Name = "NodeSpanStyle";

		//nodes
		private const string c_fontfamily = "FontFamily";
		private const string c_fontsize = "FontSize";
		private const string c_fontweight = "FontWeight";
		private const string c_fontstyle = "FontStyle";
		private const string c_fontcolor = "FontColor";

		/// <summary>
		/// NodeDocSpan uses this element name to fetch or create its style child.
		/// </summary>
		internal const string c_node = "NodeSpanStyle";
		#endregion

		#region propriedade publica

		//nodes
		public string atFontFamily {
			get { return ValueStr(c_fontfamily); }
			set { SetValue(c_fontfamily, value); }
		}

		public double atFontSize {
			get { return NeutralDbl(c_fontsize); }
			set { SetValue(c_fontsize, value); }
		}

		public string atFontWeight {
			get { return ValueStr(c_fontweight); }
			set { SetValue(c_fontweight, value); }
		}

		public string atFontStyle {
			get { return ValueStr(c_fontstyle); }
			set { SetValue(c_fontstyle, value); }
		}

		public string atFontColor {
			get { return ValueStr(c_fontcolor); }
			set { SetValue(c_fontcolor, value); }
		}

		#endregion

		#region constructor/destructor
		public NodeSpanStyle(RawXml parXml) : base(parXml) { }
		#endregion
	}
}
