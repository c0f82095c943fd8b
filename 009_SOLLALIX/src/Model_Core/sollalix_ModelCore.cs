/*
 * Declares contracts for the model's data sources. IEdgeFolder returns keyed content from a folder
 * as bytes, a stream or RawXml. IEdgeSheet and IListSheet set up and load a set of XML files.
 * IEdgeSql builds SQL text and runs it, returning RawTable results, int results or a scalar. Most
 * running methods of IEdgeSql come in a blocking form and a Task-returning form with the same
 * parameters. The clause builders return strings, so their output can be passed to Execute,
 * ExecuteSelect or ExecuteScalar.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;

using System.IO;
using System.Threading.Tasks;

namespace SOLLALIX.Model_Core
{
    /// <summary>
    /// directory including 'SollaLix_' prefix
    /// </summary>
    public interface IEdgeFolder
    {
        string atPath { get; }
        byte[] ValueBinary(string parKey);
        MemoryStream ValueStream(string parKey);
        RawXml ValueXml(string parKey);
    }

    /// <summary>
    /// structure and data as a set of xml files (similar to excel spreadsheets)
    /// </summary>
    public interface IEdgeSheet
    {
        bool Init(string parZipFile); // for a zip file
        bool LoadFiles();

        IListSheet[] ArrayNode();
    }

    public interface IEdgeSql
    {
        SqlSyntax ndSqlSyntax { get; }

        bool SetActMessage(ActProgressMessage parActProgress);

        Task<bool> InitAsync(NodeEdgeSql parNodeSql, string parFileName);
        bool Init(NodeEdgeSql parNodeSql, string parFileName);

        string ParseBlob(string parString); // for binary SQL source
        string ParseBlob(byte[] parByte);
        bool Save(RawRow parRow, SectorPrimaryKey parScPKey);


        Task<int> ExecuteAsync(string parCommand);

        int Execute(string parCommand);

        /// <summary>
        /// Differs from the one-argument form only by the added bool, so ExecuteAsync(cmd) and
        /// ExecuteAsync(cmd, false) are separate members that an implementation must both provide.
        /// </summary>
        Task<int> ExecuteAsync(string parCommand, bool parIdentity);

        int Execute(string parCommand, bool parIdentity);

        Task<RawTable> DbSchemaAsync(sollalix_DbSchema parSchema, string parSchemaTable, string[] parRestrictions);

        RawTable DbSchema(sollalix_DbSchema parSchema, string parSchemaTable,
            string[] parRestrictions);

        Task<RawTable[]> ArrayTableAsync(sollalix_DbSchema parSchema, int parMaxRecords);

        RawTable[] ArrayTable(sollalix_DbSchema parSchema, int parMaxRecords);

        Task<RawTable[]> ArrayExecuteAsync(string parCommand, bool parSetSchema);

        RawTable[] ArrayExecute(string parCommand, bool parSetSchema);

        Task<RawTable> SelectCommandAsync(string parFieldList, string parTable,
            string parWhere, string parOrderBy, int parMaxRows, bool parSetSchema);

        RawTable SelectCommand(string parFieldList, string parTable,
            string parWhere, string parOrderBy, int parMaxRows, bool parSetSchema);

        Task<RawTable> ExecuteSelectAsync(string parCommand, bool parSetSchema);

        RawTable ExecuteSelect(string parCommand, bool parSetSchema);
        object ExecuteScalar(string parCommand);
 
        string ClauseInsert(string parName, SectorField parScField, IKeyValue[] parKeyValue);

        string ClauseSelect(string parFieldList, string parFrom, string parWhere);
    
        string ClauseSelect(string parFieldList, string parFrom,
            string parWhere, string parOrderBy);

        /// <summary>
        /// Same count and first two types as the overload above, but the third string is parOrderBy
        /// here and parWhere there; an int last argument picks this one, a string picks the one
        /// above.
        /// </summary>
        string ClauseSelect(string parFieldList, string parFrom, string parOrderBy,
            int parLimitRows);

        string ClauseSelect(string parFieldList, string parFrom,
            string parWhere, string parGroupBy, string parHaving, string parOrderBy);

        /// <summary>
        /// Adds a row cap to the six-string form above; the string arguments keep the same order.
        /// </summary>
        string ClauseSelect(string parFieldList, string parFrom,
            string parWhere, string parGroupBy, string parHaving, string parOrderBy, int parMaxRows);

        string CreateTable(string parName, SectorField parScField);

        string GetFieldList(SectorField parScField);

        string GetDbTable(string parOwner, string parTable);

        /// <summary>
        /// The success flag comes back through ref, so the caller's variable must be assigned
        /// before the call, and the returned text alone does not tell whether building succeeded.
        /// </summary>
        string WhereClause(NodeWhere[] parWhere, ref bool parSuccess);
        void Close();
    }

    /// <summary>
    /// interface for a fixed collection of xml files, where 'Initialize'
    /// reads file content to set the data model structure with all factories
    /// </summary>
    public interface IListSheet
    {
        bool Initialize(string parFileName);

        bool LoadFiles();
    }
}
