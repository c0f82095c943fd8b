/*
 * Runs the dialog that starts a new analyzer project: the user picks workbooks from a local file
 * dialog, a remote file list or the data axis, and the chosen sheets become either a cube or a
 * plain sheet. Pick handlers such as Cube, Plain, OpenLocal, OpenRemote and DataAxis record the
 * project type and data source. Grid clicks reach ExecuteAction, and FromGridXlsx branches on that
 * source. Async work finishes in ActProgressComplete, which sends each completed action to its
 * completion method, so a remote start runs text fetch, download, import and OpenLocalComplete in
 * that order. Plain sheets need a second step: PlainSheetLoad stores a sheet id that PlainSheetOk
 * later turns into nodes. Both paths set atTravelSucess only once the viewport has started.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SOLLALIX;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Render;

namespace HyperAnalyzer
{
    internal class AnalyzerDlgNew : DialogNew
    {
        new private const string Name = "AnalyzerDlgNew";
        private const string c_flatleft = "FlatLeft";
        private const string c_flatRight = "FlatRight";

        private const string c_PromptFile = "PromptFileName";
        private const string c_flatFileArea = "FlatFileArea";
        /// <summary>
        /// These three names serve twice: as the names of the combo boxes filled in FlatPlainSheet
        /// and as the keys PlainSheetValid reads back from the panel, so renaming one side alone
        /// breaks the lookup.
        /// </summary>
        private const string c_FieldToRow = "cmbFieldToRow";
        private const string c_FieldToCol = "cmbFieldToCol";
        private const string c_FieldAggregate = "cmbFieldAggregate";
        private const string c_tablename = "cmbTableName";
        private const string c_promptPlainSheet = "PlainSheetOptions";
        internal const string c_flatstart = "FlatStartSession";

        /// <summary>
        /// An "as" cast, so this is null when the interact object is not a HyperAnalyzerScene, and
        /// every member below that goes through it would then fail.
        /// </summary>
        internal new HyperAnalyzerScene ndScene
        {
            get
            {
                return this.axInteract as HyperAnalyzerScene;
            }
        }

        private SOLLALIXLandScene ndSollaLixScene
        {
            get
            {
                return ndScene.ndSollaLixScene;
            }
        }

        private SectorAnalyzer scAnalyzer
        {
            get
            {
                return ndScene.scAnalyzer;
            }
        }

        /// <summary>
        /// Casts the base importer to SceneImport, the type the constructor hands to Init, so
        /// DrillDownSheet and ImportSheetAsync are reachable.
        /// </summary>
        private SceneImport ndImport
        {
            get
            {
                return (SceneImport)base.ndImport;
            }
        }
        /// <summary>
        /// Becomes true only after a cube or plain sheet has loaded and the viewport has started.
        /// ShiftScene shows the dialog again at Open while it is false.
        /// </summary>
        internal bool atTravelSucess
        {
            get;
            private set;
        }

        /// <summary>
        /// Index of the chosen field in the sheet's label list, set by PlainSheetValid; -1 means no
        /// selection. The same applies to the column and aggregate indexes below.
        /// </summary>
        internal int atFieldRow
        {
            get;
            private set;
        }

        internal int atFieldCol
        {
            get;
            private set;
        }

        internal int atFieldAgg
        {
            get;
            private set;
        }

        /// <summary>
        /// Id returned by PlainSheetAdd in PlainSheetLoad and consumed by PlainSheetOk, so
        /// PlainSheetOk only works after a successful PlainSheetLoad.
        /// </summary>
        private string atSheetId
        {
            get;
            set;
        }

        /// <summary>
        /// Set by Cube or Plain; chooses the branch in OpenLocalComplete and ShiftSceneNew, where
        /// any other value takes no action or raises the project-type error.
        /// </summary>
        private EnumDataType atProjectType
        {
            get;
            set;
        }

        /// <summary>
        /// Set to File by Cube and Plain, to Remote by OpenRemote and to Axis by DataAxis;
        /// FromGridXlsx decides from it how a grid pick is opened.
        /// </summary>
        private EnumSource atDataSource
        {
            get;
            set;
        }

        #region Constructor

        public AnalyzerDlgNew(HyperAnalyzerScene parInteract) : base(parInteract)
        {
            try
            {
                this.atTravelSucess = false;

                // ExecuteAction is registered only if Init succeeds, so a failed init leaves grid
                // clicks unhandled rather than half wired.
                if (Init(new SceneImport(this)))
                {
                    this.InitAction(this, ExecuteAction);
                }
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "AnalyzerDlgNew: Constructor");
            }
        }

        #endregion Constructor

        #region Local Events

        /// <summary>
        /// Dispatches on the finished command's action name; unknown names do nothing. It returns
        /// true even when a handler throws, because the exception has already been shown here.
        /// </summary>
        protected override bool ActProgressComplete(AsyncCommand parCommand)
        {
            try
            {
                switch (parCommand.atAction)
                {
                    case "GetHttpTextAsync":
                        // The remote JSON start: its bytes become the origin, whose workbooks are
                        // then downloaded as a remote pick's are.
                        if (OriginByte<SectorOrigin>(parCommand))
                        {
                            base.scOrigin.atTmpPath = ndHyperApp.TmpPath();
                            GridFileStream(new AsyncCommand("GridDownloadAsync"));
                        }
                        break;
                    case "GridDownloadAsync":
                        FileStreamComplete(parCommand);
                        break;
                    case "OpenRemote":
                        OpenRemoteComplete(parCommand);
                        break;
                    case "OpenLocal":
                        OpenLocalComplete(parCommand);
                        break;
                }
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "ActProgressComplete");
            }
            
            return true;
        }

        #endregion Local Events

        #region Local Event Methods

        /// <summary>
        /// The incoming command is not used; a fresh "OpenLocal" command is built so that, once the
        /// import finishes, ActProgressComplete sends it on to OpenLocalComplete.
        /// </summary>
        private bool FileStreamComplete(AsyncCommand parCommand)
        {
            return CreateProgressAsync(OpenLocalAsync, new AsyncCommand("OpenLocal"));
        }

        private bool OpenRemoteComplete(AsyncCommand parCommand)
        {
            var noReturn = false;
            try
            {
                // The grid was attached to the command by OpenRemote, so it is found here by its
                // type.
                var ndControl = DiceCommand.ParamFindByType<XamlTable>(parCommand);
                noReturn = SetContent(c_flatFileArea, this.ndCubeRender.CreateGrid(ndControl), this.Execute);
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "OpenRemoteComplete");
            }

            return noReturn;
        }
        /// <summary>
        /// Every imported sheet joins the project's data under its origin file name; then, for a
        /// plain sheet, the field-choice panel is shown and the Plain view is reopened. For a
        /// cube, the first sheet is drilled down and the dialog is closed.
        /// </summary>
        private bool OpenLocalComplete(AsyncCommand parCommand)
        {
            var noReturn = false;
            try
            {
                var arTable = DiceCommand.ParamFindByType<RawTable[]>(parCommand);
                var arOrigin = base.scOrigin.ArrayNode();
                // Sheet i is named after origin entry i, so the origin array must have at least as
                // many entries as there are imported sheets. A copy of each sheet is stored, while
                // the sheet itself is used below.
                for (var i = 0; i < arTable.Length; i++)
                {
                    this.ndDiceProject.Add(new LandDataTable(arTable[i].Duplicate(), this.ndHyperApp) { atName = arOrigin[i].atFileName });
                }

                // Only the first sheet drives the view; the others are only added to the project
                // data.
                var ndOriginTable = arTable[0];
                switch (this.atProjectType)
                {
                    case EnumDataType.Plain:
                        if (this.PlainSheetLoad(ndOriginTable))
                        {
                            noReturn = this.Plain(parCommand);
                        }
                        break;
                    case EnumDataType.Cube:
                        if (ndImport.DrillDownSheet(this.atProjectType, ndOriginTable))
                        {
                            noReturn = ndScene.CloseDlgNew();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "OpenLocalComplete");
            }

            return noReturn;
        }

        internal bool ShiftSceneNew()
        {
            var noReturn = false;
            try
            {
                // The origin is read back from the project data under the first origin file name,
                // the same name under which OpenLocalComplete stored it.
                var ndOrigin = base.rcData.ValueAs<LandDataTable>(this.scOrigin[0].atFileName);
                AnalyzerTable ndTable;
                switch (this.atProjectType)
                {
                    case EnumDataType.Plain:
                        noReturn = this.PlainSheetLoad(ndOrigin);
                        break;
                    case EnumDataType.Cube:
                        // A fresh sector replaces the scene's analyzer, so any earlier cube or
                        // sheet is no longer reachable through scAnalyzer.
                        ndScene.scAnalyzer = new SectorAnalyzer(this.ndScene);
                        ndTable = new AnalyzerTable(ndOrigin);
                        ndScene.scAnalyzer.CubeRootAdd(ndTable, false);
                        ndTable.atTableType = EnumDataType.Cube;
                        // If the viewport does not start, the method returns false and
                        // atTravelSucess stays false, so ShiftScene at Open shows the dialog
                        // again.
                        if (!this.axScenery.InitViewPort(false))
                        {
                            break;
                        }

                        // Clears the info line once the cube view is up.
                        this.axDesktop.ShowInfo("");
                        this.atTravelSucess = noReturn = true;
                        break;
                    default:
                        ndHyperApp.CreateException(EnumStringTable.ThrowProjectType);
                        break;
                }
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "ShiftSceneNew");
            }

            return noReturn;
        }

        internal bool PlainSheetValid(DiceCommand parCommand)
        {
            var noReturn = false;
            try
            {
                // The key-value panel is built from the parent of the clicked element, so the OK
                // button must sit in the same panel as the three combos.
                var ndDictionary = new RawPanelKeyValue(parCommand.GetElement<RawElement>().Parent());
                this.atFieldRow = ndDictionary.ValueIndex(AnalyzerDlgNew.c_FieldToRow);
                this.atFieldCol = ndDictionary.ValueIndex(AnalyzerDlgNew.c_FieldToCol);
                this.atFieldAgg = ndDictionary.ValueIndex(AnalyzerDlgNew.c_FieldAggregate);
                // A value of -1 marks an empty combo. Each one raises a NotEmpty error naming its
                // label, and true is reached only when no error stops the method first.
                if (this.atFieldRow == -1)
                {
                    ndHyperApp.CreateException(EnumStringTable.NotEmpty, ndDictionary.ValueStr("lblFieldToRow"));
                }

                if (this.atFieldCol == -1)
                {
                    ndHyperApp.CreateException(EnumStringTable.NotEmpty, ndDictionary.ValueStr("lblFieldToCol"));
                }

                if (this.atFieldAgg == -1)
                {
                    ndHyperApp.CreateException(EnumStringTable.NotEmpty, ndDictionary.ValueStr("lblFieldAggregate"));
                }

                noReturn = true;
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "PlainSheetValid");
            }

            return noReturn;
        }

        internal bool PlainSheetLoad(RawTable parRawTable)
        {
            var noReturn = false;
            try
            {
                // The field panel is filled before the sector is replaced, so if it cannot be
                // shown the scene keeps its previous analyzer.
                if (!this.FlatPlainSheet(parRawTable.scField.ArrayLabel()))
                {
                    return noReturn;
                }
                
                ndScene.scAnalyzer = new SectorAnalyzer(ndScene);
                this.atSheetId = scAnalyzer.PlainSheetAdd(parRawTable);
                noReturn = true;
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "PlainSheetLoad");
            }

            return noReturn;
        }

        private bool FlatPlainSheet(string[] parList)
        {
            var noReturn = false;
            try
            {
                // All three combos get the same label list, so the indexes read in PlainSheetValid
                // are positions in scField's labels; for example, picking the third label stores
                // 2.
                var ndControl = ndRender[c_promptPlainSheet].GetXaml<XamlGrid>();
                ndControl.FindByName<XamlComboBox>(c_FieldToRow).ComboList(parList, "");
                ndControl.FindByName<XamlComboBox>(c_FieldToCol).ComboList(parList, "");
                ndControl.FindByName<XamlComboBox>(c_FieldAggregate).ComboList(parList, "");
                noReturn = SetContent(c_flatFileArea, this.ndRender.CreateGrid(ndControl), this.Execute);
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "FlatPlainSheet");
            }

            return noReturn;
        }

        public bool PlainSheetOk(DiceCommand parCommand)
        {
            var noReturn = false;
            try
            {
                if (!PlainSheetValid(parCommand))
                {
                    return noReturn;
                }

                // The validate, build nodes, start viewport order matters: success is flagged only
                // after all three steps pass, and any failure leaves atTravelSucess false.
                if (!scAnalyzer.CreateNodeSheet(this.atSheetId))
                {
                    return noReturn;
                }

                if (!this.axScenery.InitViewPort(false))
                {
                    return noReturn;
                }

                noReturn = atTravelSucess = true;
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "PlainSheetOk");
            }

            return noReturn;
        }

        public bool Cube(DiceCommand parCommand)
        {
            this.atProjectType = EnumDataType.Cube;
            this.atDataSource = EnumSource.File;
            return ShowFlatRight(parCommand);
        }

        public bool Plain(DiceCommand parCommand)
        {
            var noReturn = false;
            try
            {
                this.atProjectType = EnumDataType.Plain;
                this.atDataSource = EnumSource.File;
                // A command that arrives without an element is given the dialog's "Plain" element
                // before it is passed to ShowFlatRight.
                if (parCommand.GetElement() == null)
                {
                    parCommand.SetElement(ndElement["Plain"]);
                }
                noReturn = ShowFlatRight(parCommand);
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "Plain");
            }

            return noReturn;
        }

        /// <summary>
        /// Gets the remote file list grid and hands it in the command to OpenRemoteComplete, which
        /// shows it. A null grid returns false and shows nothing.
        /// </summary>
        public async Task<bool> OpenRemote(AsyncCommand parCommand)
        {
            var noReturn = false;
            try
            {
                this.atDataSource = EnumSource.Remote;
                var aeHttp = this.ndHyperApp.OpenEdgeHttp(parCommand);
                // The returned grid is added to the command instead of being shown here;
                // ActProgressComplete's "OpenRemote" case shows it through OpenRemoteComplete.
                var ndControl = await base.FileListAsync(aeHttp, ndCubeRender.scStyle, "");
                if (ndControl == null)
                {
                    return noReturn;
                }

                noReturn = parCommand.ParamAdd(ndControl);
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "OpenRemote");
            }

            return noReturn;
        }

        public bool DataAxis(DiceCommand parCommand)
        {
            var noReturn = false;
            try
            {
                this.atDataSource = EnumSource.Axis;
                // Unlike the remote list, the data-axis list is built without async work and shown
                // at once.
                var ndControl = base.DataAxisFileList(base.rcData, base.ndCubeRender.scStyle);
                if (ndControl != null)
                {
                    noReturn = SetContent(c_flatFileArea, this.ndRender.CreateGrid(ndControl), this.Execute);
                }
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "DataGrid");
            }

            return noReturn;
        }

        /// <summary>
        /// Imports the origin workbooks through the scene's importer and hands all their sheets to
        /// OpenLocalComplete in the command. No sheet raises the grid error.
        /// </summary>
        private async Task<bool> OpenLocalAsync(AsyncCommand parCommand)
        {
            var noReturn = false;
            try
            {
                var arTable = await this.ndImport.ImportSheetAsync(parCommand, base.scOrigin.ArrayNode());
                // The check covers a null array, an empty array and a null first sheet, because
                // OpenLocalComplete reads arTable[0] without checking it.
                if (arTable == null || arTable.Length == 0 || arTable[0] == null)
                {
                    ndHyperApp.CreateException(EnumStringTable.GridNull);
                    return noReturn;
                }

                noReturn = parCommand.ParamAdd(arTable);
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "OpenLocalAsync");
            }

            return noReturn;
        }

        public bool OpenLocal(DiceCommand parCommand)
        {
            var noReturn = false;
            try
            {
                var atDialogTitle = ndHyperApp.GetString(EnumStringTable.Dlg_File_Title);
                var atFilters = ndHyperApp.GetString(EnumStringTable.Dlg_Filter_Analyzer);
                // The dialog is limited to spreadsheet workbooks, and the import starts only when
                // scOrigin is non-null after the dialog returns.
                base.LocalDialog(atDialogTitle, "", atFilters, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                if (base.scOrigin != null)
                {
                    noReturn = this.CreateProgressAsync(this.OpenLocalAsync, parCommand);
                }
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "OpenLocal");
            }

            return noReturn;
        }

        public bool ExecuteAction(DiceCommand parCommand)
        {
            var noReturn = false;
            try
            {
                // Only clicks from the grid file list are handled, and they are cast to
                // AsyncCommand; any other source returns false.
                if (parCommand.atSource == "GridFileList")
                {
                    noReturn = FromGridXlsx((AsyncCommand)parCommand);
                }
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "ExecuteAction");
            }

            return noReturn;
        }

        private bool FromGridXlsx(AsyncCommand parCommand)
        {
            var noReturn = false;
            try
            {
                string[] arrayFiles;
                switch (this.atDataSource)
                {
                    case EnumSource.Axis:
                        // Data-axis picks are already in the project data, so no download is
                        // needed: ShiftSceneNew opens them straight away.
                        arrayFiles = base.GridFileArray(parCommand);
                        if (base.OriginApp<SectorOrigin>(arrayFiles, base.atRemoteUrl, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"))
                        {
                            noReturn = this.ShiftSceneNew();
                        }
                        break;
                    case EnumSource.Remote:
                        arrayFiles = base.GridFileArray(parCommand);
                        // The first file's extension decides the content type for the whole pick;
                        // for example, "Data.XLSX" is lowercased to ".xlsx" and maps to the
                        // spreadsheet type. Extensions other than .xml and .xlsx raise the
                        // file-type error.
                        var atExtension = GearPath.FileExtension(arrayFiles[0]).ToLower();
                        switch (atExtension)
                        {
                            case ".xml":
                                atExtension = "text/xml";
                                break;
                            case ".xlsx":
                                atExtension = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                                break;
                            default:
                                ndHyperApp.CreateException(EnumStringTable.FileType);
                                break;
                        }
                        if (base.OriginApp<SectorOrigin>(arrayFiles, base.atRemoteUrl, atExtension))
                        {
                            // Remote files are downloaded first; they are opened only when the
                            // stream completes.
                            noReturn = base.GridFileStream(parCommand);
                        }
                        break;
                    default:
                        // A File source is opened through OpenLocal, not through a grid, so a grid
                        // click here only returns true.
                        noReturn = true;
                        break;
                }
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "FromGridXlsx");
            }

            return noReturn;
        }

        internal bool FlatElement()
        {
            var noReturn = false;
            try
            {
                // Builds the start interface as a dialog and then routes clicks so the dialog's
                // buttons reach their handlers.
                base.FlatElement(this.ndRender.ParseInterface(c_flatstart), sollalix_Flat.Dialog);
                noReturn = base.RouteClick(true, true);
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, Name, "FlatElement");
            }

            return noReturn;
        }

        #endregion Local Event Methods
    }
}
