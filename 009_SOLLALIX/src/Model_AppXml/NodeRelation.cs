/*
 * Describes one master-detail link between two tables as xml attributes: TabName1 with key PKey on
 * the master side, and TabName2 with key FKey on the detail side, plus an id, a detail title and a
 * template. CreateDetail turns a NodeTable into the detail table of this link. It names the table,
 * records the master and detail names as key values and points the table back at this relation. It
 * also makes sure each foreign-key field exists as a hidden field filled by the "=ForeignKey()"
 * default. Key attributes can hold several names separated by ';', which KeySplit separates.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Core;
using System;

namespace SOLLALIX.Model_AppXml
{
    /// <summary>
    /// Class NodeRelation holds xml attributes of one node Relation.
    /// </summary>
    public class NodeRelation : RawXml
    {
        #region Constant
        private const string Name = "NodeRelation";
        private const string c_id = "RelationId";
        /// <summary>
        /// Internal so SectorRelation.CascadeRelations can select the relations whose master table
        /// matches a given name.
        /// </summary>
        internal const string c_tabname1 = "TabName1";
        private const string c_pkey = "PKey";
        private const string c_tabname2 = "TabName2";
        private const string c_fkey = "FKey";
        private const string c_detailtitle = "DetailTitle";
        private const string c_detailtemplate = "DetailTemplate";
        private const string c_autorelmax = "AutoRelMax";
        private const string c_displayfield = "DisplayField";

        /// <summary>
        /// Element name of a relation node; SectorRelation uses it to index, add and create its
        /// children.
        /// </summary>
        protected internal const string c_node = "NodeRelation";
        #endregion Constant

        #region Attributes
        /// <summary>
        /// Gets or sets value for "RelationId".
        /// </summary>
        public int atId
        {
            get => ValueInt(c_id);
            set => SetValue(c_id, value);
        }
        /// <summary>
        /// Gets or sets value for "TabName1".
        /// </summary>
        public string atTabName1
        {
            get => ValueStr(c_tabname1);
            set => SetValue(c_tabname1, value);
        }
        /// <summary>
        /// Gets or sets value for "PKey", combo1.Text.
        /// </summary>
        public string atPKey
        {
            get => ValueStr(c_pkey);
            set => SetValue(c_pkey, value);
        }
        /// <summary>
        /// Gets or sets value for "TabName2", combo3.Text.
        /// </summary>
        public string atTabName2
        {
            get => ValueStr(c_tabname2);
            set => SetValue(c_tabname2, value);
        }
        /// <summary>
        /// Gets or sets value for "FKey", combo2.Text.
        /// </summary>
        public string atFKey
        {
            get => ValueStr(c_fkey);
            set => SetValue(c_fkey, value);
        }
        /// <summary>
        /// Gets or sets value for "DetailTitle".
        /// </summary>
        public string atDetailTitle
        {
            get => ValueStr(c_detailtitle);
            set => SetValue(c_detailtitle, value);
        }
        /// <summary>
        /// Gets or sets value for "DetailTemplate".
        /// </summary>
        public string atDetailTemplate
        {
            get => ValueStr(c_detailtemplate);
            set => SetValue(c_detailtemplate, value);
        }
        /// <summary>
        /// Gets or sets value for "DisplayField".
        /// </summary>
        public string atDisplayField
        {
            get => ValueStr(c_displayfield);
            set => SetValue(c_displayfield, value);
        }
        public int atAutoRelMax
        {
            get => ValueInt(c_autorelmax);
            set => SetValue(c_autorelmax, value);
        }
        #endregion Attributes

        #region Methods
        public bool CreateDetail(RawTable parPrimaryTable, NodeTable parTable)
        {
            // The default detail name joins both table names, each passed through GearAux.Truncate
            // with 12, and the relation id with underscores; tables Client and Invoice with id 4
            // give Client_Invoice_4, provided Truncate leaves names that short unchanged.
            return CreateDetail(parPrimaryTable, parTable, $"{GearAux.Truncate(atTabName1, 12)}_{GearAux.Truncate(atTabName2, 12)}_{atId}");
        }
        public bool CreateDetail(RawTable parPrimaryTable, NodeTable parTable, string parDetailName)
        {
            bool lbReturn = false;
            int lnIdx = -1;
            try
            {
                parTable.atName = parDetailName;

                //Table detail title
                if (atDetailTitle.Length == 0)
                {
                    this.atDetailTitle = parTable.atName;
                }

                //Relation
                parTable.KeyValueAdd("MasterTable", this.atTabName1);
                parTable.KeyValueAdd("DetailTable", this.atTabName2);
                parTable.KeyValueAdd("TabCaption", this.atTabName2);
                parTable.KeyValueAdd("FormTitle", this.atDetailTitle);
                parTable.KeyValueAdd("TableType", "Detail");
                // Back-link from the detail table to this relation.
                parTable.ndRelation = this;

                //Fields
                string[] larFKey = ArrayFKey();
                string[] larPKey = ArrayPKey();
                foreach (string lsFName in larFKey)
                {
                    lnIdx++;
                    NodeField loNFld = parTable.scField[lsFName];
                    if (loNFld == null)
                    {
                        // A missing foreign-key field takes its data type from the first
                        // primary-key column of the master table, whichever FKey entry is being
                        // added.
                        var loCol = parPrimaryTable.scPrimaryKey[0];
                        // The created field is added to parTable.scField, so the settings below
                        // reach the table.
                        loNFld = parTable.scField.Add(new NodeField(lsFName) { atLabel = lsFName, atDataType = loCol.atDataType });
                    }
                    // Every foreign-key field, new or already present, gets the ForeignKey default
                    // and is hidden both as input and as display, so it is neither shown nor typed
                    // in.
                    loNFld.atDefault = "=ForeignKey()";
                    loNFld.atInputType = Model_Const.sollalix_Input.Hidden;
                    loNFld.atVisible = Model_Const.sollalix_Visible.Hidden;
                }
                lbReturn = true;
            }
            catch (Exception er)
            {
                parTable = null;
                // On failure the error is reported and false is returned; settings made before the
                // exception stay on the table.
                GearModelCore.ShowException(er, Name, nameof(CreateDetail));
            }

            return lbReturn;
        }
        public string[] ArrayPKey() => KeySplit(atPKey);
        public string[] ArrayFKey() => KeySplit(atFKey);

        private string[] KeySplit(string parKey)
        {
            // Each ';' part is trimmed: "Id ; Code" gives ["Id", "Code"], and an empty key gives
            // one empty entry.
            string[] larKey = parKey.Split(';');
            for (int lnIdx = 0; lnIdx < larKey.Length; lnIdx++) { larKey[lnIdx] = larKey[lnIdx].Trim(); }
            return larKey;
        }
        /// <summary>
        /// Clone an Relation and its properties
        /// </summary>
        /// <returns><see cref="NodeRelation"/></returns>
        public NodeRelation Duplicate() => Duplicate<NodeRelation>();
        /// <summary>
        /// A self-relation when both table names match, ignoring case with the invariant culture,
        /// for example Employee and employee.
        /// </summary>
        public bool IsAutoRelation() => atTabName1.Equals(atTabName2, StringComparison.InvariantCultureIgnoreCase);
        #endregion Methods

        #region Constructor
        public static NodeRelation NodeCreate(RawXml parRoot) => parRoot.NodeCreate<NodeRelation>(Name);
        public NodeRelation(RawXml parRawXml) : base(parRawXml) { }
        #endregion Constructors
    }
}
