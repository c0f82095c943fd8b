/*
 * Builds a 3D bar chart for one category of an analyzer table and adds every mesh to the chart
 * element it was given. CreateBarChart is the single entry point: it picks the category values,
 * runs CalcAxisValues and then CalcAvgStdDev, which needs the rounded amplitude, and then draws
 * the grid, the zero line, the average and deviation lines, the Y labels and one bar per value.
 * Values become mesh heights through the shared fields atAmplY, atZero and atResolutionY. Every
 * mesh passes through CreateChartElement, which rotates it for portrait and shifts it by half the
 * reserved face space.
 */
namespace HyperAnalyzer {

  using System;

  using SOLLALIX;
  using SOLLALIX.Axis_Core;
  using SOLLALIX.Markup_WPF;
  using SOLLALIX.Model_Const;
  using SOLLALIX.Model_Core;
  using SOLLALIX.Platform_2D;
  using SOLLALIX.Platform_3D;
  using SOLLALIX.Platform_Core;
  using SOLLALIX.Platform_Media;

  internal class ChartBar {

    const string Name = "ChartBar";
    /// <summary>
    /// Count of horizontal grid lines and Y labels; CalcAxisValues also uses it as the amplitude
    /// when the data range is zero or negative.
    /// </summary>
    readonly int atLinesX = 10;

    /// <summary>
    /// Texture coordinates for the four corners of the unit square, shared by every mesh
    /// CreateChartElement builds.
    /// </summary>
    const string c_Textures = "0,0 0,1 1,1 1,0";

    double atPercentNeg = 0.5;
    double atPercentPos = 0.5;

    double atMin;
    double atMax;
    /// <summary>
    /// Y axis range in data units, rounded up by CalcAxisValues; a value divided by it gives the
    /// fraction of atResolutionY that a bar or line covers.
    /// </summary>
    double atAmplY;
    /// <summary>
    /// Mesh Y of the value zero; it starts at the bottom edge (-atMeshY) and moves up when negative
    /// values exist.
    /// </summary>
    double atZero;
    /// <summary>
    /// Holds the mean in data units, then a mesh height after CalcAvgStdDev, then an absolute mesh
    /// Y once MediaStdDevLines adds atZero.
    /// </summary>
    double atAverage;
    double atStdDev;
    string atAverageStr;
    string atStdDevStr;

    readonly double atResolutionX;
    readonly double atResolutionY;
    readonly double atFaceSpace;

    HyperAnalyzerScene ndScene { get; set; }
    LandScreen ndScreen => ndScene.ndScreen;

    SOLLALIX.Cube_AppXml.HyperApplication ndHyperApp => ndScene.ndHyperApp;

    RackFace rcFace => ndScene.rcFace;

    double atThickX { get; set; }
    double atThickZ { get; set; }
    double atMeshX { get; set; }
    double atMeshY { get; set; }
    string atTabName { get; set; }
    sollalix_Orientation atOrientation { get; set; }

    Sector3DKeyValue scKey3D { get; set; }
    Sector3DElement ndChartBar { get; set; }

    GearChartConfig ndChartConfig { get; set; }

    /// <summary>
    /// Portrait swaps the screen axes because CreateChartElement rotates every mesh by -90 degrees.
    /// The face space comes off the height before halving, so a 1000x600 landscape screen with 100
    /// face space gives atMeshX 500, atMeshY 250 and atZero -250.
    /// </summary>
    internal ChartBar(HyperAnalyzerScene parScene, Sector3DElement parChartBar, Sector3DKeyValue parScKey3D,
                      string parTabName, double parFaceSpace, sollalix_Orientation parOrientation) {
      ndScene = parScene;
      ndChartBar = parChartBar;
      ndChartConfig = new GearChartConfig(ndScene);
      scKey3D = parScKey3D;
      atFaceSpace = parFaceSpace;
      atOrientation = parOrientation;
      if (parOrientation == sollalix_Orientation.Portrait) {
        atResolutionX = ndScreen.atResolution.Y;
        atResolutionY = ndScreen.atResolution.X;
      } else {
        atResolutionX = ndScreen.atResolution.X;
        atResolutionY = ndScreen.atResolution.Y;
      }
      atMeshX = atResolutionX / 2;
      atResolutionY -= atFaceSpace;
      // A face space taller than the screen leaves no room for the chart and is reported through
      // CreateException.
      if (atResolutionY < 0) {
        ndHyperApp.CreateException(EnumStringTable.throw_graph_no_room);
      }
      atMeshY = atResolutionY / 2;
      atZero = -atMeshY;
      atThickX = atMeshX / 20;
      atThickZ = atMeshY / 20;
      atTabName = parTabName;
    }

