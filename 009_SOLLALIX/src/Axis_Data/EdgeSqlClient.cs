/*
 * Builds SQL Server statement text and runs it through an EdgeSqlConnection, putting the IEdgeSql
 * operations over System.Data.SqlClient. The constructor sets up a SqlSyntax with T-SQL type names
 * and literal formats. The insert, update, where-clause, field-list and CREATE TABLE helpers read
 * that syntax. Init or InitAsync must then create the connection before any member that executes
 * SQL. Several public methods catch exceptions, report them through GearModelCore.ShowException
 * and return an empty string, -1, false or null instead. The Async variants either call the
 * connection's own async method or run the synchronous method on Task.Run.
 */
using System ;
using System.Data.SqlClient ;
using System.Threading.Tasks ;

using SOLLALIX.Model_Core ;
using SOLLALIX.Model_AppXml ;
using SOLLALIX.Model_Xml ;
using SOLLALIX.Model_Command ;
using SOLLALIX.Model_Collection ;
using SOLLALIX.Model_Const ;

namespace SOLLALIX.Axis_Data
{
    public class EdgeSqlClient : IEdgeSql
    {
        private const String Name = "EdgeSqlClient" ;

        #region CONSTANT
        /// <summary>
        /// Format for an auto-increment column; DefaultValue fills in seed then step, so seed 1 and
        /// step 1 give IDENTITY(1, 1).
        /// </summary>
        private const String c_increment = "IDENTITY({0}, {1})" ;
        //
        private const String c_curdate = "GETDATE()" ;
        private const String c_typedatetime = "DATETIME" ;
        private const String c_typedouble = "FLOAT" ;
        /// <summary>
        /// The double and float type names both map to FLOAT.
        /// </summary>
        private const String c_typefloat = "FLOAT" ;
        private const String c_typeint = "INT" ;
        private const String c_typelogical = "BIT" ;
        //
        private static String c_typebinary = "VARBINARY(MAX)" ;
        internal const String c_id = "EdgeSqlClient" ;
        internal const String c_provider = "System.Data.SqlClient" ;
        #endregion /* CONSTANT */

