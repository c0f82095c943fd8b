/*
 * Builds a new in-memory table that joins the primary and related tables of a RawRelation as an
 * inner, left, right or full join. JoinTable first cleans both table names and then picks a join.
 * The left, right and full joins each create an empty table, add the columns of both sources under
 * their table-name prefix, and fill rows by asking the relation for matching rows. The inner join
 * is a left join that is filtered afterwards through the table's viewer. Any failure is reported
 * through GearModelCore.ShowException.
 */
using System;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Axis_Data {
  public class DataJoin {

    private const string Name = "DataJoin";

    /// <summary>
    /// Returns null when the join type matches none of the four cases or when a step throws.
    /// PrepareTables must run first, because the column prefixes and the inner join's filter both
    /// use the cleaned names and must match each other.
    /// </summary>
    public RawTable JoinTable(RawRelation parRelation, sollalix_JoinType parJoinType) {
      RawTable retValue = null;
      try {
        if (PrepareTables(parRelation) == false) {
          return retValue;
        }
        switch (parJoinType) {
          case sollalix_JoinType.Inner: retValue = InnerJoin(parRelation); break;
          case sollalix_JoinType.Left:  retValue = LeftJoin(parRelation);  break;
          case sollalix_JoinType.Right: retValue = RightJoin(parRelation); break;
          case sollalix_JoinType.Full:  retValue = FullJoin(parRelation);  break;
        }
      } catch (Exception x) {
        GearModelCore.ShowException(x, Name, "JoinTable");
      }
      return retValue;
    }

    /// <summary>
    /// Builds the left join, then keeps only rows where each column from arRelatedColumns, read
    /// under the related table's prefix, is not null, so primary rows without a match drop out. For
    /// columns Code and Qty of table Items, the filter reads "Items_Code Is Not NULL AND Items_Qty
    /// Is Not NULL".
    /// </summary>
    private RawTable InnerJoin(RawRelation parRelation) {
      string   strWhere = "";
      RawTable retValue;
      try {
        retValue = LeftJoin(parRelation, "InnerJoin_");
        foreach (RawColumn parColumn in parRelation.arRelatedColumns()) {
          if (strWhere.Length > 0) {
            strWhere += " AND ";
          }
          strWhere += parRelation.ndRelatedTable.atName + "_" + parColumn.atNameRemoveSpecial + " Is Not NULL";
        }
        retValue.ndViewer.atWhere = strWhere;
        retValue = retValue.ndViewer.ParseTable();
      } catch (Exception x) {
        retValue = null;
        GearModelCore.ShowException(x, Name, "InnerJoin");
      }
      return retValue;
    }

    private RawTable LeftJoin(RawRelation parRelation) {
      return LeftJoin(parRelation, "LeftJoin_");
    }

    /// <summary>
    /// Columns go primary first and related second, so each related row lands right after the
    /// primary row's cells. With primary Orders (2 columns) and related Items (3 columns), the
    /// result has 5 columns. An order with two items yields two rows, and an order with none yields
    /// one row whose last three cells stay null.
    /// </summary>
    private RawTable LeftJoin(RawRelation parRelation, string parBaseJoin) {
      RawTable retValue;
      try {
        retValue = new RawTable(parBaseJoin + parRelation.ndPrimaryTable.atName + "_" + parRelation.ndRelatedTable.atName);
        retValue = JoinColumns(retValue, parRelation.ndPrimaryTable);
        retValue = JoinColumns(retValue, parRelation.ndRelatedTable);
        retValue = PopulateJoin(retValue, parRelation, parRelation.ndPrimaryTable, sollalix_JoinType.Left);
      } catch (Exception x) {
        retValue = null;
        GearModelCore.ShowException(x, Name, "LeftJoin");
      }
      return retValue;
    }

    /// <summary>
    /// Mirrors the left join. Related columns come first and rows are driven by each related row
    /// with its primary matches, so related rows without a match keep null primary cells.
    /// </summary>
    private RawTable RightJoin(RawRelation parRelation) {
      RawTable retValue;
      try {
        retValue = new RawTable("RightJoin_" + parRelation.ndPrimaryTable.atName + "_" + parRelation.ndRelatedTable.atName);
        retValue = JoinColumns(retValue, parRelation.ndRelatedTable);
        retValue = JoinColumns(retValue, parRelation.ndPrimaryTable);
        retValue = PopulateJoin(retValue, parRelation, parRelation.ndRelatedTable, sollalix_JoinType.Right);
      } catch (Exception x) {
        retValue = null;
        GearModelCore.ShowException(x, Name, "RightJoin");
      }
      return retValue;
    }

    private RawTable FullJoin(RawRelation parRelation) {
      RawTable retValue;
      try {
        retValue = LeftJoin(parRelation, "FullJoin_");
        // Related rows without a primary match are appended, with the primary columns left null.
        foreach (RawRow scRow in parRelation.ndRelatedTable.scRow.ArrayNode()) {
          if (parRelation.PrimaryRows(scRow).Length == 0) {
            // The row is as wide as the whole join and starts at the primary column count. In the
            // Orders/Items example, an item with no order fills cells 2 to 4 and leaves 0 and 1
            // null.
            object[] arRow = new object[retValue.scColumn.ndCount];
            scRow.CopyTo(ref arRow, parRelation.ndPrimaryTable.scColumn.ndCount);
            retValue.scRow.Add(arRow);
          }
        }
      } catch (Exception x) {
        retValue = null;
        GearModelCore.ShowException(x, Name, "FullJoin");
      }
      return retValue;
    }

    /// <summary>
    /// Adds one column per source column, named table name, underscore, then the column name with
    /// specials removed, keeping its data type. On an exception it reports the error and returns
    /// the table with the columns added so far.
    /// </summary>
    private RawTable JoinColumns(RawTable parJoinTable, RawTable parSourceTable) {
      try {
        foreach (RawColumn scColumn in parSourceTable.scColumn.ArrayNode()) {
          parJoinTable.scColumn.Add(parSourceTable.atName + "_" + scColumn.atNameRemoveSpecial, scColumn.atDataType);
        }
      } catch (Exception x) {
        GearModelCore.ShowException(x, Name, "JoinColumns");
      }
      return parJoinTable;
    }

    /// <summary>
    /// parRawTable is the driving side. For Left it looks up the related rows of each row, and for
    /// any other type it looks up primary rows. Each driving row gives one output row per match, or
    /// a single row with the other side null when there is none.
    /// </summary>
    private RawTable PopulateJoin(RawTable parJoinTable, RawRelation parRelation, RawTable parRawTable, sollalix_JoinType parJoinType) {
      RawRow[]  arRows;
      try {
        foreach (RawRow scRow in parRawTable.scRow.ArrayNode()) {
          arRows = (parJoinType == sollalix_JoinType.Left ? parRelation.RelatedRows(scRow) : parRelation.PrimaryRows(scRow));
          if (arRows.Length == 0) {
            PopulateJoinRow(parJoinTable, scRow, null);
          }
          foreach (RawRow scJoinRow in arRows) {
            PopulateJoinRow(parJoinTable, scRow, scJoinRow);
          }
        }
      } catch (Exception x) {
        GearModelCore.ShowException(x, Name, "PopulateJoin");
      }
      return parJoinTable;
    }

    /// <summary>
    /// parPrimaryRow is the driving row, which is the related row in a right join. Its values fill
    /// the start of the array, and the match, if any, starts right after the driving row's own cell
    /// count. Cells not copied stay null. Returns false only when an exception was reported.
    /// </summary>
    private bool PopulateJoinRow(RawTable parJoinTable, RawRow parPrimaryRow, RawRow parRelatedRow) {
      bool retValue = false;
      try {
        object[]  scRow    = new object[parJoinTable.scColumn.ndCount];
        parPrimaryRow.CopyTo(ref scRow, 0);
        if (parRelatedRow != null) {
          parRelatedRow.CopyTo(ref scRow, parPrimaryRow.atCount);
        }
        parJoinTable.scRow.Add(scRow);
        retValue = true;
      } catch (Exception x) {
        GearModelCore.ShowException(x, Name, "PopulateJoinRow");
      }
      return retValue;
    }

    /// <summary>
    /// Rewrites both names in place on the relation's own tables, so the change outlives the join.
    /// Always returns true.
    /// </summary>
    private bool PrepareTables(RawRelation parRelation) {
      parRelation.ndRelatedTable.atName = GearBase.RemoveSpecial(parRelation.ndRelatedTable.atName);
      parRelation.ndPrimaryTable.atName = GearBase.RemoveSpecial(parRelation.ndPrimaryTable.atName);
      return true;
    }
  }
}
