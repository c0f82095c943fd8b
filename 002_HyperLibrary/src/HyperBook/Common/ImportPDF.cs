/*
 * Imports the PDF files listed in the book origin and turns each rendered page into a face.
 * InitPdf must run first: it creates the PDF core once and gives it PdfAction as the callback for
 * its messages. PdfScriptAsync then adds a file row per source, queues that source's page range on
 * the core tagged with the row's key, and runs the batch. Pages come back to PdfAction as PageDone
 * and become faces whose rows point at their own source's file row.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;

using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;

using SOLLALIX.Platform_3D;

using SOLLALIX.Interop_PDFium;

using SOLLALIX.Axis_Core;
using SOLLALIX.View_Task;
using SOLLALIX.Interop_Pdf;
using SOLLALIX.View_AppXml;
using SOLLALIX.Model_AppXml;

namespace HyperBook.Common {
    public class ImportPDF : ImportLib {
        private const String Name = "ImportPDF";

        private RawPDFlibCore ndPdfCore { get; set; }

        private BookNodeData ndSourceData { get; set; }

        /// <summary>
        /// Maps each queued file's row key to its source, so a page callback finds the right source
        /// when several PDFs are queued; ndSourceData, the last source registered, is the fallback.
        /// </summary>
        private readonly Dictionary<Object, BookNodeData> rcSourceById = new Dictionary<Object, BookNodeData>();


        /// <summary>
        /// FileInfo fails on a PDF error; otherwise it sets the project orientation unless the
        /// import is a file project. PageDone adds one face from the current page's bytes and saves
        /// its row. MsgErr shows the core's exception and, like any unlisted action, returns false.
        /// </summary>
        private Boolean PdfAction(DiceCommand parCommand) {
            Boolean retValue = false;
            try {
                PdfCommand vsCommand = (PdfCommand)parCommand;
                DiceFace ndFace;
                switch (parCommand.ParseAction<sollalix_PdfAction>()) {
                    case sollalix_PdfAction.FileInfo:
                        if (!(retValue = !vsCommand.atPdfError)) break;

                        if (!atIsFileProject) retValue = ndLandScene.ndDiceProject.SetOrientation(atOrientation);

                        break;
                    case sollalix_PdfAction.PageDone:
                        // When nothing sets the orientation, the first page rendered decides it
                        // for the whole import, and the project takes it as FileInfo does.
                        if ((rcSceneFace.Count() == 0) && (atOrientation == sollalix_Orientation.None) && !atIsFileProject)
                            ndLandScene.ndDiceProject.SetOrientation(atOrientation = ndPdfCore.CurPageOrientation());

                        ndFace = rcSceneFace.Add(atTableFaceId, atTexture, ndPdfCore.CurPageBytes());
                        BookNodeData vsSourceData;
                        if (!rcSourceById.TryGetValue(vsCommand.atSrcFileId, out vsSourceData)) vsSourceData = ndSourceData;
                        vsSourceData.FaceProperties(ndFace);
                        // The page number becomes the page id and the command's source id the file
                        // key, so each face row names its own PDF's file row.
                        if (ndFace != null) retValue = AddContent(ndFace, vsCommand.atSrcFileId, vsCommand.atPageNum.ToString(), "");
                        break;
                    case sollalix_PdfAction.MsgErr:
                        var vsCurrentException = vsCommand.ndPdfException;
                        ndScreen.ShowException(vsCurrentException, vsCurrentException.atName, vsCurrentException.atFunction, vsCurrentException.atExtraInfo);
                        break;
                }
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "PdfAction"); }
            return retValue;
        }

        /// <summary>
        /// Registers one source: its page orientation becomes the current one, a PDF file row is
        /// added under the origin folder, and its page range is queued on the core tagged with the
        /// new row's key. A failed row or a failed queue returns false.
        /// </summary>
        private Boolean ImportPdf(BookNodeData parSourceData, sollalix_Texture parTexture) {
            Boolean retValue = false;
            String vsFileNameOrUrl = String.Empty;
            try {
                ndSourceData = parSourceData;
                vsFileNameOrUrl = ndSourceData.FullFileName();
                ndStateMessage.StateMsg(vsFileNameOrUrl);

                atOrientation = ndSourceData.atPageOrientation;

                if (ndTableFile.Add(ndScene.atWorkSceneId, scOrigin.atOriginFolder, vsFileNameOrUrl, "application/pdf", parTexture)) {
                    libPdfFile ndPdfFile;
                    if ((ndPdfFile = ndPdfCore.AddDisplay(vsFileNameOrUrl, ndSourceData.atPageIni, ndSourceData.atPageEnd)) == null) return retValue;
                    ndPdfFile.atSrcFileId = ndTableFile.atCurrentPKey;
                    rcSourceById[ndPdfFile.atSrcFileId] = ndSourceData;

                    atTexture = parTexture;

                    retValue = true;
                }

            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "ImportPdf", vsFileNameOrUrl); }
            return retValue;
        }

        internal Boolean PdfScript() {
            return true;
        }
        /// <summary>
        /// Returns false at the first source that fails to queue; the batch, capped at atMaxFaces,
        /// and the background run only after all of them succeed. An empty origin runs no batch and
        /// returns false.
        /// </summary>
        internal async Task<Boolean> PdfScriptAsync() {
            Boolean retValue = false;
            try {
                foreach (BookNodeData itSource in scOrigin.ArrayNode()) {
                    if (!(retValue = ImportPdf(itSource, sollalix_Texture.image_map))) return false;
                }

                if (retValue) {
                    retValue = await ndPdfCore.PdfInfoBatch(ndHyperApp.scInterface.atMaxFaces) && scOrigin.SetBackground(ndHyperApp.scInterface);
                }
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "PdfScript"); }
            return retValue;
        }

        /// <summary>
        /// Creates the core on the first call only; a later call on the same instance returns false
        /// and leaves the core as it is.
        /// </summary>
        internal async Task<Boolean> InitPdf(RawProgressAsync parProgressAsync) {
            Boolean retValue = false;
            try {
                if (ndPdfCore == null) {

                    ndPdfCore = new RawPDFlibCore();
                    retValue = await ndPdfCore.Init(PdfAction, parProgressAsync);
                }
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "InitPdf"); }
            return retValue;
        }

        public ImportPDF(CommonDlgNew parDlgNew) : base(parDlgNew) { }
    }
}
