namespace SOLLALIX.Model_Xml {
	using System;
	using System.Threading.Tasks;
	using System.Text.RegularExpressions;
	using SOLLALIX.Axis_Data;
	using SOLLALIX.Model_AppXml;
	using SOLLALIX.Model_Collection;
	using SOLLALIX.Model_Core;
	using SOLLALIX.Model_Const;

	/// <summary>
	/// One worksheet read into a RawTable, using the workbook's shared strings, styles and number
	/// formats.
	/// </summary>
	public class SheetXlsx : RawXml {
		// S t r i n g   C o n s t a n t
		private const string Name = "SheetXlsx";
		private bool atGetTitle;
		private bool atGetType;
		private int atMaxStrLen;

		// N o d e
		public RawXml ndDimension { get { return this["dimension"]; } }
		public RawXml ndSheetData { get { return this["sheetData"]; } }

		// F a c t o r i e s
		private RawKeyValue ndFmtList;
		private RawXml ndSST;		// Shared String TAble
		private RawXml ndStyle; // Style

		// A t t r i b u t e s
		public string atName { get; private set; }

		// M E T H O D
		public RawTable ParseRawTable(bool parGetTitle, bool parGetType, int parMaxStrLen) {
			return Parse<RawTable>(parGetTitle, parGetType, parMaxStrLen);
		} // ParseRawTable...

		internal async Task<T> ParseAsync<T>(bool parGetTitle, bool parGetType, int parMaxStrLen) where T : RawTable {
			int liStart = 0;				// Loop Start
			T retValue = null;			// Parse RawTable...
			RawXml[] larRowList;		// Array of Data Node (<row>)
			try {
				// Initial...
				atGetTitle = parGetTitle;
				atGetType = parGetType;
				atMaxStrLen = parMaxStrLen;
				// With titles on, row 0 holds the labels, so data starts at row 1.
				if (atGetTitle) { liStart = 1; } // if Get Title, Begin at Second Row...
				retValue = (T)GearReflection.CreateRawTable<RawTable>(atName); // as RawTable
				// Field types and formats come from the first data row only; later rows follow
				// them.
				retValue.SetField(GetSectorField()); // Title and Field Type...
				retValue.scColumn.Add(retValue.scField);
				larRowList = ndSheetData.ArrayNode(); // Row1 + Title + Data...
				// ParseAsync and Parse run the same loop; they differ only in awaiting SaveRow.
				for(int liRow = liStart; liRow < larRowList.Length; liRow++) {
					RawXml[] larCel = larRowList[liRow].ArrayNode();
					RawRow loData = retValue.scRow.Create(); // Data Row...
					foreach(RawXml loCel in larCel) {
						if (retValue.scField[ColRef(loCel)] == null) { continue; } // Column not in row 0...
						object loValue = Cell(loCel); // by Parse Data Type...
						// A blank number cell falls back to its column's default value rather than
						// null.
						if (loValue == null) { loValue = GearAux.TypeDefault(retValue.scField[ColRef(loCel)].atDataType); }
						loData.SetValue(ColRef(loCel), loValue);
					}
					await GearAsync.WaitBool(loData.SaveRow()); // Add to Table...
				} // for each Row...
			} catch (Exception aoException) {
				retValue = null;
				GearModelCore.ShowException(aoException, Name, "Parse", atName);
			}
			return retValue;
		} // ParseAsync...

		internal T Parse<T>(bool parGetTitle, bool parGetType, int parMaxStrLen) where T : RawTable {
			int liStart = 0;				// Loop Start
			T retValue = null;			// Parse RawTable...
			RawXml[] larRowList;		// Array of Data Node (<row>)
			try {
				// Initial...
				atGetTitle = parGetTitle;
				atGetType = parGetType;
				atMaxStrLen = parMaxStrLen;
				if (atGetTitle) { liStart = 1; } // if Get Title, Begin at Second Row...
				retValue = (T)GearReflection.CreateRawTable<RawTable>(atName); // as RawTable
				retValue.SetField(GetSectorField()); // Title and Field Type...
				retValue.scColumn.Add(retValue.scField);
				larRowList = ndSheetData.ArrayNode(); // Row1 + Title + Data...
				for(int liRow = liStart; liRow < larRowList.Length; liRow++) {
					RawXml[] larCel = larRowList[liRow].ArrayNode();
					RawRow loData = retValue.scRow.Create(); // Data Row...
					foreach(RawXml loCel in larCel) {
						if (retValue.scField[ColRef(loCel)] == null) { continue; } // Column not in row 0...
						object loValue = Cell(loCel); // by Parse Data Type...
						if (loValue == null) { loValue = GearAux.TypeDefault(retValue.scField[ColRef(loCel)].atDataType); }
						loData.SetValue(ColRef(loCel), loValue);
					}
					loData.SaveRow(); // Add to Table...
				} // for each Row...
			} catch (Exception aoException) {
				retValue = null;
				GearModelCore.ShowException(aoException, Name, "Parse", atName);
			}
			return retValue;
		} // Parse...

