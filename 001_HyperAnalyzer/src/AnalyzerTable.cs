/*
 * Holds a table of analyzer results and derives new tables from it. Selecting by columns or rows,
 * sorting, transposing and duplicating each return a new AnalyzerTable tied to the same
 * SectorAnalyzer. AnalyzeCol and AnalyzeRow chain these steps and then call CubeColumns.
 * CubeColumns adds computed columns: a Total when several series are taken, a percent and a
 * cumulative-percent column, and Count and Avg aggregates when a sheet exists. It then
 * recalculates. Range, table type, transposition and form title are kept in ndKeyValue.
 * Constructors that call Init lock scene update, delete and insert and create the grid view.
 */
using System;
using System.Text;

using SOLLALIX.Platform_2D;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Platform_3D;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Cube_3D;

using HC4Lib_Data = SOLLALIX.Axis_Data;
using HC4Lib_Core = SOLLALIX.Axis_Core;

using HC4Lib_Model = SOLLALIX.Model_Core;
using HC4Lib_AppXml = SOLLALIX.Model_AppXml;
using HC4Lib_Flat = SOLLALIX.Axis_Flatland;
using HC4Lib_Form = SOLLALIX.Axis_Flatland.Form;
using HC4Lib_Cmd = SOLLALIX.Model_Command;
using HC4Lib_Const = SOLLALIX.Model_Const;

namespace HyperAnalyzer
{
   /// <summary>
   /// Used in Evaluator dialog box, this class simulate operations.
   /// </summary>
   public class AnalyzerTable : SOLLALIX.Axis_Data.LandDataTable
   {
      // **** static members

      private const string Name = "AnalyzerTable";

      // **** internal proprieties

      internal HyperAnalyzerScene ndScene
      {
         get { return scAnalyzer.ndScene; }
      }

      internal SectorAnalyzer scAnalyzer { get; set; }

      private HC4Lib_Core.LandScreen ndScreen
      {
         get { return scAnalyzer.ndScreen; }
      }

      /// <summary>
      /// A "vista em grade" do laboratorio.
      /// </summary>
      internal AnalyzerDiceGrid ndDiceGrid
      {
         // CreateOrGetDataGrid is also called from Init, so a table built through Init has its
         // grid before this property is first read.
         get { return CreateOrGetDataGrid<AnalyzerDiceGrid>(); }
      }

      /// <summary>
      /// Caixa de dialogo/Edit modal do estudio.
      /// </summary>
      internal AnalyzerEdit ndDiceEdit
      {
         get { return CreateOrGetEdit<AnalyzerEdit>(); }
      }

      private NodeSheet ndSheet
      {
         get { return scAnalyzer.ndSheet; }
      }

      private SOLLALIX.Platform_Core.PlatformKeyboard ndKeyboard
      {
         get { return ndScene.ndKeyboard; }
      }

      internal NodeFace ndFace { get; set; } = null;

      internal int atLastColIndex
      {
         // Index of the last entry in scColumn; AddPercent and SelectByCol use it to index
         // scField, so both sectors are expected to list columns in the same order. Example: 4
         // columns give 3.
         get { return scColumn.ndCount - 1; }
      }

      internal EnumRange atRange
      {
         // Stored under "CellRange" in ndKeyValue, so replacing ndKeyValue, as AnalyzeRow and
         // SortDataTable do, also changes this value.
         get { return ndKeyValue.ValueEnum<EnumRange>("CellRange"); }
         set { ndKeyValue["CellRange"] = value; }
      }

      internal EnumDataType atTableType
      {
         get { return ndKeyValue.ValueEnum<EnumDataType>("TableType"); }
         set { ndKeyValue["TableType"] = value; }
      }

      internal bool atTransposed
      {
         get { return ndKeyValue.ValueBool("Transposed"); }
         // Only Transpose and the private constructor set this flag.
         private set { ndKeyValue["Transposed"] = value; }
      }

      internal void ResultToolBar(string parToolBar)
      {
         ndKeyValue.SetValue("ToolBarResult", parToolBar);
      }

