/*
 * Adapts the shared dice data grid to the analyzer table. The constructor registers AnalyzerAction
 * as the grid's command handler. That handler routes toolbar commands to face creation, series
 * insertion on the evaluator, sorting or transposing, and passes any other command on to
 * ActionDataGrid. Sort and transpose build a new AnalyzerTable and hand it to the evaluator
 * through SetDataGrid rather than reordering the shown table. Each action catches its own
 * exceptions, shows them on the analyzer's screen and returns false.
 */
using System;

using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Platform;
using SOLLALIX.Platform_2D;

using HC4Lib_Model = SOLLALIX.Model_Core;
using HC4Lib_Data = SOLLALIX.Axis_Data;
using HC4Lib_Core = SOLLALIX.Axis_Core;
using HC4Lib_Flat = SOLLALIX.Axis_Flatland;

using HC4Lib_Cmd = SOLLALIX.Model_Command;
using HC4Lib_AppXml = SOLLALIX.Model_AppXml;

namespace HyperAnalyzer
{
   
   /// <summary>
   /// This class is the data grid of the evaluator dialog box.
   /// </summary>
   internal class AnalyzerDiceGrid : SOLLALIX.Axis_Flatland.Form.DiceDataGrid
   {
      // **** static members

      private const string Name = "AnalyzerDiceGrid";

      // **** internal proprieties

      // **** host

      private AnalyzerTable ndAnalyzerTable
      {
         // The cast yields null when the host table is not an AnalyzerTable, and ndScreen goes
         // through it.
         get { return ndLandTable as AnalyzerTable; }
      }

      private HyperAnalyzerScene ndScene
      {
         get { return ndLandTable.ndHyperApp.ndInteract as HyperAnalyzerScene; }
      }

      private AnalyzerEvaluator ndEvaluator
      {
         get { return ndScene.ndEvaluator; }
      }

      private HC4Lib_Core.LandScreen ndScreen
      {
         get { return ndAnalyzerTable.scAnalyzer.ndScreen; }
      }

      // *** action

      public bool HeadEditCol(HC4Lib_Cmd.DiceCommand parCommand)
      {
         bool vResult = false;

         try
         {
            var vNode = ndRawTable.scField.ArrayNode();

            // Both header edits end in the same grid-open button, so column and row headers behave
            // alike here.
            vResult = ActionButton(hcFormButton.hcGridOpen);

         }
         catch(Exception ex)
         {
           ndScreen.ShowException(ex, Name, nameof(HeadEditCol));
         }

         return vResult;
      }

      public bool HeadEditRow(HC4Lib_Cmd.DiceCommand parCommand)
      {
         bool vResult = false;

         try
         {
            var vNode = ndRawTable.scField.ArrayNode();

            vResult = ActionButton(hcFormButton.hcGridOpen);

         }
         catch (Exception ex)
         {
           ndScreen.ShowException(ex, Name, nameof(HeadEditRow));
         }

         return vResult;
      }

      private bool AnalyzerAction(HC4Lib_Cmd.DiceCommand parCommand)
      {
         bool vResult = false;

         try
         {
            // TestAction reads the command's action as a toolbar value; anything not matched below
            // falls through to the base grid handler.
            EnumSceneBar vAction = parCommand.TestAction<EnumSceneBar>();

            if (vAction == EnumSceneBar.tbarAddFace) {
               DiceFaceAdd vFaceAdd = new DiceFaceAdd(ndAnalyzerTable.ndScene);
               vResult = vFaceAdd.FaceAdd();
            }
            else if (vAction == EnumSceneBar.tbarAddBefore)    { vResult = ndEvaluator.AddSerie(-1); }
            else if (vAction == EnumSceneBar.tbarAddAfter)     { vResult = ndEvaluator.AddSerie(1); }
            else if (vAction == EnumSceneBar.tbarOrderUpDowm)  { 
               // UpDowm passes parDesc = true, so it sorts descending; DowmUp passes false and
               // sorts ascending.
               vResult = TableSort(true);
            }
            else if (vAction == EnumSceneBar.tbarOrderDowmUp)  { 
               vResult = TableSort(false);
            }
            else if (vAction == EnumSceneBar.tbarTranspose) {
               // Transpose also flips the Transposed flag on the table being shown, not only on
               // the returned one; a null result leaves vResult false.
               AnalyzerTable vAnalyzer = ndAnalyzerTable.Transpose(sollalix_DataType.Double);

               if (vAnalyzer != null)
               {
                  vResult = ndEvaluator.SetDataGrid(vAnalyzer);
               }
            }
            else
            {
               vResult = ActionDataGrid(parCommand);
            }

         }
         catch (Exception ex)
         {
           ndScreen.ShowException(ex, Name, nameof(AnalyzerAction));
         }

         return vResult;
      }

      // **** internal methods

      private bool TableSort(bool parDesc)
      {
         bool vResult = false;
         int vColumn = -1;

         try
         {
            // Column -1 lets SortDataTable choose the key itself: the percent column if present,
            // else the field before the cumulative-percent column, else the last field.
            AnalyzerTable vAnalyzer = ndAnalyzerTable.SortDataTable(vColumn, parDesc);

            // The sorted copy replaces the grid through the evaluator; the source table keeps its
            // row order.
            vResult = ndEvaluator.SetDataGrid(vAnalyzer);
         }
         catch (Exception ex)
         {
            ndScreen.ShowException(ex, Name, nameof(TableSort));
         }

         return vResult;
      }

      public AnalyzerDiceGrid(AnalyzerTable parTable) : base(parTable)
      {
         // Registers AnalyzerAction as this grid's command handler, which is how the toolbar
         // commands above reach it.
         InitAction(this, AnalyzerAction);
      }

   }
}
