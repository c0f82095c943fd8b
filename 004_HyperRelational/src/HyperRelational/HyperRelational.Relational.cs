/*
 * Connects a 3D scene to relational data. XML-backed node records describe each source (an Access
 * file, a remote address or a server and database login) and build its connection string, and an
 * origin groups those nodes. An importer then reads a start file, a workbook or a text file into
 * the scene's tables, or opens a database from a node. SceneImport takes the first origin node as
 * its source, and APPAsync rewrites that node's file name to the application's start data before
 * XLSXAsync reads it. SharedManager fills an editable list of the project's tables and renames a
 * table when a row is edited, while GearScene holds static helpers whose error reporting relies on
 * its static screen being set.
 */
using System;
using System.Threading.Tasks;

using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_3D;

namespace HyperRelational
{
	/// <summary>
	/// XML-backed description of one relational source; each at- property reads or writes one named
	/// value of the node, so the constants below are the stored key names.
	/// </summary>
	public class RelationalNodeData : NodeSourceData
	{
		private const string Name = "RelationalNodeData";

		private const string c_extra = "ExtraParam";
		private const string c_pwd = "Pwd";
		private const string c_uid = "Uid";
		private const string c_database = "Database";
		private const string c_server = "Server";
		private const string c_edgesql = "EdgeSql";
		private const string c_id = "id";

		/// <summary>
		/// ndRoot is cast without a check, so these properties assume the node sits inside a
		/// RelationalSourceData, which itself sits inside a RelationalOrigin.
		/// </summary>
		internal RelationalSourceData scDataSource => (RelationalSourceData)ndRoot;

		internal RelationalOrigin scOrigin => scDataSource.scOrigin;

		/// <summary>
		/// The EdgeSql value picks the shape: an Access file gives its full path, and any kind
		/// other than those two gives key=value pairs. For example, Server "db1" and Database
		/// "sales" give "Server=db1;Database=sales;Uid=…;Pwd=…;" with the extra parameters appended
		/// as they stand after the last semicolon.
		/// </summary>
		internal string ConnString()
		{
			string retValue = "";

			try
			{
				if (atEdgeSql == "AccessFile")
				{
					retValue = FullFileName();
				}
				// A "url" connection (EdgeSqlHttp) is the remote data server's address alone.
				else if (atEdgeSql == "url")
				{
					retValue = atServer;
				}
				else
				{
					retValue = $"{c_server}={atServer};{c_database}={atDatabase};{c_uid}={atUid};{c_pwd}={atPwd};{atParams}";
				}
			}
			catch (Exception)
			{
				throw;
			}

			return retValue;
		}

		/// <summary>
		/// Copies the node's keep-aspect, fill colour and opacity onto the face and returns true
		/// once all three are set; any failure reaches the caller.
		/// </summary>
		internal bool FaceProperties(DiceFace parFace)
		{
			bool retValue = false;

			try
			{
				parFace.atKeepAspect = atKeepAspect;
				parFace.atFillColor = atFaceColor;
				parFace.atOpacity = atFaceOpacity;

				retValue = true;
			}
			catch (Exception)
			{
				throw;
			}

			return retValue;
		}

		public string atId
		{
			get => ValueStr(c_id);
			set => SetValue(c_id, value);
		}
		public string atEdgeSql
		{
			get => ValueStr(c_edgesql);
			set => SetValue(c_edgesql, value);
		}
		public string atServer
		{
			get => ValueStr(c_server);
			set => SetValue(c_server, value);
		}
		public string atDatabase
		{
			get => ValueStr(c_database);
			set => SetValue(c_database, value);
		}
		public string atUid
		{
			get => ValueStr(c_uid);
			set => SetValue(c_uid, value);
		}
		public string atPwd
		{
			get => ValueStr(c_pwd);
			set => SetValue(c_pwd, value);
		}
		public string atParams
		{
			get => ValueStr(c_extra);
			set => SetValue(c_extra, value);
		}

		/// <summary>
		/// Duplicates as RelationalNodeData so the copy keeps this type rather than the base node
		/// type.
		/// </summary>
		public override NodeSourceData Duplicate()
		{
			return Duplicate<RelationalNodeData>();
		}

		public RelationalNodeData(RawXml parXml)
			: base(parXml)
		{
		}

		public RelationalNodeData(string parContent)
			: base(parContent, sollalix_NodeType.XmlContent)
		{
		}

		public RelationalNodeData()
		{
		}
	}