      internal bool EditFormTitle(HC4Lib_Cmd.DiceCommand parCommand)
      {
         bool vResult = false;

         try
         {
            // A single click does nothing and still reports success; editing needs a double click.
            if (parCommand.atClickCount < 2)
            {
               return true;
            }

            var vSpan = parCommand.GetElement<RawTextSpan>();
            // The title span is turned into a text box whose keys go to FormTitleKey, which
            // restores the span when editing ends.
            var vBox = vSpan.Transform<RawTextBox>();

            vBox.KeyDown(new HC4Lib_Cmd.ActionEvent(FormTitleKey));
            ndKeyboard.SetFocus(vBox);
            vResult = true;
         }
         catch (Exception ex)
         {
            ndScreen.ShowException(ex, Name, nameof(EditFormTitle));
         }

         return vResult;
      }

      private bool FormTitleKey(HC4Lib_Cmd.DiceCommand parCommand)
      {
         bool vResult = false;

         try
         {
            RawTextBox vBox = parCommand.GetElement<RawTextBox>();
            RawTextSpan vSpan = vBox.ndContext<RawTextSpan>();

            // Enter saves the text both on the span and under "FormTitle"; Escape ends editing
            // without saving. Any other key returns false and leaves the box open.
            switch (parCommand.atKey)
            {
               case HC4Lib_Const.sollalix_Key.Enter:
                  vSpan.atText = vBox.atValue;
                  ndKeyValue["FormTitle"] = vBox.atValue;
                  vResult = true;
                  break;
               case HC4Lib_Const.sollalix_Key.Escape:
                  vResult = true;
                  break;
            }

            if (vResult)
            {
               vSpan.atVisible = true;
               vBox.Disconnect();
            }
         }
         catch (Exception ex)
         {
            ndScreen.ShowException(ex, Name, nameof(FormTitleKey));
         }

         return vResult;
      }

      internal AnalyzerTable AnalyzeCol(int parCol, bool parTranspose, int parOrder = 0)
      {
         // A single column is a range of length 1.
         return AnalyzeCol(parCol, 1, parTranspose, parOrder);
      }

      internal AnalyzerTable AnalyzeCol(int parColIni, int parLength, bool parTranspose, int parOrder = 0)
      {
         AnalyzerTable vNode;

         try
         {
            // The selection keeps field 0 and the requested visible columns.
            vNode = SelectByCol(parColIni, parLength);

            // sorting column for ouput chart
            if (parOrder != 0)
            {
               // when column = -1 sorting found "Field Per" or "Field Pes"
               vNode = vNode.SortDataTable(-1, parOrder == -1);
            }

            // parOrder -1 sorted descending above and any other non-zero value ascending.
            // Transposing here flips the flag on the selection, not on this table.
            if (parTranspose)
            {
               vNode = vNode.Transpose(sollalix_DataType.Double);
            }

            if (vNode == null)
            {
               return vNode;
            }

            // The range handed to CubeColumns follows this table's orientation: columns of a
            // transposed table are rows of the sheet.
            EnumRange vRange = (atTransposed ? EnumRange.ByRow : EnumRange.ByCol);

            vNode.scAnalyzer = scAnalyzer;

            // A failure here discards the selection and returns null.
            if (!vNode.CubeColumns(this, parColIni, parLength, vRange))
            {
               return null;
            }

            if (vNode == null)
            {
               return vNode;
            }

            // to new evaluator
            vNode.atName = nameof(AnalyzeCol);
            // atRange is written after CubeColumns, so the new table is marked by column whatever
            // range was passed to it.
            vNode.atRange = EnumRange.ByCol;
         }
         catch (Exception ex)
         {
            vNode = null;
            ndScreen.ShowException(ex, Name, nameof(AnalyzeCol));
         }

         return vNode;
      }

      internal AnalyzerTable AnalyzeRow(int parRow, bool parTranspose)
      {
         // A single row is a range of length 1.
         return AnalyzeRow(parRow, 1, parTranspose);
      }

