/*
 * Adds a face to the analyzer scene from the current analyzer table. FaceAdd takes the chart type
 * from the toolbar's add-chart combo, or derives one from the kind of face the table or viewport
 * already shows. It then reshapes the table by inverting its range, transposing it or renaming
 * columns, and hands it to one of the Add methods. Each Add method registers the table with the
 * scene's SectorAnalyzer, which renames it to a unique key, and then builds the face through the
 * evaluator's SceneRackFace. Every member reaches the scene through ndScene, so Close must come
 * last.
 */
namespace HyperAnalyzer
{
    using System;
    using SOLLALIX.Axis_Core;
    using SOLLALIX.Axis_Flatland;
    using SOLLALIX.Cube_3D;
    using SOLLALIX.Cube_AppXml;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Const;
    using SOLLALIX.Model_Core;
    using SOLLALIX.Platform_2D;
    using SOLLALIX.Platform_3D;

    internal class DiceFaceAdd
    {
        private const string Name = "DiceFaceAdd";

        private SceneRackFace ndAnalyzerFace
        {
            get { return ndEvaluator.ndAnalyzerFace; }
        }

        private SectorAnalyzer scAnalyzer
        {
            get { return ndScene.scAnalyzer; }
        }

        private RackFace rcFace
        {
            get { return ndScene.rcFace; }
        }

        private HyperAnalyzerScene ndScene { get; set; }

        #region Face_Gets

        private HyperApplication ndHyperApp
        {
            get { return ndScene.ndHyperApp; }
        }

        private LandScreen ndScreen
        {
            get { return ndScene.ndScreen; }
        }

        private AxisProject axProject
        {
            get { return ndScene.axProject; }
        }

        private AxisViewPort axViewPort
        {
            get { return ndScene.axViewPort; }
        }

        private AnalyzerEvaluator ndEvaluator
        {
            get { return ndScene.ndEvaluator; }
        }

        private LandScene ndLandScene
        {
            get { return ndScene.ndLandScene; }
        }

        #endregion

        #region FaceAdd

        /// <summary>
        /// Returns true only when a face was added, and only then are the viewport's faces
        /// reorganized and the project flagged as changed. The table may be replaced by its
        /// transpose on the way, and that transposed table is the one registered and drawn.
        /// </summary>
        internal bool FaceAdd()
        {
            bool bResult = false;
            bool bChartPie = false;
            bool bTranspose = false;
            try
            {
                EnumFaceType faceChart;
                EnumFaceType faceType = EnumFaceType.None;
                NodeFace ndFace;
                AnalyzerTable scTable = scAnalyzer.CurrentTable();
                // Reading the chart type also resets the combo to its first entry, so one choice
                // applies to a single add.
                faceChart = GetChartType(scTable.ndDiceGrid.ndTBarBottom);
                ndFace = scTable.ndFace;
                // The table's own face comes first; the viewport's current face is only the
                // fallback.
                if (ndFace==null)
                    ndFace = axViewPort.ndCurrentFace;
                if (ndFace==null)
                    ndHyperApp.CreateException(EnumStringTable.throw_face_selected);
                faceType = GearScene.GetFaceType(ndFace);

                // With no chart chosen, the kind of face toggles: a bar face of either kind asks
                // for a pie, and a pie face asks for a bar. Any other face keeps None, which adds
                // a plain table face below.
                if (faceChart==EnumFaceType.None)
                    if (faceType==EnumFaceType.FaceBar || 
                        faceType==EnumFaceType.FaceBar2)
                        faceChart = EnumFaceType.FacePie;
                    else
                    if (faceType==EnumFaceType.FacePie)
                        faceChart = EnumFaceType.FaceBar;

                // A color column is dropped before any branch, so it reaches neither a table face
                // nor a transpose.
                if (scTable.scField.ExistKey(ConstScene.ColorCol))
                    scTable.ColumnRemove(ConstScene.ColorCol);
                if (faceChart==EnumFaceType.None)
                    bResult = AddFaceTable(scTable);
                else
                {
                    // The branches run in order and the first match wins. Example: a FaceBar face
                    // with no combo choice gets FacePie, so it matches the second branch and is
                    // inverted and transposed. bChartPie stays false, so the table goes to
                    // AddFaceChartBar with FacePie as its type.
                    if (faceType==EnumFaceType.FacePie && faceChart==EnumFaceType.FaceBar2)
                        scTable.atRange = scTable.InverseRange();
                    else
                    if (faceType==EnumFaceType.FaceBar && faceChart==EnumFaceType.FacePie)
                    {
                        scTable.atRange = scTable.InverseRange();
                        scTable = scTable.Transpose(sollalix_DataType.String);
                        bTranspose = true;
                    }
                    else
                    if (faceType==EnumFaceType.FaceBar && faceChart==EnumFaceType.FaceBar2)
                    {
                        scTable = scTable.Transpose(sollalix_DataType.String);
                        bTranspose = true;
                    }
                    else
                    if (faceChart==EnumFaceType.FacePie)
                    {
                        bChartPie = true;
                        scTable.atRange = EnumRange.ByCol;
                    }
                    else
                    if (faceChart==EnumFaceType.ChartBar || faceType==EnumFaceType.FacePie)
                    {
                        scTable.atRange = scTable.InverseRange();
                        scTable = scTable.Transpose(sollalix_DataType.String);
                        bTranspose = true;
                    }
                    else
                    if (faceChart == EnumFaceType.FaceBar || faceType==EnumFaceType.FaceBar)
                    {
                        // These are the default positions of the percent and total columns after
                        // the transpose. When those fields exist, each position is the field's
                        // order minus one; for example, a PercentCol with atOrder 4 gives colper
                        // 3. The renames after the transpose put those names back on the matching
                        // columns.
                        int colper = 2;
                        int coltcl = 1;                        
                        if (scTable.scField.ExistKey(ConstScene.PercentCol))
                            colper = scTable.scField[ConstScene.PercentCol].atOrder - 1;
                        if (scTable.scField.ExistKey(ConstScene.TotalCol))
                            coltcl = scTable.scField[ConstScene.TotalCol].atOrder - 1;
                        scTable = scTable.Transpose(sollalix_DataType.String);
                        scTable.ColumnRename(colper, ConstScene.PercentCol);
                        scTable.ColumnRename(coltcl, ConstScene.TotalCol);
                        // Only an explicit FaceBar stays a bar, read by row. Any other choice
                        // reaching this branch from a FaceBar face becomes a pie, read by column.
                        bTranspose = faceChart == EnumFaceType.FaceBar;
                        bChartPie = !bTranspose;
                        scTable.atRange = bTranspose ? EnumRange.ByRow : EnumRange.ByCol;
                    }
                    // FaceBar2 always ends as a bar chart with the range the branch above set
                    // inverted; this overrides bChartPie. A pie face's branch inverted it first,
                    // so a pie keeps its own range and is not transposed.
                    if (faceChart == EnumFaceType.FaceBar2)
                    {
                        bChartPie = false;
                        bTranspose = true;
                        scTable.atRange = scTable.InverseRange();
                    }
                    // If no branch set either flag, for example a FaceTable face with FaceTable
                    // chosen, nothing is added and the result stays false.
                    if (bChartPie)
                        bResult = AddFaceChartPie(scTable);
                    else
                    if (bTranspose)
                        bResult = AddFaceChartBar(scTable, faceChart);
                }

                if (bResult)
                {
                    axViewPort.FaceOrganizer(rcFace, true);
                    ndLandScene.atProjectAltered = true;
                }
            }
            catch (Exception e)
            {
                // Failures are shown here under this method's name, not passed to the caller.
                ndScreen.ShowException(e, Name, "FaceAdd");
            }
            
            return bResult;
        }

