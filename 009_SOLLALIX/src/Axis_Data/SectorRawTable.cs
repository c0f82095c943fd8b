/*
 * Holds a named set of RawTables, which are loaded from an XML file, an XML stream or a DataSet,
 * or added one at a time. Each added table records this sector as its scRoot. A SectorRawRelation
 * links columns of those tables inside its own DataSet, and building a relation moves the
 * DataTables involved into that DataSet, because an ADO.NET relation needs both tables in one
 * DataSet. Close shuts the relations first, then each table, then the base collection.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;

namespace SOLLALIX.Axis_Data;
using Model_Core;
using Model_Collection;
using Model_Const;
using Model_Exception;
public class SectorRawTable : SectorNode
{
    const string Name = "SectorRawTable";
    /// <summary>
    /// Each call wraps the DataTable in a new RawTable, so RawRelation hands out a fresh wrapper on
    /// every access.
    /// </summary>
    public static RawTable Parse(DataTable parDataTable)
    {
        return new RawTable(parDataTable);
    }
    public new RawTable this[int index] => ValueAs<RawTable>(index);

    public new RawTable this[string key] => ValueAs<RawTable>(key);

    public RawTable[] ArrayNode() {
        return ArrayOf<RawTable>();
    }
    /// <summary>
    /// Stores the table under its atName and sets its scRoot, so a table can reach its sector and
    /// the relations built there.
    /// </summary>
    protected internal void Add(RawTable parRawTable) {
        ((RawKeyValue)this).Add(parRawTable.atName, parRawTable);
        parRawTable.scRoot     = this;
    }
    /// <summary>
    /// Wraps each table, then clears the DataSet's table list, so the DataTables no longer belong
    /// to the temporary DataSet.
    /// </summary>
    private bool LoadDataSet(DataSet parDataSet)
    {
        foreach (DataTable objTable in parDataSet.Tables) { 
            Add(new RawTable(objTable));
        }
        // remove reference
        parDataSet.Tables.Clear();
        return true;
    }
    /// <summary>
    /// DTD content is ignored and no resolver is set, so external references in the file are not
    /// fetched. ReadXml infers the tables from the XML, and they are then wrapped and detached as
    /// in LoadDataSet.
    /// </summary>
    internal SectorRawTable(string parName, string parFileNameXml) : this(parName) {
        DataSet objDataSet = new DataSet(parName);
        using (XmlReader objReader = XmlReader.Create(parFileNameXml,
                   new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })) {
            objDataSet.ReadXml(objReader);
        }
        foreach (DataTable objDataTable in objDataSet.Tables)
        {
            Add(new RawTable(objDataTable));
        }

        objDataSet.Tables.Clear();
    }
    internal SectorRawTable(string parName, Stream parStream) 
        :this(parName) {
        DataSet objDataSet = new DataSet(parName);
        using (XmlReader objReader = XmlReader.Create(parStream,
                   new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })) {
            objDataSet.ReadXml(objReader);
        }
        LoadDataSet(objDataSet);
    }
    /// <summary>
    /// Uses the DataSet's name as the sector name.
    /// </summary>
    private SectorRawTable(DataSet  parDataSet): this(parDataSet.DataSetName) {
        LoadDataSet(parDataSet);
    }
    public SectorRawTable(string parName) : this() {
        atName              = parName;
    }
    /// <summary>
    /// Every constructor chains here, so each sector gets its own relation set before any table is
    /// added.
    /// </summary>
    internal SectorRawTable() {
        scRelation = new SectorRawRelation(this);
    }
    public SectorRawRelation scRelation
    { get; private set; }
    public string atName
    {
        get;
        private set;
    }
    /// <summary>
    /// Closing the relations empties their DataSet first, and then each table is closed.
    /// </summary>
    public override void Close() {
        scRelation?.Close();
        foreach (RawTable objTable in ArrayNode())
        {
            objTable.Close();
        }
        scRelation          = null;
        base.Close();
    }

    public static SectorRawTable Create(DataSet parDataSet) {
        return new SectorRawTable(parDataSet);
    }
}
/// <summary>
/// Builds DataRelations between RawTable columns inside a private DataSet named RelationList.
/// Relations can be looked up by index, by name, or by parent and child table names.
/// </summary>
public class SectorRawRelation {
    const string Name = "SectorRawRelation";
    DataSet fwDataSet;
    SectorRawTable scRawTable;
    /// <summary>
    /// A cached table with the relation name, parent table and child table of each relation, used
    /// by RelationByTable.
    /// </summary>
    RawTable ndByTableName;
    /// <summary>
    /// Each indexer call creates a new RawRelation wrapper around the stored DataRelation.
    /// </summary>
    public RawRelation this[int Index] => new RawRelation(fwRelationList[Index]);

    public RawRelation this[string parName] => new RawRelation(fwRelationList[parName]);

    private DataRelationCollection fwRelationList {
        get {
            return fwDataSet.Relations;          
        }
    }
    internal RawRelation Add(string parName, RawColumn parPrimary, RawColumn parRelated)
    {
        return Add (parName, new[] {parPrimary}, new[] {parRelated});
    }
    /// <summary>
    /// Names the relation from the current count. For example, with two relations present the new
    /// one is Relation_2.
    /// </summary>
    internal RawRelation Add(RawColumn[] parPrimary, RawColumn[] parRelated)
    { 
        return Add("Relation_" + fwRelationList.Count, parPrimary, parRelated);
    }
    internal RawRelation Add(string parName, RawColumn[] parPrimary, RawColumn[] parRelated)
    {
        RawRelation retValue;
        try {
            // Primary and related columns pair up by position, so both arrays must have the same
            // length. The NodeException thrown otherwise is reported, and null is returned.
            if (parPrimary.Length != parRelated.Length) {
                throw new NodeException(
                    $"Primary and Related Columns Doesn't Match: {parPrimary.Length} - {parRelated.Length}");
            }

            DataColumn[] atPrimary  = new DataColumn[parPrimary.Length];
            DataColumn[] atRelated  = new DataColumn[parRelated.Length];
            for (int Index = 0; Index < atPrimary.Length; Index++) {
                atPrimary[Index]    = parPrimary[Index].fwDataColumn;
                atRelated[Index]    = parRelated[Index].fwDataColumn;
            }

            // Only the first column of each side is moved, because all columns of one side belong
            // to the same table.
            AddDataSet(atPrimary[0]);
            AddDataSet(atRelated[0]);
            // False means no unique or foreign-key constraints are created. A duplicate name
            // throws, is reported, and gives null.
            fwRelationList.Add(parName, atPrimary, atRelated, false);
            retValue            = new RawRelation(fwRelationList[parName]);
        }
        catch ( Exception parException) {
            retValue            = null;
            GearModelCore.ShowException(parException, Name, "Add");
        }
        return retValue;
    }
    /// <summary>
    /// Returns the relation whose parent and child tables have the given names. Zero or several
    /// matches give null.
    /// </summary>
    public RawRelation RelationByTable(string parPrimaryName, string parRelatedName) {
        RawRelation retValue = null;
        try {
            // The cache is rebuilt when its row count differs from the relation count, for example
            // when a third relation is added while two rows are cached.
            if (!IsListCurrent()) {
                ndByTableName = new RawTable("ByTableName", "RelationName, ParentTable, RelatedTable");
                foreach (DataRelation fwRelation in fwRelationList) {
                    ndByTableName.scRow.Add(new[] {fwRelation.RelationName, fwRelation.ParentTable.TableName,
                        fwRelation.ChildTable.TableName});
                }
            }

            // Both names go through ParseSql as String values before they are placed in the filter
            // text.
            ndByTableName.ndViewer.atWhere = $"ParentTable = {GearBase.ParseSql(sollalix_DataType.String, parPrimaryName)} AND RelatedTable = {GearBase.ParseSql(sollalix_DataType.String, parRelatedName)} ";
            if (ndByTableName.ndViewer.ArrayNode().Length == 1) {
                retValue = this[ndByTableName.ndViewer[0].ValueStr("RelationName")];
            }
        }
        catch ( Exception parException) {
            GearModelCore.ShowException(parException,Name, "RelationByTable");
        }
        return retValue;
    }
    private bool IsListCurrent()
    {
        bool retValue = false;
        if (ndByTableName != null)
        {
            retValue = ndByTableName.scRow.ndCount == fwRelationList.Count;
        }
        return retValue;

    }
    /// <summary>
    /// A DataTable can belong to only one DataSet, so it is removed from its current one before it
    /// joins fwDataSet. A table already in fwDataSet is left where it is.
    /// </summary>
    void AddDataSet(DataColumn parColumn)
    {
        try {
                DataTable objTable  = parColumn.Table;
                DataSet objDataSet  = objTable.DataSet;
                if (objDataSet != null) {
                    if (objDataSet.Equals(fwDataSet)) {
                        return;
                    }
                    objDataSet.Tables.Remove(objTable);    
                }
                fwDataSet.Tables.Add(objTable);
        }
        catch ( Exception parException) {
            GearModelCore.ShowException(parException, Name, "AddDataSet");
        }
        
    
    }
    internal SectorRawRelation(SectorRawTable parRawTable)
    {
        scRawTable              = parRawTable;
        fwDataSet               = new DataSet("RelationList");
    }
    /// <summary>
    /// Relations are cleared before tables, because a table that is still part of a relation cannot
    /// be removed from its DataSet.
    /// </summary>
    internal virtual void Close() {
        scRawTable = null;
        fwDataSet!.Relations.Clear();
        fwDataSet!.Tables.Clear();
        fwDataSet = null;
    }
    
}
/// <summary>
/// Wraps one DataRelation. Its tables and columns are wrapped again as new RawTable and RawColumn
/// objects on each access.
/// </summary>
public class RawRelation {
    const string Name = "RawRelation";
    internal DataRelation? fwRelation
    {
        get;
        private set;
    }
    public RawTable ndPrimaryTable => SectorRawTable.Parse(fwRelation!.ParentTable);

    public RawTable ndRelatedTable => SectorRawTable.Parse(fwRelation!.ChildTable);

    public RawColumn[] arPrimaryColumns()
    {
        return ArrayNode(fwRelation!.ParentColumns);
    }
    public RawColumn[] arRelatedColumns()
    {
        return ArrayNode(fwRelation!.ChildColumns);
    }

    /// <summary>
    /// On an exception the partly built array is dropped, the error is reported, and null is
    /// returned.
    /// </summary>
    private RawColumn[] ArrayNode(DataColumn[] parDataColumn) {
        RawColumn[] retValue;
        try {
            retValue        = new RawColumn[parDataColumn.Length];
            for (int Index = 0; Index < parDataColumn.Length; Index++) {
                retValue[Index] = new RawColumn(parDataColumn[Index]);
            }
        } catch ( Exception parException) {
            retValue        = null;
            GearModelCore.ShowException(parException, Name, "ArrayNode");
        }
        return retValue;
    }
    /// <summary>
    /// Row navigation is done by RawRow, which receives this relation.
    /// </summary>
    public RawRow[] RelatedRows(RawRow parRow) {
        return parRow.RelatedRows(this);
    }
    public RawRow[] PrimaryRows(RawRow parRow) {
        return parRow.PrimaryRows(this);
    }
    internal RawRelation(DataRelation parRelation)
    {
        fwRelation      = parRelation;
    }
    /// <summary>
    /// Drops the reference to the DataRelation.
    /// </summary>
    internal virtual void Close() {
        fwRelation      = null;
    }
}
