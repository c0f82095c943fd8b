/*
 * Runs SQL text and schema queries through a connection made by a DbProviderFactory, and returns
 * the results as RawTable objects, scalars or counts. Errors are reported through
 * GearModelCore.ShowException and never thrown; callers get null, false or -1 instead.
 * CreateConnection has to run after construction, because the query, schema and test methods all
 * read fwConnection. Each query builds a new adapter with SelectAdapter or SelectAdapterAsync,
 * runs it, and releases it with DropAdapter. Commands that open the connection themselves also
 * close it in DropAdapter, and schema reads open and close the connection around GetSchema. Most
 * operations come as a sync and async pair with the same flow.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;

namespace SOLLALIX.Axis_Data;
using Model_Core;
/// <summary>
/// A new instance has no connection until CreateConnection runs.
/// </summary>
internal class EdgeSqlConnection : IDisposable { // CONNECTION INTO DATABASE
    /// <summary>
    /// This label is passed to ShowException as the source of each reported error.
    /// </summary>
    const string Name = "EdgeSqlConnection";
//  INTERNAL ACCESS
    internal RawTable[] ArraySelect(string parCommand, bool parSetSchema)
    {
        int         Index = -1;
        DataSet     objSqlResult= null;
        RawTable[]  retValue = null;
        DbDataAdapter objAdapter = null;
        try {
            // Passes false because DbDataAdapter.Fill opens a closed connection by itself and
            // closes it again when it is done.
            objAdapter      = SelectAdapter(parCommand, false);
            objSqlResult    = new DataSet();
            objAdapter.Fill(objSqlResult);
            if (parSetSchema) {
                // FillSchema runs after Fill and adds the source's schema details, such as primary
                // keys, to the tables that Fill created.
                objAdapter.FillSchema(objSqlResult, SchemaType.Source);
            }
            retValue = new RawTable[objSqlResult.Tables.Count];
            foreach (DataTable objRaw in objSqlResult.Tables) {
                // Index starts at -1, so the pre-increment writes the first table to slot 0 and
                // the last one to Count - 1.
                retValue[++Index] = new RawTable(objRaw);
            }    
        }
        catch ( Exception parException) {
            GearModelCore.ShowException(parException, Name, nameof(ExecuteSelect), parCommand);
        }
        finally {
            DropAdapter(objAdapter, false);
        }
        return retValue;
    }
    /// <summary>
    /// Same flow as ExecuteSelect. Only building the adapter is awaited, and the unopened adapter
    /// goes to the RawTable constructor together with ndEdgeSql under the name tmp_sql_0001.
    /// </summary>
    internal async Task<RawTable> ExecuteSelectAsync(string parCommand, bool parSetSchema)
    {
        RawTable        retValue = null;
        DbDataAdapter   objAdapter = null;
        try {
            objAdapter  = await SelectAdapterAsync(parCommand, false);
            if (objAdapter != null) {
                retValue    = new RawTable(ndEdgeSql, objAdapter, "tmp_sql_0001", parSetSchema);
            }
        }
        catch (Exception parException) {
            GearModelCore.ShowException(parException, Name, nameof(ExecuteSelect), parCommand);
        }
        finally {
            // Disposes the adapter but leaves the connection state alone, because this method did
            // not open it.
            DropAdapter(objAdapter, false);
        }
        return retValue;
    }
    /// <summary>
    /// Returns a single RawTable built from the unopened adapter. Returns null if the adapter could
    /// not be made or an exception was reported.
    /// </summary>
    internal RawTable ExecuteSelect(string parCommand, bool parSetSchema)
    {
        RawTable retValue = null;
        DbDataAdapter objAdapter = null;
        try {
            objAdapter  = SelectAdapter(parCommand, false);
            if (objAdapter != null) {
                retValue    = new RawTable(ndEdgeSql, objAdapter, "tmp_sql_0001", parSetSchema);
            }
        }
        catch ( Exception parException) {
            GearModelCore.ShowException(parException, Name, nameof(ExecuteSelect), parCommand);
        }
        finally {
            DropAdapter(objAdapter, false);
        }
        return retValue;
    }
    internal async Task<RawTable> TableColumnsAsync(string parSchemaTable)
    {
        // Fills only the third restriction slot, which holds the table name in the standard
        // Columns collection; the null slots apply no filter.
        RawTable objRawResult = await DbSchemaAsync("Columns", new[] { null, null, parSchemaTable });
        // Passes the eight listed metadata columns, an empty filter and ORDINAL_POSITION as the
        // sort, so the columns come back in table order.
        return objRawResult?.Select(false,
            "TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, COLUMN_HASDEFAULT, COLUMN_DEFAULT, COLUMN_FLAGS, IS_NULLABLE, DATA_TYPE",
            "", "ORDINAL_POSITION");
    }
    /// <summary>
    /// If DbSchema fails and returns null, null is passed on as the result.
    /// </summary>
    internal RawTable TableColumns(string parSchemaTable)
    {
        return DbSchema("Columns", new[] {null, null, parSchemaTable})
            ?.Select(false, "TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, COLUMN_HASDEFAULT, COLUMN_DEFAULT, COLUMN_FLAGS, IS_NULLABLE, DATA_TYPE", "", "ORDINAL_POSITION");
    }
    /// <summary>
    /// Reads the Tables schema collection without restrictions and narrows it with parWhere. Rows
    /// are sorted by type, then schema, then name, and the result is named TableAndView.
    /// </summary>
    internal async Task<RawTable> TableAndViewAsync(string parWhere) {
        RawTable objRawResult;
        try {
            objRawResult = await DbSchemaAsync("Tables", null);
            if (objRawResult != null) {
                objRawResult    = objRawResult.Select(true, "TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE", parWhere, 
                    "TABLE_TYPE, TABLE_SCHEMA, TABLE_NAME");
            }

            objRawResult.atName = "TableAndView";
        }
        catch ( Exception parException) {
            objRawResult    = null;
            GearModelCore.ShowException(parException, Name, "TableAndView");
        }
        return objRawResult;
    }
    internal RawTable TableAndView(string parWhere)
    {
        RawTable objRawResult;
        try {
            // When the schema read fails, DbSchema returns null, so the Select call throws; the
            // catch reports it and returns null.
            objRawResult= DbSchema("Tables", null).Select(true, "TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE", parWhere, 
                 "TABLE_TYPE, TABLE_SCHEMA, TABLE_NAME");
            objRawResult.atName = "TableAndView";
        }
        catch ( Exception parException) {
            objRawResult    = null;
            GearModelCore.ShowException(parException, Name, "TableAndView");
        }
        return objRawResult;
    }
    /// <summary>
    /// Loads the provider's list of metadata collections and its Restrictions collection into one
    /// SectorRawTable. It links the two on CollectionName, so each collection row can reach its
    /// restriction rows.
    /// </summary>
    internal async Task<RawTable> RootSchemaAsync() {
        SectorRawTable  objSectorTable;
        RawTable        objRawResult;
        try {
            objSectorTable  = new SectorRawTable("RootSchema");
            objSectorTable.Add(await DbSchemaAsync(string.Empty, null));
            objSectorTable.Add(await DbSchemaAsync("Restrictions", null));
            // Returns the first table. Add set its scRoot to the sector, so the Restrictions table
            // and the relation stay reachable from it.
            objRawResult    = objSectorTable[0];
            // Building the relation moves both DataTables into the relation set's own DataSet, and
            // no constraints are created.
            objSectorTable.scRelation.Add("RootSchema_Restrictions",
                objRawResult.scColumn["CollectionName"],
                objSectorTable[1].scColumn["CollectionName"]);
        }
        catch ( Exception parException) {
            // If either schema read returned null, Add dereferences atName on it and the exception
            // ends up here, giving null.
            objRawResult    = null;
            GearModelCore.ShowException(parException, Name, "RootSchema");    
        }
        return objRawResult;
    }
    /// <summary>
    /// Sync version of RootSchemaAsync, with the same tables, relation and result.
    /// </summary>
    internal RawTable RootSchema() {
        RawTable        objRawResult;
        try {
            SectorRawTable objSectorTable = new SectorRawTable("RootSchema");
            objSectorTable.Add(DbSchema(string.Empty, null));
            objSectorTable.Add(DbSchema("Restrictions", null));
            objRawResult = objSectorTable[0];
            objSectorTable.scRelation.Add("RootSchema_Restrictions", objRawResult.scColumn["CollectionName"], objSectorTable[1].scColumn["CollectionName"]);
        }
        catch ( Exception parException) {
            objRawResult    = null;
            GearModelCore.ShowException(parException, Name, "RootSchema");
        }
        return objRawResult;
    }
    /// <summary>
    /// Only opening the connection is awaited; GetSchema itself runs synchronously. The finally
    /// block closes an open connection on every path, including early returns and reported errors.
    /// </summary>
    internal async Task<RawTable> DbSchemaAsync(string parSchemaTable, string[] parRestrictions)
    {
        DataTable   objTable;
        RawTable    objRawResult;
        try {
            if (!await OpenConnAsync()) {
                return null;
            }    
                
            // An empty name calls GetSchema() with no arguments, which returns the
            // MetaDataCollections list. A null name throws here and ends as null through the
            // catch.
            if (parSchemaTable.Length == 0) {
                objTable        = fwConnection.GetSchema();
            }
            else {
                objTable        = fwConnection.GetSchema(parSchemaTable, parRestrictions);
            }
            objRawResult        = new RawTable(objTable);
        }
        catch ( Exception parException) {
            objRawResult        = null;
            GearModelCore.ShowException(parException, Name, nameof(DbSchema));
        }
        finally {
            if (fwConnection.State == ConnectionState.Open) {
                fwConnection.Close();
            }
        }
        return objRawResult;
    }
    /// <summary>
    /// Sync version of DbSchemaAsync. It opens the connection, reads the collection and closes the
    /// connection again in finally.
    /// </summary>
    internal RawTable DbSchema(string parSchemaTable, string[] parRestrictions)
    {
        DataTable objTable;
        RawTable objRawResult;
        try {
            if (!OpenConn()) {
                return null;
            }            
            if (parSchemaTable.Length == 0) {
                objTable        = fwConnection.GetSchema();
            }
            else {
                objTable        = fwConnection.GetSchema(parSchemaTable, parRestrictions);
            }
            objRawResult        = new RawTable(objTable);
        }
        catch ( Exception parException) {
            objRawResult        = null;
            GearModelCore.ShowException(parException, Name, nameof(DbSchema));
        }
        finally {
            if (fwConnection.State == ConnectionState.Open) {
                fwConnection.Close();
            }
        }
        return objRawResult;
    }
    /// <summary>
    /// Opens the connection while building the adapter, because executing a command needs an open
    /// connection, and closes it again in DropAdapter. The result is the first column of the first
    /// row, or null on failure.
    /// </summary>
    internal async Task<object> ExecuteScalarAsync(string parCommand)
    {
        object          retValue = null;
        DbDataAdapter   objAdapter = null;
        try {
            objAdapter      = await SelectAdapterAsync(parCommand, true);
            if (objAdapter != null) {
                retValue        = await objAdapter.SelectCommand.ExecuteScalarAsync();
            }
        }
        catch ( Exception parException) {
            GearModelCore.ShowException(parException, Name, nameof(ExecuteScalarAsync));
        }
        finally {
            DropAdapter(objAdapter, true);
        }
        return retValue;
    }
    internal object ExecuteScalar(string parCommand)
    {
        object retValue = null;
        DbDataAdapter objAdapter = null;
        try {
            objAdapter      = SelectAdapter(parCommand, true);
            if (objAdapter != null) {
                retValue        = objAdapter.SelectCommand.ExecuteScalar();
            }
        }
        catch ( Exception parException) {
            GearModelCore.ShowException(parException, Name, nameof(ExecuteScalar));
        }
        finally {
            DropAdapter(objAdapter, true);
        }
        return retValue;
    }
    /// <summary>
    /// Returns the rows affected by parCommand, or -1 on any reported failure. When parCommIdentity
    /// is not empty, its scalar value, parsed as an int, replaces the count. For example, an INSERT
    /// that affects 1 row followed by a query that returns 42 yields 42.
    /// </summary>
    internal async Task<int> ExecuteAsync(string parCommand, string parCommIdentity) {
        int retValue    = -1;
        DbDataAdapter objAdapter = null;
        try {
            objAdapter      = await SelectAdapterAsync(parCommand, true);
            if (objAdapter != null) {
                retValue        = await objAdapter.SelectCommand.ExecuteNonQueryAsync();
                if (GearAux.Length(parCommIdentity) > 0)
                {
                    // ExecuteScalar finds the connection still open, so OpenConn leaves it as it
                    // is and the second query runs on the same connection. ExecuteScalar then
                    // closes the connection, and the outer DropAdapter finds it already closed.
                    retValue        = GearBase.ParseInt(ExecuteScalar(parCommIdentity));
                }
            }
        }
        catch ( Exception parException) {
            retValue        = -1;
            GearModelCore.ShowException(parException, Name, nameof(ExecuteAsync));
        }
        finally {
            DropAdapter(objAdapter, true);
        }
        return retValue;
    }
    /// <summary>
    /// Sync version of ExecuteAsync, with the same -1 on failure and the same identity replacement.
    /// </summary>
    internal int Execute(string parCommand, string parCommIdentity)
    {
        int retValue = -1;
        DbDataAdapter   objAdapter = null;
        try {
            objAdapter      = SelectAdapter(parCommand, true);
            if (objAdapter != null) {
                retValue        = objAdapter.SelectCommand.ExecuteNonQuery();
                if (GearAux.Length(parCommIdentity) > 0) {
                    retValue = GearBase.ParseInt(ExecuteScalar(parCommIdentity));
                }
            }
        }
        catch ( Exception parException) {
            retValue        = -1;
            GearModelCore.ShowException(parException, Name, nameof(Execute));
        }
        finally {
            DropAdapter(objAdapter, true);
        }

        return retValue;
    }
    /// <summary>
    /// Creates a provider adapter whose SelectCommand holds parCommand and uses fwConnection. With
    /// parOpenConn true it also opens the connection and returns null if that fails. Callers that
    /// pass true close the connection again through DropAdapter with true.
    /// </summary>
    internal async Task<DbDataAdapter> SelectAdapterAsync(string parCommand, bool parOpenConn) {
        DbDataAdapter retValue;
        try {
            retValue            = fwFactory.CreateDataAdapter();
            retValue.SelectCommand = fwFactory.CreateCommand();
            retValue.SelectCommand.CommandText = parCommand;
            retValue.SelectCommand.Connection = fwConnection;
            if (parOpenConn) {
                if (!await OpenConnAsync()) {
                    retValue            = null;
                }
            }
        }
        catch ( Exception parException) {
            retValue            = null;
            GearModelCore.ShowException(parException, Name, nameof(SelectAdapterAsync));
        }
        return retValue;
    }
    internal DbDataAdapter SelectAdapter(string parCommand, bool parOpenConn) {
        DbDataAdapter retValue;
        try {
            retValue            = fwFactory.CreateDataAdapter();
            retValue.SelectCommand = fwFactory.CreateCommand();
            retValue.SelectCommand.CommandText = parCommand;
            retValue.SelectCommand.Connection = fwConnection;
            if (parOpenConn) {
                if (!OpenConn()) {
                    retValue            = null;
                }
            }
        }
        catch ( Exception parException) {
            retValue            = null;
            GearModelCore.ShowException(parException, Name, nameof(SelectAdapter));
        }
        return retValue;
    }
    /// <summary>
    /// Set by the constructor. It creates the connection, adapters and commands, so no concrete
    /// provider type is named here.
    /// </summary>
    DbProviderFactory fwFactory {
        get; set;
    }
    /// <summary>
    /// Null until CreateConnection runs. Only this class assigns it, but other internal code can
    /// read it.
    /// </summary>
    internal DbConnection fwConnection {
        get; private set;    
    }
    /// <summary>
    /// Passed to the RawTable constructor in the select methods.
    /// </summary>
    IEdgeSql ndEdgeSql {
        get; set;
    }

    /// <summary>
    /// Closes the connection first, and only when the caller opened it, then disposes the adapter.
    /// A null adapter from a failed SelectAdapter is skipped.
    /// </summary>
    void DropAdapter(DbDataAdapter parDbAdapter, bool parCloseConn) {
        if (parCloseConn && fwConnection != null) {
            CloseConn();
        }
        parDbAdapter?.Dispose();
    }
    /// <summary>
    /// Reports whether the connection can be opened. The finally block closes it again, so a
    /// successful test leaves it closed.
    /// </summary>
    internal async Task<bool> TestAsync() {
        bool retValue = false;
        try {
            retValue        = await OpenConnAsync();
        }
        catch (Exception parException) {
            GearModelCore.ShowException(parException, Name, nameof(TestAsync));
        }
        finally {
                CloseConn();
        }
        return retValue;
    }
    internal bool Test() {
        bool retValue = false;
        try {
            retValue    = OpenConn();
        }
        catch ( Exception parException) {
            GearModelCore.ShowException(parException, Name, nameof(Test));
        }
        finally {
            CloseConn();
        }
        return retValue;
    }        
    /// <summary>
    /// Opens only from the Closed state; any other state is left alone and counted as success. An
    /// open failure is reported and gives false instead of throwing.
    /// </summary>
    internal async Task<bool> OpenConnAsync() {
        bool retValue = true;
        try {
            if (fwConnection.State == ConnectionState.Closed) {
                await fwConnection.OpenAsync();
            }
        }
        catch ( Exception parException) {
            retValue        = false;
            GearModelCore.ShowException(parException,Name, "OpenConnAsync");
        }
        return retValue;
    }
    /// <summary>
    /// Sync version of OpenConnAsync, with the same rule for states other than Closed.
    /// </summary>
    internal bool OpenConn() {
        bool retValue = true;
        try {
            if (fwConnection.State == ConnectionState.Closed) {
                fwConnection.Open();
            }
        }
        catch ( Exception parException) {
            retValue        = false;
            GearModelCore.ShowException(parException, Name, "OpenConn");
        }
        return retValue;
    }
    /// <summary>
    /// Closes only an Open connection, so calling it a second time, as Execute and its nested
    /// ExecuteScalar do, has no further effect.
    /// </summary>
    internal void CloseConn() {
        if (fwConnection.State == ConnectionState.Open) {
            fwConnection.Close();
        }
    }
    /// <summary>
    /// When parFileName is not empty, it is inserted at {0} in parConnString. For example, "Data
    /// Source={0}" with "app.db" gives "Data Source=app.db". Otherwise the string is used
    /// unchanged.
    /// </summary>
    internal void CreateConnection(string parConnString, string parFileName)
    {
        fwConnection = fwFactory.CreateConnection();
        if (GearAux.Length(parFileName) > 0) {
            parConnString = string.Format(parConnString, parFileName);
        }

        fwConnection.ConnectionString = parConnString;
    }
    /// <summary>
    /// Looks up the factory by its provider invariant name. GetFactory throws when no provider is
    /// registered under that name.
    /// </summary>
    internal EdgeSqlConnection(IEdgeSql parEdgeSql, string parProvider) : 
        this(parEdgeSql, DbProviderFactories.GetFactory(parProvider)) { 
        
    }

    internal EdgeSqlConnection(IEdgeSql parEdgeSql, DbProviderFactory parFactory) {
        ndEdgeSql         = parEdgeSql;
        fwFactory            = parFactory;
    }
    /// <summary>
    /// Disposes the connection only if CreateConnection ever built one.
    /// </summary>
    public void Dispose()
    {
        fwConnection?.Dispose();
    }
}
