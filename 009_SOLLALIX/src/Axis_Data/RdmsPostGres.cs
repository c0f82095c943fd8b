/*
 * Supplies PostgreSQL syntax on top of EdgeSqlRdms. The constructor passes the Npgsql factory and
 * the lastval() identity query to the base class, then builds a SqlSyntax with PostgreSQL type
 * names, double-quote identifier quoting and date formats. The methods here only compose SQL text
 * or delegate to the syntax object. CreateTable puts a CREATE SEQUENCE statement in front when a
 * field auto-increments, and Close shuts the base connection before releasing the syntax object.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using System;
using Npgsql;

namespace SOLLALIX.Axis_Data {
    /// This class provided SQL syntax for PostGreSQL Database Management Systems (http://postgresql.org/)
    public class RdmsPostGres : EdgeSqlRdms, IEdgeSql {
        /// <summary>
        /// Source label passed to GearModelCore.ShowException.
        /// </summary>
        private const string Name = "RdmsPostGres";
        #region Constants
        /// <summary>
        /// Used as atDateCur, so the current-date default in generated SQL is the date alone,
        /// without a time part.
        /// </summary>
        private const string c_curdate    = "CURRENT_DATE";        ///< default value for current date
        private const string c_typebinary = "BYTEA";               ///< binary data type
        private const string c_typedatetime="TIMESTAMP";           ///< date + time
        private const string c_typedouble = "DOUBLE PRECISION";    ///< double float
        private const string c_typefloat  = "FLOAT";               ///< simple float
        private const string c_typeint    = "INTEGER";             ///< integer
        internal const string c_typelogical  = "BOOLEAN";          ///< logical
        #endregion
        #region Protected Members
        /// This is the RDMS syntax structure for PostgreSQL RDBMS
        public SqlSyntax                                        ndSqlSyntax               { get; private set; }
        #endregion
        #region Private Methods
        /// <summary>
        /// parSequence is only ever set to true and never reset, so one auto-numbered field is
        /// enough to make CreateTable emit the sequence.
        /// </summary>
        private string DefaultValue(string parName, NodeField parField, ref bool parSequence) {
            if ( parField.atIsAutoInc ) {
                parSequence = true;
                // Auto-numbered fields take their default from a sequence named after the table,
                // e.g. table "Orders" uses DEFAULT NEXTVAL('Orders_seq'), and the flag tells
                // CreateTable to create that sequence.
                return $"DEFAULT NEXTVAL('{parName}_seq')";
            }
            // Fields that are not auto-numbered use the shared default mapping.
            return ndSqlSyntax.MapDefault(parField);
        }
        #endregion
        // Set progress message function
        public bool SetActMessage(ActProgressMessage parActProgress) {
            return ndSqlSyntax.SetActMessage(parActProgress);
        }
        /// <inheritdoc/>
        public string ClauseInsert(string parName, SectorField parScField, IKeyValue[] parKeyValue) {
            // One INSERT for each key-value set, joined with ";\n". There is no catch, so
            // formatting errors reach the caller.
            RawIndex                                    rawStmtList     = new RawIndex();
            foreach(IKeyValue itmKeyValue in parKeyValue) {
                RawKeyValue itmFormatValue = ndSqlSyntax.FormatSql(parScField, itmKeyValue);
                rawStmtList.Add(GearRdms.ClauseInsert(parName, itmFormatValue.ArrayKey(), itmFormatValue.ArrayOf<string>()));
            }
            return rawStmtList.Join(";\n");
        }
        /// <inheritdoc/>
        public string ClauseSelect(string parFieldList, string parFrom, string parWhere) {
            return ClauseSelect(parFieldList, parFrom, parWhere, "", "", "", -1);
        }
        /// <inheritdoc/>
        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parOrderBy) {
            return ClauseSelect(parFieldList, parFrom, parWhere, "", "", parOrderBy, -1);
        }
        /// <inheritdoc/>
        public string ClauseSelect(string parFieldList, string parFrom, string parOrderBy, int parLimitRows) {
            // This overload passes no WHERE clause.
            return ClauseSelect(parFieldList, parFrom, "", "", "", parOrderBy, parLimitRows);
        }
        /// <inheritdoc/>
        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy, string parHaving, string parOrderBy) {
            // An empty condition throws rather than building an unfiltered query.
            if ( parWhere.Length == 0 ) throw new Exception("You need to provided search condition");
            return ClauseSelect(parFieldList, parFrom, parWhere, parGroupBy, parHaving, parOrderBy, -1);
        }
        /// <inheritdoc/>
        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy, string parHaving, string parOrderBy, int parLimitRows) {
            // The field list is used exactly as given, and with no WHERE clause and a negative
            // limit no LIMIT is added.
            RawKeyValue                                 rawSelStatement = new RawKeyValue();
            rawSelStatement.Add("SELECT", parFieldList);
            if ( !string.IsNullOrWhiteSpace(parFrom) ) {
                rawSelStatement.Add("FROM", parFrom);
                rawSelStatement.Add("WHERE", parWhere);
                rawSelStatement.Add("GROUP BY", parGroupBy);
                rawSelStatement.Add("HAVING", parHaving);
                rawSelStatement.Add("ORDER BY", parOrderBy);
                // LIMIT is added for values of zero or more; the shorter overloads pass -1.
                if ( parLimitRows > -1 ) rawSelStatement.Add("LIMIT", parLimitRows);
            }
            return rawSelStatement.FormatList("{0} {1}", " ");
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
        public string WhereClause(NodeWhere[] parWhere, ref bool parSuccess) {
            return ndSqlSyntax.WhereClause(parWhere, ref parSuccess);
        }
        /// <inheritdoc/>
        public string ParseBlob(string parString) {
            return ParseBlob(parString.UTF8Bytes());
        }
        /// <inheritdoc/>
        public string ParseBlob(byte[] parByte) {
            // A bytea value from its hex text; x'...' would be a bit string in PostgreSQL.
            return $"decode('{parByte.ParseHexa()}', 'hex')";
        }
        /// <inheritdoc/>
        public string CreateTable(string parName, SectorField parScField) {
            // Shared with DefaultValue by reference, which sets it when any field is
            // auto-numbered.
            bool blnCreateSequence   = false;
            string strCreateStatement= string.Empty;
            try {
                NodeField[] arrField = parScField.ArrayNode();
                RawIndex rawFieldList = new RawIndex();
                foreach(NodeField itmField in arrField) {
                    rawFieldList.Add(GearRdms.CreateTableField(itmField, ndSqlSyntax, itmField.ValueBool("Required"), DefaultValue(parName, itmField, ref blnCreateSequence)));
                }
                string strPrimaryKey = GearRdms.ConstraintPrimaryKey(parScField);
                if (strPrimaryKey.Length > 0) rawFieldList.Add(strPrimaryKey);
                strCreateStatement = $"CREATE TABLE {parName} (\n{rawFieldList.Join(",\n")})";
                // The sequence statement goes first so that it exists before the NEXTVAL default
                // refers to it, as in "CREATE SEQUENCE Orders_seq;\nCREATE TABLE Orders (…)".
                if ( blnCreateSequence ) strCreateStatement = $"CREATE SEQUENCE {parName}_seq;\n" + strCreateStatement;
            }catch(Exception e) {
                GearModelCore.ShowException(e, Name, "CreateTable");
            }
            return strCreateStatement;
        }
        /// <inheritdoc/>
        public string DropTable(string parName) {
            return $"DROP TABLE {parName}";
        }
        // Default constructor
        public RdmsPostGres() : base(NpgsqlFactory.Instance, "SELECT lastval()") {
            ndSqlSyntax = GearRdms.CreateSyntax(this, c_typebinary, c_typedatetime, c_typedouble, c_typefloat, c_typeint, c_typelogical);
            ndSqlSyntax.atLikeCard   = "%";
            ndSqlSyntax.atDateMsk    = "yyyy-MM-dd";
            ndSqlSyntax.atDateSql    = "'{0}'";
            ndSqlSyntax.atDateCur    = c_curdate;
            // Identifiers are wrapped in double quotes, so the column Name becomes "Name" and
            // keeps its case in PostgreSQL.
            ndSqlSyntax.atHolder     = "\"{0}\"";
            ndSqlSyntax.atOrderBySep = ", ";
        }
        /// <summary>
        /// The base connection is closed first, and then the syntax object is released and cleared.
        /// </summary>
        public virtual void Close() {
            CloseConn();
            ndSqlSyntax?.Close();
            ndSqlSyntax = null;
        }
    }
}
