using System;
using SOLLALIX.Model_Collection;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Xml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Exception;

namespace SOLLALIX.Model_AppXml
{
    // Property Definition
    // =========================================
    /// <summary>
    /// Sector set of node:Table which is based on table structure.
    /// </summary>
    public class SectorTable : RawXml
    {
        const string Name = "SectorTable";
        protected SectorNode scTable;
        #region Atributes
        const string c_nodekey = "TabName";	//node key identifier
        const string c_node = "NodeTable";	//table 
        /// <summary>Identifier sector</summary>
        public const string c_sector = "SectorTable";

        public NodeTable this[int index]
        {
            get { return scTable.ValueAs<NodeTable>(index); }
        }
        public NodeTable this[string key]
        {
            get { return scTable.ValueAs<NodeTable>(key); }
        }
        #endregion

        //**********
        //Public or other internal function
        //**********

        /// <summary>
        /// Find node:Table  using parTableId number identifier.
        /// </summary>
        /// <param name="parTableId">Number of table identifier.</param>
        /// <returns>null When error was happens.</returns>
        public NodeTable GetTableById(int parTableId)
        {
            string[] atList;
            NodeTable ndTable = null;
            try
            {
                // Only the first match is used when more than one table has the same id.
                atList = scTable.ArrayKey(NodeTable.c_id, parTableId);
                if (atList.Length > 0)
                {
                    ndTable = this[atList[0]];
                }

            }
            catch (Exception ex)
            {
                ndTable = null;
                GearModelCore.ShowException(ex, Name, "GetTableById", parTableId.ToString());
            }
            return ndTable;
        }
        /// <summary>Insert a new detail node:Table.<br />
        /// It is call by manual using.</summary>
        /// <param name="parScRawTable">IEdgeSql to load definition.</param>
        /// <param name="parRelation">Relation for detail.</param>
        /// <returns>null When error was happens.</returns>
        public NodeTable CreateDetail(SectorRawTable parScRawTable, NodeRelation parRelation)
        {
            NodeTable ndTable;
            try
            {
                //create a new RawTable copy from node model for detail table.
                ndTable = GetTemplate(parRelation, parScRawTable);

                //copy some info from Lookup table and apply to new detail node table.
                RawTable ndRawTableLookup = parScRawTable[parRelation.atTabName1];
                if (!parRelation.CreateDetail(ndRawTableLookup, ndTable))
                {
                    ndTable = null;
                }
            }
            catch (Exception ex)
            {
                ndTable = null;
                GearModelCore.ShowException(ex, Name, "CreateDetail");
            }
            return ndTable;
        }
        /// <summary> Retreive table node using detail template or table name.</summary>
        /// <param name="parRelation">Relation using detail.</param>
        /// <param name="parScRawTable">IEdgeSql to load definition.</param>
        /// <returns>Table found.</returns>
        public NodeTable GetTemplate(NodeRelation parRelation, SectorRawTable parScRawTable)
        {
            NodeTable ndTable;
            // Looks in this order: the named detail template, then a table with the same name as
            // TabName2, then a new table built from the raw definition.
            if (parRelation.atDetailTemplate.Length > 0)//try template name
            {
                // Throws when the named template is not in the sector, because the indexer then
                // returns null.
                ndTable = this[parRelation.atDetailTemplate].Duplicate();
            }
            else // new detail table
            {
                //try template.
                ndTable = this[parRelation.atTabName2];
                if (ndTable != null)
                {
                    ndTable = ndTable.Duplicate();
                }
                else//detail table
                {
                    ndTable = new NodeTable(parScRawTable[parRelation.atTabName2]);
                }
            }

            return ndTable;
        }

        ///<summary> Rename node:Tablecontext and clone using new key name.</summary>
        /// <param name="parName">Current Sector key name</param>
        /// <param name="parNewName">New Sector key name</param>
        /// <returns> null When some error was happen. <br />
        /// node:table When is ok
        /// </returns>
        public NodeTable RenameTable(string parName, string parNewName)
        {
            NodeTable ndTable;
            try
            {
                ndTable = this[parName];
                if (ndTable == null)
                {
                    // Returns null when parName is not found.
                    return ndTable;
                }
                // The key is changed first, so a failed rename, for example to a name already
                // used, leaves atName as it was.
                if (!scTable.RenameKey(parName, parNewName))
                {
                    return null;
                }
                ndTable.atName = parNewName;
            }
            catch (Exception ex)
            {
                ndTable = null;
                GearModelCore.ShowException(ex, Name, "RenameTable");
            }
            return ndTable;
        }

