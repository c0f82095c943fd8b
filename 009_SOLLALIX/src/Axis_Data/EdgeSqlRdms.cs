using System;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Axis_Data
{
    /// <summary>
    /// Connection members shared by the RDMS edges that have only their SQL text (PostgreSQL,
    /// Oracle): each runs through EdgeSqlConnection on the edge's provider factory. The edge itself
    /// gives the SQL syntax and the clause text.
    /// </summary>
    public abstract class EdgeSqlRdms
    {
        private const string Name = "EdgeSqlRdms";
        /// <summary>
        /// One row per foreign-key column, in the columns NodeRelation reads (quoted so PostgreSQL
        /// keeps their case), numbered from 1 as RelationId.
        /// </summary>
        private const string c_relation = "SELECT ROW_NUMBER() OVER (ORDER BY pk.TABLE_NAME, fk.CONSTRAINT_NAME, fk.ORDINAL_POSITION) AS \"RelationId\", "
            + "pk.TABLE_NAME AS \"TabName1\", pk.COLUMN_NAME AS \"PKey\", fk.TABLE_NAME AS \"TabName2\", fk.COLUMN_NAME AS \"FKey\", "
            + "'' AS \"DisplayField\", '' AS \"DetailTitle\", '' AS \"DetailTemplate\", 0 AS \"AutoRelMax\" "
            + "FROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS rc "
            + "JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE fk ON fk.CONSTRAINT_SCHEMA = rc.CONSTRAINT_SCHEMA AND fk.CONSTRAINT_NAME = rc.CONSTRAINT_NAME "
            + "JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE pk ON pk.CONSTRAINT_SCHEMA = rc.UNIQUE_CONSTRAINT_SCHEMA AND pk.CONSTRAINT_NAME = rc.UNIQUE_CONSTRAINT_NAME "
            + "AND pk.ORDINAL_POSITION = fk.POSITION_IN_UNIQUE_CONSTRAINT";

        /// <summary>
        /// Connection to the database; set by Init or InitAsync.
        /// </summary>
        private EdgeSqlConnection ndSqlConn { get; set; }
        /// <summary>
        /// Given by the subclass at construction; Init and InitAsync build the connection on it.
        /// </summary>
        private DbProviderFactory fwFactory { get; set; }
        /// <summary>
        /// Query that reads the identity of the last insert in the same session; {0} is the table
        /// of the INSERT.
        /// </summary>
        private string atIdentity { get; set; }
        /// <summary>
        /// The subclass must implement IEdgeSql, or the first use of ndEdge throws
        /// InvalidCastException.
        /// </summary>
        private IEdgeSql ndEdge { get { return (IEdgeSql)this; } }

        #region Init
        /// <summary>
        /// The connection is kept even when Test fails; the return value only says whether the test
        /// passed.
        /// </summary>
        public bool Init(NodeEdgeSql parNodeSql, string parFileName)
        {
            bool retValue = false;
            try
            {
                ndSqlConn = new EdgeSqlConnection(ndEdge, fwFactory);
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
        /// Same steps as Init, with the connection test awaited.
        /// </summary>
        public async Task<bool> InitAsync(NodeEdgeSql parNodeSql, string parFileName)
        {
            bool retValue = false;
            try
            {
                ndSqlConn = new EdgeSqlConnection(ndEdge, fwFactory);
                ndSqlConn.CreateConnection(parNodeSql.atConnString, parFileName);
                retValue = await ndSqlConn.TestAsync();
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "InitAsync");
            }
            return retValue;
        }
        #endregion
        #region Execute
        /// <summary>
        /// With parIdentity false no identity query is sent. Otherwise the table after INSERT INTO
        /// fills {0}: "INSERT INTO orders(id) VALUES (1)" gives "orders", because the capture stops
        /// at whitespace or "(".
        /// </summary>
        private string Identity(string parCommand, bool parIdentity)
        {
            if (!parIdentity) return "";
            Match mTable = Regex.Match(parCommand, @"INSERT\s+INTO\s+([^\s(]+)", RegexOptions.IgnoreCase);
            return string.Format(atIdentity, mTable.Groups[1].Value);
        }
        /// <summary>
        /// Sent with an empty identity query, so no identity is read.
        /// </summary>
        public int Execute(string parCommand) { return ndSqlConn.Execute(parCommand, ""); }
        public int Execute(string parCommand, bool parIdentity) { return ndSqlConn.Execute(parCommand, Identity(parCommand, parIdentity)); }
        public Task<int> ExecuteAsync(string parCommand) { return ndSqlConn.ExecuteAsync(parCommand, ""); }
        public Task<int> ExecuteAsync(string parCommand, bool parIdentity) { return ndSqlConn.ExecuteAsync(parCommand, Identity(parCommand, parIdentity)); }
        public object ExecuteScalar(string parCommand) { return ndSqlConn.ExecuteScalar(parCommand); }
        public RawTable ExecuteSelect(string parCommand, bool parSetSchema) { return ndSqlConn.ExecuteSelect(parCommand, parSetSchema); }
        public Task<RawTable> ExecuteSelectAsync(string parCommand, bool parSetSchema) { return ndSqlConn.ExecuteSelectAsync(parCommand, parSetSchema); }
        public RawTable[] ArrayExecute(string parCommand, bool parSetSchema) { return ndSqlConn.ArraySelect(parCommand, parSetSchema); }
        /// <summary>
        /// The synchronous ArraySelect runs on a pool thread; the same holds for ArrayTableAsync
        /// and DbSchemaAsync.
        /// </summary>
        public Task<RawTable[]> ArrayExecuteAsync(string parCommand, bool parSetSchema) { return Task.Run(() => ArrayExecute(parCommand, parSetSchema)); }
        #endregion
        #region Select
        public RawTable SelectCommand(string parFieldList, string parTable, string parWhere, string parOrderBy, int parMaxRows, bool parSetSchema)
        {
            return ExecuteSelect(ndEdge.ClauseSelect(parFieldList, parTable, parWhere, "", "", parOrderBy, parMaxRows), parSetSchema);
        }
        public Task<RawTable> SelectCommandAsync(string parFieldList, string parTable, string parWhere, string parOrderBy, int parMaxRows, bool parSetSchema)
        {
            return ExecuteSelectAsync(ndEdge.ClauseSelect(parFieldList, parTable, parWhere, "", "", parOrderBy, parMaxRows), parSetSchema);
        }
        /// <summary>
        /// Left to the edge's SQL syntax, not the connection.
        /// </summary>
        public RawTable[] ArrayTable(sollalix_DbSchema parSchema, int parMaxRecords) { return ndEdge.ndSqlSyntax.ArrayTable(parSchema, parMaxRecords); }
        public Task<RawTable[]> ArrayTableAsync(sollalix_DbSchema parSchema, int parMaxRecords) { return Task.Run(() => ArrayTable(parSchema, parMaxRecords)); }
        #endregion
        #region Schema
        /// <summary>
        /// Reads the provider's schema collections; Relation, which they do not list, comes from the
        /// standard information_schema views (PostgreSQL, SQL Server).
        /// </summary>
        public RawTable DbSchema(sollalix_DbSchema parSchema, string parSchemaTable, string[] parRestrictions)
        {
            RawTable retValue = null;
            try
            {
                // Table, View and TableAndView differ only in the TABLE_TYPE filter passed to
                // TableAndView.
                switch (parSchema)
                {
                    case sollalix_DbSchema.ByRestriction: retValue = ndSqlConn.DbSchema(parSchemaTable, parRestrictions); break;
                    case sollalix_DbSchema.Root: retValue = ndSqlConn.RootSchema(); break;
                    case sollalix_DbSchema.Table: retValue = ndSqlConn.TableAndView("TABLE_TYPE = 'BASE TABLE'"); break;
                    case sollalix_DbSchema.TableColumns: retValue = ndSqlConn.TableColumns(parSchemaTable); break;
                    case sollalix_DbSchema.TableAndView: retValue = ndSqlConn.TableAndView("TABLE_TYPE IN('BASE TABLE', 'VIEW')"); break;
                    case sollalix_DbSchema.View: retValue = ndSqlConn.TableAndView("TABLE_TYPE = 'VIEW'"); break;
                    // Relation reads with the schema set, so the result carries its column types.
                    case sollalix_DbSchema.Relation: retValue = ExecuteSelect(c_relation, true); break;
                    // Any other value throws here; the catch turns that into a null result.
                    default: throw new NotImplementedException(parSchema.ToString());
                }
            }
            catch (Exception err)
            {
                // Null tells callers that reading failed; an empty table cannot be taken as a
                // failure.
                retValue = null;
                GearModelCore.ShowException(err, Name, "DbSchema");
            }
            return retValue;
        }
        public Task<RawTable> DbSchemaAsync(sollalix_DbSchema parSchema, string parSchemaTable, string[] parRestrictions)
        {
            return Task.Run(() => DbSchema(parSchema, parSchemaTable, parRestrictions));
        }
        #endregion
        #region Save
        /// <summary>
        /// New rows are inserted and existing rows updated.
        /// </summary>
        public bool Save(RawRow parRow, SectorPrimaryKey parScPKey)
        {
            bool retValue = false;
            try
            {
                // Only atNewRow decides between INSERT and UPDATE; the primary key sector goes to
                // either one.
                retValue = parRow.atNewRow ? ndEdge.ndSqlSyntax.Insert(parRow, parScPKey) : ndEdge.ndSqlSyntax.Update(parRow, parScPKey);
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "Save");
            }
            return retValue;
        }
        #endregion

        /// <summary>
        /// A second call does nothing, since the connection is already null.
        /// </summary>
        protected void CloseConn()
        {
            ndSqlConn?.Dispose();
            ndSqlConn = null;
        }

        /// <summary>
        /// parIdentity must hold a {0} where Identity puts the table name.
        /// </summary>
        protected EdgeSqlRdms(DbProviderFactory parFactory, string parIdentity)
        {
            fwFactory = parFactory;
            atIdentity = parIdentity;
        }
    }
}