	public class RelationalSourceData : SectorSourceData
	{
		private const string Name = "RelationalSourceData";

		/// <summary>
		/// The new indexers return typed nodes, by position or by key, from the underlying
		/// collection.
		/// </summary>
		public new RelationalNodeData this[int index] => scSourceData.ValueAs<RelationalNodeData>(index);

		public new RelationalNodeData this[string key] => scSourceData.ValueAs<RelationalNodeData>(key);

		internal RelationalOrigin scOrigin => (RelationalOrigin)ndRoot;

		public RelationalNodeData[] ArrayNode()
		{
			return scSourceData.ArrayOf<RelationalNodeData>();
		}

		public RelationalSourceData(RawXml parXml)
			: base(parXml, false)
		{
			// Registers RelationalNodeData as the element type, so the typed indexers and
			// ArrayNode read nodes of that type.
			InitSourceData<RelationalNodeData>();
		}
	}

	public class RelationalOrigin : SectorOrigin
	{
		private const string Name = "RelationalOrigin";

		public new RelationalNodeData this[int index] => scSourceData[index];

		public new RelationalNodeData this[string key] => scSourceData[key];
		
		private RelationalSourceData scSourceData => (RelationalSourceData)base.scSourceData;

		/// <summary>
		/// Fetches each node's file from parOriginUrl plus the node's file name into parTmpPath, in
		/// node order, and stops at the first failure. Returns false when there are no nodes or a
		/// download fails; a blank URL falls back to the origin folder.
		/// </summary>
		public bool DownloadInfo(string parOriginUrl, string parTmpPath)
		{
			bool retValue = false;

			try
			{
				if (string.IsNullOrWhiteSpace(parOriginUrl))
				{
					parOriginUrl = atOriginFolder;
				}

				foreach (RelationalNodeData ndSource in scSourceData.ArrayNode())
				{
					if (!(retValue = ndSource.DownloadInfo(parOriginUrl + ndSource.atFileName, GearPath.Combine(parTmpPath, ndSource.atFileName))))
					{
						break;
					}
				}
			}
			catch (Exception)
			{
				throw;
			}

			return retValue;
		}

		public RelationalNodeData[] ArrayNode()
		{
			return scSourceData.ArrayNode();
		}

		/// <summary>
		/// Looks the node up by bare file name, with the folder stripped, so a full path matches a
		/// node stored by name. With no match it falls back to the first node, then to a new empty
		/// node, so the caller does not get null.
		/// </summary>
		internal RelationalNodeData GetSourceData(string parFileName)
		{
			RelationalNodeData retValue;

			try
			{
				parFileName = GearPath.FileName(parFileName);
				retValue = this[parFileName];

				if (retValue == null)
				{
					retValue = this[0];

					if (retValue == null)
					{
						retValue = new RelationalNodeData();
					}
				}
			}
			catch (Exception)
			{
				throw;
			}

			return retValue;
		}

		public RelationalOrigin(RawXml parXml)
			: base(parXml, false)
		{
			InitSourceData<RelationalSourceData>();
		}
	}

	/// <summary>
	/// Import steps for the relational scene; the dialog, scene and database come from the base
	/// class, cast to the relational types.
	/// </summary>
	internal class SceneImport : BaseImport
	{
		private const string Name = "SceneImport";

		private RelationalDlgNew ndDlgNew => base.ndDlgNew as RelationalDlgNew;

		private new HyperRelationalScene ndScene => base.axInteract as HyperRelationalScene;

		private HyperApp.SectorFlatApp scFlatApp => ndScene.scFlatApp;

		/// <summary>
		/// The database is kept on the scene, so the one ConnectDbAsync creates is the one the
		/// scene and RefreshAsync use.
		/// </summary>
		internal new SOLLALIX.Axis_Data.RDBMS.DiceDatabase ndDatabase
		{
			get => ndScene.ndDatabase;
			private set => ndScene.ndDatabase = value;
		}

