/*
 * Interprets main-toolbar actions against two enum-based key/value sets. The instance itself is
 * built from hcMainToolBar through GearBase.EnumKeyValue, and ndCameraCmd is built the same way
 * from hcCameraMove. EvalCmd first checks the camera set and sends matches to the viewport's
 * MoveCamera; otherwise it parses the action into hcMainToolBar and runs face moves, the
 * full-screen toggle or the cube solve. It reports through refEval whether the action was handled
 * and through refSuccess whether that worked, and returns the parsed value, which stays None for
 * camera actions.
 */
namespace SOLLALIX.Axis_Core {

    using SOLLALIX.Cube_Const;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Collection;
    using SOLLALIX.Model_Core;

    using System;

    internal class NodeMainToolBar : RawKeyValue {

        private const string Name = "NodeMainToolBar";

        private AxisWindow axWindow => AxisMundi.axWindow;
        private LandScreen ndScreen { get; set; }
        /// <summary>
        /// Resolved through the screen on each access, so it follows whatever scene the screen
        /// currently holds.
        /// </summary>
        private LandScene ndScene => ndScreen.ndScene;
        private SOLLALIX.Cube_3D.AxisViewPort axViewPort => ndScene.axViewPort;

        private RawKeyValue ndCameraCmd { get; set; }

        internal hcMainToolBar EvalCmd(DiceCommand parCommand, ref bool refEval, ref bool refSuccess) {

            hcMainToolBar R = hcMainToolBar.None;
            try {
                // Camera actions are checked first, so a name present in both enums is treated as
                // a camera move.
                if (ndCameraCmd.ExistKey(parCommand.atAction)) {
                    refEval = true;
                    refSuccess = axViewPort.MoveCamera(parCommand);
                } else {
                    R = Parse(parCommand);
                    refEval = true;
                    switch (R) {
                        case hcMainToolBar.FaceForward:
                            // FaceForward moves by -1 and FaceBackward by +1.
                            refSuccess = ndScene.MoveFace(-1);
                            break;
                        case hcMainToolBar.FaceBackward:
                            refSuccess = ndScene.MoveFace(1);
                            break;
                        case hcMainToolBar.FullScreen:
                            refSuccess = axWindow.ToggleScreen();
                            break;
                        case hcMainToolBar.FaceSolve:
                            refSuccess = ndScene.ndInteract.SolveCube();
                            break;
                        default:
                            // Unrecognized values, None included, clear refEval and leave
                            // refSuccess at the caller's initial value.
                            refEval = false;
                            break;
                    }
                }
            } catch (Exception ex) {
                // After an exception refEval may already be true while refSuccess keeps its
                // earlier value.
                axWindow.ShowException(ex, Name, "EvalCmd");
            }
            return R;

        }

        internal hcMainToolBar Parse(DiceCommand parCommand) => ValueEnum<hcMainToolBar>(parCommand.atAction);

        internal NodeMainToolBar(LandScreen parScreen) 
            : base(GearBase.EnumKeyValue(typeof(hcMainToolBar), false)) {
            ndScreen = parScreen;
            ndCameraCmd = GearBase.EnumKeyValue(typeof(Platform_3D.hcCameraMove), false);
        }

        public override void Close() {
            // Null-conditional so Close also works if the constructor never assigned the camera
            // set.
            ndCameraCmd?.Close();
            ndCameraCmd = null;
            ndScreen = null;
            base.Close();
        }
    }
}
