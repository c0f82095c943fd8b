/*
 * Drives the analyzer's work scene: it owns the SectorAnalyzer that holds the project's cubes and
 * sheets, and AnalyzerDlgNew also replaces that sector when it loads new data. ProjectOpen creates
 * a new sector and rebuilds every chart face from its table. Toolbar and desktop commands go
 * either to the AnalyzerEvaluator or to the base scene. ShiftScene creates the new-project dialog
 * on first use and reuses it, and Close shuts the dialog, the sector and the evaluator before the
 * base scene.
 */
using System;
using SOLLALIX;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;
using SOLLALIX.View_Action;

namespace HyperAnalyzer
{
    public class HyperAnalyzerScene : InteractWorkScene
    {
        new private const string Name = "HyperAnalyzerScene";

        /// <summary>
        /// Returns the evaluator that Init creates, cast with "as", so it is null if the base holds
        /// another type.
        /// </summary>
        internal new AnalyzerEvaluator ndEvaluator
        {
            get
            {
                return base.ndEvaluator as AnalyzerEvaluator;
            }
        }

        /// <summary>
        /// A direct cast: a null dialog passes through as null, but a dialog of another type
        /// throws.
        /// </summary>
        internal new AnalyzerDlgNew ndDlgNew
        {
            get
            {
                return (AnalyzerDlgNew)base.ndDlgNew;
            }
        }

        /// <summary>
        /// Shared with AnalyzerDlgNew, which reads it through its scene and may replace it when a
        /// sheet or cube is loaded.
        /// </summary>
        internal SectorAnalyzer scAnalyzer
        {
            get;
            set;
        }

        public override bool ProjectOpen(ZipFileProject parFileProject)
        {
            var noReturn = false;
            // Starts at -1 and is raised at the top of each loop pass, so it always equals the
            // position of ndFace in rcFace; for example, the third face gives 2.
            var noFace = -1;
            try
            {
                // A new analyzer sector is created for every opened project, and the sector of the
                // previous project is closed, so the indexer lookup below reads this project.
                this.scAnalyzer?.Close();
                this.scAnalyzer = new SectorAnalyzer(this);

                var ndChart = new AnalyzerChart(this);
                foreach (var ndFace in this.rcFace.ArrayNode())
                {
                    noFace++;
                    var aeFaceType = GearScene.GetFaceType(ndFace);
                    // Only chart faces are rebuilt from their tables; all other faces are left as
                    // loaded.
                    if (GearScene.IsFaceChart(aeFaceType))
                    {
                        var atTableId = ndFace.atTableId;
                        // The position is saved before the face is replaced and set back on the
                        // new chart, so rebuilt charts keep their place.
                        var noPosition = ndFace.atPosition;
                        var ndTable = this.scAnalyzer[atTableId];
                        switch (aeFaceType)
                        {
                            // Both bar types go through CreateChartBar with their own type, and
                            // any other chart face becomes a pie.
                            case EnumFaceType.FaceBar:
                                this.rcFace[noFace] = ndChart.CreateChartBar(this.rcFace, ndTable, EnumFaceType.FaceBar);
                                break;
                            case EnumFaceType.FaceBar2:
                                this.rcFace[noFace] = ndChart.CreateChartBar(this.rcFace, ndTable, EnumFaceType.FaceBar2);
                                break;
                            default:
                                this.rcFace[noFace] = ndChart.CreateChartPie(this.rcFace, ndTable);
                                break;
                        }

                        // A chart that cannot be built ends the loop with false, leaving faces
                        // already rebuilt in place and later ones as loaded.
                        if (this.rcFace[noFace] == null)
                        {
                            return noReturn;
                        }

                        this.rcFace[noFace].atPosition = noPosition;
                    }
                }

                noReturn = true;
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, HyperAnalyzerScene.Name, "ProjectOpen");
            }

            return noReturn;
        }

        public override bool FaceEdit()
        {
            return this.ndEvaluator.FaceEdit(this.axViewPort.ndCurrentFace);
        }

        public override bool FaceInfo(RawPoint parPoint)
        {
            return this.ndEvaluator.ShowInfo(this.axViewPort.ndCurrentFace, parPoint);
        }

        public override bool ShowDesktop(RawPoint parPoint)
        {
            var noReturn = false;
            
            try
            {
                var aeFaceType = GearScene.GetFaceType(this.axViewPort.ndCurrentFace);
                // Chart faces and non-chart faces both get the face toolbar; only a face that
                // passes IsChart but not IsFaceChart gets the chart toolbar.
                if (GearScene.IsFaceChart(aeFaceType))
                {
                    noReturn = this.axDesktop.ShowDesktop(parPoint.X, parPoint.Y, ndHyperApp, ConstScene.tBarFace);
                }
                else if (GearScene.IsChart(aeFaceType))
                {
                    noReturn = this.axDesktop.ShowDesktop(parPoint.X, parPoint.Y, ndHyperApp, ConstScene.tBarChart);
                }
                else
                {
                    noReturn = this.axDesktop.ShowDesktop(parPoint.X, parPoint.Y, ndHyperApp, ConstScene.tBarFace);
                }
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, HyperAnalyzerScene.Name, "ShowDesktop");
            }

