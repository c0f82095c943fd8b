/*
 * Declares the enums shared by the analyzer: data sources, data kinds, the row or column range
 * AnalyzerEvaluator switches on, string-table keys, face types and scene toolbar commands.
 */
namespace HyperAnalyzer
{
  #region const calc
  internal enum EnumSource
  {
    None = 0, Axis = 1, File = 2, Remote = 3
  }
  internal enum EnumDataType
  {
    None = 0, Plain = 1, Cube = 2
  }

  /// <summary>
  /// None is the default state; while atRange is None, AddSerie does nothing and returns true.
  /// </summary>
  internal enum EnumRange
  {
    None = 0, ByRow = 1, ByCol = 2
  }
  #endregion

  #region String table
  internal enum EnumStringTable
  {
    colLabelAvg, colLabelCnt, colLabelSum, Color, Dlg_File_Title, Dlg_Filter_Analyzer
    , FileType, NotEmpty, ThrowProjectType, ThrowZeroFaces
    , throw_object_Implemented
    , throw_invalid_tableSourceId, throw_dblstddev, throw_column_exist
    , throw_face_selected, throw_sheet_belong_face, throw_graph_no_room,
    GridNull,
  }

  #endregion

  #region scene
  /// <summary>
  /// ChartAdd handles FaceBar, ChartBar, FaceBar2, FacePie and ChartPie; other values add no face.
  /// </summary>
  internal enum EnumFaceType
  {
    None, FaceSingle, FaceTable, FaceBar, FaceBar2, FacePie, ChartBar, ChartPie
  }

  internal enum EnumSceneBar
  {
    None, ProjectCreateRem, PromptProject, PromptProjectRem, DataGridConfigApply, WebOptions, PlainSheetOK, ShiftSceneOK,
    tbarAddBefore, tbarAddAfter, tbarAddFace, tbarChartAdd, tbarFaceAdd,
    tbarByCol, tbarByRow, tbarChartSerie, tbarConfigChart, tbarConfigFace, tbarCopyText
    , BurgerMenu, tbarOrderDowmUp, tbarOrderUpDowm, tbarTranspose
  }

  #endregion
}
