using System;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using Xunit;

namespace Model.Tests
{
    /// <summary>
    /// The HyperAnalyzer's application file as the build lays it out, and its plain-sheet analysis (NodeSheet.CreateCube) on the Model's table calls it
    /// is made of: distinct row and column values, a filtered sum per cell, then the total column
    /// and total row its chart faces are drawn from.
    /// </summary>
    [Collection("Program model")]
    public class AnalysisTests
    {
        [Fact]
        public void PlainSheet_CubeSumsByRowAndColumn()
        {
            SectorField scSheet = new SectorField();
            scSheet.Add("Region", "Region", sollalix_DataType.String);
            scSheet.Add("Year", "Year", sollalix_DataType.String);
            scSheet.Add("Amount", "Amount", sollalix_DataType.Double).atFormat = "N";
            RawTable tbSheet = new RawTable("Sheet_1", scSheet);
            foreach (object[] arRow in new[] { new object[] { "North", "2020", 10d }, new object[] { "North", "2021", 20d },
                new object[] { "South", "2020", 5d }, new object[] { "South", "2020", 7d }, new object[] { "South", "2021", 3d } })
            {
                RawRow ndRow = tbSheet.scRow.Create();
                for (int i = 0; i < arRow.Length; i++) ndRow[i] = arRow[i];
                ndRow.SaveRow();
            }

            // As NodeSheet.CreateCube: the distinct years become the columns, the distinct regions
            // the rows, and each cell sums the amounts of the sheet rows matching both.
            RawTable tbCol = tbSheet.ndViewer.ParseTable(true, "Year");
            RawTable tbRow = tbSheet.ndViewer.ParseTable(true, "Region");
            SectorField scCube = new SectorField();
            scCube.Add("Col0", "");
            foreach (RawRow ndCol in tbCol.scRow.ArrayNode())
            {
                NodeField ndField = new NodeField("Col" + scCube.ndCount) { atLabel = ndCol.ValueStr(0), atDataType = sollalix_DataType.Double, atFormat = "N" };
                scCube.Add(ndField);
            }
            RawTable tbCube = new RawTable(tbSheet.atName, scCube);
            for (int i = 0; i < tbRow.scRow.ndCount; i++)
            {
                RawRow ndRow = tbCube.scRow.Create();
                ndRow[0] = tbRow[i].Value(0);
                for (int j = 0; j < tbCol.scRow.ndCount; j++)
                    ndRow[j + 1] = tbSheet.Compute("Sum([Amount])", tbRow.scField[0].atName + " = " + tbRow[i].ValueSql(0) + " AND " + tbCol.scField[0].atName + " = " + tbCol[j].ValueSql(0));
                ndRow.SaveRow();
            }
            // As CreateCube: the total column (each row's sum), then the total row.
            scCube.Add(new NodeField("hpa_cc_tcl_0001") { atLabel = "Total", atDataType = sollalix_DataType.Double, atInputType = sollalix_Input.TextBox, atExpression = "=AggregateRow(Sum)", atExpRange = "1:-1", atFormat = "N" });
            scCube.Add(new NodeField("hpa_cc_trw_0001") { atLabel = "Total", atDataType = sollalix_DataType.Double, atInputType = sollalix_Input.TextBox, atExpression = "=AggregateCol(Sum)", atExpRange = "1:-1", atFormat = "N" });
            RawTable tbResult = tbCube.Calculate(true);

            Assert.Equal(new[] { "2020", "2021" }, new[] { tbResult.scField[1].atLabel, tbResult.scField[2].atLabel });
            Assert.Equal("South", tbResult[1].ValueStr(0));
            Assert.Equal(new[] { 12d, 3d, 15d }, new[] { tbResult[1].ValueDbl(1), tbResult[1].ValueDbl(2), tbResult[1].ValueDbl("hpa_cc_tcl_0001") });
            Assert.Equal(30d, tbResult[0].ValueDbl("hpa_cc_tcl_0001"));
            // The total row closes the table; its grand total counts the data only, not the mark
            // the total row carries.
            Assert.Equal(3, tbResult.scRow.ndCount);
            Assert.Equal(new[] { 22d, 23d, 45d }, new[] { tbResult[2].ValueDbl(1), tbResult[2].ValueDbl(2), tbResult[2].ValueDbl("hpa_cc_tcl_0001") });
        }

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
