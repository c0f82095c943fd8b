/*
 * Connects a scene to a relational database server and fills the scene's project with its tables.
 * InitAsync must run first. It keeps the progress callback and opens the edge connection through
 * the host application. It then loads each parsable table from the table schema, reading up to
 * atDbMaxRows rows of each, and loads the relation list so the user application can set master and
 * detail links. Later, DbTableAsync reads single tables on demand, and GetDbTable stamps a title,
 * empty where and order clauses, and the row cap onto each wrapped table. Close drops the scene,
 * connection, progress and flat database references.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;

using SOLLALIX.Cube_AppXml;

using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data.Relational;

using HyperRelational;

namespace SOLLALIX.Axis_Data.RDBMS
{
    internal class DiceDatabase
    {
        #region Property

        /// <summary>
        /// Passed to ShowException as the source name of every error this class reports.
        /// </summary>
        private const string Name = "DiceDatabase";

        /// <summary>
        /// Every scene-derived property below reads through this reference; after Close sets it to
        /// null, those properties can no longer be read.
        /// </summary>
        private HyperRelationalScene ndScene { get; set; }

        private RelationalDlgNew ndDlgNew => ndScene.ndDlgNew;

        private LandScreen ndScreen => ndScene.ndScreen;

        private HyperApplication ndHyperApp => ndScene.ndHyperApp;

        private HyperApplication ndUserHyperApp => ndScene.ndUserHyperApp;

        private AxisProject axProject => ndScene.axProject;

        private DiceWorkScene ndDiceProject => ndScene.ndDiceProject;

        /// <summary>
        /// Assigned from the host application's connection in InitAsync; every table, list and
        /// schema read in this class goes through it.
        /// </summary>
        internal IEdgeSql ndEdgeSql { get; set; }

        internal FlatDatabase ndFlatDatabase { get; private set; }

        #endregion Property

        #region Associations
        internal ActProgressMessage ndActProgress { get; private set; }

        #endregion Association

        #region Attributes

        /// <summary>
        /// Set only when the connection id is "url", taken from the new-connection dialog;
        /// otherwise it stays null when handed to OpenEdgeSql.
        /// </summary>
        private string atRemoteConnId { get; set; }

        internal int atDbMaxRows
        {
            get
            {
                // The default of 1000 holds when the DbMaxRows key has no value. A stored 250
                // gives 250. If the read throws, the error is shown and 1000 is still returned.
                int retValue = 1000;
                try
                {
                    if (ndHyperApp.ndKeyValue.ValueLength("DbMaxRows") > 0)
                    {
                        retValue = ndHyperApp.ndKeyValue.ValueInt("DbMaxRows");
                    }
                }
                catch (Exception e)
                {
                    ndScreen.ShowException(e, Name, "atDbMaxRows");
                }

                return retValue;
            }
        }

        #endregion Attribute


        #region Constructor
        internal DiceDatabase(HyperRelationalScene parHyperScene, string parConnId)
        {
            ndScene = parHyperScene;
            // The host application records the connection id before the remote id or menu are
            // touched.
            ndHyperApp.atConnectionId = parConnId;

            if (parConnId.Equals("url"))
            {
                atRemoteConnId = ndDlgNew.atRemoteConnId;
            }

            // The data management menu option is enabled only when the host application's name is
            // "HyperRelational".
            if (ndHyperApp.atName.Equals("HyperRelational"))
            {
                ndHyperApp.rcMenu.GetMenuOption("mnuDataMan").atEnabled = true;

            }


        }
        #endregion Constructor

        #region Action

        internal bool FlatDatabaseInit()
        {
            bool retValue = false;
            try
            {
                // The flat database is created on the first call and reused afterwards, so later
                // calls only show its console panel again.
                ndFlatDatabase = ndFlatDatabase ?? new FlatDatabase(ndScene, this);
                retValue = ndFlatDatabase.ConsolePanel();
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "FlatDatabaseInit");
            }

            return retValue;
        }

        private bool SetMasterDetail()
        {
            bool retValue = false;
            try
            {
                // Relies on ndActProgress, which InitAsync assigns before it calls this method.
                ndActProgress.Invoke("Loading Relation List...", 2.0);

                // The user application gets the host's connection only when it has none yet, so
                // both query the same server.
                if (ndUserHyperApp.ndEdgeSql == null) ndUserHyperApp.SetEdgeSql(ndHyperApp.ndEdgeSql);

                // The relation list is read as a schema table; if loading it fails, master and
                // detail links are not set and false is returned.
                if (ndUserHyperApp.scRelation.LoadRelation(DbSchema(sollalix_DbSchema.Relation)) == false) return retValue;
                retValue = axProject.rcData.SetMasterDetail(ndUserHyperApp, true);
            }
            catch (Exception e)
            { ndScreen.ShowException(e, Name, "SetMasterDetail"); }

            return retValue;
        }

        internal async Task<RDBMSTable> DbTableAsync(string parTableName)
        {
            return await DbTableAsync(parTableName, atDbMaxRows);
        }

        internal async Task<RDBMSTable> DbTableAsync(string parTableName, int parMaxRecords)
        {
            RDBMSTable retValue = null;
            try
            {
                // Reads up to parMaxRecords rows of the named table; a null result yields null,
                // not an empty table.
                var _data = await ndEdgeSql.SelectCommandAsync("*", parTableName, "", "", parMaxRecords, true);
                if (_data != null) retValue = GetDbTable(_data);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "DbTableAsync");
            }
            return retValue;
        }

        private RDBMSTable GetDbTable(RawTable parRawTable)
        {
            RDBMSTable retValue;
            try
            {
                // The where and order clauses are cleared and the row cap copied, so a later
                // RDBMSTable.RefreshAsync rereads the whole table up to that cap.
                retValue = ParseTable(parRawTable);
                retValue.atTitle = parRawTable.atName;
                retValue.atDbWhere = "";
                retValue.atDbOrderBy = "";
                retValue.atDbMaxRows = atDbMaxRows;
            }
            catch (Exception e)
            {
                // Null tells callers to skip this table; LoadTableList and DbTableAsync both test
                // for it.
                retValue = null;
                ndScreen.ShowException(e, Name, "GetDbTable");
            }

            return retValue;
        }

        private bool LoadTableList(int parMaxRecords)
        {
            bool retValue = false;
            try
            {
                ndActProgress.Invoke("Loading Table List...", 0.0);

                // A null list ends loading with false before anything is added to the project.
                var _tableData = ndEdgeSql.ArrayTable(sollalix_DbSchema.Table, parMaxRecords);
                if (_tableData == null) return retValue;

                RelationalTable _ldTable;
                foreach (RawTable _raTable in _tableData)
                {
                    _ldTable = GetDbTable(_raTable);
                    // Tables that fail to parse are skipped and the rest are still added; the
                    // method returns true even when some were skipped.
                    if (_ldTable != null) ndDiceProject.Add(_ldTable);
                }

                retValue = true;
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "LoadTableList");
            }

            return retValue;

        }

        public async Task<RDBMSTable> GetTablesAsync()
        {
            RDBMSTable retValue;
            try
            {
                string _bar = EnumSceneBar.tbiDatabaseTable.ToString();
                // The table list is cached in the application data under the scene bar item's
                // name; on the first call it is built from the application's table definition and
                // registered.
                retValue = ndHyperApp.ndAppData.ValueAs<RDBMSTable>(_bar) ??
                    (RDBMSTable) ndHyperApp.AddData(
                        new RDBMSTable(ndHyperApp.scTable[_bar]));

                // Every call refills the cached list with a fresh table schema read from the
                // server.
                retValue.Init(await ndEdgeSql.DbSchemaAsync(sollalix_DbSchema.Table, null, null));
            }
            catch (Exception e)
            {
                retValue = null;
                ndScreen.ShowException(e, Name, "GetTablesAsync");
            }

            return retValue;
        }


        internal bool RootSchema()
        {
            bool retValue = false;
            try
            {
                RelationalTable _table = DbSchema(sollalix_DbSchema.Root);

                ndDiceProject.Add(_table);
                retValue = true;
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "RootSchema");
            }

            return retValue;
        }

        /// <summary>
        /// A synchronous schema read, wrapped as an RDBMSTable bound to the host application.
        /// </summary>
        private RelationalTable DbSchema(sollalix_DbSchema parSchema)
        {
            return ParseTable(ndEdgeSql.DbSchema(parSchema, null, null));
        }

        internal RDBMSTable ParseTable(RawTable parRawTable)
        {
            return new RDBMSTable(parRawTable, ndHyperApp);
        }

        internal async Task<bool> InitAsync(ActProgressMessage parActProgress, RelationalNodeData parNodeData)
        {
            bool retValue = false;
            // The listed tables are read with up to DbMaxRows rows: the relations bind them, and a
            // join (RackUserApp.SharedJoin) reads their rows in memory.
            int MaxRecords=atDbMaxRows;
            try
            {
                // Kept for LoadTableList and SetMasterDetail, which report their progress through
                // it.
                ndActProgress = parActProgress;
                ndActProgress.Invoke("Connecting Server: " + parNodeData.atServer, 0);

                // If the connection fails to open, false is returned before ndEdgeSql is assigned
                // or any table is read.
                if (await ndHyperApp.OpenEdgeSql(parNodeData.ConnString(), atRemoteConnId, parActProgress) == false) return retValue;

                ndEdgeSql = ndHyperApp.ndEdgeSql;

                if (LoadTableList(MaxRecords) == false) return retValue;

                retValue = SetMasterDetail();
            }
            catch (Exception e)
            { ndScreen.ShowException(e, Name, "InitAsync"); }

            return retValue;
        }

        /// <summary>
        /// After this call, the scene-derived properties and ndEdgeSql are null, so the instance
        /// cannot be initialised again.
        /// </summary>
        internal virtual void Close()
        {
            ndEdgeSql = null;
            ndScene = null;
            ndActProgress = null;

            ndFlatDatabase?.Close();
            ndFlatDatabase = null;
        }

        #endregion Action

    }
}
