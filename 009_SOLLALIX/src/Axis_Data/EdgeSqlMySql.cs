/*
 * Adapts the shared SQL helpers to MySQL. The constructor builds a SqlSyntax with MySQL type
 * names, backtick quoting and date formats. Init or InitAsync then creates the EdgeSqlConnection
 * with the MySQL client factory and tests it. Statement builders such as ClauseSelect,
 * ClauseInsert and CreateTable only return text, while the Execute, Select and DbSchema methods
 * send commands through that connection. Many of the wrappers catch exceptions, report them
 * through GearModelCore.ShowException and return null, -1, false or an empty string instead of
 * throwing. Every call that reaches the connection needs Init or InitAsync first, and Close
 * releases the syntax object.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using MySql.Data.MySqlClient;
using System;
using System.Data.Common;
using System.Threading.Tasks;

namespace SOLLALIX.Axis_Data {
    /// This class provided SQL syntax for MySql Database Management Systems (http://mysql.com/)
    public class EdgeSqlMySql : IEdgeSql {
        /// <summary>
        /// Source label passed to GearModelCore.ShowException so that reports name this class.
        /// </summary>
        private const string Name = nameof(EdgeSqlMySql);
        #region Constants
        /// <summary>
        /// Handed to the syntax object as atDateCur in the constructor, so generated SQL uses the
        /// server's current timestamp.
        /// </summary>
        private const string c_curdate   = "CURRENT_TIMESTAMP";    ///< default value for current date
        /// <summary>
        /// These type names are passed to GearRdms.CreateSyntax in the order binary, date-time,
        /// double, float, int, logical, and the syntax object maps field types to them.
        /// </summary>
        private const string c_typebinary= "MEDIUMBLOB";           ///< binary data type
        private const string c_typedatetime="DATETIME";            ///< date + time
        private const string c_typedouble= "DOUBLE";               ///< double float
        private const string c_typefloat = "FLOAT";                ///< simple float
        private const string c_typeint   = "INT";                  ///< integer
        private const string c_typelogical = "TINYINT(1)";         ///< logical
        #endregion
        #region Private Members
        /// <summary>
        /// Stays null until Init or InitAsync runs; each of those calls replaces it with a new
        /// connection wrapper.
        /// </summary>
        private EdgeSqlConnection                               ndSqlConn;                ///< Sql connection object
        /// <summary>
        /// Casts the wrapper's framework connection to MySqlConnection; if the object is of another
        /// type, the cast throws InvalidCastException.
        /// </summary>
        private MySqlConnection fwConnection { get { return (MySqlConnection)ndSqlConn.fwConnection; } } ///< Sql connection framework object
        #endregion
        #region Private Methods
        /// <summary>
        /// Gives the trailing column attribute that CreateTable appends to each field definition.
        /// </summary>
        private string DefaultValue(NodeField parField) {
            // Auto-numbered fields get the AUTO_INCREMENT attribute instead of a mapped default.
            if (parField.atIsAutoInc) return "AUTO_INCREMENT";
            // Fields that are not auto-numbered use the shared default mapping of the syntax
            // object.
            return ndSqlSyntax.MapDefault(parField);
        }
        /// <summary>
        /// Builds the relation table from MySQL's foreign-key metadata for the current database,
        /// with one row for each referencing column.
        /// </summary>
        private async Task<RawTable> RelationAsync() {
            RawTable rawTable = null;
            try {
                // The cross join with (select @rowid := 0) resets the session variable, and each
                // output row then takes @rowid + 1 as its RelationId. The database name goes
                // through GearBase.ParseSql as a string literal. The blank DisplayField,
                // DetailTitle and DetailTemplate columns and the 0 AutoRelMax fill out the
                // relation layout. Rows are sorted by referenced table and then by the column's
                // position in the referenced key.
                string strCommand = "select @rowid := @rowid + 1 as RelationId, "
                    + "REFERENCED_TABLE_NAME AS TabName1, REFERENCED_COLUMN_NAME  AS PKey, "
                    + "TABLE_NAME AS TabName2, COLUMN_NAME AS FKey, "
                    + "'' AS DisplayField, '' AS DetailTitle, '' AS DetailTemplate, 0 AS AutoRelMax "
                    + $"from information_schema.key_column_usage, (select @rowid := 0) as RowId where table_schema = {GearBase.ParseSql(sollalix_DataType.String, fwConnection.Database)} "
                    + " and REFERENCED_TABLE_NAME is not null "
                    + "Order By tabName1, POSITION_IN_UNIQUE_CONSTRAINT";
                // Passing true asks the connection to load schema information along with the rows.
                rawTable = await ExecuteSelectAsync(strCommand, true);
                // If the select returns null, this assignment throws, and the catch then reports
                // the error and returns null.
                rawTable.atName = "MySqlRelations";
            }catch(Exception e) {
                rawTable = null;
                GearModelCore.ShowException(e, Name, "Relation");
            }
            return rawTable;
        }
        /// <summary>
        /// Synchronous twin of RelationAsync, used by DbSchema. It carries its own copy of the
        /// query text, so a change to the query must be made in both methods.
        /// </summary>
        private RawTable Relation() {
            RawTable rawTable = null;
            try {
                string strCommand = "select @rowid := @rowid + 1 as RelationId, "
    + "REFERENCED_TABLE_NAME AS TabName1, REFERENCED_COLUMN_NAME  AS PKey, "
    + "TABLE_NAME AS TabName2, COLUMN_NAME AS FKey, "
    + "'' AS DisplayField, '' AS DetailTitle, '' AS DetailTemplate, 0 AS AutoRelMax "
    + $"from information_schema.key_column_usage, (select @rowid := 0) as RowId where table_schema = {GearBase.ParseSql(sollalix_DataType.String, fwConnection.Database)} "
    + " and REFERENCED_TABLE_NAME is not null "
    + "Order By tabName1, POSITION_IN_UNIQUE_CONSTRAINT";
                rawTable = this.ExecuteSelect(strCommand, true);
                rawTable.atName = "MySqlRelations";
            }catch(Exception e) {
                rawTable = null;
                GearModelCore.ShowException(e, Name, "Relation");
            }
            return rawTable;
        }
        #endregion
        /// This is the RDMS syntax structure for MySql RDBMS
        public SqlSyntax                                        ndSqlSyntax               { get; private set; }
        /// Set progress message function
        public bool SetActMessage(ActProgressMessage parActProgress) {
            // Forwards the progress callback to the syntax object, which reports progress during
            // its own work.
            return ndSqlSyntax.SetActMessage(parActProgress);
        }
        /// <inheritdoc/>
        public string ClauseInsert(string parName, SectorField parScField, IKeyValue[] parKeyValue) {
            // Builds one INSERT statement for each key-value set and joins them with ";\n", so two
            // sets give "INSERT …;\nINSERT …". Any exception makes the method return null.
            string                                    strInsertClause = string.Empty;
            try {
                RawIndex                              rawStmtList     = new RawIndex();
                foreach(IKeyValue itmKeyValue in parKeyValue) {
                    // FormatSql formats each value against the field sector; the keys become
                    // column names and the values become SQL literal text.
                    RawKeyValue itmFormatValue = ndSqlSyntax.FormatSql(parScField, itmKeyValue);
                    rawStmtList.Add(GearRdms.ClauseInsert(parName, itmFormatValue.ArrayKey(), itmFormatValue.ArrayOf<string>()));
                }
                strInsertClause = rawStmtList.Join(";\n");
            }catch(Exception e) {
                strInsertClause = null;
                GearModelCore.ShowException(e, Name, "ClauseInsert");
            }
            return strInsertClause;
        }
        /// <inheritdoc/>
        public string ClauseUpdate(string parName, RawKeyValue parKeyValue, string parWhere) {
            // Delegates directly to the shared helper; MySQL needs no special UPDATE syntax here.
            return GearRdms.ClauseUpdate(parName, parKeyValue, parWhere);
        }
        /// <inheritdoc/>
        public string ClauseSelect(string parFieldList, string parFrom, string parWhere) {
            // The short overloads all funnel into the seven-argument version, and -1 means no
            // explicit row limit.
            return ClauseSelect(parFieldList, parFrom, parWhere, "", "", "", -1);
        }
        /// <inheritdoc/>
        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parOrderBy) {
            return ClauseSelect(parFieldList, parFrom, parWhere, "", "", parOrderBy, -1);
        }
        /// <inheritdoc/>
        public string ClauseSelect(string parFieldList, string parFrom, string parOrderBy, int parLimitRows) {
            // This overload supplies no WHERE, so when parLimitRows is negative the seven-argument
            // version caps the result at GearConst.DbMaxRows.
            return ClauseSelect(parFieldList, parFrom, "", "", "", parOrderBy, parLimitRows);
        }
        /// <inheritdoc/>
        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy, string parHaving, string parOrderBy) {
            // This overload refuses an empty condition and throws instead of producing an
            // unfiltered query.
            if ( parWhere.Length == 0 ) throw new Exception("You need to provided search condition");
            return ClauseSelect(parFieldList, parFrom, parWhere, parGroupBy, parHaving, parOrderBy, -1);
        }
        /// <inheritdoc/>
        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy, string parHaving, string parOrderBy, int parLimitRows) {
            // Collects keyword and value pairs in clause order, and FormatList then renders each
            // pair as "keyword value" and joins them with spaces. For example, ("Id, Name",
            // "Users", "Id > 5", "Id", "COUNT(*) > 1", "Name", 10) gives "SELECT Id, Name FROM
            // Users WHERE Id > 5 GROUP BY Id HAVING COUNT(*) > 1 ORDER BY Name LIMIT 10".
            RawKeyValue                               rawSelStatement = new RawKeyValue();
            // An empty field list selects all columns. A null list throws here, because .Length is
            // read before anything else.
            if ( parFieldList.Length == 0 ) parFieldList = "*";
            // A query with no WHERE and no explicit limit is capped at GearConst.DbMaxRows. An
            // explicit limit, including 0, is kept as given.
            if (parWhere.Length == 0 && parLimitRows < 0) parLimitRows = GearConst.DbMaxRows;
            rawSelStatement.Add("SELECT", parFieldList);
            // Without a FROM, only the SELECT part is emitted, and WHERE, GROUP BY, HAVING, ORDER
            // BY and LIMIT are dropped.
            if ( !string.IsNullOrWhiteSpace(parFrom) ) {
                rawSelStatement.Add("FROM", parFrom);
                rawSelStatement.Add("WHERE", parWhere);
                rawSelStatement.Add("GROUP BY", parGroupBy);
                rawSelStatement.Add("HAVING", parHaving);
                rawSelStatement.Add("ORDER BY", parOrderBy);
                if ( parLimitRows > -1 ) rawSelStatement.Add("LIMIT", parLimitRows);
            }
            return rawSelStatement.FormatList("{0} {1}", " ");
        }
        /// <inheritdoc/>
        public int Execute(string parCommand) {
            // No identity query is passed, and exceptions reach the caller, unlike the overload
            // below.
            return ndSqlConn.Execute(parCommand, "");
        }
        /// <inheritdoc/>
        public int Execute(string parCommand, bool parIdentity) {
            int                                       retValue          = -1;
            string                                    strIdentity       = string.Empty;
            try {
                // When parIdentity is set, MySQL's LAST_INSERT_ID query is handed to the
                // connection to fetch the auto-increment value; an empty string requests none.
                if ( parIdentity ) strIdentity = "SELECT LAST_INSERT_ID()";
                retValue = ndSqlConn.Execute(parCommand, strIdentity);
            }catch(Exception e) {
                retValue = -1;
                GearModelCore.ShowException(e, Name, "Execute");
            }
            return retValue;
        }
        /// <inheritdoc/>
        public async Task<int> ExecuteAsync(string parCommand) {
            // No catch here, so failures propagate to the awaiting caller.
            return await ndSqlConn.ExecuteAsync(parCommand, "");
        }
        /// <inheritdoc/>
        public async Task<int> ExecuteAsync(string parCommand, bool parIdentity) {
            int                                       retValue          = -1;
            try {
                // Same identity rule as the synchronous overload; any exception gives -1.
                retValue = await ndSqlConn.ExecuteAsync(parCommand, parIdentity ? "SELECT LAST_INSERT_ID()" : string.Empty);
            }catch(Exception e) {
                retValue = -1;
                GearModelCore.ShowException(e, Name, "ExecuteAsync");
            }
            return retValue;
        }
        /// <inheritdoc/>
        public object ExecuteScalar(string parCommand) {
            // Returns the connection's scalar result unchanged; exceptions propagate.
            return ndSqlConn.ExecuteScalar(parCommand);
        }
        /// <inheritdoc/>
        public async Task<RawTable> ExecuteSelectAsync(string parCommand, bool parSetSchema) {
            return await ndSqlConn.ExecuteSelectAsync(parCommand, parSetSchema);
        }
        /// <inheritdoc/>
        public RawTable ExecuteSelect(string parCommand, bool parSetSchema) {
            return ndSqlConn.ExecuteSelect(parCommand, parSetSchema);
        }
        /// <inheritdoc/>
        public string GetFieldList(SectorField parScField) {
            return ndSqlSyntax.GetFieldList(parScField);
        }
        /// <inheritdoc/>
        public string GetDbTable(string parOwner, string parTable) {
            return ndSqlSyntax.GetDbTable(parOwner, parTable);
        }
        /// <inheritdoc/>
        public async Task<RawTable> SelectCommandAsync(string parFieldList, string parTable, string parWhere, string parOrderBy, int parMaxRows, bool parSetSchema) {
            // Composes the statement with the seven-argument ClauseSelect and runs it.
            // strSelectCommand starts empty, so if composing fails, the report carries an empty
            // command text.
            string strSelectCommand = string.Empty;
            RawTable retValue = null;
            try {
                strSelectCommand = ClauseSelect(parFieldList, parTable, parWhere, "", "", parOrderBy, parMaxRows);
                retValue = await ndSqlConn.ExecuteSelectAsync(strSelectCommand, parSetSchema);
            }catch(Exception e) {
                retValue = null;
                GearModelCore.ShowException(e, Name, "SelectCommandAsync", strSelectCommand);
            }
            return retValue;
        }
        /// <inheritdoc/>
        public RawTable SelectCommand(string parFieldList, string parTable, string parWhere, string parOrderBy, int parMaxRows, bool parSetSchema) {
            // Synchronous twin of SelectCommandAsync, with the same limit and error rules.
            string strSelectCommand = string.Empty;
            RawTable retValue       = null;
            try {
                strSelectCommand = ClauseSelect(parFieldList, parTable, parWhere, "", "", parOrderBy, parMaxRows);
                retValue = ndSqlConn.ExecuteSelect(strSelectCommand, parSetSchema);
            }catch (Exception e) {
                retValue = null;
                GearModelCore.ShowException(e, Name, "SelectCommand", strSelectCommand);
            }
            return retValue;
        }
        /// <inheritdoc/>
        public RawTable[] ArrayTable(sollalix_DbSchema parSchema, int parMaxRecords) {
            // Table listings come entirely from the shared syntax object.
            return ndSqlSyntax.ArrayTable(parSchema, parMaxRecords);
        }
        /// <inheritdoc/>
        public RawTable[] ArrayExecute(string parCommand, bool parSetSchema) {
            return ndSqlConn.ArraySelect(parCommand, parSetSchema);
        }
        /// <inheritdoc/>
        public Task<RawTable[]> ArrayTableAsync(sollalix_DbSchema parSchema, int parMaxRecords) {
            // Runs the synchronous ArrayTable on the thread pool; the database I/O itself stays
            // blocking.
            return Task.Run(() => ArrayTable(parSchema, parMaxRecords));
        }
        /// <inheritdoc/>
        public Task<RawTable[]> ArrayExecuteAsync(string parCommand, bool parSetSchema) {
            return Task.Run(() => ArrayExecute(parCommand, parSetSchema));
        }
        /// <inheritdoc/>
        public string ParseBlob(string parString) {
            // Encodes the text as UTF-8 before making the hex literal.
            return ParseBlob(parString.UTF8Bytes());
        }
        /// <inheritdoc/>
        public string ParseBlob(byte[] parByte) {
            // Wraps the hex text of the bytes in MySQL's x'…' hexadecimal literal.
            return $"x'{parByte.ParseHexa()}'";
        }
        /// <inheritdoc/>
        public bool Save(RawRow parRow, SectorPrimaryKey parScPKey) {
            // A row flagged as new is inserted and any other row is updated, with the primary-key
            // sector identifying it. Any exception gives false.
            bool                                      reValue         = false;
            try {
                if ( parRow.atNewRow ) {
                    reValue = ndSqlSyntax.Insert(parRow, parScPKey);
                }else {
                    reValue = ndSqlSyntax.Update(parRow, parScPKey);
                }
            }catch(Exception e) {
                GearModelCore.ShowException(e, Name, "Save");
            }
            return reValue;
        }
        /// <inheritdoc/>
        public string WhereClause(NodeWhere[] parWhere, ref bool parSuccess) {
            // The syntax object builds the clause and reports through parSuccess whether it
            // succeeded.
            return ndSqlSyntax.WhereClause(parWhere, ref parSuccess);
        }
        /// <inheritdoc/>
        public string CreateTable(string parName, SectorField parScField) {
            // Emits one definition line for each field, then the optional primary-key constraint,
            // all inside a single CREATE TABLE. On an exception it returns an empty string, not
            // null.
            string strCreateTable = string.Empty;
            try {
                NodeField[] arrField = parScField.ArrayNode();
                RawIndex rawFieldList = new RawIndex();
                foreach(NodeField itmField in arrField) {
                    // The field's "Required" value decides nullability, and DefaultValue supplies
                    // AUTO_INCREMENT or the mapped default.
                    rawFieldList.Add(GearRdms.CreateTableField(itmField, ndSqlSyntax, itmField.ValueBool("Required"), DefaultValue(itmField)));
                }
                string strPrimaryKey = GearRdms.ConstraintPrimaryKey(parScField);
                // The primary-key constraint is appended last, and only when the sector defines a
                // key.
                if ( strPrimaryKey.Length > 0 ) rawFieldList.Add(strPrimaryKey);
                strCreateTable = $"CREATE TABLE {parName} (\n{rawFieldList.Join(",\n")})";
            }catch(Exception e) {
                GearModelCore.ShowException(e, Name, "CreateTable");
            }
            return strCreateTable;
        }
        /// <inheritdoc/>
        public string DropTable(string parName) {
            return $"DROP TABLE {parName}";
        }
        /// <inheritdoc/>
        public RawTable DbSchema(sollalix_DbSchema parSchema, string parSchemaTable, string[] parRestrictions) {
            RawTable                                  rawTable     = null;
            try {
                // Maps each schema kind to a connection query, with TABLE_TYPE filters selecting
                // base tables, views or both. Relation uses the foreign-key query above. Any other
                // kind throws NotImplementedException, which the catch turns into a reported null.
                switch ( parSchema ) {
                    case sollalix_DbSchema.ByRestriction:
                        rawTable = ndSqlConn.DbSchema(parSchemaTable, parRestrictions);
                        break;
                    case sollalix_DbSchema.Root:
                        rawTable = ndSqlConn.RootSchema();
                        break;
                    case sollalix_DbSchema.Table:
                        rawTable = ndSqlConn.TableAndView("TABLE_TYPE = 'BASE TABLE'");
                        break;
                    case sollalix_DbSchema.TableColumns:
                        rawTable = ndSqlConn.TableColumns(parSchemaTable);
                        break;
                    case sollalix_DbSchema.TableAndView:
                        rawTable = ndSqlConn.TableAndView("TABLE_TYPE IN('BASE TABLE', 'VIEW')");
                        break;
                    case sollalix_DbSchema.View:
                        rawTable = ndSqlConn.TableAndView("TABLE_TYPE = 'VIEW'");
                        break;
                    case sollalix_DbSchema.Relation:
                        rawTable = Relation();
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }catch(Exception e) {
                rawTable = null;
                GearModelCore.ShowException(e, Name, "DbSchema");
            }
            return rawTable;
        }
        /// <inheritdoc/>
        public async Task<RawTable> DbSchemaAsync(sollalix_DbSchema parSchema, string parSchemaTable, string[] parRestrictions) {
            RawTable                                  rawTable     = null;
            try {
                // Mirrors DbSchema case by case using the async connection calls; errors are
                // reported under the same "DbSchema" label.
                switch ( parSchema ) {
                    case sollalix_DbSchema.ByRestriction:
                        rawTable = await ndSqlConn.DbSchemaAsync(parSchemaTable, parRestrictions);
                        break;
                    case sollalix_DbSchema.Root:
                        rawTable = await ndSqlConn.RootSchemaAsync();
                        break;
                    case sollalix_DbSchema.Table:
                        rawTable = await ndSqlConn.TableAndViewAsync("TABLE_TYPE = 'BASE TABLE'");
                        break;
                    case sollalix_DbSchema.TableColumns:
                        rawTable = await ndSqlConn.TableColumnsAsync(parSchemaTable);
                        break;
                    case sollalix_DbSchema.TableAndView:
                        rawTable = await ndSqlConn.TableAndViewAsync("TABLE_TYPE IN('BASE TABLE', 'VIEW')");
                        break;
                    case sollalix_DbSchema.View:
                        rawTable = await ndSqlConn.TableAndViewAsync("TABLE_TYPE = 'VIEW'");
                        break;
                    case sollalix_DbSchema.Relation:
                        rawTable = await RelationAsync();
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }catch(Exception e) {
                rawTable = null;
                GearModelCore.ShowException(e, Name, "DbSchema");
            }
            return rawTable;
        }
        /// <inheritdoc/>
        public async Task<bool> InitAsync(NodeEdgeSql parNodeSql, string parFileName) {
            // The order matters: the wrapper is created, the connection string is applied, and
            // only then is the connection tested. The test result is returned, and ndSqlConn stays
            // set even when the test fails.
            bool                                      retValue          = false;
            try {
                // Hands this instance and MySQL's client factory to the connection wrapper.
                ndSqlConn = new EdgeSqlConnection(this, new MySqlClientFactory());
                ndSqlConn.CreateConnection(parNodeSql.atConnString, parFileName);
                retValue = await ndSqlConn.TestAsync(); ;
            }catch(Exception e) {
                GearModelCore.ShowException(e, Name, "InitAsync");
            }
            return retValue;
        }
        /// <summary>
        /// Synchronous twin of InitAsync with the same order of steps.
        /// </summary>
        public bool Init(NodeEdgeSql parNodeSql, string parFileName) {
            bool                                      retValue          = false;
            try {
                ndSqlConn = new EdgeSqlConnection(this, new MySqlClientFactory());
                ndSqlConn.CreateConnection(parNodeSql.atConnString, parFileName);
                retValue = ndSqlConn.Test();
            }catch(Exception e) {
                GearModelCore.ShowException(e, Name, "Init");
            }
            return retValue;
        }
        // Default constructor
        public EdgeSqlMySql() {
            // The type arguments must follow CreateSyntax's parameter order: binary, date-time,
            // double, float, int, logical.
            ndSqlSyntax = GearRdms.CreateSyntax(this, c_typebinary, c_typedatetime, c_typedouble, c_typefloat, c_typeint, c_typelogical);
            ndSqlSyntax.atLikeCard   = "%";
            // Dates are formatted with this year-month-day mask and then placed inside single
            // quotes by atDateSql.
            ndSqlSyntax.atDateMsk    = "yyyy-MM-dd";
            ndSqlSyntax.atDateSql    = "'{0}'";
            ndSqlSyntax.atDateCur    = c_curdate;
            // Identifiers are quoted with backticks, so the column Name becomes `Name`.
            ndSqlSyntax.atHolder     = "`{0}`";
            ndSqlSyntax.atOrderBySep = ", ";
        }
        /// <summary>
        /// The null-conditional call lets Close run more than once. After Close, any method that
        /// uses ndSqlSyntax meets a null reference.
        /// </summary>
        public virtual void Close() {
            ndSqlSyntax?.Close();
            ndSqlSyntax = null;
        }
    }
}
