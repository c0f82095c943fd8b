/*
 * A data grid for filter results. CreateFlat builds its panel once (buttons from the
 * FilterResultButtons menu, a bottom toolbar and a context menu), then fills the content and page
 * info and marks the grid filtered. FilterAction routes the toolbar and menu commands to the edit
 * form, the desktop, paging, the criteria prompt or cell copying.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Platform;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Render;
using SOLLALIX.View_Const;
using SOLLALIX.View_Control;

namespace z_SOLLALIX.Deprecated
{
    public class DesktopResult : FlatDataGrid
    {
        const string Name = "DesktopResult";
        internal DesktopResult(string parBaseName, LandDataTable parTable, hcFormViewMode parViewMode) :
            base(parBaseName, parTable, parViewMode)
        { atFiltered = false; atWhere = atOrderBy = string.Empty; }

        internal bool CreateFlat()
        {
            bool retValue = false;
            try
            {
                if (atHighLightRow) ndDataSheet.HighLightRow();
                if (ndElement == null) CreatePanelResult();
                // The result follows PageInfo, but atFiltered is set whenever the content loads,
                // even if PageInfo returns false.
                if (!FormContent()) return retValue;
                retValue = PageInfo();
                atFiltered = true;
            }
            catch (Exception err) { ShowException(err, Name, "CreateFlat"); }
            return retValue;
        }

        internal int GetFilteredRow() { return ndDataSheet.GetCurrentRow(); }

        internal bool FilterAction(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                DiceFlat ndSender = ndParent;
                DiceEdit ndEdit;
                // Inside an edit form, commands target that form's table edit, which also becomes
                // the sender. Otherwise this grid's own table edit is used, with the parent as
                // sender.
                if (ndSender is DiceEdit ndParentEdit) ndSender = ndEdit = ndParentEdit.ndLandTable.CreateOrGetEdit();
                else ndEdit = ndLandTable.CreateOrGetEdit();

                switch (parCommand.ParseAction<hcFormButton>())
                {   // On Command from Desktop
                    case hcFormButton.cmFilter:
                        parCommand.SetFlat(ndEdit);
                        retValue = ndSender.DesktopCommand(parCommand);
                        break;
                    case hcFormButton.cmEdit:
                        // A detail grid, or a sender that is not the desktop, takes no edit
                        // action. From the desktop, the edit form is passed on and is set on the
                        // desktop once its row loads.
                        if (atIsDetail) retValue = true;
                        else if (ndSender is AxisDesktop)
                        {
                            parCommand.SetFlat(ndEdit);
                            AxisDesktop ndMaster = (AxisDesktop)ndSender;
                            retValue = ndMaster.DesktopCommand(parCommand);
                            if (ndEdit.LoadRow()) retValue = ndMaster.SetFlat(ndEdit);
                        }
                        else retValue = true;
                        break;
                    // Paging moves one page forward or back.
                    case hcFormButton.cmPageNext: GridPageMove(1); break;
                    case hcFormButton.cmPagePrev: GridPageMove(-1); break;
                    case hcFormButton.tbarGridCriteria:
                        // A detail grid opens the parent edit's detail prompt. Other grids open
                        // the table prompt and set it on the sender once its input panel builds.
                        if (atIsDetail) ((DiceEdit)ndSender).CreateOrGetDetailPrompt();
                        else
                        {
                            DicePrompt ndPrompt = ndLandTable.CreateOrGetPrompt();
                            if (ndPrompt.PanelInput(true, true)) retValue = ndSender.SetFlat(ndPrompt);
                        }
                        break;
                    case hcFormButton.cmCopyCell: ndDataSheet.CopyText(); break;
                }
                // Any command that reaches here without an exception is reported as handled.
                retValue = true;
            }
            catch (Exception err) { ShowException(err, Name, "FilterAction"); }
            return retValue;
        }

        bool CreatePanelResult()
        {
            bool retValue = false;
            try
            {
                // The bottom toolbar is created on the first build and reused after that.
                if (ndTBarBottom == null) ndTBarBottom = SetTBarBottom("ToolBarResult", "");
                // The context menu name depends on whether this is a detail grid.
                string contextMenu = atIsDetail ? "cmDynFilterResultDetail" : "cmDynFilterResult";
                XamlImage[] items;
                DesktopForm ndBarFilter = new DesktopForm(this);
                // No panel is built when the button list cannot be made.
                if ((items = ndBarFilter.FormButtonMenu("FilterResultButtons")) == null) return false;
                ndBarFilter.CreateFormPanel("FilterResult", items, null, ndTBarBottom, contextMenu, FilterAction);
                // The edit button is hidden after the panel is built, if the toolbar contains one.
                if (ndBarFilter.ndToolBar[hcFormButton.cmEdit.ToString()] is RawElement edit) edit.atVisible = false;
                retValue = true;
            }
            catch (Exception err) { ShowException(err, Name, "CreatePanelResult"); }
            return retValue;
        }
    }
}
