/*
 * Implements the IEdgeSql contract by sending database requests to a server over HTTP instead of a
 * local connection. Each data call builds an HttpKeyValue set up with the app controller, the
 * "MyApp" name and a web action, adds the command parts as named values, and hands it to
 * EdgeHttp.ValueTable, whose RawTable answer is read for the result. SQL text work, meaning field
 * lists, qualified table names, where clauses and the SqlSyntax, is delegated to a provider object
 * created by reflection. InitAsync or Init must run before any other call to set up both objects,
 * and Close releases them.
 */
using System;
using System.Threading.Tasks;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Axis_Data {
  public partial class EdgeSqlHttp : IEdgeSql {

    private const string Name = "EdgeSqlHttp";

    internal const string c_id = Name;
    #region basic

    /// <summary>
    /// Both pass through to the shared model in GearModelCore. The launcher's default user is given
    /// to EdgeHttp at init.
    /// </summary>
    private   VirtualAxisModel  axModel  { get { return GearModelCore.axModel; } }
    private   FileLauncher      scLauncher { get { return axModel.scLauncher; } }
    /// <summary>
    /// Set by InitAsync and cleared by Close. A data call made outside that window throws inside
    /// its try block and returns its failure value.
    /// </summary>
    private   EdgeHttp          ndEdgeHttp { get; set; }
    /// <summary>
    /// Provider built by reflection from the node's atEdgeClass. The delegating methods below call
    /// it without a try block, so before Init or after Close they throw to the caller.
    /// </summary>
    private   IEdgeSql          ndEdgeSql  { get; set; }
    /// <summary>
    /// Copied from the provider at init and not cleared by Close.
    /// </summary>
    public    SqlSyntax         ndSqlSyntax { get; private set; }

    #endregion
    #region ActProgress

    /// <summary>
    /// Forwards to the provider's syntax object, so it needs Init first.
    /// </summary>
    public bool SetActMessage(ActProgressMessage parActProgress) {
      return ndSqlSyntax.SetActMessage(parActProgress);
    }

    #endregion
    #region SQL

    public string ClauseInsert(string parName, SectorField parScField, IKeyValue[] parKeyValue) {
      return string.Empty;
    }

    /// <summary>
    /// The shorter overloads fill the omitted clauses with empty strings and pass -1 as the row
    /// limit.
    /// </summary>
    public string ClauseSelect(string parFieldList, string parFrom, string parWhere) {
      return ClauseSelect(parFieldList, parFrom, parWhere, "", "", "", -1);
    }

    public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parOrderBy) {
      return ClauseSelect(parFieldList, parFrom, parWhere, "", "", parOrderBy, -1);
    }

    public string ClauseSelect(string parFieldList, string parFrom, string parOrderBy, int parLimitRows) {
      return ClauseSelect(parFieldList, parFrom, "", "", "", parOrderBy, parLimitRows);
    }

    /// <summary>
    /// This overload requires a non-empty where clause and throws before forwarding when it is
    /// empty.
    /// </summary>
    public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy, string parHaving, string parOrderBy) {
      if (parWhere.Length == 0) {
        throw new Exception("");
      }
      return ClauseSelect(parFieldList, parFrom, parWhere, parGroupBy, parHaving, parOrderBy, -1);
    }

    public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy, string parHaving, string parOrderBy, int parLimitRows) {
      return string.Empty;
    }

    #endregion
    #region ExecuteCommand

    /// <summary>
    /// Runs a statement on the server and reads the first cell of the first returned row as an int.
    /// The result stays -1 when the call fails, no table comes back, or the table has no rows.
    /// </summary>
    public int Execute(string parDbCommand) {
      int  retValue = -1;
      try {
        HttpKeyValue  scKeyValue = new HttpKeyValue();
        scKeyValue.Init(sollalix_Controller.app, "MyApp", sollalix_WebAction.DbExecute);
        scKeyValue.Add("DbCommand", parDbCommand);
        var  scTable = ndEdgeHttp.ValueTable(scKeyValue);
        if (scTable != null && scTable.scRow.ndCount > 0) {
          retValue = scTable.scRow[0].ValueInt(0);
        }
      } catch (Exception x) {
        GearModelCore.ShowException(x, Name, "ExecuteScalar");
      }
      return retValue;
    }

    public int Execute(string parCommand, bool parIdentity) {
      return Execute(parCommand);
    }

    #endregion
    #region ExecuteScalar

    /// <summary>
    /// Returns the first cell of the first returned row as an object, or null when the request
    /// fails or gives no rows.
    /// </summary>
    public object ExecuteScalar(string parDbCommand) {
      object retValue = null;
      try {
        HttpKeyValue  scKeyValue = new HttpKeyValue();
        scKeyValue.Init(sollalix_Controller.app, "MyApp", sollalix_WebAction.ExecuteScalar);
        scKeyValue.Add("DbCommand", parDbCommand);
        var  scTable = ndEdgeHttp.ValueTable(scKeyValue);
        if (scTable != null && scTable.scRow.ndCount > 0) {
          retValue = scTable[0].Value(0);
        }
      } catch (Exception x) {
        retValue = null;
        GearModelCore.ShowException(x, Name, "ExecuteScalar");
      }
      return retValue;
    }

    #endregion
    #region ExecuteSelect

    /// <summary>
    /// The schema flag travels as its text form, "True" or "False". The server's table is returned
    /// as it comes, or null on failure.
    /// </summary>
    public RawTable ExecuteSelect(string parDbCommand, bool parSetSchema) {
      RawTable retValue;
      try {
        HttpKeyValue   scKeyValue = new HttpKeyValue();
        scKeyValue.Init(sollalix_Controller.app, "MyApp", sollalix_WebAction.DbSelect);
        scKeyValue.Add("DbCommand", parDbCommand);
        scKeyValue.Add("DbFillSchema", parSetSchema.ToString());
        retValue = ndEdgeHttp.ValueTable(scKeyValue);
      } catch (Exception x) {
        retValue = null;
        GearModelCore.ShowException(x, Name, "ExecuteSelect");
      }
      return retValue;
    }

    #endregion
    #region GetFieldList

    public string GetFieldList(SectorField parScField) {
      return ndEdgeSql.GetFieldList(parScField);
    }

    #endregion
    #region DbTable

    public string GetDbTable(string parOwner, string parTable) {
      return ndEdgeSql.GetDbTable(parOwner, parTable);
    }

    #endregion
    #region SelectCommand

    /// <summary>
    /// Sends the select parts separately so the server assembles the statement. The answered table
    /// is renamed to parTable so callers see the name they asked for.
    /// </summary>
    public RawTable SelectCommand(string parFieldList, string parTable, string parWhere, string parOrderBy, int parMaxRows, bool parSetSchema) {
      RawTable retValue;
      try {
        HttpKeyValue  scKeyValue = new HttpKeyValue();
        scKeyValue.Init(sollalix_Controller.app, "MyApp", sollalix_WebAction.DbSelect);
        scKeyValue.Add("DbFieldList", parFieldList);
        scKeyValue.Add("DbTable", parTable);
        scKeyValue.Add("DbWhere", parWhere);
        scKeyValue.Add("DbOrderBy", parOrderBy);
        scKeyValue.Add("MaxRows", parMaxRows);
        scKeyValue.Add("DbFillSchema", parSetSchema);
        retValue = ndEdgeHttp.ValueTable(scKeyValue);
        if (retValue != null) {
          retValue.atName = parTable;
        }
      } catch (Exception x) {
        retValue = null;
        GearModelCore.ShowException(x, Name, "SelectCommand");
      }
      return retValue;
    }

    #endregion
    #region ArrayTable

    /// <summary>
    /// The schema's tables read through the server, as the providers' SqlSyntax.ArrayTable reads
    /// them: each table is named after its TABLE_NAME and keeps its qualified name in dbTable.
    /// </summary>
    public RawTable[] ArrayTable(sollalix_DbSchema parDbSchema, int parMaxRecords) {
      RawTable[] retValue;
      try {
        // The nulls add no table name or restrictions unless the kind is ByRestriction or
        // TableColumns. A null table from DbSchema or from any SelectCommand makes the next member
        // access throw, and the catch then returns null for the whole array.
        var arRow = DbSchema(parDbSchema, null, null).scRow.ArrayNode();
        retValue = new RawTable[arRow.Length];
        for (int i = 0; i < arRow.Length; i++) {
          // The qualified name comes from the provider's GetDbTable, with TABLE_SCHEMA as owner.
          string sDbTable = GetDbTable(arRow[i].ValueStr("TABLE_SCHEMA"), arRow[i].ValueStr("TABLE_NAME"));
          // Selects every column with no where or order, at most parMaxRecords rows, and with the
          // schema filled.
          retValue[i] = SelectCommand("*", sDbTable, "", "", parMaxRecords, true);
          retValue[i].atName = arRow[i].ValueStr("TABLE_NAME");
          retValue[i].dbTable = sDbTable;
        }
      } catch (Exception x) {
        retValue = null;
        GearModelCore.ShowException(x, Name, "ArrayTable");
      }
      return retValue;
    }

    #endregion
    #region ArrayExecute

    /// <summary>
    /// The statement runs on the server, as ExecuteSelect does; ndEdgeSql holds only the SQL syntax.
    /// </summary>
    public RawTable[] ArrayExecute(string parDbCommand, bool parSetSchema) {
      return new RawTable[] { ExecuteSelect(parDbCommand, parSetSchema) };
    }

    #endregion
    #region ParseBlob

    /// <summary>
    /// Goes through the text's UTF-8 bytes, so both overloads give the same literal for the same
    /// text.
    /// </summary>
    public  string  ParseBlob(string parString) {
      return ParseBlob(GearAux.UTF8Bytes(parString));
    }

    /// <summary>
    /// Wraps GearAux.ParseHexa's text of the bytes in x'...', the form of a hexadecimal blob
    /// literal.
    /// </summary>
    public  string  ParseBlob(byte[] parByte) {
      return string.Format("x'{0}'", GearAux.ParseHexa(parByte));
    }

    #endregion
    #region Save

    /// <summary>
    /// Sends the row's primary key names and values to the server as a DbSave request. When a table
    /// comes back, the row's values are overwritten with that table's first row. For key fields Id
    /// and Code, DbFieldList is "Id, Code". Returns true once the request completes, even if no
    /// table came back, and false when anything throws.
    /// </summary>
    public  bool    Save(RawRow parRow, SectorPrimaryKey parScPKey) {
      bool   retValue = false;
      string strValue;
      string strKeyList = "";
      try {
        RawKeyValue    scKeyValue = new RawKeyValue();
        foreach (var strKey in parScPKey.scField.ArrayKey()) {
          if (strKeyList.Length > 0) {
            strKeyList += ", ";
          }
          strKeyList += strKey;
          // A DBNull key value travels as the marker text instead of ValueStr's result.
          strValue    = (parRow.Value(strKey) is DBNull ? "[db!null!value]" : parRow.ValueStr(strKey));
          scKeyValue.Add(strKey, strValue);
        }
        HttpKeyValue   scHttpKeyValue = new HttpKeyValue(scKeyValue);
        scHttpKeyValue.Init(sollalix_Controller.app, "MyApp", sollalix_WebAction.DbSave);
        // IsNew carries the row's atNewRow flag, and DbTable takes the row's atName.
        scHttpKeyValue.Add("IsNew",        parRow.atNewRow);
        scHttpKeyValue.Add("DbFieldList",  strKeyList);
        scHttpKeyValue.Add("DbTable",      parRow.atName);
        var scTable    = ndEdgeHttp.ValueTable(scHttpKeyValue);
        if (scTable != null) {
          parRow.SetArray(scTable.scRow[0].ArrayValue());
        }
        retValue = true;
      } catch (Exception x) {
        GearModelCore.ShowException(x, Name, "Save");
      }
      return retValue;
    }

    #endregion
    #region WhereClause

    public string WhereClause(NodeWhere[] parWhere, ref bool parSuccess) {
      return ndEdgeSql.WhereClause(parWhere, ref parSuccess);
    }

    #endregion
    #region CreateTable

    public string CreateTable(string parName, SectorField parScField) {
      return string.Empty;
    }

    #endregion
    #region DbSchema

    /// <summary>
    /// The table name and restrictions are sent for ByRestriction and TableColumns, the kinds that
    /// name a table. Restrictions are comma-joined, and a null array is simply omitted.
    /// </summary>
    public RawTable DbSchema(sollalix_DbSchema parDbSchema, string parSchemaTable, string[] parRestrictions) {
      RawTable  retValue;
      try {
        HttpKeyValue   scKeyValue = new HttpKeyValue();
        scKeyValue.Init(sollalix_Controller.app, "MyApp", sollalix_WebAction.DbSchema);
        scKeyValue.Add("DbSchemaType", parDbSchema);
        if (parDbSchema == sollalix_DbSchema.ByRestriction || parDbSchema == sollalix_DbSchema.TableColumns) {
          scKeyValue.Add("DbSchemaTable", parSchemaTable);
          if (parRestrictions != null) {
            scKeyValue.Add("DbSchemaRestrict", string.Join(",", parRestrictions));
          }
        }
        retValue  = ndEdgeHttp.ValueTable(scKeyValue);
      } catch (Exception x) {
        retValue = null;
        GearModelCore.ShowException(x, Name, "DbSchema");
      }
      return retValue;
    }

    #endregion
    #region InitAsync

    /// <summary>
    /// Creates the HTTP edge for the given file with "pt" and the launcher's default user, then the
    /// provider, then copies the provider's syntax. The result is the server connection test. Any
    /// exception is reported and gives false, leaving whichever objects were already set.
    /// </summary>
    public async Task<bool> InitAsync(NodeEdgeSql parNodeSql, string parFileName) {
      bool retValue = false;
      try {
        ndEdgeHttp = new EdgeHttp(parFileName, "pt", scLauncher.ndDefaultUser);
        ndEdgeSql  = GearReflection.CreateEdgeSql(parNodeSql.atEdgeClass);
        ndSqlSyntax = ndEdgeSql.ndSqlSyntax;
        retValue   = await ndEdgeHttp.TestConnAsync();
      } catch (Exception x) {
        GearModelCore.ShowException(x, Name, "InitAsync");
      }
      return retValue;
    }

    /// <summary>
    /// Runs InitAsync on the thread pool and blocks for its result, so the await does not need the
    /// caller's synchronization context to resume.
    /// </summary>
    public bool Init(NodeEdgeSql parNodeSql, string parFileName) {
      return Task.Run(() => InitAsync(parNodeSql, parFileName)).Result;
    }

    #endregion
    #region Async

    /// <summary>
    /// Each wrapper runs its synchronous counterpart on the thread pool. Results, including null or
    /// -1 on failure, are the same as the synchronous call's.
    /// </summary>
    public Task<int> ExecuteAsync(string parCommand) { return Task.Run(() => Execute(parCommand)); }
    public Task<int> ExecuteAsync(string parCommand, bool parIdentity) { return Task.Run(() => Execute(parCommand, parIdentity)); }
    public Task<RawTable> ExecuteSelectAsync(string parCommand, bool parSetSchema) { return Task.Run(() => ExecuteSelect(parCommand, parSetSchema)); }
    public Task<RawTable> SelectCommandAsync(string parFieldList, string parTable, string parWhere, string parOrderBy, int parMaxRows, bool parSetSchema) { return Task.Run(() => SelectCommand(parFieldList, parTable, parWhere, parOrderBy, parMaxRows, parSetSchema)); }
    public Task<RawTable[]> ArrayTableAsync(sollalix_DbSchema parDbSchema, int parMaxRecords) { return Task.Run(() => ArrayTable(parDbSchema, parMaxRecords)); }
    public Task<RawTable[]> ArrayExecuteAsync(string parDbCommand, bool parSetSchema) { return Task.Run(() => ArrayExecute(parDbCommand, parSetSchema)); }
    public Task<RawTable> DbSchemaAsync(sollalix_DbSchema parDbSchema, string parSchemaTable, string[] parRestrictions) { return Task.Run(() => DbSchema(parDbSchema, parSchemaTable, parRestrictions)); }

    #endregion
    #region Close

    /// <summary>
    /// Closes the provider if there is one and drops both references, so a later call needs a fresh
    /// Init. ndSqlSyntax keeps the old syntax object.
    /// </summary>
    public virtual void Close() {
      ndEdgeSql?.Close();
      ndEdgeSql = null;
      ndEdgeHttp = null;
    }

    #endregion
  }
}
