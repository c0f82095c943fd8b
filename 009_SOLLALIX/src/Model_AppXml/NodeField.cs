using SOLLALIX.Model_Collection;
using System;

namespace SOLLALIX.Model_AppXml
{
    /// <summary>
    /// Class NodeField holds xml attributes of one node Field.
    /// </summary>
    public class NodeField : RawXml
    {
        #region Constant
        /// <summary>
        /// Name passed to ShowException so reported errors identify this class; it is also the XML
        /// node name given to the base constructor.
        /// </summary>
        private const string Name = "NodeField";
        /// <summary>
        /// Cached table name taken from the second ';' part of atComboList; it is filled on first
        /// read of ndComboTable and cleared whenever atComboList is set.
        /// </summary>
        private string atComboTable;

        //Old Format
        internal const string c_maxwidth = "MaxWidth";
        internal const string c_minwidth = "MinWidth";

        //new format
        public const string c_incseed = "IncrementSeed";
        public const string c_incstep = "IncrementStep";
        public const string c_order = "FieldOrder";
        public const string c_name = "FieldName";
        public const string c_datatype = "DataType";
        public const string c_inputtype = "InputType";
        public const string c_combotype = "ComboType";
        public const string c_combolist = "ComboList";
        internal const string c_label = "FieldLabel";
        internal const string c_default = "FieldDefault";
        private const string c_visible = "FieldVisible";
        private const string c_format = "FieldFormat";
        private const string c_valid = "FieldValid";
        private const string c_maxlen = "MaxLength";
        internal const string c_expression = "Expression";
        private const string c_exprange = "RangeExp";

        /// <summary>
        /// NodeSector name constant
        /// </summary>
        internal const string c_node = "NodeField";
        #endregion Constant

        #region Attributes
        /// <summary>
        /// Auto increment Seed
        /// </summary>
        public int atIncSeed
        {
            get => ValueInt(c_incseed);
            set => SetValue(c_incseed, value);
        }
        /// <summary>
        /// Auto increment Step
        /// </summary>
        public int atIncStep
        {
            get => ValueInt(c_incstep);
            set => SetValue(c_incstep, value);
        }
        /// <summary>
        /// Gets value if field has auto increment
        /// </summary>
        public bool atIsAutoInc
        {
            // Auto increment holds only when seed and step are both nonzero and share a sign, e.g.
            // seed 1 and step 1 give 1 > 0, and seed 0 gives false whatever the step is.
            get => (atIncSeed * atIncStep) > 0;
        }
        /// <summary>
        /// Gets or sets value for "FieldName".
        /// </summary>
        public string atName
        {
            get => ValueStr(c_name);
            set => SetValue(c_name, value);
        }
        /// <summary>
        /// Gets or sets value for "FieldLabel".
        /// </summary>
        public string atLabel
        {
            get => ValueStr(c_label);
            set => SetValue(c_label, value);
        }
        /// <summary>
        /// Gets or sets value for "DataType".
        /// </summary>
        public Model_Const.sollalix_DataType atDataType
        {
            get => ValueEnum<Model_Const.sollalix_DataType>(c_datatype);
            set => SetValue(c_datatype, value);
        }
        /// <summary>
        /// Gets or sets value for "InputType".
        /// </summary>
        public Model_Const.sollalix_Input atInputType
        {
            get => ValueEnum<Model_Const.sollalix_Input>(c_inputtype);
            set => SetValue(c_inputtype, value);
        }
        /// <summary>
        /// Gets or sets value for "FieldVisible".
        /// </summary>
        public Model_Const.sollalix_Visible atVisible
        {
            get => ValueEnum<Model_Const.sollalix_Visible>(c_visible);
            set => SetValue(c_visible, value);
        }
        /// <summary>
        /// Gets or sets value for "Default".
        /// </summary>
        public string atDefault
        {
            get => ValueStr(c_default);
            set => SetValue(c_default, value);
        }
        /// <summary>
        /// Gets or sets value for "atFormat".
        /// </summary>
        public string atFormat
        {
            get => ValueStr(c_format);
            set => SetValue(c_format, value);
        }
        /// <summary>
        /// Gets or sets value for "Expression".
        /// </summary>
        public string atExpression
        {
            get => ValueStr(c_expression);
            set => SetValue(c_expression, value);
        }
        /// <summary>
        /// Gets or sets value for "RangeExp".
        /// </summary>
        public string atExpRange
        {
            get => ValueStr(c_exprange);
            set => SetValue(c_exprange, value);
        }
        /// <summary>
        /// Gets or sets value for "ComboType".
        /// </summary>
        public Model_Const.sollalix_ComboType atComboType
        {
            get => ValueEnum<Model_Const.sollalix_ComboType>(c_combotype);
            set => SetValue(c_combotype, value);
        }
        /// <summary>
        /// Gets or sets value for "ComboList".
        /// </summary>
        public string atComboList
        {
            get => ValueStr(c_combolist);
            set { SetValue(c_combolist, value); atComboTable = null; }
        }
        /// <summary>
        /// Gets or sets value for "FieldValid".
        /// </summary>
        public Model_Const.sollalix_Valid atValid
        {
            get => ValueEnum<Model_Const.sollalix_Valid>(c_valid);
            set => SetValue(c_valid, value);
        }
        /// <summary>
        /// Gets or sets value for "FieldOrder".
        /// </summary>
        public int atOrder
        {
            get => ValueInt(c_order);
            // The setter is internal, so only code in this assembly can reorder fields.
            internal set => SetValue(c_order, value);
        }
        /// <summary>
        /// Gets or sets value for "MaxWidth".
        /// </summary>
        public double atMaxWidth
        {
            get => ValueDbl(c_maxwidth);
            set => SetValue(c_maxwidth, value);
        }
        /// <summary>
        /// Gets or sets value for "MinWidth".
        /// </summary>
        public string atMinWidth
        {
            get => ValueStr(c_minwidth);
            set => SetValue(c_minwidth, value);
        }
        /// <summary>
        /// Gets or sets value for "MaxLength".
        /// </summary>
        public int atMaxLength
        {
            get => ValueInt(c_maxlen);
            internal set => SetValue(c_maxlen, value);
        }
        /// <summary>
        /// Gets parental node of NodeField ND
        /// </summary>
        public SectorField ndRoot
        {
            get => base.ndRoot as SectorField;
        }
        #endregion Attributes

