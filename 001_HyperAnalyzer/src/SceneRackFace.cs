/*
 * Adds faces to the scene's RackFace. Tables become textures, while bar and pie charts come from
 * an AnalyzerChart that this object creates in its constructor and closes in Close.
 */
namespace HyperAnalyzer
{
    using System;
    using SOLLALIX.Axis_Core;
    using SOLLALIX.Axis_Flatland;
    using SOLLALIX.Cube_3D;
    using SOLLALIX.Axis_Data;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Platform_3D;

    internal class SceneRackFace
    {
        private const string Name = "SceneRackFace";

        private HyperAnalyzerScene ndHyperScene { get; set; }

        private LandScreen ndScreen
        {
            get { return ndHyperScene.ndScreen; }
        }

        private RackFace rcFace
        {
            get { return ndHyperScene.rcFace; }
        }

        private AxisViewPort axViewPort
        {
            get { return ndHyperScene.axViewPort; }
        }

        private AxisProject axProject
        {
            get { return ndHyperScene.axProject; }
        }

        private AnalyzerChart ndChart { get; set; }

        #region Faces

        /// <summary>
        /// A table face is a texture the table draws of itself, in parNumFaces pieces, with
        /// ConstScene.ModelType as its model.
        /// </summary>
        internal bool AddFaceTable(AnalyzerTable parTable, int parNumFaces)
        {
            return (parTable.CreateTexture(
                axViewPort,
                rcFace,
                parNumFaces, 
                ConstScene.ModelType, 
                EnumFaceType.FaceTable));
        }

        /// <summary>
        /// The chart is built against parRcFace but always added to the scene's rcFace. A null face
        /// adds nothing and returns false.
        /// </summary>
        internal bool AddFaceChartBar(AnalyzerTable parAnalyzerTable, RackFace parRcFace, EnumFaceType parChartType)
        {
            bool bResult = false;
            try
            {
                DiceFace dfFace = ndChart.CreateChartBar(parRcFace, parAnalyzerTable, parChartType);

                if (dfFace!=null)
                {
                    rcFace.Add(dfFace);
                    bResult = true;
                }
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "AddFaceChartBar");
            }

            return bResult;
        }

        /// <summary>
        /// The table must first get its color column through AddColor; if that fails, no face is
        /// made.
        /// </summary>
        internal bool AddFaceChartPie(AnalyzerTable parAnalyzerTable)
        {
            bool bResult = false;
            try
            {
                if (!parAnalyzerTable.AddColor())
                    return false;
                DiceFace dfFace = ndChart.CreateChartPie(rcFace, parAnalyzerTable);
                rcFace.Add(dfFace);
                bResult = true;
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "AddFaceChartPie");
            }

            return bResult;
        }

        #endregion Faces

        #region Basic_BaseMethods

        internal SceneRackFace(HyperAnalyzerScene parHyperScene)
            : base()
        {
            ndHyperScene = parHyperScene;
            ndChart = new AnalyzerChart(ndHyperScene);
        }

        /// <summary>
        /// Closes the chart before dropping it and the scene; after this the object can add no more
        /// faces.
        /// </summary>
        internal virtual void Close()
        {
            ndChart.Close();
            ndChart = null;
            ndHyperScene = null;
        }

        #endregion BaseMethods
    }
}
