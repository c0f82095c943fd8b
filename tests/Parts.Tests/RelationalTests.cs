using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using HyperRelational;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using SOLLALIX.View_Control;
using Xunit;
using static TestSupport;

namespace Parts.Tests
{
    /// <summary>
    /// HyperRelational's jobs that hold no WPF type: a CSV, JSON or XML file read into the project's
    /// tables, and a database opened through the providers the program ships, against the live
    /// MariaDB/PostgreSQL of .ci/run (HC_MYSQL, HC_PGSQL, localhost by default).
    /// </summary>
    [Collection("Program model")]
    public class RelationalTests
    {
        [Fact]
        public void Csv_FileBecomesOneTableNamedAfterIt()
        {
            string sFile = TempFile(".csv", "Item,Price\nPen,2.5\n\"Ink, blue\",4\n");
            RawTable[] arTable = TextTable.Parse(sFile);
            Assert.Single(arTable);
            Assert.Equal(Path.GetFileNameWithoutExtension(sFile), arTable[0].atName);
            Assert.Equal(2, arTable[0].scRow.ndCount);
            Assert.Equal("Ink, blue", arTable[0][1].ValueStr("Item"));
        }

        /// <summary>
        /// A text import's tables calculated as RelationalManager.AlterTableByAppAsync does, then each
        /// laid out in turn as a face's grid page is (FlatDataSheet.FillDataGrid through the
        /// application's render, on a blank page where the start's style init is not run); the pages.
        /// </summary>
        private static string Grid(RawTable[] parTable)
        {
            XamlConstant.atPageTemplate ??= new XamlUserControl().atXmlDocument;
            DiceRender ndRender = new DiceRender(new FileApplication(RepoFile("004_HyperRelational", "data", "Relational", "HyperRelational.xml"), true).scInterface);
            return string.Concat(parTable.Select(t => ndRender.ParseTable(t.Calculate(true), 0, t.scRow.ndCount).atXmlDocument));
        }

        /// <summary>
        /// A JSON data file, as the Json button's pick reaches the text import (RelationalDlgNew
        /// FileTextStart, then SceneImport.TextAsync), calculated and laid out; a later object's own
        /// key (City) adds its column.
        /// </summary>
        [Fact]
        public void Json_EachArrayBecomesATable()
        {
            string sFile = TempFile(".json", "{\"Customer\":[{\"Id\":1,\"Name\":\"Rossi\"},{\"Id\":2,\"Name\":\"Bianchi\",\"City\":\"Roma\"}],\"Orders\":[{\"CustId\":1,\"Item\":\"Pen\"}]}");
            RawTable[] arTable = TextTable.Parse(sFile);
            Assert.Equal(new[] { "Customer", "Orders" }, arTable.Select(t => t.atName).ToArray());
            Assert.Equal(2, arTable[0].scRow.ndCount);
            Assert.Equal("Bianchi", arTable[0][1].ValueStr("Name"));
            Assert.Equal("Roma", arTable[0][1].ValueStr("City"));
            Assert.Equal("Pen", arTable[1][0].ValueStr("Item"));
            Assert.Contains("<Span>Roma</Span>", Grid(arTable));
        }

        /// <summary>
        /// An XML data file, as the Xml button's pick reaches the text import.
        /// </summary>
        [Fact]
        public void Xml_EachNodeNameBecomesATable()
        {
            string sFile = TempFile(".xml", "<Shop><Customer Id=\"1\" Name=\"Rossi\"/><Orders CustId=\"1\" Item=\"Pen\"/><Orders CustId=\"1\" Item=\"Ink\"/></Shop>");
            RawTable[] arTable = TextTable.Parse(sFile);
            Assert.Equal(new[] { "Customer", "Orders" }, arTable.Select(t => t.atName).ToArray());
            Assert.Equal(2, arTable[1].scRow.ndCount);
            Assert.Equal("Ink", arTable[1][1].ValueStr("Item"));
        }

