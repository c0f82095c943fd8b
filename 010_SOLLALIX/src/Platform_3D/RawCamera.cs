/*
 * Controls a WPF PerspectiveCamera taken from a Dice3DViewport: it reports camera state, rotates
 * the view, and moves the camera to preset faces, quadrants, dragged offsets or wheel steps. Each
 * move computes a target position, look direction, near plane and field of view, then passes them
 * through MoveCamera to RawCameraAnime, whose single storyboard animates them together. Rotation
 * instead animates the angle held in the first child of the camera's Transform3DGroup.
 * atCameraMove remembers the last preset. ndCamera supplies resolution and orientation and is set
 * only by ResetCamera, so that call must come first or those methods catch a
 * NullReferenceException and return false.
 */
using System;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;

using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;

namespace SOLLALIX.Platform_3D
{
    //|------------------------------------------------------------------------------
    //| Class RAW CAMERA:
    //|------------------------------------------------------------------------------
    public class RawCamera
    {
        //|--------------------------------------------------------------------------
        //| Constants:
        //|--------------------------------------------------------------------------
        private const string Name = "RawCamera";
        //|--------------------------------------------------------------------------
        //| FIELDS:
        //|--------------------------------------------------------------------------
        internal PerspectiveCamera fwCamera { get; private set; }
        //|--------------------------------------------------------------------------
        //| PROPERTIES:
        //|--------------------------------------------------------------------------
        // 0|
        public RawCameraAnime ndAnime { get; private set; }
        // 1|
        internal Dice3DViewport ndViewport { get; set; }
        // 2|
        private NodeCamera ndCamera { get; set; }
        // 3|
        public hcCameraMove atCameraMove { get; private set; }
        //
        public string atName { get; set; }
        //
        public double atFieldOfView
        {
            get { return fwCamera.FieldOfView; }
            set { fwCamera.FieldOfView = value; }
        }
        //
        internal double atFarPlaneDistance
        {
            get { return fwCamera.FarPlaneDistance; }
            set { fwCamera.FarPlaneDistance = value; }
        }
        public double atNearPlaneDistance
        {
            get { return fwCamera.NearPlaneDistance; }
            set { fwCamera.NearPlaneDistance = value; }
        }
        public RawPoint3D atPosition
        {
            // Builds a new RawPoint3D from the Point3D struct. Callers below can change this copy
            // freely and hand it to MoveCamera without moving the camera directly.
            get { return new RawPoint3D(atWpfPosition); }
        }

