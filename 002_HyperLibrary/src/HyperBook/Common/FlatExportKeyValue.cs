/*
 * Exports the pages shown as faces to PDF files or image files, driven by the fields of an export
 * panel. ValidPdfImg runs first: it checks or creates the target folder and fills atByPageFile,
 * atByPageNum and ndFileTag, which the export methods then read. The by-page export writes the
 * faces whose pk_face falls in the page range (all faces when the range is empty) into one target.
 * The by-tag PDF export then groups faces by their row's atColor and writes each group to the file
 * entered in the matching txtFile_ box. PDF pages are copied from each face's source PDF through
 * the PDFium wrapper held in ndPdfCore, while images are saved from each face's texture. Init
 * links each file box to its label, and ApplyRules enables only the boxes whose colours appear in
 * the table.
 */
using System;
using System.Threading.Tasks;
using SOLLALIX.Platform_2D;
using Axis_Core = SOLLALIX.Axis_Core;
using Axis_Data = SOLLALIX.Axis_Data;
using Cube_AppXml = SOLLALIX.Cube_AppXml;
using Cube_Const = SOLLALIX.Cube_Const;
using Interop_PDFium = SOLLALIX.Interop_PDFium;
using Model_Collection = SOLLALIX.Model_Collection;
using Model_Command = SOLLALIX.Model_Command;
using Model_Core = SOLLALIX.Model_Core;
using Platform_2D = SOLLALIX.Platform_2D;
using Platform_3D = SOLLALIX.Platform_3D;
using View_Task = SOLLALIX.View_Task;

namespace HyperBook.Common
{
    public class FlatExportKeyValue : RawPanelKeyValue
    {
        #region Members 

        private const string Name = "FlatExportKeyValue";

        private const string c_txtfilename = "txtFilename";

        private const string c_lblfilename = "lblFilename";

        /// <summary>
        /// Prefix of the six tag boxes; ValidPdfImg strips it, so txtFile_3 becomes the tag key
        /// "3".
        /// </summary>
        private const string c_file = "txtFile_";

        private const string c_txtfile_0 = "txtFile_0";

        private const string c_txtfile_1 = "txtFile_1";

        private const string c_txtfile_2 = "txtFile_2";

        private const string c_txtfile_3 = "txtFile_3";

        private const string c_txtfile_4 = "txtFile_4";

        private const string c_txtfile_5 = "txtFile_5";

        private const string c_lblfile_0 = "lblFile_0";

        private const string c_lblfile_1 = "lblFile_1";

        private const string c_lblfile_2 = "lblFile_2";

        private const string c_lblfile_3 = "lblFile_3";

        private const string c_lblfile_4 = "lblFile_4";

        private const string c_lblfile_5 = "lblFile_5";

        #endregion

        #region Read/Write Methods

        public string atPath
        {
            get { return ValueStr("txtPath"); }

            set { SetValue("txtPath", value); }
        }

        public string atAllNum => ValueStr("txtAllNum");

        public string atFilename => ValueStr(c_txtfilename);

        /// <summary>
        /// Holds the by-page PDF target file, or the target folder in the image case; an empty or
        /// blank value skips the by-page step.
        /// </summary>
        private string atByPageFile { get; set; }

        /// <summary>
        /// Starts empty, which GetRange reads as every page.
        /// </summary>
        private string atByPageNum { get; set; } = "";

        #endregion

        #region Reference Methods

        private CommonSceneMenu ndSceneMenu { get; set; }

        /// <summary>
        /// Every reference below is reached through ndSceneMenu, so none of them can be read once
        /// Close has cleared it.
        /// </summary>
        private CommonInteract ndHyperScene => ndSceneMenu.ndHyperScene as CommonInteract;

        private Axis_Core.LandScreen ndScreen => ndHyperScene.ndScreen;

        private Axis_Data.TableFace ndTableFace => ndHyperScene.ndTableFace;

        private Axis_Data.TableFile ndTableFile => ndHyperScene.ndTableFile;

