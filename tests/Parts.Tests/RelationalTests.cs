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
		/// An XML data file, as the Xml button's pick reaches the text import, calculated and laid out.
		/// </summary>
		[Fact]
		public void Xml_EachNodeNameBecomesATable()
		{
			string sFile = TempFile(".xml", "<Shop><Customer Id=\"1\" Name=\"Rossi\"/><Orders CustId=\"1\" Item=\"Pen\"/><Orders CustId=\"1\" Item=\"Ink\"/></Shop>");
			RawTable[] arTable = TextTable.Parse(sFile);
			Assert.Equal(new[] { "Customer", "Orders" }, arTable.Select(t => t.atName).ToArray());
			Assert.Equal(2, arTable[1].scRow.ndCount);
			Assert.Equal("Ink", arTable[1][1].ValueStr("Item"));
			Assert.Contains("<Span>Ink</Span>", Grid(arTable));
		}

		[Fact]
		public void UnknownFile_GivesNoTable()
		{
			Assert.Null(TextTable.Parse(TempFile(".txt", "a,b\n1,2\n")));
		}

		/// <summary>
		/// A path under the repository's root (the folder of HyperCube.sln).
		/// </summary>
		internal static string RepoFile(params string[] parPath)
		{
			string sDir = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(sDir, "HyperCube.sln"))) sDir = Path.GetDirectoryName(sDir);
			return Path.Combine(new[] { sDir }.Concat(parPath).ToArray());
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
		/// A connection file read by the dialog (FlatDialog.ImportFromFile), then the
		/// shipped provider it names opened as AxisModel.CreateEdgeSqlAsync does, with the
		/// connection string RelationalNodeData builds.
		/// </summary>
		private static IEdgeSql Connect(string parDriver, string parConn)
		{
			RawXml ndConfig = GearXml.ParseFile(RepoFile("003_HyperCubeProgram", "data", "HyperCube.config.xml"));
			NodeEdgeSql ndNode = new SectorEdgeSql(ndConfig["SectorEdgeSql"])[parDriver];
			Assert.NotNull(ndNode);

			DbConnectionStringBuilder ndConn = new DbConnectionStringBuilder { ConnectionString = parConn };
			string Key(params string[] parKey) => parKey.Where(ndConn.ContainsKey).Select(k => ndConn[k].ToString()).First();
			string sFile = TempFile(".json", "{\"SectorSourceData\": {\"NodeSourceData\": [{\"id\": \"db\", \"EdgeSql\": \"" + parDriver
				+ "\", \"Server\": \"" + Key("server", "host") + "\", \"Database\": \"" + Key("database")
				+ "\", \"Uid\": \"" + Key("uid", "username") + "\", \"Pwd\": \"" + Key("pwd", "password") + "\"}]}}");
			FlatDialog ndDialog = new FlatDialog(null, null);
			Assert.True(ndDialog.ImportFromFileAsync<RelationalOrigin>(sFile).Result);
			RelationalOrigin scOrigin = (RelationalOrigin)ndDialog.scOrigin;
			Assert.Equal(parDriver, scOrigin[0].atEdgeSql);

			IEdgeSql ndEdge = GearReflection.CreateEdgeSql(ndNode.atEdgeClass);
			Assert.True(ndEdge.InitAsync(ndNode, scOrigin[0].ConnString()).Result);
			return ndEdge;
		}

		/// <summary>
		/// DiceDatabase's steps: the table list (InitAsync), a table's rows (DbTableAsync), the
		/// relations that SetMasterDetail links; then a statement of the SQL console.
		/// </summary>
		private static void DatabaseJob(string parDriver, string parConn)
		{
			IEdgeSql ndEdge = Connect(parDriver, parConn);
			ndEdge.Execute("DROP TABLE IF EXISTS rel_orders");
			ndEdge.Execute("DROP TABLE IF EXISTS rel_customer");
			ndEdge.Execute("CREATE TABLE rel_customer (id INT PRIMARY KEY, name VARCHAR(20))");
			ndEdge.Execute("CREATE TABLE rel_orders (id INT PRIMARY KEY, cust_id INT, item VARCHAR(20), FOREIGN KEY (cust_id) REFERENCES rel_customer(id))");
			ndEdge.Execute("INSERT INTO rel_customer VALUES (1, 'Rossi')");
			ndEdge.Execute("INSERT INTO rel_orders VALUES (10, 1, 'Pen')");

			// The burger menu's table list (DiceDatabase.GetTablesAsync), whose TABLE_NAME the row's
			// edit form adds to the scene (RDBMSEdit.tbarDbTableAdd).
			RawTable ndList = ndEdge.DbSchemaAsync(sollalix_DbSchema.Table, null, null).Result;
			Assert.Contains(ndList.scRow.ArrayNode(), r => r.ValueStr("TABLE_NAME") == "rel_orders");

			RawTable[] arTable = ndEdge.ArrayTable(sollalix_DbSchema.Table, 0);
			Assert.Contains("item", arTable.Single(t => t.atName == "rel_orders").scColumn.ArrayKey());
			Assert.Equal("Pen", ndEdge.SelectCommandAsync("*", "rel_orders", "", "", 1000, true).Result[0].ValueStr("item"));

			SectorRelation scRelation = new SectorRelation(GearXml.CreateFile("SectorRelation"));
			Assert.True(scRelation.LoadRelation(ndEdge.DbSchema(sollalix_DbSchema.Relation, null, null)));
			Assert.Contains(scRelation.ArrayNode(), r => r.atTabName1 == "rel_customer" && r.atTabName2 == "rel_orders");

			RawTable ndResult = ndEdge.ExecuteSelect("SELECT c.name, o.item FROM rel_customer c JOIN rel_orders o ON o.cust_id = c.id", false);
			Assert.Equal("Rossi", ndResult[0].ValueStr("name"));
			ndEdge.Close();
		}

		[Fact]
		public void MariaDb_OpenThroughShippedProvider() { DatabaseJob("MySql", MySqlConn); }

		[Fact]
		public void PostgreSql_OpenThroughShippedProvider() { DatabaseJob("PostGres", PgSqlConn); }
	}

	/// <summary>
	/// A "url" connection of the database panel as DiceDatabase opens it: AxisModel.CreateEdgeSqlAsync
	/// with the shipped config, the connection string RelationalNodeData builds and the provider the
	/// dialog's atRemoteConnId names, through the data server stand-in on the live MariaDB; then the
	/// table list (LoadTableList) and the relations (SetMasterDetail) of DiceDatabase.InitAsync.
	/// </summary>
	[Collection("Program model")]
	public class RemoteDatabaseTests
	{
		private class UrlModel : SOLLALIX.Axis_Core.AxisModel
		{
			public UrlModel(FileLauncher parLauncher) { scLauncher = parLauncher; }
			public override string ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo) { throw parErr; }
		}

		[Fact]
		public void Url_OpensMariaDbThroughTheDataServer()
		{
			string sConfig = RelationalTests.RepoFile("003_HyperCubeProgram", "data", "HyperCube.config.xml");
			FileLauncher ndLauncher = new FileLauncher(sConfig);
			UrlModel ndModel = new UrlModel(ndLauncher);
			GearModelCore.Init(ndModel, Path.GetDirectoryName(sConfig), "hctmp");
			try
			{
				Assert.True(ndLauncher.Init(Directory.CreateTempSubdirectory().FullName, ""));
				ndLauncher.ndDefaultUser.ProxySettings(new NodeLocation(new RawXml("<NodeLocation id=\"Home\"/>", sollalix_NodeType.XmlContent)));
				string sUrl = $"http://127.0.0.1:{LocalHttp.FreePort()}/";
				using DataServer.DataServer srv = new DataServer.DataServer(sUrl, Path.GetTempPath(), MySqlConn);
				FlatDialog ndDialog = new FlatDialog(null, null);
				Assert.True(ndDialog.ImportFromFileAsync<RelationalOrigin>(TempFile(".json", "{\"SectorSourceData\": {\"NodeSourceData\": [{\"id\": \"db\", \"EdgeSql\": \"url\", \"Server\": \""
					+ sUrl + "\", \"Database\": \"MySql\"}]}}")).Result);
				RelationalNodeData ndConn = ((RelationalOrigin)ndDialog.scOrigin)[0];
				IEdgeSql ndEdge = ndModel.CreateEdgeSqlAsync(ndConn.atEdgeSql, ndConn.ConnString(), ndConn.atDatabase).Result;
				Assert.IsType<EdgeSqlHttp>(ndEdge);

				ndEdge.Execute("DROP TABLE IF EXISTS url_orders");
				ndEdge.Execute("DROP TABLE IF EXISTS url_customer");
				ndEdge.Execute("CREATE TABLE url_customer (id INT PRIMARY KEY, name VARCHAR(20))");
				ndEdge.Execute("CREATE TABLE url_orders (id INT PRIMARY KEY, cust_id INT, item VARCHAR(20), FOREIGN KEY (cust_id) REFERENCES url_customer(id))");
				ndEdge.Execute("INSERT INTO url_customer VALUES (1, 'Rossi')");
				ndEdge.Execute("INSERT INTO url_orders VALUES (10, 1, 'Pen')");

				RawTable ndOrders = ndEdge.ArrayTable(sollalix_DbSchema.Table, 1000).Single(t => t.atName == "url_orders");
				Assert.Equal("Pen", ndOrders[0].ValueStr("item"));
				SectorRelation scRelation = new SectorRelation(GearXml.CreateFile("SectorRelation"));
				Assert.True(scRelation.LoadRelation(ndEdge.DbSchema(sollalix_DbSchema.Relation, null, null)));
				Assert.Contains(scRelation.ArrayNode(), r => r.atTabName1 == "url_customer" && r.atTabName2 == "url_orders");
				ndEdge.Close();
			}
			finally { GearModelCore.Close(); }
		}
	}
}
