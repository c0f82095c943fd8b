/*
 * Drives the analyzer scene's grid views in response to clicks, toolbar commands and start-up
 * parameters. ShowInfo(EnumRange, string) resets the selection state, stores the source table and
 * range, and shows an analysis of the current row or column. AddSerie then widens that selection
 * one step at a time through the shared atSerieBefore, atSerieAfter, atRange and ndAnalyzerTable
 * fields, so it relies on ShowInfo having run first. Tables shown as grids pass through
 * WpfElement, which wires the grid title and places the grid on the desktop. ChartAdd and FaceAdd
 * read a split parameter string and build new faces through DiceFaceAdd, and most methods report
 * caught exceptions through ndScreen.
 */
using System;

using SOLLALIX;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Axis_Data;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;
using SOLLALIX.View_Action;

namespace HyperAnalyzer
{
  internal class AnalyzerEvaluator : InteractEvaluator
  {
    /// <summary>
    /// Passed to ShowException as the source label of every reported error.
    /// </summary>
    const string Name = nameof(AnalyzerEvaluator);

    /// <summary>
    /// -1 marks a bound not chosen yet; AddSerie fills an unset bound from the current desktop
    /// column or row.
    /// </summary>
    int atSerieBefore = -1;
    int atSerieAfter = -1;
    /// <summary>
    /// While this is None, AddSerie returns true without doing anything.
    /// </summary>
    EnumRange atRange = EnumRange.None;

    /// <summary>
    /// Source table of the current selection, set by ShowInfo(EnumRange, string) and cleared by
    /// ResetContextVariables.
    /// </summary>
    AnalyzerTable ndAnalyzerTable { get; set; }
    /// <summary>
    /// Hides the base member and converts it with as, so it is null when the base scene is not a
    /// HyperAnalyzerScene.
    /// </summary>
    HyperAnalyzerScene ndHyperScene => base.ndHyperScene as HyperAnalyzerScene;
    internal SceneRackFace ndAnalyzerFace { get; private set; }

    SectorAnalyzer scAnalyzer => ndHyperScene.scAnalyzer;

    internal AnalyzerEvaluator( HyperAnalyzerScene parHyperScene ) : base( parHyperScene ) 
    {
      ndAnalyzerFace = new SceneRackFace( ndHyperScene );
    }

    public override void Close()
    {
      // The face is closed before references are dropped and the base class closes last; on a
      // repeated call the null-conditional skips the face.
      ndAnalyzerFace?.Close();
      ndAnalyzerFace = null;
      ndAnalyzerTable = null;
      base.Close();
    }

    /// <summary>
    /// Moves one bound of the analyzed range by one step: parBeforeAfter -1 moves the start bound,
    /// any other value moves the end bound, and the value itself is the step. Example by column,
    /// current column 3, no bounds set: a call with -1 gives before 2, after falls back to 3, and
    /// AnalyzeCol(2, 2, false) covers two columns. Returns true with no change when no face is
    /// current, the face is a serie chart, or no range is active.
    /// </summary>
    internal bool AddSerie( int parBeforeAfter )
    {
      bool atResult = false;

      try
      {
        if (axViewPort.ndCurrentFace == null)
        {
          return true;
        }

        if (GearScene.IsSerieChart( axViewPort.ndCurrentFace ))
        {
          return true;
        }

        // The current table's ToolBarResult is read first so the new result table can reuse it;
        // the switch then replaces atTable.
        AnalyzerTable atTable = scAnalyzer.CurrentTable();
        string atTableResult = atTable.ndKeyValue.ValueStr( "ToolBarResult" );
        int atMax;

        switch (atRange)
        {
          case EnumRange.ByCol:
            // The upper bound is one below the last column index and the lower bound passed to
            // CalcSerie is 1, so column 0 never joins a column range.
            atMax = ndAnalyzerTable.atLastColIndex - 1;
            if (parBeforeAfter == -1)
            {
              atSerieBefore = CalcSerie( atSerieBefore, axDesktop.atCurrentCol, parBeforeAfter, atMax, 1 );
            }
            else
            {
              atSerieAfter = CalcSerie( atSerieAfter, axDesktop.atCurrentCol, parBeforeAfter, atMax, 1 );
            }
            // A bound not moved yet is pinned to the current column, so the first step always
            // keeps the current column inside the range.
            if (atSerieAfter == -1)
            {
              atSerieAfter = axDesktop.atCurrentCol;
            }
            if (atSerieBefore == -1)
            {
              atSerieBefore = axDesktop.atCurrentCol;
            }
            atTable = ndAnalyzerTable.AnalyzeCol( atSerieBefore, atSerieAfter - atSerieBefore + 1, false );
            break;
          case EnumRange.ByRow:
            // Rows use the desktop row minus one and a lower bound of 0, the same one-row offset
            // ShowInfo uses when it calls AnalyzeRow.
            atMax = ndAnalyzerTable.scRow.atLastRowIndex - 1;
            if (parBeforeAfter == -1)
            {
              atSerieBefore = CalcSerie( atSerieBefore, axDesktop.atCurrentRow - 1, parBeforeAfter, atMax, 0 );
            }
            else
            {
              atSerieAfter = CalcSerie( atSerieAfter, axDesktop.atCurrentRow - 1, parBeforeAfter, atMax, 0 );
            }
            if (atSerieAfter == -1)
            {
              atSerieAfter = axDesktop.atCurrentRow - 1;
            }
            if (atSerieBefore == -1)
            {
              atSerieBefore = axDesktop.atCurrentRow - 1;
            }
            atTable = ndAnalyzerTable.AnalyzeRow( atSerieBefore, atSerieAfter - atSerieBefore + 1, true );
            break;
          case EnumRange.None:
            return true;
        }

        // When AnalyzeCol or AnalyzeRow returns null nothing is shown and the result stays false.
        if (atTable != null)
        {
          atTable.ResultToolBar( atTableResult );
          atResult = SetDataGrid( atTable );
        }
      }
      catch (Exception ex)
      {
        ndScreen.ShowException( ex, Name );
      }

      return atResult;
    }