        public RawPoint3D atLookDirection
        {
            get { return new RawPoint3D(fwCamera.LookDirection); }
        }
        internal Transform3DGroup Transform3D
        {
            // Null unless the camera's Transform is a Transform3DGroup; atRotate3D depends on it.
            get { return fwCamera.Transform as Transform3DGroup; }
        }
        public AxisAngleRotation3D atRotate3D
        {
            // The group's first child must be a RotateTransform3D whose Rotation is an
            // AxisAngleRotation3D; otherwise this returns null or throws NullReferenceException.
            // Info, Rotate and Rotate90 catch that exception, show it and report failure.
            get { return (Transform3D.Children[0] as RotateTransform3D).Rotation as AxisAngleRotation3D; }
        }
        public Point3D atWpfPosition
        {
            get 
            {
                return fwCamera.Position;
            }
            set 
            {
                // A direct write sets a local value. While the camera storyboard's Position
                // animation applies, the animated value wins, so this write is not visible.
                fwCamera.Position = value;
            }
        }
        public RawPoint3D atUpDirection
        {
            get { return new RawPoint3D(fwCamera.UpDirection); }
            set { fwCamera.UpDirection = value.AsVector3D(); }
        }
        public Vector3D atWpfLookDirection
        {
            get { return fwCamera.LookDirection; }
            set { fwCamera.LookDirection = value; }
        }
        public RawPoint atResolution
        {
            // ndCamera stays null until ResetCamera, so reading this earlier throws
            // NullReferenceException.
            get { return new RawPoint(ndCamera.atResolutionX, ndCamera.atResolutionY); }
        }
        public sollalix_Orientation atOrientation
        {
            get { return ndCamera.atOrientation; }
        }
        //|--------------------------------------------------------------------------
        //| CAMERA INFORMATION:
        //|--------------------------------------------------------------------------
        public double[] Info(sollalix_ViewPort par3DInfo)
        {
            double[] retCamera;

            try
            {
                // The array always has four slots. Cases that fill three leave the fourth at 0,
                // and an unlisted par3DInfo returns all zeros.
                retCamera = new double[4];

                switch (par3DInfo)
                {
                    case sollalix_ViewPort.CameraPosition:
                        this.atPosition.CopyTo(retCamera);
                        break;
                    case sollalix_ViewPort.CameraRotate:
                        // Rotation info is the axis in slots 0 to 2 and the angle in degrees in
                        // slot 3. These are read from the live rotation, so values caught
                        // mid-animation appear.
                        retCamera[0] = this.atRotate3D.Axis.X;
                        retCamera[1] = this.atRotate3D.Axis.Y;
                        retCamera[2] = this.atRotate3D.Axis.Z;
                        retCamera[3] = this.atRotate3D.Angle;
                        break;
                    case sollalix_ViewPort.FieldNearFar:
                        retCamera[0] = this.atFieldOfView;
                        retCamera[1] = this.atNearPlaneDistance;
                        retCamera[2] = this.atFarPlaneDistance;
                        break;
                    case sollalix_ViewPort.LookDirection:
                        this.atLookDirection.CopyTo(retCamera);
                        break;
                    case sollalix_ViewPort.UpDirection:
                        retCamera[0] = this.atUpDirection.X;
                        retCamera[1] = this.atUpDirection.Y;
                        retCamera[2] = this.atUpDirection.Z;
                        break;
                }
            }
            catch (Exception ex)
            {
                // On any failure the caller gets null rather than a partly filled array.
                retCamera = null;
                GearPlatform.ShowException(ex, RawCamera.Name, "Info");
            }

            return retCamera;
        }
        //|--------------------------------------------------------------------------
        //| CAMERA TRANSFORM:
        //|--------------------------------------------------------------------------
        public bool RotateX(double parAngle)
        {
            return Rotate(1.0, 0.0, 0.0, parAngle);
        }
        //
        public bool RotateY(double parAngle)
        {
            return Rotate(0.0, 1.0, 0.0, parAngle);
        }
        //
        public bool RotateZ(double parAngle)
        {
            return Rotate(0.0, 0.0, 1.0, parAngle);
        }
        //
        public bool Rotate(double X, double Y, double Z, double parAngle)
        {
            bool retProcess = false;

            try
            {
                // The axis is set at once, not animated. If the angle is nonzero, the view jumps
                // to the new axis before Rotate(parAngle) animates the angle.
                this.atRotate3D.Axis = new Vector3D(X, Y, Z);
                retProcess = Rotate(parAngle);
            }
            catch (Exception ex)
            {
                GearPlatform.ShowException(ex, RawCamera.Name, "Rotate");
            }

            return retProcess;
        }
        //
        public bool Rotate90(int parDirection)
        {
            bool retProcess = false;

            try
            {
                // Steps the current, possibly mid-animation, angle by a quarter turn in the sign
                // of parDirection and clamps its size to 270. Angle 270 with direction 1 gives
                // 360, clamped to 270. Angle -180 with direction -1 gives -270, which is kept.
                // Direction 0 reapplies the current angle.
                double angle = this.atRotate3D.Angle + 90 * parDirection;

                if (Math.Abs(angle) > 270)
                {
                    angle = 270 * parDirection;
                }

                retProcess = Rotate(angle);
            }
            catch (Exception ex)
            {
                GearPlatform.ShowException(ex, RawCamera.Name, "Rotate90");
            }

            return retProcess;
        }
        //
        public bool Rotate(double parAngle)
        {
            bool retProcess = false;
            // Milliseconds for the angle animation; the position move that follows uses its own
            // 1000 ms inside MoveCamera.
            int duration = 600;

            try
            {
                // Animates the angle to parAngle over the duration, starting at once.
                DoubleAnimation animRotate = GearWpfAnime.CreateDoubleAnim(parAngle, 0.0, duration);
                // Compose lets this timeline run alongside an angle animation already in progress
                // instead of cutting it off.
                this.atRotate3D.BeginAnimation(AxisAngleRotation3D.AngleProperty, animRotate, HandoffBehavior.Compose);

                RawPoint3D camPosition = this.atPosition;

                // Re-centres the camera for the new angle; any orientation other than LandScape
                // and Portrait keeps the current position.
                switch (this.atOrientation)
                {
                    case sollalix_Orientation.LandScape:
                        camPosition.X = 0.0;

                        // Any angle that is not a multiple of 180 lifts the view. With a
                        // resolution height of 1080, an angle of 90 or 270 gives Y = 360, while 0
                        // or 180 gives Y = 0. X is reset to 0 in both cases.
                        if (Math.Abs(parAngle)%180 != 0)  
                        {
                            camPosition.Y = atResolution.Y/3.0;
                        }
                        else
                        {
                            camPosition.Y = 0;
                        }
                        break;

                    case sollalix_Orientation.Portrait:
                        // Portrait clears X and Y only for a nonzero angle; angle 0 leaves the
                        // position untouched.
                        if (parAngle != 0)
                        {
                            camPosition.X = 0;
                            camPosition.Y = 0;
                        }
                        break;
                }

                // Keeps the current look direction and near plane. The position moves over 1000
                // ms, and the field of view animates to its own current value.
                retProcess = MoveCamera(camPosition, this.atFieldOfView);
            }
            catch (Exception ex)
            {
                GearPlatform.ShowException(ex, RawCamera.Name, "Rotate");
            }

            return retProcess;
        }
        //|--------------------------------------------------------------------------
        //| CAMERA MOVEMENT:
        //|--------------------------------------------------------------------------
        public bool MoveLeftRight(hcCameraMove parCameraMove)
        {
            bool retProcess = false;
            // Any parCameraMove other than CamLeft and CamRight leaves auto at None.
            // MoveAuto(None) then sets atCameraMove to None and returns true without moving.
            hcCameraMove auto = hcCameraMove.None;

            try
            {
                switch (parCameraMove)
                {
                    case hcCameraMove.CamLeft:
                        // Stepping left from CamFace0 goes to CamFace1. Otherwise it takes the
                        // previous hcCameraMove value by enum arithmetic, so from a state that is
                        // not a face it yields whatever member precedes that state.
                        if (this.atCameraMove == hcCameraMove.CamFace0)
                        {
                            auto = hcCameraMove.CamFace1;
                        }
                        else
                        {
                            auto = this.atCameraMove - 1;
                        }
                        break;

                    case hcCameraMove.CamRight:
                        // Stepping right wraps both ways between CamFace0 and CamFace5; every
                        // other state moves to the next enum value.
                        if (this.atCameraMove == hcCameraMove.CamFace0)
                        {
                            auto = hcCameraMove.CamFace5;
                        }
                        else if (this.atCameraMove == hcCameraMove.CamFace5)
                        {
                            auto = hcCameraMove.CamFace0;
                        }
                        else
                        {
                            auto = this.atCameraMove + 1;
                        }
                        break;
                }

                retProcess = MoveAuto(auto);
            }
            catch (Exception ex)
            {
                GearPlatform.ShowException(ex, RawCamera.Name, "MoveLeftRight");
            }

            return retProcess;
        }
        //
        public bool MoveAuto(hcCameraMove parCameraMove)
        {
            bool retProcess = false;

            RawPoint3D camPostion = new RawPoint3D();
            RawPoint3D camLook = new RawPoint3D();

            try
            {
                // Asking for CamFace3 while already there toggles back to CamFace0.
                if (this.atCameraMove == hcCameraMove.CamFace3 && parCameraMove == hcCameraMove.CamFace3)
                {
                    parCameraMove = hcCameraMove.CamFace0;
                }

                // Every preset distance below divides half a resolution dimension by this value,
                // which is computed once from half the field of view.
                var angleTan = GearAux.AngleTan(atFieldOfView / 2.0);
                double halfResW = atResolution.X / 2.0;
                double halfResH = atResolution.Y / 2.0;

                // atCameraMove is updated before the switch, so it changes even when the move is
                // None or later fails.
                this.atCameraMove = parCameraMove;
                // The default near plane is a quarter of the resolution width, for example 480 for
                // a width of 1920; several faces override it.
                double nearPlane = atResolution.X / 4.0;

                if (atOrientation == sollalix_Orientation.Portrait)
                {
                    // Portrait presets start at a height of half the resolution width; CamFace0
                    // later sets Y back to 0.
                    camPostion.Y = halfResW;
                }

                switch (this.atCameraMove)
                {
                    case hcCameraMove.None:
                        return true;
                    //
                    case hcCameraMove.CamFace0:

                        if (atOrientation == sollalix_Orientation.Portrait)
                        {
                            // Cam0Portrait and Cam0LandScape first call Rotate(0.0), which
                            // animates the angle to 0 and starts its own position move. They then
                            // set the distance and look, and the MoveCamera call at the end of
                            // this method starts the final move.
                            Cam0Portrait(camPostion, camLook, (halfResH / angleTan) * (halfResH / halfResW));
                        }
                        else
                        {
                            Cam0LandScape(camPostion, camLook, halfResW / angleTan);
                        }
                        break;
                    //
                    case hcCameraMove.CamFace1://->Left Side.
                        if (atOrientation == sollalix_Orientation.LandScape)
                        {
                            // This is the side view from +X. In LandScape the distance is half the
                            // height divided by angleTan. In Portrait it is half the height
                            // itself, and the near plane matches it. Z = halfResW and a look along
                            // -X complete the view.
                            camPostion.X = (halfResH / angleTan);
                        }
                        else
                        {
                            camPostion.X = halfResH;
                            nearPlane = halfResH;
                        }

                        camPostion.Z = halfResW;
                        camLook.X = -1;
                        break;
                    //
                    case hcCameraMove.CamFace2:
                        // tX is halfResW times √2/2, about 0.707 of it. For 1920 x 1080 that is
                        // about 678.8, and tY is about 381.8 from a halfResH of 540.
                        var tX = Math.Sqrt(Math.Pow(halfResW, 2) * 2) / 2;
                        var tY = Math.Sqrt(Math.Pow(halfResH, 2) * 2) / 2;

                        if (atOrientation == sollalix_Orientation.LandScape)
                        {
                            // Places the camera at +X and +Z, looking along (-0.5, 0, -0.5); the
                            // near plane is then set to the camera's Z.
                            camPostion.X = halfResH + (tX / angleTan);
                            camPostion.Z = halfResH + ((tX + tY) / angleTan);
                        }
                        else
                        {
                            camPostion.X = halfResH + tX;
                            camPostion.Z = atResolution.Y;
                        }

                        camLook = new RawPoint3D(-0.5, 0, -0.5);
                        nearPlane = camPostion.Z;
                        break;
                    //
                    case hcCameraMove.CamFace3://Bottom.
                        // A straight-on view down -Z from halfResW / angleTan, with X and Y left
                        // as initialised above.
                        camPostion.Z = (halfResW / angleTan);
                        camLook.Z = -1;
                        break;
                    //
                    case hcCameraMove.CamFace4:
                        tX = Math.Sqrt(Math.Pow(halfResW, 2) * 2) / 2;
                        tY = Math.Sqrt(Math.Pow(halfResH, 2) * 2) / 2;

                        if (atOrientation == sollalix_Orientation.LandScape)
                        {
                            // Mirror of CamFace2 across X, looking along (0.5, 0, -0.5).
                            camPostion.X = -(halfResH + (tX / angleTan));
                            camPostion.Z = halfResH + ((tX + tY) / angleTan);
                        }
                        else
                        {
                            camPostion.X = -(halfResH + tX);
                            camPostion.Z = atResolution.Y;
                        }

                        camLook = new RawPoint3D(0.5, 0, -0.5);
                        nearPlane = camPostion.Z;
                        break;
                    //
                    case hcCameraMove.CamFace5:
                        if (atOrientation == sollalix_Orientation.LandScape)
                        {
                            // Mirror of CamFace1: the camera sits on the -X side and looks along
                            // +X.
                            camPostion.X = -(halfResH / angleTan);
                        }
                        else
                        {
                            camPostion.X = -halfResH;
                            nearPlane = halfResH;
                        }

                        camPostion.Z = halfResW;
                        camLook.X = 1;
                        break;
                }

                // Every preset moves over 1000 ms with the computed near plane and an unchanged
                // field of view.
                retProcess = MoveCamera(camPostion, camLook, 1000, nearPlane, atFieldOfView);
            }
            catch (Exception ex)
            {
                GearPlatform.ShowException(ex, RawCamera.Name, "MoveAuto");
            }

            return retProcess;
        }
        public bool MoveCamera(RawPoint3D parPosTo, double parFieldOfView)
        {
            // Keeps the current look direction and near plane; Rotate and MoveByQuadrant use it
            // when only the position changes.
            return MoveCamera(parPosTo, this.atLookDirection, 1000, atNearPlaneDistance, parFieldOfView);
        }
        public bool MoveCamera(RawPoint3D parPosTo, RawPoint3D parLookTo, int parDurantion, double parNearPlane, double parFieldOfView)
        {
            // The far plane always animates to its current value, so no move in this class changes
            // it.
            return this.ndAnime.MoveCamera(parPosTo, parLookTo, parDurantion, parNearPlane,
                                           this.fwCamera.FarPlaneDistance, parFieldOfView);
        }
        //
        public bool MoveByDrag(RawPoint parOffset)
        {
            bool retProcess = false;

            try
            {
                RawPoint3D retPosition = this.atPosition;
                // A positive vertical drag offset lowers the camera's Y by that amount.
                retPosition.Y -= parOffset.Y;

                // Only exact side views, with look X of -1 or 1 as CamFace1 and CamFace5 set it,
                // map horizontal drag onto Z. The look's sign flips the direction: look X -1 and
                // offset X 10 raise Z by 10. Diagonal and front views move along X instead.
                if (this.atWpfLookDirection.X == -1 || this.atWpfLookDirection.X == 1)
                {
                    retPosition.Z -= parOffset.X * this.atWpfLookDirection.X;
                }
                else
                {
                    retPosition.X -= parOffset.X;
                }

                // A duration of 0 makes the storyboard jump straight to the target, so the camera
                // tracks the drag without lag.
                retProcess = MoveCamera(retPosition, atLookDirection, 0, this.atNearPlaneDistance, this.atFieldOfView);
            }
            catch (Exception ex)
            {
                GearPlatform.ShowException(ex, RawCamera.Name, "MoveByDrag");
            }

            return retProcess;
        }
        public bool MoveByQuadrant(hcCameraMove parCamera)
        {
            bool retProcess = false;

            try
            {
                var angleTan = GearAux.AngleTan(atFieldOfView / 2.0);
                RawPoint3D camPos = new RawPoint3D();

                if (atOrientation == sollalix_Orientation.LandScape)
                {
                    // The base point sits one grid step off centre. In LandScape at 1920 x 1080 it
                    // is X 480, Y 270.
                    camPos.X = atResolution.X / 4;
                    camPos.Y = atResolution.Y / 4;
                    // Z is computed from the unsigned base X before the switch. Every quadrant
                    // therefore uses the same distance, including those that later zero X.
                    camPos.Z = camPos.X / angleTan;
                }
                else
                {
                    camPos.X = atResolution.Y / 3;
                    camPos.Y = atResolution.X / 2;
                    camPos.Z = camPos.X / angleTan;
                }

                this.atCameraMove = parCamera;

                // The nine QuaCam values form a 3 x 3 grid of X and Y signs. 21 to 23 lie on the
                // negative Y row, 24 to 26 at Y 0, and 27 to 29 on the positive row, each row
                // running negative X, 0, positive X. Any other value keeps the positive corner.
                switch (this.atCameraMove)
                {
                    case hcCameraMove.QuaCam21:
                        camPos.X *= -1;
                        camPos.Y *= -1;
                        break;
                    case hcCameraMove.QuaCam22:
                        camPos.X = 0;
                        camPos.Y *= -1;
                        break;
                    case hcCameraMove.QuaCam23:
                        camPos.Y *= -1;
                        break;
                    case hcCameraMove.QuaCam24:
                        camPos.X *= -1;
                        camPos.Y = 0;
                        break;
                    case hcCameraMove.QuaCam25:
                        camPos.X = 0;
                        camPos.Y = 0;
                        break;
                    case hcCameraMove.QuaCam26:
                        camPos.Y = 0;
                        break;
                    case hcCameraMove.QuaCam27:
                        camPos.X *= -1;
                        break;
                    case hcCameraMove.QuaCam28:
                        camPos.X = 0;
                        break;
                    case hcCameraMove.QuaCam29:
                        break;
                }

                // Keeps the look direction, near plane and field of view; the move takes 1000 ms.
                retProcess = MoveCamera(camPos, this.atFieldOfView);
            }
            catch (Exception ex)
            {
                GearPlatform.ShowException(ex, RawCamera.Name, "MoveByQuadrant");
            }

            return retProcess;
        }
        //
        public bool MoveByStep(hcCameraMove parHndCam, int parStep)
        {
            bool retProcess = false;

            try
            {
                // step carries the sign for the action, and the duration grows with its size, so
                // larger steps animate longer.
                var step = HandDeltaDirection(parHndCam, parStep);
                var nearPlane = this.atNearPlaneDistance;
                var duration = this.StepDuration(step);
                RawPoint3D camPosition = this.atPosition;

                switch (parHndCam)
                {
                    case hcCameraMove.HndCamX1:
                    case hcCameraMove.HndCamX2:
                        // A look with any positive X part slides along +Z by step, and one with a
                        // negative X part slides along -Z; this includes the diagonal looks. Only
                        // a look with X exactly 0 moves along X.
                        if (this.atWpfLookDirection.X > 0)
                        {
                            camPosition.Z += step;
                        }
                        else if (this.atWpfLookDirection.X < 0)
                        {
                            camPosition.Z -= step;
                        }
                        else
                        {
                            camPosition.X += step;
                        }

                        retProcess = MoveCamera(camPosition, this.atLookDirection, duration, nearPlane, this.atFieldOfView);
                        break;
                    //
                    case hcCameraMove.HndCamY1:
                    case hcCameraMove.HndCamY2:
                        camPosition.Y += step;
                        retProcess = MoveCamera(camPosition, this.atLookDirection, duration, nearPlane, this.atFieldOfView);
                        break;
                    //
                    case hcCameraMove.HndCamZ1:
                    case hcCameraMove.HndCamZ2:
                    // Z actions and any unlisted action go through MoveCameraByStep, which clamps
                    // the distance and adjusts the near plane.
                    default:
                        retProcess = MoveCameraByStep(step);
                        break;
                }
            }
            catch (Exception ex)
            {
                GearPlatform.ShowException(ex, RawCamera.Name, "MoveByStep");
            }

            return retProcess;
        }
        //
        private bool Cam0Portrait(RawPoint3D parPos, RawPoint3D parLook, double parDistZ)
        {
            // Rotate(0.0) brings the view back upright and starts its own animated move before
            // these values are set.
            this.Rotate(0.0);
            parPos.Y = 0;
            parPos.Z = parDistZ;
            parLook.Z = -1;

            return true;
        }
        //
        private bool Cam0LandScape(RawPoint3D parPos, RawPoint3D parLook, double parDistanceX)
        {
            this.Rotate(0.0);
            // The LandScape front distance adds the full resolution width to halfResW / angleTan.
            parPos.Z = atResolution.X + parDistanceX;
            parLook.Z = -1;

            return true;
        }
        private bool MoveCameraByStep(double parDelta)
        {
            bool retProcess = false;

            try
            {
                double upperLim, lowerLim, distRef;
                
                // The limits depend on orientation. Portrait uses the height as the upper limit
                // and 0.8 of the width as the reference distance; LandScape uses the width and
                // half the width. The lower limit is an eighth of the upper, so a LandScape width
                // of 1920 gives 1920, 960 and 240.
                if (this.atOrientation == sollalix_Orientation.Portrait)
                {
                    upperLim = this.atResolution.Y;
                    distRef = this.atResolution.X * .8;
                }
                else
                {
                    upperLim = this.atResolution.X;
                    distRef = this.atResolution.X / 2;
                }
                lowerLim = upperLim / 8;

                var retNearPlane = this.atNearPlaneDistance;
                // 10 ms, which is close to an immediate jump but still runs through the
                // storyboard.
                int duration = 10;

                // Points:
                RawPoint3D camPosition = atPosition;

                // Diagonal views, whose look has both an X part and a negative Z, do not zoom. For
                // the exact Z of -0.5 that CamFace2 and CamFace4 use, the near plane is reset to
                // the camera's Z.
                if ((Math.Abs(this.atWpfLookDirection.X) > 0) && (this.atWpfLookDirection.Z < 0))
                {
                    parDelta = 0;

                    if (this.atWpfLookDirection.Z == -0.5)
                    {
                        retNearPlane = camPosition.Z;
                    }
                }
                else if (this.atWpfLookDirection.X < 0)
                {
                    // Looking toward -X the camera sits on the +X side, so a positive delta moves
                    // it toward the origin.
                    camPosition.X -= parDelta;

                    // The near plane comes from the unclamped X. Beyond distRef it is fixed at
                    // 0.7214 of the upper limit; inside distRef it equals that distance.
                    if (camPosition.X > distRef)
                    {
                        retNearPlane = upperLim * 0.7214;
                    }
                    else
                    {
                        retNearPlane = camPosition.X;
                    }

                    // Clamps X to the range from lowerLim to upperLim. In LandScape at 1920, X 300
                    // with delta 100 gives 200, which is below 240, so X becomes 240 and parDelta
                    // becomes 40. The new parDelta matters only if the look also has a Z part.
                    if (camPosition.X < lowerLim)
                    {
                        parDelta = lowerLim - camPosition.X;
                        camPosition.X = lowerLim;
                    }
                    else if (camPosition.X > upperLim)
                    {
                        camPosition.X = upperLim;
                    }
                }
                else if (this.atWpfLookDirection.X > 0)
                {
                    // Mirror case on the -X side: X is kept between -upperLim and -lowerLim, and
                    // the near plane uses the magnitude of X.
                    camPosition.X += parDelta;

                    if (Math.Abs(camPosition.X) > distRef)
                    {
                        retNearPlane = upperLim * 0.7214;
                    }
                    else
                    {
                        retNearPlane = Math.Abs(camPosition.X);
                    }

                    if (camPosition.X > -lowerLim)
                    {
                        parDelta = camPosition.X + lowerLim;
                        camPosition.X = -lowerLim;
                    }
                    else if (camPosition.X < -upperLim)
                    {
                        camPosition.X = -upperLim;
                    }
                }

                // Move In Z Direction.
                if (this.atWpfLookDirection.Z != 0)
                {
                    // Any look with a Z part moves along Z by the delta left after the branches
                    // above; that delta is 0 for diagonal views.
                    camPosition.Z -= parDelta;
                }

                // Reset nearplane.
                if ((this.atWpfLookDirection.X == 0) && (camPosition.Z < retNearPlane))
                {
                    // For front views, Z is raised to the near plane value whenever it would fall
                    // below it. A near plane of 100 and a target Z of 60 give Z 100.
                    camPosition.Z = retNearPlane;
                }

                retProcess = MoveCamera(camPosition, this.atLookDirection, duration, retNearPlane, this.atFieldOfView);
            }
            catch (Exception ex)
            {
                GearPlatform.ShowException(ex, RawCamera.Name, "MoveCameraByStep");
            }

            return retProcess;
        }
        //
        private int HandDeltaDirection(hcCameraMove parAction, int parStep)
        {
            // A zero step falls back to ConstInterface.c_wheel_half.
            if (parStep == 0)
            {
                parStep = ConstInterface.c_wheel_half;
            }

            switch (parAction)
            {
                case hcCameraMove.HndCamX1://Wheel Up
                case hcCameraMove.HndCamY1:
                case hcCameraMove.HndCamZ1:
                    // X1, Y1 and Z1 negate the step, while X2, Y2, Z2 and any other action keep
                    // it. HndCamY1 with 40 returns -40.
                    parStep *= -1;
                    break;
                case hcCameraMove.HndCamZ2://Wheel Down
                default:
                    break;
            }

            return parStep;
        }
        //
        private int StepDuration(double parDelta)
        {
            // Five milliseconds per unit of step size, taken from the integer that
            // GearBase.ParseInt makes of the magnitude; a step of -40 gives 200 ms.
            return GearBase.ParseInt(Math.Abs(parDelta)) * 5;
        }
        //|--------------------------------------------------------------------------
        //| CAMERA TOOLS:
        //|--------------------------------------------------------------------------
        public bool ResetCamera(NodeCamera parNodeCamera)
        {
            bool retProcess = false;

            try
            {
                // Storing the NodeCamera here is what lets the other moves read atResolution and
                // atOrientation.
                ndCamera = parNodeCamera;

                RawPoint3D camPosition = new RawPoint3D(parNodeCamera.atPositionX, parNodeCamera.atPositionY, parNodeCamera.atPositionZ);
                RawPoint3D camDirection = new RawPoint3D(parNodeCamera.atDirectionX, parNodeCamera.atDirectionY, parNodeCamera.atDirectionZ);

                // Animates to the stored position, direction, near distance and field of view over
                // 1000 ms. atCameraMove and the rotation angle are left unchanged.
                retProcess = MoveCamera(camPosition, camDirection, 1000, parNodeCamera.atNearDistance, parNodeCamera.atFieldOfView);
            }
            catch (Exception ex)
            {
                GearPlatform.ShowException(ex, RawCamera.Name, "ResetCamera");
            }

            return retProcess;
        }
        //|--------------------------------------------------------------------------
        //| CONSTRUCTOR:
        //|--------------------------------------------------------------------------
        public RawCamera(Dice3DViewport parViewport, string parName)
        {
            // atName must be set before RawCameraAnime is created, because its storyboard name and
            // target name are taken from it.
            this.atName = parName;
            this.ndViewport = parViewport;
            // The camera is the viewport's own PerspectiveCamera object, not a copy.
            this.fwCamera = this.ndViewport.fwCamera;
            this.ndAnime = new RawCameraAnime(this);

            // Registration comes only after fwCamera and ndAnime are set, so the viewport receives
            // a fully built instance.
            this.ndViewport.RegisterCamera(this);
        }
        /// <summary>
        /// Free all elements.
        /// </summary>
        public virtual void Close()
        {
            // Releases the storyboard wrapper and the camera reference. Members that read fwCamera
            // or ndAnime afterwards throw NullReferenceException.
            this.ndAnime?.Close();
            this.ndAnime = null;
            this.fwCamera = null;
        }
    }
}
