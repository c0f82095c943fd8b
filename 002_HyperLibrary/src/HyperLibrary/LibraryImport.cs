/*
 * Drives imports for a library scene. It prepares a face table, registers origin files in the
 * scene's file table, downloads origin files into the temp folder, and turns images, PDFs and
 * covers into faces with rows in that table. The face table and its id live on the
 * HyperLibraryScene, so Init must run first and its result is shared with the scene. Failures are
 * shown through ndScreen.ShowException and come back as false rather than as exceptions.
 */
using System;
using System.Threading.Tasks;

using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_3D;
using SOLLALIX.View_AppXml;
using HyperBook.Common;
using HyperLibrary.Atom;

namespace HyperLibrary
{
    internal class LibraryImport : CommonImport
    {
        #region StringConst

        private const string Name = nameof(LibraryImport);
        private const string c_tableFace = "hbt_face";
        private const string c_tableFaceKey = "hbt_face_{0}";

        #endregion StringConst

        #region FieldProperty

        /// <summary>
        /// Cast with as, so when axInteract is not a HyperLibraryScene this is null and every
        /// scene-backed property below throws, which the callers catch and report.
        /// </summary>
        private HyperLibraryScene ndScene => axInteract as HyperLibraryScene;
        /// <summary>
        /// Hides the base scOrigin with a direct cast, so an origin of any other type throws
        /// InvalidCastException on first use.
        /// </summary>
        private BookOrigin scOrigin => (BookOrigin)base.scOrigin;
        private bool atInit => ndTableFace != null;
        private string atTableFaceId
        {
            get => ndScene.atTableFaceId;
            set => ndScene.atTableFaceId = value;
        }

        internal TableFace ndTableFace
        {
            get => ndScene.ndTableFace;
            private set => ndScene.ndTableFace = value;
        }

        internal TableFile ndTableFile => ndScene.ndSollaLixInteract.ndTableFile;

        #endregion FieldProperty

        #region ParentMethod

        internal async Task<bool> ImportImage(RawProgressAsync parProgressAsync)
        {
            bool retValue = false;
            try
            {
                // A temp copy, when one is recorded, takes precedence over the origin file; a
                // blank or whitespace path counts as absent.
                ImportImage image = new ImportImage(ndDlgNew); string filePath;
                filePath = scOrigin.atTmpPath; if (string.IsNullOrWhiteSpace(filePath)) { filePath = scOrigin.atOriginFile; }

                // ImportImgAsync runs only after Init accepts the MIME type, origin and path;
                // otherwise the result stays false.
                if (image.Init("image/jpeg", scOrigin.atOrigin, filePath))
                { retValue = await image.ImportImgAsync(parProgressAsync); }
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(ImportImage)); }
            return retValue;
        }

