/*
 * Wraps one text span of a document tree and holds its style child, which the constructor fetches
 * or adds under NodeSpanStyle.c_node. SpanStyle writes empty or zero values into the five style
 * settings of that child and reports any exception through GearModelCore.ShowException.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;

using System;

namespace SOLLALIX.Model_Xml {
	public class NodeDocSpan : RawXml {
		#region declaration
		private const string Name = "NodeDocSpan";
		#endregion

		#region propriedade privada
		protected NodeSpanStyle ndSpanStyle;
		#endregion

		#region funcao privada
		public bool SpanStyle(string parColor, string parFont, double parSize, string parItalic, string parWeight) {
			bool Status = false;

			try {
				ndSpanStyle.atFontColor = "";
				ndSpanStyle.atFontFamily = "";
				ndSpanStyle.atFontSize = 0.00;
				ndSpanStyle.atFontStyle = "";
				ndSpanStyle.atFontWeight = "";
			} catch (Exception ex) {
				GearModelCore.ShowException(ex, Name, "SpanStyle");
			}

			return Status;
		}
		#endregion

		#region constructor/destructor
		public NodeDocSpan(RawXml parRawXml) : base(parRawXml) {
			ndSpanStyle = GetOrAdd<NodeSpanStyle>(NodeSpanStyle.c_node);
		}
		#endregion
	}
}
