/*
 * Turns an analyzer table into a chart face: it refreshes and measures the table's data sheet,
 * builds the chart model into a new sector element, renders the sheet to a bitmap sized from the
 * screen resolution, and wraps that bitmap in a face plus a flat 3D geometry. The pie and bar
 * paths follow the same order, ending by adding the sector to the viewport bindery and mapping the
 * geometry to its face. Screen, viewport and resolution are all read through the scene given to
 * the constructor, so nothing works after Close clears it. Any failure is shown on screen and
 * yields a null face.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_3D;
using SOLLALIX.Model_Const;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;
using SOLLALIX.Platform_Media;

namespace HyperAnalyzer
{
    internal class AnalyzerChart
    {
        private const string Name = "AnalyzerChart";

        /// <summary>
        /// The three properties below read through this scene on every access and are not cached.
        /// </summary>
        private HyperAnalyzerScene ndScene { get; set; }
        private LandScreen ndScreen
        {
            get { return this.ndScene.ndScreen; }
        }
        private AxisViewPort axViewPort
        {
            get { return this.ndScene.axViewPort; }
        }
        private RawPoint atResolution
        {
            get { return this.ndScene.ndScreen.atResolution; }
        }

        /* interface 
         */

        internal DiceFace CreateChartPie(RackFace parRcFace, AnalyzerTable parAnalyzerTable)
        {
            DiceFace z;
            try
            {
                double _faceWidth, _wth, _hgt;

                FlatDataSheet _sheet = parAnalyzerTable.CreateOrGetDataSheet();
                // Refresh only a stale sheet, then measure it so that atRenderSize, read next,
                // matches the current content.
                if (!_sheet.atIsFresh)
                {
                    _sheet.Refresh();
                }
                _sheet.ndElement.RefreshMeasure();
                Sector3DElement _sector3d;
                RawSize _htmSize = _sheet.atRenderSize;
                // A sheet wider than the screen has its columns resized to the resolution before
                // rendering.
                if (_htmSize.atWidth > this.atResolution.X)
                {
                    _sheet.ResizeColumns(this.atResolution);
                }
                _sector3d = new Sector3DElement();
                ChartPie _chart = new ChartPie(this.ndScene, _sector3d, this.axViewPort.sc3DKeyValue, parAnalyzerTable.atName);
                _chart.CreateChartPie(parAnalyzerTable, false);
                // The face width leaves a square of side Y, plus one pixel, for the pie. Example:
                // 1920x1080 gives 1920 - 1 - 1080 = 839.
                _faceWidth = this.atResolution.X - 1d - this.atResolution.Y;
                // The smaller of the two ratios is used for both axes, which keeps the aspect
                // ratio. Example: an 839-wide face and a 400x600 sheet give 2.0975 and 1.8, so
                // both become 1.8.
                _wth = _faceWidth / _htmSize.atWidth;
                _hgt = this.atResolution.Y / _htmSize.atHeight;
                if (_wth > _hgt)
                {
                    _wth = _hgt;
                }
                else
                {
                    _hgt = _wth;
                }
                Raw3DGeometry _geometry;
                RawBitmapImage _image = GearWpfImaging.RenderBitmap(_sheet.ndElement, new RawSize(_faceWidth, this.atResolution.Y), _wth, _hgt);
                // The columns span 0 to the field count, and the uniform scale is stored as the
                // face's X scale.
                z = GearScene.CreateFace(parRcFace, parAnalyzerTable.atName, sollalix_Texture.Flat, _image, 0, parAnalyzerTable.scField.ndCount, _hgt, parAnalyzerTable.atLastUpdate, ConstScene.ModelType, EnumFaceType.FacePie);
                _geometry = GearWpf3DModel.Create3DGeometry(_image.GetBitmap(), _faceWidth, this.atResolution.Y, new RawPoint3D(0d, 0d, 0d), 0d);
                // The offset reduces to -X/2 + faceWidth/2. Example: 1920 and 839 give -960 +
                // 419.5 = -540.5.
                _geometry.ndTranslate3D.atOffsetX = -(this.atResolution.X / 2) + _faceWidth - (_faceWidth / 2);
                _sector3d.Add(_geometry);
                z.scModel3D = _sector3d;
                this.axViewPort.scBindery.Add(z.scModel3D);
                // The geometry is keyed to its face in the same key-value table that was handed to
                // the chart.
                this.axViewPort.sc3DKeyValue.Add(_geometry, z);
            }
            catch (Exception exc)
            {
                z = null;
                this.ndScreen.ShowException(exc, Name, "CreateChartPie");
            }
            return z;
        }
        internal DiceFace CreateChartBar(RackFace parRcFace, AnalyzerTable parAnalyzerTable, EnumFaceType parChartType)
        {
            DiceFace z;
            double _faceWidth, _wth, _hgt;
            sollalix_Orientation _orientation = sollalix_Orientation.LandScape;
            try
            {
                // Only FaceBar2 is drawn in portrait. Every other chart type stays landscape.
                if (parChartType == EnumFaceType.FaceBar2)
                {
                    _orientation = sollalix_Orientation.Portrait;
                }
                FlatDataSheet _sheet = parAnalyzerTable.CreateOrGetDataSheet();
                if (!_sheet.atIsFresh)
                {
                    _sheet.Refresh();
                }
                _sheet.ndElement.RefreshMeasure();
                Sector3DElement _sector3d;
                RawSize _htmSize = _sheet.atRenderSize;
                RawSize _imageSize;
                if (_orientation == sollalix_Orientation.Portrait)
                {
                    // The portrait width is X/2.5 (768 on a 1920-wide screen), widened to the
                    // sheet width if the sheet is wider. The two scales are computed
                    // independently, so they can differ.
                    _faceWidth = this.atResolution.X / 2.5;
                    if (_htmSize.atWidth > _faceWidth)
                    {
                        _faceWidth = _htmSize.atWidth;
                    }
                    _hgt = this.atResolution.Y / _htmSize.atHeight;
                    _wth = _faceWidth / _htmSize.atWidth;
                    _imageSize = new RawSize(_faceWidth, this.atResolution.Y);
                }
                else
                {
                    if (_htmSize.atWidth > this.atResolution.X)
                    {
                        _sheet.ResizeColumns(this.atResolution);
                    }
                    // In landscape the width ratio, capped at 4, scales both axes, and _faceWidth
                    // then holds the image height. Example: X=1920 with an 800x300 sheet gives
                    // 2.4, so the image is 1920x720.
                    _wth = this.atResolution.X / _htmSize.atWidth;
                    if (_wth > 4)
                    {
                        _wth = 4d;
                    }
                    _hgt = _wth;
                    _faceWidth = _htmSize.atHeight * _hgt;
                    _imageSize = new RawSize(this.atResolution.X, _faceWidth);
                }
                _sector3d = new Sector3DElement();
                ChartBar _chart = new ChartBar(this.ndScene, _sector3d, this.axViewPort.sc3DKeyValue, parAnalyzerTable.atName,
                    _faceWidth, _orientation);
                _chart.CreateBarChart(parAnalyzerTable, true);
                Raw3DGeometry _geometry;
                RawBitmapImage _image = GearWpfImaging.RenderBitmap(_sheet.ndElement, _imageSize, _wth, _hgt);
                // Unlike the pie, the bar face always stores an X scale of 1.
                z = GearScene.CreateFace(parRcFace, parAnalyzerTable.atName, sollalix_Texture.Flat, _image, 0, parAnalyzerTable.scField.ndCount, 1, parAnalyzerTable.atLastUpdate, ConstScene.ModelType, parChartType);
                _geometry = GearWpf3DModel.Create3DGeometry(_image.GetBitmap(), _imageSize.atWidth, _imageSize.atHeight, new RawPoint3D(0d, 0d, 0d), 0d);
                if (_orientation == sollalix_Orientation.Portrait)
                {
                    _geometry.ndTranslate3D.atOffsetX = -(this.atResolution.X / 2) + _imageSize.atWidth - (_imageSize.atWidth / 2);
                }
                else
                {
                    // This offset reduces to Y/2 - height/2. Example: Y=1080 with a 720-high image
                    // gives 180.
                    _geometry.ndTranslate3D.atOffsetY = (this.atResolution.Y / 2) - _imageSize.atHeight + (_imageSize.atHeight / 2);
                }
                _sector3d.Add(_geometry);
                z.scModel3D = _sector3d;
                this.axViewPort.scBindery.Add(z.scModel3D);
                this.axViewPort.sc3DKeyValue.Add(_geometry, z);
            }
            catch (Exception exc)
            {
                // Callers receive null on failure, after the exception has been shown.
                z = null;
                this.ndScreen.ShowException(exc, Name, "CreateChartBar");
            }
            return z;
        }

        /* ini
         */
        internal AnalyzerChart(HyperAnalyzerScene parScene)
        {
            this.ndScene = parScene;
        }

        /* end
         */
        internal virtual void Close()
        {
            this.ndScene = null;
        }

    }
}
