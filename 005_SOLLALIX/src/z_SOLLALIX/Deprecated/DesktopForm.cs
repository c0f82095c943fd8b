/*
 * Builds the WPF panel of a form. The panel is a grid holding a toolbar of image buttons, an
 * optional bottom toolbar, a title row with an optional record-status span, the form content, and
 * a menu toggle button tied to a context menu. Button lists come from the application menus and
 * are filtered by flags in the form's key-value settings. All work is done on the FlatForm given
 * to the constructor, and the built parts are stored back on it: input panel, title and status
 * span. CreateFormPanel is the entry point; Close drops the form reference.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Platform;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Render;
using SOLLALIX.View_AppXml;
using SOLLALIX.View_Const;
using SOLLALIX.View_Control;

namespace z_SOLLALIX.Deprecated
{
    internal class DesktopForm
    {
        const string Name = "DesktopForm";

        private FlatForm ndForm { get; set; }
        private DiceRender ndRender => ndForm.ndRender;
        private RawTable ndRawTable => ndForm.ndRawTable;
        private LandApplication ndLandApp => ndForm.ndLandApp;
        private LandApplication ndSollaLixApp => ndForm.ndSollaLixApp;
        internal RawGrid ndToolBar => ndForm.ndGrid[0].Parse<RawGrid>();

        bool SetMenuButton(string parContextMenu, ActionEvent parMenuClick)
        {
            bool retValue = false;
            try
            {
                // The toggle image sits in cell 0,0 at height 12. A left press goes to the
                // context-menu handler, and the menu bound to parContextMenu sends its clicks to
                // parMenuClick.
                XamlImage xamlImg = ndForm.FormButton(0, hcFormButton.cmMenu.ToString(), "Form Menu", "images/Common/Form/FormToggle.png");
                xamlImg.atHeight = "12";
                xamlImg.GridCell(0, 0);
                RawImage imgTry = ndRender.Parse<RawImage>(xamlImg);
                imgTry.fwElement.PreviewMouseLeftButtonDown += Deprecated_ContextMenu.ContextMenu_RightMouseClick;
                Deprecated_ContextMenu contextMenu = new Deprecated_ContextMenu();
                contextMenu.ContextMenuBinding(imgTry, parContextMenu, parMenuClick);
                ndForm.ndGrid.Add(imgTry);
            }
            catch (Exception err) { AxisMundi.ShowException(err, Name, "SetMenuButton"); }
            return retValue;
        }

        private RawTextSpan CreateRecordStatus(WpfStyle parWpfStyle, string parStatus)
        {
            try
            {
                string strSpanName = ndForm.atBaseName + "_StatusInfo";
                // The status span is made only when the table's RecordInfo flag is true. Otherwise
                // null is returned and ndStatusInfo keeps its earlier value.
                if (!ndRawTable.ndKeyValue.ValueBool("RecordInfo")) return null;
                ndForm.ndStatusInfo = CreateFormTitle(parWpfStyle, parStatus, strSpanName);
                ndForm.ndStatusInfo.atHorizontalAlign = sollalix_Alignment.Right;
            }
            catch (Exception err) { AxisMundi.ShowException(err, Name, "CreateRecordStatus"); }
            return ndForm.ndStatusInfo;
        }

        internal bool FormContent(RawGrid parGrid, RawElement parElement)
        {
            // Form content is always placed at cell 1,1 of the grid.
            return parGrid.Add(parElement, 1, 1);
        }

        internal RawTextSpan CreateFormTitle(NodeStyle parStyle, string parText, string parName)
        {
            RawTextSpan retValue;
            try
            {
                // Font settings are copied from the style, and the margin is fixed at 4 on every
                // side.
                XamlSpan xamlSpan = new XamlSpan(parName)
                {
                    atFontFamily = parStyle.atFontFamily,
                    atFontSize = parStyle.atFontSize.ToString(),
                    atFontStyle = parStyle.atFontStyle,
                    atFontWeight = parStyle.atFontWeight,
                    atColor = parStyle.atFontColor,
                    atMargin = "4, 4, 4, 4"
                };
                xamlSpan.SetText(parText);
                retValue = ndRender.ParseXaml<RawTextSpan>(xamlSpan);
            }
            catch (Exception err) { retValue = null; AxisMundi.ShowException(err, Name, "CreateFormTitle"); }
            return retValue;
        }

        internal RawGrid CreateFormPanel(string parName, XamlImage[] parImg, RawElement parElement, RawPanel parTBarBottom, string parContextMenu, ActionEvent parMenuClick)
        {
            try
            {
                RawElement ndToolBar = ndForm.LoadFormMenu(parName, parImg, 1, 0);

                XamlGrid xamlGrid = new XamlGrid(parName);
                xamlGrid.Init(4, 3, true, true);
                xamlGrid.atStyle = ndForm.atStyle;
                ndForm.FlatElement(xamlGrid, sollalix_Flat.None);
                // The input panel collects key-values from the element just created for the form.
                ndForm.scInput = new RawPanelKeyValue(ndForm.ndElement);

                // If any step fails, the error is shown and the grid as built so far is returned.
                ndForm.ndGrid.Add(ndToolBar);
                if (parTBarBottom != null) ndForm.ndGrid.Add(parTBarBottom);
                ndForm.ndGrid.Add(CreateRowInfo());
                if (parElement != null) FormContent(ndForm.ndGrid, parElement);
                SetMenuButton(parContextMenu, parMenuClick);
            }
            catch (Exception err) { AxisMundi.ShowException(err, Name, "CreateFormPanel"); }
            return ndForm.ndGrid;
        }

        RawGrid CreateRowInfo()
        {
            RawGrid retValue;
            try
            {
                // The title row has two columns: the title in the first, and the status in the
                // second, sized to fit. The row is placed at cell 0,1 with the FormTitle style's
                // background.
                XamlGrid xaGridInfo = new XamlGrid("");
                xaGridInfo.Init(1, 2);
                xaGridInfo.scCol[1].atWidth = "Auto";
                xaGridInfo.GridCell(0, 1);
                WpfStyle wpfStyle = ndRender.GetStyle<WpfStyle>("FormTitle");
                xaGridInfo.Background(wpfStyle.atBackColor1, wpfStyle.atOpacityUS1);
                retValue = ndRender.Parse<RawGrid>(xaGridInfo);
                ndForm.ndFormTitle = CreateFormTitle(wpfStyle, ndRawTable.ndKeyValue.ValueStr("FormTitle"), ndForm.atBaseName + "_Title");
                ndForm.ndFormTitle.CellSet(0, 0);
                retValue.Add(ndForm.ndFormTitle);
                // A status span that already has a parent is kept and not added again when the row
                // is rebuilt. A missing or unattached span is recreated.
                if (ndForm.ndStatusInfo != null && ndForm.ndStatusInfo.Parent() != null) return retValue;
                ndForm.ndStatusInfo = CreateRecordStatus(wpfStyle, "");
                if (ndForm.ndStatusInfo == null) return retValue;
                ndForm.ndStatusInfo.CellSet(0, 1);
                retValue.Add(ndForm.ndStatusInfo);
            }
            catch (Exception err) { retValue = null; AxisMundi.ShowException(err, Name, "CreateRowInfo"); }
            return retValue;
        }

        internal XamlImage[] FormButtonMenu(string parMenuName)
        {
            XamlImage[] retItems;
            try
            {
                // The menu is looked up in the form's own application first, and in the SollaLix
                // application only when the first has none.
                SectorMenu[] menuSection = ndLandApp.rcMenu.GetMenuOptions(parMenuName);
                if (menuSection == null) menuSection = ndSollaLixApp.rcMenu.GetMenuOptions(parMenuName);
                retItems = FormButtonMenu(menuSection);
            }
            catch (Exception err) { retItems = null; AxisMundi.ShowException(err, Name, "FormButtonMenu"); }
            return retItems;
        }

        XamlImage[] FormButtonMenu(SectorMenu[] parXmlMenu)
        {
            int i = -1;
            XamlImage[] retItems;
            try
            {
                RawIndex arrItems = new RawIndex();
                foreach (SectorMenu node in parXmlMenu)
                {
                    bool mnHasAccess = true;
                    XamlImage mnImage = null;
                    // An item with parameters is shown only if the form setting they name is true.
                    // Because i advances only for shown items, button indexes have no gaps: items
                    // A, B (denied) and C give A index 0 and C index 1.
                    if (node.atParams.Length > 0) mnHasAccess = ndRawTable.ndKeyValue.ValueBool(node.atParams);
                    if (mnHasAccess) mnImage = ndForm.FormButton(++i, node.atName, node.atTooltip, node.atImage);
                    if (mnImage != null) arrItems.Add(mnImage);
                }
                retItems = arrItems.ArrayOf<XamlImage>();
            }
            catch (Exception err) { retItems = null; AxisMundi.ShowException(err, Name, "FormButtonMenu"); }
            return retItems;
        }

        internal DesktopForm(FlatForm parForm)
        { ndForm = parForm; }

        internal virtual void Close()
        {
            ndForm = null;
        }
    }
}