      internal AnalyzerTable AnalyzeRow(int parRowIni, int parLength, bool parTranspose)
      {
         AnalyzerTable vNode;

         try
         {
            vNode = SelectByRow(parRowIni, parLength);
            if (parTranspose)
            {
               vNode = vNode.Transpose(sollalix_DataType.Double);
            }

            if (vNode == null)
            {
               return vNode;
            }
            // Mirror of AnalyzeCol: a transposed table maps row selections to sheet columns.
            EnumRange vRange = (atTransposed ? EnumRange.ByCol : EnumRange.ByRow);

            vNode.scAnalyzer = scAnalyzer;
            // Unlike in AnalyzeCol, a false result here does not stop the method.
            vNode.CubeColumns(this, parRowIni, parLength, vRange);

            if (vNode == null)
            {
               return vNode;
            }

            // to new evaluator
            vNode.ndKeyValue = ndKeyValue.Duplicate();
            // ndKeyValue was just replaced by a copy of this table's settings, including
            // Transposed and FormTitle, so the name and range set here go onto that copy.
            vNode.atName = nameof(AnalyzeRow);
            vNode.atRange = EnumRange.ByRow;
         }
         catch (Exception ex)
         {
            vNode = null;
            ndScreen.ShowException(ex, Name, nameof(AnalyzeRow));
         }

         return vNode;
      }

      internal bool CubeColumns(AnalyzerTable parParent, int parColIni, int parLength, EnumRange parRange)
      {
         bool vResult = false;

         try
         {
            NodeField vField;
            SectorField vColumn = new SectorField();

            // A Total column is only built when several series are taken.
            if (parLength > 1 && !SumColumns())
            {
               return vResult;
            }

            // -1 picks the last column, which after SumColumns is Total. Example: with key, A, B
            // and Total, the percent is taken on Total.
            vField = AddPercent(-1);
            if (vField != null)
            {
               vColumn.Add(vField);
            }

            vField = AddPercentSum();
            if (vField != null)
            {
               vColumn.Add(vField);
            }

            // Both computed fields are registered with scColumn in one call; a failure stops
            // before aggregates and recalculation.
            if (!scColumn.Add(vColumn))
            {
               return vResult;
            }

            // Count and Avg columns need a sheet to aggregate from.
            if (ndSheet != null && ndSheet.IsSheet())
            {
               SheetColumns(parParent, parColIni, parLength, parRange);
            }

            // Runs last so the percent and aggregate columns all exist before their expressions
            // are evaluated.
            Calculate(true);

            vResult = true;
         }
         catch (Exception ex)
         {
            ndScreen.ShowException(ex, Name, nameof(CubeColumns));
         }

         return vResult;

      }

