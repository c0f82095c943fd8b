/*
 * Manages the columns of the DataTable held by a RawTable and translates between those columns and
 * SectorField/NodeField field descriptions. ParseSector builds a description from the current
 * columns, while Add(NodeField) builds a column from a description and fills the existing rows
 * with its default. AlterSector applies a whole new description to a copy of the table and hands
 * the copy back to the RawTable through Init, so the live table changes only when every step
 * succeeds. The indexers and ArrayNode wrap each DataColumn in a new RawColumn on each call, so
 * the wrappers hold no state of their own. Many methods catch exceptions, report them through
 * ShowException and return null or false.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Xml = System.Xml;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Exception;

namespace SOLLALIX.Axis_Data
{
	public class SectorColumn
	{
        #region [- Declaration -]
        const string Name = "SectorColumn";
        #endregion

        #region [- Input & Output -]
        /// <summary>
        /// A name that is not in the collection makes DataColumnCollection return null, so the
        /// returned wrapper holds null and fails on first use; an index out of range throws.
        /// </summary>
        public RawColumn this[int Index] { get { return new RawColumn(fwDataTable.Columns[Index]); } }
        public RawColumn this[string parColName] { get { return new RawColumn(fwDataTable.Columns[parColName]); } }
        public int ndCount { get { return this.fwColumns.Count; } }
        #endregion

        #region [- Variable -]
        RawTable ndRawTable;
        /// <summary>
        /// Read through ndRawTable on every access, so it always follows the table the RawTable
        /// holds at that moment.
        /// </summary>
        System.Data.DataTable fwDataTable { get { return this.ndRawTable.fwDataTable; } }
        System.Data.DataColumnCollection fwColumns { get { return this.fwDataTable.Columns;} }
        #endregion

        #region [- methods -]
        #region [- Parse -]
        public SectorField ParseSector() { return ParseSector<SectorField, NodeField>(); }
        /// <summary>
        /// Creates T, records the primary key names as the "PrimaryKey" default, adds one NodeField
        /// per column in ordinal order, and calls Init&lt;U&gt; only after all nodes are added.
        /// Returns null if any step throws.
        /// </summary>
        public T ParseSector<T,U>() where T : SectorField where U : RawXml
        {
            T fwReturn;
            try
            {
                fwReturn = GearReflection.CreateRawXml<T>(new SectorField());
                if (PKeyCount() > 0)
                {
                    // Several key columns are joined with ", ", for example "Id, Code".
                    fwReturn.SetDefault("PrimaryKey", PKeyName());
                }
                foreach (RawColumn fwColumn in ArrayNode())
                {
                    NodeField fwNodeField = fwReturn.NodeCreate(fwColumn.atName, fwColumn.atName, fwColumn.atDataType);
                    // DataColumn.Expression is an empty string when unset, so only real
                    // expressions are copied.
                    if (fwColumn.atExpression.Length > 0)
                    {
                        fwNodeField.atExpression = fwColumn.atExpression;
                    }
                    // An unset DefaultValue is DBNull, whose text is empty, so only explicitly set
                    // defaults are copied.
                    if  (fwColumn.atDefault.ToString().Length > 0)
                    {
                        fwNodeField.atDefault = fwColumn.atDefault.ToString();
                    }
                    // Unique or non-nullable columns become Required; the auto-increment branch
                    // below can still override this.
                    fwNodeField.atValid = fwColumn.atIsUnique || !fwColumn.atAllowNull ? sollalix_Valid.Required : sollalix_Valid.None;
                    if (fwColumn.atMaxLen > 0)
                    {
                        fwNodeField.atMaxLength = fwColumn.atMaxLen;
                    }
                    if (fwColumn.atIsReadOnly)
                    {
                        fwNodeField.atInputType = sollalix_Input.TextReadOnly;
                    }
                    // Auto-increment wins over the Required/None choice above and forces a
                    // read-only input.
                    if (fwColumn.atIsAutoInc)
                    {
                        fwNodeField.atIncSeed = fwColumn.atIncSeed;
                        fwNodeField.atIncStep = fwColumn.atIncStep;
                        fwNodeField.atValid = sollalix_Valid.AutoInc;
                        fwNodeField.atInputType = sollalix_Input.TextReadOnly;
                    }
                    if (string.IsNullOrWhiteSpace(fwColumn.atLabel) == false)
                    {
                        fwNodeField.atLabel = fwColumn.atLabel;
                    }
                    if (string.IsNullOrWhiteSpace(fwColumn.atFormat) == false)
                    {
                        fwNodeField.atFormat = fwColumn.atFormat;
                    }
                    fwReturn.NodeAdd(fwNodeField);
                }
                fwReturn.Init<U>();
            }
            catch (Exception Erro)
            {
                fwReturn = null;
                Erro.ShowException(Name, "ParseSector");
            }
            return fwReturn;
        }
        #endregion

        #region [- Add -]
        /// <summary>
        /// Adds a column for parFieldAgg, then fills each row with an aggregate over parSheetTable.
        /// Rows before atLastRowIndex are filtered by parWhere equal to the row's first value; from
        /// that index on the filter is empty, so the aggregate covers the whole sheet table.
        /// Example: "Sum", key "Qty", parWhere "CustId" and a first value of 7 give
        /// Compute("Sum([Qty])", "CustId = 7"), using the text that ValueSql(0) returns.
        /// </summary>
        public bool AddAggregate(string parFunctionAgg, NodeField parFieldAgg, RawTable parSheetTable, string parWhere, string parSheetKey)
        {
            bool fwReturn = false;
            int btRow = 0;
            try
            {
                // Add(NodeField) reports its own failures and returns null, so nothing is computed
                // without the target column.
                if (Add(parFieldAgg) == null)
                    return fwReturn;
                RawRow[] arRow = ndRawTable.scRow.ArrayNode();
                int btLastRowIndex = ndRawTable.scRow.atLastRowIndex;
                string btWhere;
                foreach (RawRow scRow in arRow)
                {
                    btWhere = "";
                    if (btRow < btLastRowIndex)
                    {
                        btWhere = parWhere + " = " + scRow.ValueSql(0);
                    }
                    scRow[parFieldAgg.atName] = parSheetTable.Compute(parFunctionAgg + "([" + parSheetKey + "])", btWhere);
                    btRow++;
                }
                // Rows are written one by one and committed together after the loop.
                ndRawTable.scRow.Update();
                fwReturn = true;
            }
            catch (Exception Erro)
            {
                Erro.ShowException(Name, "AddAggregate", parFunctionAgg);
            }
            return fwReturn;
        }
        /// <summary>
        /// Creates a column with DataColumnCollection's default type; a duplicate name throws and
        /// is not caught here.
        /// </summary>
        public RawColumn Add(string parName)
        {
            this.fwColumns.Add(parName);
            return this[parName];
        }
        public RawColumn Add(string parName, sollalix_DataType parType)
        {
            this.fwColumns.Add(parName, GearBase.ParseRawType(parType));
            return this[parName];
        }
        /// <summary>
        /// Builds the column from the description. It allows nulls unless the description's
        /// validation is Required, and the column is added to the table before the default is
        /// applied, because FillDefault writes into existing rows by name. Returns null on failure.
        /// </summary>
        public RawColumn Add(NodeField parNodeField)
        {
            RawColumn fwReturn;
            try
            {
                bool btNull = parNodeField.atValid != sollalix_Valid.Required;
                fwReturn = new RawColumn(new System.Data.DataColumn(parNodeField.atName)
                {
                    AllowDBNull = btNull,
                    DataType = parNodeField.FieldType()
                });
                if (parNodeField.atExpression.Length > 0)
                {
                    // Safe because the expression is known to be non-empty here. Expressions
                    // starting with "=" or "<" are not given to the DataColumn; any other
                    // expression is.
                    string btFormulaAction = parNodeField.atExpression.Substring(0, 1);
                    if (btFormulaAction != "=" & btFormulaAction != "<")
                    {
                        fwReturn.atExpression = parNodeField.atExpression;
                    }
                }
                if (parNodeField.atIsAutoInc)
                {
                    fwReturn.atIsAutoInc = true;
                    fwReturn.atIncSeed = parNodeField.atIncSeed;
                    fwReturn.atIncStep = parNodeField.atIncStep;
                    fwReturn.atIsReadOnly = true;
                    // The caller's NodeField is changed as well, so its description matches the
                    // read-only column.
                    parNodeField.atInputType = sollalix_Input.TextReadOnly;
                }
                fwColumns.Add(fwReturn.fwDataColumn);
                string btDefault = parNodeField.atDefault;
                // Existing rows are filled first. The default becomes the column's DefaultValue
                // for new rows only if that fill succeeded and the text does not start with "=",
                // so "=" defaults reach only the rows present now.
                if (btDefault.Length > 0 && FillDefault(fwReturn.atName, btDefault))
                {
                    if (btDefault.StartsWith("=") == false)
                    {
                        fwReturn.atDefault = btDefault;
                    }
                }
            }
            catch (Exception Erro)
            {
                fwReturn = null;
                Erro.ShowException(Name, "Add");
            }
            return fwReturn;
        }
        /// <summary>
        /// Each field's failure is reported inside Add(NodeField), which returns null, so true is
        /// still returned when some fields were not added.
        /// </summary>
        public bool Add(SectorField parScField)
        {
            bool fwReturn = false;
            try
            {
                foreach (NodeField nFiels in parScField.ArrayNode())
                {
                    Add(nFiels);
                }
                fwReturn = true;
            }
            catch (Exception Erro)
            {
                Erro.ShowException(Name, "Add");
            }
            return fwReturn;
        }
        #endregion

        #region [- Greater -]
        /// <summary>
        /// Column names in ordinal order, or null on failure.
        /// </summary>
        public string[] ArrayKey()
        {
            int btIndex = -1;
            string[] fwKeyList;
            try
            {
                fwKeyList = new string[fwColumns.Count];
                foreach (System.Data.DataColumn scColumn in this.fwDataTable.Columns)
                {
                    fwKeyList[++btIndex] = scColumn.ColumnName;
                }
            }
            catch (Exception Erro)
            {
                fwKeyList = null;
                Erro.ShowException(Name, "ArrayKey");
            }
            return fwKeyList;
        }

        internal RawColumn[] ArrayNode(string[] parName)
        {
            return ArrayNode(parName, true);
        }

        /// <summary>
        /// Result follows the order of parName. A missing name throws when parRequired is true,
        /// which the catch turns into a null result; otherwise that name is skipped.
        /// </summary>
        internal RawColumn[] ArrayNode(string[] parName, bool parRequired)
        {
            RawIndex fwIndex;
            RawColumn[] fwReturn;
            try
            {
                fwIndex = new RawIndex();
                foreach (string pName in parName)
                {
                    if (ExistKey(pName))
                    {
                        fwIndex.Add(new RawColumn(fwColumns[pName]));
                    }
                    else if (parRequired)
                    {
                        throw new NodeException(EnumStringTable.throw_object_found, "Column", pName);
                    }
                }
                fwReturn = fwIndex.ArrayOf<RawColumn>();
            }
            catch (Exception Erro)
            {
                fwReturn = null;
                Erro.ShowException(Name, "ArrayNode");
            }
            return fwReturn;
        }
        /// <summary>
        /// Columns are copied into an array first, then each is wrapped, in ordinal order.
        /// </summary>
        public RawColumn[] ArrayNode()
        {
            int btIndex = -1;
            System.Data.DataColumn[] fwArrColumn;
            RawColumn[] fwReturn = null;
            try
            {
                fwReturn = new RawColumn[ndCount];
                fwArrColumn = new System.Data.DataColumn[ndCount];
                this.fwDataTable.Columns.CopyTo(fwArrColumn, 0);
                foreach (System.Data.DataColumn scColumn in fwArrColumn)
                {
                    fwReturn[++btIndex] = new RawColumn(scColumn);
                }
            }
            catch (Exception Erro)
            {
                Erro.ShowException(Name, "ArrayNode");
            }
            return fwReturn;
        }
        public string FieldList() { return string.Join(", ", ArrayKey()); }
        public bool ExistKey(string parKey) { return this.fwColumns.Contains(parKey); }
        #endregion

        #region [- Delete -]
        /// <summary>
        /// DataColumnCollection.Remove throws when the name is not present.
        /// </summary>
        public void Delete(string parKey) { this.fwColumns.Remove(parKey); }
        public void Delete(int parIndex) { this.fwColumns.RemoveAt(parIndex); }
        #endregion

        #region [- Clear -]
        public void Clear()
        {
            this.fwColumns.Clear();
        }
        #endregion

        #region [- Alter -]
        /// <summary>
        /// Works on a copy of the table plus a duplicate of the field description. An order of -2,
        /// or one past the last column index, adds a new column and field. Otherwise a name that is
        /// not found renames the column at that order. With 3 columns, order 5 appends the field,
        /// while order 1 with the new name "Price" renames column 1 to "Price". Type changes go
        /// through AlterType, then the descriptive attributes are copied over.
        /// </summary>
        public bool AlterSector(SectorField parScField)
        {
            bool fwReturn = false;
            try
            {
                int btOrder;
                RawTable fwTable = new RawTable(this.fwDataTable.Copy());
                fwTable.SetField(this.ndRawTable.scField.Duplicate());
                fwTable.scRoot = this.ndRawTable.scRoot;
                // These are the copy's sectors, so every change below touches only the copy.
                SectorColumn scColumn = fwTable.scColumn;
                SectorField scField = fwTable.scField;
                foreach (NodeField nField in parScField.ArrayNode())
                {
                    btOrder = nField.atOrder;
                    if (btOrder == -2 || btOrder > scColumn.ndCount - 1)
                    {
                        if (scColumn.Add(nField) == null)
                            return fwReturn;
                        if (scField.Add(nField) == null)
                            return fwReturn;
                        continue;
                    }
                    NodeField fwField = scField[nField.atName];
                    // scField's indexer gives null for an unknown name, which is read as a rename
                    // of the column at btOrder.
                    if (fwField == null)
                    {
                        scColumn.AlterName(btOrder, nField.atName);
                        fwField = scField.AlterName(btOrder, nField.atName);
                    }
                    if (fwField.atDataType != nField.atDataType)
                    {
                        if (scColumn.AlterType(fwField, nField.atDataType) == false)
                            return fwReturn;
                        fwField.atDataType = nField.atDataType;
                    }

                    fwField.atLabel = nField.atLabel;
                    fwField.atInputType = nField.atInputType;
                    fwField.atFormat = nField.atFormat;
                    fwField.atComboType = nField.atComboType;
                    fwField.atComboList = nField.atComboList;
                    fwField.atValid = nField.atValid;
                    fwField.atVisible = nField.atVisible;
                    fwField.atExpression = nField.atExpression;
                    fwField.atExpRange = nField.atExpRange;
                }
                // The final order must name every column of the copy, because AlterOrder(string[])
                // rejects a count mismatch.
                string[] btAlterOrdFList = parScField.ArrayKey();
                if (scColumn.AlterOrder(btAlterOrdFList) == false)
                    return fwReturn;
                if (scField.AlterOrder(btAlterOrdFList) == false)
                    return fwReturn;
                // The copy replaces the live table only here, after every step has passed.
                fwReturn = this.ndRawTable.Init(fwTable);
            }
            catch (Exception Erro)
            {
                Erro.ShowException(Name, "AlterSector");
            }
            return fwReturn;
        }

        /// <summary>
        /// EvalFormula runs once per row, so each row gets its own evaluation. Returns the result
        /// of Update, or false on failure.
        /// </summary>
        bool FillDefault(string parFieldName, string parDefault)
        {
            bool fwReturn = false;
            try
            {
                RawRow[] All = this.ndRawTable.scRow.ArrayNode();
                foreach (RawRow scRow in All)
                {
                    scRow.SetValue(parFieldName, GearRegExp.EvalFormula(parDefault));
                }
                fwReturn = this.ndRawTable.scRow.Update();
            }
            catch (Exception Erro)
            {
                Erro.ShowException(Name, "FillDefault");
            }
            return fwReturn;
        }

        bool AlterType(NodeField parField, sollalix_DataType parTypeNew) { return AlterType(this.fwDataTable.Columns[parField.atName], parField, parTypeNew); }
        /// <summary>
        /// With no rows, only the DataType is changed, which DataColumn allows only while the
        /// column holds no data. Otherwise a temporary column is filled and swapped in. For
        /// example, "Qty" at ordinal 2 gets "Qty_tmp" appended and filled, then the old column is
        /// removed, the new one is renamed to "Qty" and moved back to ordinal 2. On failure the
        /// temporary column is removed and the reached row count is reported.
        /// </summary>
        bool AlterType(System.Data.DataColumn parColumn, NodeField parField, sollalix_DataType parTypeNew)
        {
            bool fwReturn = false;
            int btRow = 0;
            string btNameOld, fwColumnTemp = "";
            try
            {
                int btOrder = parColumn.Ordinal;
                btNameOld = parColumn.ColumnName;
                Type btNewType = GearBase.ParseRawType(parTypeNew);
                if (this.fwDataTable.Rows.Count == 0)
                {
                    this.fwDataTable.Columns[btOrder].DataType = btNewType;
                }
                else
                {
                    fwColumnTemp = btNameOld + "_tmp";
                    System.Data.DataColumn btColumnNew = this.fwDataTable.Columns.Add(fwColumnTemp, btNewType);
                    RawRow[] arRows = this.ndRawTable.scRow.ArrayNode();
                    foreach (RawRow scRow in arRows)
                    {
                        if (parTypeNew == sollalix_DataType.String)
                        {
                            // Conversion to text uses the old field description's formatting.
                            scRow[fwColumnTemp] = scRow.FormatValue(parField);
                        }
                        else
                        {
                            // Empty values are not copied, so those rows keep the new column's
                            // initial value.
                            if (scRow.ValueLength(btNameOld) > 0)
                            {
                                scRow[fwColumnTemp] = scRow.Value(btNameOld);
                            }
                        }
                        btRow++;
                    }
                    btColumnNew.AllowDBNull = parColumn.AllowDBNull;
                    btColumnNew.DefaultValue = parColumn.DefaultValue;
                    if (btNewType == typeof(string))
                    {
                        // MaxLength is copied only when the new type is string.
                        btColumnNew.MaxLength = parColumn.MaxLength;
                    }
                    btColumnNew.Caption = parColumn.Caption;
                    foreach (System.Collections.DictionaryEntry btProp in parColumn.ExtendedProperties)
                    {
                        btColumnNew.ExtendedProperties[btProp.Key] = btProp.Value;
                    }
                    btColumnNew.Unique = parColumn.Unique;
                    btColumnNew.Expression = parColumn.Expression;
                    btColumnNew.ReadOnly = parColumn.ReadOnly;
                    this.fwDataTable.AcceptChanges();
                    Delete(btNameOld);
                    AlterName(fwColumnTemp, btNameOld);
                    // The temporary column was appended last, so it is moved back to the removed
                    // column's ordinal.
                    AlterOrder(btNameOld, btOrder);
                }
                fwReturn = true;
            }
            catch (Exception Erro)
            {
                Delete(fwColumnTemp);
                Erro.ShowException(Name, "AlterType", "At Row: " + btRow);
            }
            return fwReturn;
        }
        /// <summary>
        /// Calls SetOrdinal on each name in turn with 0, 1, 2 and so on, so the final order matches
        /// the list; for example ["B","A","C"] puts B first. Names are trimmed. An unknown name or
        /// a count mismatch is caught and returns false, possibly after part of the reordering.
        /// </summary>
        bool AlterOrder(string[] parField)
        {
            bool fwReturn = false;
            int btOrder = -1;
            try
            {
                if (parField.Length != this.fwColumns.Count)
                {
                    throw new Exception("Number of fields don't match");
                }
                foreach (string fwColumn in parField)
                {
                    this.fwDataTable.Columns[fwColumn.Trim()].SetOrdinal(++btOrder);
                }
                fwReturn = true;
            }
            catch (Exception Erro)
            {
                Erro.ShowException(Name, "AlterOrder");
            }
            return fwReturn;
        }
        /// <summary>
        /// No catch here; an unknown key throws.
        /// </summary>
        public bool AlterOrder(string parKey, int parOrder)
        {
            this.fwDataTable.Columns[parKey].SetOrdinal(parOrder);
            return true;
        }
        public bool AlterOrder(int parIndex, int parOrder)
        {
            this.fwDataTable.Columns[parIndex].SetOrdinal(parOrder);
            return true;
        }
        public bool AlterName(string parKey, string parKeyNew)
        {
            this.fwDataTable.Columns[parKey].ColumnName = parKeyNew;
            return true;
        }
        public bool AlterName(int parIndex, string parKeyNew)
        {
            this.fwDataTable.Columns[parIndex].ColumnName = parKeyNew;
            return true;
        }
        #endregion

        #region [- Misc -]
        /// <summary>
        /// Zero when the table has no primary key, which makes ParseSector skip the "PrimaryKey"
        /// default.
        /// </summary>
        int PKeyCount()
        {
            return this.fwDataTable.PrimaryKey.Length;
        }
        string PKeyName()
        {
            int btIndex = -1;
            string fwReturn;
            try
            {
                System.Data.DataColumn[] btArrColumn = this.fwDataTable.PrimaryKey;
                string[] btKeyList = new string[btArrColumn.Length];
                foreach (System.Data.DataColumn scColumn in btArrColumn)
                {
                    btKeyList[++btIndex] = scColumn.ColumnName;
                }
                fwReturn = string.Join(", ", btKeyList);
            }
            catch (Exception Erro)
            {
                fwReturn = string.Empty;
                Erro.ShowException(Name, "PKeyName");
            }
            return fwReturn;
        }
        #endregion

        #endregion

        #region [- Constructor -]
        /// <summary>
        /// Binds this sector to its RawTable; every column operation goes through that table until
        /// Close clears the reference.
        /// </summary>
        internal SectorColumn(RawTable parRawTable)
        {
            ndRawTable = parRawTable;
        }
        internal virtual void Close()
        {
            ndRawTable = null;
        }
        #endregion
	}
}
