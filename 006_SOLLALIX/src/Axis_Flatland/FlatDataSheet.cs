/*
 * Pages a raw table into a rendered grid. VisibleData picks the rows to show, FillDataGrid turns a
 * window of them into a XamlTable, and RenderDataGrid replaces the element with one built from
 * that table, then reattaches the scroll area and the click handler. atPageCurrent and
 * atPageMaxRows define the window, and Init sets atPageMaxRows from the render interface, so it
 * must run before paging. A click on a cell sets the table's current row and forwards an edit
 * command to the stored action. Many methods catch exceptions, report them through ShowException
 * and return false, null, -1 or an empty string.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;
using SOLLALIX.Model_Platform;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;
using SOLLALIX.Platform_Core;
using SOLLALIX.View_Control;
using SOLLALIX.View_Core;
using System;
using System.Threading.Tasks;

namespace SOLLALIX.Axis_Flatland
{
    public class FlatDataSheet : FlatData
    {
        private const string Name = "FlatDataSheet";
        /// <summary>
        /// True when the table's state stamp equals the one taken at the last successful render;
        /// before any render it compares against the default DateTime.
        /// </summary>
        public bool         atIsFresh => atStateData.Equals(ndRawTable.atStateData);
        public int          atRowIni { get; private set; }
        public int          atRowEnd { get; private set; }
        public int          atRowsCount { get; private set; }

        /// <summary>
        /// Zero-based page index; SetCurrentRow multiplies it by the page size.
        /// </summary>
        private int         atPageCurrent;
        /// <summary>
        /// Rows per page, set by Init; while it is zero, PageMove makes no change.
        /// </summary>
        private int         atPageMaxRows { get; set; }

        private DateTime    atStateData { get; set; }

        public RawScrollArea     ndScrollArea { get; private set; }
        private RawGrid     ndGrid { get; set; }
        private XamlTable   ndXamlTable { get; set; }

        /// <summary>
        /// A shared-source table is replaced by its viewer's visible rows, filtered and ordered by
        /// the view's where and order-by; any other table is returned unchanged. Returns null on
        /// failure.
        /// </summary>
        private RawTable    VisibleData(RawDataView parViewer)
        {
            RawTable es;

            try
            {
                es = ndRawTable;
                if (es.atContentType == sollalix_TableSource.Shared)
                {
                    es = es.ndViewer.ParseTable(sollalix_Visible.Visible, parViewer.atWhere, parViewer.atOrderBy);
                }
            }
            catch (Exception ex)
            {
                es = null;
                ShowException(ex, Name, "VisibleData");
            }
            return es;
        }

        /// <summary>
        /// Clamps a requested end row to the table's row count and updates atRowsCount as a side
        /// effect; with 45 rows, a request for 60 gives 45.
        /// </summary>
        private int         PageRowEnd(RawTable parRawTable, int parRowEnd)
        {
            int rgSize = parRowEnd;

            atRowsCount = parRawTable.scRow.ndCount;
            if (rgSize > atRowsCount)
            {
                rgSize = atRowsCount;
            }
            return rgSize;
        }

        /// <summary>
        /// With 45 rows and 20 per page, moving +1 from page 1 gives page 2 and rgIni 40, so rows
        /// 40 to 45 are shown. Moving +1 again gives rgIni 60, which is past 45, so the page
        /// reverts to 2 and nothing is redrawn.
        /// </summary>
        public bool         PageMove(int parInc, RawDataView parViewer)
        {
            bool            exec = false;
            int             rgIni;

            try
            {
                RawTable     rt = VisibleData(parViewer);
                atRowsCount = rt.scRow.ndCount;
                // Returns true with no change when paging is off or every row fits on one page.
                if ((atPageMaxRows == 0) || (atRowsCount < atPageMaxRows))
                {
                    return true;
                }
                atPageCurrent += parInc;
                // A negative step cannot go below the first page.
                if (atPageCurrent < 0)
                {
                    atPageCurrent = 0;
                }
                rgIni = atPageCurrent * atPageMaxRows;
                if (rgIni > atRowsCount)
                {
                    atPageCurrent -= parInc;
                    return true;
                }
                if (FillDataGrid(rt, rgIni))
                {
                    exec = RenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "PageMove");
            }
            return exec;
        }

        /// <summary>
        /// Redraws the current window from the full table, with no view filter applied.
        /// </summary>
        public bool         Refresh()
        {
            bool exec = false;

            if (FillDataGrid(ndRawTable, atRowIni))
            {
                exec = RenderDataGrid();
            }
            return exec;
        }

        /// <summary>
        /// Redraws the current window from the filtered rows. If VisibleData returns null,
        /// FillDataGrid fails on it and returns false.
        /// </summary>
        public bool         Refresh(RawDataView parViewer)
        {
            bool exec = false;

            try
            {
                RawTable runTable = VisibleData(parViewer);
                if (FillDataGrid(runTable, atRowIni))
                {
                    exec = RenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "Refresh");
            }
            return exec;
        }

        public double[]             SerieWidth()
        {
            return ndGrid.ArrayColumnWidth();
        }

        public RawSize              atRenderSize => ndElement.ndRenderSize;

        public int                  atColCount => ndGrid.atColCount;

        public double               ColumnWidth(int parCol)
        {
            return ndGrid.ColumnWidth(parCol);
        }

        /// <summary>
        /// Sets the window from atRowIni to atRowIni plus the page size, clamped to the row count;
        /// for example, a start of 20 with 20 per page gives an end of 40. atRowIni is updated even
        /// if ParseTable then fails.
        /// </summary>
        private bool                FillDataGrid(RawTable parRawTable, int parRowIni)
        {
            bool exec = false;

            try
            {
                atRowIni = parRowIni;
                atRowEnd = PageRowEnd(parRawTable, atRowIni + atPageMaxRows);
                ndXamlTable = ndRender.ParseTable(parRawTable, atRowIni, atRowEnd);
                exec = true;
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "FillDataGrid");
            }
            return exec;
        }

        /// <summary>
        /// The old element is closed first so the new one built at atFlat takes its place. ndGrid
        /// and the state stamp change only when FlatElement succeeds.
        /// </summary>
        public bool                 RenderDataGrid()
        {
            bool exec = false;

            try
            {
                if (ndElement != null)
                {
                    CloseElement();
                }
                exec = FlatElement(ndRender.Parse<RawElement>(ndXamlTable), atFlat);
                if (exec)
                {
                    ndGrid = ndElement.Parse<RawGrid>();
                    // Stamp used by atIsFresh to tell whether the table changed since this render.
                    atStateData = ndRawTable.atStateData;
                }
                if (ndScrollArea != null)
                {
                    ndScrollArea.SetContent(ndGrid);
                }
                // The stored action is bound again so clicks on the new element still reach it.
                if (ndActionCmd != null)
                {
                    SetAction(ndActionCmd);
                }
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "RenderDataGrid");
            }
            return exec;
        }

        /// <summary>
        /// Cells are looked up by the name XamlTable.CellName gives for that row and column;
        /// returns null on failure.
        /// </summary>
        private T FindCell<T>(int parRow, int parCol) where T : RawElement
        {
            string key;
            T cell;

            try
            {
                key = XamlTable.CellName(parRow, parCol);
                cell = ndGrid.FindByName<T>(key);
            }
            catch (Exception ex)
            {
                cell = null;
                ShowException(ex, Name, "FindCell");
            }
            return cell;
        }

        /// <summary>
        /// Finds the enclosing scroll area on first use. If there is none, nothing is sized, but
        /// the method still returns true.
        /// </summary>
        public bool                 ViewerSize(double parWidth, double parHeight)
        {
            if (ndScrollArea == null)
            {
                ndScrollArea = ndElement.Parent<RawScrollArea>();
                if (ndScrollArea == null)
                {
                    return true;
                }
            }
            ndScrollArea.SizeMax(parWidth, parHeight);
            return true;
        }

        public bool                 CreateScroll(double parMaxWidth, double parMaxHeight)
        {
            ndScrollArea = ndElement.Parse<RawGrid>().CreateScroll(parMaxWidth, parMaxHeight);
            return ndScrollArea != null;
        }

        /// <summary>
        /// Subtracts scaled column widths from X, starting at the face's first column, until X goes
        /// negative; the index where that happens is the column. With widths 50 and 80, scale 1 and
        /// X 60, X is 10 after column 0 and -70 after column 1, giving column 1. Rows work the same
        /// way from row 0. A point past every column or row yields the loop's end index. The result
        /// is built from the row index, then the column index.
        /// </summary>
        public RawPoint             GetRowColByClick(DiceFace parFace, RawPoint parPoint)
        {
            int         ic;
            int         ir;
            int         icMax;
            int         irMax;
            RawPoint    rc;

            try
            {
                icMax = parFace.atColumnInit + parFace.atColumnCount;
                for (ic = parFace.atColumnInit; ic < icMax; ic++)
                {
                    parPoint.X -= ndGrid.ColumnWidth(ic) * parFace.atScaleX;
                    if (parPoint.X < 0)
                    {
                        break;
                    }
                }

                irMax = ndGrid.atRowCount;
                for (ir = 0; ir < irMax; ir++)
                {
                    parPoint.Y -= ndGrid.RowHeight(ir) * parFace.atScaleY;
                    if (parPoint.Y < 0)
                    {
                        break;
                    }
                }
                rc = new RawPoint(ir, ic);
            }
            catch (Exception ex)
            {
                rc= new RawPoint();
                ShowException(ex, Name, "GetRowColByClick");
            }
            return rc;
        }

        /// <summary>
        /// Scans rows in order up to the current viewer's count and compares the given column's
        /// value to strKey; returns the first match or -1. On an exception it returns the index it
        /// had reached.
        /// </summary>
        public int                  SearchRow(string strKey, int parCol)
        {
            bool sucess = false;
            int ri = 0;

            try
            {
                for (ri = 0; ri < ndRawTable.ndViewerCur.ndCount; ri++)
                {
                    sucess = ndRawTable[ri].Value(parCol).Equals(strKey);
                    if (sucess)
                    {
                        break;
                    }
                }
                if (!sucess)
                {
                    ri = -1;
                }
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "SearchRow");
            }
            return ri;
        }

        /// <summary>
        /// Gives every column the same width: a resolution X of 900 over 3 columns sets each to
        /// 300.
        /// </summary>
        public bool                 ResizeColumns(RawPoint parResolution)
        {
            bool exec = false;

            try
            {
                int cols = ndGrid.atColCount;
                double width = parResolution.X / cols;
                exec = ndGrid.SetColWidth(width);
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "ResizeColumns");
            }
            return exec;
        }

        /// <summary>
        /// Takes a grid row index, so it counts the grid's own rows rather than table rows. Cells
        /// that are not found give empty strings.
        /// </summary>
        public string[]             ArrayValue(int parRowId)
        {
            string[] av = new string[ndGrid.atColCount];
            for (int id = 0; id < av.Length; id++)
            {
                av[id] = CellValue(parRowId, id);
            }
            return av;
        }

        public string               CellValue(int parRow, int parCol)
        {
            string value = string.Empty;
            try
            {
                RawLabel cell = FindCell<RawLabel>(parRow, parCol);
                if (cell != null)
                {
                    value = cell.atValue;
                }
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "CellValue");
            }
            return value;
        }

        /// <summary>
        /// Copies every grid row from row 0 as tab-separated values, joined by newlines.
        /// </summary>
        public void                 CopyText()
        {
            try
            {
                string[] av = new string[ndGrid.atRowCount];
                for (int id = 0; id < av.Length; id++)
                {
                    av[id] = string.Join("\t", ArrayValue(id));
                }
                GearClipboard.SetCleanText(string.Join("\n", av));
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "CopyText");
            }
        }

        public int                  GetCurrentRow()
        {
            return ndRawTable.atCurRowIndex;
        }

        /// <summary>
        /// Converts a clicked cell name to an absolute table row: page times page size plus the
        /// cell's grid row minus one, since grid row 1 holds the first data row. For page 2, 20
        /// rows per page and cell row 3, the result is 40 + 3 - 1 = 42.
        /// </summary>
        private bool                SetCurrentRow(string parCellName)
        {
            bool ok = false;

            try
            {
                ndRawTable.atCurRowIndex = atPageCurrent * atPageMaxRows + XamlTable.CellRowCol(parCellName)[0] - 1;
                ok = true;
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "SetCurrentRow");
            }
            return ok;
        }

        /// <summary>
        /// Fills the grid data synchronously and then wraps the result; nothing is rendered.
        /// </summary>
        public async Task<bool>     FillDataAsync()
        {
            return await GearAsync.WaitBool(FillDataGrid(ndRawTable, atRowIni));
        }

        /// <summary>
        /// Caller's click handler, kept so RenderDataGrid can bind it again after rebuilding.
        /// </summary>
        private ActionEvent     ndActionCmd { get; set; }

        /// <summary>
        /// The command's atAction carries the clicked cell name. Once the current row is set, the
        /// action becomes the grid-edit button, the sheet is attached if the command has no flat,
        /// and the stored handler runs. If no handler is stored, the call throws and false is
        /// returned.
        /// </summary>
        private bool            ActGridClick(DiceCommand parCommand)
        {
            bool exec = false;

            try
            {
                if (SetCurrentRow(parCommand.atAction))
                {
                    parCommand.SetAction(hcFormButton.tbarGridEdit);
                    if (parCommand.GetFlat<DiceFlat>() == null)
                    {
                        parCommand.SetFlat(this);
                    }
                    exec = ndActionCmd(parCommand);
                }
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "ActGridClick");
            }
            return exec;
        }

        /// <summary>
        /// ActGridClick is passed as both handlers to MouseClick, so the element's clicks go
        /// through it before reaching parActEvent.
        /// </summary>
        public bool             SetAction(ActionEvent parActEvent)
        {
            bool exec = false;

            try
            {
                ndActionCmd = parActEvent;
                var xEvList = new ActionEvent(ActGridClick);
                exec = ndElement.MouseClick(xEvList, xEvList);
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "SetAction");
            }
            return exec;
        }

        public double[] arRowHeight => ndGrid.ArrayRowHeight();

        /// <summary>
        /// Maps the current table row to a grid row as current minus atRowIni plus one, clamped
        /// between 1 and the last grid row. With current 42 and atRowIni 40, grid row 3 is lit.
        /// Every cell in that row gets the HighLight style, and a missing cell throws and stops the
        /// loop.
        /// </summary>
        public void     HighLightRow()
        {
            try
            {
                int rowLit = ndRawTable.atCurRowIndex - atRowIni + 1;
                int rowMax = ndGrid.atRowCount;
                int colMax = ndGrid.atColCount;
                if (rowLit < 1)
                {
                    rowLit = 1;
                }
                else if (rowLit > (rowMax - 1))
                {
                    rowLit = rowMax - 1;
                }
                NodeStyle nsLit = ndRender.GetStyle("HighLight");
                for (int ic = 0; ic < colMax; ic++)
                {
                    RawLabel cell = FindCell<RawLabel>(rowLit, ic);
                    cell.HighLight(nsLit);
                }
            }
            catch (Exception ex)
            {
                ShowException(ex, Name, "HighLightRow");
            }

        }
        /// <summary>
        /// Must run before paging, since it sets the page size from the render interface.
        /// </summary>
        public bool Init(DiceRender parRender)
        {
            ndRender = parRender;
            atPageMaxRows = ndRender.scInterface.atMaxDataRows;
            return true;
        }

        /// <summary>
        /// Uses the base name "datasheet" and starts at page 0, row 0.
        /// </summary>
        public FlatDataSheet(RawTable parTable) : base("datasheet", parTable)
        {
            atRowIni = atRowEnd = atPageCurrent = 0;
        }

        /// <summary>
        /// The scroll area is disconnected and released before the base closes.
        /// </summary>
        public override void    Close()
        {
            ndScrollArea?.Disconnect();
            ndScrollArea = null;

            base.Close();
        }
    }
}