      private bool SheetColumns(AnalyzerTable parParent, int parStart, int parLength, EnumRange parRange)
      {
         bool vResult = false;

         string vKey = "";
         string vWhere = "";
         try{
            NodeSheet ndSheet = scAnalyzer.ndSheet;
            HC4Lib_Data.LandDataTable ndSheetTable = ndSheet.ndSheetTable;

            // For a row range, grouping uses the sheet's column key. Unless the start is the
            // parent's last row, the WHERE keeps only sheet rows whose row key equals one of this
            // table's field labels 1..parLength. Example with labels A and B: rowKey = A OR rowKey
            // = B, each label passed through ParseSql as a string.
            if (parRange == EnumRange.ByRow)
            {
               vKey = ndSheet.atColKey;

               if (!parParent.IsLastRow(parStart))
               {
                  vKey = ndSheet.atRowKey;

                  for (int i = 1; i <= parLength; i++)
                  {
                     if (vWhere.Length > 0)
                     {
                        vWhere += " OR ";
                     }
                     vWhere = vWhere + vKey + " = " +
                                       HC4Lib_Model.GearBase.ParseSql(sollalix_DataType.String, scField[i].atLabel);
                  }

                  // vKey was borrowed to build the WHERE and is reset, so grouping still uses the
                  // column key.
                  vKey = ndSheet.atColKey;
               }
            }
            else if (parRange == EnumRange.ByCol)
            {
               // A column range is the mirror image: grouping by row key, filtering on the column
               // key.
               vKey = ndSheet.atRowKey;

               if (!parParent.IsLastColumn(parStart))
               {
                  vKey = ndSheet.atColKey;

                  for (int i = 1; i <= parLength; i++)
                  {
                     if (vWhere.Length > 0)
                     {
                        vWhere += " OR ";
                     }
                     vWhere = vWhere + vKey + " = " + 
                                       HC4Lib_Model.GearBase.ParseSql(sollalix_DataType.String, scField[i].atLabel);
                  }

                  vKey = ndSheet.atRowKey;
               }
            }

            // An empty WHERE, from the last row or column, takes the whole sheet.
            AnalyzerTable vParentSheet = ndSheet.GetPlainSheet(vWhere);

            // Quantity series
            HC4Lib_AppXml.NodeField vCount =
               scField.Add(ConstScene.CountCol, ndHyperApp.GetString(EnumStringTable.colLabelCnt), sollalix_DataType.Double);
            // Count groups by vKey and counts vKey; a failure returns false before the average is
            // added.
            if (!scColumn.AddAggregate("Count", vCount, vParentSheet, vKey, vKey))
            {
               return vResult;
            }

            // Average of the values
            HC4Lib_AppXml.NodeField vAvg =
               scField.Add(ConstScene.MediaCol, ndHyperApp.GetString(EnumStringTable.colLabelAvg), sollalix_DataType.Double);
            vAvg.atFormat = "N";
            // Avg groups by vKey and averages the sheet's aggregate key; its outcome is the
            // method's result.
            vResult = scColumn.AddAggregate("Avg", vAvg, vParentSheet, vKey, ndSheet.atAggKey);
         }
         catch(Exception ex)
         {
            ndScreen.ShowException(ex, Name, nameof(SheetColumns));
         }
         return vResult;
      }

      internal HC4Lib_AppXml.NodeField AddPercent(int parColumn)
      {
         string vField;
         HC4Lib_AppXml.NodeField vRow;

         try
         {
            if (parColumn == -1)
            {
               // -1 stands for the last column of scColumn.
               parColumn = atLastColIndex;
            }

            vField = scField[parColumn].atName;

            vRow = new HC4Lib_AppXml.NodeField(ConstScene.PercentCol);
            vRow.atLabel = "%";
            vRow.atDataType = sollalix_DataType.Double;
            vRow.atFormat = "P";
            // Each row divides the chosen field by that field's value from AbsoluteRow(-1, ...);
            // the expression range "0:-2" is the same one AddPercentSum uses.
            vRow.atExpression = $"={vField} / AbsoluteRow(-1, {vField})";
            vRow.atExpRange = "0:-2";
            scField.Add(vRow);
         }
         catch(Exception ex)
         {
            // On failure the caller gets null and does not register the column.
            vRow = null;
            ndScreen.ShowException(ex, Name, nameof(AddPercent));
         }
         return vRow;
      }

      internal HC4Lib_AppXml.NodeField AddPercentSum()
      {
         HC4Lib_AppXml.NodeField vRow = null;

         try
         {
            vRow = new HC4Lib_AppXml.NodeField(ConstScene.PercentSumCol);
            vRow.atLabel = ndHyperApp.GetString(EnumStringTable.colLabelSum);
            vRow.atDataType = sollalix_DataType.Double;
            vRow.atFormat = "P";
            // The cumulative column adds one field of the current row to another field of the
            // previous row (RelativeRow(-1, ...)), so its values depend on row order;
            // SortDataTable recalculates it after sorting.
            vRow.atExpression = "=hpa_cc_per_0001 + RelativeRow(-1, hpa_cc_pes_0001)";
            vRow.atExpRange = "0:-2";
            scField.Add(vRow);
         }
         catch(Exception ex)
         {
            ndScreen.ShowException(ex, Name, nameof(AddPercentSum));
         }
         return vRow;
      }

