/*
 * Implements IEdgeSql against an OLE DB data source through System.Data.OleDb, with a dialect
 * using TOP for row limits, #date# literals, bracketed names and AUTOINCREMENT columns. Init or
 * InitAsync must run first: they create the EdgeSqlConnection that every execute, select and
 * schema call goes through, and the fwConnection property reads its underlying OleDbConnection.
 * Text builders such as ClauseSelect, CreateTable and DropTable only produce SQL strings;
 * SelectCommand joins ClauseSelect with ExecuteSelect, and Save hands a row to the syntax object's
 * Insert or Update. DbSchema maps the schema kinds onto connection queries and assembles a
 * relation table from the OLE DB foreign-key schema.
 */
using System;
using System.Threading.Tasks;
using System.Data.Common;
using System.Data.OleDb;

using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Exception;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Axis_Data
{
    public partial class EdgeSqlOleDb : IEdgeSql
    {
        private const string Name = "EdgeSqlOleDb";
        /// <summary>
        /// Created by Init or InitAsync and disposed by Close; until Init runs, any member that
        /// uses it, fwConnection included, throws NullReferenceException, which some members catch
        /// and show.
        /// </summary>
        private EdgeSqlConnection ndSqlConn        = null;
        public SqlSyntax ndSqlSyntax { get; private set; }

        // Database syntax definitions
        const string c_increment = "AUTOINCREMENT";
        /// <summary>
        /// NOW() becomes the syntax's current-date expression in the constructor; AUTOINCREMENT is
        /// what DefaultValue emits for auto-increment fields.
        /// </summary>
        const string c_curdate   = "NOW()";
        /// <summary>
        /// Column type names handed to GearRdms.CreateSyntax in the constructor.
        /// </summary>
        static string c_typebinary = "LONGBINARY"; // BINARY, LONGBINARY, IMAGE
        const string c_typedatetime = "DATETIME"; // DATETIME, SMALLDATETIME
        const string c_typedouble   = "DOUBLE"; // DECIMAL, FLOAT, REAL
        const string c_typefloat    = "FLOAT"; // DECIMAL, FLOAT, REAL
        const string c_typeint      = "INT"; // INTEGER, INT
        const string c_typelogical  = "YESNO"; // BIT, YESNO

        internal const string c_id       = "EdgeSqlOleDb";
        internal const string c_provider = "System.Data.OleDb";

        /// <summary>
        /// Casts the connection's provider object back to OleDbConnection; valid only because Init
        /// builds ndSqlConn from OleDbFactory.Instance.
        /// </summary>
        private OleDbConnection fwConnection { get { return (OleDbConnection)ndSqlConn.fwConnection; } }

        // Methods
        public EdgeSqlOleDb()
        {
            ndSqlSyntax = GearRdms.CreateSyntax(this, c_typebinary, c_typedatetime, c_typedouble, c_typefloat, c_typeint,
                                                                c_typelogical);
            // Dialect settings: '%' LIKE wildcard, date mask MM/dd/yyyy inside #{0}#, NOW() for
            // the current date, names in square brackets, ORDER BY items separated by comma and
            // space.
            ndSqlSyntax.atLikeCard      = "%";
            ndSqlSyntax.atDateMsk       = "MM/dd/yyyy";
            ndSqlSyntax.atDateSql       = "#{0}#";
            ndSqlSyntax.atDateCur       = c_curdate;
            ndSqlSyntax.atHolder        = "[{0}]";
            ndSqlSyntax.atOrderBySep    = ", ";
        }

        public bool SetActMessage(ActProgressMessage parActProgress)
        {
            return ndSqlSyntax.SetActMessage(parActProgress);
        }

        public string ClauseInsert(string parName, SectorField parScField, IKeyValue[] parKeyValue)
        {
            return string.Empty;
        }

        public string ClauseSelect(string parFieldList, string parFrom, string parWhere)
        {
            return ClauseSelect(parFieldList, parFrom, parWhere, "", "", "", -1); 
        }

        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parOrderBy)
        {
            return ClauseSelect(parFieldList, parFrom, parWhere, "", "", parOrderBy, -1); 
        }

        public string ClauseSelect(string parFieldList, string parFrom, string parOrderBy, int parLimitRows)
        {
            // No WHERE argument in this overload, so an empty WHERE travels on together with the
            // given limit.
            return ClauseSelect(parFieldList, parFrom, "", "", "", parOrderBy, parLimitRows); 
        }

        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy,
                                   string parHaving, string parOrderBy)
        {
            // This form demands a WHERE text and throws on an empty one; a null one throws on
            // Length.
            if (parWhere.Length == 0)
                throw new Exception("");

            return ClauseSelect(parFieldList, parFrom, parWhere, parGroupBy, parHaving, parOrderBy, -1);
        }

        /// <summary>
        /// Builds a SELECT from its parts, applying the row-limit rules below; returns an empty
        /// string if anything throws.
        /// </summary>
        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy,
                                   string parHaving, string parOrderBy, int parLimitRows)
        {
            try
            {
                RawKeyValue scClause = new RawKeyValue();
                // An empty field list selects every column.
                if (parFieldList.Length == 0)
                    parFieldList = "*";

                // With neither a filter nor a limit (-1) the query is capped at
                // GearConst.DbMaxRows rows.
                if (parWhere.Length == 0 && parLimitRows < 0)
                    parLimitRows = GearConst.DbMaxRows;

                // A limit below 1 without a filter, such as 0, sets WHERE to false so no rows come
                // back; otherwise a positive limit goes in front of the field list, so 10 with
                // "Id, Name" gives "TOP 10 Id, Name". With a filter and a limit of -1 no TOP is
                // added.
                if (parLimitRows < 1 && parWhere.Length == 0)
                    parWhere = "false";
                else
                if (parLimitRows > 0)
                    parFieldList = string.Format("TOP {0} {1}", parLimitRows, parFieldList);

                scClause.Add("SELECT", parFieldList);
                // Without a FROM text only the SELECT pair is formatted and returned.
                if (GearAux.Length(parFrom) == 0)
                    return scClause.FormatList("{0} {1}", " ");

                // Clauses are added in SQL order as keyword and value pairs and joined by
                // FormatList with a space between pairs.
                scClause.Add("FROM",     parFrom);
                scClause.Add("WHERE",    parWhere);
                scClause.Add("GROUP BY", parGroupBy);
                scClause.Add("HAVING",   parHaving);
                scClause.Add("ORDER BY", parOrderBy);

                string retValue = scClause.FormatList("{0} {1}", " ");
                return retValue;
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "ClauseSelect");
                return string.Empty;
            }
        }

        // Database Methods
        public int Execute(string parCommand)
        {
            // Passes an empty identity query, unlike the overload below.
            return ndSqlConn.Execute(parCommand, "");
        }

        public int Execute(string parCommand, bool parIdentity)
        {
            try
            {
                string strIdentity = "";
                // SELECT @@IDENTITY is passed along as the query for the last generated identity
                // value; what comes back is decided by ndSqlConn.Execute.
                if (parIdentity)
                    strIdentity = "SELECT @@IDENTITY";

                return ndSqlConn.Execute(parCommand, strIdentity);
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "Execute");
                // -1 signals an exception that was already shown.
                return -1;
            }
        }

        public object ExecuteScalar(string parCommand)
        {
            // ExecuteScalar and ExecuteSelect below have no catch, so connection errors reach the
            // caller.
            return ndSqlConn.ExecuteScalar(parCommand);
        }

        public RawTable ExecuteSelect(string parCommand, bool parSetSchema)
        {
            return ndSqlConn.ExecuteSelect(parCommand, parSetSchema);
        }

        public string GetFieldList(SectorField parScField)
        {
            return GearRdms.GetFieldList(ndSqlSyntax, parScField);
        }

        public string GetDbTable(string parOwner, string parTable)
        {
            return GearRdms.GetDbTable(ndSqlSyntax, parOwner, parTable);
        }

        public RawTable SelectCommand(string parFieldList, string parTable, string parWhere,
                                                 string parOrderBy, int parMaxRows, bool parSetSchema)
        {
            try
            {
                // Same clause rules as ClauseSelect: an empty WHERE with parMaxRows -1 is capped
                // at GearConst.DbMaxRows.
                string sqlClause = ClauseSelect(parFieldList, parTable, parWhere, "", "", parOrderBy, parMaxRows);
                return ndSqlConn.ExecuteSelect(sqlClause, parSetSchema);
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "SelectCommand");
                return null;
            }
        }

        public async Task<RawTable> SelectCommandAsync(string parFieldList, string parTable, string parWhere,
                                                     string parOrderBy, int parMaxRows, bool parSetSchema)
        {
            try
            {
                string sqlClause = ClauseSelect(parFieldList, parTable, parWhere, "", "", parOrderBy, parMaxRows);
                // Only the execution is awaited; the clause text is built synchronously first.
                RawTable retValue = await ndSqlConn.ExecuteSelectAsync(sqlClause, parSetSchema);
                return retValue;
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "SelectCommandAsync");
                return null;
            }
        }

        public RawTable[] ArrayTable(sollalix_DbSchema parDbSchema, int parMaxRecords)
        {
            // Table listing is delegated to the syntax object.
            return ndSqlSyntax.ArrayTable(parDbSchema, parMaxRecords);
        }

        public RawTable[] ArrayExecute(string parDbCommand, bool parSetSchema)
        {
            RawTable[] retValue = ndSqlConn.ArraySelect(parDbCommand, parSetSchema);
            return retValue;
        }

        public string WhereClause(NodeWhere[] parWhere, ref bool parSuccess)
        {
            return ndSqlSyntax.WhereClause(parWhere, ref parSuccess);
        }

        public string ParseBlob(string parString)
        {
            return ParseBlob(GearAux.UTF8Bytes(parString));
        }

        public string ParseBlob(byte[] parByte)
        {
            return string.Format("x'{0}'", GearAux.ParseHexa(parByte));
        }

        public bool Save(RawRow parRow, SectorPrimaryKey parScPKey)
        {
            bool retValue = false;

            try
            {
                // atNewRow decides between INSERT and UPDATE; both receive the primary-key sector,
                // and false also results when either throws.
                retValue = (parRow.atNewRow) ? ndSqlSyntax.Insert(parRow, parScPKey) 
                                             : ndSqlSyntax.Update(parRow, parScPKey);
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "Save");
            }

            return retValue;
        }

        public string CreateTable(string parName, SectorField parScField)
        {
            string retValue = string.Empty;
            try
            {
                // Each field becomes one column definition, carrying its Required flag and the
                // default from DefaultValue.
                NodeField[] qrArray = parScField.ArrayNode();
                RawIndex qrColumn = new RawIndex();
                foreach (NodeField qrField in qrArray)
                    qrColumn.Add(GearRdms.CreateTableField(qrField, ndSqlSyntax, qrField.ValueBool("Required"),
                                                               DefaultValue(qrField)));

                // A primary-key constraint is appended only when GearRdms returns a non-empty one.
                string atIndex = GearRdms.ConstraintPrimaryKey(parScField);
                if (atIndex.Length > 0)
                    qrColumn.Add(atIndex);

                // With fields Id and Name and a key constraint the result reads CREATE TABLE, the
                // name, an opening bracket, the three definitions separated by comma and newline,
                // and a closing bracket; on an exception an empty string is returned.
                retValue = string.Format("CREATE TABLE {0} (\n{1})", parName, qrColumn.Join(",\n"));
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "CreateTable");
            }

            return retValue;
        }

        public string DropTable(string parName)
        {
            // Only builds the statement; nothing is executed here.
            return string.Format("DROP TABLE {0}", parName);
        }

        public RawTable DbSchema(sollalix_DbSchema parDbSchema, string parSchemaTable, string[] parRestrictions)
        {
            try
            {
                // Each schema kind maps to one connection query; the TABLE_TYPE filters pick
                // tables, views or both, and Relation is built locally. An unknown kind throws
                // NotImplementedException, which the catch turns into null.
                switch (parDbSchema)
                {
                case sollalix_DbSchema.ByRestriction:
                        return ndSqlConn.DbSchema(parSchemaTable, parRestrictions);

                case sollalix_DbSchema.Root:
                        return ndSqlConn.RootSchema();

                case sollalix_DbSchema.Table:
                        return ndSqlConn.TableAndView("TABLE_TYPE = 'TABLE'");

                case sollalix_DbSchema.TableColumns:
                        return ndSqlConn.TableColumns(parSchemaTable);

                case sollalix_DbSchema.TableAndView:
                        return ndSqlConn.TableAndView("TABLE_TYPE IN('TABLE', 'VIEW')");

                case sollalix_DbSchema.View:
                        return ndSqlConn.TableAndView("TABLE_TYPE = 'VIEW'");

                case sollalix_DbSchema.Relation:
                        return Relation();

                default:
                        throw new NotImplementedException();
                }
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "DbSchema");
                return null;
            }
        }

        public async Task<RawTable> DbSchemaAsync(sollalix_DbSchema parSchema, string parSchemaTable, string[] parRestrictions)
        {
            try
            {
                // Mirrors DbSchema case by case with the connection's async calls; Relation runs
                // on a pool task.
                switch (parSchema)
                {
                case sollalix_DbSchema.ByRestriction:
                        return await ndSqlConn.DbSchemaAsync(parSchemaTable, parRestrictions);

                case sollalix_DbSchema.Root:
                        return await ndSqlConn.RootSchemaAsync();

                case sollalix_DbSchema.Table:
                        return await ndSqlConn.TableAndViewAsync("TABLE_TYPE = 'TABLE'");

                case sollalix_DbSchema.TableColumns:
                        return await ndSqlConn.TableColumnsAsync(parSchemaTable);

                case sollalix_DbSchema.TableAndView:
                        return await ndSqlConn.TableAndViewAsync("TABLE_TYPE IN('TABLE', 'VIEW')");

                case sollalix_DbSchema.View:
                        return await ndSqlConn.TableAndViewAsync("TABLE_TYPE = 'VIEW'");

                case sollalix_DbSchema.Relation:
                        return await RelationAsync();

                default:
                        throw new NotImplementedException();
                }
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "DbSchema");
                return null;
            }
        }

        // Async

        public async Task<bool> InitAsync(NodeEdgeSql parNodeSql, string parFileName)
        {
            bool retValue = false;
            try
            {
                // A new connection object is created on every call from the node's connection
                // string and parFileName, and the result is whatever TestAsync reports; any
                // exception gives false.
                ndSqlConn = new EdgeSqlConnection(this, OleDbFactory.Instance);
                ndSqlConn.CreateConnection(parNodeSql.atConnString, parFileName);
                retValue = await ndSqlConn.TestAsync();
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "InitAsync");
            }

            return retValue;
        }

        private string DefaultValue(NodeField parField)
        {
            string retValue = string.Empty;
            // Auto-increment fields get AUTOINCREMENT in place of a default value; every other
            // field takes GearRdms.MapDefault.
            if (parField.atIsAutoInc)
                retValue = c_increment;
            else
                retValue = GearRdms.MapDefault(ndSqlSyntax, parField);

            return retValue;
        }

        private async Task<RawTable> RelationAsync()
        {
            return await Task.Run(() => { return Relation(); });
        }

        private RawTable Relation()
        {
            try
            {
                // Reads the OLE DB foreign-key schema with no table restriction and keeps four
                // columns. SchemaTable returns null on failure, in which case Select throws and
                // the catch returns null.
                RawTable retValue = SchemaTable(OleDbSchemaGuid.Foreign_Keys, null)
                                        .Select(false, "PK_TABLE_NAME, PK_COLUMN_NAME, " +
                                                       "FK_TABLE_NAME, FK_COLUMN_NAME", "", "");

                if (retValue == null)
                    return retValue;

                retValue.atName = "OleDbRelation";
                string[] scRename = { "TabName1", "PKey", "TabName2", "FKey" };
                int i;
                // Renames the four columns by position, so it relies on Select keeping the listed
                // order: PK_TABLE_NAME becomes TabName1, PK_COLUMN_NAME PKey, FK_TABLE_NAME
                // TabName2, FK_COLUMN_NAME FKey.
                for (i = 0; i < scRename.Length; i ++)
                    retValue.scColumn[i].atName = scRename[i];

                // Extra text columns with empty defaults and an integer AutoRelMax defaulting to 0
                // complete the relation layout.
                string[] scAlias = { "DisplayField", "DetailTitle", "DetailTemplate" };
                for (i = 0; i < scAlias.Length; i++)
                {
                    NodeField fnField = new NodeField(scAlias[i]) {atDefault = ""};
                    retValue.scColumn.Add(fnField);
                }

                NodeField scIntField = new NodeField("AutoRelMax") { atDataType = sollalix_DataType.Integer, atDefault = "0" };
                retValue.scColumn.Add(scIntField);

                NodeField scAutoInc = new NodeField("RelationId")
                    {atDataType = sollalix_DataType.Integer, atIncSeed = 1, atIncStep = 1};
                retValue.scColumn.Add(scAutoInc);

                // The column is made writable and placed first so existing rows can be numbered,
                // then made read-only again below.
                retValue.scColumn[scAutoInc.atName].atIsReadOnly = false;
                retValue.scColumn[scAutoInc.atName].atOrder      = 0;
                RawRow[] scRowArray = retValue.scRow.ArrayNode();
                int scOrder = 0;
                // Rows are numbered in their current order: three foreign keys get RelationId 1, 2
                // and 3.
                foreach (RawRow fnRow in scRowArray)
                    fnRow[scAutoInc.atName] = ++scOrder;

                retValue.scColumn[scAutoInc.atName].atIsReadOnly = true;
                return retValue;
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "Relation");
                return null;
            }
        }

        private RawTable SchemaTable(Guid parSchemaGuid, string parTableName)
        {
            try
            {
                // Opens the connection only if it is closed.
                if (fwConnection.State == System.Data.ConnectionState.Closed)
                    fwConnection.Open();

                // The restriction array leaves the first two entries null and puts parTableName
                // third; a null name leaves that restriction open.
                return new RawTable(fwConnection.GetOleDbSchemaTable(parSchemaGuid, 
                                                                     new object[] { null, null, parTableName }));
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "SchemaTable");
                return null;
            }
            finally
            {
                // Runs on success and failure alike and closes the connection whenever it is open,
                // including one that was already open before the call.
                if (fwConnection.State == System.Data.ConnectionState.Open)
                    fwConnection.Close();
            }
        }

        public bool Init(NodeEdgeSql parNodeSql, string parFileName)
        {
            bool retValue = false;
            try
            {
                // Synchronous twin of InitAsync, ending with Test instead of TestAsync; false on
                // any exception.
                ndSqlConn = new EdgeSqlConnection(this, OleDbFactory.Instance);
                ndSqlConn.CreateConnection(parNodeSql.atConnString, parFileName);
                retValue = ndSqlConn.Test();
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "Init");
            }
            return retValue;
        }
        /// <summary>
        /// ExecuteSelectAsync uses the connection's own async path; the other one-line wrappers run
        /// the synchronous method on a pool task.
        /// </summary>
        public Task<int> ExecuteAsync(string parCommand) { return Task.Run(() => Execute(parCommand)); }
        public Task<int> ExecuteAsync(string parCommand, bool parIdentity) { return Task.Run(() => Execute(parCommand, parIdentity)); }
        public Task<RawTable> ExecuteSelectAsync(string parCommand, bool parSetSchema) { return ndSqlConn.ExecuteSelectAsync(parCommand, parSetSchema); }
        public Task<RawTable[]> ArrayTableAsync(sollalix_DbSchema parDbSchema, int parMaxRecords) { return Task.Run(() => ArrayTable(parDbSchema, parMaxRecords)); }
        public Task<RawTable[]> ArrayExecuteAsync(string parDbCommand, bool parSetSchema) { return Task.Run(() => ArrayExecute(parDbCommand, parSetSchema)); }

        public virtual void Close()
        {
            // Syntax is closed and the connection disposed; both fields are nulled, so a second
            // Close does nothing.
            ndSqlSyntax?.Close();
            ndSqlSyntax = null;
            
            ndSqlConn?.Dispose();
            ndSqlConn = null;
        }
    }
}
