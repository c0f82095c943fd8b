using System;
using SOLLALIX.Model_Collection;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Xml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Model_AppXml
{
    // Property Definition
    // =========================================
    /// <summary>
    /// Set of node:FieldField which is based on Node:Table child element
    /// </summary>
    public class SectorField : RawXml
    {
        /// <summary>
        /// Name passed to GearModelCore.ShowException so error reports name this class; the
        /// no-argument constructor also uses it as the node name.
        /// </summary>
        const string Name = "SectorField";
        /// <summary>
        /// Keyed list of NodeField children, keyed by FieldName; the indexers, ArrayKey and Add all
        /// read and write through it.
        /// </summary>
        protected SectorNode scField;
        #region Atributes
        const string c_inputmw = "InputMaxWidth";
        const string c_nodeid = "FieldName";	//node key identifier
        const string c_node = "NodeField";	//fieldname 
        internal const string c_sectorid = "id";
        internal const string c_sector = "SectorField";
        public NodeField this[int index]
        {
            get { return scField.ValueAs<NodeField>(index); }
            set { scField[index] = value; }
        }
        public NodeField this[string key]
        {
            get { return scField.ValueAs<NodeField>(key); }
            set { scField[key] = value; }
        }
        /// <summary> Sector identifier</summary>
        public string atId
        {
            get { return ValueStr(c_sectorid); }
            set { SetValue(c_sectorid, value); }
        }
        /// <summary>ContextField attribute: Input Max Width. {10, 20, 30, 40} <br />
        /// List of max width for each corresponding key in FieldList.</summary>
        public string atInputMaxWidth
        {
            get { return ValueStr(c_inputmw); }
            set { SetValue(c_inputmw, value); }
        }
        /// <summary>(*)Dynamic  <br />
        /// RawTable object associated with SectorField object</summary>
        public RawTable ndRawTable { get; set; }
        #endregion
        /// <summary> (-1) Locate field name using Field Label. For query, need use FieldLabel</summary>
        /// <returns> (-1) as nothing was found.<br />
        /// (n) index of field where occurs FieldLabel</returns>
        public int LabelIndex(string parLabel)
        {
            // Starts at -1 so the first label seen gets index 0; iFind stays -1 when no label
            // matches.
            int i = -1;
            int iFind = -1;
            try
            {
                foreach(string atLabel in ArrayLabel())
                {
                    i++;
                    if (parLabel.Equals(atLabel))
                    {
                        iFind = i;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed, so the caller gets -1, the same as for a
                // missing label.
                GearModelCore.ShowException(ex, Name, "LabelIndex");
            }
            return iFind;
        }
        internal bool IsMaxWidth()
        {
            return ValueLength(c_inputmw) > 0;
        }
        /// <summary>
        /// List of Field Name to create SQL where. Add a comma and space  (", ") to each item.
        /// </summary>
        public string FieldList()
        {
            // Example: keys City and State give "City, State"; an empty sector gives an empty
            // string.
            return string.Join(", ", ArrayKey());
        }
        /// <summary>Return array of label</summary>
        /// <returns>String with the right format to class Field.</returns>
        public string[] ArrayLabel()
        {
            return ArrayAttrib("FieldLabel");
        }
        /// <summary>Return array of attrib</summary>
        /// <returns>String with the right format to class Field.</returns>
        public string[] ArrayAttrib(string parAttrib)
        {
            return scField.ArrayColumnStr(parAttrib);
        }
        /// <summary> (*) Array of Calc field to create query result</summary>
        /// <returns> (null)when Error <br />
        /// (len=0)there isn't any Calc field<br />
        /// (len >0) Array of Calc field</returns>
        public string[] ArrayCalc()
        {
            // Passing false appears to keep the fields whose Expression is not empty, which marks
            // them as calculated fields.
            return scField.FilterLength("Expression", false);
        }
        /// <summary> (*)Array of FieldName using by type of Input </summary>
        /// <returns>(null) when some error was happen</returns> 
        public string[] ArrayKey(sollalix_Input parFieldInput)
        {
            return scField.ArrayKey("InputType", parFieldInput);
        }
        /// <summary> (*)Array of key FieldName of a sector.</summary>
        /// <returns>(null) when some error was happen.</returns> 
        public string[] ArrayKey()
        {
            return ArrayAttrib(c_nodeid);
        }
        /// <summary> (*)Array of key FieldName of a sector using parFieldVisible.</summary>
        /// <returns>(null) when some error was happen.</returns>
        public string[] ArrayKey(sollalix_Visible parFieldVisible)
        {
            string[] atKey;
            try
            {
                RawIndex ndKeyList = new RawIndex();

                // Goes through the fields in sector order, so the keys come back in that order.
                foreach (NodeField ndField in ArrayNode())
                {
                    if (ndField.IsFieldVisible(parFieldVisible))
                    {
                        ndKeyList.Add(ndField.atName);
                    }
                }
                atKey = ndKeyList.ArrayOf<string>();
            }
            catch (Exception ex)
            {
                atKey = null;
                GearModelCore.ShowException(ex, Name, "ArrayKey");
            }
            return atKey;
        }

        /// <summary> (*)Array of NodeField using FieldDefault not empty.</summary>
        /// <returns> (null) when some error was happen.</returns>
        public NodeField[] ArrayDefault()
        {
            // The FieldDefault filter returns keys, and those keys are then turned back into
            // NodeField objects.
            return scField.ArrayOf<NodeField>(scField.FilterLength("FieldDefault", false));
        }
        /// <summary> (*)Array of NodeField using parInput.</summary>
        /// <returns>(null) when some error was happen.</returns>
        /// <remarks>
        /// For ComboBox add ComboItem and ComboColor include<br />
        /// For (TextBox, TextReadOnly) add both too..
        /// </remarks>
        public NodeField[] ArrayInput(sollalix_Input parInput)
        {
            NodeField[] ndArray;
            try { 
                RawIndex ndKeyList = null;
                        // Combo inputs also return ComboColor fields, and text inputs also return
                        // read-only text fields, so both members of each pair give the same set.
                        switch(parInput){
                    case sollalix_Input.ComboBox:
                    case sollalix_Input.ComboColor:
                        ndKeyList = new RawIndex(ArrayKey(sollalix_Input.ComboBox));
                        ndKeyList.AddArray(ArrayKey(sollalix_Input.ComboColor));
                        break;
                    case sollalix_Input.TextBox:
                    case sollalix_Input.TextReadOnly:
                        ndKeyList = new RawIndex(ArrayKey(sollalix_Input.TextBox));
                        ndKeyList.AddArray(ArrayKey(sollalix_Input.TextReadOnly));
                        break;
                    default:
                        ndKeyList = new RawIndex(ArrayKey(parInput));
                        break;
                }
                // When ArrayKey fails it returns null, which can make this line throw; the catch
                // then returns null.
                ndArray = scField.ArrayOf<NodeField>(ndKeyList.ArrayOf<string>());
            }
            catch (Exception ex)
            {
                ndArray = null;
                GearModelCore.ShowException(ex, Name, "ArrayInput");
            }
            return ndArray;
        }
        /// <summary> (*)Array of Date or Number NodeField</summary>
        /// <returns>(null) when some error was happen.</returns>
        public string[] ArrayDateNumber()
        {
            string[] atArray;
            try
            {
                RawIndex ndKeyList = new RawIndex();

                foreach (NodeField ndField in ArrayNode())
                {
                    if (ndField.IsDateNumber())
                    {
                        ndKeyList.Add(ndField.atName);
                    }
                }
                atArray = ndKeyList.ArrayOf<string>();
            }
            catch (Exception ex)
            {
                atArray = null;
                GearModelCore.ShowException(ex, Name, "ArrayDateNumber");
            }
            return atArray;

        }
        /// <summary> (*)Array of Numeric NodeField</summary>
        /// <returns>(null) when some error was happen.</returns>
        public NodeField[] ArrayNumeric()
        {
            NodeField[] ndArray;
            try
            {
                RawIndex ndKeyList = new RawIndex();

                foreach (NodeField ndField in ArrayNode())
                {
                    if (ndField.IsNumeric())
                    {
                        // The node itself is stored here, not its name, because the result is an
                        // array of NodeField.
                        ndKeyList.Add(ndField);
                    }
                }
                ndArray = ndKeyList.ArrayOf<NodeField>();
            }
            catch (Exception ex)
            {
                ndArray = null;
                GearModelCore.ShowException(ex, Name, "ArrayNumeric");
            }
            return ndArray;
        }
        /// <summary> (*)Array of sector node:Field.</summary>
        /// <returns>(null) when some error was happen.</returns>
        public NodeField[] ArrayNode()
        {
            return scField.ArrayOf<NodeField>();
        }
        /// <summary> (*)Array with node:Field selected by its parKey. </summary>
        /// <param name="parKey"> String array of keys.</param>
        /// <returns> (null) when some error was happen. <br />
        /// (*) array of node:Field</returns>
        public NodeField[] ArrayNode(string[] parKey)
        {
            return scField.ArrayOf<NodeField>(parKey);
        }
        /// <summary> (*)Array with node:Field inner list between parIndexIni and parIndexEnd.</summary>
        /// <param name="parIndexIni">index of start.</param>
        /// <param name="parIndexEnd">index of end.</param>
        /// <returns> (null) when some error was happen. <br />
        /// (*) array of node:Field</returns>
        public NodeField[] ArrayNode(int parIndexIni, int parIndexEnd)
        {
            return scField.ArrayOf<NodeField>(parIndexIni, parIndexEnd);
        }
        /// <summary>Add node:FieldField in SectorField sector.</summary>
        /// <param name="parFieldName"> Field Name to added.</param>
        /// <param name="parFieldLabel">Description of field.</param>
        /// <param name="parType">.NET field type.</param>
        /// <returns> (null) when Error occur. <br />
        /// (*) node:Field added.
        /// </returns>
        public NodeField Add(string parFieldName, string parFieldLabel, Type parType)
        {
            // Turns the .NET type into an sollalix_DataType before calling the typed overload.
            return Add(parFieldName, parFieldLabel, GearBase.ParseHcType(parType));
        }
        /// <summary>Add node:FieldField in SectorField sector.</summary>
        /// <param name="parFieldName"> Field Name to added.</param>
        /// <param name="parFieldLabel">Description of field.</param>
        /// <param name="parType">sollalix field type.</param>
        /// <returns>
        /// (null) when Error occur.<br />
        /// (*) node:Field added.
        /// </returns>
        public NodeField Add(string parFieldName, string parFieldLabel, sollalix_DataType parType)
        {
            NodeField ndField;
            try
            {
                ndField = new NodeField(parFieldName)
                {
                    atLabel = parFieldLabel,
                    atDataType = parType
                };
                // If the add is refused, Add(NodeField) returns null, but this method still
                // returns the new node.
                Add(ndField);
            }
            catch (Exception ex)
            {
                ndField = null;
                GearModelCore.ShowException(ex, Name, "Add");
            }
            return ndField;
        }
        /// <summary>Add node:FieldField in Sectorn node:Field.</summary>
        /// <param name="parFieldName"> Field Name to added.</param>
        /// <param name="parFieldLabel">Description of field.</param>
        /// <returns>
        /// (null) when Error occur.<br />
        /// (*) node:Field added.
        /// </returns>
        public NodeField Add(string parFieldName, string parFieldLabel)
        {
            return Add(parFieldName, parFieldLabel, sollalix_DataType.String);
        }
        /// <summary>Add node:FieldField in Sectorn node:Field.</summary>
        /// <param name="parFieldName"> Field Name to added.</param>
        /// <returns>
        /// (null) when Error occur.<br />
        /// (*) node:Field added.
        /// </returns>
        public NodeField Add(string parFieldName)
        {
            // The label is set to the field name and the type defaults to String.
            return Add(parFieldName, parFieldName, sollalix_DataType.String);
        }
        /// <summary>Add NodeField in SectorField.</summary>
        /// <param name="parNodeField">NodeField to added.</param>
        /// <returns>
        /// (null) when Error occur.<br />
        /// (*) node:Field added.
        /// </returns>
        public NodeField Add(NodeField parNodeField)
        {
            try
            {
                // On a false result nothing is added and null is returned. DefaultSetByType
                // returns false only after it reports an exception.
                if (!DefaultSetByType(parNodeField)) //set format 
                {
                    return null;
                }

                // The order is the count before the add. Example: with 3 fields already, the new
                // field gets order 3.
                parNodeField.atOrder = scField.ndCount; //set default;	//order
                // The keyed list is updated first and the XML child is added after it; an error
                // between the two steps can leave them out of step.
                scField.Add(parNodeField.atName, parNodeField);
                NodeAdd(parNodeField);
            }
            catch (Exception ex)
            {
                // The caught exception is reported, and null is returned.
                GearModelCore.ShowException(ex, Name, "Add");
                return null;
            }
            return parNodeField;
        }
        /// <summary>(*) Verify exists parKey in the sector.</summary>
        /// <param name="parKey"> Key to found.</param>
        /// <returns> True, if found.</returns>
        public bool ExistKey(string parKey)
        {
            return scField.ExistKey(parKey);
        }
        ///<summary>Delete Node and parKey of the list</summary>
        /// <param name="parKey">Key to deleted.</param>
        /// <remarks>When some was error because occur exception</remarks>
        public void Delete(string parKey)
        {
            // The key is removed from the list only after the XML node is deleted, so a failed
            // delete keeps the two consistent.
            if (Delete(this[parKey]))
            {
                scField.Delete(parKey);
            }
        }
        /// <summary> (*)Rename a FieldName from sector use parIndex<br />
        /// Rebuild the list to sort  DataRowView.</summary>
        /// <param name="parIndex">(>=0) to locate the key.</param>
        /// <param name="parNewName">New Name of FieldName.</param>
        /// <returns>(null) when some error was happen. <br />
        /// (*) node:Field changed.
        /// </returns>
        public NodeField AlterName(int parIndex, string parNewName)
        {
            NodeField ndField;
            try
            {
                // Renaming changes only the node; the list key still holds the old name until the
                // rebuild below.
                this[parIndex].atName = parNewName;

                //reorganize the list
                SectorNode scNewList = new SectorNode();

                // The list is rebuilt so every key matches atName again, and the field order is
                // kept.
                foreach (NodeField ndField2 in scField.ArrayOf<NodeField>())
                {
                    scNewList.Add(ndField2.atName, ndField2);
                }
                scField = scNewList;
                // Returns null through the catch when the new name clashes or cannot be found.
                ndField = this[parNewName];
            }
            catch (Exception ex)
            {
                ndField = null;
                GearModelCore.ShowException(ex, Name, "AlterName");
            }
            return ndField;
        }
        /// <summary>Alter the position (order) for some Fields using  parKey array.<br />
        /// When Field is not in parKey then list was kept the same.</summary>
        /// <param name="parKey">List of new position for Field.</param>
        /// <returns>(false) when some error was happen.</returns>
        public bool AlterOrder(string[] parKey)
        {
            bool blOk = false;
            try
            {
                SectorNode scNewList = new SectorNode();
                foreach (string atField in parKey)
                {
                    // Keys are trimmed, so " City" works the same as "City". Fields missing from
                    // parKey are kept after the listed ones.
                    scNewList.Add(atField.Trim(), scField[atField.Trim()]);
                }
                foreach (NodeField ndKept in scField.ArrayOf<NodeField>())
                {
                    if (!scNewList.ExistKey(ndKept.atName))
                    {
                        scNewList.Add(ndKept.atName, ndKept);
                    }
                }
                scField = scNewList;

                //re-create DataField list
                DeleteAll();
                foreach (NodeField ndField in scField.ArrayOf<NodeField>())
                {
                    NodeAdd(ndField);
                }
                blOk = true;
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "AlterOrder");
            }
            return blOk;
        }
        //**********
        //Public or other internal function
        //**********


        /// <summary>Alter FieldName to convert to combo box using by Relation</summary>
        /// <param name="parRelation">Relation to use.</param>
        /// <returns> (false) when some error was happen.</returns>
        /// <example>
        /// From:	<br />
        /// <pre>
        /// &lt; TableSector &gt;
        ///         <code> ...
        ///         &lt; InputType &gt; 	TextBox  &lt; /InputType &gt;
        ///         ... &lt /TableSector &gt;</code>
        /// </pre>
        /// To:	<br />
        /// <pre>
        /// &lt; TableSector &gt;
        ///         <code> ...
        ///         &lt; InputType &gt; 	ComboBox  &lt; /InputType &gt;
        ///         ... &lt /TableSector &gt;</code>
        /// </pre>
        /// </example>
        public bool FKeyCombo(NodeRelation parRelation)
        {
            bool blOk = false;
            try
            {
                NodeField ndFKey = this[parRelation.atFKey];
                if (ndFKey == null)
                    throw new NodeException(EnumStringTable.throw_object_found, "Foreign", parRelation.atFKey);

                // The related table's primary key becomes the combo value and its display field is
                // shown; the argument between them is passed as an empty string.
                blOk = ndFKey.SetComboTable(parRelation.atTabName1, parRelation.atPKey, parRelation.atDisplayField, "", parRelation.atDisplayField);
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "FKeyCombo");
            }
            return blOk;
        }
        /// <summary>
        /// Mapping Type NET data (int, string, date, etc) to string sollalix type.<br />
        /// So, set the correct Format by Tpe.
        /// </summary>
        /// <param name="parNodeField">.NET type.</param>
        private bool DefaultSetByType(NodeField parNodeField)
        {
            //sollalix_type = dt_Current = int.
            //Binary, Bool, Currency, DateTime, Double, Float, Int, Long,
            //Short, String, Text, Variant
            bool blOk = false;
            try
            {
                // A format set by the caller is kept; defaults below apply only when the format is
                // empty.
                bool blEmpty = parNodeField.atFormat.Length == 0;
                switch (parNodeField.atDataType)
                {
                    case sollalix_DataType.Binary:
                        // Binary fields are shown only on the edit form.
                        parNodeField.atVisible = sollalix_Visible.FormEdit;
                        break;
                    case sollalix_DataType.DateTime:
                        // Example: a date without a format shows as 31/12/2024.
                        if (blEmpty) { parNodeField.atFormat = "dd/MM/yyyy"; }
                        break;
                    case sollalix_DataType.Double:
                    case sollalix_DataType.Float:
                        // "N" is the .NET standard numeric format, with group separators and two
                        // decimals in the invariant culture.
                        if (blEmpty) { parNodeField.atFormat = "N"; }
                        break;
                }
                blOk = true;
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "DefaultSetByType");
            }
            return blOk;
        }

        /// <summary> Create a new node:Field and add in Field sector child.</summary>
        /// <param name="parName">Name of new node:Field - FieldName of node:SectorField</param>
        /// <param name="parLabel">Label of new node:Field - FieldLabel of node:SectorField</param>
        /// <param name="parDataType">DataType of new node:Field</param>
        /// <returns>new NodeField</returns>
        public NodeField NodeCreate(string parName, string parLabel, sollalix_DataType parDataType)
        {
            // The node is created under this sector but not added to scField; call Add so the
            // field can be found by key.
            NodeField ndFieldNode = NodeCreate<NodeField>(c_node);
            ndFieldNode.atName = parName;
            ndFieldNode.atLabel = parLabel;
            ndFieldNode.atDataType = parDataType;
            return ndFieldNode;
        }
        /// <summary>Create a new node:Field.</summary>
        /// <param name="parRoot">Hierarchical parent node</param>
        /// <returns>new node:Field</returns>
        public static NodeField NodeCreate(RawXml parRoot)
        {
            return parRoot.NodeCreate<NodeField>(c_node);
        }
        // Creator
        //=========================================
        /// <remarks>Only used in Model <br />
        /// The Raw class will be passes to a new Sector field child node. fcRootSct = Field (sector field).</remarks>
        protected internal void Init<T>()
            where T : RawXml
        {
            int iOrder = -1;
            // Maps the NodeField children and keys them by FieldName.
            scField = this.SectorOf<T>(c_node, c_nodeid);

            //update atOrder using scField
            foreach (NodeField ndField in ArrayNode())
            {
                // Orders are numbered 0, 1, 2 in document order, which replaces any orders already
                // stored.
                ndField.atOrder = ++iOrder;
            }
        }
        /// <summary>Cloned object.</summary>
        public SectorField Duplicate()
        {
            SectorField scFldClone = Duplicate<SectorField>();
            // ndRawTable is not part of the XML, so it is carried over by hand to the clone.
            scFldClone.ndRawTable = ndRawTable;
            return scFldClone;
        }

        /// <summary>Create a new instance using parRawTable.</summary>
        /// <param name="parRawTable">Filled RawTable.</param>
        /// <example>
        /// <pre>
        /// &lt; RawTable &gt;
        ///      &lt; Sector &gt;
        ///           &lt; RawRow &gt;
        ///           &lt; Field &gt;
        ///                &lt; Item FieldName="City"/ &gt;
        ///                &lt; Item FieldName="State" FieldLabel="Region" FieldDefault="BR"/ &gt;
        ///           &lt; /Field &gt;
        ///           &lt; /RawRow &gt;
        ///      &lt; /Sector &gt; 
        /// &lt; /RawTable &gt;
        ///
        /// &lt;Field&gt;
        ///     &lt; Item FieldName="City" FieldLabel="City" InputType="TextBox" /&gt;
        ///     &lt; Item FieldName="State" FieldLabel="Region" InputType="TextBox" FieldDefault="BR" /&gt;
        /// &lt;/Field&gt;
        /// </pre>
        /// </example>
        public SectorField(RawTable parRawTable) : this()
        {
            foreach (RawRow ndRow in parRawTable.scRow.ArrayNode())
            {
                // Each row is added by its FieldName, and then all of the row's attributes are
                // copied onto the new field.
                Add(ndRow.ValueStr(c_nodeid)).Update(ndRow, ndRow.ArrayKey());
            }
        }

        /// <summary>Create a new instance SectorField using parScField.</summary>
        /// <param name="parScField">Source of map model sector.</param>
        public SectorField(SectorField parScField) : this(parScField.ArrayNode())
        { }

        /// <summary>Create a new instance SectorField using parNodeField.</summary>
        /// <param name="parNodeField">Source of map model sector.</param>
        public SectorField(NodeField[] parNodeField) : this()
        {
            foreach (NodeField ndField in parNodeField)
            {
                // Each node goes through Add, which applies the type defaults and renumbers
                // atOrder in array order.
                Add(ndField);
            }
        }

        /// <summary>Create a new instance using parRawXml.</summary>
        /// <param name="parRawXml">Summary of function (text)</param>
        /// <example>
        /// Need:<br />
        /// <pre>
        /// &lt;Field&gt;
        ///   &lt; Item FieldName="City" FieldLabel="City" InputType="TextBox" /&gt;
        ///   &lt; Item FieldName="State" FieldLabel="Region" InputType="TextBox" FieldDefault="BR" /&gt;
        /// &lt;/Field&gt;
        /// </pre>
        /// </example>
        public SectorField(RawXml parRawXml) : this(parRawXml, true)
        { }

        /// <summary>Create a new instance using parRawXml.</summary>
        /// <param name="parRawXml">Source of map model.</param>
        /// <param name="parInit" default="true">(true) Initialize node:field.<br />
        /// (false) don't initialize node:field.</param>
        public SectorField(RawXml parRawXml, bool parInit) : base(parRawXml)
        {
            if (parInit)
            {
                Init<NodeField>();
            }
        }
        /// <summary>Create a new instance using Field Name "SectorField".</summary>
        public SectorField() : base(Name, sollalix_NodeType.XmlNodeName)
        {
            scField = new SectorNode();
            // A new sector always starts as the base sector; NodeTable changes this id when it
            // assigns the sector.
            atId = NodeTable.c_baseid;
        }
        //=========================================
        /// <summary>CleanUp objects document and class values</summary>
        public override void Close()
        {
            ndRawTable = null;
            base.Close();
        }
    }
}