        private Platform_3D.RackFace rcFace => ndHyperScene.rcFace;

        private Axis_Core.SOLLALIXLandScene ndSollaLixScene => ndHyperScene.ndSollaLixScene;

        private Cube_AppXml.HyperApplication ndSollaLixApp => ndSollaLixScene.ndHyperApp;

        /// <summary>
        /// Maps a tag key such as "0" to the full target path entered in txtFile_0; an empty map
        /// means there is no by-tag export.
        /// </summary>
        private Model_Collection.RawKeyValue ndFileTag { get; set; }

        /// <summary>
        /// Filled by Init with each file box under its name.
        /// </summary>
        private Model_Collection.SectorNode scTxtFile { get; set; }

        /// <summary>
        /// Created anew by each PDF export before ExportPdf, which uses it to create the target and
        /// open source files.
        /// </summary>
        private Interop_PDFium.RawPDFlibCore ndPdfCore { get; set; }

        #endregion

        #region Constructor and Destructor

        public FlatExportKeyValue(Platform_2D.RawElement parElement, CommonSceneMenu parSceneMenu) : base(parElement)
        {
            ndSceneMenu = parSceneMenu;
        }

        public override void Close()
        {
            ndSceneMenu = null;
            base.Close();
        }

        #endregion

        #region Public Methods

        internal async Task<bool> ExportPdfAsync(Model_Command.AsyncCommand parCommand)
        {
            bool blValue = false;
            try
            {
                // The by-tag export runs only after the by-page export succeeds or is skipped.
                // PDFByTag runs synchronously when the argument is evaluated; its bool is then
                // passed to GearAsync.WaitBool and awaited.
                if (PDFByPage())
                {
                    blValue = await Model_Core.GearAsync.WaitBool(PDFByTag());
                }

            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ExportPdfAsync");
            }

            #endregion

            return blValue;
        }

        internal async Task<bool> ExportImgAsync(Model_Command.AsyncCommand parCommand)
        {
            bool blValue = false;
            try
            {
                // The same order applies as for PDF: by-page images first, then the by-tag step
                // only if that succeeded.
                if (ImgByPage())
                {
                    blValue = await Model_Core.GearAsync.WaitBool(ImgByTag());
                }

            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ExportImgAsync");
            }

            #endregion

            return blValue;
        }

        internal bool ShowFolder()
        {
            bool blValue = false;
            try
            {
                // An empty path opens nothing and counts as success; otherwise Explorer is started
                // on the folder.
                if (atPath.Length == 0)
                {
                    return true;
                }

                new View_Task.NodeProcess("explorer.exe", atPath, true).Start();

            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ShowFolder");
            }

            #endregion

            return blValue;
        }

        private bool ImgByTag()
        {
            bool blValue = false;
            try
            {
                // The image branch of ValidPdfImg leaves ndFileTag empty, so after it this returns
                // true at once.
                if (ndFileTag.atCount == 0)
                {
                    return true;
                }

                Model_Collection.RawKeyValue scIndex = new Model_Collection.RawKeyValue();
                foreach (string item in ndFileTag.ArrayKey())
                {
                    scIndex.Add(item, new Model_Collection.RawIndex());

                }

                Axis_Data.RowFace rwTable;
                Model_Collection.RawIndex scIndexX;
                Platform_3D.DiceFace[] arFace = rcFace.ArrayNode();
                foreach (Platform_3D.DiceFace jtFace in arFace)
                {
                    rwTable = ndTableFace.FindRow(jtFace);
                    scIndexX = scIndex.ValueAs<Model_Collection.RawIndex>(rwTable.atColor);
                    if (scIndexX == null)
                    {
                        continue;
                    }

                    scIndexX.Add(jtFace);
                }

            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ImgByTag");
            }

            #endregion

            return blValue;
        }