        /// <summary>
        /// The scene's shipped application XML holds the menus and toolbars the scene and its forms
        /// look up, and the table definitions with the columns the scene writes into them.
        /// </summary>
        [Fact]
        public void ShippedApplication_HoldsTheMenusAndTablesTheSceneReads()
        {
            RawXml ndApp = GearXml.ParseFile(RepoFile("004_HyperRelational", "data", "Relational", "HyperRelational.xml"));
            SectorMenu scMenu = new SectorMenu(ndApp["SectorMenu"]);
            // The burger menu, the desktop bar, the result bars.
            foreach (string sMenu in new[] { "MainMenu", "bar01", "bar13", "bar14" })
                Assert.NotEmpty(scMenu.GetMenuOptions(sMenu));
            // The database table list's edit form (ToolBarEdit bar12) adds its table to the scene.
            Assert.Contains(scMenu.GetMenuOptions("bar12"), m => m.atName == "tbarDbTableAdd");
            Assert.NotNull(scMenu.GetMenuOption("mnuDataMan"));

            SectorTable scTable = new SectorTable(ndApp["SectorTable"]);
            void Columns(string parTable, params string[] parColumn)
            {
                string[] arKey = new RawTable(scTable[parTable]).scColumn.ArrayKey();
                foreach (string sColumn in parColumn) Assert.Contains(sColumn, arKey);
            }
            Columns("tbiSharedTable", "TableName", "TableType", "RowCount", "ColCount", "Loaded");
            Columns("tbiTableCurProps", "Name", "Value");
            Columns("tbiSharedRelation", "TabName1", "PKey", "TabName2", "FKey", "DisplayField");
            Columns("tbiTableSchema", "FieldName", "FieldLabel", "DataType", "FieldOrder");
            Columns("tbiAppProps", "Title", "StartClass", "AssemblyPath", "StartData");
            Columns("tbiMenuMan", "id", "Name", "ParentId", "Enabled");
            Assert.NotNull(scTable["tbiDatabaseTable"]);
            // A row clicked in an editor grid opens its edit form, whose toolbar (ToolBarEdit) holds
            // the save (EditApply) and the way back to the grid (hcDataGrid).
            foreach (string sTable in new[] { "tbiAppProps", "tbiStartUp", "tbiMenuMan", "tbiSharedRelation", "tbiSharedTable", "tbiTableCurProps", "tbiTableSchema" })
            {
                string[] arButton = scMenu.GetMenuOptions(new RawTable(scTable[sTable]).ndKeyValue.ValueStr("ToolBarEdit")).Select(m => m.atName).ToArray();
                Assert.Contains("EditApply", arButton);
                Assert.Contains("hcDataGrid", arButton);
            }
            // The application properties grid (AppPropsDataGrid) saves the application from its
            // result toolbar (ToolBarResult).
            Assert.Contains(scMenu.GetMenuOptions(new RawTable(scTable["tbiAppProps"]).ndKeyValue.ValueStr("ToolBarResult")), m => m.atName == "tbarExportSchema");
        }

        /// <summary>
        /// The program's model on the shipped config (its data folder, the user template copied as on
        /// a first start, its location not known), as the scene's imports and connect reach it; its
        /// errors are thrown.
        /// </summary>
        private class ShippedModel : SOLLALIX.Axis_Core.AxisModel
        {
            public ShippedModel(FileLauncher parLauncher) { scLauncher = parLauncher; }
            public override string ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo) { throw parErr; }
        }

        private static void WithModel(Action<ShippedModel> parTest)
        {
            string sConfig = RepoFile("003_HyperCubeProgram", "data", "HyperCube.config.xml");
            FileLauncher ndLauncher = new FileLauncher(sConfig);
            ShippedModel ndModel = new ShippedModel(ndLauncher);
            GearModelCore.Init(ndModel, Path.GetDirectoryName(sConfig), "hctmp");
            try
            {
                Assert.True(ndLauncher.Init(Directory.CreateTempSubdirectory().FullName, ""));
                parTest(ndModel);
            }
            finally { GearModelCore.Close(); }
        }

