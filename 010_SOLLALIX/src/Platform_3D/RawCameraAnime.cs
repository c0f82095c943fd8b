/*
 * Animates a camera's position, look direction, near plane, far plane and field of view together
 * with one storyboard. The constructor adds five child animations in a fixed order and targets
 * each at the element named by the camera's atName through a property path. The index constants,
 * the Add order and the path array must all line up. MoveCamera only sets each child's To and
 * Duration and calls Begin, so every move animates all five properties from their current values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;

using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;

namespace SOLLALIX.Platform_3D
{
    //|------------------------------------------------------------------------------
    //| Class RAW CAMERA ANIMATION:
    //|------------------------------------------------------------------------------
    public class RawCameraAnime : RawStoryboard
    {
        //|--------------------------------------------------------------------------
        //| Constants:
        //|--------------------------------------------------------------------------
        private const string Name = "RawCameraAnime";

        /// <summary>
        /// Indexes into the storyboard's children, matching the Add order in the constructor and
        /// the order of lstPath.
        /// </summary>
        private const int c_pos       = 0;
        private const int c_look      = 1;
        private const int c_near      = 2;
        private const int c_far       = 3;
        private const int c_field     = 4;

        /// <summary>
        /// Property paths in WPF's (OwnerType.Property) form. Position, LookDirection and the plane
        /// distances belong to ProjectionCamera, and FieldOfView belongs to PerspectiveCamera.
        /// </summary>
        private const string c_targetpos   = "(ProjectionCamera.Position)";
        private const string c_targetlook  = "(ProjectionCamera.LookDirection)";
        private const string c_targetnear  = "(ProjectionCamera.NearPlaneDistance)";
        private const string c_targetfar   = "(ProjectionCamera.FarPlaneDistance)";
        private const string c_targetfield = "(PerspectiveCamera.FieldOfView)";

        //|--------------------------------------------------------------------------
        //| COLLECTION NODE:
        //|--------------------------------------------------------------------------
        // 0:position.
        private Point3DAnimation ndPosition
        {
            get { return Children<Point3DAnimation>(RawCameraAnime.c_pos); }
        }
        // 1:look.
        private Vector3DAnimation ndLook
        {
            get { return Children<Vector3DAnimation>(RawCameraAnime.c_look); }
        }
        // 2:nearplan.
        private DoubleAnimation ndNearPlane
        {
            get { return Children<DoubleAnimation>(RawCameraAnime.c_near); }
        }
        // 3:farplane.
        private DoubleAnimation ndFarPlane
        {
            get { return Children<DoubleAnimation>(RawCameraAnime.c_far); }
        }
        // 4:fideldofview.
        private DoubleAnimation ndFieldOfView
        {
            get { return Children<DoubleAnimation>(RawCameraAnime.c_field); }
        }
        //|--------------------------------------------------------------------------
        //| METHODS
        //|--------------------------------------------------------------------------
        public bool MoveCamera(RawPoint3D parPosition, RawPoint3D parLook, int parDurantion, double parNearPlane, double parFarPlane, 
                               double parFieldOfView)
        {
            bool retProcess = false;

            try
            {
                // Duration in milliseconds:
                var time_dur = GearTime.CreateMiliSecs(parDurantion);
                // No From value is set, so each animation starts from the property's current
                // value, and a new move picks up from one still running.
                ndPosition.To = parPosition.fwPoint3D;
                ndPosition.Duration = time_dur;
                ndLook.To = parLook.AsVector3D();
                ndLook.Duration = time_dur;
                ndNearPlane.To = parNearPlane;
                ndNearPlane.Duration = time_dur;
                ndFarPlane.To = parFarPlane;
                ndFarPlane.Duration = time_dur;
                ndFieldOfView.To = parFieldOfView;
                ndFieldOfView.Duration = time_dur;

                // Begin Camera
                Begin();

                // true means only that the storyboard was started, not that it has finished.
                retProcess = true;
            }
            catch (Exception ex)
            {
                GearPlatform.ShowException(ex, Name, "MoveCamera");
            }

            return retProcess;
        }
        //|--------------------------------------------------------------------------
        //| CONSTRUCTOR:
        //|--------------------------------------------------------------------------       
        internal RawCameraAnime(RawCamera parElement) :
               base($"anime_{parElement.atName}")
        {
            // Starts at -1 because the loop pre-increments it before lstPath[index] is read, so
            // the first animation gets index 0 and lstPath[0].
            int index = -1;

            try
            {
                string[] lstPath = new string[] { RawCameraAnime.c_targetpos, RawCameraAnime.c_targetlook,
                                                  RawCameraAnime.c_targetnear, RawCameraAnime.c_targetfar, RawCameraAnime.c_targetfield };

                fwStoryboard.Children.Add(new Point3DAnimation());
                fwStoryboard.Children.Add(new Vector3DAnimation());
                fwStoryboard.Children.Add(new DoubleAnimation());
                fwStoryboard.Children.Add(new DoubleAnimation());
                fwStoryboard.Children.Add(new DoubleAnimation());

                foreach (Timeline animation in fwStoryboard.Children)
                {
                    // Every child targets the same named element, and the Storyboard resolves that
                    // name when Begin runs, so the camera must be reachable under atName at that
                    // point.
                    Storyboard.SetTargetName(animation, parElement.atName);
                    this[++index].SetTargetPath(lstPath[index]);
                }
            }
            catch (Exception ex)
            {
                // On failure the storyboard may be left with fewer than five children or paths.
                GearPlatform.ShowException(ex, Name, "RawCameraAnime::Constructor");
            }
        }
    }
}