        #region Properties
        /// <summary>
        /// Gets Select Item Node collection
        /// </summary>
        public Model_Collection.SectorNode scSelectItem { get; private set; }
        /// <summary>
        /// Gets RawTable from Field combo
        /// </summary>
        public Axis_Data.RawTable ndComboTable
        {
            // Resolves the combo's source table by name in the same table collection that owns the
            // parent sector.
            get
            {
                try
                {
                    //not initiated
                    if (atComboTable == null)
                    {
                        // For a list such as "Id, Desc; Clients; Active=1; Desc", element [1]
                        // trimmed is "Clients". A list with no ';' throws here, and the catch
                        // below then returns null.
                        atComboTable = atComboList.Split(';')[1].Trim();
                    }
                    // If the parent sector or its raw table is missing, this lookup throws and the
                    // getter returns null.
                    return ndRoot.ndRawTable.scRoot[atComboTable];
                }
                catch (Exception er)
                {
                    Model_Core.GearModelCore.ShowException(er, Name, nameof(ndComboTable));
                    return null;
                }
            }
        }
        #endregion Property

        #region Method
        /// <summary>
        /// Convert value table to display text
        /// </summary>
        /// <param name="parValue">key value</param>
        /// <returns></returns>
        public object ComboDisplay(object parValue)
        {
            object lsReturn = null;

            try
            {
                // The list is rebuilt only when it is stale. If the rebuild fails, null is
                // returned and the value is never looked up.
                if (!IsComboFresh() && !FillComboKeyValue()) { return lsReturn; }
                // An empty or missing key returns null before any lookup.
                if (Model_Core.GearAux.Length(parValue) == 0) { return lsReturn; }

                if (scSelectItem.atCount > 0)
                {
                    // The key is compared in its string form, so numeric keys must match the text
                    // stored in the list.
                    lsReturn = scSelectItem.ValueStr(parValue.ToString());
                }
            }
            catch (Exception er)
            {
                Model_Core.GearModelCore.ShowException(er, Name, nameof(ComboDisplay));
            }

