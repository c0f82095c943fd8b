using System;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using SOLLALIX.Model_AppXml;
using Xunit;

namespace Model.Tests
{
    /// <summary>
    /// The HyperAnalyzer's application file as the build lays it out, and its plain-sheet cube's
    /// join, read from the built plug-in.
    /// </summary>
    [Collection("Program model")]
    public class AnalysisTests
    {
        /// <summary>
        /// A plain sheet whose aggregate field is also its row or column field sums a "_Count"
        /// column of 1s (NodeSheet.LoadSectorCube). NodeSheet runs only inside a scene, so the
        /// join is read from the built plug-in: the count field is added to the table's columns
        /// (SectorColumn.Add), where the rows' 1s are written, not only to its field list.
        /// </summary>
        [Fact]
        public void PlainSheet_CountColumnJoinsTheTable()
        {
            using var peFile = new PEReader(File.OpenRead(Path.Combine(ProgramDataTests.ProgramFolder(), "PlugIn", "HyperAnalyzer.dll")));
            MetadataReader mdReader = peFile.GetMetadataReader();
            string TypeName(EntityHandle parType) => parType.Kind == HandleKind.TypeReference ? mdReader.GetString(mdReader.GetTypeReference((TypeReferenceHandle)parType).Name) : "";
            MethodDefinition mdLoad = mdReader.MethodDefinitions.Select(mdReader.GetMethodDefinition)
                .Single(m => mdReader.GetString(m.Name) == "LoadSectorCube" && mdReader.GetString(mdReader.GetTypeDefinition(m.GetDeclaringType()).Name) == "NodeSheet");
            int[] arAdd = mdReader.MemberReferences.Where(h => mdReader.GetString(mdReader.GetMemberReference(h).Name) == "Add" && TypeName(mdReader.GetMemberReference(h).Parent) == "SectorColumn")
                .Select(h => MetadataTokens.GetToken(h)).ToArray();
            byte[] arIL = peFile.GetMethodBody(mdLoad.RelativeVirtualAddress).GetILBytes();
            Assert.Contains(Enumerable.Range(0, arIL.Length - 4), i => arIL[i] == 0x6F && arAdd.Contains(BitConverter.ToInt32(arIL, i + 1)));
        }

        /// <summary>
        /// The cube's total-row marker (ConstScene.TotalRow, which AggregateCol sets to 1 on the
        /// Total row) is a hidden field in NodeSheet.CreateCube, so the visible fields the by-row
        /// and by-column analyses read (SelectByRow, SelectByCol, IsLastColumn) end on the Total
        /// column: by row, the shares divide by the row's Total, not by the marker, and add up to
        /// 100 %. Read from the built plug-in, as above.
        /// </summary>
        [Fact]
        public void Cube_TotalRowMarkerIsHidden()
        {
            using MethodIL ndCube = new MethodIL(Path.Combine(ProgramDataTests.ProgramFolder(), "PlugIn", "HyperAnalyzer.dll"), "NodeSheet", "CreateCube");
            int iInput = ndCube.Find(0x6F, "set_atInputType", ndCube.Find(0x72, "hpa_cc_trw_0001"));
            // ldc.i4.s 10: sollalix_Input.Hidden
            Assert.Equal(new byte[] { 0x1F, (byte)SOLLALIX.Model_Const.sollalix_Input.Hidden }, ndCube.arIL[(iInput - 2)..iInput]);
        }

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

            // The desktop and result toolbars, with the images their buttons are drawn from.
            foreach (string sBar in new[] { "bar01", "bar02", "bar11", "bar12" })
            {
                SectorMenu[] arOption = ndApp.scMenu.GetMenuOptions(sBar);
                Assert.NotEmpty(arOption);
                foreach (SectorMenu ndOption in arOption.Where(n => n.atImage.Length > 0))
                    Assert.True(File.Exists(Path.Combine(sProgram, ndOption.atImage)), ndOption.atImage);
            }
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
