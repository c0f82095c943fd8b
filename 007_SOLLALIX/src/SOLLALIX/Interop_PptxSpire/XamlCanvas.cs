/*
 * Builds the WPF Canvas markup for one slide. The canvas takes the pixel size stored on the
 * slide's root sector and gets a LayoutTransform scale when that pixel width differs from the
 * width in points. It then gets one Image per shape, placed by the shape's margin at the shape's
 * own size.
 */
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Interop_Core;
using System;
using System.Threading.Tasks;

namespace SOLLALIX.Interop_PptxSpire {
	public class XamlCanvas : RawMarkup {
		#region Declaration
		private const string Name = "XamlCanvas";

		internal const string c_node = "Canvas";
		#endregion
		/// <summary>
		/// CanvasXml ... to Canvas XAML...
		/// </summary>
		public async Task<bool> SlideToCanvas(NodePPTXSlide parSlide) {
			bool retValue = false;

			try {
				// The slide's root must be a SectorPPTXFile; otherwise the cast yields null, and
				// the exception that follows is reported with false returned.
				var ndRoot = parSlide.ndRoot as SectorPPTXFile;
				atHeight = ndRoot.atHeightPx.ToString();
				atWidth = ndRoot.atWidthPx.ToString();

				// Only the width factor is tested, and when it is not 1, ScaleX and ScaleY take
				// the separate width and height factors.
				if (ndRoot.FactorW() != 1) {
					RawXml ndCanvas = MarkupAdd("", "Canvas.LayoutTransform", "").
										MarkupAdd("", "ScaleTransform", "");
					ndCanvas.SetValue("ScaleX", ndRoot.FactorW());
					ndCanvas.SetValue("ScaleY", ndRoot.FactorH());
				}
				foreach (var item in parSlide.ArrayNode()) {
					var image = XamlAdd<XamlImage>("", "Image", "");
					image.atSource = item.atFileName;
					image.atMargin = item.atMargin;
					image.atHeight = item.atHeight;
					image.atWidth = item.atWidth;
				}
				retValue = await Model_Core.GearAsync.WaitBool(true);
			}
			catch (Exception E) {
				InteropRoot.ShowException(E, Name, "SlideToCanvas");
			}
			return retValue;
		}
		#region Constructors
		public XamlCanvas(RawXml parXml) : base(parXml) { }
		public XamlCanvas() : base(new RawXml(c_node, Model_Const.sollalix_NodeType.XmlNodeName)) { }
		#endregion
	}
}