		public SectorField GetSectorField() {
			int loIdx, liStart = 0;
			SectorField retValue;
			try {
				if (atGetTitle) { liStart = 1; }
				retValue = new SectorField();
				// Column letters come from row 0, so a cell missing there leaves its column out of
				// the field list, and the rows' cells in it are skipped.
				string[] larCol = ColRef(0);						// Get Column
				string[] larTitle = ArrayTitle();				// Get Title
				sollalix_DataType[] larType;
				// Without type detection every entry starts as None and becomes String below.
				if (atGetType) { larType = ArrayType(liStart, larCol); } else { larType = new sollalix_DataType[larCol.Length]; }
				string[] larFmt = ArrayFormat(liStart, larCol); // Get Data Format
				for(loIdx = 0; loIdx < larCol.Length; loIdx++) {
					if (larType[loIdx] == sollalix_DataType.None) { larType[loIdx] = sollalix_DataType.String; }
					// "General" becomes "N" for numbers and the empty string for any other type.
					if (GearAux.IsEqualStr(larFmt[loIdx], "General")) {
						switch (larType[loIdx]) {
							case sollalix_DataType.Integer:
							case sollalix_DataType.Double:
							case sollalix_DataType.Decimal:
								larFmt[loIdx] = "N";
								break;
							default:
								larFmt[loIdx] = "";
								break;
						}
					}
					NodeField loField = new NodeField(larCol[loIdx]) {
						atLabel = larTitle[loIdx],
						atDataType = larType[loIdx],
						atFormat = larFmt[loIdx],
					}; // New Column...
					retValue.Add(loField);
				} // Create Column
			} catch (Exception aoException) {
				retValue = null;
				GearModelCore.ShowException(aoException, Name, "GetSectorField");
			}
			return retValue;
		} // GetSectorField...

		public string[] ArrayTitle() {
			string[] retValue;
			try {
				if (atGetTitle) {
					object[] larValue = ArrayValue(0);
					retValue = new string[larValue.Length];
					for (int liField = 0; liField < retValue.Length; liField++) { retValue[liField] = Convert.ToString(larValue[liField]); }
				} else {
					retValue = new string[ArrayValue(0).Length];
					for (int liField = 0; liField < retValue.Length; liField++) {
						// Example: three cells give Col_0, Col_1, Col_2.
						retValue[liField] = string.Format("Col_{0}", liField);
					}
				}
			} catch (Exception aoException) {
				retValue = null;
				GearModelCore.ShowException(aoException, Name, "ArrayTitle");
			}
			return retValue;
		} // ArrayTitle...

		public object[] ArrayValue(int parRow) {
			object[] retValue;
			int liCol = -1;
			try {
				RawXml[] larCell = ArrayCell(parRow);
				retValue = new object[larCell.Length];
				foreach (RawXml loCell in larCell) {
					retValue[liCol = (liCol + 1)] = Cell(loCell);
				}
			} catch (Exception aoException) {
				retValue = null;
				GearModelCore.ShowException(aoException, Name, "ArrayValue");
			}
			return retValue;
		} // ArrayValue(parRow)...

		internal sollalix_DataType[] ArrayType(int parRow, string[] parCol) {
			sollalix_DataType[] retValue;
			try {
				RawKeyValue loCell = new RawKeyValue();
				// Each column starts as String; columns missing from the sampled row keep it.
				foreach (string lsRef in parCol) { loCell.Add(lsRef, sollalix_DataType.String); } // Init Each Col Type...
				loCell.Update(ArrayType(parRow));
				retValue = loCell.ArrayOf<sollalix_DataType>();
			} catch (Exception aoException) {
				retValue = null;
				GearModelCore.ShowException(aoException, Name, "ArrayType");
			}
			return retValue;
		} // ArrayType(parRow)...

