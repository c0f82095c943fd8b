/*
 * Backs a dialog flat that loads a list of source entries, downloads their files with progress
 * reporting, and builds file-list tables from remote listings or local tables. scOrigin is shared
 * state: ImportFromFile, OriginByte and OriginApp each replace it from JSON, while GridFileStream
 * and GridDownloadAsync read its entries. The launcher given at construction supplies the field
 * layout for every list table. Clicked grid rows are turned into file names and highlighted, and
 * back navigation is passed on to a back action the caller sets.
 */
using System;
using System.Threading.Tasks;

using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Xml;
using SOLLALIX.Model_Collection;
using SOLLALIX.View_Control;
using SOLLALIX.Platform_2D;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Axis_Data;

namespace SOLLALIX.Axis_Flatland
{
    public class FlatDialog : DiceFlat
    {
        private const string Name = "FlatDialog";
        protected const string c_gridfilelist = "GridFileList";
        public SectorOrigin scOrigin { get; protected set; }
        public ActionEvent ndBackAction { get; set; }
        protected RawElement ndSelected { get; set; }
        private FileLauncher ndLauncher { get; set; }
        public bool hcFlatBack(DiceCommand parCommand)
        {
            bool retValue = false;
            // With no back action set, the back command is not handled and false is returned.
            if (ndBackAction != null) { retValue = ndBackAction(parCommand); }

            return retValue;
        }
        #region Grid
        protected virtual async Task<bool> GridDownloadAsync(AsyncCommand parCommand)
        {
            bool retValue = false;
            try
            {
                parCommand.atAction = "GridDownloadAsync";
                RawProgressAsync ndProgress = parCommand.ndProgressAsync;
                EdgeHttp ndEdge = ndLandApp.OpenEdgeHttp(parCommand);
                // This local array hides the scOrigin property for the rest of the method.
                NodeSourceData[] scOrigin = this.scOrigin.ArrayNode();
                // The progress bar is sized to the number of entries, and each message carries its
                // index from zero. For example, three entries give the messages 0, 1 and 2.
                ndProgress.ProgressTask(ActProgressAsync, ActProgressComplete, scOrigin.Length);
                int iIndex = 0;
                bool bAllDone = true;
                foreach (NodeSourceData ndArchive in scOrigin)
                {
                    ndProgress.ActMessage("Downloading: " + ndArchive.atDownFrom, iIndex++);
                    // The value returned is true only if every file was downloaded. atParamString
                    // holds the last file that succeeded, or is empty if the last one failed.
                    if (retValue = await ndEdge.DownloadFile(ndArchive.atDownFrom, ndArchive.atDownTo))
                    {
                        parCommand.atParamString = ndArchive.atFileName;
                    }
                    else
                    {
                        bAllDone = false;
                        parCommand.atParamString = string.Empty;
                    }
                }
                // An empty list returns false, because the loop never assigns retValue. For
                // example, with three files where only the second fails, the result is false and
                // atParamString holds the third file name.
                retValue = retValue && bAllDone;
                
            }
            catch (Exception err) { ShowException(err, Name, "GridDownloadAsync"); }

            return retValue;
        }
        protected bool GridFileStream(AsyncCommand parCommand)
        {
            bool retValue = false;
            try
            {
                foreach (NodeSourceData ndArchive in scOrigin.ArrayNode())
                {
                    // Each entry gets its source and target before the download starts: the source
                    // is the origin folder plus "filestream/" plus the file name, and the target
                    // is the temporary path.
                    ndArchive.DownloadInfo(
                        scOrigin.atOriginFolder + "filestream/" + ndArchive.atFileName,
                        GearPath.Combine(scOrigin.atTmpPath, ndArchive.atFileName));
                }

                // The download is passed to the progress helper, so its result comes through the
                // command and the progress callbacks rather than through this return value.
                retValue = CreateProgressAsync(GridDownloadAsync, parCommand);
            }
            catch (Exception err) { ShowException(err, Name, "GridFileStream"); }
            return retValue;
        }
        protected virtual async Task<XamlTable> FileListAsync(EdgeHttp parEdgeHttp, SectorNode parScStyle, string parFileType)
        {
            XamlTable retValue = null;
            try
            {
                SectorFile ndList = await parEdgeHttp.FolderListAsync(parFileType);
                // A missing listing gives a null table, not an empty one.
                if (ndList != null)
                {
                    retValue = XamlTableList(c_gridfilelist, ndLauncher.scTable.scFile, ndList, parScStyle);
                }
            }
            catch (Exception err) { ShowException(err, Name, "FileListAsync"); }
            return retValue;
        }
        protected async Task<XamlTable> AppListAsync(EdgeHttp parEdgeHttp, SectorNode parScStyle)
        {
            XamlTable retValue = null;
            try
            {
                // Follows the same path as FileListAsync, but fills the table from the app listing
                // instead of a folder listing by file type.
                SectorFile ndList = await parEdgeHttp.HyperAppList();
                if (ndList != null)
                {
                    retValue = XamlTableList(c_gridfilelist, ndLauncher.scTable.scFile, ndList, parScStyle);
                }
            }
            catch (Exception err) { ShowException(err, Name, "AppListAsync"); }
            return retValue;
        }
        #endregion Grid
        public async Task<bool> ImportFromFileAsync<T>(string parFileName) where T : SectorOrigin
        {
            // The synchronous import runs first, and its result is then wrapped for callers that
            // await.
            return await GearAsync.WaitBool(ImportFromFile<T>(parFileName));
        }
        protected bool ImportFromFile<T>(string parFileName) where T : SectorOrigin
        {
            bool retValue = false;
            try
            {
                JSonParser parse = new JSonParser();
                // scOrigin is replaced only when the file opens as JSON; otherwise the previous
                // origin is kept.
                if (parse.InitFile(parFileName))
                {
                    this.scOrigin = parse.ParseAttributes<T>();
                    retValue = scOrigin.DataOrigin(parFileName);
                }
            }
            catch (Exception err) { ShowException(err, Name, "ImportFromFile"); }
            return retValue;
        }
        public bool OriginByte<T>(AsyncCommand parCommand) where T : SectorOrigin
        {
            bool retValue = false;
            try
            {
                // The JSON comes from the command's bytes, and atParamString is passed on as the
                // data source path.
                JSonParser parse = DiceCommand.ParamByteJSON(parCommand);
                this.scOrigin = parse.ParseAttributes<T>();
                retValue = scOrigin.DataOrigin(parCommand.atParamString);
            }
            catch (Exception err) { ShowException(err, Name, "OriginByte"); }
            return retValue;
        }
        public bool OriginApp<T>(NodeInterface parInterface, string parSourcePath) where T : SectorOrigin
        {
            bool retValue = false;
            try
            {
                JSonParser parse = new JSonParser();
                if (parse.Init(parInterface.atContent))
                {
                    this.scOrigin = parse.ParseAttributes<T>();
                    // The first parsed entry becomes the template and is then removed, so only the
                    // entries after it remain as data. The content must hold at least one entry.
                    scOrigin.SourceTemplate(scOrigin[0]);
                    scOrigin.Delete(scOrigin[0]);
                    retValue = scOrigin.DataOrigin(parSourcePath);
                }
            }
            catch (Exception err) { ShowException(err, Name, "OriginApp"); }
            return retValue;
        }
        protected string[] GridFileArray(DiceCommand parCommand)
        {
            return new string[] { GridFileName(parCommand) };
        }
        protected string GridFileName(DiceCommand parCommand)
        {
            string retValue;
            try
            {
                string gbString = parCommand.atAction;
                int[] gbCell = XamlTable.CellRowCol(gbString);
                // The action text encodes a table cell; a row of 0 gives an empty name.
                if (gbCell[0] == 0) { return ""; }
                // A cell in any later column is moved back to column 0, so the name is always read
                // from the first column of the clicked row.
                if (gbCell[1] > 0) { gbString = XamlTable.CellColFix(gbString, 0); }

                // The name is looked up in the key-value panel that holds the clicked element.
                retValue = new RawPanelKeyValue(parCommand.ndElement.Parent<RawElement>()).ValueStr(gbString);
            }
            catch (Exception err) { retValue = ""; ShowException(err, Name, "GridFileName"); }

            return retValue;
        }
        protected bool ElementVisible(string parId, bool parVisible)
        {
            bool retValue = false;
            try
            {
                // An element missing from the tree throws here and is reported, and the result is
                // false.
                ndElement.FindByName<RawElement>(parId).atVisible = parVisible;

                retValue= true;

            }
            catch (Exception err) { ShowException(err, Name, "ElementVisible"); }

            return retValue;
        }
        protected bool HighLightOption(DiceCommand parCommand, string parColor)
        {
            bool retValue = false;
            try
            {
                // The previous selection is reset to transparent first, so only one option is
                // highlighted at a time.
                if (ndSelected != null) { ndSelected.BackgroundColor("Transparent"); }

                ndSelected = parCommand.GetElement<RawElement>();
                retValue = ndSelected.BackgroundColor(parColor);
            }
            catch (Exception err) { ShowException(err, Name, "HighLightOption"); }

            return retValue;
        }
        public XamlTable XamlTableList(string parId, NodeTable parTable, SectorFile parScFile, SectorNode parScStyle)
        {
            XamlTable retValue;
            try
            {
                retValue = new XamlTable(parId);
                // A style that fails to initialise gives null rather than an empty table.
                if (!retValue.Init(parScStyle)) { return null; }
                retValue.TableData(parTable.scField, parScFile.ArrayNode());
            }
            catch (Exception err) { retValue = null; ShowException(err, Name, "XamlTableList"); }

            return retValue;
        }
        protected XamlTable DataAxisFileList(SectorRawTable parScTable, SectorNode parScStyle)
        {
            XamlTable retValue = null;
            try
            {
                RawTable[] rawArray = parScTable.ArrayNode();
                SectorFile ndList = new SectorFile();
                // Each raw table becomes one file row named after the table, dated with today's
                // date and the current time.
                foreach (RawTable ndTable in rawArray) { ndList.Add(ndTable.atName, DateTime.Today, DateTime.Now); }
                if (ndList != null)
                {
                    retValue = XamlTableList(c_gridfilelist, ndLauncher.scTable.scFile, ndList, parScStyle);
                }
            }
            catch (Exception err) { ShowException(err, Name, "DataAxisFileList"); }
            return retValue;
        }
        protected bool SetContent(string parArea, RawElement parElement, ActionEvent parActClick)
        {
            bool retValue = false;
            try
            {
                RawElement id_elem = ndElement.FindByName<RawElement>(parArea);
                if (id_elem != null) { retValue = id_elem.SetContent(parElement); }
                // The click handler is attached even when the named area is not found, and it is
                // passed as both handler arguments. The result shows only whether the content was
                // placed.
                if (parActClick != null) { parElement.MouseClick(parActClick, parActClick); }
            }
            catch (Exception err) { ShowException(err, Name, "SetContent"); }
            return retValue;
        }
        public FlatDialog(DiceRender parRender, FileLauncher parLauncher) : base(parRender)
        {
            ndLauncher = parLauncher;
        }
        public override void Close()
        {
            // The origin list is closed before the references are dropped and base.Close runs.
            scOrigin?.Close(); scOrigin = null;
            ndBackAction = null;
            ndSelected = null;
            ndLauncher = null;
            base.Close();
        }
    }
}
