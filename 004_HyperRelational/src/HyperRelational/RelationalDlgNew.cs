/*
 * Drives a dialog that starts a relational scene from a chosen source: a local application, CSV,
 * JSON, XML or workbook file, a database connection, or a remote workbook list. Option commands
 * store the source kind in atProjectType and set up the right-hand panel. OpenLocal then picks a
 * file and starts an async task whose action name is its method name. Each finished task comes
 * back through ActProgressComplete, which dispatches on that name, so file sources go on to
 * FillDataAsync and FillDataComplete, which textures the grids and starts the viewport. Remote
 * picks and JSON starts download a workbook and rejoin that path through XLSXAsync; atProjectType,
 * scOrigin and ndPanel set by earlier steps are read by later ones.
 */
using System;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Collection;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Data.RDBMS;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Data.Relational;

using SOLLALIX.Platform_2D;

using SOLLALIX.Markup_WPF;

namespace HyperRelational
{
    /// <summary>
    /// A DialogNew bound to a HyperRelationalScene; its constructor sets up the SceneImport and the
    /// grid action handler.
    /// </summary>
    internal class RelationalDlgNew : DialogNew
    {
        private const string Name = "RelationalDlgNew";
        /// <summary>
        /// Element and interface names in the dialog's markup: the file area whose content each
        /// option replaces, the right panel toggled by ShowFlatRight, the database prompt that
        /// DatabasePanel binds to, and the start session interface parsed by FlatElement.
        /// </summary>
        private const string c_flatFileArea = "FlatFileArea";
        private const string c_flatRight = "FlatRight";
        private const string c_promptdatabase = "PromptDatabase";
        private const string c_PromptFile = "PromptFileName";
        internal const string c_flatstart = "FlatStartSession";

        /// <summary>
        /// Uses as, so it yields null rather than throwing when axInteract is not a
        /// HyperRelationalScene.
        /// </summary>
        internal HyperRelationalScene ndScene => this.axInteract as HyperRelationalScene;
        
        /// <summary>
        /// These two are hard casts of the base members and throw InvalidCastException if the base
        /// holds another type, unlike ndScene.
        /// </summary>
        private SceneImport ndImport => (SceneImport)base.ndImport;
        private RelationalOrigin scOrigin => (RelationalOrigin)base.scOrigin;

        internal RawTable ndImportTable { get; set; }
        private RelationalTable ndLandTable { get; set; }
        /// <summary>
        /// Set by the option commands (DataBase, WorkBook, HyperApp, Csv, Json, Xml). OpenLocal,
        /// FileTextStart and FromGridXlsx read it to choose the filter, the task and the origin
        /// handling.
        /// </summary>
        private EnumProject atProjectType { get; set; }
        /// <summary>
        /// Created by DatabasePanel for the database source and read by OpenDatabase when Connect
        /// is clicked.
        /// </summary>
        private PanelConnection ndPanel { get; set; }
        /// <summary>
        /// The provider behind a "url" connection's server (a NodeEdgeSql id of the launcher config,
        /// e.g. MySql), whose SQL syntax the HTTP edge takes: the connection's Database field.
        /// </summary>
        internal string atRemoteConnId => this.scOrigin[0].atDatabase;
        
        /// <summary>
        /// Returns false for an unknown action or when the handler throws; the exception is shown
        /// to the user, not rethrown.
        /// </summary>
        protected override bool ActProgressComplete(AsyncCommand parCommand)
        {
            bool lcStatus = false;
            try
            {
                // Routes a finished async command by its action name. OpenLocal names each command
                // after its task method (OpenDatabase names its task OpenDatabaseAsync), so these
                // strings must match those method names. Any action not listed returns false.
                lcStatus = parCommand.atAction switch
                {
                    "FillDataAsync" => this.FillDataComplete(parCommand),
                    "OpenDatabaseAsync" or "APPAsync" or "CSVAsync" or "JSONAsync"
                    or "XLSXAsync" or "XMLAsync" => this.OpenLocalComplete(parCommand),
                    "GetHttpTextAsync" => this.HttpTextComplete(parCommand),
                    "GridDownloadAsync" => FileStreamComplete(parCommand),
                    "OpenRemote" => this.OpenRemoteComplete(parCommand),
                    _ => false,
                };
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(ActProgressComplete));
            }
            return lcStatus;
        }