        private bool ImgByPage()
        {
            bool blValue = false;
            try
            {
                // Here atByPageFile holds the target folder set by the image branch of
                // ValidPdfImg, not a file.
                if (string.IsNullOrWhiteSpace(atByPageFile))
                {
                    return true;
                }

                Model_Collection.RawKeyValue scRange = GetRange();

                Model_Collection.RawIndex scIndex = new Model_Collection.RawIndex();

                // Positions are walked from the rack's first to its last position in order, so the
                // selected faces keep their display order.
                int linLeft = rcFace.FirstPosition(), linRight = rcFace.LastPosition();

                for (int liIndex = linLeft; liIndex <= linRight; liIndex++)
                {
                    Platform_3D.DiceFace jtFace = rcFace.GetByPosition(liIndex);

                    if (!IsInRange(scRange, jtFace))
                    {
                        continue;
                    }

                    scIndex.Add(jtFace);
                }

                blValue = ExportImg(scIndex.ArrayOf<Platform_3D.DiceFace>(), atByPageFile);
            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ImgByPage");
            }

            #endregion

            return blValue;
        }

        private bool ExportImg(Platform_3D.DiceFace[] parFace, string parPath)
        {
            bool blValue = false;
            try
            {
                string txFilename;
                foreach (Platform_3D.DiceFace jtFace in parFace)
                {
                    // Each image is named after the row's atPageId, given a jpg extension when it
                    // has none, and placed under parPath.
                    txFilename = ndTableFace.FindRow(jtFace).atPageId;
                    if (Model_Core.GearPath.FileExtension(txFilename).Length == 0)
                    {
                        txFilename = Model_Core.GearPath.ChangeExtension(txFilename, "jpg");
                    }
                    txFilename = Model_Core.GearPath.Combine(parPath, txFilename);
                    // blValue carries only the last SaveTexture result, and an empty array returns
                    // false.
                    blValue = jtFace.SaveTexture(txFilename);
                }
            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ExportImg");
            }

            #endregion

            return blValue;
        }

        internal bool PDFByTag()
        {
            bool blValue = false;
            try
            {
                // With no tag files there is nothing to group, and the method succeeds without
                // touching PDFium.
                if (ndFileTag.atCount == 0)
                {
                    return true;
                }

                // Creates one empty face list per tag key, to be filled next.
                Model_Collection.RawKeyValue scIndex = new Model_Collection.RawKeyValue();
                foreach (string item in ndFileTag.ArrayKey())
                {
                    scIndex.Add(item, new Model_Collection.RawIndex());

                }

                Axis_Data.RowFace rwTable;
                Model_Collection.RawIndex scIndexX;
                Platform_3D.DiceFace[] arFace = rcFace.ArrayNode();
                foreach (Platform_3D.DiceFace jtFace in arFace)
                {
                    rwTable = ndTableFace.FindRow(jtFace);
                    // Faces are sorted by their row's atColor, used as the tag key. A face whose
                    // colour has no file entered finds no list and is left out; for example, with
                    // only txtFile_2 filled, only faces whose colour is 2 are exported.
                    scIndexX = scIndex.ValueAs<Model_Collection.RawIndex>(rwTable.atColor);
                    if (scIndexX == null)
                    {
                        continue;
                    }

                    scIndexX.Add(jtFace);
                }

                // PDFium is set up only after grouping; if Init fails, the result stays false.
                ndPdfCore = new Interop_PDFium.RawPDFlibCore();
                if (!ndPdfCore.Init())
                {
                    return blValue;
                }

                foreach (string item in ndFileTag.ArrayKey())
                {
                    // Each tag's faces go to that tag's file, and the first failure stops the
                    // remaining tags.
                    blValue = ExportPdf(scIndex.ValueAs<Model_Collection.RawIndex>(item).ArrayOf<Platform_3D.DiceFace>(), ndFileTag.ValueStr(item));
                    if (!blValue)
                    {
                        break;
                    }
                }

            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "PDFByTag");
            }

            #endregion

            return blValue;
        }