    internal virtual void Close() {
      if (ndChartConfig != null) {
        ndChartConfig.Close();
        ndChartConfig = null;
      }
      ndScene = null;
      ndChartBar = null;
      scKey3D = null;
    }

    /// <summary>
    /// Returns true only when the last bar attempted was built; any exception is shown on screen
    /// and yields false. Slot 0 of the value array stays 0, and the category's last cell is not a
    /// bar but the total used for the average.
    /// </summary>
    internal bool CreateBarChart(AnalyzerTable parAnalyzerTable, bool parShowLabel) {
      bool z = false;
      int aa;
      int atCatOrder = -1;
      int atColOffset = 0;
      double[] atValue;
      double[] atSerieWidth;
      double atX = atThickX / 4;
      try {
        // The category index is the order of the total column when the table has one, else 0.
        if (parAnalyzerTable.scField.ExistKey(ConstScene.TotalCol)) {
          atCatOrder = parAnalyzerTable.scField[ConstScene.TotalCol].atOrder;
        } // Fill atCatOrder
        if (atCatOrder == -1) {
          atCatOrder = 0;
        }
        object[] arCategory;
        if (atOrientation == sollalix_Orientation.Portrait) {
          // Transposed portrait tables read the category one index lower; otherwise row values are
          // copied in from slot 1, leaving slot 0 empty, since the value loop starts at 1.
          if (parAnalyzerTable.atTransposed) {
            if (atCatOrder > 0) {
              atCatOrder--;
            }
            arCategory = parAnalyzerTable[atCatOrder].ArrayValue();
          } else {
            if (atCatOrder == 0) {
              atCatOrder++;
            }
            arCategory = new object[parAnalyzerTable.scRow.ndCount + 1];
            parAnalyzerTable.scRow.ArrayValue<object>(atCatOrder).CopyTo(arCategory, 1);
          }
          // Portrait gives every cell an equal share of the width and shifts each bar's face
          // column down by one.
          atSerieWidth = SeriePortrait(arCategory.Length);
          atColOffset = -1;
        } else { //Landscape
          // Landscape takes series widths from the data sheet and lowers the index only for
          // transposed tables ranged by row.
          if (parAnalyzerTable.atRange == EnumRange.ByRow && parAnalyzerTable.atTransposed && atCatOrder > 0) {
            atCatOrder--;
          }

          atSerieWidth = parAnalyzerTable.CreateOrGetDataSheet().SerieWidth();
          arCategory = parAnalyzerTable[atCatOrder].ArrayValue();
        }

        // atValue[0] stays 0 and takes part in Min and Max, so the axis always spans zero; cells
        // [x, 4, 9, 13] give values [0, 4, 9] and total 13.
        atValue = new double[arCategory.Length - 1];
        for (aa = 1; aa < atValue.Length; aa++) {
          atValue[aa] = GearBase.ParseDbl(arCategory[aa]);
        }
        // CalcAxisValues must run first, because CalcAvgStdDev scales by the atAmplY it sets.
        CalcAxisValues(atValue);
        CalcAvgStdDev(arCategory[arCategory.Length - 1], atValue);
        Raw3DGeometry ndMainGrid = CreateMainGrid(atLinesX, atSerieWidth, atValue.Length,
                                                  ndChartConfig.atGridThickness, ndChartConfig.atGridColor);
        ndChartBar.Add(ndMainGrid);
        Raw3DGeometry ndZeroLine = CreateChartElement(Gear3DChart.HorizontalLine(atMeshX, atZero, ndChartConfig.ndBarSerie.atBorderThickness),
                                                     Gear3DChart.LineTriangles(0),
                                                     ndChartConfig.ndBarSerie.atBorderColor);
        ndChartBar.Add(ndZeroLine);
        // The first series width bounds the average and deviation labels, the last one the Y axis
        // labels.
        MediaStdDevLines(parShowLabel, atSerieWidth[0]);
        if (parShowLabel && !CreateLabelsY(atSerieWidth[atSerieWidth.Length - 1])) {
          return z;
        }
        // Each bar's X is a quarter bar thickness plus the widths of all earlier series; the loop
        // stops at the first bar that fails.
        for (aa = 1; aa < atValue.Length; aa++) {
          atX += atSerieWidth[aa - 1];
          if (!(z = CreateBarSerie(aa + atColOffset, atX, atValue[aa], ndChartConfig.atBarColor))) {
            break;
          }
        }
      } catch (Exception ex) { ndScreen.ShowException(ex, Name, nameof(CreateBarChart)); }
      return z;
    }