        /// <summary>
        /// Walks the file table of a loaded project, as the book import does: image files are
        /// imported again; the result is true once the loop ends.
        /// </summary>
        internal async Task<bool> ImportProject(ZipFileProject parFileProject)
        {
            bool retValue = false;
            try
            {
                foreach (RowFile ndFile in ndTableFile.ArrayNode())
                {
                    // The comparison is ordinal and exact, so rows with other casing or other
                    // image types are skipped; TableFileCover registers files under this type.
                    if (ndFile.atMime != "image/png") { continue; }
                    ndTableFace.ArrayImage(axProject.atType, ndFile);
                    // ImportImage takes its path from scOrigin, not from ndFile, and is given no
                    // progress object; its result does not change retValue.
                    await ImportImage(null);
                }
                retValue = true;
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(ImportProject)); }
            return retValue;
        }

        internal async Task<bool> ImportPDFLocal(RawProgressAsync parProgressAsync)
        {
            bool retValue = false; ImportPDF objImportPDF;
            try
            {
                objImportPDF = new ImportPDF(ndDlgNew);
                if (await objImportPDF.InitPdf(parProgressAsync)) { retValue = await objImportPDF.PdfScriptAsync(); }
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(ImportPDFLocal)); }

            return retValue;
        }

        internal async Task<bool> DownloadBookAsync(RawProgressAsync parProgress, BookNodeData parSourceData, double parValue)
        {
            bool retValue = false;

            try
            {
                string fromFile = parSourceData.FullFileName();
                string toFile = parSourceData.FileNameLocal(ndHyperApp.TmpPath());
                // The download is recorded on the node, so the PDF import (FullFileName) reads the
                // local copy.
                parSourceData.DownloadInfo(fromFile, toFile);

                // parValue is the progress value reported with the message; DownloadOriginAsync
                // passes the node's one-based position, so the third node reports 3.
                parProgress.ActMessage($"Downloading: {fromFile}", parValue);
                retValue = await ndHyperApp.OpenEdgeHttp(parProgress.ndCommand).DownloadFile(fromFile, toFile);
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(DownloadBookAsync)); }
            return retValue;
        }

        /// <summary>
        /// Every file of the origin in turn, fetched into the temp folder; stops at the first
        /// that fails.
        /// </summary>
        internal async Task<bool> DownloadOriginAsync(RawProgressAsync parProgress)
        {
            bool retValue = false;

            try
            {
                BookNodeData[] arNode = scOrigin.ArrayNode();
                for (int i = 0; i < arNode.Length; i++)
                {
                    // retValue is still false here, so the early return yields false; with an
                    // empty array the loop is skipped and the result is true. With three nodes and
                    // the second failing, progress shows 1 and 2, and the third is never fetched.
                    if (!await DownloadBookAsync(parProgress, arNode[i], i + 1)) { return retValue; }
                }
                retValue = true;
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(DownloadOriginAsync)); }
            return retValue;
        }

        internal async Task<bool> ImportCoverAsync(EdgeHttp parEdgeHttp, BookNodeData parNode, double parProgress)
        {
            bool retValue = false;
            try
            {
                byte[] bytes;
                string fileName = parNode.atFileName;
                // Audio and PDF nodes count as handled without a download, so they return true to
                // the caller.
                if (GearLibrary.IsAudioFile(fileName)) { return true; }
                if (GearLibrary.IsDocFile(fileName)) { return true; }
                // The image is fetched from its link as the origin recorded it (DownloadFrom), so a
                // local finding aid's components are fetched from their site too.
                bytes = await parEdgeHttp.GetByteArrayAsync(parNode.atDownFrom, parProgress);
                // The face is added under atTableFaceId, which Init sets, so Init must have run.
                // ImgContent is reached only when the face's Init accepts the scene.
                CommonFace faceNew = rcSceneFace.Add(atTableFaceId, sollalix_Texture.Image, bytes);
                if (faceNew.Init(ndScene)) { retValue = faceNew.ImgContent(parNode); }
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(ImportCoverAsync)); }
            return retValue;
        }

        private bool AddContent(DiceFace parFace, int parSrcFileId, string parPageId, string parContent)
        {
            bool retValue = false;
            try
            {
                // -1 means no explicit file, so the file table's current key is used instead.
                if (parSrcFileId == -1) { parSrcFileId = ndTableFile.atCurrentPKey; }
                string primKey; RowFace faceRow;

                faceRow = ndTableFace.CreateRow();
                faceRow.atFKeyFile = parSrcFileId;
                faceRow.atPageId = parPageId;
                // The text goes into the comment column while the content column is set empty, the
                // reverse of SceneFace.TableContent.
                faceRow.atComment = parContent;
                faceRow.atContent = "";

                primKey = ndTableFace.scPrimaryKey.atPKeyName;
                // Only after a successful save is the row's primary key copied onto the face,
                // under the key column's name, tying the face to its row.
                if (retValue = faceRow.SaveRow()) { parFace.SetValue(primKey, faceRow.ValueStr(primKey)); }
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(AddContent)); }
            return retValue;
        }

        internal bool TableFileBook()
        {
            bool retValue = false;
            try
            {
                // Registers the origin file as a PDF. TableFileCover differs only in the MIME
                // type, which decides whether ImportProject picks the row up.
                ndTableFile.Add(ndScene.atWorkSceneId, scOrigin.atOriginFolder, scOrigin.atOriginFile, "application/pdf", sollalix_Texture.Image);
                retValue = true;
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(TableFileBook)); }
            return retValue;
        }

        internal bool TableFileCover()
        {
            bool retValue = false;
            try
            {
                ndTableFile.Add(ndScene.atWorkSceneId, scOrigin.atOriginFolder, scOrigin.atOriginFile, "image/png", sollalix_Texture.Image);
                retValue = true;
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(TableFileCover)); }
            return retValue;
        }
        #endregion ParentMethod

        #region OverridableMethod

        public override bool Init(SectorTable parScTable)
        {
            bool retValue = false; NodeTable nodeTable;
            try
            {
                // Repeated calls return true without creating a second table.
                retValue = atInit; if (retValue) { return retValue; }

                string tabName = rcData.SequentialKey(c_tableFaceKey);
                // The assignment inside the argument runs before RenameTable, so atTableFaceId
                // already holds the new name if the rename throws; ndTableFace then stays null and
                // atInit stays false.
                nodeTable = parScTable.RenameTable(c_tableFace, atTableFaceId = tabName);
                // Sets the second table name of the app's first relation to the new table. With no
                // relation defined, this index throws and Init returns false.
                ndHyperApp.scRelation[0].atTabName2 = nodeTable.atName;
                ndTableFace = new TableFace(nodeTable, ndScene);

                retValue = ndTableFace != null;
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(Init)); }
            return retValue;
        }

        #endregion OverridableMethod

        #region FixedMethod

        #endregion FixedMethod

        #region ClassConstructor

        internal LibraryImport(LibraryDlgNew parDlgNew) : base(parDlgNew) { }
        #endregion ClassConstructor
    }
}
