using System.IO;
using System.Linq;
using SOLLALIX.Model_AppXml;
using Xunit;

namespace Model.Tests
{
    /// <summary>
    /// The HyperAnalyzer's application file as the build lays it out.
    /// </summary>
    [Collection("Program model")]
    public class AnalysisTests
    {
        [Fact]
        public void AnalyzerApp_ShipsWhatTheSceneLooksUp()
        {
            string sProgram = ProgramDataTests.ProgramFolder();
            FileApplication ndApp = new FileApplication(Path.Combine(sProgram, "Analyzer/HyperAnalyzer.xml"), true);

            // The dialogs are read as the markup text of their interface node.
            string sStart = ndApp.scInterface["FlatStartSession"].atContent;
            foreach (string sName in new[] { "Plain", "Cube", "FlatRight", "OpenLocal", "OpenRemote", "DataAxis", "FlatFileArea" })
                Assert.Contains("Name=\"" + sName + "\"", sStart);
            string sPlain = ndApp.scInterface["PlainSheetOptions"].atContent;
            foreach (string sName in new[] { "cmbFieldToRow", "cmbFieldToCol", "cmbFieldAggregate", "PlainSheetOk" })
                Assert.Contains("Name=\"" + sName + "\"", sPlain);

            // The scene menu (BurgerMenu): its selector, area and the tabs FlatSceneMenu answers.
            string sMenu = ndApp.scInterface["FlatSceneMenu"].atContent;
            foreach (string sName in new[] { "FlatMenuLeft", "FlatMenuArea", "ActConfig", "ActExit" })
                Assert.Contains("Name=\"" + sName + "\"", sMenu);

            // The desktop and result toolbars.
            foreach (string sBar in new[] { "bar01", "bar02", "bar11", "bar12" })
                Assert.NotEmpty(ndApp.scMenu.GetMenuOptions(sBar));
            // The chart-type combo rests on its first entry (None), where FaceAdd sets it back.
            Assert.Equal("SelectedIndex:0", ndApp.scMenu.GetMenuOptions("bar12").Single(n => n.atName == "tbarAddChart").atParams);

            var scStyle = ndApp.scInterface.GetStyle<NodeStyle>("DefaultStyle");
            foreach (string sStyle in new[] { "Bar_Average", "Bar_Grid", "Bar_StdDev", "Bar_Serie", "Pie_Serie" })
                Assert.True(scStyle.ExistKey(sStyle), sStyle);
            Assert.NotEmpty(scStyle.ValueAs<NodeStyle>("Pie_Serie").atExtraParam);

            string[] arStartUp = ndApp["SectorStartUp"].ArrayNode().Select(n => n.ValueStr("Action")).ToArray();
            Assert.Equal(new[] { "tbarFaceAdd", "tbarChartAdd", "tbarChartAdd" }, arStartUp);
        }
    }
}
