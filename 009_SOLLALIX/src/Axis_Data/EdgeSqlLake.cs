using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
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
        /// <summary>
        /// Identifies this class in exception reports.
        /// </summary>
        private const string Name = "EdgeSqlLake";
        public SectorRawTable scRawTable { get; private set; }
        public SqlSyntax ndSqlSyntax { get; private set; }

        // Methods
        public EdgeSqlLake(SectorRawTable parRawTable)
        {
            scRawTable = parRawTable;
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
            return ndSqlSyntax.SetActMessage(parActProgress);
        }

        public string ClauseInsert(string parName, SectorField parScField, IKeyValue[] parKeyValue)
        {
            return ndSqlSyntax.ClauseInsert(parName, parScField, parKeyValue);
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
            return ClauseSelect(parFieldList, parFrom, "", "", "", parOrderBy, parLimitRows); 
        }

        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy,
                                   string parHaving, string parOrderBy)
        {
            if (parWhere.Length == 0)
                throw new Exception("");

            return ClauseSelect(parFieldList, parFrom, parWhere, parGroupBy, parHaving, parOrderBy, -1);
        }

        /// <summary>
        /// The statement ExecuteSelect runs in memory: GROUP BY, HAVING and a row limit have no
        /// in-memory form and are left out.
        /// </summary>
        public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy,
                                   string parHaving, string parOrderBy, int parMaxRows)
        {
            RawKeyValue rawStatement = new RawKeyValue();
            rawStatement.Add("SELECT", parFieldList.Length == 0 ? "*" : parFieldList);
            rawStatement.Add("FROM", parFrom);
            rawStatement.Add("WHERE", parWhere);
            rawStatement.Add("ORDER BY", parOrderBy);
            return rawStatement.FormatList("{0} {1}", " ");
        }

        // Database Methods
        /// <summary>
        /// Runs INSERT, UPDATE and DELETE on the in-memory tables; conditions use the DataView
        /// filter syntax. Returns the rows changed, or -1 on failure.
        /// </summary>
        public int Execute(string parCommand)
        {
            int retValue = -1;
            try
            {
                Match mCmd;
                if ((mCmd = Regex.Match(parCommand, @"^\s*INSERT\s+INTO\s+(\S+?)\s*\((.*?)\)\s*VALUES\s*\((.*)\)\s*$", c_options)).Success)
                {
                    DataRow fwRow = Table(mCmd.Groups[1].Value).NewRow();
                    string[] arColumn = GearAux.CommaSplit(mCmd.Groups[2].Value, true);
                    string[] arValue = ArrayLiteral(mCmd.Groups[3].Value);
                    for (int i = 0; i < arColumn.Length; i++) fwRow[arColumn[i].Trim()] = Literal(arValue[i]);
                    fwRow.Table.Rows.Add(fwRow);
                    retValue = 1;
                }
                else if ((mCmd = Regex.Match(parCommand, @"^\s*UPDATE\s+(\S+)\s+SET\s+(.*?)(?:\s+WHERE\s+(.*))?$", c_options)).Success)
                {
                    DataRow[] arRow = Table(mCmd.Groups[1].Value).Select(mCmd.Groups[3].Value);
                    foreach (string sSet in ArrayLiteral(mCmd.Groups[2].Value))
                    {
                        string[] arSet = sSet.Split('=', 2);
                        foreach (DataRow fwRow in arRow) fwRow[arSet[0].Trim()] = Literal(arSet[1]);
                    }
                    retValue = arRow.Length;
                }
                else if ((mCmd = Regex.Match(parCommand, @"^\s*DELETE\s+FROM\s+(\S+)(?:\s+WHERE\s+(.*))?$", c_options)).Success)
                {
                    DataRow[] arRow = Table(mCmd.Groups[1].Value).Select(mCmd.Groups[2].Value);
                    foreach (DataRow fwRow in arRow) fwRow.Delete();
                    retValue = arRow.Length;
                }
                else throw new NotSupportedException(parCommand);
            }
            catch (Exception fnEx)
            {
                retValue = -1;
                GearModelCore.ShowException(fnEx, Name, "Execute", parCommand);
            }
            return retValue;
        }

        /// <summary>
        /// The lake has no identity: parIdentity gives the row count too.
        /// </summary>
        public int Execute(string parCommand, bool parIdentity)
        {
            return Execute(parCommand);
        }

        /// <summary>
        /// An aggregate field list such as "Sum(price)" is computed over the filtered rows;
        /// otherwise the first value of the first row selected.
        /// </summary>
        public object ExecuteScalar(string parCommand)
        {
            object retValue = null;
            try
            {
                Match mCmd = Regex.Match(parCommand, c_select, c_options);
                if (Regex.IsMatch(mCmd.Groups[2].Value, @"^\s*\w+\(.*\)\s*$"))
                    retValue = Table(mCmd.Groups[3].Value).Compute(mCmd.Groups[2].Value, mCmd.Groups[4].Value);
                else
                {
                    RawTable qrTable = ExecuteSelect(parCommand, false);
                    retValue = qrTable.scRow.ndCount > 0 ? qrTable[0].Value(0) : null;
                }
            }
            catch (Exception fnEx)
            {
                retValue = null;
                GearModelCore.ShowException(fnEx, Name, "ExecuteScalar", parCommand);
            }
            return retValue;
        }

        /// <summary>
        /// Runs a SELECT [DISTINCT] fields FROM table [WHERE filter] [ORDER BY sort] in memory.
        /// </summary>
        public RawTable ExecuteSelect(string parCommand, bool parSetSchema)
        {
            RawTable retValue = null;
            try
            {
                Match mCmd = Regex.Match(parCommand, c_select, c_options);
                if (!mCmd.Success) throw new NotSupportedException(parCommand);
                Table(mCmd.Groups[3].Value);
                retValue = scRawTable[mCmd.Groups[3].Value].Select(mCmd.Groups[1].Success, mCmd.Groups[2].Value, mCmd.Groups[4].Value, mCmd.Groups[5].Value);
            }
            catch (Exception fnEx)
            {
                retValue = null;
                GearModelCore.ShowException(fnEx, Name, "ExecuteSelect", parCommand);
            }
            return retValue;
        }

        private const RegexOptions c_options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private const string c_select = @"^\s*SELECT\s+(DISTINCT\s+)?(.+?)\s+FROM\s+(\S+)(?:\s+WHERE\s+(.+?))?(?:\s+ORDER BY\s+(.+))?\s*$";

        private DataTable Table(string parName)
        {
            RawTable qrTable = scRawTable[parName];
            if (qrTable == null)
                throw new NodeException(EnumStringTable.throw_object_found, "Table", parName);
            return qrTable.fwDataTable;
        }

        /// <summary>
        /// Splits a list of SQL literals on the commas outside quotes.
        /// </summary>
        private static string[] ArrayLiteral(string parList)
        {
            return Regex.Matches(parList, @"(?:'(?:[^']|'')*'|[^,'])+").Select(m => m.Value).ToArray();
        }

        private static object Literal(string parValue)
        {
            parValue = parValue.Trim();
            if (parValue.StartsWith("'")) return parValue.Substring(1, parValue.Length - 2).Replace("''", "'");
            if (parValue.StartsWith("#")) return DateTime.Parse(parValue.Trim('#'), CultureInfo.InvariantCulture);
            if (parValue.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return DBNull.Value;
            return double.Parse(parValue, CultureInfo.InvariantCulture);
        }

        public string GetFieldList(SectorField parScField)
        {
            return GearRdms.GetFieldList(ndSqlSyntax, parScField);
        }

        public string GetDbTable(string parOwner, string parTable)
        {
            return GearRdms.GetDbTable(ndSqlSyntax, parOwner, parTable);
        }

        /// <summary>
        /// Selects directly from the named in-memory table. parMaxRows and parSetSchema are not
        /// used. An unknown table name gives a null table and an exception.
        /// </summary>
        public RawTable SelectCommand(string parFieldList, string parTable, string parWhere,
                                      string parOrderBy, int parMaxRows, bool parSetSchema)
        {
            return scRawTable[parTable].Select(false, parFieldList, parWhere, parOrderBy);
        }

        public RawTable[] ArrayTable(sollalix_DbSchema parDbSchema, int parMaxRecords)
        {
            return scRawTable.ArrayNode();
        }

        public string ParseBlob(string parString)
        {
            return ParseBlob(GearAux.UTF8Bytes(parString));
        }

        public string ParseBlob(byte[] parByte)
        {
            return string.Format("x'{0}'", GearAux.ParseHexa(parByte));
        }

        /// <summary>
        /// Fills type default values before saving, so empty fields get their type's default.
        /// Exceptions are reported and the method returns false.
        /// </summary>
        public bool Save(RawRow parRow, SectorPrimaryKey parScPKey)
        {
            bool retValue = false;

            try
            {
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
            return ndSqlSyntax.WhereClause(parWhere, ref parSuccess);
        }

        /// <summary>
        /// Creates the table in memory and answers the statement that would create it elsewhere.
        /// </summary>
        public string CreateTable(string parName, SectorField parScField)
        {
            scRawTable.Add(new RawTable(parName, parScField));
            return string.Format("CREATE TABLE {0} ({1})", parName, string.Join(", ", parScField.ArrayKey()));
        }

        /// <summary>
        /// The tables (TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE) or the columns of one table
        /// (TABLE_NAME, COLUMN_NAME, DATA_TYPE) held in memory.
        /// </summary>
        public RawTable DbSchema(sollalix_DbSchema parDbSchema, string parSchemaTable, string[] parRestrictions)
        {
            RawTable retValue = null;
            try
            {
                if (parDbSchema == sollalix_DbSchema.TableColumns)
                {
                    retValue = new RawTable("TableColumns", "TABLE_NAME, COLUMN_NAME, DATA_TYPE");
                    foreach (DataColumn fwColumn in Table(parSchemaTable).Columns)
                        retValue.scRow.Add(new object[] { parSchemaTable, fwColumn.ColumnName, fwColumn.DataType.Name });
                }
                else if (parDbSchema == sollalix_DbSchema.Table || parDbSchema == sollalix_DbSchema.TableAndView)
                {
                    retValue = new RawTable("TableAndView", "TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE");
                    foreach (RawTable qrTable in scRawTable.ArrayNode())
                        retValue.scRow.Add(new object[] { scRawTable.atName, qrTable.atName, "BASE TABLE" });
                }
                else throw new NotSupportedException(parDbSchema.ToString());
            }
            catch (Exception fnEx)
            {
                retValue = null;
                GearModelCore.ShowException(fnEx, Name, "DbSchema");
            }
            return retValue;
        }

        // Async
        public async Task<bool> InitAsync(NodeEdgeSql parNodeSql, string parFileName)
        {
            return await Task.Run(() => { return true; });
        }

        /// <summary>
        /// The lake is in memory: there is no connection to open.
        /// </summary>
        public bool Init(NodeEdgeSql parNodeSql, string parFileName)
        {
            return scRawTable != null;
        }

        public Task<int> ExecuteAsync(string parCommand)
        {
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
            RawTable qrTable = ExecuteSelect(parCommand, parSetSchema);
            return qrTable == null ? null : new RawTable[] { qrTable };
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
            return GearAsync.WaitT<RawTable>(SelectCommand(parFieldList, parTable, parWhere, parOrderBy, parMaxRows, parSetSchema));
        }

        // ------------------------------------------------
        // Auxiliar function to alter memory database schema

        public RawRelation GetRelation(string parPrimaryTable, string parRelatedTable)
        {
            return scRawTable.scRelation.RelationByTable(parPrimaryTable, parRelatedTable);
        }

        /// <summary>
        /// Both tables must exist, or the error is reported and the method returns false. The
        /// result is true only when the relation set returns a new relation.
        /// </summary>
        public bool AddRelation(string parTablePrimary, string[] parPrimaryKey, 
                                string parTableRelated, string[] parRelatedKey)
        {
            bool retValue = false;
            try
            {
                RawTable qrPrimaryTable = scRawTable[parTablePrimary];
                if (qrPrimaryTable == null)
                    throw new NodeException(EnumStringTable.throw_object_found, "Table", parTablePrimary);

                RawColumn[] qrPkColumn = qrPrimaryTable.scColumn.ArrayNode(parPrimaryKey);

                RawTable qrRelatedTable = scRawTable[parTableRelated];
                if (qrRelatedTable == null)
                    throw new NodeException(EnumStringTable.throw_object_found, "Table", parTableRelated);

                RawColumn[] qrFkColumn = qrRelatedTable.scColumn.ArrayNode(parRelatedKey);

                retValue = scRawTable.scRelation.Add(qrPkColumn, qrFkColumn) != null;
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "AddRelation", parTablePrimary + " - " + parTableRelated);
            }

            return retValue;
        }

        /// <summary>
        /// The table collection is released, not closed, because it was supplied by the caller.
        /// </summary>
        public virtual void Close()
        {
            scRawTable = null;

            ndSqlSyntax?.Close();
            ndSqlSyntax = null;
        }
    }
}