      internal bool SumColumns()
      {
         bool vResult = false;
         int vCounter = -1;
         int vCol = -1;

         try
         {
            HC4Lib_AppXml.NodeField vColNode =
               scField.Add(ConstScene.TotalCol, "Total", sollalix_DataType.Double);
            vColNode.atFormat = "N";
            scColumn.Add(vColNode);

            HC4Lib_Data.RawRow[] vRow = ndViewer.ArrayNode();
            HC4Lib_AppXml.NodeField[] vColArray = scField.ArrayNumeric();

            foreach (HC4Lib_Data.RawRow vRowItem in vRow)
            {
               double vSum = 0;

               // Fields are walked in array order: values accumulate until the Total field is
               // reached and the running sum is written there. Example: A = 2, B = 3, then Total
               // gives Total = 5; numeric fields after Total are not included.
               foreach (HC4Lib_AppXml.NodeField vColNodeItem in vColArray)
               {
                  if (vColNodeItem.atName == ConstScene.TotalCol)
                  {
                     vRowItem[vColNodeItem.atName] = vSum;
                  }
                  else
                  {
                     vSum = vSum + vRowItem.ValueDbl(vColNodeItem.atName);
                  }
               }
            }

            vResult = true;
         }
         catch(Exception ex)
         {
            ndScreen.ShowException(ex, Name, nameof(SumColumns), "Counter: " + vCounter.ToString() + " cCol: " + vCol.ToString());
         }
         return vResult;
      }

      internal int Divide()
      {
         // Stays 1 when the bottom toolbar has no "txtDivide" box.
         int vResult = 1;

         try
         {
            var vBox = ndDiceGrid.ndTBarBottom.FindByName<RawTextBox>("txtDivide");

            if (vBox != null)
            {
               vResult = vBox.ValueInt();

               // Zero goes to CreateException with the zero-faces message; vResult already holds
               // 0, so 0 is returned either way.
               if (vResult == 0)
               {
                  ndHyperApp.CreateException(EnumStringTable.ThrowZeroFaces);
               }
            }
         }
         catch (Exception ex)
         {
            ndScreen.ShowException(ex, Name, nameof(Divide));
         }

         return vResult;
      }

      private bool IsLastRow(int parRowId)
      {
         // -1 is treated as the last row.
         return (parRowId == -1 || parRowId == scRow.atLastRowIndex);
      }

      private bool IsLastColumn(int parColumnId)
      {
         // Only visible fields are counted, so hidden columns do not shift which index is last.
         return (parColumnId == -1 || parColumnId == scField.ArrayKey(sollalix_Visible.Visible).Length - 1);
      }

      internal EnumRange InverseRange()
      {
         return GearScene.InverseRange(ndHyperApp, atRange);
      }

      internal bool AddColor()
      {
         bool vResult = false;

         int vCounter = -1;

         try
         {
            // The color column is added once; a later call returns true without repainting rows.
            if (scField.ExistNode(ConstScene.ColorCol))
            {
               return true;
            }

            HC4Lib_AppXml.NodeField vColumn =
               scField.Add(ConstScene.ColorCol, ndHyperApp.GetString(EnumStringTable.Color), sollalix_DataType.String);

            vColumn.atInputType = sollalix_Input.ComboColor;
            {
               scColumn.Add(vColumn);
            }

            // ArrayNode(0, -2) gives the rows that receive colors; each row is saved right after
            // its color is set.
            HC4Lib_Data.RawRow[] vRow = scRow.ArrayNode(0, -2);

            GearChartConfig vConfig = new GearChartConfig(ndScene);

            foreach (HC4Lib_Data.RawRow vRowItem in vRow)
            {
               // Colors are assigned in theme order: the first row gets index 0, the second index
               // 1, and so on.
               vRowItem[ConstScene.ColorCol] = vConfig.PieColorTheme()[++vCounter];
               vRowItem.SaveRow();
            }

            vResult = true;

         }
         catch(Exception ex)
         {
            ndScreen.ShowException(ex, Name, nameof(AddColor));
         }

         return vResult;
      }

      internal AnalyzerTable SelectByCol(int parColIni)
      {
         return SelectByCol(parColIni, 1);
      }

