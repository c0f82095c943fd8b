/*
 * Imports book content into a face table kept per scene: PPTX presentations, PDFs, images,
 * rendered web pages and sheets of URLs. Each path first makes sure the face table exists through
 * Init, then adds file rows, adds faces to the scene's rack and saves a face row per face through
 * AddContent. AddContent links each row to the file table's current key and stamps the row's key
 * on the face. The face table and its id live on the scene rather than on this object, so every
 * importer of that scene sees the same table. PPTX commands come back to SlidePPTX, while PDF and
 * image imports go to ImportPDF and ImportImage on the same dialog.
 */
using System;
using System.Threading.Tasks;

using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Interop_PptxCore;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;
using SOLLALIX.Platform_3D;

using HyperCube.Scene;

namespace HyperBook {
    internal class BookImport : HyperBook.Common.CommonImport {

        private const String Name = "BookImport";

        private HyperBookScene ndScene { get { return this.axInteract as HyperBookScene; } }

        private SollaLixInteract ndSollaLixInteract { get { return ndScene.ndSollaLixInteract; } }

        private HyperBook.Common.BookOrigin scOrigin { get { return (HyperBook.Common.BookOrigin)base.scOrigin; } }

        private TableFile ndTableFile { get { return ndScene.ndTableFile; } }

        private SceneRackFace rcSceneFace { get { return (SceneRackFace)this.ndDlgNew.rcSceneFace; } }

        /// <summary>
        /// True once the scene holds a face table, which turns later Init calls into no-ops,
        /// including calls from another importer of the same scene.
        /// </summary>
        private Boolean atInit { get { return ndTableFace != null; } }

        private Boolean atIsFileProject { get; set; }

        private sollalix_Texture atTexture { get; set; }

        private sollalix_Orientation atOrientation { get; set; }

        /// <summary>
        /// Kept on the scene so that the table name Init generates outlasts this importer.
        /// </summary>
        private String atTableFaceId {
            get { return ndScene.atTableFaceId; }
            set { ndScene.atTableFaceId = value; }
        }

        internal TableFace ndTableFace {
            get { return ndScene.ndTableFace; }
            private set { ndScene.ndTableFace = value; }
        }

        private InteropPPTX ndPPTX { get; set; }

        /// <summary>
        /// Adds a file row under the scene's work id, with the path split into folder and file
        /// name, the PPTX MIME type and the image_map texture.
        /// </summary>
        private Boolean TableFacePptx(String parFileName) {
            return ndTableFile.Add(ndScene.atWorkSceneId, GearPath.FolderName(parFileName), GearPath.FileName(parFileName), "application/vnd.openxmlformats-officedocument.presentationml.presentation", sollalix_Texture.image_map);
        }

        /// <summary>
        /// Handles commands raised while a presentation is processed. PresentationOpen registers
        /// the file and echoes its name as the async message. SlideDone adds one face and lets it
        /// load the slide, through PPTXOffice when the origin's flag asks for it and PPTXGem
        /// otherwise. Other actions, a command that is not a PPTXCommand, or an exception all give
        /// false.
        /// </summary>
        internal Boolean SlidePPTX(DiceCommand parCommand) {
            Boolean retValue = false;
            try {
                PPTXCommand ndCommand = (PPTXCommand)parCommand;

                switch (ndCommand.ParseAction<hcActPPTX>()) {
                    case hcActPPTX.PresentationOpen: {
                            String vcPresentationName = ndCommand.atPresentationName;
                            ndCommand.atMessageAsync = vcPresentationName;
                            retValue = TableFacePptx(vcPresentationName);
                        }
                        break;
                    case hcActPPTX.SlideDone: {
                            // Reads atTableFaceId and atTexture, so Init and the private
                            // ImportLocalPptx must already have run; the cast expects the rack to
                            // return SceneFace objects.
                            SceneFace ndFace = (SceneFace)rcSceneFace.Add(atTableFaceId, atTexture);
                            if (scOrigin.atUseOffice) retValue = ndFace.PPTXOffice(ndCommand);
                            else retValue = ndFace.PPTXGem(ndCommand);
                            break;
                        }
                }
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "SlidePPTX"); }
            return retValue;
        }