            return lsReturn;
        }

        /// <summary>
        /// Numbers and dates align right and everything else aligns left. Float falls to "Left"
        /// here, whereas NodeStyle.AlignByType treats Float as a number.
        /// </summary>
        public string TypeAlignment(Model_Const.sollalix_DataType parDataType)
        {
            try
            {
                switch (parDataType)
                {
                    case Model_Const.sollalix_DataType.Integer:
                    case Model_Const.sollalix_DataType.Double:
                    case Model_Const.sollalix_DataType.DateTime:
                        return "Right";
                    default:
                        return "Left";
                }
            }
            catch (Exception er)
            {
                Model_Core.GearModelCore.ShowException(er, Name, nameof(TypeAlignment));
                return "Left";
            }
        }
        /// <summary>
        /// Indicates wht the field has the maximum width attribute
        /// </summary>
        /// <returns></returns>
        public bool IsMaxWidth() => ValueLength(c_maxwidth) > 0;
        /// <summary>
        /// Parse Fixed list
        /// </summary>
        /// <returns></returns>
        public SectorNode ParseFixedCombo() => Model_Core.GearAux.ParseList(atComboList);
        /// <summary>
        /// Rebuilds scSelectItem from the fixed list or from the source table. Any other combo type
        /// leaves the previous list in place, and the result is true if that list is not null.
        /// </summary>
        public bool FillComboKeyValue()
        {
            bool lbReturn = false;

            try
            {
                switch (atComboType)
                {
                    case Model_Const.sollalix_ComboType.ComboFixed:
                        scSelectItem = ParseFixedCombo();
                        break;

                    case Model_Const.sollalix_ComboType.ComboTable:
                        scSelectItem = ParseTableCombo();
                        break;
                }

                lbReturn = scSelectItem != null;
            }
            catch (Exception er)
            {
                Model_Core.GearModelCore.ShowException(er, Name, nameof(FillComboKeyValue));
            }

            return lbReturn;
        }
        /// <summary>
        /// A fixed list stays valid once parsed. A table list counts as current only while its item
        /// count equals the table's row count, so adding or removing rows forces a rebuild.
        /// </summary>
        public bool IsComboFresh()
        {
            bool lbReturn = false;

            if (scSelectItem != null)
                switch (atComboType)
                {
                    case Model_Const.sollalix_ComboType.ComboFixed:
                        lbReturn = true;
                        break;

                    case Model_Const.sollalix_ComboType.ComboTable:
                        // ndComboTable can be null if the table lookup fails, and this line then
                        // throws, because no catch is present in this method.
                        lbReturn = scSelectItem.atCount == ndComboTable.scRow.ndCount;
                        break;
                }

            return lbReturn;
        }
        /// <summary>
        /// Stores the list as "key, display; table; where; orderBy", the same layout that
        /// ParseTableCombo and ndComboTable read.
        /// </summary>
        public bool SetComboTable(string parTableName, string parKeyField, string parDisplayField,
                        string parWhereField, string parOrderByField)
        {
            bool lbReturn = false;

            try
            {
                atInputType = Model_Const.sollalix_Input.ComboBox;
                atComboType = Model_Const.sollalix_ComboType.ComboTable;
                // An empty key keeps the key from the current list (the text before its first
                // ','). A null key throws and is reported, and the method returns false.
                if (parKeyField.Length == 0) { parKeyField = atComboList.Split(',')[0].Trim(); }
                atComboList = $"{parKeyField}, {parDisplayField}; {parTableName}; {parWhereField}; {parOrderByField}";

                lbReturn = true;
            }
            catch (Exception er)
            {
                Model_Core.GearModelCore.ShowException(er, Name, nameof(SetComboTable));
            }

            return lbReturn;
        }
        /// <summary>
        /// The input type is not changed here, unlike in the five-argument overload.
        /// </summary>
        public bool SetComboTable(string parComboList)
        {
            atComboList = parComboList;
            atComboType = Model_Const.sollalix_ComboType.ComboTable;

            return true;
        }
        /// <summary>
        /// Reads "key, display; table; where; orderBy". The where and orderBy parts are optional
        /// and default to empty.
        /// </summary>
        private SectorNode ParseTableCombo()
        {
            string lsOrderByField = "";
            string lsWhereField = "";

            try
            {
                string[] larFields = atComboList.Split(';');
                string[] larFieldsKeyValue = larFields[0].Split(',');
                // An empty source table is loaded on demand before options are built.
                if (ndComboTable.scRow.ndCount == 0) { ndComboTable.ReloadData("", ""); }
                if (larFields.Length > 2) { lsWhereField = larFields[2].Trim(); }
                if (larFields.Length > 3) { lsOrderByField = larFields[3].Trim(); }

                var loSector = ndComboTable.scRow.ComboOption(larFieldsKeyValue, lsWhereField, lsOrderByField);
                // Increments the parent table's state counter after options are built from another
                // table.
                ndRoot.ndRawTable.IncStateData();

                return loSector;
            }
            catch (Exception er)
            {
                Model_Core.GearModelCore.ShowException(er, Name, nameof(ParseTableCombo));
                return null;
            }
        }
        public bool IsCalculated() => Model_Core.GearAux.Length(atExpression) > 0;
        public bool IsDateTime() => atDataType == Model_Const.sollalix_DataType.DateTime;
        /// <summary>
        /// Uses a non-short-circuit '|'; both checks are cheap and have no side effects.
        /// </summary>
        public bool IsDateNumber() => IsDateTime() | IsNumeric();
        public bool IsNumeric() => atDataType == Model_Const.sollalix_DataType.Integer
                    || atDataType == Model_Const.sollalix_DataType.Double
                    || atDataType == Model_Const.sollalix_DataType.Float;
        /// <summary>
        /// Hidden input always hides the field. Otherwise the field shows when it is Visible or
        /// when its setting matches the requested mode.
        /// </summary>
        public bool IsFieldVisible(Model_Const.sollalix_Visible parFieldVisible) =>
                        atInputType != Model_Const.sollalix_Input.Hidden
                        && (atVisible == Model_Const.sollalix_Visible.Visible || atVisible == parFieldVisible);

