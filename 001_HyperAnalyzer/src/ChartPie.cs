/*
 * Builds a 3D pie chart from an analyzer table. CreateChartPie finds the percentage column, then
 * adds one extruded slice per row of the viewer cursor, each starting at the angle where the
 * previous one ended. Sizes come from the scene viewport, and slices can be registered with faces
 * that carry the tab name and row position.
 */
namespace HyperAnalyzer {

  using System;

  using SOLLALIX;
  using SOLLALIX.Axis_Core;
  using SOLLALIX.Model_Const;
  using SOLLALIX.Platform_3D;

  internal class ChartPie {

    const string Name = "ChartPie";

    double atMeshX { get; set; }
    double atMeshY { get; set; }

    double atExtrude = -36;
    string atTabName { get; set; }

    HyperAnalyzerScene ndScene { get; set; }
    LandScreen ndScreen => ndScene.ndScreen;

    Sector3DKeyValue scKey3D { get; set; }
    Sector3DElement ndChartPie { get; set; }
    RackFace rcFace { get; set; }

    GearChartConfig ndChartConfig { get; set; }

    // Methods //////////////////////////////////
    internal ChartPie(HyperAnalyzerScene parScene, Sector3DElement parChartPie, Sector3DKeyValue parScKey3D, string parTabName) {
      ndScene = parScene;
      ndChartConfig = new GearChartConfig(ndScene);
      ndChartPie = parChartPie;
      rcFace = ndScene.rcFace;
      atMeshX = ndScene.axViewPort.atResolution.X / 2;
      atMeshY = ndScene.axViewPort.atResolution.Y / 2;
      atExtrude = -(atMeshY / 10);
      scKey3D = parScKey3D;
      atTabName = parTabName;
    }

    internal virtual void Close() {
      if (ndChartConfig != null) {
        ndChartConfig.Close();
        ndChartConfig = null;
      }
      ndChartPie = null;
      rcFace = null;
      scKey3D = null;
    }

    /// <summary>
    /// The column order is used when the percent field exists; otherwise fields are scanned from
    /// last to first, the viewer is sorted by each, and the index before the first one where Find
    /// of the full-percent text returns above 0 is taken. Rows beyond the palette size get no
    /// slice.
    /// </summary>
    internal bool CreateChartPie(AnalyzerTable parAnalyzerTable, bool parShowLabel) {
      bool z = false;
      int atCat;
      int atCatOrder = -1;
      double atAngle = 0;
      try {
        if (parAnalyzerTable.scField.ExistKey(ConstScene.PercentCol)) {
          atCatOrder = parAnalyzerTable.scColumn[ConstScene.PercentCol].atOrder;
        }
        if (atCatOrder == -1) {
          for (atCat = parAnalyzerTable.scField.ndCount - 1; atCat >= 0; atCat--) {
            parAnalyzerTable.ndViewer.atOrderBy = parAnalyzerTable.scField[atCat].atName;
            if (parAnalyzerTable.ndViewer.Find("100,00%") > 0) {
              atCatOrder = atCat - 1;
              break;
            }
          }
          if (atCatOrder == -1) {
            parAnalyzerTable.ndHyperApp.CreateException(EnumStringTable.throw_column_exist, ConstScene.PercentCol);
          }
        }
        atCat = 0;
        SOLLALIX.Axis_Data.RawRow[] arRows = parAnalyzerTable.ndViewerCur.ArrayNode();
        string[] arPieColor = ndChartConfig.PieColorTheme();
        foreach (SOLLALIX.Axis_Data.RawRow ndElement in arRows) {
          if (atCat >= arPieColor.Length) {
            break;
          }
          // The returned percent advances the start angle even when the slice failed to build.
          atAngle += CreatePieSerie(atCat, atAngle, ndElement.ValueDbl(atCatOrder), arPieColor[atCat]);
          atCat++;
        }
        z = true;
      } catch (Exception ex) { ndScreen.ShowException(ex, Name, nameof(CreateChartPie)); }
      return z;
    }

    /// <summary>
    /// Slices have radius atMeshY and are shifted along X by atMeshY - atMeshX, which is -100 for
    /// half sizes 400 and 300.
    /// </summary>
    double CreatePieSerie(int parColumn, double parStartAngle, double parPercent, string parSerieColor) {
      double atLeftOffset;
      try {
        atLeftOffset = atMeshY - atMeshX;
        Raw3DGeometry ndPieSlice = GearRaw3D.CreatePieSlice(atMeshY, atExtrude, parPercent, parStartAngle, parSerieColor);
        ndPieSlice.atOffsetX = atLeftOffset;
        if (scKey3D != null) {
          scKey3D.Add(ndPieSlice, GearScene.CreateFace(rcFace, atTabName, sollalix_Texture.ZCubeTypeXMin, null, parColumn, 1, 1, "", ConstScene.ModelType, EnumFaceType.ChartPie));
        }
        ndChartPie.Add(ndPieSlice);
      } catch (Exception ex) { ndScreen.ShowException(ex, Name, nameof(CreatePieSerie)); }
      return parPercent;
    }
  }
}
