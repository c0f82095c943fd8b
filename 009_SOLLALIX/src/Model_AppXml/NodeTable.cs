using SOLLALIX.Model_Collection;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using System;

namespace SOLLALIX.Model_AppXml
{
    /// <summary>Node for SOLLALIX table model with a set of Model such as: Row, Edit, etc.
    /// It is node:Table of SectorTable</summary>
    public class NodeTable : RawXml
    {
        const string Name = "NodeTable";
        /// <summary>
        /// SectorField children are keyed by their id attribute: base, edit, criteria or result.
        /// </summary>
        SectorNode scFieldBase;
        /// <summary>Row sector node.</summary>
        public RawXml ndRawSectorRow;

        #region "Atributes"
        internal const string c_baseid = "base";
        const string c_editid = "edit";
        const string c_criteriaid = "criteria";
        const string c_resultid = "result";
        /// <summary>Sector sector identifier</summary>
        public const string c_id = "id";
        /// <summary>Which it is the type to load to DataStore<br />
        /// <code>sollalix_LoadType = (Auto, Manual)</code></summary>
        public const string c_loadtype = "LoadType";
        internal const string c_nodekey = "TabName";
        /// <summary>Node identifier</summary>
        public const string c_node = "NodeTable";
        const string c_sectorrow = "SectorRow";
        const string c_sectorfield = "SectorField";

        /// <summary>Table identifier</summary>
        public int atId
        {
            get { return ValueInt(c_id); }
            set { SetValue(c_id, value); }
        }

        /// <summary>Table name.</summary>
        public string atName
        {
            get { return ValueStr(c_nodekey); }
            set { SetValue(c_nodekey, value); }
        }

        /// <summary>Table identifier</summary>
        public string atPrimaryKey
        {
            get { return ValueStr("PrimaryKey"); }
            set { SetValue("PrimaryKey", value); }
        }

        /// <summary>AvailAtLoad type to load table on DataStore.<br />
        /// <code>sollalix_LoadType = (Auto, Manual)</code></summary>
        public sollalix_LoadType atLoadType
        {
            get { return ValueEnum<sollalix_LoadType>(c_loadtype); }
            set { SetValue(c_loadtype, value); }
        }

        /// <summary>(true) table is detail</summary>
        public bool IsDetail()
        {
            // Reads the TableType key-value; only the exact text "Detail" counts.
            return ndKeyValue.ValueStr("TableType") == "Detail";
        }

        /// <summary>FieldName to show on filter window.
        /// Fields list is the record Data.<br />
        /// ex.: (id, Title, Number)</summary>
        public SectorField scField
        {
            // The cast returns null when no sector has this id; only the base sector is created by
            // Init.
            get { return (SectorField)scFieldBase[c_baseid]; }
            set { SectorFieldAdd(c_baseid, value); }
        }

        /// <summary>(edit) Node:SectorField</summary>
        public SectorField scEdit
        {
            get { return (SectorField)scFieldBase[c_editid]; }
            set { SectorFieldAdd(c_editid, value); }
        }

        /// <summary>FieldName to show query windows<br />
        /// Snap list is the record Criteria.<br />
        /// ex.: (id, Title, Number)</summary>
        public SectorField scFilterQuery
        {
            get { return (SectorField)scFieldBase[c_criteriaid]; }
            set { SectorFieldAdd(c_criteriaid, value); }
        }

        /// <summary>FieldName use to retrieve data after query.<br />
        /// Snap list is the record Result.Include FieldTable and FieldCalc.<br />
        /// ex.: (id, Title, Number, Base*3.50)</summary>
        public SectorField scFilterData
        {
            get { return (SectorField)scFieldBase[c_resultid]; }
            set { SectorFieldAdd(c_resultid, value); }
        }
        private void SectorFieldAdd(string parId, SectorField parScField)
        {
            // Set the sectorform tag
            parScField.atId = parId;

            // Force exists sectorform
            if (scFieldBase.ExistKey(parId))
            {
                // When a sector with this id exists, its XML content is replaced in place so no
                // second node with the same id is added.
                scFieldBase.ValueAs<RawXml>(parId).atXmlContent = parScField.atXmlContent;
            }
            else
            {
                NodeAdd(parScField);
            }

            // The map then points to the given object, not the existing node whose content was
            // copied.
            scFieldBase[parId] = parScField;
        }

