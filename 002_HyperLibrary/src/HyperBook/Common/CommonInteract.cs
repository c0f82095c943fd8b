/*
 * Scene interaction that turns start, navigation and download commands into work scenes, a
 * new-item dialog or a video face. OnNavigate sends only links with an auto-download extension to
 * DownloadFile, once the query string is removed. OnNavigate4x and DownloadFile both build
 * commands and hand them to Start4x, which picks a branch from the parameter and the action.
 * CreateDlgNew and CreateRackFace return null here, so derived classes override them to supply the
 * dialog and the rack.
 */
namespace HyperBook.Common {
    using System;

    using SOLLALIX.Axis_Data;
    using SOLLALIX.Axis_Flatland;
    using SOLLALIX.Markup_WPF;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Const;
    using SOLLALIX.Model_Core;
    using SOLLALIX.Platform_2D;
    using SOLLALIX.Platform_3D;
    using SOLLALIX.Platform_Browser;
    using SOLLALIX.View_Action;
    using SOLLALIX.View_AppXml;


    public class CommonInteract : InteractWorkScene {
        private const string Name = "CommonInteract";
        public string atTableFaceId { get; set; }

        public TableFile ndTableFile { get { return ndSollaLixInteract.ndTableFile; } }

        public TableFace ndTableFace { get; set; }


        /// <summary>
        /// Branch order matters. An .mp4 parameter is checked before the action, so a video link
        /// always becomes a face, even when the action names the app. Any other action opens a work
        /// scene in the background. The app's own action opens the new-item dialog only when the
        /// viewport has no faces; otherwise it also opens a work scene.
        /// </summary>
        protected virtual bool Start4x(DiceCommand parCommand) {
            bool rzResult = false;
            try {
                if(parCommand.atParamString.sollalixEndsWith(".mp4")) {
                    GearAction.BackgroundAction(()=> {
                        CreateVideoFace(parCommand.atParamString);
                    });
                } else if(!(parCommand.atAction.Equals(ndHyperApp.atName, StringComparison.InvariantCultureIgnoreCase))) {
                    rzResult = GearAction.BackgroundAction(()=> {
                        ndSollaLixInteract.AddWorkScene(parCommand);
                    });
                } else if(axViewPort.sc3DKeyValue.ndCount == 0) {
                    // The base CreateDlgNew returns null, so this branch relies on a derived
                    // override.
                    SetDlgNew(CreateDlgNew());
                    ndDlgNew.HttpTextStart(parCommand);
                } else {
                    rzResult = GearAction.BackgroundAction(()=> {
                        ndSollaLixInteract.AddWorkScene(parCommand);
                    });
                }
            }
            catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "Start4x");
            }
            return rzResult;
        }
        protected virtual bool OnNavigate4x(DiceCommand parCommand) {
            bool rzResult = false;
            try {
                string rzNavi = parCommand.atParamString;
                if(rzNavi.StartsWith("sollalix://", StringComparison.CurrentCultureIgnoreCase)) {
                    parCommand.atCancel = true;
                    DiceCommand rzCommand = ndSollaLixInteract.ProtocolUrl(rzNavi);
                    rzNavi = rzNavi.Replace("sollalix://", "");
                    if(!Start4x(rzCommand)) {
                        return rzResult;
                    }
                } 
                rzResult = true;
            }
            catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "OnNavigate4x");
            }
            return rzResult;
        }

        protected virtual bool OnNavigate(DiceCommand parCommand) {
            bool rzResult = false;
            try {
                string rzNavi = parCommand.atParamString;
                if(string.IsNullOrWhiteSpace(rzNavi))
                    return true;

                // Drops the query string before the extension check, e.g. "docs/a.pdf?v=2" is
                // tested as "docs/a.pdf".
                rzNavi = rzNavi.Split("?")[0];
                if(!GearCommonScene.IsAutoDownloadExt(rzNavi))
                    return true;

                rzResult = DownloadFile(parCommand);
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "OnNavigate");
            }
            return rzResult;
        }
        protected virtual bool DownloadFile(DiceCommand parCommand) {
            bool rzResult = false;
            try {
                // From the land browser, the file is opened as the app's own command with the path
                // DownloadTo joined to FileName, so Start4x takes its app-name branch. Otherwise
                // the caller's command is rewritten in place into a UserDownload aimed at the
                // app's temp folder.
                if(parCommand.TestAction<sollalix_WebBrowser>() == sollalix_WebBrowser.LandBrowser) {
                    DiceCommand rzCommand = new DiceCommand(ndHyperApp.atName);
                    rzCommand.atParamString = GearPath.Combine(parCommand.ValueStr("DownloadTo"), parCommand.ValueStr("FileName"));
                    if(!Start4x(rzCommand)) {
                        return rzResult;}
                } else {
                    parCommand.atAction = "UserDownload";
                    parCommand.SetValue("DownloadTo", ndHyperApp.TmpPath());}

                rzResult = true;
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "DownloadFile");
            }
            return rzResult;
        }
        protected virtual CommonDlgNew CreateDlgNew() {
            return null;
        }
        internal virtual CommonRackFace CreateRackFace() {
            return null;
        }

        public virtual bool InitViewPort() {
            return true;
        }

        public override bool FaceEdit() {
            bool rzResult = false;
            try {
                DiceFace rzFace = axViewPort.ndCurrentFace;
                if(rzFace == null)
                    return true;
                // Loads the current face into the edit form for its table. With no current face
                // there is nothing to edit, and the call counts as success.
                rzResult = ndEvaluator.FormEdit<TableFace, FaceEdit>(rzFace.atTableId).LoadFace(rzFace, -1);
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "FaceEdit");
            }
            return rzResult;
        }

        /// <summary>
        /// The point is ignored; face info reuses the edit form.
        /// </summary>
        public override bool FaceInfo(RawPoint parPoint) {
            return FaceEdit();
        }

        bool CreateVideoFace(string parUrl) {
            bool rzResult = false;
            try {
                // A rendered placeholder label image is set on the new face before the face is
                // organized into the viewport. The video URL is attached only after that.
                XamlLabel rzMarkup = new XamlLabel("X");
                rzMarkup.atXmlContent = "<Label Background=\"Blue\">Loading Image</Label>";
                RawLabel rzLabel = ndRender.Parse<RawLabel>(rzMarkup);
                DiceFace rzFace = rcFace.Add("", sollalix_Texture.RawFile);
                rzFace.SetImage(rzLabel.ImageAsByte());
                rzResult = axViewPort.FaceOrganizer(rcFace, true);
                rzFace.SetVideo(parUrl);
            } catch(Exception ex) {
                ShowException(ex, Name, "CreateVideoFace");
            }
            return rzResult;
        }

        public override void Close() {
            ndTableFace?.Close();
            ndTableFace = null;
            base.Close();
        }
    }
}