        /// <summary>
        /// The counter starts at -1, so with three files progress reads 0, 1, 2 against a maximum
        /// of 3. The first failed file stops the loop, and an empty origin returns false because
        /// nothing sets the result.
        /// </summary>
        internal async Task<Boolean> ImportLocalPptx(RawProgressAsync parProgressAsync) {
            Boolean retValue = false;
            Int32 viCounter = -1;
            try {
                HyperBook.Common.BookNodeData[] ndFilesData = scOrigin.ArrayNode();
                parProgressAsync.SetMaxValue(ndFilesData.Length);
                foreach (HyperBook.Common.BookNodeData itSource in ndFilesData) {
                    parProgressAsync.ActMessage("Rendering: " + itSource.atFileName, ++viCounter);
                    if (!(retValue = await ImportLocalPptx(itSource.FullFileName(), scOrigin.atUseOffice, parProgressAsync, sollalix_Texture.image_map))) break;
                }
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "ImportLocalPptx"); }
            return retValue;
        }

        /// <summary>
        /// Each step runs only if the one before it succeeded: face table ready, interop built,
        /// interop initialised from the origin, presentation opened, slides exported. The interop
        /// is closed in finally whether the import succeeds or throws.
        /// </summary>
        private async Task<Boolean> ImportLocalPptx(String parFileName, Boolean parOffice, RawProgressAsync parProgressAsync, sollalix_Texture parTexture) {
            Boolean retValue = false;
            try {
                if (!Init(ndHyperApp.scTable)) return retValue;

                // SlidePPTX gives each slide's face this texture.
                atTexture = parTexture;
                ndPPTX = new SOLLALIX.Interop_PptxSpire.PptxSpire(ndDlgNew, parProgressAsync);
                if (await ndPPTX.InitAsync(scOrigin)) {
                    if (await ndPPTX.OpenPresentation(parFileName, true)) {
                        retValue = await ndPPTX.ExportTransparent();
                    }
                }
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "ImportLocalPptx"); }
            finally { if (ndPPTX != null) await ndPPTX.Close(); }
            return retValue;
        }

        /// <summary>
        /// Hands the PDF import to a new ImportPDF on this dialog; the script runs only if the PDF
        /// core initialises.
        /// </summary>
        internal async Task<Boolean> ImportPDFLocal(RawProgressAsync parProgressAsync) {
            Boolean retValue = false;
           
            try {
                HyperBook.Common.ImportPDF objImportPDF = new HyperBook.Common.ImportPDF(ndDlgNew);

                if (await objImportPDF.InitPdf(parProgressAsync)) {
                    retValue = await objImportPDF.PdfScriptAsync();
            
                }

            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "ImportPDFLocal"); }
            return retValue;
        }
        /// <summary>
        /// Registers the origin as one JPEG file row, then imports its images; a failed
        /// registration skips the import.
        /// </summary>
        internal async Task<Boolean> ImportImage(RawProgressAsync parProgressAsync) {
            Boolean retValue = false;
            try {

                HyperBook.Common.ImportImage objImportImage = new HyperBook.Common.ImportImage(ndDlgNew);

                if (objImportImage.Init("image/jpeg", scOrigin.atOrigin, scOrigin.atOriginFile))
                    retValue = await objImportImage.ImportImgAsync(parProgressAsync);

            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "ImportImage"); }
            return retValue;
        }

        /// <summary>
        /// Writes the browser's current page to a new temporary PDF; only if that succeeds is the
        /// file table's last row saved.
        /// </summary>
        internal Boolean HtmlToPdf() {
            Boolean retValue = false;
            try {
                if (!Init(ndHyperApp.scTable)) return retValue;

                String[] vsLocalFile = { GearPath.TmpFileName("pdf") };
                if (ndWebBrowser.SavePdf(vsLocalFile[0])) {
                    new AsyncCommand("HtmlToPdf").ParamAdd(vsLocalFile);
                    retValue = true;
                }
                if (retValue) {
                    Uri vsLocation = ndWebBrowser.ndWebBrowser.atUrl;
                    retValue = ndTableFile.ndLastRow.SaveRow();
                }
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "HtmlToPdf"); }
            return retValue;
        }

        internal Boolean HtmlToImg() {
            Boolean retValue = false;
            try {
                if (!Init(ndHyperApp.scTable)) return retValue;

                Byte[] vcByteArray = ndWebBrowser.RenderPage();

                Uri ndWebLocation = ndWebBrowser.ndWebBrowser.atUrl;
                String vsFileName = ndWebLocation.GetLeftPart(UriPartial.Authority);
                ndTableFile.Add(ndScene.atWorkSceneId, vsFileName, vsFileName, "image/png", sollalix_Texture.image_diffuse);
                DiceFace ndFace = rcSceneFace.Add(atTableFaceId, sollalix_Texture.image_diffuse);
                ndFace.SetTexture(vcByteArray);
                ndFace.atRowInit = rcSceneFace.Last();
                retValue = AddContent(ndFace, -1, ndWebLocation.PathAndQuery, "");
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "HtmlToImg"); }
            return retValue;
        }

        /// <summary>
        /// Reads a sheet whose Url and SaveAs columns list pages and writes the captures beside it:
        /// SaveAs p1 in folder F gives F\p1.png and F\p1.html. A page with no PNG yet is navigated,
        /// rendered and saved as both files; with the PNG already present it is only navigated. The
        /// HTML text becomes the face comment and the PNG its texture. Any failed step returns
        /// false at once, before the final arrangement.
        /// </summary>
        internal Boolean ImportUrlList(String[] parFileName) {

            Boolean retValue = false;
            try {
                // The same call runs in finally, so it is paired on every exit, early returns
                // included.
                axDesktop.ndDesktopState.DeskTogBarTop(null);
                String vsFolder = GearPath.FolderName(parFileName[0]) + "\\";
                RawTable ndRowTable = axModel.ParseSheet<RawTable>(parFileName[0], true, false, ndHyperApp.scInterface.atMaxStrLen);
                SectorField scColumn = ndRowTable.scColumn.ParseSector<SectorField, NodeField>();
                Int32 viUrlIndex = scColumn.LabelIndex("Url");
                Int32 viSaveAsIndex = scColumn.LabelIndex("SaveAs");
                foreach (RawRow ndSourceData in ndRowTable.scRow.ArrayNode()) {
                    String vsUrl = ndSourceData.ValueStr(viUrlIndex);
                    String vsLocalFile = vsFolder + ndSourceData.ValueStr(viSaveAsIndex);

                    String vsLocalPng = vsLocalFile + ".png";
                    String vsLocalHtml = vsLocalFile + ".html";

                    if (!GearPath.FileExists(vsLocalPng)) {
                        if (!ndWebBrowser.Navigate(vsUrl)) return retValue;
                        if (!GearPath.SaveBinary(vsLocalPng, ndWebBrowser.RenderPage())) return retValue;
                        if (!ndWebBrowser.SavePage(vsLocalHtml)) return retValue;
                    }
                    else {
                        ndWebBrowser.Navigate(vsUrl);
                    }
                    String vsSource = GearPath.ReadTextFile(vsLocalHtml);

                    rcSceneFace.Count();

                    DiceFace ndFace = rcSceneFace.Add(atTableFaceId, sollalix_Texture.image_diffuse);
                    ndFace.SetTexture(vsLocalPng);
                    ndFace.atRowInit = rcSceneFace.Last();
                    // -1 links each face to the file table's current key, since this loop adds no
                    // file row per URL.
                    if (!AddContent(ndFace, -1, GearPath.FileName(vsLocalFile), vsSource)) return retValue;
                }
                retValue = ndScene.axViewPort.FaceOrganizer(rcFace, true);
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "ImportUrlList"); }
            finally { axDesktop.ndDesktopState.DeskTogBarTop(null); }
            return retValue;

        }

        /// <summary>
        /// For each PNG row, the face table loads the project type's image list from that row, and
        /// ImportImage runs with no progress reporter. PDF rows, URL or not, and all other MIME
        /// types import nothing here. Once the loop finishes the result is true; only an exception
        /// gives false.
        /// </summary>
        internal async Task<Boolean> ImportProject(ZipFileProject parFileProject) {
            Boolean retValue = false;
            try {
                RowFile[] ndArray = ndTableFile.ArrayNode();
                foreach (RowFile ndFile in ndArray) {
                    switch (ndFile.atMime) {
                        case "application/pdf":
                            if (!GearPath.IsUrl(ndFile.atFilePath))
                                continue;
                            break;
                        case "image/png":
                            ndTableFace.ArrayImage(axProject.atType, ndFile);
                            retValue = await ImportImage(null);
                            break;
                        default: continue;
                    }
                }
                retValue = true;
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "ImportProject"); }
            return retValue;
        }

        /// <summary>
        /// A source id of -1 means the file table's current key, and the content column is blanked
        /// while the content text goes into the comment column. Only a successful save copies the
        /// row's primary key onto the face, under the key column's name. Needs Init first, since it
        /// writes to ndTableFace.
        /// </summary>
        private Boolean AddContent(DiceFace parFace, Int32 parSrcFileId, String parPageId, String parContent) {
            Boolean retValue = false;
            try {
                if (parSrcFileId == -1) parSrcFileId = ndTableFile.atCurrentPKey;
                RowFace ndRowFace = ndTableFace.CreateRow();
                ndRowFace.atFKeyFile = parSrcFileId;
                ndRowFace.atPageId = parPageId;
                ndRowFace.atComment = parContent;
                ndRowFace.atContent = "";
                String vsPrimaryKey = ndTableFace.scPrimaryKey.atPKeyName;
                if (retValue = ndRowFace.SaveRow()) parFace.SetValue(vsPrimaryKey, ndRowFace.ValueStr(vsPrimaryKey));
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "AddContent"); }
            return retValue;
        }
        #region CommonImport
        /// <summary>
        /// Returns true at once when the scene already has a face table. Otherwise it draws a
        /// sequential key from the data rack with the hbt_face_{0} pattern, renames the template
        /// face table to it and stores the name as atTableFaceId. It then makes the first relation
        /// name this table as its second table and wraps the table in a TableFace kept on the
        /// scene.
        /// </summary>
        public override Boolean Init(SectorTable parScTable) {
            Boolean retValue = false;
            try {
                if ((retValue = atInit) == true) return retValue;
                Int32 vcID;
                NodeTable ndNodeTable = parScTable.RenameTable(TableFace.c_id, atTableFaceId = rcData.SequentialKey("hbt_face_{0}", out vcID));
                ndHyperApp.scRelation[0].atTabName2 = ndNodeTable.atName;
                ndTableFace = new TableFace(ndNodeTable, ndScene);
                retValue = ndTableFace != null;
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "Init"); }
            return retValue;
        }
        #endregion
        #region BaseImport
        public BookImport(BookDlgNew parDlgNew) : base(parDlgNew) { }

        /// <summary>
        /// Starts closing the interop without awaiting it, drops the reference, then runs the base
        /// close.
        /// </summary>
        public override void Close() {
            ndPPTX?.Close();
            ndPPTX = null;
            base.Close();
        }
        #endregion
    }
}