        #region ATRIBUTE
        // SqlClient.Init - InitAsync
        private EdgeSqlConnection ndSqlConn { get ; set ; }
        /// <summary>
        /// Valid only after Init or InitAsync has built ndSqlConn from SqlClientFactory, which
        /// makes the underlying connection a SqlConnection so the cast holds. Before that, or after
        /// Close, reading it throws NullReferenceException.
        /// </summary>
        private SqlConnection fwConnection { get { return (SqlConnection)ndSqlConn.fwConnection ; } }
        public SqlSyntax ndSqlSyntax { get ; private set ; }
        // SqlClient.SOLLALIX
        public Boolean SetActMessage(ActProgressMessage parActProgress) { return ndSqlSyntax.SetActMessage(parActProgress) ; }
        // SqlClient.SqlSyntax
        // ... ClauseInsert
        public String ClauseInsert(String parName, SectorField parScField, IKeyValue[] parKeyValue)
        {
            return String.Empty ;
        }
        // ... ClauseSelect
        public String ClauseSelect(String parFieldList, String parFrom, String parWhere)
        {
            return ClauseSelect(parFieldList, parFrom, parWhere, "", "", "", -1) ;
        }
        public String ClauseSelect(String parFieldList, String parFrom, String parWhere, String parOrderBy)
        {
            return ClauseSelect(parFieldList, parFrom, parWhere, "", "", parOrderBy, -1) ;
        }
        /// <summary>
        /// The Int32 last parameter tells this overload apart from the four-string one. It passes
        /// no WHERE, so a negative limit falls back to GearConst.DbMaxRows in the full overload.
        /// </summary>
        public String ClauseSelect(String parFieldList, String parFrom, String parOrderBy, Int32 parLimitRows)
        {
            return ClauseSelect(parFieldList, parFrom, "", "", "", parOrderBy, parLimitRows) ;
        }
        /// <summary>
        /// Requires a non-empty WHERE and throws otherwise. It passes -1 as the limit and the WHERE
        /// is never empty here, so no TOP prefix is added.
        /// </summary>
        public String ClauseSelect(String parFieldList, String parFrom, String parWhere, String parGroupBy, String parHaving, String parOrderBy)
        {
            if (parWhere.Length == 0) { throw new Exception("") ; }
            return ClauseSelect(parFieldList, parFrom, parWhere, parGroupBy, parHaving, parOrderBy, -1) ;
        }
        /// <summary>
        /// Builds the statement as SELECT, FROM, WHERE, GROUP BY, HAVING and ORDER BY pairs in that
        /// order, each formatted by FormatList as keyword then text. The row limit becomes a T-SQL
        /// TOP prefix on the field list. Any exception gives an empty string.
        /// </summary>
        public String ClauseSelect(String parFieldList, String parFrom, String parWhere, String parGroupBy, String parHaving, String parOrderBy, Int32 parLimitRows)
        {
            String retValue ;
            try
            {
                RawKeyValue vlValue = new RawKeyValue() ;
                // Persiapan Select List
                if (parFieldList.Length == 0) { parFieldList = "*" ; }
                // Persiapan Limit Rows
                if (parWhere.Length == 0 && parLimitRows < 0) { parLimitRows = GearConst.DbMaxRows ; }
                // Limit Rowa - Create Top N
                if (parLimitRows > -1) { parFieldList = String.Format("TOP {0} {1}", parLimitRows, parFieldList) ; }
                //
                vlValue.Add("SELECT", parFieldList) ;
                // Without a FROM source only the SELECT part is emitted, so the WHERE, grouping
                // and ordering arguments are dropped.
                if (GearAux.Length(parFrom) > 0)
                {
                    vlValue.Add("FROM", parFrom) ;
                    vlValue.Add("WHERE", parWhere) ;
                    vlValue.Add("GROUP BY", parGroupBy) ;
                    vlValue.Add("HAVING", parHaving) ;
                    vlValue.Add("ORDER BY", parOrderBy) ;
                }
                retValue = vlValue.FormatList("{0} {1}", " ") ;
            }
            catch (Exception ex)
            {
                retValue = String.Empty ;
                GearModelCore.ShowException(ex, Name, "ClauseSelect") ;
            }
            return retValue ;
        }
        public Int32 Execute(String parCommand)
        {
            return ndSqlConn.Execute(parCommand, "") ;
        }
        public Int32 Execute(String parCommand, Boolean parIdentity)
        {
            Int32 retValue ;
            String vlIdentity = "" ;
            try
            {
                if (parIdentity) { vlIdentity = "SELECT @@IDENTITY" ; }
                retValue = ndSqlConn.Execute(parCommand, vlIdentity) ;
            }
            catch (Exception ex)
            {
                retValue = -1 ;
                GearModelCore.ShowException(ex, Name, "Execute") ;
            }
            return retValue ;
        }
        // ... ExecuteScalar
        public Object ExecuteScalar(String parCommand)
        {
            return ndSqlConn.ExecuteScalar(parCommand) ;
        }
        // ... ExecuteSelect
        public RawTable ExecuteSelect(String parCommand, Boolean parSetSchema)
        {
            return ndSqlConn.ExecuteSelect(parCommand, parSetSchema) ;
        }
        public String GetFieldList(SectorField parScField)
        {
            return GearRdms.GetFieldList(ndSqlSyntax, parScField) ;
        }
        public String GetDbTable(String parOwner, String parTable)
        {
            return GearRdms.GetDbTable(ndSqlSyntax, parOwner, parTable) ;
        }
        /// <summary>
        /// Builds the SELECT through the seven-argument ClauseSelect, so the "*" default, the TOP
        /// limit and the DbMaxRows cap all apply here too. Returns null on failure.
        /// </summary>
        public RawTable SelectCommand(String parFieldList, String parTable, String parWhere, String parOrderBy, Int32 parMaxRows, Boolean parSetSchema)
        {
            String vlCommand ;
            RawTable retValue ;
            try
            {
                vlCommand = ClauseSelect(parFieldList, parTable, parWhere, "", "", parOrderBy, parMaxRows) ;
                retValue = ndSqlConn.ExecuteSelect(vlCommand, parSetSchema) ;
            }
            catch (Exception ex)
            {
                retValue = null ;
                GearModelCore.ShowException(ex, Name, "SelectCommand") ;
            }
            return retValue ;
        }
        public RawTable[] ArrayTable(sollalix_DbSchema parDbSchema, Int32 parMaxRecords) { return ndSqlSyntax.ArrayTable(parDbSchema, parMaxRecords) ; }
        public RawTable[] ArrayExecute(String parDbCommand, Boolean parSetSchema)
        {
            return ndSqlConn.ArraySelect(parDbCommand, parSetSchema) ;
        }
        public String WhereClause(NodeWhere[] parWhere, ref bool parSuccess)
        {
            return ndSqlSyntax.WhereClause(parWhere, ref parSuccess) ;
        }
        public String ParseBlob(String parString)
        {
            return ParseBlob(GearAux.UTF8Bytes(parString)) ;
        }
        public String ParseBlob(Byte[] parByte)
        {
            // Byte values are written as a hex literal with a 0x prefix.
            return String.Format("0x{0}", GearAux.ParseHexa(parByte)) ;
        }
        /// <summary>
        /// The row's atNewRow flag chooses between the syntax's Insert and Update, both keyed by
        /// the given primary key sector. An exception from either gives false.
        /// </summary>
        public Boolean Save(RawRow parRow, SectorPrimaryKey parScPKey)
        {
            Boolean retValue = false ;
            try
            {
                if (parRow.atNewRow) { retValue = ndSqlSyntax.Insert(parRow, parScPKey) ; }
                else { retValue = ndSqlSyntax.Update(parRow, parScPKey) ; }
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "Save") ;
            }
            return retValue ;
        }
        /// <summary>
        /// Returns CREATE TABLE text without executing it. Each field gives one column definition,
        /// built from its Required flag and from DefaultValue. A primary key constraint is added
        /// last, and only when GearRdms returns non-empty text. The definitions are joined with a
        /// comma and newline inside the parentheses. Failure gives an empty string.
        /// </summary>
        public String CreateTable(String parName, SectorField parScField)
        {
            String retValue = String.Empty ;
            try
            {
                NodeField[] vlField = parScField.ArrayNode() ;
                String vlPrimaryKey ;
                RawIndex vlIndex = new RawIndex() ;
                foreach (NodeField item in vlField)
                {
                    vlIndex.Add(GearRdms.CreateTableField(item, ndSqlSyntax, item.ValueBool("Required"), DefaultValue(item))) ;
                }
                vlPrimaryKey = GearRdms.ConstraintPrimaryKey(parScField) ;
                if (vlPrimaryKey.Length > 0) { vlIndex.Add(vlPrimaryKey) ; }
                //
                retValue = String.Format("CREATE TABLE {0} (\n{1})", parName, vlIndex.Join(",\n")) ;
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "CreateTable") ;
            }
            return retValue ;
        }
        /// <summary>
        /// Returns the statement text only; the caller runs it.
        /// </summary>
        public String DropTable(String parName)
        {
            return String.Format("DROP TABLE {0}", parName) ;
        }
        /// <summary>
        /// Maps each schema kind to a connection query. The table, view and combined kinds differ
        /// only in the TABLE_TYPE filter they pass. An unknown kind throws NotSupportedException,
        /// which is caught here, so the result is null.
        /// </summary>
        public RawTable DbSchema(sollalix_DbSchema parDbSchema, String parSchemaTable, String[] parRestrictions)
        {
            RawTable retValue ;
            try
            {
                switch (parDbSchema)
                {
                    case sollalix_DbSchema.ByRestriction: retValue = ndSqlConn.DbSchema(parSchemaTable, parRestrictions) ; break ;
                    case sollalix_DbSchema.Root: retValue = ndSqlConn.RootSchema() ; break ;
                    case sollalix_DbSchema.Table: retValue = ndSqlConn.TableAndView("TABLE_TYPE = 'BASE TABLE'") ; break ;
                    case sollalix_DbSchema.TableColumns: retValue = ndSqlConn.TableColumns(parSchemaTable) ; break ;
                    case sollalix_DbSchema.TableAndView: retValue = ndSqlConn.TableAndView("TABLE_TYPE IN('BASE TABLE', 'VIEW')") ; break ;
                    case sollalix_DbSchema.View: retValue = ndSqlConn.TableAndView("TABLE_TYPE = 'VIEW'") ; break ;
                    case sollalix_DbSchema.Relation: retValue = Relation() ; break ;
                    default: throw new NotSupportedException() ;
                }
            }
            catch (Exception ex)
            {
                retValue = null ;
                GearModelCore.ShowException(ex, Name, "DbSchema") ;
            }
            return retValue ;
        }
        // SqlClient.Init
        public async Task<Boolean> InitAsync(NodeEdgeSql parNodeSql, String parFileName)
        {
            Boolean retValue = false ;
            try
            {
                ndSqlConn = new EdgeSqlConnection(this, SqlClientFactory.Instance) ;
                ndSqlConn.CreateConnection(parNodeSql.atConnString, parFileName) ;
                retValue = await ndSqlConn.TestAsync() ;
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "InitAsync") ;
            }
            return retValue ;
        }
        /// <summary>
        /// Synchronous twin of InitAsync, with the same steps.
        /// </summary>
        public Boolean Init(NodeEdgeSql parNodeSql, String parFileName)
        {
            Boolean retValue = false ;
            try
            {
                ndSqlConn = new EdgeSqlConnection(this, SqlClientFactory.Instance) ;
                ndSqlConn.CreateConnection(parNodeSql.atConnString, parFileName) ;
                retValue = ndSqlConn.Test() ;
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "Init") ;
            }
            return retValue ;
        }
        /// <summary>
        /// These wrappers keep the error handling of the method they run. Where that method
        /// catches, the task completes with -1 or null; where it does not, the task faults.
        /// </summary>
        public Task<Int32> ExecuteAsync(String parCommand) { return Task.Run(() => Execute(parCommand)) ; }
        public Task<Int32> ExecuteAsync(String parCommand, Boolean parIdentity) { return Task.Run(() => Execute(parCommand, parIdentity)) ; }
        /// <summary>
        /// Uses the connection's own async select rather than Task.Run.
        /// </summary>
        public Task<RawTable> ExecuteSelectAsync(String parCommand, Boolean parSetSchema) { return ndSqlConn.ExecuteSelectAsync(parCommand, parSetSchema) ; }
        public Task<RawTable> SelectCommandAsync(String parFieldList, String parTable, String parWhere, String parOrderBy, Int32 parMaxRows, Boolean parSetSchema) { return Task.Run(() => SelectCommand(parFieldList, parTable, parWhere, parOrderBy, parMaxRows, parSetSchema)) ; }
        public Task<RawTable[]> ArrayTableAsync(sollalix_DbSchema parDbSchema, Int32 parMaxRecords) { return Task.Run(() => ArrayTable(parDbSchema, parMaxRecords)) ; }
        public Task<RawTable[]> ArrayExecuteAsync(String parDbCommand, Boolean parSetSchema) { return Task.Run(() => ArrayExecute(parDbCommand, parSetSchema)) ; }
        public Task<RawTable> DbSchemaAsync(sollalix_DbSchema parDbSchema, String parSchemaTable, String[] parRestrictions) { return Task.Run(() => DbSchema(parDbSchema, parSchemaTable, parRestrictions)) ; }
        // SqlClient.Internal _ DefaultValue
        private String DefaultValue(NodeField parField)
        {
            String retValue = String.Empty ;
            if (parField.atIsAutoInc)
            {
                retValue = String.Format(c_increment, parField.atIncSeed, parField.atIncStep) ;
            }
            else
            {
                retValue = GearRdms.MapDefault(ndSqlSyntax, parField) ;
            }
            return retValue ;
        }
        /// <summary>
        /// Lists foreign keys from sysforeignkeys, one row per column pair. RelationId is a running
        /// number ordered by the referenced table. TabName1 and PKey give the referenced table and
        /// column, and TabName2 and FKey the referencing ones. The last four columns are constant
        /// blanks or zero. Returns null on failure.
        /// </summary>
        private RawTable Relation()
        {
            RawTable retValue ;
            try
            {
                String vlRelation = "SELECT row_number() OVER(order by object_name(rkeyid)) As RelationId, object_name(rkeyid) AS TabName1, col_name(rkeyid, rKey) AS PKey,        object_name(fkeyid) AS TabName2, col_name(fkeyid, fkey) AS FKey, '' AS DisplayField, '' AS DetailTitle, '' AS DetailTemplate, 0 AS AutoRelMax FROM sysforeignkeys ORDER BY TabName1" ;
                retValue = ExecuteSelect(vlRelation, true) ;
                retValue.atName = "MsSqlRelations" ;
            }
            catch (Exception ex)
            {
                retValue = null ;
                GearModelCore.ShowException(ex, Name, "Relation") ;
            }
            return retValue ;
        }
        #endregion /* ATRIBUTE */

        #region CONSTRUCTOR & DESTRUCTOR
        /// <summary>
        /// Only the syntax is created here; ndSqlConn stays null until Init or InitAsync runs.
        /// </summary>
        public EdgeSqlClient()
        {
            ndSqlSyntax = GearRdms.CreateSyntax(this, c_typebinary, c_typedatetime, c_typedouble, c_typefloat, c_typeint, c_typelogical) ;
            //
            ndSqlSyntax.atLikeCard = "%" ;
            ndSqlSyntax.atDateMsk = "yyyy-MM-dd" ;
            ndSqlSyntax.atDateSql = "'{0}'" ;
            ndSqlSyntax.atDateCur = c_curdate ;
            ndSqlSyntax.atHolder = "[{0}]" ;
            ndSqlSyntax.atOrderBySep = ", " ;
        }
        /// <summary>
        /// Closes the syntax and disposes the connection. The null-conditional calls let a second
        /// Close pass without error. Members that use the syntax or the connection throw
        /// NullReferenceException afterwards.
        /// </summary>
        public virtual void Close()
        {
            ndSqlSyntax?.Close() ;
            ndSqlSyntax = null ;
            ndSqlConn?.Dispose() ;
            ndSqlConn = null ;
        }
        #endregion /* CONSTRUCTOR & DESTRUCTOR */
    }
}