        /// <summary>
        /// Builds the table face with a given face count, without dividing the table or registering
        /// it with the analyzer.
        /// </summary>
        internal bool AddFaceTable(AnalyzerTable parTable, int parNumFaces)
        {
            return (ndAnalyzerFace.AddFaceTable(parTable, parNumFaces));
        }

        /// <summary>
        /// The count that Divide returns becomes the number of faces. The table is registered, and
        /// so renamed to a unique key, before its face is built.
        /// </summary>
        internal bool AddFaceTable(AnalyzerTable parTable)
        {
            bool bResult = false;
            try
            {
                int nDividers = parTable.Divide();
                scAnalyzer.Add(parTable);                
                bResult = ndAnalyzerFace.AddFaceTable(parTable, nDividers);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "AddFaceTable");
            }
            return bResult;
        }

        /// <summary>
        /// Registers and renames the table, then builds the pie from it. Returns false if the build
        /// fails or throws.
        /// </summary>
        internal bool AddFaceChartPie(AnalyzerTable parAnalyzerTable)
        {
            bool bResult = false;
            try
            {
                scAnalyzer.Add(parAnalyzerTable);
                bResult = ndAnalyzerFace.AddFaceChartPie(parAnalyzerTable);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "AddFaceChartPie");
            }

            return bResult;
        }

        /// <summary>
        /// Same order for bars: register the table, then build the face against the scene's rcFace
        /// with parModelType as the chart kind.
        /// </summary>
        internal bool AddFaceChartBar(AnalyzerTable parAnalyzerTable, EnumFaceType parModelType)
        {
            bool bResult = false;
            try
            {
                scAnalyzer.Add(parAnalyzerTable);
                bResult = ndAnalyzerFace.AddFaceChartBar(parAnalyzerTable, rcFace, parModelType);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "AddFaceChartBar");
            }


            return bResult;
        }

        /// <summary>
        /// Returns None when the toolbar has no tbarAddChart combo or the lookup throws. Otherwise
        /// it returns the selected entry's name parsed as an EnumFaceType.
        /// </summary>
        private EnumFaceType GetChartType(RawPanel parToolBar)
        {
            EnumFaceType eftResult = EnumFaceType.None;
            try
            {
                RawComboBox cbAddChart = parToolBar.FindByName<RawComboBox>("tbarAddChart");

                if (cbAddChart!=null)
                {
                    eftResult = GearBase.ParseEnum<EnumFaceType>(
                        cbAddChart.ParseSelected().atName);
                    cbAddChart.atIndex = 0;
                }
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "GetChartType");
            }

            return eftResult;
        }

        #endregion

        #region Basic_BaseMethods

        public DiceFaceAdd(HyperAnalyzerScene parScene)
            : base()
        {
            ndScene = parScene;
        }

        /// <summary>
        /// Drops the scene link. After this, every member that reads through ndScene fails.
        /// </summary>
        public virtual void Close()
        {
            ndScene = null;
        }

        #endregion BaseMethods
    }
}
