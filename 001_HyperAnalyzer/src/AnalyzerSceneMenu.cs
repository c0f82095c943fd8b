/*
 * A scene menu for the analyzer scene. The constructor hands the scene to FlatSceneMenu, and the
 * getters give back the base scene as a HyperAnalyzerScene (null if it is another type) and reach
 * the application's render through it.
 */
namespace HyperAnalyzer
{
    using SOLLALIX.Axis_Flatland;
    using SOLLALIX.View_AppXml;
    using SOLLALIX.View_Control;

    public class AnalyzerSceneMenu : FlatSceneMenu
    {
        #region Vars
        private const string Name = "AnalyzerSceneMenu";

        #endregion

        #region Labels

        private const string c_export = "FlatExport";

        #endregion

        #region Gets

        internal HyperAnalyzerScene ndHyperScene
        {
            get { return base.ndHyperScene as HyperAnalyzerScene; }
        }

        private DiceRender ndCubeRender
        {
            get { return ndHyperScene.ndSollaLixScene.ndHyperApp.ndRender; }
        }
        #endregion
        #region BaseMethods

        public AnalyzerSceneMenu(HyperAnalyzerScene parHyperScene)
            : base(parHyperScene)
        { }
        #endregion BaseMethods
    }

}