        /// <summary>
        /// The WorkBook button's import (ExcelInterop.ReadXlsx: AxisModel.ParseBookAsync, with the
        /// number formats of the shipped Interop.xml and the workbook's own) of a two-sheet workbook,
        /// each sheet then laid out.
        /// </summary>
        [Fact]
        public void Xlsx_BookThroughShippedFormats()
        {
            const string c_main = "xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"";
            string Rel(int parId) => $"<Relationship Id=\"rId{parId}\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet{parId}.xml\"/>";
            string sFile = TempZip(".xlsx",
                "xl/workbook.xml", $"<workbook {c_main} xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Prices\" sheetId=\"1\" r:id=\"rId1\"/><sheet name=\"Dates\" sheetId=\"2\" r:id=\"rId2\"/></sheets></workbook>",
                "xl/_rels/workbook.xml.rels", $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">{Rel(1)}{Rel(2)}</Relationships>",
                "xl/sharedStrings.xml", $"<sst {c_main}><si><t>Item</t></si><si><t>Price</t></si><si><t>Pen</t></si><si><t>Day</t></si></sst>",
                "xl/styles.xml", $"<styleSheet {c_main}><numFmts><numFmt numFmtId=\"164\" formatCode=\"#,##0.00_);(#,##0.00)\"/></numFmts><cellXfs><xf numFmtId=\"0\"/><xf numFmtId=\"14\"/><xf numFmtId=\"164\"/></cellXfs></styleSheet>",
                "xl/worksheets/sheet1.xml", $"<worksheet {c_main}><sheetData><row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c><c r=\"B1\" t=\"s\"><v>1</v></c></row><row r=\"2\"><c r=\"A2\" t=\"s\" s=\"0\"><v>2</v></c><c r=\"B2\" s=\"2\"><v>1234.5</v></c><c r=\"C2\" s=\"0\"/></row></sheetData></worksheet>",
                "xl/worksheets/sheet2.xml", $"<worksheet {c_main}><sheetData><row r=\"1\"><c r=\"A1\" t=\"s\"><v>3</v></c></row><row r=\"2\"><c r=\"A2\" s=\"1\"><v>45293</v></c></row></sheetData></worksheet>");
            WithModel(ndModel =>
            {
                ZipFileXlsx zpBook = new ZipFileXlsx(sFile);
                RawTable[] arTable = ndModel.ParseBookAsync<RawTable>(null, zpBook, true, true, 255).Result;
                zpBook.Close();
                Assert.Equal(new[] { "Prices", "Dates" }, arTable.Select(t => t.atName));
                Assert.Equal("Item", arTable[0].scField["A"].atLabel);
                // A blank cell in a column that row 0 lacks is left out with its column.
                Assert.Equal("Pen", arTable[0][0].ValueStr("A"));
                Assert.Equal(new DateTime(2024, 1, 2), arTable[1][0].Value("A"));
                // The workbook's own mask: its first section, thousands comma kept, "_)" only a pad.
                Assert.Contains("<Span>1,234.50</Span>", Grid(arTable));
            });
        }

