/*
 * Wraps a Spire.Presentation deck to save every shape of every slide as a PNG and record each one
 * in a SectorPPTXFile. OpenPptx must run first: it loads the deck, points custom fonts at the
 * sector's temp path and copies the slide sizes into the sector. ExportImage then walks the slides
 * and their shapes, adding slide and shape nodes to that same sector before saving each bitmap.
 */
using Spire.Presentation;
using System;
using System.Drawing;
using System.Threading.Tasks;
using SOLLALIX.Model_Core;
using SOLLALIX.Interop_Core;

namespace SOLLALIX.Interop_PptxSpire
{
	internal class RawSpirePptx {
        #region Declaration
        private const string Name = "RawSpirePptx";
        #endregion
        private Spire.Presentation.Presentation fwSpirePptx { get; set; }
        private SectorPPTXFile scPptxFile { get; set; }

        internal async Task<bool> ExportImage(string parFolder, string parFileName, int parSlideNum) {
            bool retValue = false;
            // Counts shapes across the whole deck rather than per slide, so image suffixes keep
            // rising from slide to slide; it starts at -1 so the first shape gets 0.
            int Counter = -1;
            string fileName;
            NodePPTXSlide objSlideXml;

            try {
                ISlide[] arSlide = fwSpirePptx.Slides.ToArray();
				foreach (ISlide itemSlide in arSlide) {
					itemSlide.ShowMasterShape = false;
					objSlideXml = scPptxFile.Add((int)itemSlide.SlideID,
						itemSlide.Name, itemSlide.Title);
					IShape[] itemShapes = itemSlide.Shapes.ToArray();
					// Incremented before use, so an offset of 10 numbers the deck's first slide
					// 11.
					++parSlideNum;
					foreach (IShape shape in itemShapes) {
						
						// With prefix "deck_" and offset 0, the first shape becomes deck_1_0.png;
						// if slide 1 has three shapes, the next slide's first shape becomes
						// deck_2_3.png.
						fileName = 
							GearPath.Combine(parFolder,
								parFileName + parSlideNum.ToString() +
								"_" + (++Counter).ToString() + ".png");
						var frame = shape.Frame;
						objSlideXml.Add((int)shape.Id,
							shape.Name, fileName, frame.IsFlipX, frame.IsFlipY,
							frame.CenterX, frame.CenterY, frame.Left, frame.Top, 
							frame.Width, frame.Height);

						// The node is added before the save, so the slide keeps its shape entry
						// either way; break leaves only the inner loop, and the next slide is
						// still processed.
						if (!await SaveBitmap(shape, fileName)) { break; }
					}
                }
            }
            catch (Exception E) {
                InteropRoot.ShowException(E, Name, "ExportImage");
            }
            return retValue;
        }
        private async Task<bool> SaveBitmap(IShape parShape, string parFileName) {
            using (Bitmap optBit = await GearAsync.WaitT<Bitmap>(parShape.SaveAsImage())) {
                optBit.Save(parFileName, System.Drawing.Imaging.ImageFormat.Png);
            }
            return await GearAsync.WaitBool(true);
        }

		#region Reader ...
		private bool PptxInfo() {
            bool retValue = false;
            try {

                float[] sizePt, sizePx;

                SizeF size = fwSpirePptx.SlideSize.Size;
                sizePt = new float[2] { size.Width, size.Height };
                SizeF sizePx0 = fwSpirePptx.SlideSize.SizeOfPx;
                sizePx = new float[2] { sizePx0.Width, sizePx0.Height };

                // Sizes are stored only while the width in points is still zero, so the first deck
                // opened into this sector sets them and later pieces keep them.
                if (scPptxFile.atWidthPt == 0) {
                    scPptxFile.SetInfo(fwSpirePptx.EmbedTrueTypeFonts, sizePt, sizePx);
                }

                retValue = true;
            }
            catch (Exception E) {
                InteropRoot.ShowException(E, Name, "PptxInfo");
            }

            return retValue;
        }
        #endregion
        public bool OpenPptx(string parFileName) {
            bool retValue = false;
            try {
                fwSpirePptx = new Spire.Presentation.Presentation();
                fwSpirePptx.LoadFromFile(parFileName);
                fwSpirePptx.HighQualityImage = true;
                fwSpirePptx.SaveSubsetFonts = true;
                // The fonts folder is the sector's temp path, where ExportPptx extracts the deck's
                // fonts before any piece is opened.
                fwSpirePptx.SetCustomFontsFolder(scPptxFile.atTmpPath);
                retValue = PptxInfo();
            }
            catch (Exception E) {
                InteropRoot.ShowException(E, Name, "OpenPptx");
            }
            return retValue;
        }
        // Constructors ...
        public RawSpirePptx(SectorPPTXFile parScPptxFile) {
            scPptxFile = parScPptxFile;
        }

        internal static async Task<RawSpirePptx> CreateAsync(SectorPPTXFile parScPPTXFile) {
            return await GearAsync.WaitT<RawSpirePptx>(new RawSpirePptx(parScPPTXFile));
        }
    }
}