    /// <summary>
    /// Draws the average line and then deviation lines one step apart below and above it, labelled
    /// at the left edge with unscaled values. Each direction draws at most 21 lines, as the counter
    /// breaks once it passes atMaxCounter.
    /// </summary>
    bool MediaStdDevLines(bool parShowLabel, double parMaxLabelWidth) {
      bool z = false;
      int aa;
      int atMaxCounter = 20;
      try {
        // Parses the formatted strings back, so labels show the rounded unscaled mean and
        // deviation.
        double atNotNormAv = GearBase.ParseDbl(atAverageStr);
        double atNotNormStdDev = GearBase.ParseDbl(atStdDevStr);
        // Turns the mean height into an absolute Y; the field keeps this shift, so a second call
        // would add atZero again.
        atAverage += atZero;
        double atAvg;
        double atAvgMed;
        Raw3DGeometry ndAvgLine = CreateChartElement(Gear3DChart.HorizontalLine(atMeshX, atAverage, ndChartConfig.atAverageThickness),
                                                     Gear3DChart.LineTriangles(0),
                                                     ndChartConfig.atAverageColor);
        ndChartBar.Add(ndAvgLine);
        Raw3DGeometry ndMedLabel;
        if (parShowLabel) {
          ndMedLabel = CreateLabelElement(-atMeshX, atAverage, atAverageStr, ndChartConfig.ndBarLabel_Average, parMaxLabelWidth);
          ndChartBar.Add(ndMedLabel);
        }
        //=== StdDev Lines ================================================
        if (atStdDev == 0) {
          return true;
        }
        atAvg = atAverage - atStdDev;
        atAvgMed = atNotNormAv - atNotNormStdDev;
        aa = 0;
        // Lines below the mean stop at the zero line: mean Y 40, step 30 and zero -100 give lines
        // at 10, -20, -50 and -80.
        while (atAvg > atZero) {

          ndAvgLine = CreateChartElement(Gear3DChart.HorizontalLine(atMeshX, atAvg, ndChartConfig.atStdDevThickness),
                                         Gear3DChart.LineTriangles(0),
                                         ndChartConfig.atStdDevColor);
          ndChartBar.Add(ndAvgLine);
          if (parShowLabel) {
            ndMedLabel = CreateLabelElement(-atMeshX, atAvg, atAvgMed.ToString("N"), ndChartConfig.ndBarLabel_StdDev, parMaxLabelWidth);
            ndChartBar.Add(ndMedLabel);
          }
          if (atStdDev < 0) {
            ndHyperApp.CreateException(EnumStringTable.throw_dblstddev);
          }
          atAvg -= atStdDev;
          atAvgMed -= atNotNormStdDev;
          aa++;
          if (aa > atMaxCounter) {
            break;
          }
        }
        atAvg = atAverage + atStdDev;
        atAvgMed = atNotNormAv + atNotNormStdDev;
        aa = 0;
        // Lines above stop half a step short of the top edge, so none sits on or just under the
        // border.
        while (atAvg < atMeshY - atStdDev / 2) { //truncate
          ndAvgLine = CreateChartElement(Gear3DChart.HorizontalLine(atMeshX, atAvg, ndChartConfig.atStdDevThickness),
                                         Gear3DChart.LineTriangles(0),
                                         ndChartConfig.atStdDevColor);
          ndChartBar.Add(ndAvgLine);
          if (parShowLabel) {
            ndMedLabel = CreateLabelElement(-atMeshX, atAvg, $"{atAvgMed:N}", ndChartConfig.ndBarLabel_StdDev, parMaxLabelWidth);
            ndChartBar.Add(ndMedLabel);
          }
          atAvg += atStdDev;
          atAvgMed += atNotNormStdDev;
          aa++;
          if (aa > atMaxCounter) {
            break;
          }
        }
        z = true;
      } catch (Exception e) { ndScreen.ShowException(e, Name, nameof(MediaStdDevLines)); }
      return z;
    }

