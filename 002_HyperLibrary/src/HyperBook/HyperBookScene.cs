/*
 * Controls a book scene by sending browser, scene-bar and desktop commands to the BookEvaluator,
 * which Init creates and most methods reach through ndEvaluator. Before a cube solve or a face
 * move, any active portrait reading is ended. Moves go to whichever form is current on the
 * desktop. Opening a project imports it through BookImport and then runs SetRcData, which adds the
 * face table to the project and sets up master-detail data; InitViewPort runs the same setup
 * before the dialog's viewport. Saving packs every PNG file row before the base archive is
 * written. Close tears down the dialog, then the evaluator, then the base scene.
 */
using System;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;

using SOLLALIX.Axis_Data;

using SOLLALIX.Axis_Flatland;

using SOLLALIX.Cube_Const;

using SOLLALIX.Platform_Browser;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;

using HyperBook.Common;

namespace HyperBook
{
    public class HyperBookScene : CommonInteract
	{
		private const string Name = "HyperBookScene";
        private const string c_ProjectType = "ProjectType";

        /// <summary>
        /// Typed view of the base evaluator; the as-cast yields null if it is not a BookEvaluator,
        /// for example before Init has supplied one.
        /// </summary>
        internal new BookEvaluator ndEvaluator { get { return base.ndEvaluator as BookEvaluator; } }
        private FlatForm ndCurrentForm { get { return axDesktop.ndCurrent as FlatForm; } }

        internal int atInstance { get { return base.ndLandScene.atInstance; } }

        /// <summary>
        /// A direct cast, unlike the as-casts above: a dialog of another type throws
        /// InvalidCastException, while null passes through.
        /// </summary>
        internal new BookDlgNew ndDlgNew { get { return (BookDlgNew)base.ndDlgNew; } }

        public override bool InitViewPort()
        {
            bool Result = false;
            try
            {
                // The viewport is only initialised once the project data has been wired.
                if (SetRcData())
                {
                    Result = ndDlgNew.InitViewPort();
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "InitViewPort");
            }
            return Result;
        }

        internal bool SetRcData()
        {
            bool Result = false;
            try
            {
                // The face table is added to the project before SetMasterDetail runs on the
                // application.
                ndDiceProject.Add(ndTableFace);
                Result = rcData.SetMasterDetail(ndHyperApp, true);
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "SetRcData");
            }
            return Result;
        }