        internal bool PDFByPage()
        {
            bool blValue = false;
            try
            {
                if (string.IsNullOrWhiteSpace(atByPageFile))
                {
                    return true;
                }

                Model_Collection.RawKeyValue scRange = GetRange();

                Model_Collection.RawIndex scIndex = new Model_Collection.RawIndex();

                int linLeft = rcFace.FirstPosition(), linRight = rcFace.LastPosition();

                for (int liIndex = linLeft; liIndex <= linRight; liIndex++)
                {
                    Platform_3D.DiceFace jtFace = rcFace.GetByPosition(liIndex);

                    if (!IsInRange(scRange, jtFace))
                    {
                        continue;
                    }

                    scIndex.Add(jtFace);
                }

                // A fresh PDFium core is created for this export and kept in ndPdfCore for
                // ExportPdf to use.
                ndPdfCore = new Interop_PDFium.RawPDFlibCore();
                if (!ndPdfCore.Init())
                {
                    return blValue;
                }
                blValue = ExportPdf(scIndex.ArrayOf<Platform_3D.DiceFace>(), atByPageFile);

            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "PDFByPage");
            }

            #endregion

            return blValue;
        }

        private bool ExportPdf(Platform_3D.DiceFace[] parFace, string parFileName)
        {
            bool blValue = false;
            string txFilename;
            Interop_PDFium.libPdfFile JtTarget, JtSource = null;
            try
            {
                // The target document is created first, and pages are then copied into it from
                // each face's source PDF.
                JtTarget = ndPdfCore.CreatePDF(parFileName);

                Axis_Data.RowFace rwTable;
                foreach (Platform_3D.DiceFace jtFace in parFace)
                {
                    rwTable = ndTableFace.FindRow(jtFace);
                    // The source path is the full path of the file row that owns the face's row.
                    txFilename = ndTableFile.ParentRow(rwTable).FullPath();

                    // A face whose source path equals the target name is not copied into the
                    // target.
                    if (parFileName == txFilename)
                    {
                        continue;
                    }
                    JtSource = ndPdfCore.GetPDF(txFilename);
                    // atPageInt is one-based here, so page 3 is passed as index 2. The first
                    // failed copy stops the loop.
                    blValue = JtTarget.PageAdd(JtSource, rwTable.atPageInt - 1);
                    if (!blValue)
                    {
                        break;
                    }
                }
                // After a failed copy, or when no page was copied at all, the file is not saved
                // and false is returned.
                if (!blValue)
                {
                    return blValue;
                }
                blValue = JtTarget.SaveFile();
            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ExportPdf");
            }

            #endregion

            return blValue;
        }

        internal bool ApplyRules()
        {
            bool blValue = false;
            try
            {
                // All six tag boxes start disabled, and only the colours found in the table
                // re-enable their boxes.
                string[] arInput = new string[] { c_txtfile_0, c_txtfile_1, c_txtfile_2, c_txtfile_3, c_txtfile_4, c_txtfile_5 };
                foreach (string item in arInput)
                {
                    ndPanel.FindByName<Platform_2D.RawTextBox>(item).atIsEnabled = false;
                }

                // Each row's hbf_color value names a box, so a row with hbf_color 4 enables
                // txtFile_4.
                Axis_Data.SectorRow scRow = ndTableFace.ndViewer.ParseTable(true, "hbf_color").scRow;

                string txInput;
                foreach (Axis_Data.RawRow rwRow in scRow.ArrayNode())
                {
                    txInput = string.Format("txtFile_{0}", rwRow.ValueStr("hbf_color"));

                    ndPanel.FindByName<Platform_2D.RawTextBox>(txInput).atIsEnabled = true;
                }
                blValue = true;
            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ApplyRules");
            }

            #endregion

            return blValue;
        }

        #endregion

        #region Private Methods

        private Model_Collection.RawKeyValue GetRange()
        {
            Model_Collection.RawKeyValue scRange;
            int liLeft, liRight;
            string txByPageNum;

            try
            {
                scRange = new Model_Collection.RawKeyValue();
                txByPageNum = atByPageNum;

                // An empty, blank, "*" or "All" range (the last compared through
                // GearAux.IsEqualStr) returns an empty map, which IsInRange treats as every page.
                if (string.IsNullOrWhiteSpace(txByPageNum) || txByPageNum.Equals("*") || Model_Core.GearAux.IsEqualStr(txByPageNum, "All"))
                {
                    return scRange;
                }

                string[] txRows;
                string[] arSplit = Model_Core.GearAux.SyntaxSplit(txByPageNum, true);
                foreach (string txSplit in arSplit)
                {
                    // Each piece is split on '-' or '_', and its first and last parts bound an
                    // inclusive range. For example, "2-4" adds keys "2", "3" and "4", a lone "7"
                    // adds "7", "1-3-5" spans 1 to 5, and "5-3" adds nothing.
                    txRows = txSplit.Split(new Char[] { '-', '_' });

                    liLeft = Model_Core.GearBase.ParseInt(txRows[0]);
                    liRight = Model_Core.GearBase.ParseInt(txRows[txRows.Length - 1]);
                    for (int i = liLeft; i <= liRight; i++)
                    {
                        // Keys are the numbers as strings, so they can be matched against a face's
                        // pk_face text.
                        scRange.Add(i.ToString(), i);
                    }
                }
            }
            #region Error Handler

            catch (Exception ex)
            {
                // On failure null is returned; IsInRange then throws on it inside the caller's try
                // block, whose handler reports it.
                scRange = null;
                ndScreen.ShowException(ex, Name, "GetRange");
            }

            #endregion

            return scRange;
        }

        private bool IsInRange(Model_Collection.RawKeyValue parRange, Platform_3D.DiceFace parFace)
        {
            bool blValue = false;

            // An empty range accepts every face. Otherwise the face's pk_face value must be one of
            // the range keys, so the range "1-3" keeps faces with pk_face 1, 2 or 3.
            blValue = parRange.atCount == 0;
            if (!blValue)
            {
                blValue = parRange.ExistKey(parFace.ValueStr("pk_face"));
            }

            return blValue;
        }

        private bool ValidPdfImgFile(string parInput, string parExtension)
        {
            bool blValue = false;
            try
            {
                string txFileName = ValueStr(parInput);

                // A blank box needs no check and counts as valid.
                if (string.IsNullOrWhiteSpace(txFileName))
                {
                    return true;
                }

                // The name is placed under atPath, and when parExtension starts with a dot and the
                // name has no extension, that extension is added.
                txFileName = Model_Core.GearPath.Combine(atPath, txFileName);

                if (parExtension.StartsWith(".") && Model_Core.GearPath.FileExtension(txFileName).Length == 0)
                {
                    txFileName = Model_Core.GearPath.ChangeExtension(txFileName, parExtension);
                }

                string txMessage;
                // An existing file is reported through CreateException with the FileExist message
                // naming the full path.
                if (Model_Core.GearPath.FileExists(txFileName))
                {
                    txMessage = ndSollaLixApp.GetString(Cube_Const.hcStringTable.FileExist, txFileName);
                    ndSollaLixApp.CreateException(txMessage);
                }
                // The box is rewritten with the full path, which ValidPdfImg reads back into
                // atByPageFile or ndFileTag.
                SetValue(parInput, txFileName);

                blValue = true;
            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ValidPdfImgFile");
            }

            #endregion

            return blValue;
        }

        internal bool ValidPdfImg(string parExtension)
        {
            bool blValue = false;
            try
            {
                // The folder must exist, or be created, before any file name is checked.
                if (!ValidFolder())
                {
                    return blValue;
                }

                // For images only the folder and page range are kept, and ndFileTag is reset to
                // empty, so the by-tag step has nothing to do.
                if (parExtension == "_img")
                {
                    atByPageFile = atPath;
                    atByPageNum = atAllNum;
                    ndFileTag = new Model_Collection.RawKeyValue();
                    return true;
                }

                atByPageFile = "";
                // A value in the filename box makes the by-page PDF target under atPath; without
                // one, atByPageFile stays empty and the by-page step is skipped.
                if (atFilename.Length > 0)
                {
                    atByPageFile = Model_Core.GearPath.Combine(atPath, atFilename);
                    atByPageNum = atAllNum;
                }

                // The filename box is checked first, so a failing check there stops before any tag
                // is recorded.
                string[] arInput = new string[] { c_txtfilename, c_txtfile_0, c_txtfile_1, c_txtfile_2, c_txtfile_3, c_txtfile_4, c_txtfile_5 };

                ndFileTag = new Model_Collection.RawKeyValue();
                string txValue;
                foreach (string item in arInput)
                {
                    txValue = ValueStr(item);
                    if (txValue.Length == 0)
                    {
                        continue;
                    }

                    // The first invalid name ends validation with false; valid names are re-read
                    // as full paths.
                    blValue = ValidPdfImgFile(item, parExtension);
                    if (!blValue)
                    {
                        return blValue;
                    }

                    txValue = ValueStr(item);
                    if (item == c_txtfilename)
                    {
                        atByPageFile = txValue;
                    }
                    if (item.StartsWith(c_file))
                    {
                        // Tag boxes are keyed by their suffix, so txtFile_3 holding "a.pdf" adds
                        // the key "3" mapped to that file's full path.
                        ndFileTag.Add(item.Replace(c_file, ""), txValue);

                    }

                    blValue = true;
                }

                // blValue becomes true only once a non-empty box passes. A panel with every box
                // empty therefore raises "No given filename", which the handler below reports, and
                // the method returns false.
                if (!blValue)
                {
                    throw new Exception("No given filename");
                }
            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ValidPdfImg");
            }

            #endregion

            return blValue;
        }

        private bool ValidFolder()
        {
            bool blValue = false;
            try
            {
                // An empty path is reported through CreateException, labelled with the lblPath
                // value or with "Path:".
                if (atPath.Length == 0)
                {
                    string txLabel;
                    if (ExistKey("lblPath"))
                    {
                        txLabel = ValueStr("lblPath");
                    }
                    else
                    {
                        txLabel = "Path:";
                    }

                    ndSollaLixApp.CreateException(Cube_Const.hcStringTable.ERR_REGEXP_CODE, txLabel);
                }
                // The result is true when the folder already exists or is created here.
                if (!(blValue = Model_Core.GearPath.FolderExists(atPath)))
                {
                    blValue = Model_Core.GearPath.FolderCreate(atPath);
                }
            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ValidFolder");
            }

            #endregion

            return blValue;
        }

        public bool Init()
        {
            bool blValue = false;
            int inLabel = -1;
            try
            {
                scTxtFile = new Model_Collection.SectorNode();

                // The two arrays are paired by index, so the label list must keep the same order
                // and length as the box list.
                string[] arLabel = new string[] { c_lblfilename, c_lblfile_0, c_lblfile_1, c_lblfile_2, c_lblfile_3, c_lblfile_4, c_lblfile_5 };

                string[] arInput = new string[] { c_txtfilename, c_txtfile_0, c_txtfile_1, c_txtfile_2, c_txtfile_3, c_txtfile_4, c_txtfile_5 };

                Platform_2D.RawTextBox ndInput;
                foreach (string item in arInput)
                {
                    ndInput = ndPanel.FindByName<Platform_2D.RawTextBox>(item);

                    // inLabel starts at -1 and is pre-incremented, so txtFilename is paired with
                    // the label at index 0.
                    ndInput.RouteStatus(ndPanel.FindByName<Platform_2D.RawLabel>(arLabel[++inLabel]));

                    scTxtFile.Add(item, ndInput);
                }

                blValue = true;
            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "Init");
            }

            #endregion

            return blValue;
        }

        #endregion
    }
}
