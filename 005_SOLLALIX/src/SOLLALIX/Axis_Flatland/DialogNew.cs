/*
 * A dialog that builds a SectorOrigin from local files or from a remote JSON download, and hands
 * setup to a BaseImport helper. Local picks go through LocalDialog to FileTextStart, which sends a
 * .json file to ImportFromFile and anything else to OriginApp. A remote name goes through
 * HttpTextStart, which starts GetHttpTextAsync under a progress command. OriginApp creates the
 * origin only while none exists, then adds each file with its MIME type. Close releases the helper
 * first, then the interaction link, then the base dialog.
 */
namespace SOLLALIX.Axis_Flatland {
    using System;
    using SOLLALIX.Axis_Core;
    using SOLLALIX.Model_Const;
    using SOLLALIX.Axis_Data;
    using SOLLALIX.Cube_AppXml;
    using SOLLALIX.Markup_WPF;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Collection;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Core;
    using SOLLALIX.Model_Exception;
    using SOLLALIX.Model_Xml;
    using SOLLALIX.Platform_2D;
    using SOLLALIX.Platform_3D;
    using SOLLALIX.Platform_Core;
    using SOLLALIX.View_Control;
    using SOLLALIX.View_Task;

    public class DialogNew : FlatDialog {
        private const string Name = "DialogNew";
        /// <summary>
        /// The name of the element that ShowFlatRight makes visible.
        /// </summary>
        protected const string c_flatRight = "FlatRight";
        public InteractWorkScene axInteract { get; set; }
        public AxisDesktop axDesktop => this.axInteract.axDesktop;
        public LandScene ndLandScene => this.axInteract.ndLandScene;
        public AxisScenery axScenery => this.ndLandScene.axScenery;
        public LandScreen ndScreen => this.ndLandScene.ndScreen;
        protected override RawStateMessage ndStateMessage => this.ndScreen.ndStateMessage;
        public HyperApplication ndHyperApp => this.ndLandScene.ndHyperApp;
        public RackFace rcFace => this.ndLandScene.rcFace;
        public RackData rcData => this.axInteract.rcData;

        public TableFile ndTableFile => this.ndLandScene.ndSollaLixInteract.ndTableFile;
        protected DiceWorkScene ndDiceProject => this.ndLandScene.ndDiceProject;
        public DiceRender ndCubeRender => this.ndLandScene.ndSollaLixScene.ndHyperApp.ndRender;
        /// <summary>
        /// This is true once an origin exists. OriginApp reads it to decide whether it still has to
        /// create one.
        /// </summary>
        public bool atIsOrigin => this.scOrigin != null;
        protected string atRemoteUrl { get; set; }
        protected BaseImport ndImport { get; private set; }

        /// <summary>
        /// The application's HTTP channel is opened for the command before the base download runs.
        /// Any exception is shown and the result stays false.
        /// </summary>
        protected override async System.Threading.Tasks.Task<bool> GridDownloadAsync(AsyncCommand parCommand) {
            bool retValue = false;
            try {
                this.ndHyperApp.OpenEdgeHttp(parCommand);
                retValue = await base.GridDownloadAsync(parCommand);
            } catch (Exception err) {
                this.ndScreen.ShowException(err, Name, "GridDownloadAsync");
            }
            return retValue;
        }

        /// <summary>
        /// Downloads the JSON that HttpTextStart routes here; HttpRequestAsync adds its bytes to the
        /// command, and the completion ("GetHttpTextAsync") builds the origin from them with
        /// OriginByte, as no origin exists before it.
        /// </summary>
        protected async System.Threading.Tasks.Task<bool> GetHttpTextAsync(AsyncCommand parCommand) {
            var retValue = false;
            try {
                // Null is passed as the second argument. A null result means nothing was received,
                // which leaves retValue false.
                var b = await this.ndHyperApp.HttpRequestAsync(parCommand, null);
                // BaseAsync runs whether or not bytes arrived, so the command's follow-up also
                // runs after an empty download.
                parCommand.BaseAsync();
                retValue = b != null;
            } catch (Exception err) {
                this.ndScreen.ShowException(err, Name, "GetHttpTextAsync");
            }
            return retValue;
        }