    /// <summary>
    /// Moves a bound by parInc and clamps it to parBase..parColumnMax; an unset bound (-1) starts
    /// from parCurrent. Example: serie -1, current 0, inc -1, base 1, max 5 gives -1, clamped up to
    /// 1. The maximum is checked last, so if parColumnMax is below parBase the maximum wins.
    /// </summary>
    int CalcSerie( int parSerie, int parCurrent, int parInc, int parColumnMax, int parBase )
    {
      try
      {
        if (parSerie == -1)
        {
          parSerie = parCurrent;
        }

        parSerie += parInc;

        if (parSerie < parBase)
        {
          parSerie = parBase;
        }

        if (parSerie > parColumnMax)
        {
          parSerie = parColumnMax;
        }
      }
      catch (Exception ex)
      {
        ndScreen.ShowException( ex, Name );
      }
      return parSerie;
    }

    /// <summary>
    /// Loads the face's table from project data by its table id, binds the result of Duplicate to
    /// the face, and picks the chart or plain bottom toolbar before showing the grid.
    /// </summary>
    internal bool FaceEdit( DiceFace parFace )
    {
      bool atResult = false;

      try
      {
        string atResultParam;

        AnalyzerTable atTable = axProject.rcData.ValueAs<AnalyzerTable>( parFace.atTableId );
        atTable = atTable.Duplicate();
        atTable.ndFace = parFace;

        if (GearScene.IsFaceChart( parFace ))
        {
          atResultParam = ConstScene.tBarFaceChartBottom;
        }
        else
        {
          atResultParam = ConstScene.tBarFaceBottom;
        }
        atTable.ResultToolBar( atResultParam );
        atResult = WpfElement( atTable );
      }
      catch (Exception ex)
      {
        ndScreen.ShowException( ex, Name );
      }
      return atResult;
    }

    /// <summary>
    /// Shows again the grid of the table held by the edit form; a form that is not an AnalyzerEdit
    /// leaves atEdit null and the exception is reported.
    /// </summary>
    internal bool FormEditBack( FlatForm parForm )
    {
      bool atResult = false;

      try
      {
        AnalyzerEdit atEdit = parForm as AnalyzerEdit;
        atResult = WpfElement( atEdit.ndRawTable as AnalyzerTable );
      }
      catch (Exception ex)
      {
        ndScreen.ShowException( ex, Name );
      }
      return atResult;
    }

    /// <summary>
    /// Clears the selection state AddSerie depends on; it always returns true.
    /// </summary>
    internal bool ResetContextVariables()
    {
      atSerieBefore = -1;
      atSerieAfter = -1;
      atRange = EnumRange.None;
      ndAnalyzerTable = null;
      return true;
    }

