/*
 * Wraps one System.Data DataRow and exposes its cells through indexers and typed getters, which
 * pass the raw values through GearBase and GearAux conversions. A row built with the new flag
 * stays detached until SaveRow adds it to its table, records its position in the table's extended
 * properties and clears the flag. Column metadata comes from scColumn, which is rebuilt from the
 * table on each access and drives key lookup, SQL formatting and the JSON and XML renderings.
 * Close drops the DataRow reference, and any later member that reads it fails.
 */
using System;
using System.Data;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Axis_Data {
  public class RawRow : IKeyValue {
    private const string Name = "RawRow";
    /// <summary>
    /// The wrapped row, read directly by SectorRow to add, insert, import or remove it in a table.
    /// </summary>
    internal DataRow fwDataRow;
    private const string c_node = "NodeRow";
    private const string c_cell = "NodeCell";

    #region " Atributos "
    public object this[Int32 index] {
      set { fwDataRow[index] = value; }
    }

    public object this[String ColName] {
      set { fwDataRow[ColName] = value; }
    }

    /// <summary>
    /// True while the DataRow came from NewRow and has not been added to its table; SaveRow and
    /// atRowIndex branch on it.
    /// </summary>
    public Boolean atNewRow { get; internal set; }

    private DataTable fwDataTable { get { return fwDataRow.Table; } }

    public String atName {
      get {
        return fwDataTable.TableName;
      }
    }

    public Int32 atRowIndex {
      get {
        // -2 marks a detached new row. For attached rows IndexOf gives the zero-based position, or
        // -1 if the row is no longer in the table.
        Int32 result = -2;

        if (!atNewRow) {
          result = fwDataRow.Table.Rows.IndexOf(fwDataRow);
        }

        return result;
      }
    }

    /// <summary>
    /// Replaces each DBNull cell with the default that GearAux.TypeDefault gives for its column
    /// type. On failure it reports the error and returns false, and cells already replaced keep
    /// their new values.
    /// </summary>
    internal bool FillTypeDefault() {
      bool result = false;

      try {
        foreach (DataColumn wiColumn in fwDataTable.Columns) {
          if (Value(wiColumn.ColumnName) == DBNull.Value) {
            this[wiColumn.ColumnName] = GearAux.TypeDefault(wiColumn.DataType);
          }
        }

        result = true;
      } catch (Exception error) {
        GearModelCore.ShowException(error, Name, "FillTypeDefault");
      }

      return result;
    }

    /// <summary>
    /// Reads the element's child nodes in order as cell values by position, then assigns the whole
    /// array to ItemArray, so the node count must fit the column count. Example: cells "1", "" and
    /// "x" give {"1", null, "x"}.
    /// </summary>
    public Boolean ImportRow(RawXml parRawXml) {
      Boolean result = false;

      int wiPos = -1;

      try {
        RawXml[] wiArray = parRawXml.ArrayNode();
        object[] wiValue = new object[wiArray.Length];
        foreach (RawXml wiCell in wiArray) {
          // Incremented before use, so the first cell lands in slot 0.
          wiPos = wiPos + 1;
          if (wiCell.atXmlContent.Length > 0)
            wiValue[wiPos] = wiCell.atXmlContent;
        }
        SetArray(wiValue);
        result = true;
      } catch (Exception error) {
        GearModelCore.ShowException(error, Name, "ImportRow");
      }

      return result;
    }

    /// <summary>
    /// Builds one object keyed NodeRow whose members are column name to string value, taken from
    /// ValueStr with null turned into "". Example: Id=5 and Code=A give { "NodeRow":{"Id":"5",
    /// \n"Code":"A"} }. Returns null if anything throws.
    /// </summary>
    internal string ParseJSon() {
      string result;

      try {
        RawColumn[] wiScArray = scColumn.ArrayNode();
        RawIndex wiIndex = new RawIndex();

        foreach (RawColumn wiScCell in wiScArray) {
          // Values are JSON-escaped before they are written to the output.
          wiIndex.Add(string.Format("\"{0}\":\"{1}\"", wiScCell.atName, JsonEncodedText.Encode(ValueStr(wiScCell.atName) ?? "", JavaScriptEncoder.UnsafeRelaxedJsonEscaping).Value));
        }

        // Doubled braces in the format string emit literal braces around the object and its member
        // list.
        result = string.Format("{{ \"{0}\":{{{1}}} }}", c_node, wiIndex.Join(", \n"));
      } catch (Exception error) {
        result = null;
        GearModelCore.ShowException(error, Name, "ParseJSon");
      }

      return result;
    }

    /// <summary>
    /// Adds a NodeRow under parRoot with one NodeCell per column, in column order. DBNull cells
    /// still get an empty NodeCell, so positions keep lining up with columns for readers that take
    /// cells by position, such as ImportRow and SectorRow.AddXml.
    /// </summary>
    public RawXml ParseXml(RawXml parRoot) {
      object wiValue;
      string wiStr;
      RawXml result;

      try {
        result = parRoot.NodeAdd(c_node);

        foreach (RawColumn wiScCell in scColumn.ArrayNode()) {
          RawXml wiNode = result.NodeAdd(c_cell);

          wiValue = Value(wiScCell.atName);

          if (wiValue is System.DBNull) continue;

          wiStr = GearBase.ParseXml(wiScCell.atType, wiValue);
          // An empty conversion result also leaves the cell without content, which reads back as
          // null.
          if (wiStr.Length > 0) wiNode.atContent = wiStr;
        }
      } catch (Exception error) {
        result = null;
        GearModelCore.ShowException(error, Name, "ParseXml");
      }

      return result;
    }
    /// <summary>
    /// Write-only; stamps the table's extended properties with the time of the last save.
    /// </summary>
    private DateTime atStateData {
      set { fwDataTable.ExtendedProperties[RawTable.c_state_data] = value; }
    }
    #endregion

    #region " Métodos "

    /// <summary>
    /// For a new row, Rows.Add attaches it, its index is stored under c_cur_row, and the flag is
    /// cleared so a second call takes the other branch. For an existing row, AcceptChanges commits
    /// every pending change in the whole table, not only this row. Exceptions are rethrown, so the
    /// method returns true or throws.
    /// </summary>
    public Boolean SaveRow() {
      Boolean result = false;

      try {
        if (atNewRow) {
          fwDataTable.Rows.Add(fwDataRow);
          fwDataTable.ExtendedProperties[RawTable.c_cur_row] = fwDataTable.Rows.IndexOf(fwDataRow);
          atNewRow = false;
        } else {
          fwDataTable.AcceptChanges();
        }

        atStateData = DateTime.Now;

        result = true;
      } catch (Exception) {
        throw;
      }

      return result;
    }

    public void SetArray(object[] parValue) {
      fwDataRow.ItemArray = parValue;
    }

    /// <summary>
    /// Copies the row's cells into parToArray from position parStart; the array must have room for
    /// every column.
    /// </summary>
    internal void CopyTo(ref object[] parToArray, int parStart) {
      ArrayValue().CopyTo(parToArray, parStart);
    }

    /// <summary>
    /// Built anew from the table on each access, so it reflects the current columns.
    /// </summary>
    private SectorColumn scColumn {
      get {
        return new SectorColumn(SectorRawTable.Parse(fwDataTable));
      }
    }

    internal RawRow(DataRow parDataRow) : this(parDataRow, false) { }

    internal RawRow(DataRow parDataRow, Boolean parIsNew) {
      fwDataRow = parDataRow;
      atNewRow = parIsNew;
    }

    /// <summary>
    /// Shares the same DataRow, so changes through either wrapper show in both.
    /// </summary>
    public RawRow(RawRow parRawRow) : this(parRawRow.fwDataRow, parRawRow.atNewRow) { }

    internal RawRow[] RelatedRows(RawRelation parRelation) {
      return SectorRow.ParseRows(fwDataRow.GetChildRows(parRelation.fwRelation));
    }

    internal RawRow[] PrimaryRows(RawRelation parRelation) {
      return SectorRow.ParseRows(fwDataRow.GetParentRows(parRelation.fwRelation));
    }

    /// <summary>
    /// A cell that is not a byte[] (including DBNull) becomes null before the UTF-8 conversion.
    /// </summary>
    public string BlobStr(int parIndex) {
      return GearAux.UTF8String(fwDataRow[parIndex] as byte[]);
    }

    public String BlobStr(string parKey) {
      return GearAux.UTF8String(fwDataRow[parKey] as byte[]);
    }

    /// <summary>
    /// MemoryStream throws ArgumentNullException when the cell is not a byte[], as with DBNull.
    /// </summary>
    public Stream BlobStream(int parIndex) {
      return new MemoryStream(fwDataRow[parIndex] as byte[]);
    }

    public Stream BlobStream(string parKey) {
      return new MemoryStream(fwDataRow[parKey] as byte[]);
    }

    /// <summary>
    /// Number of columns, taken from the length of ItemArray.
    /// </summary>
    public Int32 atCount {
      get {
        return ArrayValue().Length;
      }
    }

    public Boolean ExistKey(string parKey) {
      return scColumn.ExistKey(parKey);
    }

    public string[] ArrayKey() {
      return scColumn.ArrayKey();
    }

    public object[] ArrayValue() {
      return fwDataRow.ItemArray;
    }

    public String FormatValue(NodeField parField) {
      return GearAux.FormatValue(fwDataRow[parField.atName], parField);
    }

    public Object Value(int parIndex) {
      return fwDataRow[parIndex];
    }

    public Object Value(String parName) {
      return fwDataRow[parName];
    }

    /// <summary>
    /// Uses the stored object's Equals, so the types must match: a boxed Int32 5 does not equal an
    /// Int64 5, and DBNull equals only DBNull.
    /// </summary>
    public Boolean ValueEquals(int parIndex, object parValue) {
      return Value(parIndex).Equals(parValue);
    }

    public Boolean IsEqualStr(string parKey, object parValue) {
      return Value(parKey).Equals(parValue);
    }

    public Boolean ValueBool(int parIndex) {
      return GearBase.ParseBool(fwDataRow[parIndex]);
    }

    public Boolean ValueBool(String parName) {
      return GearBase.ParseBool(fwDataRow[parName]);
    }

    public DateTime ValueDateTime(int parIndex) {
      return GearBase.ParseDateTime(fwDataRow[parIndex]);
    }

    public DateTime ValueDateTime(String parName) {
      return GearBase.ParseDateTime(fwDataRow[parName]);
    }

    public Double ValueDbl(int parIndex) {
      return GearBase.ParseDbl(fwDataRow[parIndex]);
    }

    public Double ValueDbl(String parName) {
      return GearBase.ParseDbl(fwDataRow[parName]);
    }

    public Single ValueFlt(int parIndex) {
      return GearBase.ParseFlt(fwDataRow[parIndex]);
    }

    public Single ValueFlt(String parName) {
      return GearBase.ParseFlt(fwDataRow[parName]);
    }

    public T ValueEnum<T>(int parIndex) {
      return GearBase.ParseEnum<T>(fwDataRow[parIndex]);
    }

    public T ValueEnum<T>(String parName) {
      return GearBase.ParseEnum<T>(fwDataRow[parName]);
    }

    public Int32 ValueInt(int parIndex) {
      return GearBase.ParseInt(fwDataRow[parIndex]);
    }

    public Int32 ValueInt(String parName) {
      return GearBase.ParseInt(fwDataRow[parName]);
    }

    public Int32 ValueLength(int parIndex) {
      return GearAux.Length(fwDataRow[parIndex]);
    }

    public Int32 ValueLength(String parName) {
      return GearAux.Length(fwDataRow[parName]);
    }

    public String ValueStr(int parIndex) {
      return GearBase.ParseStr(fwDataRow[parIndex]);
    }

    public String ValueStr(String parName) {
      return GearBase.ParseStr(fwDataRow[parName]);
    }

    public String RemoveSpecial(int parIndex) {
      return GearBase.RemoveSpecial(ValueStr(parIndex));
    }

    public String RemoveSpecial(String parName) {
      return GearBase.RemoveSpecial(ValueStr(parName));
    }

    /// <summary>
    /// The column type from scColumn decides how GearBase.ParseSql renders the value.
    /// </summary>
    public String ValueSql(int parIndex) {
      return GearBase.ParseSql(scColumn[parIndex].atType, fwDataRow[parIndex]);
    }

    public String ValueSql(String parName) {
      return GearBase.ParseSql(scColumn[parName].atType, fwDataRow[parName]);
    }

    public Boolean IsValueNull(int parIndex) {
      return fwDataRow[parIndex] == null || fwDataRow[parIndex] == DBNull.Value;
    }

    public Boolean IsValueNull(String parName) {
      return fwDataRow[parName] == null || fwDataRow[parName] == DBNull.Value;
    }

    public void SetValue(int parIndex, Object parValue) {
      fwDataRow[parIndex] = parValue;
    }

    public void SetValue(string parKey, Object parValue) {
      fwDataRow[parKey] = parValue;
    }

    /// <summary>
    /// Copies values only for this row's columns that the source also has; keys that exist only in
    /// the source are ignored. Any failure is rethrown as a plain Exception with a suffix on the
    /// message, and assignments made before the failure stay.
    /// </summary>
    public void Update(IKeyValue parKeyValue) {
      try {
        foreach (string wiName in ArrayKey()) {
          if (parKeyValue.ExistKey(wiName))
            fwDataRow[wiName] = parKeyValue.Value(wiName);
        }
      } catch (Exception error) {
        throw new Exception(error.Message + " : RawRow:Update");
      }
    }

    public virtual void Close() {
      fwDataRow = null;
    }
    #endregion
  }
}
