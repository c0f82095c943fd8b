/*
 * Renders a land data table's sheet to one bitmap and cuts it into faces by columns. The sheet is
 * refreshed if stale, measured, and rendered at the requested resolution times the face count.
 * Each face gets a crop holding its share of columns, its first column and column count, and scale
 * factors back to the resolution. The one-face overload returns the filled RackFace, or null on
 * failure.
 */
namespace z_SOLLALIX.Deprecated {
  using SOLLALIX.Axis_Core;                                //AxisMundi
  using SOLLALIX.Axis_Data;
  using SOLLALIX.Axis_Flatland;
  using SOLLALIX.Cube_3D;
  using SOLLALIX.Model_Const;                              //sollalix_Texture
  using SOLLALIX.Model_Exception;                          //ShowException 
  using SOLLALIX.Platform_2D;
  using SOLLALIX.Platform_3D;

  //##########################################################################
  //#  Gear_old_Texture
  //##########################################################################
  public static class Gear_old_Texture {

    public static RackFace CreateTexture(AxisViewPort parViewport, LandDataTable parLandTable) {
        RackFace            rsFace;

      try {
        rsFace = new RackFace();
        bool ltCreated = CreateTexture(parViewport.atResolution, rsFace, parLandTable, 1, string.Empty, null);
        if (!ltCreated) {
          rsFace = null;
        }
      } catch (System.Exception ex) {
        rsFace = null;
        AxisMundi.ShowException(ex, nameof(Gear_old_Texture), nameof(CreateTexture));
      }
      return rsFace;
    }
    internal static bool CreateTexture(RawPoint parResolution, RackFace parRcFace, LandDataTable parLandTable,
                                       int parFaces, string parExtraName, object parExtraValue) {
        bool    rsFlag = false;
        int     loIndex, loHigh, prRest;
        FlatDataSheet      ltFlat;
        System.Windows.Media.Imaging.BitmapImage ltImgFull, ltImgCrop;
        System.Windows.Point         ltScale, ltPosition;
        DiceFace ltFace;
        RawSize ltSizeOrigin;
        RawElement ltElement;
        System.Windows.Size[] arWindowSize;

        ltScale = new System.Windows.Point();
      try {
        ltFlat = parLandTable.CreateOrGetDataSheet();
        if (!ltFlat.atIsFresh) {
          ltFlat.Refresh(parLandTable.ndViewerFull);
        }
        ltElement = ltFlat.ndElement;
        ltElement.RefreshMeasure();
        // Columns are split evenly and the remainder goes to the last face. Example: 10 columns on
        // 3 faces gives 3 per face with a rest of 1, so the faces get (0, 3), (3, 3) and (6, 4) as
        // first column and count.
        loIndex = ltFlat.atColCount / parFaces;
        prRest = ltFlat.atColCount - loIndex * parFaces;
        RawSize ltFlush = new RawSize(parResolution.X * parFaces, parResolution.Y);
        arWindowSize = new System.Windows.Size[parFaces];

        ltSizeOrigin = ltElement.ndDesiredSize;
        // A sheet taller than the target takes the height MaxDimension computes from the row
        // heights, and the vertical scale is taken against that height.
        if (ltSizeOrigin.atHeight > parResolution.Y) {
          ltSizeOrigin.atHeight = GearWpfImaging.MaxDimension(parResolution.Y, ltFlat.arRowHeight);
        }

        ltScale.X = ltFlush.atWidth / ltSizeOrigin.atWidth;
        ltScale.Y = ltFlush.atHeight / ltSizeOrigin.atHeight;
        // Only the horizontal scale is held at 1 or more. Example: a 1024-wide target and an
        // 800-wide sheet give 1.28; a 2000-wide sheet gives 0.5, which is raised to 1.
        if (ltScale.X < 1) {
          ltScale.X = 1;
        }

        ltImgFull = GearWpfImaging.RenderImage(ltElement, ltFlush, ltScale.X, ltScale.Y);
        ltPosition = new System.Windows.Point();
        for (int i = 0; i < parFaces; i++) {
          arWindowSize[i].Height = ltFlush.atHeight;
          loHigh = loIndex * i;
          // The last face takes all remaining width of the render. The other faces sum their
          // scaled column widths.
          if (i == parFaces - 1) {
            loIndex += prRest;
            arWindowSize[i].Width = (int)(ltFlush.atWidth - ltPosition.X);
          } else {
            for (int j = loHigh; j < loIndex * (i + 1); j++) {
              arWindowSize[i].Width += ltFlat.ColumnWidth(j) * ltScale.X;
            }
          }
          ltImgCrop = GearWpfImaging.CropBitMap(ltImgFull, (int)ltPosition.X, (int)ltPosition.Y,
                            (int)arWindowSize[i].Width, (int)arWindowSize[i].Height);

          ltFace = parRcFace.Add(parLandTable.atName, sollalix_Texture.tx2DImageLandData);
          ltFace.Init(ltImgCrop, loHigh, loIndex, parLandTable.atLastUpdate);
          ltFace.ExtraParam(parExtraName, parExtraValue);

          // Scale that maps the crop back to the resolution. Example: a horizontal scale of 1.28,
          // a resolution of 512 and a 640-wide crop give 1.024.
          ltFace.atScaleX = ltScale.X * parResolution.X / arWindowSize[i].Width;
          ltFace.atScaleY = ltScale.Y * parResolution.Y / arWindowSize[i].Height;
          // The next crop starts one pixel past the truncated width of this one.
          ltPosition.X += ((int)arWindowSize[i].Width + 1);
        }
        rsFlag = true;
      } catch (System.Exception ex) {
        // Faces added before a failure remain in parRcFace.
        AxisMundi.ShowException(ex, nameof(Gear_old_Texture), nameof(CreateTexture));
      }
      return rsFlag;
    }

  }   //class Gear_old_Texture
}
