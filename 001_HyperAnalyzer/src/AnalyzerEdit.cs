/*
 * Extends the shared edit dialog so that loading a row also opens a filtered detail view of the
 * analyzer's sheet. LoadRow runs the base load first and only then LoadDetailRow. LoadDetailRow
 * reads the sheet's column and row keys, the current face type and the table's range, and builds a
 * SQL-style WHERE clause from the current row's first value. A non-empty clause selects a plain
 * sheet and triggers its find-filter button; on success, that grid is passed to SetFlat. Commands
 * go straight to the base ActionEdit.
 */
using System;

using SOLLALIX.Platform_2D;

using HC4Lib_Data = SOLLALIX.Axis_Data;
using HC4Lib_Core = SOLLALIX.Axis_Core;

using HC4Lib_Model = SOLLALIX.Model_Core;
using HC4Lib_AppXml = SOLLALIX.Model_AppXml;
using HC4Lib_Flat = SOLLALIX.Axis_Flatland;
using HC4Lib_Cmd = SOLLALIX.Model_Command;
using HC4Lib_Form = SOLLALIX.Axis_Flatland.Form;

using SOLLALIX.Cube_3D;
using SOLLALIX.Platform_3D;

namespace HyperAnalyzer
{
   public class AnalyzerEdit : HC4Lib_Form.DiceEdit
   {
      // **** static members

      private const string Name = "AnalyzerEdit";

      // **** internal proprieties

      // **** scene reference
      private HyperAnalyzerScene ndScene
      {
         // ndScreen, axViewPort and scAnalyzer below all resolve through this cast, so they need
         // the app's interact object to be a HyperAnalyzerScene.
         get { return ndHyperApp.ndInteract as HyperAnalyzerScene; }
      }
      private HC4Lib_Core.LandScreen ndScreen
      {
         get { return ndScene.ndScreen; }
      }
      private AxisViewPort axViewPort
      {
         get { return ndScene.axViewPort; }
      }
      private SectorAnalyzer scAnalyzer
      {
         get { return ndScene.scAnalyzer; }
      }

      // *** actions
      private bool AnalyzerAction(HC4Lib_Cmd.DiceCommand parCommand)
      {
         bool vResult = false;

         try
         {
            var vDoAction = parCommand.atAction;

            // * master actions
            vResult = ActionEdit(parCommand);
         }
         catch (Exception ex)
         {
            ndScreen.ShowException(ex, Name, nameof(AnalyzerAction));
         }
         return vResult;

      }

      // **** internal methods

      public override bool LoadRow()
      {
         bool vResult = false;

         // When the base load fails the detail step is skipped and the method returns false.
         if (base.LoadRow())
         {
            vResult = LoadDetailRow();
         }

         return vResult;
      }

      private bool LoadDetailRow()
      {
         bool vResult = false;

         try
         {
            // With no sheet there is nothing to filter, and the row counts as loaded.
            if (scAnalyzer.ndSheet == null)
            {
               return true;
            }

            string vKey;
            string vRow;
            NodeSheet vNode = scAnalyzer.ndSheet;   

            vKey = vNode.atColKey;
            vRow = vNode.atRowKey;

            var viewer = ndLandTable as AnalyzerTable;
            
            // ValueSql(0) below reads this row's first column, formatted for SQL.
            var curRow = viewer.ndCurRow;
            var curFace = axViewPort.ndCurrentFace;
            var curType = GearScene.GetFaceType(curFace);
            string vWhere;
            // The face type and range decide which key is compared with the row value and which
            // key goes to WhereFieldLabel with the label of field 1. Example for a bar face ranged
            // by column: vRow + " = " + the row's first value, followed by the label clause on
            // vKey. For chart, pie and table faces, a range by row swaps the two keys.
            switch (curType)
            {
               case EnumFaceType.FaceBar:
                  if (viewer.atRange == EnumRange.ByCol)
                  {
                     vWhere = vRow + " = " + curRow.ValueSql(0) +
                              GearScene.WhereFieldLabel(vKey, viewer.scField[1]);
                  }
                  else
                  {
                     // A plain bar face ranged other than by column gets no filter, so no detail
                     // view opens.
                     vWhere = "";
                  }

                  break;
               case EnumFaceType.FaceBar2:
                  vWhere = vRow + " = " + curRow.ValueSql(0) +
                           GearScene.WhereFieldLabel(vKey, viewer.scField[1]);
                  break;
               case EnumFaceType.ChartBar:
                  if (viewer.atRange == EnumRange.ByCol)
                  {
                     vWhere = vRow + " = " + curRow.ValueSql(0) +
                              GearScene.WhereFieldLabel(vKey, viewer.scField[1]);
                  }
                  else
                  {
                     vWhere = vKey + " = " + curRow.ValueSql(0) +
                              GearScene.WhereFieldLabel(vRow, viewer.scField[1]);

                  }

                  break;
               case EnumFaceType.FacePie:
               case EnumFaceType.ChartPie:
                  if (viewer.atRange == EnumRange.ByCol)
                  {
                     vWhere = vRow + " = " + curRow.ValueSql(0) +
                              GearScene.WhereFieldLabel(vKey, viewer.scField[1]);
                  }
                  else
                  {
                     vWhere = vNode.atColKey + " = " + curRow.ValueSql(0) +
                              GearScene.WhereFieldLabel(vRow, viewer.scField[1]);
                  }

                  break;
               case EnumFaceType.FaceTable:
                  // A transposed table on this face has its axes swapped, so the two keys are
                  // exchanged before the range test.
                  if (scAnalyzer[curFace.atTableId].atTransposed)
                  {
                     vKey = vRow;
                     vRow = vNode.atColKey;
                  }

                  // Range None on a table face gives an empty clause.
                  if (viewer.atRange == EnumRange.None)
                  {
                     vWhere = "";
                  }
                  else
                  {
                     if (viewer.atRange == EnumRange.ByCol)
                     {
                        vWhere = vRow + " = " + curRow.ValueSql(0) +
                                 GearScene.WhereFieldLabel(vKey, viewer.scField[1]);
                     }
                     else
                     {
                        vWhere = vKey + " = " + curRow.ValueSql(0) +
                                 GearScene.WhereFieldLabel(vRow, viewer.scField[1]);

                     }
                  }

                  break;
               default:
                  vWhere = "";
                  break;
            }

            // Only a non-empty clause opens the detail grid; from any branch that produced an
            // empty one, the result stays false.
            if (!string.IsNullOrWhiteSpace(vWhere))
            {
               AnalyzerDiceGrid vDice = vNode.GetPlainSheet(vWhere).ndDiceGrid;

               // SetFlat runs only when the detail grid's result view is built.
               if (vDice.ActionButton(HC4Lib_Flat.hcFormButton.hcFindFilter))
               {
                  vResult = SetFlat(vDice);
               }
            }
         }
         catch (Exception ex)
         {
            ndScreen.ShowException(ex, Name, nameof(LoadDetailRow));

         }
         return vResult;
      }


      // **** public

      public AnalyzerEdit(AnalyzerTable parTable) : base(parTable)
      {
         // Registers AnalyzerAction as this dialog's command handler.
         InitAction(this, AnalyzerAction);
      }

   }
}