        private bool BrowserCommand(sollalix_WebBrowser parAction, DiceCommand parCommand)
        {
            bool Result = false;
            try
            {
                // Actions other than these two leave Result false.
                switch (parAction)
                {
                    case sollalix_WebBrowser.OnBeforeBrowse4x:
                        Result = OnNavigate4x(parCommand);
                        break;
                    case sollalix_WebBrowser.DocumentComplete:
                        Result = OnNavigate(parCommand);
                        break;
                }
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "BrowserCommand");
            }
            return Result;
        }

        internal override CommonRackFace CreateRackFace()
        {
            // Factory used by the base scene; its rack creates SceneFace instances.
            return new SceneRackFace(this);
        }
        protected override CommonDlgNew CreateDlgNew()
        {
            // Each call builds a new dialog; ShiftScene stores one only when none exists, while
            // ProjectOpen uses a fresh one just for the import.
            return new BookDlgNew(this);
        }

        public override bool SolveCube()
        {
            bool Result = false;
            try
            {
                // Portrait reading is closed before the base solve, and the PortraitEnd result is
                // ignored.
                if (ndEvaluator.atPortraitMode != EnumReadMode.None)
                {
                    ndEvaluator.PortraitEnd();
                }
                Result = base.SolveCube();
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "SolveCube");
            }
            return Result;
        }

        public override bool MoveFace(int parInc, ref bool Cancel)
        {
            bool Result = false;

            // Always true, so the face editor is always asked to move its row.
            bool moveRow = true;

            try
            {
                // Any PortraitEnd result is overwritten by the branches below.
                if (ndEvaluator.atPortraitMode != EnumReadMode.None)
                {
                    Result = ndEvaluator.PortraitEnd();
                }

                // Dispatch depends on the current desktop form: a face editor moves its row, a
                // book menu reloads its caption, and any other form ends with true.
                FaceEdit ndFaceEdit = axDesktop.ndCurrent as FaceEdit;
                if (ndFaceEdit != null)
                {
                    // Cancel receives the same value as Result, so a successful row move also sets
                    // Cancel to true.
                    Result = Cancel = ndFaceEdit.FormMoveRow(parInc, moveRow);
                    return Result;
                }

                BookSceneMenu bookMenu = axDesktop.ndCurrent as BookSceneMenu;
                if (bookMenu != null)
                {
                    // The increment is negated and used as a face position, so parInc 1 loads the
                    // caption at position -1 and parInc -1 loads position 1.
                    Result = bookMenu.LoadCaption(parInc * -1);
                    return Result;
                }

                Result = true;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "MoveFace");
            }
            return Result;
        }

        public override bool ProjectOpen(ZipFileProject parFileProject)
        {
            bool Result = false;
            try
            {
                BookImport ndImport = new BookImport((BookDlgNew)CreateDlgNew());
                // An import that cannot initialise on the project's table returns false before
                // anything is imported.
                if (!ndImport.Init(axProject.rcData.scTable)) { return Result; }

                // A false import outcome returns before SetRcData, so the project data is not
                // rewired.
                if (!ndImport.ImportProject(parFileProject).Result) {return Result;}

                Result = SetRcData();
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "ProjectOpen");
            }
            return Result;
        }

        public override bool ProjectSave(ZipFileProject parFileProject)
        {
            bool Result = false;
            try
            {
                // Only PNG rows are handled. Other MIME types add nothing here. An empty
                // table goes straight to the base save.
                foreach (RowFile curFile in ndTableFile.ArrayNode())
                {
                    switch (curFile.atMime)
                    {
                        case "image/png":
                            // A failed PNG pack stops the save before the base archive is written.
                            if (!(Result = ndTableFace.PackImage(axProject.atType, rcFace, parFileProject, curFile))) { return Result; }
                            break;
                    }
                }
                // Reached only when every PNG row packed successfully, or when there were no PNG
                // rows at all.
                Result = base.ProjectSave(parFileProject);
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ProjectSave");
            }
            return Result;
        }
        public override bool FaceEdit()
        {
            bool Result = false;
            try
            {
                DiceFace diceFace = axViewPort.ndCurrentFace;
                // With no current face there is nothing to edit, and that counts as success.
                if (diceFace == null) { return true; }

                // Opens the edit form for the face's table and loads the current face into it.
                Result = ndEvaluator.FormEdit<TableFace, FaceEdit>(diceFace.atTableId).LoadFace(diceFace, -1);
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "FaceEdit");
            }
            return Result;
        }
        public override bool FaceInfo(RawPoint parPoint)
        {
            bool Result = false;
            // In portrait mode a click adjusts the margin at the clicked point with a first
            // argument of 0, whereas the toolbar button passes 1 and a default point; outside
            // portrait mode the click opens the face editor.
            if (ndEvaluator.atPortraitMode != EnumReadMode.None)
            {
                Result = ndEvaluator.PortraitMargin(0, parPoint);
            }
            else
            {
                Result = FaceEdit();
            }
            return Result;
        }
        public override bool ShowDesktop(RawPoint parPoint)
        {
            // Shows the desktop at the given point using the toolbar named bar01.
            return axDesktop.ShowDesktop(parPoint.X, parPoint.Y, base.ndHyperApp, "bar01");
        }
        public override bool SceneCommand(DiceCommand parCommand)
        {
            bool Result = false;
            try
            {
                // Browser actions are checked first. sollalix_WebBrowser.None means the command belongs to the
                // scene bar.
                sollalix_WebBrowser webAction = parCommand.TestAction<sollalix_WebBrowser>();
                if (webAction != sollalix_WebBrowser.None)
                {
                    Result = BrowserCommand(webAction, parCommand);
                    return Result;
                }

                // Scene-bar actions not listed here fall through to the base scene.
                switch (parCommand.TestAction<EnumSceneBar>())
                {
                    case EnumSceneBar.tbarGoToFace:
                        Result = ndEvaluator.FaceGoto();
                        break;
                    case EnumSceneBar.tbarRetrieve:
                        Result = ndEvaluator.FaceRetrieve();
                        break;
                    case EnumSceneBar.BinderyReorder:
                        Result = parCommand.GetFlat<FaceGrid>().BinderyReorder();
                        break;
                    case EnumSceneBar.FaceSlantUp:
                        // The slant buttons differ only in sign: up passes 1 and down passes -1.
                        Result = ndEvaluator.PortraitUpDown(1);
                        break;
                    case EnumSceneBar.FaceSlantDn:
                        Result = ndEvaluator.PortraitUpDown(-1);
                        break;
                    case EnumSceneBar.PortraitMargin:
                        Result = ndEvaluator.PortraitMargin(1, new RawPoint());
                        break;
                    case EnumSceneBar.PortraitStart:
                        Result = ndEvaluator.PortraitStart();
                        break;
                    case EnumSceneBar.PortraitReset:
                        Result = ndEvaluator.PortraitEnd();
                        break;
                    default:
                        Result = base.SceneCommand(parCommand);
                        break;
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "SceneCommand");
            }
            return Result;
        }

        public override bool DesktopCommand(DiceCommand parCommand)
        {
            bool Result = false;
            try
            {
                EnumSceneBar diceAction = parCommand.TestAction<EnumSceneBar>();
                switch (diceAction)
                {
                    // The desktop handles only these three actions itself and sends all others to
                    // SceneCommand, which may in turn pass them to the base scene.
                    case EnumSceneBar.PortraitEnable:
                        Result = ndEvaluator.PortraitEnable();
                        break;
                    case EnumSceneBar.tbarCriteriaResult:
                        Result = ndEvaluator.FaceDataGrid();
                        break;
                    case EnumSceneBar.BurgerMenu:
                        Result = ndEvaluator.BurgerMenu();
                        break;
                    // The other scene-bar buttons of the desktop toolbar (search, portrait steps)
                    // are the scene's commands.
                    default:
                        Result = SceneCommand(parCommand);
                        break;
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "DesktopCommand");
            }
            return Result;
        }

        public override FlatDialog ShiftScene(DiceCommand parCommand)
        {
            FlatDialog Result = null;
            try
            {
                Result = null;
                sollalix_ShiftType sceneType = parCommand.ParseAction<sollalix_ShiftType>();
                switch (sceneType)
                {
                    // All three shift types share one path; any other shift type returns null.
                    case sollalix_ShiftType.Start:
                    case sollalix_ShiftType.Add:
                    case sollalix_ShiftType.Open:
                        // The dialog is created lazily once and then reused.
                        if (ndDlgNew == null) { SetDlgNew(CreateDlgNew()); }
                        // The dialog is returned only if FlatElement succeeds, but HttpTextStart
                        // runs either way.
                        if (ndDlgNew.FlatElement()) { Result = ndDlgNew; }
                        ndDlgNew.HttpTextStart(parCommand);
                        break;
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ShiftScene");
            }
            return Result;
        }

        public override bool Init()
        {
            bool Result = false;
            try
            {
                // The evaluator is created here and handed to the base, which is what later makes
                // ndEvaluator non-null.
                Result = base.Init(new BookEvaluator(this));
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "Init");
            }
            return Result;
        }
        public override void Close()
        {
            // Teardown runs in reverse of setup: dialog, then evaluator (only if present), then
            // the base scene.
            CloseDlgNew();
            if (ndEvaluator != null) { ndEvaluator.Close(); }
            base.Close();
        }
    }
}