    /// <summary>
    /// Returns true without action when the viewport has no current model; otherwise analyzes the
    /// current face's table.
    /// </summary>
    internal bool ShowInfoByRowCol( EnumRange parRange )
    {
      bool atResult = false;

      try
      {
        if (axViewPort.atCurrentModel == false)
        {
          return true;
        }

        atResult = ShowInfo( parRange, axViewPort.ndCurrentFace.atTableId );
      }
      catch (Exception ex)
      {
        ndScreen.ShowException( ex, Name );
      }
      return atResult;
    }

    /// <summary>
    /// ByCol and ByRow analyze the selected column or row and show it with the chart-bottom
    /// toolbar. None maps the selected cell onto the cube table named by atTabCube and calls this
    /// method again for that table with a new range.
    /// </summary>
    internal bool ShowInfo( EnumRange parRange, string parTable )
    {
      bool atResult = false;
      AnalyzerTable atTable = null;

      try
      {
        // The reset comes before the selection check, so an empty selection still clears any
        // earlier range.
        ResetContextVariables();
        if (axDesktop.atCurrentRow == -1 || axDesktop.atCurrentCol == -1)
        {
          return true;
        }

        ndAnalyzerTable = scAnalyzer[parTable];
        atRange = parRange;
        switch (atRange)
        {
          case EnumRange.None:
            string atResultTab = scAnalyzer.atTabCube; ;
            atTable = scAnalyzer[atResultTab];

            // The range used on the cube is the inverse of the current table's range.
            atRange = ndAnalyzerTable.InverseRange();
            bool atTransposed = ndAnalyzerTable.atTransposed;
            switch (atRange)
            {
              case EnumRange.ByRow:
                // The selected cell's text is looked up in the cube: a transposed cube finds it
                // among field labels, otherwise the data sheet is searched in the current column.
                string atContent = ndAnalyzerTable.ndViewer[axDesktop.atCurrentRow].ValueStr( axDesktop.atCurrentCol );
                if (atTransposed)
                {
                  axDesktop.atCurrentCol = atTable.scField.LabelIndex( atContent );
                }
                else
                {
                  axDesktop.atCurrentRow = atTable.CreateOrGetDataSheet().SearchRow( atContent, axDesktop.atCurrentCol );
                  if (axDesktop.atCurrentRow > -1)
                  {
                    // A found data-sheet row is raised by one so the recursive ByRow call, which
                    // subtracts one, lands on it; -1 for not found is left as is.
                    axDesktop.atCurrentRow++;
                  }
                }
                break;
              case EnumRange.ByCol:
                // The selected column's field label is looked up; for a transposed cube the row is
                // searched in column 0 and the column set to 0.
                atContent = ndAnalyzerTable.scField[axDesktop.atCurrentCol].atLabel;
                if (atTransposed)
                {
                  axDesktop.atCurrentCol = 0;
                  axDesktop.atCurrentRow = atTable.CreateOrGetDataSheet().SearchRow( atContent, 0 );
                  if (axDesktop.atCurrentRow > -1)
                  {
                    axDesktop.atCurrentRow++;
                  }
                }
                else
                {
                  axDesktop.atCurrentCol = atTable.scField.LabelIndex( atContent );
                }
                break;
            }
            // For a transposed cube the recursive call gets None and takes this mapping branch
            // again for the cube table.
            if (atTransposed)
            {
              atRange = EnumRange.None;
            }

            atResult = ShowInfo( atRange, atResultTab );
            return atResult;

          case EnumRange.ByCol:
            // Column 0 is raised to 1, the same lower bound AddSerie uses for columns.
            if (axDesktop.atCurrentCol == 0)
            {
              axDesktop.atCurrentCol++;
            }
            atTable = ndAnalyzerTable.AnalyzeCol( axDesktop.atCurrentCol, false );
            atTable.ResultToolBar( ConstScene.tBarFaceChartBottom );
            break;
          case EnumRange.ByRow:
            // Desktop row 0 becomes 1, so AnalyzeRow receives at least row 0 after the minus-one
            // offset.
            if (axDesktop.atCurrentRow == 0)
            {
              axDesktop.atCurrentRow += 1;
            }
            atTable = ndAnalyzerTable.AnalyzeRow( axDesktop.atCurrentRow - 1, true );
            atTable.ResultToolBar( ConstScene.tBarFaceChartBottom );
            break;
        }
        atResult = WpfElement( atTable );
      }
      catch (Exception ex)
      {
        ndScreen.ShowException( ex, Name );
      }

      return atResult;
    }