        /// <summary>
        /// Parse Datatype to corresponding <see cref="Model_Const.sollalix_DataType"/> to NET type
        /// </summary>
        /// <returns>associated Type value</returns>
        internal Type FieldType() => Model_Core.GearBase.ParseRawType(atDataType);
        #endregion Method

        #region Constructor
        /// <summary>
        /// Clone an Field and its properties
        /// </summary>
        /// <returns></returns>
        public NodeField Duplicate()
        {
            return new NodeField(this);
        }

        /// <summary>
        /// Create a NodeField object from an source key value object
        /// </summary>
        /// <param name="parListXmlAttrib">source values with same property names</param>
        public NodeField(Model_Collection.XmlKeyValue parListXmlAttrib) : this("")
        {
            Update(parListXmlAttrib);
        }

        /// <summary>
        /// Create a NodeField object with a default property values
        /// </summary>
        /// <param name="parFieldName">field name</param>
        public NodeField(string parFieldName) : base(Name, Model_Const.sollalix_NodeType.XmlNodeName)
        {
            this.atName = parFieldName;
            Init();
        }
        /// <summary>
        /// Create new object with same properties and current parentId
        /// </summary>
        /// <param name="parRawXml">source raw object</param>
        public NodeField(RawXml parRawXml) : base(parRawXml)
        {
            Init();
        }

        /// <summary>
        /// Runs after the base constructor. Every SetDefault call only fills attributes that are
        /// absent, so values copied or loaded earlier are kept.
        /// </summary>
        private void Init()
        {
            //parent defined?
            var loParent = ndRoot;
            // Max width is inherited from the parent sector only when that sector defines one; a
            // detached field has no parent and skips this step.
            if (loParent != null) { if(loParent.IsMaxWidth()) { SetDefault(c_maxwidth, loParent.atInputMaxWidth); } }

            SetDefault(c_minwidth, "200");
            SetDefault(c_datatype, Model_Const.sollalix_DataType.String);
            SetDefault(c_inputtype, Model_Const.sollalix_Input.TextBox);
            SetDefault(c_visible, Model_Const.sollalix_Visible.Visible);
            // An order of -1 marks a field that has not been placed yet.
            SetDefault(c_order, -1);
        }
        #endregion Constructor
    }
}