		/// <summary>
		/// Reads the first origin node's file as a hyper application, initialises it against the
		/// land scene and makes it the scene's user application.
		/// </summary>
		internal async Task<bool> APPAsync(SOLLALIX.Model_Command.AsyncCommand parCommand)
		{
			bool retValue = false;
			string sourceName;

			try
			{
				sourceName= scOrigin[0].FullFileName();
				HyperApplication ndHyperApp = new HyperApplication(sourceName);

				ndHyperApp.Init(ndLandScene);

				sourceName = ndHyperApp.atStartData;
				string ext = GearPath.FileExtension(sourceName);

				// A relative start-data path is resolved against the origin folder.
				if(!GearPath.IsRooted(sourceName))
				{ 
					sourceName = GearPath.Combine(scOrigin.atOriginFolder, sourceName);
				}

				// Storing the path back on the first node makes XLSXAsync, which reads
				// scOrigin[0].FullFileName(), open the start data rather than the application
				// file.
				scOrigin[0].atFileName = sourceName;

				ndScene.SetUserHyperApp(ndHyperApp);

				if (ext == ".xlsx")
				{
					parCommand.atAction = "XLSXAsync";
					retValue = await XLSXAsync(parCommand);
				}
				else
				{
					// Other extensions load nothing here; the result is the awaited value of
					// WaitBool(true).
					retValue = await GearAsync.WaitBool(true);
				}
			}
			catch (Exception err)
			{
				// Errors are shown on screen, not rethrown, and the result stays false.
				ndScreen.ShowException(err, Name, "APPAsync");
			}

			return retValue;
		}


		/// <summary>
		/// Reads the first origin node's workbook into raw tables, with progress reported through
		/// the command, and passes them to the relational manager, which alters the scene's tables.
		/// Returns false if the workbook cannot be read.
		/// </summary>
		internal async Task<bool> XLSXAsync(SOLLALIX.Model_Command.AsyncCommand parCommand)
		{
			bool retValue = false;
			string strFileName;
			SOLLALIX.Interop_Excel.ExcelInterop objExcelInterop;

			try
			{
				strFileName = scOrigin[0].FullFileName();
				objExcelInterop = new SOLLALIX.Interop_Excel.ExcelInterop(ndDlgNew, parCommand.ndProgressAsync);

				if (!await objExcelInterop.ReadXlsx(strFileName))
				{
					return retValue;
				}

				SOLLALIX.Axis_Data.RawTable[] arTable;

				arTable = objExcelInterop.ArrayNode();

				retValue = await ndScene.LoadRelationalMan().AlterTableByAppAsync(strFileName, arTable);
			}
			catch (Exception err)
			{
				ndScreen.ShowException(err, Name, "XLSXAsync");
			}

			return retValue;
		}

		/// <summary>
		/// A CSV, JSON or XML file read into the scene's tables, as a workbook's sheets are.
		/// </summary>
		internal async Task<bool> TextAsync(SOLLALIX.Model_Command.AsyncCommand parCommand)
		{
			bool retValue = false;

			try
			{
				string strFileName = scOrigin[0].FullFileName();
				parCommand.ndProgressAsync.ActMessage(strFileName);
				SOLLALIX.Axis_Data.RawTable[] arTable = TextTable.Parse(strFileName);
				// A null parse result skips the load and leaves the result false.
				if (arTable != null)
					retValue = await ndScene.LoadRelationalMan().AlterTableByAppAsync(strFileName, arTable);
			}
			catch (Exception err)
			{
				ndScreen.ShowException(err, Name, "TextAsync");
			}

			return retValue;
		}

		/// <summary>
		/// Refreshes the project's relational tables in order, each limited to the database's
		/// maximum row count, and returns false as soon as one refresh fails.
		/// </summary>
		private async Task<bool> RefreshAsync(SOLLALIX.Model_Command.ActProgressMessage parProgress)
		{
			bool retValue = false;
			int Counter = -1;
			int iMaxRecords = -1;

			try
			{
				iMaxRecords = ndDatabase.atDbMaxRows;

				int iMaxFaces = scInterface.atMaxFaces;

				// The face limit is capped at the number of tables in the project.
				if (rcData.ndCount < iMaxFaces)
				{
					iMaxFaces = rcData.ndCount;
				}

				foreach (SOLLALIX.Axis_Data.LandDataTable ndLandTable in rcData.ArrayOf<SOLLALIX.Axis_Data.LandDataTable>())
				{
					if (ndLandTable is RelationalTable ndTable)
					{
						// Progress is reported only for a table whose current viewer is empty,
						// using Counter before its increment, so the first table reports -1.
						if (ndTable.ndViewerCur.ndCount == 0)
						{
							parProgress(ndTable.atName, Counter);
						}

						if (!(await ndTable.RefreshAsync("", "", iMaxRecords)))
						{
							return retValue;
						}

						// Counter starts at -1, so with iMaxFaces at 2 it reads 0, 1 and 2 after
						// the first three relational tables, and the loop breaks after the third.
						// Tables of other kinds are skipped without counting.
						if (++Counter > iMaxFaces - 1)
						{
							break;
						}
					}
				}

				retValue = true;
			}
			catch (Exception err)
			{
				ndScreen.ShowException(err, Name, "RefreshAsync");
			}

			return retValue;
		}