        bool FileStreamComplete(AsyncCommand parCommand)
        {
            // Once the grid download finishes, this starts XLSXAsync under its own action name, so
            // its completion opens the tables.
            return this.CreateProgressAsync(XLSXAsync, new AsyncCommand(nameof(XLSXAsync)));
        }

        /// <summary>
        /// The remote JSON start: its bytes become the origin, whose workbook is then downloaded
        /// as a remote pick's is, and opened by FileStreamComplete.
        /// </summary>
        bool HttpTextComplete(AsyncCommand parCommand)
        {
            bool lcStatus = false;
            try
            {
                // OriginByte reads the command's bytes into scOrigin as a RelationalOrigin; when
                // it returns false, nothing is downloaded and the result stays false.
                if (this.OriginByte<RelationalOrigin>(parCommand))
                {
                    // The download target is the app's temporary path, so it must be set before
                    // GridFileStream starts.
                    this.scOrigin.atTmpPath = this.ndHyperApp.TmpPath();
                    // The new command is named GridDownloadAsync, so ActProgressComplete routes
                    // its completion to FileStreamComplete.
                    lcStatus = this.GridFileStream(new AsyncCommand("GridDownloadAsync"));
                }
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(HttpTextComplete));
            }
            return lcStatus;
        }


        #region OpenRemote
        /// <summary>
        /// Completion of OpenRemote: the file list that OpenRemote added to the command is rendered
        /// as a grid in the file area, with its clicks routed to Execute.
        /// </summary>
        bool OpenRemoteComplete(AsyncCommand parCommand)
        {
            bool lcStatus = false;
            try
            {
                XamlTable ndXamlTable = DiceCommand.ParamFindByType<XamlTable>(parCommand);
                lcStatus = this.SetContent(RelationalDlgNew.c_flatFileArea, this.ndCubeRender.CreateGrid(ndXamlTable), this.Execute);
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(OpenRemoteComplete));
            }
            return lcStatus;
        }

        #endregion

        #region Application

        #region Open and revive a local application (HyperRelational)
        /// <summary>
        /// The parameter is the data task that OpenLocal adds for SollaLixApp, ndImport.APPAsync,
        /// so this awaits that task with the same command.
        /// </summary>
        async Task<bool> APPAsync(AsyncCommand parCommand)
        {
            // The scene import reads the application and its workbook start data.
            return await DiceCommand.ParamFindByType<ActionEventAsync>(parCommand)(parCommand);
        }
        #endregion

        #region Open and revive a CSV flat file
        async Task<bool> CSVAsync(AsyncCommand parCommand)
        {
            // CSV, JSON and XML all share TextAsync; only the action name, taken from these method
            // names, tells their commands apart.
            return await this.ndImport.TextAsync(parCommand);
        }
        #endregion

        #region Open and revive a JSON message data
        async Task<bool> JSONAsync(AsyncCommand parCommand)
        {
            return await this.ndImport.TextAsync(parCommand);
        }
        #endregion

        #region Open and revive a workbook file (Excel)
        internal async Task<bool> XLSXAsync(AsyncCommand parCommand)
        {
            // Also started by FileStreamComplete once a remote workbook has been downloaded.
            return await this.ndImport.XLSXAsync(parCommand);
        }
        #endregion

        #region Open and revive a XML message data
        async Task<bool> XMLAsync(AsyncCommand parCommand)
        {
            return await this.ndImport.TextAsync(parCommand);
        }
        #endregion

        #region Open and revive a RDBMS database file
        /// <summary>
        /// The Connect click: the connection takes the values edited in the panel, read here on the
        /// dialog's thread, before its task starts.
        /// </summary>
        public bool OpenDatabase(DiceCommand parCommand)
        {
            bool lcStatus = false;
            try
            {
                // Apply runs first, and because of && a failed Apply starts no task. The action
                // name OpenDatabaseAsync routes the completion to OpenLocalComplete.
                lcStatus = this.ndPanel.Apply(this.scOrigin[0]) && this.CreateProgressAsync(this.OpenDatabaseAsync, new AsyncCommand(nameof(OpenDatabaseAsync)));
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(OpenDatabase));
            }
            return lcStatus;
        }

        public async Task<bool> OpenDatabaseAsync(AsyncCommand parCommand)
        {
            bool lcStatus = false;
            RelationalNodeData ndSector = null;

            // Only the origin's first node is connected, and ConnectDbAsync reports its progress
            // through the command's ActMessage.
            ndSector = this.scOrigin[0];
            lcStatus = await ndImport.ConnectDbAsync(parCommand.ndProgressAsync.ActMessage, ndSector);
            // The completion (IsAutoFill) reads how the connection went and its type.
            parCommand.SetValue("ConnStatus", lcStatus ? "Connected" : "Failed");
            parCommand.SetValue("ConnType", ndSector.atEdgeSql);
            return lcStatus;
        }
        #endregion

        /// <summary>
        /// The Json button's pick is a data file, added to the origin as a CSV or XML pick is; any
        /// other .json pick (a connection file) is read as the origin.
        /// </summary>
        protected override bool FileTextStart<T>(string[] parFileName, string parMime)
        {
            return this.atProjectType == EnumProject.JSON ? this.OriginApp<T>(parFileName, parFileName[0], parMime) : base.FileTextStart<T>(parFileName, parMime);
        }

        /// <summary>
        /// Shows the file dialog with the filter string for parFilter. Success is judged by whether
        /// scOrigin is set afterwards, because the dialog call's own result is discarded.
        /// </summary>
        private bool DialogOpenFile(EnumStringTable parFilter, string parMime)
        {
            bool lcStatus = false;
            try
            {
                string lcTitle = this.ndHyperApp.GetString(EnumStringTable.Dlg_File_Title);
                string lcFilter = this.ndHyperApp.GetString(parFilter);
                _ = this.LocalDialog<RelationalOrigin>(lcTitle, "", lcFilter, parMime);
                lcStatus = this.scOrigin != null;
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(DialogOpenFile));
            }
            return lcStatus;
        }
        #endregion

        #region FillDataAsync
        /// <summary>
        /// Completion of FillDataAsync: each LandDataTable with rows gets a grid texture sized to
        /// the camera resolution, stopping at the first failure. The viewport starts only if every
        /// textured table succeeded.
        /// </summary>
        private bool FillDataComplete(AsyncCommand parCommand)
        {
            bool lcStatus = false;
            try
            {
                LandDataTable[] lcArray = this.rcData.ArrayOf<LandDataTable>();
                RawPoint lcSize = this.ndLandScene.CameraResolution();
                foreach (LandDataTable ndDataTable in lcArray)
                {
                    // Empty tables are skipped and leave lcStatus alone. With tables of 3, 0 and 5
                    // rows, two textures are made. If every table is empty, lcStatus stays false
                    // and the viewport never starts.
                    if (ndDataTable.scRow.ndCount != 0)
                    {
                        lcStatus = ndDataTable.GridTexture(lcSize, this.rcFace);
                        if (!lcStatus)
                        {
                            break;
                        }
                    }
                }
                if (lcStatus)
                {
                    lcStatus = this.InitViewPort();
                }
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(FillDataComplete));
            }
            return lcStatus;
        }

        /// <summary>
        /// Refreshes each RelationalTable in rcData, posting its name as the progress message
        /// first. The result is the WaitBool outcome, not any refresh's.
        /// </summary>
        async Task<bool> FillDataAsync(AsyncCommand parCommand)
        {
            bool lcStatus = false;
            RawProgressAsync lcProgress = parCommand.ndProgressAsync;
            RelationalTable[] lcArray = this.rcData.ArrayOf<RelationalTable>();
            foreach (RelationalTable ndTable in lcArray)
            {
                // The tables fill from their database one after another.
                lcProgress.ActMessage(ndTable.atName);
                await ndTable.RefreshAsync();
            }
            lcStatus = await GearAsync.WaitBool(true);
            return lcStatus;
        }

        /// <summary>
        /// Reads the values that OpenDatabaseAsync put on the command. For example, a command named
        /// XLSXAsync returns true with no values at all. OpenDatabaseAsync with Connected and a
        /// type other than AccessFile returns false, so OpenLocalComplete goes to the desktop
        /// instead.
        /// </summary>
        bool IsAutoFill(DiceCommand parCommand)
        {
            bool lcStatus = false;

            // A file source always loads its node data and then fills. A database fills
            // automatically only when it is connected and its connection type is "AccessFile".
            if (parCommand.atAction != "OpenDatabaseAsync")
            {
                //Basic, it'll Load NodeData then Fill Data
                lcStatus = true;
            }
            else if (parCommand.ValueEquals("ConnStatus", "Connected") && parCommand.ValueEquals("ConnType", "AccessFile"))
            {
                lcStatus = true;
            }
            return lcStatus;
        }

        bool OpenLocalComplete(DiceCommand parCommand)
        {
            bool lcStatus = false;
            try
            {
                // An auto-fill source must finish FillDataAsync before the viewport starts.
                // Otherwise a connected database starts the viewport at once, with no face, and the
                // desktop shows the scene's own bar, whose menu reaches the database's tables,
                // console and relations; a failed connect leaves the dialog up with the driver's
                // message.
                if (this.IsAutoFill(parCommand))
                {
                    lcStatus = this.CreateProgressAsync(this.FillDataAsync, new AsyncCommand("FillDataAsync"));
                }
                else if (parCommand.ValueEquals("ConnStatus", "Connected"))
                {
                    // ShowDesktop runs only if InitViewPort succeeded, and it opens at the
                    // viewport's current mouse position.
                    lcStatus = this.InitViewPort() && this.ndScene.ShowDesktop(this.ndScene.axViewPort.GetMousePosition());
                }
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(OpenLocalComplete));
            }
            return lcStatus;
        }

        /// <summary>
        /// Each call gives the scene a new SharedManager, replacing any earlier one, before the
        /// scenery's viewport starts. It is reached from FillDataComplete and from the
        /// connected-database path.
        /// </summary>
        internal bool InitViewPort()
        {
            bool lcStatus = false;
            try
            {
                this.ndScene.ndSharedMan = new SharedManager(this.ndScene);
                lcStatus = this.axScenery.InitViewPort(true);
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(InitViewPort));
            }
            return lcStatus;
        }
        #endregion

        #region Command FileDialog Open
        /// <summary>
        /// RDBMS with file option for the Json storage .
        /// </summary> 
        public bool DataBase(DiceCommand parCommand)
        {
            bool lcStatus = false;
            this.atProjectType = EnumProject.RDBMS;
            if (this.ShowFlatRight(parCommand, true))
            {
                // Unlike the file options, this fills the file area with the PromptDatabase
                // interface, whose element DatabasePanel later binds to; the other options clear
                // the area by passing null.
                lcStatus = this.SetContent(RelationalDlgNew.c_flatFileArea, this.ndRender.ParseInterface(RelationalDlgNew.c_promptdatabase), this.Execute);
            }
            return lcStatus;
        }

        /// <summary>
        /// SpreadSheet file extension.
        /// </summary>
        public bool WorkBook(DiceCommand parCommand)
        {
            bool lcStatus = false;
            this.atProjectType = EnumProject.XLSX;
            if (this.ShowFlatRight(parCommand, true))
            {
                // Clears the file area; the file itself is picked later by OpenLocal.
                lcStatus = this.SetContent(RelationalDlgNew.c_flatFileArea, null, null);
            }
            return lcStatus;
        }

        /// <summary>
        /// SOLLALIX App file extension.
        /// </summary>
        public bool HyperApp(DiceCommand parCommand)
        {
            bool lcStatus = false;
            this.atProjectType = EnumProject.SollaLixApp;
            if (this.ShowFlatRight(parCommand, true))
            {
                lcStatus = this.SetContent(RelationalDlgNew.c_flatFileArea, null, null);
            }
            return lcStatus;
        }

        /// <summary>
        /// CSV file extension.
        /// </summary>
        public bool Csv(DiceCommand parCommand)
        {
            bool lcStatus = false;
            this.atProjectType = EnumProject.CSV;
            if (this.ShowFlatRight(parCommand, true))
            {
                lcStatus = this.SetContent(RelationalDlgNew.c_flatFileArea, null, null);
            }
            return lcStatus;
        }

        /// <summary>
        /// Json file extension .
        /// </summary>
        public bool Json(DiceCommand parCommand)
        {
            bool lcStatus = false;
            this.atProjectType = EnumProject.JSON;
            if (this.ShowFlatRight(parCommand, true))
            {
                lcStatus = this.SetContent(RelationalDlgNew.c_flatFileArea, null, null);
            }
            return lcStatus;
        }

        /// <summary>
        /// XML file extension .
        /// </summary>
        public bool Xml(DiceCommand parCommand)
        {
            bool lcStatus = false;
            this.atProjectType = EnumProject.XML;
            if (this.ShowFlatRight(parCommand, true))
            {
                lcStatus = this.SetContent(RelationalDlgNew.c_flatFileArea, null, null);
            }
            return lcStatus;
        }


        #region Open and remote connection from dialog
        /// <summary>
        /// Started as an async task whose command names the remote edge that OpenEdgeHttp opens.
        /// Returns false when no list comes back or the list can't be added to the command.
        /// </summary>
        public async Task<bool> OpenRemote(AsyncCommand parCommand)
        {
            bool lcStatus = false;
            EdgeHttp ndHttp = this.ndHyperApp.OpenEdgeHttp(parCommand);

            // The list goes to OpenRemoteComplete in the command.
            XamlTable ndXamlTable = await this.FileListAsync(ndHttp, this.ndCubeRender.scStyle, "");
            lcStatus = ndXamlTable is not null && parCommand.ParamAdd(ndXamlTable);
            return lcStatus;
        }
        #endregion

        /// <summary>
        /// Lists the files held by rcData as a grid in the file area; a null list leaves the area
        /// unchanged and returns false.
        /// </summary>
        public bool DataAxis(DiceCommand parCommand)
        {
            bool lcStatus = false;
            try
            {
                XamlTable ndXamlTable = DataAxisFileList(this.rcData, this.ndCubeRender.scStyle);
                if (ndXamlTable is not null)
                {
                    lcStatus = this.SetContent(RelationalDlgNew.c_flatFileArea, this.ndCubeRender.CreateGrid(ndXamlTable), this.Execute);
                }
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(DataAxis));
            }
            return lcStatus;
        }
        #endregion

        #region FileCommand : Open Asymmetric data source
        /// <summary>
        /// Open the asymmetric dataSource, base for all the commands.
        /// </summary>
        public bool OpenLocal(DiceCommand parCommand)
        {
            // Needs atProjectType set by an option command. A type with no case here leaves both
            // tasks null and returns false.
            bool lcStatus = false;
            ActionEventAsync lcOpenTask = null;
            ActionEventAsync lcDataTask = null;

            try
            {
                switch (this.atProjectType)
                {
                    case EnumProject.SollaLixApp:
                        _ = this.DialogOpenFile(EnumStringTable.Dlg_Filter_APP, "text/xml");
                        lcOpenTask = this.APPAsync;
                        lcDataTask = this.ndImport.APPAsync;
                        break;
                    case EnumProject.CSV:
                        _ = this.DialogOpenFile(EnumStringTable.Dlg_Filter_CSV, "text/plain");
                        lcOpenTask = this.CSVAsync;
                        break;
                    case EnumProject.JSON:
                        _ = this.DialogOpenFile(EnumStringTable.Dlg_Filter_JSON, "application/json");
                        lcOpenTask = this.JSONAsync;
                        break;
                    case EnumProject.RDBMS:
                        _ = this.DialogOpenFile(EnumStringTable.Dlg_Filter_RDBMS, "application/json");
                        // The database source starts no task here: its status is the panel set-up,
                        // and its task starts later from OpenDatabase.
                        lcStatus = this.DatabasePanel();
                        break;
                    case EnumProject.XLSX:
                        _ = this.DialogOpenFile(EnumStringTable.Dlg_Filter_XLSX, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                        lcOpenTask = this.XLSXAsync;
                        break;
                    case EnumProject.XML:
                        _ = this.DialogOpenFile(EnumStringTable.Dlg_Filter_XML, "text/xml");
                        lcOpenTask = this.XMLAsync;
                        break;
                }

                // If the dialog set no origin, no task starts and the result stays false.
                if (this.scOrigin is not null && lcOpenTask is not null)
                {
                    // The action name is the task method's name, for example CSVAsync, which is
                    // what ActProgressComplete matches on.
                    AsyncCommand lcAsync = new(lcOpenTask.Method.Name);
                    if (lcDataTask is not null)
                    {
                        // The data task goes in as a command parameter rather than being run here.
                        // Only SollaLixApp supplies one.
                        lcAsync.ParamAdd(lcDataTask);
                    }
                    lcStatus = this.CreateProgressAsync(lcOpenTask, lcAsync);
                }
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(OpenLocal));
            }
            return lcStatus;
        }

       
        /// <summary>
        /// Binds a PanelConnection to the PromptDatabase element and fills it from the origin's
        /// first node, which OpenDatabase later writes back through Apply.
        /// </summary>
        bool DatabasePanel()
        {
            bool lcStatus=false;

            try
            {
                // An origin whose lowercased extension is not .json, such as .accdb, is typed
                // AccessFile, the one type that IsAutoFill fills at once. A .json origin keeps the
                // type it was read with.
                if (GearPath.FileExtension(this.scOrigin.atOrigin).ToLower() != ".json")
                {
                    //Default
                    this.scOrigin[0].atEdgeSql = "AccessFile";
                }
                this.ndPanel = new(this.ndScene, this.ndElement[RelationalDlgNew.c_promptdatabase]);
                lcStatus = this.ndPanel.Init(this.scOrigin[0]);
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(DatabasePanel));
            }
            return lcStatus;
        }
        #endregion

        /// <summary>
        /// Registered through InitAction in the constructor. Only commands from the GridFileList
        /// source do anything; all others return false.
        /// </summary>
        public bool ExecuteAction(DiceCommand parCommand)
        {
            bool lcStatus = false;
            try
            {
                if (parCommand.atSource == "GridFileList")
                {
                    lcStatus = this.FromGridXlsx((AsyncCommand)parCommand);
                }
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(ExecuteAction));
            }
            return lcStatus;
        }

        /// <summary>
        /// Acts only for the workbook option. The picked grid rows become file names, set as a
        /// SectorOrigin together with atRemoteUrl, and are then downloaded by GridFileStream.
        /// </summary>
        private bool FromGridXlsx(AsyncCommand parCommand)
        {
            bool lcStatus = false;
            try
            {
                if (this.atProjectType == EnumProject.XLSX)
                {
                    string[] lcArray = this.GridFileArray(parCommand);
                    if (this.OriginApp<SectorOrigin>(lcArray, this.atRemoteUrl, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"))
                    {
                        lcStatus = this.GridFileStream(parCommand);
                    }
                }
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(FromGridXlsx));
            }
            return lcStatus;
        }

        /// <summary>
        /// Shows or hides the right panel and marks the clicked option in blue; the result is the
        /// highlight's result.
        /// </summary>
        private bool ShowFlatRight(DiceCommand parCommand, bool parVisible)
        {
            bool lcStatus = false;
            try
            {
                this.ElementVisible(RelationalDlgNew.c_flatRight, parVisible);   
                lcStatus = this.HighLightOption(parCommand, "Blue");
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(ShowFlatRight));
            }
            return lcStatus;
        }

        /// <summary>
        /// Parses the FlatStartSession interface into the dialog's flat element, then routes its
        /// clicks.
        /// </summary>
        internal bool FlatElement()
        {
            bool lcStatus = false;
            try
            {
                this.FlatElement(this.ndRender.ParseInterface(RelationalDlgNew.c_flatstart), sollalix_Flat.Dialog);
                lcStatus = this.RouteClick(true, true);
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, nameof(FlatElement));
            }
            return lcStatus;
        }

        /// <summary>
        /// ExecuteAction is registered only when Init with the new SceneImport succeeds; a failure
        /// or exception leaves the dialog without that handler.
        /// </summary>
        internal RelationalDlgNew(HyperRelationalScene parInteract) : base(parInteract)
        {
            try
            {
                bool lcStatus = this.Init(new SceneImport(this));
                if (lcStatus)
                {
                    this.InitAction(this, this.ExecuteAction);
                }
            }
            catch (Exception p_ex)
            {
                this.ndScreen.ShowException(p_ex, RelationalDlgNew.Name, $"{nameof(RelationalDlgNew)}::Constructor");
            }
        }
    }
}
