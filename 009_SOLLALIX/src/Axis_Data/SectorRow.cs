/*
 * Presents the rows of a RawTable's DataTable as RawRow wrappers and offers adding, lookup,
 * filtering, deletion and JSON and XML export over them. ArrayNode caches the wrappers in
 * ndListIndex and reuses them while the row count is unchanged. The delete methods reset that
 * cache, but the add paths rely on the count check instead. Create yields a detached RawRow that
 * stays out of the table until its SaveRow runs, as Add(IKeyValue) does. ndRawTable supplies the
 * table, its viewer, SQL edge and state counter, and it is null after Close.
 */
using System;
using System.Data;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Axis_Data {
  public class SectorRow {
    private const string Name = "SectorRow";
    private RawTable ndRawTable { get; set; }
    private DataTable fwDataTable { get { return ndRawTable.fwDataTable; }}
    private DataRowCollection fwCollRow { get { return fwDataTable.Rows; }}
    /// <summary>
    /// Cached wrappers for ArrayNode; set to null to force a rebuild.
    /// </summary>
    private RawIndex ndListIndex { get; set; }
    internal const string c_sector = Name;

    public RawRow GetByPKey(Object parPKey) {
      return GetByPKey(new Object[]{ parPKey });
    }

    /// <summary>
    /// Find throws when the table has no primary key; that error is reported here and null is
    /// returned.
    /// </summary>
    public RawRow GetByPKey(Object[] parPKey) {
      try {
        return Find(parPKey);
      } catch (Exception error) {
        GearModelCore.ShowException(error, Name, "GetByPKey");
      }
      return null;
    }

    /// <summary>
    /// Returns a fresh wrapper on each access, with atNewRow false.
    /// </summary>
    public RawRow this[int index] {
      get {
        return new RawRow(fwCollRow[index]);
      }
    }

    public int ndCount {
      get { return fwCollRow.Count; }
    }

    /// <summary>
    /// -1 when the table is empty.
    /// </summary>
    public int atLastRowIndex {
      get { return fwCollRow.Count - 1; }
    }

    /// <summary>
    /// Rows.Add(object[]) creates and appends a row, with values taken by column position.
    /// </summary>
    public bool Add(Object[] parValue) {
      fwCollRow.Add(parValue);
      return true;
    }

    /// <summary>
    /// Creates a detached row, copies the matching keys into it, then SaveRow attaches it. Returns
    /// false if any step fails.
    /// </summary>
    public Boolean Add(IKeyValue parKeyValue) {
      Boolean result = false;

      try {
        RawRow wiRow = Create();

        wiRow.Update(parKeyValue);
        result = wiRow.SaveRow();

      } catch (Exception error) {
        GearModelCore.ShowException(error, Name, "Add");
      }

      return result;
    }

    /// <summary>
    /// DataRowCollection.Add throws if the row already belongs to a table.
    /// </summary>
    public Boolean Add(RawRow parRow) {
      fwCollRow.Add(parRow.fwDataRow);
      return true;
    }

    public Boolean AddAt(RawRow parRow, int parPos) {
      fwCollRow.InsertAt(parRow.fwDataRow, parPos);
      return true;
    }

    /// <summary>
    /// Each child node becomes one row, and its cells are taken by position, with empty content
    /// turned into null. Example: a node with cells "1" and "" adds {"1", null}. The result
    /// reflects only the last row, and it is false when there are no rows.
    /// </summary>
    public Boolean AddXml(RawXml parRawXml) {
      Boolean result = false;

      try {
        foreach (RawXml wiNode in parRawXml.ArrayNode()) {
          RawXml[] wiArray = wiNode.ArrayNode();
          int wiPos = -1;
          object[] wiValue = new object[wiArray.Length];

          foreach (RawXml wiCell in wiArray) {
            string wiStr = wiCell.atContent;
            if (wiStr.Length == 0) wiStr = null;
            // Assigning to ++wiPos puts the first cell in slot 0.
            wiValue[wiPos = wiPos + 1] = wiStr;
          }
          result = Add(wiValue);
        }
      } catch (Exception error) {
        GearModelCore.ShowException(error, Name, "AddXml");
      }

      return result;
    }

    public void AddSector(SectorRow parScRow) {
      AddArray(parScRow.ArrayNode());
    }

    /// <summary>
    /// ImportRow copies each row's values and state into this table, so rows from other tables are
    /// accepted.
    /// </summary>
    public void AddArray(RawRow[] parRow) {
      foreach (RawRow wiRow in parRow) {
        fwDataTable.ImportRow(wiRow.fwDataRow);
      }
    }

    /// <summary>
    /// Returns the outcome of the last add only; an empty array gives false.
    /// </summary>
    public Boolean AddArray(IKeyValue[] parKeyValue) {
      Boolean result = false;

      foreach (IKeyValue wiKeyV in parKeyValue) {
        result = Add(wiKeyV);
      }

      return result;
    }

    public T Create<T>(SectorField parScField) {
      return GearReflection.CreateRawRow<T>(Create(parScField));
    }

    public T Create<T>() {
      return GearReflection.CreateRawRow<T>(Create());
    }

    internal SectorRow(RawTable parRawTable) {
      ndRawTable = parRawTable;
    }

    public RawRow Create() {
      return new RawRow(fwDataTable.NewRow(), true);
    }

    /// <summary>
    /// Fills each field's default by column name. Returns null on failure.
    /// </summary>
    public RawRow Create(SectorField parScField) {
      RawRow result;

      try {
        result = Create();

        foreach (NodeField wiScField in parScField.ArrayDefault()) {
          result[wiScField.atName] = wiScField.atDefault;
        }
      } catch (Exception error) {
        result = null;
        GearModelCore.ShowException(error, Name, "Create");
      }

      return result;
    }

    /// <summary>
    /// parWhere uses DataTable.Select filter syntax. Matches get fresh wrappers rather than cached
    /// ones.
    /// </summary>
    public RawRow[] Select(string parWhere) {
      int wiPos = -1;
      RawRow[] result;

      try {
        DataRow[] wiRowArray = fwDataTable.Select(parWhere);

        result = new RawRow[wiRowArray.Length];

        foreach (DataRow wiRow in wiRowArray) {
          result[wiPos = wiPos + 1] = new RawRow(wiRow);
        }
      } catch (Exception error) {
        result = null;
        GearModelCore.ShowException(error, Name, "Select");
      }

      return result;
    }

    public void ImportRow(RawRow parRow) {
      fwDataTable.ImportRow(parRow.fwDataRow);
    }

    /// <summary>
    /// parKey[0] names the value column and parKey[1] the text column. A blank text name makes the
    /// value column serve as both, so {"Id"," "} loads only Id and pairs each value with itself.
    /// parKey needs at least two entries. Afterwards the table's state data is incremented.
    /// </summary>
    public SectorNode ComboOption(string[] parKey, string parWhere, string parOrderBy) {
      string wiKeyValue, wiKeyText;
      SectorNode result;

      try {
        wiKeyValue = parKey[0].Trim();
        wiKeyText = parKey[1].Trim();

        if (wiKeyText.Length == 0) {
          parKey = new string[] { wiKeyValue };
          wiKeyText = wiKeyValue;
        } else {
          parKey = new string[] { wiKeyValue, wiKeyText };
        }

        RawRow[] wiRow = ndRawTable.ndViewer.ParseTable(true, parKey, parWhere, parOrderBy).scRow.ArrayNode();

        result = new SectorNode();

        foreach (RawRow wiCell in wiRow) {
          ((RawKeyValue)result).Add( wiCell.ValueStr(wiKeyValue), wiCell.ValueStr(wiKeyText) );
        }
        ndRawTable.IncStateData();
      } catch (Exception error) {
        result = null;
        GearModelCore.ShowException(error, Name, "ComboOption");
      }

      return result;
    }

    /// <summary>
    /// Commits pending changes for every row in the table.
    /// </summary>
    public bool Update() {
      fwDataTable.AcceptChanges();
      return true;
    }

    /// <summary>
    /// RemoveAt takes the row out of the collection at once, so later indices shift down by one.
    /// </summary>
    public void Delete(int parIndex) {
      fwDataTable.Rows.RemoveAt(parIndex);
      ndListIndex = null;
    }

    public void Delete(RawRow parRow) {
      fwDataTable.Rows.Remove(parRow.fwDataRow);
      ndListIndex = null;
    }

    /// <summary>
    /// Also bumps the table's state data so that dependents see a change.
    /// </summary>
    public void DeleteAll() {
      fwCollRow.Clear();
      ndListIndex = null;
      ndRawTable.IncStateData();
    }

    /// <summary>
    /// DataRowCollection.Find returns null when no row matches, and the RawRow built here then
    /// wraps that null.
    /// </summary>
    public RawRow Find(object[] parValue) {
      return new RawRow(fwCollRow.Find(parValue));
    }

    public T[] ArrayValue<T>(int parIndex) {
      return ArrayValue<T>(fwDataTable.Columns[parIndex].ColumnName);
    }

    /// <summary>
    /// Collects the column's non-DBNull values across all rows, then converts them to T through
    /// RawIndex.ArrayOf.
    /// </summary>
    public T[] ArrayValue<T>(string parKey) {
      T[] result;

      try {
        RawRow[] wiRows = ArrayNode();
        RawIndex wiIndex = new RawIndex();

        foreach (RawRow wiRow in wiRows) {
          if (Type.GetTypeCode(wiRow.Value(parKey).GetType()) != TypeCode.DBNull) {
            wiIndex.Add(wiRow.Value(parKey));
          }
        }
        result = wiIndex.ArrayOf<T>();
      } catch (Exception error) {
        result = null;
        GearModelCore.ShowException(error, Name, "ArrayValue");
      }

      return result;
    }

    /// <summary>
    /// A start of -1 means the last row. A negative length counts from the end, so -1 runs through
    /// the last row and each further step drops one. Example with 10 rows: start 2 and length -3
    /// gives 6, the end is 8, and rows 2 to 7 are returned.
    /// </summary>
    public RawRow[] ArrayNode(int parStart, int parLength) {
      RawIndex wiIndex = new RawIndex();

      if (parStart == -1) parStart = atLastRowIndex;
      if (parLength  < 0) parLength += ndCount - parStart + 1;
      // Clamps the end to the row count; start 8 with length 5 on 10 rows returns rows 8 and 9.
      if (parStart + parLength > ndCount) {
        parLength = ndCount;
      } else {
        parLength = parStart + parLength;
      }

      for (int wiRow = parStart; wiRow < parLength; wiRow++) {
        wiIndex.Add(this[wiRow]);
      }

      return wiIndex.ArrayOf<RawRow>();
    }

    /// <summary>
    /// Rebuilds the cache when it is missing or when its count differs from the table's row count.
    /// </summary>
    public RawRow[] ArrayNode() {
      RawRow[] result;

      try {
        if (ndListIndex != null && ndListIndex.ndCount == fwCollRow.Count)
          return ndListIndex.ArrayOf<RawRow>();

        ndListIndex = new RawIndex();
        foreach (DataRow wiRow in fwCollRow) {
          ndListIndex.Add(new RawRow(wiRow));
        }
        result = ndListIndex.ArrayOf<RawRow>();
      } catch (Exception error) {
        result = null;
        GearModelCore.ShowException(error, Name, "ArrayNode");
      }

      return result;
    }

    public T[] ArrayOf<T>() {
      T[] result;

      try {
        RawIndex wiIndex = new RawIndex();

        foreach (DataRow wiRow in GearAux.ToArray(fwCollRow)) {
          wiIndex.Add<T>(wiRow);
        }
        result = wiIndex.ArrayOf<T>();
      } catch (Exception error) {
        result = null;
        GearModelCore.ShowException(error, Name, "ArrayOf");
      }

      return result;
    }

    /// <summary>
    /// One wrapper per DataRow, in the same order; used for RawRow's parent and child lookups.
    /// </summary>
    internal static RawRow[] ParseRows(DataRow[] parDataRow) {
      RawRow[] result;

      try {
        result = new RawRow[parDataRow.Length];
        for (int wiPos = 0; wiPos < parDataRow.Length; wiPos++) {
          result[wiPos] = new RawRow(parDataRow[wiPos]);
        }
      } catch (Exception error) {
        result = null;
        GearModelCore.ShowException(error, Name, "ParseRows");
      }

      return result;
    }

    /// <summary>
    /// Places each row's NodeRow object in an array under the key SectorRow, separated by comma and
    /// newline.
    /// </summary>
    public string ParseJSon() {
      string result;

      try {
        RawRow[] wiRows = ArrayNode();
        RawIndex wiIndex = new RawIndex();

        foreach (RawRow wiRow in wiRows) {
          wiIndex.Add(wiRow.ParseJSon());
        }

        result = string.Format("{{ \"{0}\": [{1}] }}", c_sector, wiIndex.Join(", \n"));
      } catch (Exception error) {
        result = null;
        GearModelCore.ShowException(error, Name, "ParseJSon");
      }

      return result;
    }

    public RawXml ParseXml(RawXml parRoot) {
      RawXml result;

      try {
        // GetOrAdd reuses an existing SectorRow element under parRoot.
        result = parRoot.GetOrAdd(c_sector);

        foreach (RawRow wiRow in ArrayNode()) {
          result.NodeAdd(wiRow.ParseXml(result));
        }
      } catch (Exception error) {
        result = null;
        GearModelCore.ShowException(error, Name, "ParseXml");
      }

      return result;
    }

    internal virtual void Close() {
      ndRawTable = null;
      ndListIndex = null;
    }

    /// <summary>
    /// Hands the row at parRow and the table's primary key to the SQL edge's Save. Failures are
    /// only reported, and the return value is always an empty string.
    /// </summary>
    public string dbSave(int parRow, object[] parValue, bool parNew) {
      string result = "";

      try {
        this[parRow].atNewRow = parNew;
        ndRawTable.ndEdgeSql.Save(this[parRow], ndRawTable.scPrimaryKey);
      } catch (Exception error) {
        GearModelCore.ShowException(error, Name, "dbSave");
      }

      return result;
    }
  }
}