        /// <summary> Array of node:Table with LoadType == sollalix_LoadType.Auto</summary>
        /// <returns>(null) when some error was happen</returns>
        public NodeTable[] ArrayAutoLoad()
        {
            int i = -1;
            NodeTable[] ndArray;
            try
            {
                string[] atKey = scTable.ArrayKey(NodeTable.c_loadtype, sollalix_LoadType.Auto);
                // The array is sized from the matching keys, so every slot gets filled.
                ndArray = new NodeTable[atKey.Length];
                foreach (string atTable in atKey)
                {
                    ndArray[++i] = this[atTable.ToString()];
                }
            }
            catch (Exception ex)
            {
                ndArray = null;
                GearModelCore.ShowException(ex, Name, "ArrayAutoLoad");
            }
            return ndArray;
        }
        /// <summary>Array of Model node:Table</summary>
        /// <returns>(null) when some error was happen</returns>
        public NodeTable[] ArrayNode()
        {
            return scTable.ArrayOf<NodeTable>();
        }
        /// <summary>Array with node:Table selected by its parKey. </summary>
        /// <param name="parKey"> String array of keys.</param>
        /// <returns> (null) when some error was happen. <br />
        /// (*) array of node:Table</returns>
        public NodeTable[] ArrayNode(string[] parKey)
        {
            return scTable.ArrayOf<NodeTable>(parKey);
        }
        /// <summary>Include node:Table on the list and use atName ("TabName") as Key.</summary>
        /// <param name="parTable">RawTable to include.</param>
        /// <returns>Node added.</returns>
        public NodeTable Add(NodeTable parTable)
        {
            // TabName is used as the key; a name already in use gets a suffix in the sector list.
            Add(parTable.atName, parTable);
            return parTable;
        }
        /// <summary>Include a new row node using  parTable as Key.<br />
        /// Key = (NodeTable) parKey</summary>
        /// <param name="parKey">Key.</param>
        /// <param name="parKeyValue">Preferably node:Table.</param>
        /// <returns> null When some error was happen.<br />
        /// node:Table when is ok.</returns>
        public NodeTable Add(string parKey, IKeyValue parKeyValue)
        {
            NodeTable ndTable;
            try
            {
                //get or convert parKeyValue into NodeTable.
                if (parKeyValue is NodeTable nodeTable)
                {
                    ndTable = nodeTable;
                }
                else
                {
                    // Data that is not a NodeTable is copied into a new node; a NodeTable passed
                    // in is added as is, not copied.
                    ndTable = NodeCreate<NodeTable>(parKey);
                    ndTable.Update(parKeyValue);
                }

                // The XML node is added before the key is resolved, so the node itself keeps its
                // original TabName.
                NodeAdd(ndTable);

                //rename parKey when current parKey exists.
                if (scTable.ExistKey(parKey))
                {
                    // A duplicate key gets a numbered suffix. For example, Orders may become
                    // Orders_1, depending on what SequentialKey chooses.
                    parKey = scTable.SequentialKey(string.Format("{0}_{1}", parKey, "{0}"));
                }

                scTable.Add(parKey, ndTable);
            }
            catch (Exception ex)
            {
                ndTable = null;
                GearModelCore.ShowException(ex, Name, "Add", parKey);
            }
            return ndTable;
        }

        /// <summary>Create a new node Table.</summary>
        /// <returns>new node:Table</returns>
        public NodeTable NodeCreate()
        {
            return NodeCreate<NodeTable>(c_node);
        }
        /// <summary>Delete all nodes.</summary>
        public void DeleteAll()
        {
            scTable.DeleteAll();
            // The key list and the XML children are both cleared so they stay in step.
            base.DeleteAll();
        }

        // Creator
        //=========================================
        /// <remarks>Only used in Model <br />
        /// The Raw class will be passes to a new Sector Table child node. fcRootSct = Table (sector Table).</remarks>
        protected void Init<T>()
            where T : RawXml
        {
            // Tables are keyed by their TabName attribute.
            scTable = this.SectorOf<T>(c_node, c_nodekey);
        }

        /// <summary>Create a new instance using parRawXml.</summary>
        /// <param name="parRawXml">Summary of Xml</param>
        /// <example> <pre>
        /// &lt; SectorTable &gt;
        ///       &lt; NodeTable TabName="" &gt;  ? List of tables ? &lt; /NodeTable &gt;
        /// &lt; /SectorTable &gt;
        ///	    </pre>
        /// </example>
        public SectorTable(RawXml parRawXml) : this(parRawXml, true)
        { }

        /// <summary>Create a new instance using parRawXml.</summary>
        /// <param name="parRawXml">Source of map model sector.</param>
        /// <param name="parInit">Initialize second level and lists.<br />
        /// (false) Won't initialize list and second level.</param>
        public SectorTable(RawXml parRawXml, bool parInit) : base(parRawXml)
        {
            if (parInit)
            {
                Init<NodeTable>();
            }
        }
        //=========================================
        /// <summary>CleanUp objects document and class values</summary>
        public override void Close()
        {
            scTable?.Close();
            scTable = null;
            base.Close();
        }
    }
}