		internal async Task<bool> ConnectDbAsync(SOLLALIX.Model_Command.ActProgressMessage parProgress, RelationalNodeData parConnection)
		{
			bool retValue = false;

			try
			{
				// Replaces the scene's database with a new one for the connection's EdgeSql kind
				// before initialising it from the connection node.
				ndDatabase = new SOLLALIX.Axis_Data.RDBMS.DiceDatabase(ndScene, parConnection.atEdgeSql);
				retValue = await ndDatabase.InitAsync(parProgress, parConnection);

				// Only Access files are refreshed right after connecting, and only when InitAsync
				// succeeded; the refresh result then becomes the result.
				if (retValue && parConnection.atEdgeSql == "AccessFile")
				{ 
					retValue = await RefreshAsync(parProgress);
				}
			}
			catch (Exception err)
			{
				ndScreen.ShowException(err, Name, "ConnectDbAsync");
			}

			return retValue;
		}

		public override bool Init(SectorTable scTable)
		{
			// Accepts any table without inspecting it.
			return true;
		}

		public SceneImport(RelationalDlgNew parDlgNew)
			: base(parDlgNew)
		{
		}
	}

	/// <summary>
	/// Builds the property and shared-table lists for the scene and applies renames made in the
	/// shared list, reading everything through the scene it was given.
	/// </summary>
	internal class SharedManager
	{
		private const string Name = "SharedManager";

		private HyperRelationalScene ndScene;
		private string atTableName;

		private SOLLALIX.Axis_Core.LandScreen ndScreen => ndScene.ndScreen;

		private SOLLALIX.Axis_Core.AxisProject axProject => ndScene.axProject;

		private SOLLALIX.Axis_Core.RackData rcData => axProject.rcData;

		private HyperApplication ndHyperApp => ndScene.ndHyperApp;

		private HyperApplication ndUserHyperApp => ndScene.ndUserHyperApp;

		public RelationalTable TableCurrentProps(RelationalTable parTable)
		{
			return TableCurrentProps(parTable.ndKeyValue);
		}

		/// <summary>
		/// Builds the current-properties table anew, one Name/Value row per key in key order;
		/// returns null after showing any error.
		/// </summary>
		public RelationalTable TableCurrentProps(IKeyValue parKeyValue)
		{
			RelationalTable retValue;

			try
			{
				retValue = ndHyperApp.CreateTable<RelationalTable>(EnumSceneBar.tbiTableCurProps.ToString());

				string[] Keys = parKeyValue.ArrayKey();

				foreach (string strKey in Keys)
				{
					RawRow row = retValue.scRow.Create();

					row["Name"] = strKey;
					row["Value"] = parKeyValue.Value(strKey);

					row.SaveRow();
				}
			}
			catch (Exception err)
			{
				retValue = null;
				ndScreen.ShowException(err, Name, "TableCurrentProps");
			}

			return retValue;
		}

		/// <summary>
		/// Clears the shared table, then adds one row per project table with its counts and whether
		/// the viewport holds 3D entries for it. After that it adds a zero-count, not-loaded row
		/// for each user-application table not already listed.
		/// </summary>
		public RelationalTable SharedSectorTable()
		{
			RawIndex curFile;
			RelationalTable retValue;

			try
			{
				curFile = new RawIndex();

				retValue = ndHyperApp.ndAppData.ValueAs<RelationalTable>(EnumSceneBar.tbiSharedTable.ToString());

				retValue.scRow.DeleteAll();
				
				foreach (SOLLALIX.Axis_Data.LandDataTable ndTable in rcData.ArrayOf<SOLLALIX.Axis_Data.LandDataTable>())
				{
					RawRow rowFile = retValue.scRow.Create();

					rowFile["TableName"] = ndTable.atName;
					rowFile["TableType"] = "Shared";
					rowFile["RowCount"] = ndTable.ndViewer.ndCount;
					rowFile["ColCount"] = ndTable.scColumn.ndCount;
					rowFile["Loaded"] = GearScene.FindTableId(ndScene.axViewPort, ndTable.atName);

					// The names gathered here stop the second pass from listing a table twice.
					curFile.Add(ndTable.atName);

					rowFile.SaveRow();
				}

				foreach (NodeTable ndTable in ndUserHyperApp.scTable.ArrayNode())
				{
					if (curFile.FindIndex(ndTable.atName) <= -1)
					{ 
						RawRow rowFile = retValue.scRow.Create();

						rowFile["TableName"] = ndTable.atName;
						rowFile["TableType"] = "Shared";
						rowFile["RowCount"] = 0;
						rowFile["ColCount"] = 0;
						rowFile["Loaded"] = false;

						rowFile.SaveRow();
					}
				}

				SOLLALIX.Axis_Data.Relational.RelationalEdit dce = retValue.ndDiceEdit;

				// Removing before adding keeps one handler attached however often the table is
				// rebuilt.
				dce.OnApplyChanges -= SharedTable_Apply;
				dce.OnApplyChanges += SharedTable_Apply;
			}
			catch (Exception err)
			{
				retValue = null;
				ndScreen.ShowException(err, Name, "SharedSectorTable");
			}

			return retValue;
		}