    /// <summary>
    /// Places atLinesX labels from 0 upward in tenths of the amplitude, right-aligned at the right
    /// edge by CreateLabelElement; the top value itself gets no label.
    /// </summary>
    bool CreateLabelsY(double parMaxLabelWidth) {
      bool z = false;
      try {
        double atYValue;
        double atMeshYVal;
        Raw3DGeometry ndLabelChild;
        for (int aa = 0; aa < atLinesX; aa++) {
          atYValue = aa * (atAmplY / atLinesX);
          // With atAmplY 350, atResolutionY 400 and atZero -200, label 3 reads 105 and sits at
          // -200 + 0.3 * 400 = -80.
          atMeshYVal = atZero + (atYValue / atAmplY) * atResolutionY;
          ndLabelChild = CreateLabelElement(atMeshX, atMeshYVal, $"{atYValue:N}", ndChartConfig.ndBarLabel_Grid, parMaxLabelWidth);
          ndChartBar.Add(ndLabelChild);
        }
        z = true;
      } catch (Exception ex) { ndScreen.ShowException(ex, Name, nameof(CreateLabelsY)); }
      return z;
    }

    /// <summary>
    /// Treats slot 0 as padding: the deviation uses the rest, and the average is the total divided
    /// by their count. Total 300 over 3 values with atAmplY 200 and atResolutionY 400 gives a mean
    /// of 100 and a height of 200.
    /// </summary>
    void CalcAvgStdDev(object parTotal, double[] parValue) {
      try {
        double[] atSingleDa = new double[parValue.Length - 1];
        Array.Copy(parValue, 1, atSingleDa, 0, atSingleDa.Length);
        atStdDev = GearAux.StdDev(atSingleDa);
        atAverage = GearBase.ParseDbl(parTotal) / atSingleDa.Length;
        atAverageStr = $"{atAverage:N}";
        atStdDevStr = $"{atStdDev:N}";
        atAverage = atAverage / atAmplY * atResolutionY;
        atStdDev = atStdDev / atAmplY * atResolutionY;
      } catch (Exception ex) { ndScreen.ShowException(ex, Name, nameof(CalcAvgStdDev)); }
    }

    /// <summary>
    /// Without negatives the range is the maximum; with them it is max minus min, and atZero rises
    /// by the negative share: min -25, max 75 and atResolutionY 400 give range 100, share 0.25 and
    /// atZero 200 - 300 = -100.
    /// </summary>
    void CalcAxisValues(double[] parSerieValues) {
      try {
        atMin = GearAux.Min(parSerieValues);
        atMax = GearAux.Max(parSerieValues);
        atAmplY = atMax;
        if (atMin < 0) {
          atAmplY -= atMin;
          atPercentNeg = -atMin / atAmplY;
          atPercentPos = 1 - atPercentNeg;
          atZero = atMeshY - (atResolutionY * atPercentPos);
        }
        // An amplitude of 0 or less would make Log10 non-finite, so it takes the number of lines instead.
        if (atAmplY <= 0) {
          atAmplY = atLinesX;
        }
        // Rounding keeps the leading digit and adds tenths of the leading power until it reaches
        // the range: 347 gives exponent 2, floor 300, then 310 up to 350.
        double atExponent = Math.Truncate(Math.Log10(atAmplY));
        double atCalc1 = Math.Pow(10, atExponent);
        double atCalc2 = Math.Floor(atAmplY / atCalc1) * atCalc1;
        while (atCalc2 < atAmplY) {
          atCalc2 += Math.Pow(10, atExponent - 1);
        }
        atAmplY = atCalc2;
      } catch (Exception ex) { ndScreen.ShowException(ex, Name, nameof(CalcAxisValues)); }
    }