            return noReturn;
        }

        public override bool SceneCommand(DiceCommand parCommand)
        {
            var noReturn = false;
            // Stays at the no-table marker unless a model is current in the viewport, so commands
            // that need a table can detect its absence.
            var atTableId = GearScene.c_notable;
            try
            {
                if (axViewPort.atCurrentModel)
                {
                    atTableId = this.axViewPort.ndCurrentFace.atTableId;
                }

                switch (parCommand.TestAction<EnumSceneBar>())
                {
                    case EnumSceneBar.ShiftSceneOK:
                        noReturn = this.ndDlgNew.ShiftSceneNew();
                        break;
                    case EnumSceneBar.tbarChartAdd:
                        noReturn = this.ndEvaluator.ChartAdd(parCommand as NodeStartUp);
                        break;
                    case EnumSceneBar.tbarFaceAdd:
                        noReturn = this.ndEvaluator.FaceAdd(parCommand as NodeStartUp);
                        break;
                    case EnumSceneBar.tbarChartSerie:
                        // Without a table, the chart-series command does nothing and returns
                        // false.
                        if (GearScene.IsNoTable(atTableId))
                        {
                            break;
                        }

                        noReturn = this.ndEvaluator.ShowInfo(EnumRange.None, atTableId);
                        break;
                    // Handled here with a false result so that it never reaches the base scene.
                    case EnumSceneBar.tbarConfigChart:
                        break;
                    default:
                        noReturn = base.SceneCommand(parCommand);
                        break;
                }
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, HyperAnalyzerScene.Name, "SceneCommand");
            }

            return noReturn;
        }

        public override bool DesktopCommand(DiceCommand parCommand)
        {
            var noReturn = false;
            try
            {
                switch (parCommand.TestAction<EnumSceneBar>())
                {
                    case EnumSceneBar.tbarByCol:
                        noReturn = this.ndEvaluator.ShowInfoByRowCol(EnumRange.ByCol);
                        break;
                    case EnumSceneBar.tbarByRow:
                        noReturn = this.ndEvaluator.ShowInfoByRowCol(EnumRange.ByRow);
                        break;
                    case EnumSceneBar.tbarChartSerie:
                        noReturn = this.ndEvaluator.ShowInfoByRowCol(EnumRange.None);
                        break;
                    case EnumSceneBar.BurgerMenu:
                        noReturn = ndEvaluator.BurgerMenu();
                        break;
                    default:
                        noReturn = base.DesktopCommand(parCommand);
                        break;
                }
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, HyperAnalyzerScene.Name, "DesktopCommand");
            }

            return noReturn;
        }

        public override FlatDialog ShiftScene(DiceCommand parCommand)
        {
            FlatDialog noReturn = null;
            try
            {
                switch (parCommand.ParseAction<sollalix_ShiftType>())
                {
                    // A new project (Start) and an added scene (Add) show the new-project
                    // dialog, created lazily and reused; the core sends Open for a saved project.
                    case sollalix_ShiftType.Start:
                        // The dialog is created only once and kept on the scene, so its state,
                        // including atTravelSucess, carries over between calls.
                        if (this.ndDlgNew == null)
                        {
                            SetDlgNew(new AnalyzerDlgNew(this));
                        }

                        if (this.ndDlgNew.FlatElement())
                        {
                            noReturn = this.ndDlgNew;
                        }

                        // Called whether or not FlatElement succeeded, and even when no dialog is
                        // returned.
                        ndDlgNew.HttpTextStart(parCommand);
                        break;
                    case sollalix_ShiftType.Add:
                        if (this.ndDlgNew == null)
                        {
                            SetDlgNew(new AnalyzerDlgNew(this));
                        }

                        if (this.ndDlgNew.FlatElement())
                        {
                            noReturn = this.ndDlgNew;
                        }

                        break;
                    case sollalix_ShiftType.Open:
                        // An opened project needs no dialog unless one is still travelling: the
                        // dialog is shown again only while its travel has not succeeded. A null
                        // return lets ProjectOpen rebuild the faces.
                        if (this.ndDlgNew != null && !this.ndDlgNew.atTravelSucess)
                        {
                            noReturn = this.ndDlgNew;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                // Marks the command as cancelled so the caller does not go on with a failed shift.
                parCommand.atCancel = true;
                this.ndScreen.ShowException(e, HyperAnalyzerScene.Name, "ShiftScene");
            }

            return noReturn;
        }

        public override bool Init()
        {
            var noReturn = false;
            try
            {
                // GearScene is initialised only after the evaluator's Init succeeds.
                if (this.Init(new AnalyzerEvaluator(this)))
                {
                    noReturn = GearScene.Init(ndScreen);
                }
            }
            catch (Exception e)
            {
                this.ndScreen.ShowException(e, HyperAnalyzerScene.Name, "Init");
            }

            return noReturn;
        }

        public override void Close()
        {
            // The dialog is closed before the sector it may have replaced. Setting scAnalyzer to
            // null afterwards means a later ProjectOpen does not close it a second time, and the
            // base scene is closed last.
            this.CloseDlgNew();
            this.scAnalyzer?.Close();
            this.scAnalyzer = null;
            ndEvaluator?.Close();
            base.Close();
        }
    }
}