		internal RawKeyValue ArrayType(int parRow) {
			RawKeyValue retValue;
			try {
				RawXml[] larCell = RowNode(parRow).ArrayNode();
				retValue = new RawKeyValue();
				foreach (RawXml node in larCell) {
					retValue.Add(ColRef(node), CellType(node));
				}
			} catch (Exception aoException) {
				retValue = null;
				GearModelCore.ShowException(aoException, Name, "ArrayType");
			}
			return retValue;
		} // ArrayType(parRow)...

		private string[] ArrayFormat(int parRow, string[] parCol) {
			string[] retValue;
			try {
				RawKeyValue loFormat = new RawKeyValue();
				// Null Base Format...
				foreach (string lsRef in parCol) { loFormat.Add(lsRef, ""); }
				foreach (RawXml loCell in ArrayCell(parRow)) {
					// Only columns present in the sampled row get a format; the rest stay empty.
					loFormat.SetValue(ColRef(loCell), CellFormat(loCell));
				}
				retValue = loFormat.ArrayOf<string>();
			} catch (Exception aoException) {
				retValue = null;
				GearModelCore.ShowException(aoException, Name, "ArrayFormat");
			}
			return retValue;
		} // ArrayFormat...

		public object Cell(int parRow, int parCol) { return Cell(RowNode(parRow)[parCol]); }
		public object Cell(RawXml parCell) {
			object retValue;
			try {
				// Reads the v child if present, else the cell's own text.
				retValue = (parCell["v"] != null ? parCell["v"].atContent : parCell.atContent);
				switch (RawType(parCell)) {
					case "b":
						retValue = (retValue.ToString() != "0");
						break;
					case "d":
						// A date is held as an OLE Automation serial; for example 1.5 gives 31 Dec
						// 1899 at 12:00.
						if (GearAux.Length(retValue) == 0) { retValue = null; break; }
						retValue = DateTime.FromOADate(GearBase.ParseDbl(retValue, true));
						break;
					case "n":
						if (GearAux.Length(retValue) == 0) { retValue = null; break; }
						retValue = GearBase.ParseDbl(retValue, true);
						break;
					case "s":
						retValue = GetSharedString(GearBase.ParseInt(retValue));
						// A limit of 0 or 1 disables cutting; otherwise text longer than the limit
						// is cut to that many characters.
						if (atMaxStrLen > 1) { // Parse Max Str Len = 1 (no text)...
							string lsText = retValue.ToString();
							if (lsText.Length > atMaxStrLen) {
								retValue = lsText.Substring(0, atMaxStrLen);
							}
						}
						break;
					case "str": // Formula String Result...
						retValue = (retValue == null ? "" : retValue.ToString());
						break;
					case "inlineStr":
						retValue = (parCell["is"] != null && parCell["is"]["t"] != null ? parCell["is"]["t"].atContent : "");
						break;
					default: // Others as String...
						// Any other t value, error strings included, reads as empty.
						retValue = ""; // as empty
						break;
				} // depend on Data Mask...
			} catch (Exception aoException) {
				retValue = null;
				GearModelCore.ShowException(aoException, Name, "Cell");
			}
			return retValue;
		} // Cell...

		private RawXml CellNode(int parRow, int parCol) { return RowNode(parRow)[parCol]; }

		private string GetSharedString(int parIndex) {
			string retValue;
			try {
				RawXml SST = ndSST[parIndex]["r"];
				// Rich text entries keep their text under an r run; only the first run's t is
				// read.
				if (SST == null) { SST = ndSST[parIndex]; } // Connect Along...
				retValue = SST["t"].atContent;
			} catch (Exception aoException) {
				retValue = null;
				GearModelCore.ShowException(aoException, Name, "GetSharedString");
			}
			return retValue;
		} // GetSharedString...

		private string[] ColRef(int parRow) { return ColRef(ArrayCell(parRow)); }
		private string[] ColRef(RawXml[] parCell) {
			int liIdx = -1;
			string[] retValue = new string[parCell.Length];
			foreach (RawXml loCell in parCell) {
				retValue[liIdx = (liIdx + 1)] = ColRef(loCell);
			}
			return retValue;
		} // ColRef...
		private string ColRef(RawXml parCell) {
			// Strips the row number, so "B12" gives column "B".
			return GearRegExp.RemoveDigit(Cellref(parCell));
		} // ColRef...