    /// <summary>
    /// Splits the full width evenly, one slot per category cell; returns null after showing any
    /// exception.
    /// </summary>
    double[] SeriePortrait(int parLength) {
      int atCounter;
      double[] z;
      try {
        z = new double[parLength];
        for (atCounter = 0; atCounter < parLength; atCounter++) {
          z[atCounter] = atResolutionX / parLength;
        }
      } catch (Exception ex) {
        z = null;
        ndScreen.ShowException(ex, Name, nameof(SeriePortrait));
      }
      return z;
    }

    /// <summary>
    /// Moves the left-based X into the centered mesh frame and turns the value into a fraction of
    /// atAmplY, so 175 over 350 gives 0.5. When a key collection exists, the bar is also registered
    /// with a face carrying the tab name and column.
    /// </summary>
    bool CreateBarSerie(int parColumn, double parBarPosX, double parValue, string parSerieColor) {
      bool z = false;
      try {
        string atChartElement;
        Raw3DGeometry ndBarSerie;
        double atRealX = (parBarPosX - atMeshX);
        double atPercentY = parValue / atAmplY;
        atChartElement = Gear3DChart.PrimitiveBar(atResolutionY, atRealX, atThickX, atZero,
                                                  atPercentY, atThickZ);
        ndBarSerie = CreateChartElement(atChartElement, Gear3DChart.PrimitiveBarTriangle(), parSerieColor);
        ndChartBar.Add(ndBarSerie);
        if (scKey3D != null) {
          scKey3D.Add(ndBarSerie, GearScene.CreateFace(rcFace, atTabName, sollalix_Texture.ZCubeTypeXMin, null, parColumn, 1, 1, "", ConstScene.ModelType, EnumFaceType.ChartBar));
        }
        z = true;
      } catch (Exception ex) { ndScreen.ShowException(ex, Name, nameof(CreateBarSerie)); }
      return z;
    }

    /// <summary>
    /// Joins the horizontal and vertical grid position and triangle strings into one mesh of one
    /// color; vertical lines follow the series widths.
    /// </summary>
    Raw3DGeometry CreateMainGrid(int parLinesX, double[] parSerieMeasure, int parLinesY,
      double parThickness, string parColor) {
      string[] arXYZ;
      string[] arVertical;
      Raw3DGeometry ndRaw3D;
      try {
        arXYZ = Gear3DChart.HorizontalGrid(atResolutionX, atResolutionY, parLinesX, parThickness);
        arVertical = Gear3DChart.VerticalGrid(atResolutionX, parSerieMeasure, atResolutionY, parLinesX + 1,
                                              parLinesY, parThickness);
        ndRaw3D = CreateChartElement(arXYZ[0] + arVertical[0], arXYZ[1] + arVertical[1], parColor);
      } catch (Exception ex) {
        ndRaw3D = null;
        ndScreen.ShowException(ex, Name, nameof(CreateMainGrid));
      }
      return ndRaw3D;

    }