      internal AnalyzerTable SelectByCol(int parColIni, int parLength)
      {
         int vShiftCount = 0;

         int vCounter;
         string[] vColumn;
         HC4Lib_Data.RawTable vDataTable;
         AnalyzerTable vSeries;

         try
         {
            // O -1 eh igual ao length
            if (parColIni == -1)
            {
               // -1 for the start means the last column; -1 for the length means atLastColIndex
               // columns.
               parColIni = atLastColIndex;
            }

            if (parLength == -1)
            {
               parLength = atLastColIndex;
            }

            // Control
            vColumn = new string[parLength + 1];
            // Slot 0 always holds field 0 and the requested columns fill slots from 1. Hidden
            // columns are skipped, so trailing slots stay null. Example: start 2, length 2, column
            // 3 hidden gives field 0, field 2, null.
            vColumn[0] = scField[0].atName;

            for (vCounter = 0; vCounter < parLength; vCounter++)
            {
               NodeField vColNode = scField[parColIni + vCounter];
               if (vColNode.IsFieldVisible(sollalix_Visible.Visible))
               {
                  vColumn[++vShiftCount] = vColNode.atName;
               }
            }

            // InitTable
            vDataTable = ndViewer.ParseTable(vColumn, "", "");
            // The new table shares this table's SectorAnalyzer and goes through Init.
            vSeries = new AnalyzerTable(scAnalyzer, vDataTable);
         }
         catch (Exception ex)
         {
            vSeries = null;
            ndScreen.ShowException(ex, Name, nameof(SelectByCol));
         }

         return vSeries;
      }

      internal AnalyzerTable SelectByRow(int parRow)
      {
         return SelectByRow(parRow, 1);
      }

      internal AnalyzerTable SelectByRow(int parRowIni, int parLength)
      {
         HC4Lib_Data.RawTable vDataTable;
         AnalyzerTable vSeries;

         try
         {
            // Builds a table with only the visible columns and the filter "false", then appends
            // the requested rows from scRow explicitly.
            vDataTable = ndViewer.ParseTable(scField.ArrayKey(sollalix_Visible.Visible), "false", "");

            HC4Lib_Data.RawRow[] vSelectRow = scRow.ArrayNode(parRowIni, parLength);
            vDataTable.scRow.AddArray(vSelectRow);
            vSeries = new AnalyzerTable(scAnalyzer, vDataTable);
         }
         catch(Exception ex)
         {
            vSeries = null;
            ndScreen.ShowException(ex, Name, nameof(SelectByRow));
         }

         return vSeries;
      }

      internal AnalyzerTable SortDataTable(int parColumn, bool parDesc)
      {
         string vColumn;
         AnalyzerTable vSortTable;

         try
         {
            vSortTable = Duplicate();
            // The last row is removed before sorting and its values are appended again afterwards,
            // so it stays at the bottom whatever the order.
            vSortTable.scRow.Delete(scRow.atLastRowIndex);

            // when column = -1 sorting found "Field Per" or "Field Pes"
            if ( parColumn == -1 )
            {
               if ( vSortTable.scField.ExistKey(ConstScene.PercentCol) )
               {
                  vColumn = vSortTable.scField[ConstScene.PercentCol].atName;
               }
               else if ( vSortTable.scField.ExistKey(ConstScene.PercentSumCol) )
               {
                  // Takes the field whose index is one below the cumulative-percent column's
                  // order, the column just before it.
                  vColumn = vSortTable.scField[vSortTable.scField[ConstScene.PercentSumCol].atOrder-1].atName;
               }
               else
               {
                  vColumn = vSortTable.scField[vSortTable.scField.ndCount-1].atName;
               }
            }
            else
            {
               vColumn = vSortTable.scField[parColumn].atName;
            }

            // Re-reads all columns of the copy ordered by the chosen field, ASC or DESC.
            vSortTable.Init(
               vSortTable.ndViewer.ParseTable("*", "", vColumn + ( parDesc ? " DESC" : " ASC" ))  
            );

            vSortTable.scRow.Add(ndLastRow.ArrayValue());
            // The sorted copy takes this table's settings object.
            vSortTable.ndKeyValue = ndKeyValue;

            if ( vSortTable.scField.ExistKey(ConstScene.PercentSumCol) )
            {
               // The cumulative column reads the previous row, so it is recomputed in the new
               // order.
               vSortTable.Calculate(true);
            }
         }
         catch(Exception ex)
         {
            vSortTable = null;
            ndScreen.ShowException(ex, Name, nameof(SortDataTable));
         }
         return vSortTable;
      }