    /// <summary>
    /// Handles a click at parPoint on a face: face-kind charts return true with no action, other
    /// charts open the clicked serie as a grid, and plain tables show the clicked cell with its
    /// headers.
    /// </summary>
    internal bool ShowInfo( DiceFace parFace, RawPoint parPoint )
    {
      bool atResult = false;
      string atInfo = "";
      EnumFaceType atType;

      RawPoint atCoord;
      AnalyzerTable atTable = null;

      try
      {
        atType = GearScene.GetFaceType( parFace );
        if (GearScene.IsFaceChart( atType ))
        {
          atResult = true;
        }
        else
        {

          if (GearScene.IsChart( atType ))
          {
            AnalyzerTable atAnalyzer = scAnalyzer[parFace.atTableId];
            // A column-range chart selects by row, drops its colour column and is transposed to
            // Double; a row-range chart selects by column. The desktop selection is set to match
            // the serie shown.
            switch (atAnalyzer.atRange)
            {
              case EnumRange.ByCol:
                atTable = atAnalyzer.SelectByRow( parFace.atColumnInit );
                if (atTable != null)
                {
                  if (atTable.scField.ExistKey( ConstScene.ColorCol ))
                  {
                    atTable.ColumnRemove( ConstScene.ColorCol );
                  }
                  atTable = atTable.Transpose( sollalix_DataType.Double );
                  axDesktop.atCurrentCol = 0;
                  axDesktop.atCurrentRow = parFace.atColumnInit;
                }
                break;
              case EnumRange.ByRow:
                atTable = atAnalyzer.SelectByCol( parFace.atColumnInit );
                if (atTable != null)
                {
                  axDesktop.atCurrentCol = parFace.atColumnInit;
                  axDesktop.atCurrentRow = 0;
                }
                break;
            }
            // The selection is wrapped in a new AnalyzerTable with the same analyzer and fields
            // before it is shown.
            atTable = new AnalyzerTable( atTable.scAnalyzer, atTable, atTable.scField );
            atResult = WpfElement( atTable );
          }
          else
          {
            AnalyzerTable atAnalyzer = scAnalyzer[parFace.atTableId];
            FlatDataSheet atDataSheet = atAnalyzer.CreateOrGetDataSheet();

            atCoord = atDataSheet.GetRowColByClick( parFace, parPoint );
            // X of the returned point is used as the row and Y as the column.
            axDesktop.atCurrentRow = (int)atCoord.X;
            axDesktop.atCurrentCol = (int)atCoord.Y;
            if (axDesktop.atCurrentRow + axDesktop.atCurrentCol == 0)
            {
              axDesktop.ShowInfo( atInfo );
              return true;
            }
            // Example: row 2, column 3 shows cell(2,0), then cell(0,3), each followed by a colon
            // and space, then cell(2,3); row 0 or column 0 leaves out the matching header.
            if (axDesktop.atCurrentCol > 0)
            {
              atInfo = atDataSheet.CellValue( axDesktop.atCurrentRow, 0 ) + ": ";
            }
            if (axDesktop.atCurrentRow > 0)
            {
              atInfo = atInfo + atDataSheet.CellValue( 0, axDesktop.atCurrentCol ) + ": ";
            }
            atInfo += atDataSheet.CellValue( axDesktop.atCurrentRow, axDesktop.atCurrentCol );
            atResult = axDesktop.ShowInfo( atInfo );
          }
        }
      }
      catch (Exception ex)
      {
        ndScreen.ShowException( ex, Name );
      }
      return atResult;
    }

    /// <summary>
    /// The menu is placed on the desktop only when its flat element is built.
    /// </summary>
    internal bool BurgerMenu()
    {
      bool atResult = false;

      try
      {
        AnalyzerSceneMenu atMenu = new AnalyzerSceneMenu( ndHyperScene );
        if (atMenu.FlatElement())
        {
          atResult = axDesktop.SetFlat( atMenu, true );
        }
      }
      catch (Exception ex)
      {
        ndScreen.ShowException( ex, Name );
      }
      return atResult;
    }

