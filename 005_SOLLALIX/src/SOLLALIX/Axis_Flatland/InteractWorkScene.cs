/*
 * Base for a scene's interaction handler. It reaches the land scene's desktop, project, viewport,
 * screen and application through the LandScene set by the internal Init, and it holds the current
 * DialogNew and InteractEvaluator. The parameterless Init and the desktop, edit, desktop-show and
 * scene-shift hooks throw until they are overridden, and SceneCommand accepts only
 * DocumentComplete. The viewport, project, face and mouse hooks succeed by default, and KeyDown
 * returns false. Apart from the stored fields and the AxisMundi-based properties, nothing here
 * works before the LandScene is set.
 */
namespace SOLLALIX.Axis_Flatland {
    using SOLLALIX.Axis_Core;
    using System;
    using SOLLALIX.Axis_Data;
    using SOLLALIX.Cube_3D;
    using SOLLALIX.Cube_AppXml;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Core;
    using SOLLALIX.Model_Exception;
    using SOLLALIX.Model_Xml;
    using SOLLALIX.Platform_2D;
    using SOLLALIX.Platform_3D;
    using SOLLALIX.Platform_Browser;
    using SOLLALIX.Platform_Core;
    using SOLLALIX.Platform_Render;
    using SOLLALIX.View_Control;
    using HyperCube.Scene;
    public class InteractWorkScene {
        private const string Name = "InteractWorkScene";
        public LandScene ndLandScene { get; private set; }
        public AxisDesktop axDesktop => this.ndLandScene.axDesktop;
        public AxisProject axProject => this.ndLandScene.axProject;
        public AxisViewPort axViewPort => this.ndLandScene.axViewPort;
        public CoreInterop scInterop => this.ndLandScene.scInterop;
        public AxisModel axModel => AxisMundi.axModel;
        private AxisWindow axWindow => AxisMundi.axWindow;
        public PlatformKeyboard ndKeyboard => this.axWindow.ndKeyboard;
        public AxisScenery axScenery => AxisMundi.axScenery;
        public LandScreen ndScreen => this.ndLandScene.ndScreen;
        public RackFace rcFace => this.ndLandScene.rcFace;
        public SOLLALIXLandScene ndSollaLixScene => this.ndLandScene.ndSollaLixScene;
        public SollaLixInteract ndSollaLixInteract => this.ndSollaLixScene.ndSollaLixInteract;
        public HyperApplication ndHyperApp => this.ndLandScene.ndHyperApp;
        public DiceRender ndRender => this.ndHyperApp.ndRender;
        public DiceWorkScene ndDiceProject => this.ndLandScene.ndDiceProject;
        public RackData rcData => this.axProject.rcData;
        public InteractEvaluator ndEvaluator { get; private set; }
        public string atWorkSceneId => this.ndDiceProject.atId;
        public DialogNew ndDlgNew { get; private set; }
        /// <summary>
        /// Replaces the stored dialog without closing the previous one. Only CloseDlgNew closes a
        /// dialog.
        /// </summary>
        public bool SetDlgNew(DialogNew parDlgNew) {
            this.ndDlgNew = parDlgNew;
            return true;
        }
        /// <summary>
        /// Safe to call with no dialog set, thanks to the ?. call. It always returns true.
        /// </summary>
        public bool CloseDlgNew() {
            this.ndDlgNew?.Close();
            this.ndDlgNew = null;
            return true;
        }
        /// <summary>
        /// The viewport moves to face 0 only after the face rack reports success. Otherwise false
        /// is returned and nothing moves.
        /// </summary>
        public virtual bool SolveCube() {
            bool retValue = false;
            try {
                if (this.rcFace.SolveCube()) {
                    retValue = this.axViewPort.ChangeFacePosition(0);
                }
            } catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "SolveCube");
            }
            return retValue;
        }
        /// <summary>
        /// Only the browser's DocumentComplete (sent to the scene when a page has loaded) is
        /// accepted here. Every other action throws, so overrides handle the rest before calling base.
        /// </summary>
        public virtual bool SceneCommand(DiceCommand parCommand) {
            bool retValue = false;
            // The action is tested as a sollalix_WebBrowser value. Any other action reaches the
            // throw, including one that is not a browser action.
            var cmd = parCommand.TestAction<sollalix_WebBrowser>();
            if (cmd == sollalix_WebBrowser.DocumentComplete) {
                retValue = true;
            } else {
                throw new NodeException("Command Not Implemented: " + parCommand.atAction);
            }
            return retValue;
        }
        /// <summary>
        /// Throws for every action unless it is overridden, and the exception message names the
        /// action.
        /// </summary>
        public virtual bool DesktopCommand(DiceCommand parCommand) {
            throw new NodeException("Command Not Implemented: " + parCommand.atAction);
        }
        public virtual bool FaceEdit() {
            throw new NodeException("Must Implement: FaceEdit");
        }
        public virtual bool ShowDesktop(RawPoint parPoint) {
            throw new NodeException("Must Implement: ShowDesktop");
        }

        public virtual FlatDialog ShiftScene(DiceCommand parCommand) {
            throw new NodeException("Must Implement: ShiftScene");
        }
        /// <summary>
        /// The viewport, project and face hooks below return true without doing anything, so
        /// overrides add only the behaviour they need.
        /// </summary>
        public virtual bool LoadViewport() {
            return true;
        }

        public virtual bool ProjectOpen(ZipFileProject parFileProject) {
            return true;
        }

        public virtual bool ProjectSave(ZipFileProject parFileProject) {
            return true;
        }

        public virtual bool FaceInfo(RawPoint parPoint) {
            return true;
        }
        /// <summary>
        /// Returns true by default without changing Cancel.
        /// </summary>
        public virtual bool MoveFace(int parInc, ref bool Cancel) {
            return true;
        }
        public virtual bool MouseMove(RawPoint parMousePos) {
            return true;
        }

        /// <summary>
        /// Unlike the other hooks, this one returns false by default.
        /// </summary>
        public virtual bool KeyDown(DiceCommand parCommand) {
            return false;
        }
        public virtual bool FaceClick(NodeMouse parNodeDevice) {
            return true;
        }

        /// <summary>
        /// Both overloads forward to the screen. The short one passes empty extra info.
        /// </summary>
        public void ShowException(Exception parErr, string parClass, string parMethod = "") {
            this.ShowException(parErr, parClass, parMethod, "");
        }

        public void ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo) {
            this.ndScreen.ShowException(parErr, parClass, parMethod, parExtraInfo);
        }


        /// <summary>
        /// The parameterless Init throws unless it is overridden. The evaluator overload only
        /// stores its argument, and the internal LandScene overload sets the link that most
        /// properties above depend on.
        /// </summary>
        public virtual bool Init() {
            throw new NodeException("Must Implement: Init");
        }
        public virtual bool Init(InteractEvaluator parEvaluator) {
            this.ndEvaluator = parEvaluator;
            return true;
        }
        internal bool Init(LandScene parLandScene) {
            this.ndLandScene = parLandScene;
            return true;
        }
        /// <summary>
        /// Only references are dropped here. The dialog and the evaluator are not closed, so their
        /// Close calls have to be made separately.
        /// </summary>
        public virtual void Close() {
            this.ndLandScene = null;
            this.ndEvaluator = null;
        }

    }
}
