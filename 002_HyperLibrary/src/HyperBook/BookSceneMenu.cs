/*
 * Shows a stage view in which a launcher menu handles commands and a caption box shows the comment
 * stored with a face. ActStage obtains the launcher and keeps its ExecuteAction as ndExecuteMenu.
 * It passes ExecuteStage to hcWebCam as the callback and, when that succeeds, parses the
 * FlatCaption content as the caption box. ExecuteStage runs each command through the launcher
 * first, then reloads the caption on first-face or last-face moves. LoadCaption(int) reads the
 * face row's hbf_comment and hands it to LoadCaption(string), which sets the text and shows the
 * box only when the text is non-empty.
 */
using System;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;

using SOLLALIX.View_AppXml;

using SOLLALIX.View_Control;

using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;

using SOLLALIX.Cube_Const;
using SOLLALIX.Axis_Data;

using SOLLALIX.Platform_Browser;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;

using HyperCube.Scene;

using HyperBook.Common;

namespace HyperBook
{
    public class BookSceneMenu : CommonSceneMenu
    {
        private const string Name = "BookSceneMenu";

        /// <summary>
        /// Typed view of the base scene; the as-cast yields null if the base scene is not a
        /// HyperBookScene.
        /// </summary>
        internal new HyperBookScene ndHyperScene { get { return base.ndHyperScene as HyperBookScene; } }
        /// <summary>
        /// Walks the scene chain to the application's renderer on every access; nothing is cached.
        /// </summary>
        private DiceRender ndCubeRender { get { return ndHyperScene.ndSollaLixScene.ndHyperApp.ndRender; } }

        public bool ActShelf(DiceCommand parCommand)
        {
            bool Result = true;
            return Result;
        }
        public bool ActStage(DiceCommand parCommand)
        {
            bool Result = false;
            try
            {
                parCommand.SetFlat(this);

                FlatLauncherMenu ndLauncher = ndInteractCube.LauncherMenuInit();
                // Keeps the launcher's own handler so ExecuteStage can run it before its own
                // switch.
                ndExecuteMenu = ndLauncher.ExecuteAction;

                // The caption box is looked up only when hcWebCam reports success; otherwise
                // Result stays false and ndStageCaption keeps its previous value.
                if (ndLauncher.hcWebCam(parCommand, ExecuteStage))
                {
                    ndStageCaption = GetContent()["FlatCaption"].Parse<RawTextBox>();
                    Result = true;
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ActStage");
            }
            return Result;
        }
        private bool ExecuteStage(DiceCommand parCommand)
        {
            bool Result = false;
            try
            {
                // A command the launcher rejects ends here with false, so no caption is reloaded.
                if (!ndExecuteMenu(parCommand)) { return Result; }

                hcMainToolBar treeAction = parCommand.TestAction<hcMainToolBar>();
                switch (treeAction)
                {
                    // Both ends of the book reload the caption for position 0; any other action
                    // the launcher accepted counts as success.
                    case hcMainToolBar.FaceFirst:
                    case hcMainToolBar.FaceLast:
                        Result = LoadCaption(0);
                        break;
                    default:
                        Result = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ExecuteStage");
            }
            return Result;
        }

        public bool LoadCaption(int parFacePos)
        {
            bool Result = false;
            try
            {
                // Until ActStage has set the caption box there is nothing to fill, and that is
                // reported as success rather than failure.
                if (ndStageCaption == null) { return true; }

                DiceFace diceFace = axViewPort.SelectByPosition(parFacePos);
                // No face at that position is also treated as success with an unchanged caption.
                if (diceFace == null) { return true; }

                FaceEdit faceEdit = ndEvaluator.FormEdit<TableFace, FaceEdit>(diceFace.atTableId);
                // If the row cannot be loaded, Result stays false and the caption keeps its old
                // text.
                if (faceEdit.LoadRow(diceFace))
                {
                    Result = LoadCaption(faceEdit.ndCurRow.ValueStr("hbf_comment"));
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "LoadCaption");
            }
            return Result;
        }
        public override bool LoadCaption(string parCaption)
        {
            bool Result = false;
            try
            {
                if (ndStageCaption == null) { return true; }

                ndStageCaption.SetValue(parCaption);
                // The value is read back after setting, and the box is hidden when it has length
                // 0, for example after an empty comment.
                ndStageCaption.atVisible = GearAux.Length(ndStageCaption.GetValue()) > 0;

                Result = true;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "LoadCaption");
            }
            return Result;
        }

        #region Constructor
        public BookSceneMenu(HyperBookScene parHyperScene) : base(parHyperScene)
        {
        }
        #endregion
    }
}