    /// <summary>
    /// A table with no ToolBarResult value takes the current table's value, so the grid keeps the
    /// same result toolbar.
    /// </summary>
    internal bool SetDataGrid( AnalyzerTable parAnalyzerTable )
    {
      bool atResult = false;

      try
      {
        if (parAnalyzerTable.ndKeyValue.ValueLength( "ToolBarResult" ) == 0)
        {
          string atResultCube = scAnalyzer.CurrentTable().ndKeyValue.ValueStr( "ToolBarResult" );
          parAnalyzerTable.ResultToolBar( atResultCube );
        }
        atResult = WpfElement( parAnalyzerTable );
      }
      catch (Exception ex)
      {
        ndScreen.ShowException( ex, Name );
      }
      return atResult;
    }
    private bool WpfElement( AnalyzerTable parAnalyzerTable )
    {
      bool atResult = false;

      try
      {
        DiceDataGrid atGrid = parAnalyzerTable.ndDiceGrid;
        // The grid is only placed on the desktop when its result view can be built; otherwise the
        // result is false.
        if (atGrid.ActionButton( hcFormButton.hcFindFilter ) == false)
        {
          return atResult;
        }

        AnalyzerEdit atEdit = parAnalyzerTable.ndDiceEdit;
        // A click on the grid's form title runs the table's EditFormTitle.
        atGrid.ndFormTitle.MouseClick( new ActionEvent( parAnalyzerTable.EditFormTitle ) );
        atResult = axDesktop.SetFlat( atGrid );
      }
      catch (Exception ex)
      {
        ndScreen.ShowException( ex, Name );
      }
      return atResult;
    }

    /// <summary>
    /// Split parameters are 0 face type, 1 source, 2 range, 3 row or column index, 4 order. Only
    /// (BaseCube) assigns a source table, the result of Duplicate on the cube root. Order compares
    /// with orderdesc ignoring case, anything else is ascending, and it is passed on only for
    /// column ranges.
    /// </summary>
    internal bool ChartAdd( NodeStartUp parStartUp )
    {
      bool atResult = false;
      int atColIndex;
      int atOrder;
      EnumRange atRange;
      AnalyzerTable atTable = null;
      EnumFaceType atType;

      DiceFaceAdd atFaceAdd;

      try
      {
        RawIndex atCommand = parStartUp.SplitParamString();

        atType = atCommand.ValueEnum<EnumFaceType>( 0 );
        if (atCommand.ValueStr( 1 ) == "(BaseCube)")
        {
          atTable = scAnalyzer.GetCubeRoot().Duplicate();
        }

        atRange = atCommand.ValueEnum<EnumRange>( 2 );
        atColIndex = atCommand.ValueInt( 3 );
        atOrder = atCommand.ValueStr( 4 ).Equals( "orderdesc", StringComparison.CurrentCultureIgnoreCase ) ? ConstScene.OrderDesc : ConstScene.OrderAsc;
        if (atRange == EnumRange.ByCol)
        {
          atTable = atTable.AnalyzeCol( atColIndex, false, atOrder );
        } else
        {
          atTable = atTable.AnalyzeRow( atColIndex, true );
        }

        if (atTable == null)
        {
          return atResult;
        }

        atFaceAdd = new DiceFaceAdd( ndHyperScene );

        // FaceBar and ChartBar are transposed to Double first, FaceBar2 uses the analysis as is,
        // pie types go to AddFaceChartPie, and other types leave the result false.
        switch (atType)
        {
          case EnumFaceType.FaceBar:
          case EnumFaceType.ChartBar:
            atTable = atTable.Transpose( sollalix_DataType.Double, false );
            atResult = atFaceAdd.AddFaceChartBar( atTable, atType );
            break;
          case EnumFaceType.FaceBar2:
            atResult = atFaceAdd.AddFaceChartBar( atTable, atType );
            break;
          case EnumFaceType.FacePie:
          case EnumFaceType.ChartPie:
            atResult = atFaceAdd.AddFaceChartPie( atTable );
            break;
        }
      }
      catch (Exception ex)
      {
        ndScreen.ShowException( ex, Name );
      }

      return atResult;
    }

    /// <summary>
    /// Takes the cube root when parameter 1 is (BaseCube) and divides its field count by parameter
    /// 2, rounding up: 10 fields and 3 give ceiling(3.33) = 4, which is passed to AddFaceTable.
    /// </summary>
    internal bool FaceAdd( NodeStartUp parStartUp )
    {
      bool atResult = false;
      double atCount;
      AnalyzerTable atAnalyzer = null;

      try
      {
        RawIndex atCommand = parStartUp.SplitParamString();
        if (atCommand.ValueStr( 1 ) == "(BaseCube)")
        {
          atAnalyzer = scAnalyzer.GetCubeRoot();
        }
        atCount = Math.Ceiling( (double)atAnalyzer.scField.ndCount / atCommand.ValueDbl( 2 ) );
        DiceFaceAdd atFaceAdd = new DiceFaceAdd( ndHyperScene );
        atResult = atFaceAdd.AddFaceTable( atAnalyzer, (int)atCount );
      }
      catch (Exception ex)
      {
        ndScreen.ShowException( ex, Name );
      }
      return atResult;
    }
  }
}
