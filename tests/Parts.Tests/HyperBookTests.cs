using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;
using SOLLALIX.Interop_Core;
using SOLLALIX.Interop_PDFium;
using SOLLALIX.Interop_PdfPig;
using SOLLALIX.Interop_PptxCore;
using SOLLALIX.Interop_PptxSpire;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Xml;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;
using static TestSupport;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace Parts.Tests
{
    /// <summary>
    /// HyperBook's import and export paths that hold no WPF type: PDF text (PdfPig), PDF page
    /// export (PDFium) and the PPTX split and read, on small files made here.
    /// </summary>
    [Collection("InteropRoot")]
    public class HyperBookTests : IDisposable
    {
        private readonly string atFolder = Path.Combine(Path.GetTempPath(), "hbtest_" + Guid.NewGuid().ToString("N"));

        public HyperBookTests() { Directory.CreateDirectory(atFolder); }
        public void Dispose() { InteropRoot.Close(); Directory.Delete(atFolder, true); }

        #region Face table
        /// <summary>
        /// The shipped face table that the importer renames for its scene (BookImport.Init) holds
        /// the fields RowFace reads; a new row takes the fields' defaults.
        /// </summary>
        [Fact]
        public void ShippedFaceTable_HoldsTheFieldsRowFaceReads()
        {
            FileApplication ndApp = new FileApplication(RepoFile("002_HyperLibrary", "data", "Library", "HyperBook.xml"), true);
            SOLLALIX.Axis_Data.RawTable ndTable = new SOLLALIX.Axis_Data.RawTable(ndApp.scTable["hbt_face"]);
            foreach (string sField in new[] { "fk_file", "hbf_pageid", "hbf_content", "hbf_comment", "hbf_color", "hbf_orientation", "hbf_zippath" })
                Assert.NotNull(ndTable.scField[sField]);
            Assert.Equal("0", new SOLLALIX.Axis_Data.RowFace(ndTable.scRow.Create()).atColor);
        }

        /// <summary>
        /// The names the book scene alone looks up in its shipped application XML (those it shares
        /// with the library and stone scenes: LibraryStoneTests): its desktop toolbar bar01, the
        /// stage tab of its scene menu, the face grid's result button hcGridPrompt, which opens its
        /// criteria prompt (FaceGrid.FaceExecute), and the portrait settings with the Model3DInfo
        /// table. The face grid's other names are checked with every application's grids
        /// (ProgramDataTests.ApplicationGrids_ShipWhatTheyRead).
        /// </summary>
        [Fact]
        public void ShippedBookApplication_HoldsTheNamesTheSceneReads()
        {
            string sData = RepoFile("002_HyperLibrary", "data");
            FileApplication ndApp = new FileApplication(Path.Combine(sData, "Library", "HyperBook.xml"), true);
            Assert.Subset(ndApp.scMenu.GetMenuOptions("bar01").Select(n => n.atName).ToHashSet(), new[] { "PortraitEnable", "FaceSlantDn", "FaceSlantUp", "tbarGoToFace", "tbarRetrieve" }.ToHashSet());
            Assert.Contains("hcGridPrompt", ndApp.scMenu.GetMenuOptions("FilterResultButtons").Select(n => n.atName));

            // The stage tab (BookSceneMenu.ActStage) opens the launcher's webcam page.
            XElement ndMenuLeft = XElement.Parse(ndApp.scInterface["FlatSceneMenu"].atContent.Trim()).Descendants().Single(e => (string)e.Attribute("Name") == "FlatMenuLeft");
            Assert.Contains("ActStage", ndMenuLeft.Elements().Select(e => (string)e.Attribute("Name")));

            string[] arXamlStyle = XElement.Load(Path.Combine(sData, "../../003_HyperCubeProgram/data/Style/Style.xml")).Descendants("XamlStyle").Select(e => (string)e.Attribute("Key")).ToArray();
            Assert.Subset(arXamlStyle.ToHashSet(), new[] { "pnl_gray_75", "hover_6_44" }.ToHashSet());

            Assert.Contains(ndApp.ndKeyValue.ValueStr("PortraitMode"), new[] { "ScrollOnly", "FullMode" });
            Assert.True(ndApp.ndKeyValue.ValueInt("PortraitSteps") > 0);
            Assert.Equal(new[] { "Name", "Value" }, new SOLLALIX.Axis_Data.RawTable(ndApp.scTable["Model3DInfo"]).scColumn.ArrayKey());
        }
        #endregion

        #region PDF
        private string MakePdf(string parName, params string[] parText)
        {
            PdfDocumentBuilder ndBuilder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont ndFont = ndBuilder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (string sText in parText) { ndBuilder.AddPage(200, 200).AddText(sText, 12, new PdfPoint(20, 100), ndFont); }
            string sFile = Path.Combine(atFolder, parName);
            File.WriteAllBytes(sFile, ndBuilder.Build());
            return sFile;
        }

        [Fact]
        public void PdfPageText_IsReadThroughRawPdfPig()
        {
            RawPdfPig ndPdf = new RawPdfPig();
            Assert.True(ndPdf.OpenFile(MakePdf("text.pdf", "alpha", "beta")));
            Assert.Equal(2, ndPdf.ArrayNode().Length);
            Assert.Equal("beta", ndPdf[2].PlainText());
            ndPdf.Close();
        }

        [Fact]
        public void PdfExport_CopiesTheChosenPagesThroughRawPDFlibCore()
        {
            string sSource = MakePdf("book.pdf", "one", "two", "three");
            string sTarget = Path.Combine(atFolder, "export.pdf");
            RawPDFlibCore ndCore = new RawPDFlibCore();
            Assert.True(ndCore.Init());
            libPdfFile ndOut = ndCore.CreatePDF(sTarget);
            libPdfFile ndIn = ndCore.GetPDF(sSource);
            Assert.Equal(3, ndIn.atPageCount);
            Assert.True(ndOut.PageAdd(ndIn, 2) && ndOut.PageAdd(ndIn, 0) && ndOut.SaveFile());

            using UglyToad.PdfPig.PdfDocument ndDoc = UglyToad.PdfPig.PdfDocument.Open(sTarget);
            Assert.Equal(new[] { "three", "one" }, ndDoc.GetPages().Select(p => p.Text).ToArray());
        }
        #endregion

        #region PPTX
        private const long c_emu = 12700;   // EMU in a point

        private static A.Offset Off(long parX, long parY) => new A.Offset { X = parX * c_emu, Y = parY * c_emu };
        private static A.Extents Ext(long parW, long parH) => new A.Extents { Cx = parW * c_emu, Cy = parH * c_emu };

        /// <summary>A placeholder shape with its frame: left, top, width, height.</summary>
        private static P.Shape Placeholder(uint parId, P.PlaceholderShape parPh, long parX, long parY, long parW, long parH)
        {
            P.ShapeProperties ndProps = new P.ShapeProperties(new A.Transform2D(Off(parX, parY), Ext(parW, parH)));
            return new P.Shape(
                new P.NonVisualShapeProperties(new P.NonVisualDrawingProperties { Id = parId, Name = "ph" + parId },
                    new P.NonVisualShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties(parPh)),
                ndProps, new P.TextBody(new A.BodyProperties(), new A.Paragraph(new A.Run(new A.Text("Title " + parId)))));
        }

        private static P.ShapeTree Tree(params DocumentFormat.OpenXml.OpenXmlElement[] parShapes)
        {
            P.ShapeTree ndTree = new P.ShapeTree(new P.NonVisualGroupShapeProperties(new P.NonVisualDrawingProperties { Id = 1U, Name = "" },
                new P.NonVisualGroupShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()), new P.GroupShapeProperties());
            ndTree.Append(parShapes);
            return ndTree;
        }

        /// <summary>
        /// A deck whose slides hold, in order: a title placeholder at 100,50,500,60, a body
        /// placeholder at 60,160,580,280, and a group at 200,300,100,50 whose child sits at 0,0,10,10.
        /// </summary>
        private string MakeDeck(string parName, int parSlides)
        {
            string sFile = Path.Combine(atFolder, parName);
            using (PresentationDocument ndDoc = PresentationDocument.Create(sFile, DocumentFormat.OpenXml.PresentationDocumentType.Presentation))
            {
                PresentationPart ndPres = ndDoc.AddPresentationPart();
                SlideMasterPart ndMaster = ndPres.AddNewPart<SlideMasterPart>("rId1");
                SlideLayoutPart ndLayout = ndMaster.AddNewPart<SlideLayoutPart>("rId1");
                ndLayout.SlideLayout = new P.SlideLayout(new P.CommonSlideData(Tree()));
                ndLayout.AddPart(ndMaster);
                ndMaster.SlideMaster = new P.SlideMaster(new P.CommonSlideData(Tree()),
                    new P.SlideLayoutIdList(new P.SlideLayoutId { Id = 2147483649U, RelationshipId = "rId1" }));
                P.SlideIdList ndIds = new P.SlideIdList();
                for (int i = 0; i < parSlides; i++)
                {
                    SlidePart ndSlide = ndPres.AddNewPart<SlidePart>("rId" + (i + 2));
                    ndSlide.Slide = new P.Slide(new P.CommonSlideData(Tree(
                        Placeholder(2, new P.PlaceholderShape { Type = P.PlaceholderValues.CenteredTitle }, 100, 50, 500, 60),
                        Placeholder(3, new P.PlaceholderShape { Index = 1U }, 60, 160, 580, 280),
                        new P.GroupShape(new P.NonVisualGroupShapeProperties(new P.NonVisualDrawingProperties { Id = 4U, Name = "group" },
                                new P.NonVisualGroupShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                            new P.GroupShapeProperties(new A.TransformGroup(Off(200, 300), Ext(100, 50), new A.ChildOffset { X = 0, Y = 0 }, new A.ChildExtents { Cx = 10 * c_emu, Cy = 10 * c_emu })),
                            Placeholder(5, new P.PlaceholderShape { Type = P.PlaceholderValues.Body }, 0, 0, 10, 10)))));
                    ndSlide.AddPart(ndLayout);
                    ndIds.Append(new P.SlideId { Id = (uint)(256 + i), RelationshipId = "rId" + (i + 2) });
                }
                ndPres.Presentation = new P.Presentation(new P.SlideMasterIdList(new P.SlideMasterId { Id = 2147483648U, RelationshipId = "rId1" }),
                    ndIds, new P.SlideSize { Cx = 720 * (int)c_emu, Cy = 540 * (int)c_emu });
            }
            return sFile;
        }

        /// <summary>
        /// Keeps what the interop reports instead of showing it: off Windows the stand-in's blank
        /// shape image (System.Drawing) cannot be made, which ends a split file's export after its
        /// first shape is recorded.
        /// </summary>
        private class CoreRecorder : ICoreInterop
        {
            public List<Exception> scErr = new List<Exception>();
            public RawXml ndInterop => null;
            public void ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo) { scErr.Add(parErr); }
            public bool Init(RawXml parInterop) => true;
        }

        /// <summary>
        /// Imports a deck as the book dialog does (PptxSpire on the origin, split, export, render)
        /// and gives the canvas markup of every slide done.
        /// </summary>
        private async Task<List<XElement>> ImportDeck(string parFile)
        {
            InteropRoot.Init(new CoreRecorder());
            SectorOrigin scOrigin = new SectorOrigin(new RawXml("SectorOrigin", sollalix_NodeType.XmlNodeName)) { atTmpPath = Path.Combine(atFolder, "tmp") };
            Directory.CreateDirectory(scOrigin.atTmpPath);
            List<XElement> scCanvas = new List<XElement>();
            TaskCompletionSource<bool> ndDone = new TaskCompletionSource<bool>();
            bool bImport = false;
            RawProgressAsync.CreateProgressAsync(async c =>
            {
                PptxSpire ndPptx = new PptxSpire(null, c.ndProgressAsync);
                bImport = await ndPptx.InitAsync(scOrigin) && await ndPptx.OpenPresentation(parFile, true) && await ndPptx.ExportTransparent();
                return bImport;
            }, new AsyncCommand("LocalPPTXAsync"),
            c => { if (c is PPTXCommand && c.atAction == hcActPPTX.SlideDone.ToString()) { lock (scCanvas) { scCanvas.Add(XElement.Parse(c.atParamString)); } } return true; },
            c => ndDone.TrySetResult(true));
            Assert.True(await Task.WhenAny(ndDone.Task, Task.Delay(30000)) == ndDone.Task, "the import did not complete");
            Assert.True(bImport);
            return scCanvas;
        }

        private static async Task<int> SlideCount(string parFile)
        {
            OpenXmlPPTX ndPptx = await OpenXmlPPTX.CreateAsync(parFile);
            int iCount = ndPptx.ArraySlide().Length;
            ndPptx.Close();
            return iCount;
        }

        [Theory]
        [InlineData(2, new[] { 2 })]
        [InlineData(5, new[] { 3, 2 })]
        public async Task Pptx_IsSplitAndEverySplitFileGivesSlidesWithFramesAndImagesInTheTempFolder(int parSlides, int[] parSplit)
        {
            List<XElement> scCanvas = await ImportDeck(MakeDeck("deck.pptx", parSlides));
            string sTmp = Path.Combine(atFolder, "tmp");

            for (int i = 0; i < parSplit.Length; i++) { Assert.Equal(parSplit[i], await SlideCount(Path.Combine(sTmp, "deck_" + i + ".pptx"))); }
            Assert.False(File.Exists(Path.Combine(sTmp, "deck_" + parSplit.Length + ".pptx")));
            // A slide for each split file at least (off Windows only the first of each file).
            Assert.InRange(scCanvas.Count, parSplit.Length, parSlides);
            foreach (XElement ndCanvas in scCanvas)
            {
                XElement ndImage = ndCanvas.Descendants().First(e => e.Name.LocalName == "Image");
                Assert.StartsWith(sTmp, (string)ndImage.Attribute("Source"));
                // The title's image at the title's frame.
                Assert.Equal("100,50,0,0", (string)ndImage.Attribute("Margin"));
                Assert.Equal(new[] { "500", "60" }, new[] { (string)ndImage.Attribute("Width"), (string)ndImage.Attribute("Height") });
            }
        }
        #endregion
    }
}