      internal AnalyzerTable Transpose(sollalix_DataType parDataType)
      {
         return Transpose(parDataType, true);
      }

      internal AnalyzerTable Transpose(sollalix_DataType parDataType, bool parMarkTranspose)
      {
         if (parMarkTranspose)
         {
            // The flag on this table is flipped and then passed to the new table, so both end with
            // the same value. Example: an untransposed table returns a transposed result and is
            // itself marked transposed; calling it again on the same table flips it back.
            atTransposed = !atTransposed;
         }

         // This constructor skips Init; scAnalyzer is set by the initializer instead.
         return new AnalyzerTable(scAnalyzer, base.Transpose(parDataType), atTransposed) {scAnalyzer = scAnalyzer};
      }

      private void Init(SectorAnalyzer parAnalyzer)
      {
         // Update, delete and insert are all Locked on the scene.
         atSceneUPD = atSceneDEL = atSceneINS = sollalix_LockScene.Locked;

         scAnalyzer = parAnalyzer;

         // Creating the grid here means any table built through Init has its grid view ready.
         CreateOrGetDataGrid<AnalyzerDiceGrid>();
      }

      internal AnalyzerTable Duplicate()
      {
         AnalyzerTable vResult;

         try
         {
            HC4Lib_Data.LandDataTable vDuplicate = base.Duplicate();
            // The copy keeps this table's SectorAnalyzer and range; atRange is written into the
            // copy's own ndKeyValue.
            vResult = new AnalyzerTable(scAnalyzer, vDuplicate) {scAnalyzer = scAnalyzer, atRange = atRange};
         }
         catch (Exception ex)
         {
            vResult = null;
            ndScreen.ShowException(ex, Name, nameof(Duplicate));
         }

         return vResult;
      }

      internal AnalyzerTable(SOLLALIX.Axis_Data.LandDataTable parTable)
         : base(parTable.Duplicate(), parTable.ndHyperApp)
      {
         Init(scAnalyzer);
         
         // Every column after the first is shown as Double with format "N", whatever its source
         // type.
         SectorField vSchemaView = scField.Duplicate();
         // ArrayNode(1, -1) starts at index 1, so the first column keeps its type; numeric fields
         // keep their own type and format, and only the others are changed.
         foreach(var vField in vSchemaView.ArrayNode(1, -1))
         {
            if(!vField.IsNumeric())
            {
               vField.atDataType = sollalix_DataType.Double;
               vField.atFormat = "N";
            }
         }

         // The altered copy is applied through scColumn.AlterSector.
         scColumn.AlterSector(vSchemaView);
      }
      
      internal AnalyzerTable(
         SectorAnalyzer parScAnalizer, SOLLALIX.Axis_Data.RawTable parRawTable, SectorField parScField
      ) : base(parRawTable, parScField, parScAnalizer.ndHyperApp)
      {
         Init(parScAnalizer);
      }

      internal AnalyzerTable(SectorAnalyzer parScAnalyzer, SOLLALIX.Axis_Data.RawTable parRawTable) 
                        : base(parRawTable, parScAnalyzer.ndHyperApp)
      {
         Init(parScAnalyzer);
      }
      
      private AnalyzerTable
         (SectorAnalyzer parScAnalyzer, SOLLALIX.Axis_Data.RawTable parRawTable, bool parTranspose)
         : base(parRawTable, parScAnalyzer.ndHyperApp)
      {
         atTransposed = parTranspose;
      }

      public override void Close()
      {
         // The analyzer link is dropped before the base close runs.
         scAnalyzer = null;

         base.Close();
      }
   }
}
