/*
 * Shows a table's data sheet inside a scrolled grid, pages through it and keeps the user's where
 * and order criteria for the table's user viewer. FilterAndSortCriteria reads the clauses from a
 * prompt, stores them in atWhere and atOrderBy and applies them with SetUserViewer.
 * RefreshDataSheet redraws the sheet from the current viewer. GridPageMove moves the sheet and
 * then rewrites the status text through PageInfo. FormContent builds the sheet's scroll area only
 * once and places it in grid cell (1,1), and Resize sizes the sheet's viewer to the space left for
 * it.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Cube_Const;
using SOLLALIX.Cube_Exception;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_2D;
using SOLLALIX.View_Const;
using System;
using z_SOLLALIX.Deprecated;
using HyperCube.Scene;


namespace SOLLALIX.Axis_Flatland.Form
{
    public class FlatDataGrid : FlatForm
    {
        #region AxisData Method
        #region NodeData

        private const string Name = "FlatDataGrid";

        /// <summary>
        /// The `as` cast yields null when ndLandApp is not a HyperApplication, so reading axDesktop
        /// would then throw.
        /// </summary>
        protected AxisDesktop axDesktop => (ndLandApp as HyperApplication).axDesktop;

        public LandDataTable ndLandTable => ndRawTable as LandDataTable;

        /// <summary>
        /// Every read goes through the table's CreateOrGetDataSheet; this form keeps no sheet field
        /// of its own.
        /// </summary>
        internal FlatDataSheet ndDataSheet => ndLandTable.CreateOrGetDataSheet();

        private SollaLixInteract ndSollaLixInteract => ndLandTable.ndCurrentScene.ndSollaLixInteract;
        #endregion

        public bool atFiltered { get; set; }

        internal bool atHighLightRow => ndKeyValue.ValueBool("GridHighLightRow");

        /// <summary>
        /// atOrderBy and atWhere hold the criteria last taken by FilterAndSortCriteria; GetTable
        /// reads them.
        /// </summary>
        public string atOrderBy { get; protected set; }
        public string atWhere { get; protected set; }

        public override bool Resize(ResizeCommand parCommand)
        {
            var success = false;
            try
            {
                // Measures the grid again first, so the column width and bars read below are
                // current.
                ndGrid.RefreshMeasure();
                // The height is bounded by the bottom toolbar and the form title; the width is
                // bounded using grid column 0's width.
                var wMaxHeight = parCommand.MaxHeight(ndTBarBottom, ndFormTitle);
                var wMaxwidth = parCommand.MaxWidth(ndGrid.ColumnWidth(0));
                success = ndDataSheet.ViewerSize(wMaxwidth, wMaxHeight);
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "Resize");
            }
            return success;
        }

        public override bool KeyDown(DiceCommand parCommand)
        {
            var success = false;
            try
            {
                // Keys other than these two leave success false and the key uncancelled.
                switch (parCommand.atKey)
                {
                    // Ctrl+. and Ctrl+, (LandScreen.KeyDownCtrl hands them to the desktop's current
                    // flat) step the result to the next or previous page and cancel the key.
                    case sollalix_Key.OemPeriod:
                        success = (this as DesktopResult).FilterAction(new DiceCommand(hcFormButton.cmPageNext));
                        // The key is cancelled even when FilterAction returns false.
                        parCommand.atCancel = true;
                        break;

                    case sollalix_Key.OemComma:
                        success = (this as DesktopResult).FilterAction(new DiceCommand(hcFormButton.cmPagePrev));
                        parCommand.atCancel = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "KeyDown");
            }
            return success;
        }
        #endregion

        #region FlatDataGrid Method
        public T[] ArrayNode<T>() => ndLandTable.ndViewerUser.ArrayNode<T>();

        /// <summary>
        /// Parses the viewer with FormFilter visibility and the stored where and order, which may
        /// be null before any criteria are set.
        /// </summary>
        public RawTable GetTable() => ndLandTable.ndViewer.ParseTable(sollalix_Visible.FormFilter, atWhere, atOrderBy);

        public bool GridPageMove(int parInc)
        {
            var success = false;
            try
            {
                // If the sheet refuses the move, the status text is left alone and false is
                // returned.
                if (!ndDataSheet.PageMove(parInc, ndLandTable.ndViewerCur))
                    return success;
                success = PageInfo();
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "GridPageMove");
            }
            return success;
        }

        /// <summary>
        /// SortOnly sets only the sort; FilterSort sets both sort and where; HideFilter goes back to the
        /// full viewer's where and order. An empty sort or filter throws and nothing is applied.
        /// </summary>
        protected bool FilterAndSortCriteria(DiceCommand parCommand)
        {
            var bSucess = false;
            DicePrompt wPrompt = null;
            try
            {
                var wAction = parCommand.ParseAction<hcFormButton>();
                wPrompt = parCommand.GetFlat<DicePrompt>();
                switch (wAction)
                {
                    case hcFormButton.SortOnly:
                        if (wPrompt == null)
                            wPrompt = ndLandTable.CreateOrGetPrompt();
                        // The new order is stored before the success flag is checked, so a failed
                        // read still overwrites atOrderBy, but SetUserViewer is not reached.
                        atOrderBy = wPrompt.OrderByClause(ref bSucess);
                        if (!bSucess)
                            return bSucess;

                        if (atOrderBy.Length == 0)
                            throw new CubeException(ndSollaLixInteract, hcStringTable.throw_enter_parameter, "Order");
                        break;

                    case hcFormButton.FilterSort:
                        if (wPrompt == null)
                            wPrompt = ndLandTable.CreateOrGetPrompt();
                        atOrderBy = wPrompt.OrderByClause(ref bSucess);
                        if (!bSucess)
                            return bSucess;
                        atWhere = wPrompt.WhereClause(ref bSucess);
                        if (!bSucess)
                            return bSucess;

                        // FilterSort rejects only an empty where; an empty order is accepted here.
                        if (atWhere.Length == 0)
                            throw new CubeException(ndSollaLixInteract, hcStringTable.throw_enter_parameter, "Filter");
                        break;

                    case hcFormButton.HideFilter:
                        // HideFilter needs no prompt and copies the full viewer's criteria back
                        // into this form.
                        atWhere = ndLandTable.ndViewerFull.atWhere;
                        atOrderBy = ndLandTable.ndViewerFull.atOrderBy;
                        break;
                }
                // For any other action both stored clauses are applied again unchanged.
                bSucess = ndLandTable.SetUserViewer(atWhere, atOrderBy);
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "FilterAndSortCriteria");
            }
            return bSucess;
        }

        internal bool RefreshDataSheet()
        {
            var success = false;
            try
            {
                var wCurView = ndLandTable.ndViewerCur;
                // A current viewer with no where or order text falls back to the full viewer.
                if (wCurView.atWhereOrderByLength == 0)
                    wCurView = ndLandTable.ndViewerFull;
                success = ndDataSheet.Refresh(wCurView);
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "RefreshDataSheet");
            }
            return success;
        }

        internal bool PageInfo()
        {
            if (ndStatusInfo != null)
                ndStatusInfo.atText = $"{ndDataSheet.atRowIni + 1}:{ndDataSheet.atRowEnd}/{ndDataSheet.atRowsCount}";
            return true;
        }

        internal bool FormContent()
        {
            var success = false;
            try
            {
                ndDataSheet.SetAction(ndActionCmd);
                // The scroll area is created only on the first call, and only if the sheet becomes
                // the current flat.
                if (ndDataSheet.ndScrollArea == null)
                    if (SetCurrentFlat(ndDataSheet))
                    {
                        // The element's maximum size is set to the desktop's size before the
                        // scroll area is made at that size.
                        ndElement.atMaxHeight = axDesktop.atHeight;
                        ndElement.atMaxWidth = axDesktop.atWidth;
                        ndDataSheet.CreateScroll(axDesktop.atWidth, axDesktop.atHeight);
                    }
                // The sheet's scroll area always goes into grid row 1, column 1.
                success = ndGrid.Add(ndDataSheet.ndScrollArea, 1, 1);
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "FormContent");
            }
            return success;
        }
        #endregion

        internal FlatDataGrid(string parBaseName, RawTable parTable, hcFormViewMode parViewMode) : base(parBaseName, parTable as LandDataTable, parViewMode)
        { }

    }
}