    /// <summary>
    /// Builds a flat plane textured with the rendered label. A left of exactly atMeshX marks a
    /// right-aligned label, which is moved left by its width, or by its height in portrait.
    /// </summary>
    Raw3DGeometry CreateLabelElement(double parLeft, double parTop, string parLabel, WpfStyle parStyle, double parMaxLabelWidth) {
      string atMeshXYZ;
      Raw3DGeometry ndRaw3D;
      try {
        // Graph labels
        RawLabel ndMediaL = RawLabel.CreateLabel("", parLabel);
        ndMediaL.SetStyle(parStyle);
        ndMediaL.RefreshMeasure();
        // Landscape labels shrink their font in steps of 0.5 until they fit the allowed width.
        if (atOrientation == sollalix_Orientation.LandScape) {
          while (ndMediaL.atWidth > parMaxLabelWidth) {
            ndMediaL.FontResize(-0.5);
          }
        }
        if (parLeft == atMeshX) {
          parLeft -= atOrientation == sollalix_Orientation.LandScape
                     ? ndMediaL.ndRenderSize.atWidth
                     : ndMediaL.ndRenderSize.atHeight;
        }

        // Portrait swaps the coordinates to match the swapped screen axes.
        if (atOrientation == sollalix_Orientation.Portrait) {
          double atAux = parLeft;
          parLeft = parTop;
          parTop = atAux;
        }
        atMeshXYZ = Gear3DChart.LabelPlane(parLeft, ndMediaL.ndRenderSize.atWidth,
                                           parTop, ndMediaL.ndRenderSize.atHeight);
        ndRaw3D = CreateChartElement(atMeshXYZ, Gear3DChart.LineTriangles(0), "LightGreen",
                                     ndMediaL.CreateVisualBrush());
        // Resets the transform that CreateChartElement set, so portrait text is not turned, then
        // places the plane by translation from its own position and size.
        if (atOrientation == sollalix_Orientation.Portrait) {
          ndRaw3D.ResetTransform();
          RawPoint3D ndPosition = ndRaw3D.Position();
          RawPoint3D ndSize = ndRaw3D.Size();
          ndRaw3D.ndTranslate3D.atOffsetX = atFaceSpace / 2;
          ndRaw3D.ndTranslate3D.atOffsetY = -((ndPosition.Y * 2) + ndSize.Y);
        }
      } catch (Exception ex) {
        ndRaw3D = null;
        ndScreen.ShowException(ex, Name, nameof(CreateLabelElement));
      }
      return ndRaw3D;
    }

    Raw3DGeometry CreateChartElement(string parPositions, string parTriangles, string parColor) {
      return CreateChartElement(parPositions, parTriangles, parColor, null);
    }

    /// <summary>
    /// Every chart mesh is built here: the strings become a XAML shape, orientation and face space
    /// set its transform, and a visual brush, when given, takes the place of the plain color.
    /// </summary>
    Raw3DGeometry CreateChartElement(string parPositions, string parTriangles, string parColor,
                                     RawVisualBrush parVisualBrush) {
      Xaml3DShape ndXaml3d;
      Raw3DGeometry ndRaw3D;
      try {
        ndXaml3d = new Xaml3DShape();
        ndXaml3d.Init();
        ndXaml3d.SetMesh(parPositions, c_Textures, parTriangles);
        // Portrait rotates -90 degrees about Z and moves up by half the face space, while
        // landscape only moves down by it; atResolutionY has already lost the full face space.
        if (atOrientation == sollalix_Orientation.Portrait) {
          ndXaml3d.ndTransform3D.SetRotate(0, 0, 1, -90);
          if (atFaceSpace > 0) {
            ndXaml3d.ndTransform3D.TranslateOffset(0, atFaceSpace / 2, 0);
          }
        } else if (atFaceSpace > 0) {
          ndXaml3d.ndTransform3D.TranslateOffset(0, -(atFaceSpace / 2), 0);
        }
        ndRaw3D = GearWpfMarkup.Parse3D<Raw3DGeometry>(ndXaml3d);
        if (parVisualBrush != null) {
          ndRaw3D.fwMaterial = parVisualBrush.GetDiffuseMaterial();
        } else {
          ndRaw3D.fwMaterial = GearWpf3D.CreateDiffuseColor(parColor);
        }
        ndRaw3D.fwBackMaterial = GearWpf3D.CreateDiffuseColor(GearWpfColor.BackFace);
      } catch (Exception ex) {
        ndRaw3D = null;
        ndScreen.ShowException(ex, Name, nameof(CreateChartElement));
      }
      return ndRaw3D;
    }
  }
}