        /// <summary>
        /// A connection file read by the dialog (FlatDialog.ImportFromFile), opened as the connect does
        /// (DiceDatabase.InitAsync, HyperApplication.OpenEdgeSql: AxisModel.CreateEdgeSqlAsync with
        /// RelationalNodeData's connection string and, for url, the provider the dialog's
        /// atRemoteConnId names); then what the scene reads of it: the listed tables with their rows
        /// (LoadTableList), the relations (SetMasterDetail), the burger menu's table list
        /// (GetTablesAsync, whose TABLE_NAME the row's edit form adds, DbTableAsync) and a statement
        /// of the SQL console.
        /// </summary>
        private static void DatabaseJob(string parConnection)
        {
            WithModel(ndModel =>
            {
                FlatDialog ndDialog = new FlatDialog(null, null);
                Assert.True(ndDialog.ImportFromFileAsync<RelationalOrigin>(TempFile(".json", "{\"SectorSourceData\": {\"NodeSourceData\": [{\"id\": \"db\", " + parConnection + "}]}}")).Result);
                RelationalNodeData ndConn = ((RelationalOrigin)ndDialog.scOrigin)[0];
                IEdgeSql ndEdge = ndModel.CreateEdgeSqlAsync(ndConn.atEdgeSql, ndConn.ConnString(), ndConn.atEdgeSql == "url" ? ndConn.atDatabase : null).Result;
                ndEdge.Execute("DROP TABLE IF EXISTS rel_orders");
                ndEdge.Execute("DROP TABLE IF EXISTS rel_customer");
                ndEdge.Execute("CREATE TABLE rel_customer (id INT PRIMARY KEY, name VARCHAR(20))");
                ndEdge.Execute("CREATE TABLE rel_orders (id INT PRIMARY KEY, cust_id INT, item VARCHAR(20), FOREIGN KEY (cust_id) REFERENCES rel_customer(id))");
                ndEdge.Execute("INSERT INTO rel_customer VALUES (1, 'Rossi')");
                ndEdge.Execute("INSERT INTO rel_orders VALUES (10, 1, 'Pen')");

                Assert.Equal("Pen", ndEdge.ArrayTable(sollalix_DbSchema.Table, 1000).Single(t => t.atName == "rel_orders")[0].ValueStr("item"));
                SectorRelation scRelation = new SectorRelation(GearXml.CreateFile("SectorRelation"));
                Assert.True(scRelation.LoadRelation(ndEdge.DbSchema(sollalix_DbSchema.Relation, null, null)));
                Assert.Contains(scRelation.ArrayNode(), r => r.atTabName1 == "rel_customer" && r.atTabName2 == "rel_orders");

                RawTable ndList = ndEdge.DbSchemaAsync(sollalix_DbSchema.Table, null, null).Result;
                Assert.Contains(ndList.scRow.ArrayNode(), r => r.ValueStr("TABLE_NAME") == "rel_orders");
                Assert.Equal("Pen", ndEdge.SelectCommandAsync("*", "rel_orders", "", "", 1000, true).Result[0].ValueStr("item"));
                RawTable ndResult = ndEdge.ExecuteSelect("SELECT c.name, o.item FROM rel_customer c JOIN rel_orders o ON o.cust_id = c.id", false);
                Assert.Equal("Rossi", ndResult[0].ValueStr("name"));
                ndEdge.Close();
            });
        }

        /// <summary>
        /// The connection file's fields for a driver, from a server's connection string.
        /// </summary>
        private static string Connection(string parDriver, string parConn)
        {
            DbConnectionStringBuilder ndConn = new DbConnectionStringBuilder { ConnectionString = parConn };
            string Key(params string[] parKey) => parKey.Where(ndConn.ContainsKey).Select(k => ndConn[k].ToString()).First();
            return $"\"EdgeSql\": \"{parDriver}\", \"Server\": \"{Key("server", "host")}\", \"Database\": \"{Key("database")}\", \"Uid\": \"{Key("uid", "username")}\", \"Pwd\": \"{Key("pwd", "password")}\"";
        }

        [Fact]
        public void MariaDb_OpenThroughShippedProvider() { DatabaseJob(Connection("MySql", MySqlConn)); }

        [Fact]
        public void PostgreSql_OpenThroughShippedProvider() { DatabaseJob(Connection("PostGres", PgSqlConn)); }

        /// <summary>
        /// A url connection: the data server stand-in on the live MariaDB, whose provider (MySql) the
        /// connection's Database field names.
        /// </summary>
        [Fact]
        public void Url_OpensMariaDbThroughTheDataServer()
        {
            string sUrl = $"http://127.0.0.1:{LocalHttp.FreePort()}/";
            using DataServer.DataServer srv = new DataServer.DataServer(sUrl, Path.GetTempPath(), MySqlConn);
            DatabaseJob($"\"EdgeSql\": \"url\", \"Server\": \"{sUrl}\", \"Database\": \"MySql\"");
        }
    }
}
