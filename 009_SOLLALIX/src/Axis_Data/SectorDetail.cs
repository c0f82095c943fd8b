/*
 * Keeps the tables that belong to one master RawTable within an application model. Tables are
 * stored by atName, either in this object or in a separate SectorNode of NodeTables, and relations
 * go into a local RawIndex. FindRelation reads relations from the application model, not from the
 * local index. Close releases the child collections and references before the base class closes.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Axis_Data;

public class SectorDetail: SectorNode
{
    const string Name = "SectorDetail";
    protected  FileApplication scModelApp {
        get; set;
    }
    protected RawIndex scRelation {
        get; set;
    }
    public bool Add(NodeRelation parRelation) {
        scRelation.Add(parRelation);
        return true;
    }
    protected SectorNode scTable {
        get; set;
    }
    /// <summary>
    /// The casts make both Add overloads call RawKeyValue's keyed Add, which stores the table under
    /// its atName.
    /// </summary>
    protected bool Add(NodeTable parTable) {
        ((RawKeyValue)scTable).Add(parTable.atName, parTable);
        return true;
    }
    protected bool Add(RawTable parTable) {
        ((RawKeyValue)this).Add(parTable.atName, parTable);
        return true;
    }
    protected RawTable ndMasterTable {
        get; set;
    }
    /// <summary>
    /// Reaches the sector that owns the master table through its scRoot.
    /// </summary>
    protected SectorRawTable scRawTable {
        get {
            return ndMasterTable.scRoot;
        }
    }
    public NodeRelation[] FindRelation(string parKey) {
        return scModelApp.scRelation.CascadeRelations(parKey);
    }
    public SectorDetail(RawTable parTable, FileApplication parModelApp) {
        ndMasterTable       = parTable;
        scModelApp          = parModelApp;
        scRelation          = new RawIndex();
        scTable             = new SectorNode();
    }
    public override void Close() {
        scTable?.Close();
        scTable             = null;
        scRelation?.Close();
        scRelation          = null;
        scModelApp          = null;
        ndMasterTable       = null;
        base.Close();
    }
    /// <summary>
    /// These hide the base indexers, so lookups by position or key return RawTable.
    /// </summary>
    public new RawTable this[int index] => ValueAs<RawTable>(index);

    public new RawTable this[string key] => ValueAs<RawTable>(key);
}
