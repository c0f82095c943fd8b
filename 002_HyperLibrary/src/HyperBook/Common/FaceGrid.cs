/*
 * Grid view over the book's face table that writes its displayed row order back as face positions
 * and routes grid commands. Scene, screen, viewport and face rack are all reached through the
 * owning TableFace, so the grid only works with a TableFace as its raw table. FaceExecute first
 * tries scene-bar actions, then form buttons, and BinderyReorder ends by asking the viewport to
 * shift by a position delta.
 */
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_3D;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_3D;
using System;

namespace HyperBook.Common
{
    public class FaceGrid : DiceDataGrid
    {
        const string Name = "FaceGrid";

        /// <summary>
        /// The accessors below all start from this cast; a raw table of another type makes it null,
        /// and each of them then throws on use.
        /// </summary>
        TableFace ndTableFace
        {
            get
            {
                return ndRawTable as TableFace;
            }
        }

        InteractWorkScene ndHyperScene
        {
            get
            {
                return ndTableFace.ndHyperScene;
            }
        }

        LandScreen ndScreen
        {
            get
            {
                return ndHyperScene.ndScreen;
            }
        }

        AxisViewPort axViewPort
        {
            get
            {
                return ndHyperScene.axViewPort;
            }
        }

        RackFace rcFace
        {
            get
            {
                return ndHyperScene.rcFace;
            }
        }

        internal bool ResetOrder()
        {
            // Clearing the sort expression drops any ordering the grid had; the method reports
            // true unconditionally.
            atOrderBy = "";
            return true;
        }

        public bool BinderyReorder()
        {
            bool bRetVal = false;
            int intFaceId_FirstPosition;
            int intDelta_Position = 0;
            try
            {
                string colkey = ndRawTable.scPrimaryKey.atPKeyName;
                // The rack is normalized before FirstPosition is read and again after the rewrite;
                // only the second result gates the viewport change.
                rcFace.NormalizePosition();
                int[] arFaces = GetTable().scRow.ArrayValue<int>(colkey);
                intFaceId_FirstPosition = rcFace.FirstPosition();

                // When the grid holds fewer rows than the rack, the rows are numbered just below
                // the first position: with FirstPosition 1 and 4 of 10 faces shown, they get -3,
                // -2, -1, 0 and the delta is 5.
                if (rcFace.ndCount > arFaces.Length)
                {
                    intFaceId_FirstPosition = rcFace.FirstPosition() - arFaces.Length;
                    intDelta_Position = arFaces.Length + 1;
                }
                // Faces are matched by primary key, converted to string, and numbered
                // consecutively in the grid's current row order.
                foreach (int intFaceId in arFaces)
                    rcFace.FindByKey<DiceFace>(colkey, intFaceId.ToString()).atPosition = intFaceId_FirstPosition++;
                
                if (rcFace.NormalizePosition())
                {
                    bRetVal = axViewPort.ChangeFacePosition(intDelta_Position);
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "BinderyReorder");
            }
            return bRetVal;
        }


        bool FaceExecute(DiceCommand parCommand)
        {
            bool bRetVal = false;
            try
            {
                bool tested_action = true;
                switch (parCommand.TestAction<EnumSceneBar>())
                {
                    case (EnumSceneBar.BinderyReorder):
                        bRetVal = BinderyReorder();
                        break;
                    default:
                        tested_action = false;
                        break;
                }

                if (tested_action)
                    return bRetVal;

                FaceEdit ndClone;
                switch (parCommand.ParseAction<hcFormButton>())
                {
                    case hcFormButton.tbarGridEdit:
                        ndClone = ndTableFace.ndDiceEdit;
                        if (ndClone.LoadRow() && ndClone.FaceGoto())
                            bRetVal = ndParent.SetFlat(ndClone);
                        break;
                    case hcFormButton.hcGridPrompt:
                        DiceFlat ndPrompt = ndTableFace.ndDicePrompt;
                        bRetVal = ActionDataGrid(parCommand);
                        break;
                    default:
                        bRetVal = ActionDataGrid(parCommand);
                        break;
                }


            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "FaceExecute");
            }

            return true;
        }

        public FaceGrid(TableFace parTable) : base(parTable)
        {
            InitAction(this, this.FaceExecute);
        }


    }

}