        /// <summary>
        /// The remote list's address is kept as atRemoteUrl, so an origin made from a file of the
        /// list lies in the list's folder on the server, where its "filestream/" download is.
        /// </summary>
        protected override async System.Threading.Tasks.Task<XamlTable> FileListAsync(EdgeHttp parEdgeHttp, SectorNode parScStyle, string parFileType) {
            XamlTable retValue = null;
            try {
                retValue = await base.FileListAsync(parEdgeHttp, parScStyle, parFileType);
                // The address is stored only after the base call returns. If that call throws, the
                // previous address is kept.
                this.atRemoteUrl = parEdgeHttp.atAddress;
            } catch (Exception err) {
                this.ndScreen.ShowException(err, Name, "FileListAsync");
            }
            return retValue;
        }

        /// <summary>
        /// Every async action of this dialog goes through CreateProgressAsync, and its result is
        /// returned unchanged.
        /// </summary>
        protected override bool ExecuteAsync(ActionEventAsync parActionAsync, AsyncCommand parCommand) {
            return this.CreateProgressAsync(parActionAsync, parCommand);
        }

        /// <summary>
        /// When no origin exists, a blank parOrigin falls back to the first file name. The origin
        /// is then made from the "SectorImport" interface and gets a temp path. Example: files
        /// {"a.csv","b.csv"} with no origin create an origin from "a.csv", then add both files with
        /// parMime.
        /// </summary>
        protected virtual bool OriginApp<T>(string[] parFileName, string parOrigin, string parMime)
            where T : SectorOrigin {
            bool retValue = false;
            try {
                // The assignment inside the condition skips creation when an origin already
                // exists. retValue is set to true later anyway, once every file has been added.
                if (!(retValue = this.atIsOrigin)) {
                    if (string.IsNullOrWhiteSpace(parOrigin)) {
                        parOrigin = parFileName[0];
                    }
                    if (this.OriginApp<T>(this.ndHyperApp.scInterface["SectorImport"], parOrigin)) {
                        // The temp path is set only when creation reports success.
                        this.scOrigin.atTmpPath = this.ndHyperApp.TmpPath();
                    }
                }
                // With a null list, the origin's own file is the one added, so an origin has to
                // exist by this point.
                if (parFileName == null) {
                    parFileName = new string[] { this.scOrigin.atOriginFile };
                }
                foreach (var f in parFileName) {
                    this.scOrigin.Add(f, parMime);
                }
                // This is reached only if every Add call returned without throwing.
                retValue = true;
            } catch (Exception err) {
                this.ndScreen.ShowException(err, Name, "OriginApp");
            }
            return retValue;
        }

        protected string[] LocalDialog(string parTitle, string parFileName, string parFilter, string parMime) {
            return this.LocalDialog<SectorOrigin>(parTitle, parFileName, parFilter, parMime);
        }

        /// <summary>
        /// A null from the file dialog is returned as is. A selection that FileTextStart rejects is
        /// turned into null as well, so callers get null for both cases.
        /// </summary>
        protected string[] LocalDialog<T>(string parTitle, string parFileName, string parFilter, string parMime)
            where T : SectorOrigin {
            string[] retValue;
            try {
                retValue = GearFileDialog.OpenFile(parTitle, "", parFileName, parFilter);
                if (retValue != null && !this.FileTextStart<T>(retValue, parMime)) {
                    retValue = null;
                }
            } catch (Exception x) {
                retValue = null;
                this.ndScreen.ShowException(x, Name, "LocalDialog");
            }
            return retValue;
        }