        /// <summary>KeyValue Sector.</summary>
        public RawXml scKeyValue
        {
            // GetOrAdd creates the key-value sector the first time it is read.
            get { return GetOrAdd(c_sectorkeyvalue); }
        }
        private XmlKeyValue ndKeyValue
        {
            get { return scKeyValue.ndXmlKeyValue; }
        }

        /// <summary>Object IEdgeSql to call SQL Interface</summary>
        public IEdgeSql ndEdgeSql { get; set; }

        /// <summary>Relation node</summary>
        public NodeRelation ndRelation { get; set; }
        #endregion

        //**********
        //Public or other internal function
        //**********
        /// <summary> Create a node:Table.</summary>
        /// <param name="parRoot">Parent node.</param>
        public static NodeTable NodeCreate(RawXml parRoot)
        {
            return parRoot.NodeCreate<NodeTable>(c_node);
        }

        internal RawXml KeyValueAdd(string parKey, string parValue)
        {
            // Looks up an existing key first so keys stay unique; an existing entry just has its
            // value overwritten.
            RawXml ndKeyValue = scKeyValue.FindByKey(c_rowidkeyvalue, parKey);
            if (ndKeyValue != null)
            {
                ndKeyValue.atContent = parValue;
            }
            else
            {
                ndKeyValue = scKeyValue.NodeAdd("NodeKeyValue", parValue);
                ndKeyValue.SetValue(c_rowidkeyvalue, parKey);
            }

            return ndKeyValue;
        }
        //**********
        //Load, Save and Properties
        //**********
        /// <remarks>Only used in Model module</remarks>
        /// <summary>The Rowid class will be passes to a new Sector Rowid child node. fcRootSct = Rowid (sector Rowid).</summary>        
        protected void Init<T>() where T : RawXml
        {
            try
            {
                SetDefault(c_id, -1);
                SetDefault(c_nodekey, string.Empty);
                SetDefault(c_loadtype, sollalix_LoadType.Auto);

                // Ensures a base SectorField exists, so scField is not null after Init.
                if (!ExistNode(c_sectorfield))
                {
                    NodeAdd(c_sectorfield).SetValue(c_id, c_baseid);
                }
                scFieldBase = this.SectorOf<T>(c_sectorfield, c_id);
                // Rows are stored straight under the table node, not inside a SectorField.
                ndRawSectorRow = GetOrAdd(c_sectorrow); //RawRow is store direct at node
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "Init");
            }
        }

        /// <summary>Cloned object.</summary>
        public NodeTable Duplicate()
        {
            return Duplicate<NodeTable>();
        }

        /// <summary>Build datatable node: attribute and node:fieldfield using parTable.</summary>
        /// <param name="parTable">RawTable filled.</param>
        public NodeTable(RawTable parTable) : this(false)
        {
            atName = parTable.atName;
            // The content is set before Init so that Init maps the copied fields, not an empty
            // sector.
            atXmlContent = parTable.scField.atNodeContent;

            Init<SectorField>();
            atPrimaryKey = parTable.scPrimaryKey.atPKeyName;

            //include attributes.
            ndKeyValue.Update(parTable.ndKeyValue);
            ndRawSectorRow = GetOrAdd(c_sectorrow); //RawRow is store direct at node
            ndEdgeSql = parTable.ndEdgeSql;
        }

        /// <summary>Create a new instance using parRawXml.</summary>
        public NodeTable(RawXml parRawXml) : this(parRawXml, true)
        { }

        /// <summary>Create a new instance using parRawXml.</summary>
        /// <param name="parRawXml">Source of map model.</param>
        /// <param name="parInit" default="">(true) Initialize node:field.<br />
        /// (false) don't initialize node:field.</param>
        public NodeTable(RawXml parRawXml, bool parInit) : base(parRawXml)
        {
            if (parInit)
            {
                Init<SectorField>();
            }
        }
        /// <summary>Create a new instance using parInit.</summary>
        public NodeTable(bool parInit) : base(Name, sollalix_NodeType.XmlNodeName)
        {
            if (parInit)
            {
                Init<SectorField>();
            }
        }
        //=========================================
        /// <summary>CleanUp objects document and class values</summary>
        public override void Close()
        {
            if (scFieldBase != null)
            {
                // Each sector is closed before the map is cleared so none keeps references to the
                // document.
                foreach (SectorField ndField in scFieldBase.ArrayOf<SectorField>())
                {
                    ndField.Close();
                }
                scFieldBase.DeleteAll();
                scFieldBase = null;
            }
            base.Close();
        }
    }
}
