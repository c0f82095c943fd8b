using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using System;

namespace SOLLALIX.Model_AppXml
{
    /// <summary>
    /// Class SectorRelation holds xml attributes of one node Relation.
    /// </summary>
    public class SectorRelation : RawXml
    {
        #region Constant
        private const string Name = "SectorRelation";
        private const string c_node = NodeRelation.c_node;
        private const string c_name = "RelationId";
        public const string c_sector = "SectorRelation";
        #endregion Constant

        #region Membres
        private SectorNode scRelation;
        #endregion Members

        #region Properties
        public NodeRelation this[int index] => scRelation.ValueAs<NodeRelation>(index);
        /// <summary>
        /// Gets indexed Item Node value
        /// </summary>
        public NodeRelation this[string key] => scRelation.ValueAs<NodeRelation>(key);
        #endregion Properties

        #region Methods
        /// <summary>
        /// If the number of relation nodes has changed since indexing, for example after Add, the
        /// collection is rebuilt keyed by RelationId before the array is returned.
        /// </summary>
        public NodeRelation[] ArrayNode()
        {
            //rollback
            if (scRelation.ndCount != ndCount) { scRelation = this.SectorOf<NodeRelation>(c_node, c_name); }

            return scRelation.ArrayOf<NodeRelation>();
        }
        public NodeRelation[] ArrayNode(string[] parKey) => scRelation.ArrayOf<NodeRelation>(parKey);
        public NodeRelation Add(IKeyValue parKeyValue) => this.NodeAdd<NodeRelation>(c_node, parKeyValue);

        /// <summary>
        /// Relations whose master table (TabName1) matches the given name.
        /// </summary>
        public NodeRelation[] CascadeRelations(string parTableName)
        {
            string[] larKey = scRelation.ArrayKey(NodeRelation.c_tabname1, parTableName);
            return ArrayNode(larKey);
        }
        /// <summary>
        /// Adds one relation per row of the table and then rebuilds the collection keyed by RelationId, so
        /// nodes added here appear in it.
        /// </summary>
        public bool LoadRelation(Axis_Data.RawTable parTable)
        {
            bool lbReturn = false;
            try
            {
                foreach (Axis_Data.RawRow loRow in parTable.scRow.ArrayNode())
                {
                    Add(loRow);
                }

                scRelation = this.SectorOf<NodeRelation>(c_node, c_name);
                lbReturn = true;
            }
            catch (Exception er)
            {
                GearModelCore.ShowException(er, Name, nameof(LoadRelation));
            }
            return lbReturn;
        }
        /// <summary>
        /// Create instance of Node
        /// </summary>
        /// <returns></returns>
        public NodeRelation NodeCreate() => this.NodeCreate<NodeRelation>(c_node);
        /// <summary>
        /// Create instance of Node
        /// </summary>
        /// <returns></returns>
        public static NodeRelation NodeCreate(RawXml parRoot) => parRoot.NodeCreate<NodeRelation>(c_node);
        #endregion Methods

        #region Contructor
        public SectorRelation(RawXml parRawXml) : base(parRawXml)
        {
            // Relations are indexed by RelationId at construction; later rebuilds use the same key.
            scRelation = this.SectorOf<NodeRelation>(c_node, c_name);
        }
        public override void Close()
        {
            scRelation?.Close();
            scRelation = null;
            base.Close();
        }
        #endregion
    }
}
