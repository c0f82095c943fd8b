/*
 * Renders data as a WPF Grid of Label cells: one header row of field labels, then one row per
 * record. Cell styles come from the style sector passed to Init. TableData picks the fields, sizes
 * the grid, builds each row as an array of labels, and adds the cells in grid order, swapping row
 * and column when atTransposeData is set. SetGridStyle then gives each label its grid position,
 * its style name and an id such as R_2_C_3. Init(SectorNode) must run first, and the static
 * helpers build and parse those cell ids.
 */
using System;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Axis_Data;
using SOLLALIX.Markup_Core;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Markup_WPF {
    public class XamlTable : XamlGrid {
        // ** ** ** ** ** ** ** ** ** ** ** ** = Fields
        #region for XamlTable
        private const string Name = "XamlTable";
        private const string c_stl_rowheader = "RowHeader";
        private const string c_stl_colheader = "ColHeader";
        private const string c_stl_detail = "Detail";
        private const string c_stl_rowtotal = "RowTotal";
        private const string c_stl_coltotal = "ColTotal";
        private const string c_stl_light = "HighLight";
        /// <summary>
        /// Cached from the ColTotal style's enabled flag. When it is true, the last record is
        /// styled as a column total.
        /// </summary>
        private bool atColTotal;

        /// <summary>
        /// For row 2 and column 3 this gives R_2_C_3. CellRowCol reads the row and column back as
        /// the second and fourth underscore-separated parts.
        /// </summary>
        public const string c_cell_id = "R_{0}_C_{1}";
        /// <summary>
        /// Style names for a row's first cell and its last cell. Each falls back to Detail when its
        /// style is disabled.
        /// </summary>
        private string atRowHeader,atRowTotal;
        #endregion for XamlTable
        // ** ** ** ** ** ** ** ** ** ** ** ** = Fields
        #region public => get,set

        public bool atTransposeData { get; set; }
        /// <summary>
        /// FieldList is also OrderBy 
        /// </summary>
        public string atFieldList { get; set; }
        /// <summary>
        /// Style nodes looked up by id. This is null until Init runs, so any style lookup before
        /// then throws.
        /// </summary>
        public SectorNode scStyle { get; private set; }
        #endregion public => get,set
        #region public => methods
        // ** ** ** ** ** ** ** ** ** ** ** ** = Methods
        public bool TableData(SectorField parScField,IKeyValue[] parKeyValue) {
            bool rsFix = false;
            int itCol, itRow, scRowCount, scColCount;
            string vRowStyleId, vStyleDetail = c_stl_detail;
            string vRowTotal;

            try {
                string[] vNames;
                XamlLabel[] vTd;
                SectorNode scTd;

                NodeField[] vFields;
                // A non-empty atFieldList both chooses and orders the columns. When it is empty,
                // every field in the sector is used.
                if (GearAux.Length(atFieldList) > 0) {
                    vNames = GearAux.SyntaxSplit(atFieldList, true);
                    vFields = parScField.ArrayNode(vNames);
                } else {
                    vFields = parScField.ArrayNode();
                }
                // One extra row is needed for the header. Under transposition, CreateGrid swaps
                // the two counts.
                if (!CreateGrid(parKeyValue.Length + 1, vFields.Length) ) { return rsFix; }
                scTd = new SectorNode();
                vTd = new XamlLabel[vFields.Length]; 
                itCol = 0;
                foreach (NodeField itField in vFields) {
                    vTd[itCol] = TdCreate(itField); itCol++;
                }
                // The header array is stored first, so TdGet reads it back as row 0.
                scTd.Add(scTd.SequentialKey(), vTd);

                itCol = 0;itRow = 0;
                vRowStyleId = atRowHeader;
                vRowTotal = atRowTotal;
                // Taken after CreateGrid, so under transposition these counts describe the swapped
                // grid.
                scRowCount = scRow.ndCount; scColCount = scCol.ndCount;
                foreach (IKeyValue lineKV in parKeyValue) {
                    scTd.Add(scTd.SequentialKey(), vTd=RowAdd(lineKV, vFields, vRowStyleId, vStyleDetail,vRowTotal));
                    // A null array means RowAdd failed, and the method returns false before any
                    // cell is added.
                    if (vTd == null) { return rsFix; }
                    // Without transposition the grid has one row more than there are records, so
                    // scRowCount-3 is the second-to-last record. With 5 records this switches
                    // after record 3, and record 4 is built with ColTotal alignment.
                    if (atColTotal && itRow == scRowCount-3) {
                        vRowStyleId = c_stl_coltotal; vStyleDetail = c_stl_coltotal;
                        vRowTotal = c_stl_coltotal;
                    }
                    itRow++;
                }
                // Cells are appended row by row. When transposed, TdGet swaps the indices, so grid
                // cell (r, c) takes element r of stored row c.
                for (int itRowFix = 0; itRowFix < scRowCount; itRowFix++) {
                    for (int itColFix = 0; itColFix < scColCount; itColFix++) {
                        MarkupAdd("", TdGet(scTd, itRowFix, itColFix));
                    }
                }

                // The result now depends on SetGridStyle, which positions every label added above.
                rsFix = SetGridStyle(scRowCount,scColCount);

            } catch (Exception ex) { GearMarkupCore.ShowException(ex, Name, "TableData"); }
            return rsFix;
        }
        public bool TableData(RawTable parTable, int parRowIni,int parRowEnd) {
            // A positive start shortens the end by the start before ArrayNode is called: rows 5 to
            // 12 become ArrayNode(5, 7).
            if (parRowIni > 0) {
                parRowEnd = parRowEnd - parRowIni;
            }
            SectorField vScField = parTable.scField;
            IKeyValue[] vKeyValue = parTable.scRow.ArrayNode(parRowIni,parRowEnd);
            return TableData(vScField, vKeyValue);
        }
        public bool TableData(RawTable parTable) {
            SectorField vScField = parTable.scField;
            IKeyValue[] vKeyValue = parTable.scRow.ArrayNode();
            return TableData(vScField, vKeyValue);
        }
        #endregion public => methods
        // ** ** ** ** ** ** ** ** ** ** ** ** = Methods
        #region private => methods

        private XamlLabel[] RowAdd(IKeyValue parKeyValue, NodeField[] parField, string parStyleId,string parDetail,string parRowTotal) {
            // Alignment for each cell comes from the style set after the previous cell. The first
            // cell uses the row header style, the last cell uses the row total style, and those
            // between use the detail style. With 4 fields this gives header, detail, detail,
            // total.
            int itCol = -1; string vAlign;
            XamlLabel[] vTdGrid;
            try {
                // Sized by the record's value count, so a record needs at least as many values as
                // there are fields. Otherwise the write throws and the row comes back null.
                vTdGrid = new XamlLabel[parKeyValue.atCount];
                foreach (NodeField itField in parField) {
                    vAlign = StyleById(parStyleId).AlignByType(itField.atDataType);
                    vTdGrid[itCol = itCol + 1] = TdCreate(itField, parKeyValue.FormatValue(itField),vAlign,false);
                    if (itCol == parField.Length - 2) { parStyleId = parRowTotal; } else { parStyleId = parDetail; }
                }


            } catch (Exception ex) { vTdGrid = null; GearMarkupCore.ShowException(ex, Name, "RowAdd"); }
            return vTdGrid;
        }
        private XamlLabel TdGet(SectorNode parScNode, int parRow, int parCol) {
            if (atTransposeData) {
                int temp = parCol;
                parCol = parRow;
                parRow = temp;
            }
            XamlLabel[] vLabel = parScNode.ValueAs<XamlLabel[]>(parRow);
            return vLabel[parCol];
        }
        private XamlLabel TdCreate(NodeField parField) {
            // Header cells show the field's label, aligned as the ColHeader style aligns strings.
            return TdCreate(parField,parField.atLabel, this.StyleById(c_stl_colheader).AlignByType(sollalix_DataType.String),true);
        }
        private XamlLabel TdCreate(NodeField parField, string parValue, string parAlign,bool parIsHeader) {
            XamlLabel rsFix;
            try {
                rsFix = XamlCreate<XamlLabel>(sollalix_MarkupTag.Label, parField.atName);
                // ComboColor data cells show the value in a font-size-2 span and paint the
                // background with it, and an empty value leaves a plain empty span. Image data
                // cells hold an Image sourced from the value. Headers and all other input types
                // show the value as text, and only this default branch sets alignment.
                switch (parField.atInputType) {
                    case sollalix_Input.ComboColor:
                        if (!parIsHeader) { 
                            XamlSpan vSpan = AddSpan(rsFix, parValue);
                            if (parValue.Length > 0) {
                                vSpan.atFontSize = "2";
                                vSpan.atColor = parValue;
                                rsFix.Background(parValue,"1");
                            }
                        } else {
                            AddSpan(rsFix, parValue);
                        }
                        break;
                    case sollalix_Input.Image:
                        if (!parIsHeader) {
                            XamlImage vImage = rsFix.XamlAdd<XamlImage>("", sollalix_MarkupTag.Image, "");
                            vImage.atSource = parValue;
                        } else {
                            AddSpan(rsFix, parValue);
                        }
                        break;
                    default:
                        AddSpan(rsFix, parValue);
                        rsFix.atAlign = parAlign;
                        break;
                }
            } catch (Exception ex) { rsFix = null; GearMarkupCore.ShowException(ex, Name, "TdCreate"); }
            return rsFix;
        }
        private bool CreateGrid(int parRowCount, int parColCount) {
            bool rsFix = false; 
            try {
                if (atTransposeData) {
                    int temp = parRowCount;
                    parRowCount = parColCount;
                    parColCount = temp;
                }
                rsFix = Init(parRowCount, parColCount,true,true);
            } catch (Exception ex) { GearMarkupCore.ShowException(ex, Name, "CreateGrid"); }
            return rsFix;
        }
        private XamlSpan AddSpan(RawMarkup parXaml, string parValue) {
            XamlSpan vSpan=parXaml.XamlAdd<XamlSpan>("", sollalix_MarkupTag.Span, "");
            vSpan.atContent = parValue;
            return vSpan;
        }
        private NodeStyle StyleById(string parId) {
            // Every style read in this class goes through scStyle, which Init sets.
            return scStyle.ValueAs<NodeStyle>(parId);
        }
        /// <summary>
        /// Walks all labels in document order, which TableData made row-major, and derives
        /// positions from running counters. The header row gets ColHeader. Data rows alternate the
        /// suffixes _1 and _2: the first cell gets the row header style, the middle cells Detail_n,
        /// and the last cell the row total style (for row 1: RowHeader_1, Detail_1, RowTotal_1).
        /// When ColTotal is enabled, the whole last row gets ColTotal, including its final cell.
        /// </summary>
        private bool SetGridStyle(int parRowCount, int parColCount) {
            bool rsFix = false;
            bool vIsColTotal; 
            int itRow=0, itCol = -1, itLine = 1; 
            string stDetail = "", stRowHeader = c_stl_colheader;
            XamlLabel[] vTd;
            try {
                vTd = this.SectorOf<XamlLabel>(sollalix_MarkupTag.Label.ToString(), "").ArrayOf<XamlLabel>();
                vIsColTotal = StyleById(c_stl_coltotal).atEnabled;
                foreach (XamlLabel itTd in vTd) {
                    itTd.GridCell(itRow, itCol = itCol + 1);
                    itTd.atStyle = stRowHeader;
                    itTd.atId = string.Format(c_cell_id, itRow, itCol);
                    if (itCol == parColCount - 1) {
                        itCol = -1;
                        stRowHeader = atRowHeader + "_" + itLine;
                        stDetail = "Detail_" + itLine;
                        itRow++;itLine++;
                        if (itLine > 2) { itLine = 1; }

                        if (itRow == parRowCount) {break;}
                        if (vIsColTotal && itRow == parRowCount-1) {stRowHeader=c_stl_coltotal;}
                        // This fires after the counters advance, so it overwrites the style of the
                        // row just finished. itLine has already toggled, so it matches that row's
                        // suffix.
                        if (itRow > 1) { itTd.atStyle = atRowTotal + "_" + itLine; }
                    } else {
                        if (itRow > 0 && (itRow < parRowCount - 1 || !vIsColTotal)) {
                            stRowHeader = stDetail;
                        }
                    }
                }
                rsFix = true;

            } catch (Exception ex) { GearMarkupCore.ShowException(ex, Name, "TableData"); }
            return rsFix;
        }
        /// <summary>
        /// Must run before TableData. It resets atFieldList to empty, so any field list has to be
        /// set after Init.
        /// </summary>
        public bool Init(SectorNode parScStyle) {
            bool rsFix = false;
            try {
                scStyle = parScStyle;
                atFieldList = "";
                atRowHeader = c_stl_rowheader;
                atRowTotal = c_stl_rowtotal;
                if (StyleById(atRowHeader).atEnabled == false) {
                    atRowHeader = c_stl_detail;
                }
                if (StyleById(atRowTotal).atEnabled == false) {
                    atRowTotal = c_stl_detail;
                }
                atColTotal = StyleById(c_stl_coltotal).atEnabled;
                rsFix = true;
            } catch (Exception ex) { GearMarkupCore.ShowException(ex, Name, "Init"); }
            return rsFix;
        }
        #endregion private  => methods
        public XamlTable(RawXml parXml) : base(parXml) { }
        public XamlTable(string parId) : base(parId) { }
        /// <summary>
        /// Keeps the row of an id and replaces its column: R_2_C_3 with column 0 gives R_2_C_0.
        /// </summary>
        public static string CellColFix(string parAddress, int parCol) {
            int[] vRowCol = CellRowCol(parAddress);
            return CellName(vRowCol[0], parCol);
        }
        public static string CellName(int parRow, int parCol) {
            return string.Format(c_cell_id, parRow, parCol);
        }
        /// <summary>
        /// R_2_C_3 splits into R, 2, C and 3. An id with fewer than four parts throws inside the
        /// try, and null is returned.
        /// </summary>
        public static int[] CellRowCol(string parAddress) {
            int[] rsFix;
            try {
                string[] vCell = GearAux.Split(parAddress, "_");
                rsFix = new int[] { GearBase.ParseInt(vCell[1]), GearBase.ParseInt(vCell[3]) };
            } catch (Exception ex) { rsFix = null; GearMarkupCore.ShowException(ex, Name, "CellRowCol"); }
            return rsFix;
        }
    }
}