		private void SharedTable_Apply(object sender, EventArgs parArgs)
		{
			try
			{
				RelationalEdit dce = (RelationalEdit)sender;

				// SharedSectorTable lists the project's tables first, in their order, so the
				// edited row's index names the table that is renamed.
				atTableName = rcData.ArrayOf<SOLLALIX.Axis_Data.LandDataTable>()[dce.ndRowEdit.atRowIndex].atName;
				// The new name is the row's TableName value. A row added for a user-application
				// table lies past the end of the project array, so editing it ends in the catch
				// below.
				rcData.Rename(atTableName, dce.ndRowEdit.ValueStr("TableName"));
			}
			catch (Exception err)
			{
				ndScreen.ShowException(err, Name, "SharedTable_Apply");
			}
		}

		internal SharedManager(HyperRelationalScene parHyperScene)
		{
			ndScene = parHyperScene;
		}

		/// <summary>
		/// After Close, any member that reads through the scene fails.
		/// </summary>
		internal virtual void Close()
		{
			ndScene = null;
		}
	}

	/// <summary>
	/// ndScreen must be assigned before any helper here catches an error, because error reporting
	/// goes through it.
	/// </summary>
	internal static class GearScene
	{
		private const string Name = "GearScene";

		internal const string tBarFace = "bar01";
		internal const string tBarEdit = "bar11";
		internal const string tBarResult = "bar13";

		internal static SOLLALIX.Axis_Core.LandScreen ndScreen { get; set; }

		/// <summary>
		/// Carriage return followed by line feed (13, 10).
		/// </summary>
		internal static string CrLf => Convert.ToChar(13).ToString() + Convert.ToChar(10).ToString();

		internal static string Replicate(char parChar, int parTimes)
		{
			return new string(parChar, parTimes); 
		}

		internal static string SceneNamespace => System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

		/// <summary>
		/// True when the viewport's 3D key-value set holds at least one entry for the table name.
		/// </summary>
		internal static bool FindTableId(SOLLALIX.Cube_3D.AxisViewPort parViewPort, string parTableId)
		{
			return parViewPort.sc3DKeyValue.GetByTableName(parTableId).Length > 0;
		}

		/// <summary>
		/// Hides every column from index atMaxDataCols onward, and changes nothing when the limit
		/// is below 1 or the field count is under it. With a limit of 3 and 5 fields, columns 3 and
		/// 4 are hidden.
		/// </summary>
		internal static void MaxVisibleColumns(SectorInterface parInterface, SectorField parScField)
		{
			try
			{
				if (parInterface.atMaxDataCols < 1 || parScField.ndCount < parInterface.atMaxDataCols)
				{
					return;
				}

				for (int iCol = parInterface.atMaxDataCols; iCol < parScField.ndCount; iCol++)
				{
					parScField[iCol].atVisible = sollalix_Visible.Hidden;
				}
			}
			catch (Exception err)
			{
				ShowException(err, Name, "MaxVisibleColumns");
			}

			return;
		}

		/// <summary>
		/// The shorter overloads pass an empty extra-info string and true, and each one ends in the
		/// static screen's ShowException.
		/// </summary>
		private static void ShowException(Exception parErr, string parClass, string parMethod)
		{
			ShowException(parErr, parClass, parMethod, "");
		}

		private static void ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
		{
			ShowException(parErr, parClass, parMethod, parExtraInfo, true);
		}

		private static void ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo, bool parShowMessage)
		{ 
			ndScreen.ShowException(parErr, parClass, parMethod, parExtraInfo);
		}
    }
}
