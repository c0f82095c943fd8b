/*
 * Serves the IEdgeSql contract from an in-memory set of RawTable objects instead of a database
 * connection. The supplied SectorRawTable collection plays the role of the database: SelectCommand
 * filters one of its tables with that table's own Select, Save writes a RawRow back into its
 * table, and GetRelation and AddRelation read and extend the relations kept in the collection. A
 * SqlSyntax built in the constructor carries the text formatting used by GetFieldList, GetDbTable
 * and WhereClause. Every Task-returning member except InitAsync wraps the synchronous method of
 * the same name.
 */
using System;
using System.Threading.Tasks;

using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Exception;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Axis_Data
{
    public partial class EdgeSqlLake : IEdgeSql
    {
        private const string Name = "EdgeSqlLake";
        /// <summary>
        /// Table collection acting as the database; set in the constructor, cleared by Close, and
        /// Init reports success only while it is set.
        /// </summary>
        public SectorRawTable scRawTable { get; private set; }
        public SqlSyntax ndSqlSyntax { get; private set; }

        // Methods
        public EdgeSqlLake(SectorRawTable parRawTable)
        {
            scRawTable = parRawTable;
            // Formatting rules for this lake: '*' as the LIKE wildcard, date mask MM/dd/yyyy with
            // #{0}# as the date template, names wrapped in square brackets and ORDER BY items
            // separated by comma and space.
            ndSqlSyntax = new SqlSyntax(this, new RawKeyValue())
            {
                atLikeCard = "*", 
                atDateMsk = "MM/dd/yyyy", 
                atDateSql = "#{0}#",
                atHolder = "[{0}]", 
                atOrderBySep = ", "
            };
        }

        public bool SetActMessage(ActProgressMessage parActProgress)
        {
            // Progress reporting is handled by the syntax object.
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
            // This overload has no WHERE argument: an empty WHERE goes through and parLimitRows
            // becomes the row limit.
            return ClauseSelect(parFieldList, parFrom, "", "", "", parOrderBy, parLimitRows); 
        }

        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy,
                                   string parHaving, string parOrderBy)
        {
            // The six-argument form requires a WHERE text and throws when it is empty; a null one
            // throws on Length.
            if (parWhere.Length == 0)
                throw new Exception("");

            // -1 means no row limit.
            return ClauseSelect(parFieldList, parFrom, parWhere, parGroupBy, parHaving, parOrderBy, -1);
        }

        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy,
                                   string parHaving, string parOrderBy, int parMaxRows)
        {
            return string.Empty;
        }

        // Database Methods
        public int Execute(string parCommand)
        {
            return -1;
        }

        public int Execute(string parCommand, bool parIdentity)
        {
            return -1;
        }

        public object ExecuteScalar(string parCommand)
        {
            return null;
        }

        public RawTable ExecuteSelect(string parCommand, bool parSetSchema)
        {
            return null;
        }

        public string GetFieldList(SectorField parScField)
        {
            // Field lists and table names are formatted by GearRdms using this lake's syntax
            // settings, such as the bracket holder.
            return GearRdms.GetFieldList(ndSqlSyntax, parScField);
        }

        public string GetDbTable(string parOwner, string parTable)
        {
            return GearRdms.GetDbTable(ndSqlSyntax, parOwner, parTable);
        }

        public RawTable SelectCommand(string parFieldList, string parTable, string parWhere,
                                      string parOrderBy, int parMaxRows, bool parSetSchema)
        {
            // No SQL text is produced: the table is picked by name from the collection and
            // filtered by its own Select, with false passed as the first argument.
            return scRawTable[parTable].Select(false, parFieldList, parWhere, parOrderBy);
        }

        public RawTable[] ArrayTable(sollalix_DbSchema parDbSchema, int parMaxRecords)
        {
            return null;
        }

        public string ParseBlob(string parString)
        {
            return ParseBlob(GearAux.UTF8Bytes(parString));
        }

        public string ParseBlob(byte[] parByte)
        {
            // Wraps the hex text from GearAux.ParseHexa in x'...'; the string overload first turns
            // the text into UTF-8 bytes.
            return string.Format("x'{0}'", GearAux.ParseHexa(parByte));
        }

        public bool Save(RawRow parRow, SectorPrimaryKey parScPKey)
        {
            bool retValue = false;

            try
            {
                // FillTypeDefault runs before SaveRow; the result is SaveRow's, or false when
                // either call throws.
                parRow.FillTypeDefault();
                retValue = parRow.SaveRow();
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "Save");
            }

            return retValue;
        }

        public string WhereClause(NodeWhere[] parWhere, ref bool parSuccess)
        {
            // WHERE text is built entirely by the syntax object from the NodeWhere nodes;
            // parSuccess is set there.
            return ndSqlSyntax.WhereClause(parWhere, ref parSuccess);
        }

        public string CreateTable(string parName, SectorField parScField)
        {
            return string.Empty;
        }

        public RawTable DbSchema(sollalix_DbSchema parDbSchema, string parSchemaTable, string[] parRestrictions)
        {
            return null;
        }

        // Async
        public async Task<bool> InitAsync(NodeEdgeSql parNodeSql, string parFileName)
        {
            // Completes with true from a pool task; no connection is opened and scRawTable is not
            // consulted.
            return await Task.Run(() => { return true; });
        }

        /// <summary>
        /// The lake is in memory: there is no connection to open.
        /// </summary>
        public bool Init(NodeEdgeSql parNodeSql, string parFileName)
        {
            // Success here only means a table collection was supplied to the constructor.
            return scRawTable != null;
        }

        public Task<int> ExecuteAsync(string parCommand)
        {
            // Each of these wrappers runs the synchronous method on a thread-pool task and returns
            // its result unchanged.
            return Task.Run(() => Execute(parCommand));
        }

        public Task<int> ExecuteAsync(string parCommand, bool parIdentity)
        {
            return Task.Run(() => Execute(parCommand, parIdentity));
        }

        public Task<RawTable> ExecuteSelectAsync(string parCommand, bool parSetSchema)
        {
            return Task.Run(() => ExecuteSelect(parCommand, parSetSchema));
        }

        public RawTable[] ArrayExecute(string parCommand, bool parSetSchema)
        {
            return null;
        }

        public Task<RawTable[]> ArrayExecuteAsync(string parCommand, bool parSetSchema)
        {
            return Task.Run(() => ArrayExecute(parCommand, parSetSchema));
        }

        public Task<RawTable[]> ArrayTableAsync(sollalix_DbSchema parDbSchema, int parMaxRecords)
        {
            return Task.Run(() => ArrayTable(parDbSchema, parMaxRecords));
        }

        public Task<RawTable> DbSchemaAsync(sollalix_DbSchema parDbSchema, string parSchemaTable, string[] parRestrictions)
        {
            return Task.Run(() => DbSchema(parDbSchema, parSchemaTable, parRestrictions));
        }

        public Task<RawTable> SelectCommandAsync(string parFieldList, string parTable, string parWhere,
                                               string parOrderBy, int parMaxRows, bool parSetSchema)
        {
            // SelectCommand runs synchronously on the calling thread; only its finished result is
            // handed to GearAsync.WaitT.
            return GearAsync.WaitT<RawTable>(SelectCommand(parFieldList, parTable, parWhere, parOrderBy, parMaxRows, parSetSchema));
        }

        // ------------------------------------------------
        // Auxiliar function to alter memory database schema

        public RawRelation GetRelation(string parPrimaryTable, string parRelatedTable)
        {
            // Relations live in the collection's scRelation and are found by the names of the
            // primary and related tables.
            return scRawTable.scRelation.RelationByTable(parPrimaryTable, parRelatedTable);
        }

        public bool AddRelation(string parTablePrimary, string[] parPrimaryKey, 
                                string parTableRelated, string[] parRelatedKey)
        {
            bool retValue = false;
            try
            {
                RawTable qrPrimaryTable = scRawTable[parTablePrimary];
                // A missing table raises a NodeException that the catch below shows, leaving the
                // result false.
                if (qrPrimaryTable == null)
                    throw new NodeException(EnumStringTable.throw_object_found, "Table", parTablePrimary);

                // Key columns are resolved by name in the order given in parPrimaryKey; the
                // related side below uses parRelatedKey the same way.
                RawColumn[] qrPkColumn = qrPrimaryTable.scColumn.ArrayNode(parPrimaryKey);

                RawTable qrRelatedTable = scRawTable[parTableRelated];
                if (qrRelatedTable == null)
                    throw new NodeException(EnumStringTable.throw_object_found, "Table", parTableRelated);

                RawColumn[] qrFkColumn = qrRelatedTable.scColumn.ArrayNode(parRelatedKey);

                // True when scRelation.Add returns a relation, false when it returns null.
                retValue = scRawTable.scRelation.Add(qrPkColumn, qrFkColumn) != null;
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "AddRelation", parTablePrimary + " - " + parTableRelated);
            }

            return retValue;
        }

        public virtual void Close()
        {
            // Only the reference is dropped; the tables in the collection are not closed here.
            scRawTable = null;

            // The syntax object is closed and released; the null-conditional call makes a second
            // Close harmless.
            ndSqlSyntax?.Close();
            ndSqlSyntax = null;
        }
    }
}