        protected virtual bool FileTextStart(string[] parFileName, string parMime) {
            return this.FileTextStart<SectorOrigin>(parFileName, parMime);
        }


        /// <summary>
        /// Only the first file's extension decides the path. If it equals ".json" exactly, that one
        /// file goes to ImportFromFile and the rest are ignored. Otherwise all the files go to
        /// OriginApp, with the first one as the origin argument.
        /// </summary>
        protected virtual bool FileTextStart<T>(string[] parFileName, string parMime)
            where T : SectorOrigin {
            bool retValue = false;
            try {
                var ext = GearPath.FileExtension(parFileName[0]);
                if (ext == ".json") {
                    retValue = this.ImportFromFile<T>(parFileName[0]);
                    return retValue;
                }
                retValue = this.OriginApp<T>(parFileName, parFileName[0], parMime);
            } catch (Exception x) {
                this.ndScreen.ShowException(x, Name, "FileTextStart");
            }
            return retValue;
        }
        /// <summary>
        /// Only a parameter ending in "json" (case-sensitive, so "x.JSON" does not match) starts a
        /// download. In that case the incoming command's action is rewritten to "GetHttpTextAsync",
        /// and a new AsyncCommand with that action and the same parameter is run. A blank parameter
        /// or any other ending returns the incoming command unchanged. A failed start or an
        /// exception returns null.
        /// </summary>
        public virtual DiceCommand HttpTextStart(DiceCommand parCommand) {
            DiceCommand cmd;
            try {
                cmd = parCommand;
                var s = parCommand.atParamString;
                if (string.IsNullOrWhiteSpace(s)) {
                    return cmd;
                }
                if (s.EndsWith("json")) {
                    parCommand.atAction = "GetHttpTextAsync";
                    cmd = new AsyncCommand(parCommand.atAction);
                    cmd.atParamString = s;
                    if (!this.CreateProgressAsync(this.GetHttpTextAsync, cmd)) {
                        cmd = null;
                    }
                }
            } catch (Exception err) {
                cmd = null;
                this.ndScreen.ShowException(err, Name, "HttpTextStart");
            }
            return cmd;
        }

        /// <summary>
        /// The interface-based OriginApp is evaluated synchronously before the call, and
        /// GearAsync.WaitBool only wraps its bool in a task.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> OriginAppAsync<T>(NodeInterface parInterface, string parSourcePath)
            where T : SectorOrigin =>
                await GearAsync.WaitBool(this.OriginApp<T>(parInterface, parSourcePath));

        /// <summary>
        /// The FlatRight element is made visible first, then the command's option is highlighted in
        /// "Blue". The result is the highlight's.
        /// </summary>
        protected virtual bool ShowFlatRight(DiceCommand parCommand) {
            bool retValue = false;
            try {
                this.ElementVisible(c_flatRight, true);
                retValue = this.HighLightOption(parCommand, "Blue");
            } catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "ShowFlatRight");
            }
            return retValue;
        }
        /// <summary>
        /// The helper is stored before its Init runs. That way Close can still release it if Init
        /// returns false or throws; an exception here is not caught.
        /// </summary>
        public bool Init(BaseImport parImport) {
            this.ndImport = parImport;
            return this.ndImport.Init(this.ndHyperApp.scTable);
        }
        /// <summary>
        /// The interaction's renderer and the model's launcher go to the base dialog. Nearly every
        /// property above depends on axInteract.
        /// </summary>
        public DialogNew(InteractWorkScene parInteract) : base(parInteract.ndRender, parInteract.axModel.scLauncher) {
            this.axInteract = parInteract;
        }

        /// <summary>
        /// The helper is closed while axInteract is still set, then the links are dropped, and the
        /// base dialog closes last.
        /// </summary>
        public override void Close() {
            this.ndImport?.Close();
            this.ndImport = null;
            this.axInteract = null;
            base.Close();
        }
    }
}
