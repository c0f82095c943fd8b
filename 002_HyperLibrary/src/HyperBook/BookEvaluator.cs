/*
 * Holds the book scene's reading logic: a PortraitViewer created on first use steps a landscape
 * project through portrait reading, and face commands reorder faces, jump to them or describe them
 * using the rows of the current result grid. The portrait methods share the viewer field:
 * PortraitEnable creates and starts it, PortraitUpDown steps or ends it, and PortraitEnd or Close
 * release it. The face methods turn result rows into zero-based rcFace indexes through
 * GetFaceIndex, then swap face positions with SwitchFace before the viewport moves.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_3D;
using SOLLALIX.Platform_Render;
using System;
using SOLLALIX.Axis_Flatland.Form;
using System.Runtime.Remoting;
using System.Linq;
using SOLLALIX.Markup_WPF;
using System.Security.Policy;
using System.Windows.Ink;
using System.Windows.Controls;

namespace HyperBook
{
    /// <summary>
    /// Application logic for HyperBook
    /// </summary>
    using Common;
    internal class BookEvaluator : CommonEvaluator
    {
        private const string Name = "BookEvaluator";
        /// <summary>
        /// Soft cast that yields null when the base scene is not a HyperBookScene.
        /// </summary>
        new private HyperBookScene ndHyperScene => base.ndHyperScene as HyperBookScene;

        //Shortcuts
        private TableFace ndTableFace { get => ndHyperScene.ndTableFace; }
        /// <summary>
        /// Null whenever the desktop's current element is not a DiceDataGrid, which makes
        /// GetFaceIndex return null.
        /// </summary>
        private DiceDataGrid ndResult { get => axDesktop.ndCurrent as DiceDataGrid; }

        internal PortraitViewer ndPortraitViewer { get; private set; }
        /// <summary>
        /// Reports None while no viewer exists, so callers can test the mode without a null check.
        /// </summary>
        internal EnumReadMode atPortraitMode { 
            get
            {
                EnumReadMode atReturn = EnumReadMode.None;

                if (ndPortraitViewer != null)
                    atReturn = ndPortraitViewer.atMode;

                return atReturn;
            }
        }

        new internal BookSceneMenu ndSceneMenu { get => (BookSceneMenu)base.ndSceneMenu; }

        internal bool PortraitEnable()
        {
            // Creates the viewer only once, but calls ModeStart on every call, including on a
            // viewer that already exists.
            bool boReturn = false;

            try
            {
                if (ndPortraitViewer == null)
                    ndPortraitViewer = new PortraitViewer(ndHyperScene);

                boReturn = ndPortraitViewer.ModeStart();
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "PortraitEnable");
            }

            return boReturn;
        }

        internal bool PortraitMargin(int parMarginCommand, RawPoint parPoint)
        {
            // Margin handling: a parMarginCommand of 1 arms margin editing and returns true; any
            // other value applies parPoint as the page margin once editing is armed.
            bool boReturn = false;

            try
            {
                //reset
                if (atPortraitMode != EnumReadMode.None)
                    boReturn = PortraitEnable();
                else
                if (ndPortraitViewer == null)
                    boReturn = false;
                else
                if (parMarginCommand == 1)//Start Margin push
                    boReturn = ndPortraitViewer.atEnableMargin = true;
                else
                if (ndPortraitViewer.atEnableMargin)
                    boReturn = ndPortraitViewer.SetPageMargin(parPoint);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "PortraitMargin");
            }

            return boReturn;
        }

        internal bool PortraitStart()
        {
            bool boReturn = false;
            try
            {
                // Equivalent to PortraitUpDown(-1), which also creates the viewer on first use.
                boReturn = PortraitUpDown(-1);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "PortraitStart");
            }

            return boReturn;
        }

        internal bool PortraitUpDown(int parDirection)
        {
            bool boReturn = false;

            try
            {
                // Only landscape projects use portrait reading; other orientations report success
                // without doing anything.
                if (ndDiceProject.atOrientation != sollalix_Orientation.LandScape)
                    return true;

                //First time
                if (ndPortraitViewer == null && parDirection == -1)
                    PortraitEnable();

                //Go Portrait
                boReturn = true;
                if (atPortraitMode != EnumReadMode.None)
                {
                    // Stepping with 1 while atStepCur is below 1 leaves portrait mode. For
                    // example, atStepCur 0 calls PortraitEnd, while atStepCur 2 passes 1 to Step.
                    if (parDirection == 1 && ndPortraitViewer.atStepCur < 1)
                        boReturn = PortraitEnd(); //End
                    else
                        boReturn = ndPortraitViewer.Step(parDirection);
                }
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "PortraitUpDown");
            }

            return boReturn;
        }

        internal bool PortraitEnd()
        {
            bool boReturn = false;

            try
            {
                // With no viewer there is nothing to end, so the result is true.
                if (ndPortraitViewer == null)
                    return true;

                ndPortraitViewer.ModeEnd();
                // Clearing the field makes atPortraitMode read None and lets the next enable build
                // a new viewer.
                ndPortraitViewer = null;

                //Return to Default Camera position
                boReturn = axViewPort.MoveCamera(hcCameraMove.READ);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "PortraitEnd");
            }

            return boReturn;
        }

        internal bool FaceRetrieve()
        {
            bool boReturn = false;
            bool boLastItem;

            // intPosition starts at -1 and is pre-incremented, so the selected faces take
            // positions 0, 1, 2 in result order.
            int intPosition = -1;

            try
            {
                //Take index from Result
                int[] intaIndex = GetFaceIndex();

                //Check if retrieved last face in preset
                boLastItem = intaIndex.Length -1 > rcFace.LastPosition();

                //Show faces based on Result
                foreach (int intFaceIndex in intaIndex)
                {
                    //Pointed face from Result
                    DiceFace futFace2 = axViewPort.SelectFace(rcFace[intFaceIndex]);

                    //Move to Left...
                    if (!(boReturn = SwitchFace(++intPosition, futFace2)))
                       return boReturn;
                }


                if (boLastItem)
                    boReturn = rcFace.NormalizeLeft();

                if (boReturn)
                    boReturn = axViewPort.ChangeFacePosition(0);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "FaceRetrieve");
            }

            return boReturn;
        }

        internal bool FaceGoto()
        {
            bool boReturn = false;

            try
            {
                //Take index from Result
                int[] intaIndex = GetFaceIndex();

                // The move is the negated position of the first result's face, so a face at
                // position 4 gives -4. An empty result throws on index 0, and the catch reports
                // it.
                int intFaceMoveIndex = -rcFace[intaIndex[0]].atPosition;

                boReturn = axViewPort.ChangeFacePosition(intFaceMoveIndex);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "FaceGoto");
            }

            return boReturn;
        }

        internal bool FaceInfo(DiceFace parFace)
        {
            bool boReturn = false;

            try
            {
                // Face info comes from the TableFace stored in rcData under TableFace.c_id, looked
                // up by the face's initial row.
                string[] straInfo = rcData.ValueAs<TableFace>(TableFace.c_id).GetInfo(parFace.atRowInit);

                boReturn = axDesktop.ShowInfo(straInfo);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "FaceInfo");
            }

            return boReturn;
        }
 
        private bool SwitchFace(int parPosition, DiceFace parFace2)
        {
            // Swaps positions: the face now at parPosition takes parFace2's old position, then
            // parFace2 takes parPosition. For example, with A at 5 and B at 0, SwitchFace(0, A)
            // leaves B at 5 and A at 0. If no face holds parPosition, only parFace2 moves.
            bool boReturn = false;

            try
            {
                //already switched?
                DiceFace futFaceSwitch = rcFace.GetByPosition(parPosition);

                if (futFaceSwitch != null)
                    futFaceSwitch.atPosition = parFace2.atPosition;

                //Position current face
                parFace2.atPosition = parPosition;

                boReturn = true;
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "SwitchFace");
            }

            return boReturn;
        }

        private int[] GetFaceIndex()
        {
            int intReturn = -1;
            int[] intaReturn = null;

            try
            {
                if(ndResult != null)
                {
                    //Select by Description Index
                    RowFace[] futResult = ndResult.ArrayNode<RowFace>();

                    intaReturn = new int[futResult.Length];
                    foreach (RowFace fubResult in futResult)
                        intaReturn[++intReturn] = fubResult.atPkFace - 1; //rcFace index from 0
                }
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "GetFaceIndex");
            }

            return intaReturn;
        }

        internal bool BurgerMenu()
        {
            return BurgerMenu<BookSceneMenu>();
        }

        internal BookEvaluator(HyperBookScene parHyperScene) : base(parHyperScene) { }

        public override void Close()
        {
            // The viewer is closed and released before the base close runs.
            ndPortraitViewer?.Close();
            ndPortraitViewer = null;

            base.Close();
        }
  }
}