		private string Cellref(RawXml parCell) {
			return parCell.ValueStr("r");
		} // Cellref...

		private RawXml[] ArrayCell(int parRow) { return RowNode(parRow).ArrayNode(); }
		private RawXml RowNode(int parRow) {
			return ndSheetData[parRow];
		} // Row...

		private sollalix_DataType CellType(RawXml parCell) {
			sollalix_DataType retValue = sollalix_DataType.None;
			switch (RawType(parCell)) {
				case "b":
					retValue = sollalix_DataType.Logical; break;
				case "d":
					retValue = sollalix_DataType.DateTime; break;
				case "n":
					retValue = sollalix_DataType.Double; break;
				case "s":
					retValue = sollalix_DataType.String; break;
			}
			return retValue;
		} // CellType...

		private string RawType(RawXml parCell) {
			// A missing t attribute means a number, the default for spreadsheet cells.
			string retValue = "n";
			try {
				if (parCell.ndXmlKeyValue.ExistKey("t")) { retValue = parCell.ValueStr("t"); }
				// A number whose format holds D, M or Y is treated as a date.
				if (retValue == "n") { if (IsDateFormat(CellFormat(parCell))) retValue = "d"; }
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "RawType"); }
			return retValue;
		} // RawType...

		private bool IsDateFormat(string parFormat) {
			bool retValue = false;
			try {
				if (parFormat == null) { return retValue; }
				string lcText = parFormat.ToUpper();
				// This test is loose: any format with those letters, such as a month-only one,
				// counts as a date.
				if (lcText.Contains("D")) { return true; }
				if (lcText.Contains("M")) { return true; }
				retValue = lcText.Contains("Y");
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "IsDateFormat"); }
			return retValue;
		} // IsDateFormat...

		public string CellFormat(int parRow, int parCol) { return CellFormat(CellNode(parRow, parCol)); }
		private string CellFormat(RawXml parCell) {
			int loFormat = -1;
			string retValue = "";
			try {
				// The s attribute is an index into cellXfs in the style sheet, not a format id.
				if (parCell.ndXmlKeyValue.ExistKey("s")) { loFormat = parCell.ValueInt("s"); }
				if (loFormat > -1) { retValue = FormatNum(loFormat); }
				if (retValue.Length > 0) { retValue = translateMask(retValue); }
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "CellFormat"); }
			return retValue;
		} // CellFormat...

		private string FormatNum(int parXfsId) {
			string retValue = "";
			try {
				retValue = FmtNum(ndStyle["cellXfs"][parXfsId].ValueStr("numFmtId"));
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "FormatNum"); }
			return retValue;
		} // FormatNum.

		private string FmtNum(string parFmtId) {
			// Only formats in ndFmtList can be found; any other id throws, and FormatNum reports
			// it and returns "".
			return ndFmtList.ValueAs<RawXml>(parFmtId).ValueStr("formatCode");
		} // FmtNum...

		private string translateMask(string parMask) {
			try {
				// Only the first section of the mask is kept; sections are separated by ";" alone.
				parMask = parMask.Split(';')[0]; // Remove any colour...
				parMask = System.Text.RegularExpressions.Regex.Replace(parMask, "_.", ""); // "_x" pads the width of x
				parMask = parMask.Replace("-", "");
				parMask = parMask.Replace("*", "");
				parMask = parMask.Replace("D", "d");
				parMask = parMask.Replace("Y", "y");
				// An m run right after a colon means minutes; every other m is read as a month
				// and becomes M.
				parMask = Regex.Replace(parMask, "(?<!:m*)m", "M"); // Minute Setting...
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "translateMask"); }
			return parMask;
		} // translateMask...

		// C o n s t r u c t o r
		public SheetXlsx(RawXml parRawXml, string parSheetName, RawXml parSST, RawXml parStyle, RawKeyValue parFmtList) : base(parRawXml) {
			atName = parSheetName;		// Sheet Name from Workbook
			ndSST = parSST;						// Shared String Table
			ndStyle = parStyle;				// Style Sheet, for Data Presentation...
			ndFmtList = parFmtList;		// Data Presentation
		}	// SheetXlsx...
	}
}
