/*
 * Reads one ODS sheet. The constructor gathers the table:table-row children into scSheetData, and
 * ArrayValue turns one row into an object array by passing each child node through Cell.
 * ArrayTitle and GetSectorField derive the column names from row 0. ParseDataTable combines the
 * fields and rows into a RawTable, and its data rows begin after row 0 when that row is used as
 * the title row.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using System;

namespace SOLLALIX.Model_Xml {
	public class SheetODS : RawXml {
		private const string Name = "SheetODS";
		private SectorNode scSheetData;
		internal const string c_id = "table:name";
		internal const string c_node = "table:table";

		public string[] ArrayTitle(bool parFirstLineAsTitle) {
			try {
				if (parFirstLineAsTitle) {
					var xa = ArrayValue(0);
					var ret = new string[xa.Length];
					for (int i = 0; i < xa.Length; i++) ret[i] = Convert.ToString(xa[i]);
					return ret;
				} else {
					// Only the cell count of row 0 is used here, so a row with 3 cells gives
					// Col_0, Col_1 and Col_2.
					var ret = new string[ArrayValue(0).Length];
					for (int i = 0; i < ret.Length; i++) ret[i] = $"Col_{i}";
					return ret;
				}
			} catch (Exception e) {
				// The error is reported and null is returned, so callers must check for null
				// instead of catching an exception.
				GearModelCore.ShowException(e, Name, "ArrayTitle");
				return null;
			}
		}

		public string[] ArrayFormat(int parRow) {
			return null;
		}

		public Type[] ArrayType(int parRow) {
			return null;
		}

		internal sollalix_DataType[] ArrayEnumType(int parRow) {
			return null;
		}

		public object[] ArrayValue(int parRow) {
			try {
				RawXml xnRow = RowNode(parRow);
				// One cell for each child of the row.
				object[] r = new object[xnRow.ndCount];
				for (int i = 0; i < r.Length; i++) r[i] = Cell(xnRow[i]);
				return r;
			} catch (Exception e) {
				GearModelCore.ShowException(e, Name, "ArrayValue");
				return null;
			}
		}

		public RawTable ParseDataTable(bool parGetTitle, int parMaxStrLength) {
			try {
				int r = 0;
				// Row 0 is skipped when it holds titles. With 5 rows and parGetTitle true, rows 1
				// to 4 become data.
				if (parGetTitle) r = 1;
				RawTable ret = new RawTable(atSheetName);
				ret.SetField(GetSectorField(parGetTitle));
				ret.scColumn.Add(ret.scField);
				for (int i = r; i < scSheetData.ndCount; i++) ret.scRow.Add(ArrayValue(i));
				return ret;
			} catch (Exception e) {
				GearModelCore.ShowException(e, Name, "ParseDataTable");
				return null;
			}
		}

		public string atSheetName {
			get { return ndXmlKeyValue.ValueStr(c_id); }
		}

		public int atRowCount { get { return scSheetData.ndCount; } }

		private RawXml RowNode(int parRow) { return scSheetData.ValueAs<RawXml>(parRow); }

		public object Cell(RawXml parCell) {
			//<table:table-cell office:value-type="string">
			//	<text:p>string</text:p>
			//</table:table-cell>

			//<table:table-cell office:value-type="float" office:value="123.5">
			//	<text:p>123.50</text:p>
			//</table:table-cell>

			object ret = parCell.atContent;
			// The office:value-type attribute picks the conversion, starting from the cell's
			// content text.
			switch (parCell.ndXmlKeyValue["office:value-type"]) {
				case "date":
					ret = GearBase.ParseDateTime(ret);
					break;
				case "float":
					ret = GearBase.ParseDbl(ret, true);
					break;
				case "string":
					ret = parCell.atContent;
					break;
				// A "b" cell keeps its raw content text unchanged.
				case "b":
					break;
				// Any type not listed here yields an empty string.
				default:
					ret = "";
					break;
			}
			return ret;
		}

		private SectorField GetSectorField(bool parFirstLineAsTitle) {
			try {
				int r = 0; if (parFirstLineAsTitle) r = 1;
				SectorField ret = new SectorField();
				string[] xa = ArrayTitle(parFirstLineAsTitle);
				string[] xFm = ArrayFormat(r);
				sollalix_DataType[] xType = ArrayEnumType(r);
				for (int i = 0; i < xa.Length; i++) {
					// The title with special characters removed becomes the field name, and the
					// original title becomes its label.
					NodeField xc = new NodeField(GearBase.RemoveSpecial(xa[i])) { atLabel = xa[i], atDataType = xType[i], atFormat = xFm[i] };
					ret.Add(xc);
				}
				return ret;
			} catch (Exception e) {
				GearModelCore.ShowException(e, Name, "GetSectorField");
				return null;
			}
		}

		public SheetODS(RawXml parRawXml) : base(parRawXml) {
			// Rows are collected without a key and are read back only by index through RowNode.
			scSheetData = SectorOf<RawXml>("table:table-row", "", "");
		}
	}
}
