/*
 * Supports one edit form by choosing an image, toggling between master and detail views, setting
 * the back button's visibility and building the form's button panel. The constructor stores the
 * passed FlatEdit as a DiceEdit. Most members then read or write that form's scroll area, title,
 * status and bottom toolbar through the private properties below. Each handler catches its own
 * exceptions and reports them through AxisMundi.ShowException with the class and method name, so
 * callers get false instead of an exception.
 */
using SOLLALIX.Markup_WPF;
using SOLLALIX.View_Const;
using SOLLALIX.Platform_2D;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Model_Command;
using System;
using Microsoft.Win32;
using SOLLALIX.Platform_Core;
using SOLLALIX.Model_Core;



namespace z_SOLLALIX.Deprecated {
    class DeprecatedDesktopEdit {
        private const string Name = "DeprecatedDesktopEdit";
        /// <summary>
        /// Opens a file dialog for bitmap, PNG and JPEG files. When a selection comes back, the
        /// first chosen path becomes the bitmap source of the Image control that raised the event.
        /// A null result leaves the image unchanged.
        /// </summary>
        internal void EditImage(object sender, EventArgs parArgs) {
            try {
                string[] curValue = GearFileDialog.OpenFile("Choose an Image", "", "", "All Suported types|*.bmp;*.png;*.jpg;*.jpeg");
                if (curValue != null) {
                    (sender as System.Windows.Controls.Image).Source = GearWpfImaging.CreateBitmap(curValue[0]);
                }
            } catch (Exception e) {
                AxisMundi.ShowException(e, DeprecatedDesktopEdit.Name, "EditImage");
            }
        }

        /// <summary>
        /// From Button, Toggle event
        /// </summary>
        internal bool ToggleDetail(DiceCommand parCommand) {
            // Returns true once GetElement yields a RawImage; any exception from it is reported
            // and false is returned.
            bool retVar = false;
            try {
                RawImage curImg = parCommand.GetElement<RawImage>(); // It should be used for all commands.
                retVar = true;
            } catch (Exception e) {
                AxisMundi.ShowException(e, DeprecatedDesktopEdit.Name, "ToggleDetail");
            };
            return retVar;
        }

        internal bool MasterDetailVisible(hcFormButton parFormButton, DiceCommand parCommand) {
            bool retVar = false;
            try {
                parCommand.GetElement<RawImage>();
                // With no flat children there is nothing to switch, so the call succeeds without
                // changing any visibility.
                if (ndEdit.ndChildFlat.ndCount == 0) { return true; }

                // For tbarMasterVisible the scroll area flips, and the title, status info and
                // bottom toolbar take its old state, so they end up opposite to it. If the scroll
                // area was visible, it becomes hidden and the title is shown. tbarDetailVisible
                // only reports success, and other buttons return false.
                bool curVisible = ndEdit.ndScroll.atVisible;
                switch (parFormButton) {
                    case hcFormButton.tbarMasterVisible:
                        ndEdit.ndScroll.atVisible = !curVisible;
                        ndEdit.ndFormTitle.atVisible = curVisible;
                        if (ndEdit.ndStatusInfo != null) {
                            ndEdit.ndStatusInfo.atVisible = curVisible;
                        }
                        if (ndEdit.ndTBarBottom != null) {
                            ndEdit.ndTBarBottom.atVisible = curVisible;
                        }
                        retVar = true;
                        break;
                    case hcFormButton.tbarDetailVisible:
                        retVar = true;
                        break;
                    default:
                        break;
                }
            } catch (Exception e) {
                AxisMundi.ShowException(e, DeprecatedDesktopEdit.Name, "MasterDetailVisible");
            }
            return retVar;
        }
        /// <summary>
        /// Orders the parents to hide
        /// </summary>
        internal bool BackEditVisible() {
            bool retVar = false;
            try {
                // The back button is looked up by the enum member's name and shown only when the
                // form can filter. If the button is not found it is skipped, and the call still
                // counts as a success.
                RawElement curElement = ndEdit.ndElement.FindByName<RawElement>(hcFormButton.tbarFormBack.ToString());
                if (curElement != null) {
                    curElement.atVisible = ndEdit.atCanFilter;
                }
                retVar = true;
            } catch (Exception e) {
                AxisMundi.ShowException(e, DeprecatedDesktopEdit.Name, "BackEditVisible");
            };
            return retVar;
        }


        /// <summary>
        /// Form this helper works on. The properties below read through to it, and ndTBarBottom
        /// also writes back to it.
        /// </summary>
        private DiceEdit ndEdit { get; set; }
        private string atBaseName { get { return ndEdit.atBaseName; } }
        private LandDataTable ndLandTable { get { return ndEdit.ndLandTable; } }
        private RawScrollArea ndScroll { get { return ndEdit.ndScroll; } }
        private RawPanel ndTBarBottom { get { return ndEdit.ndTBarBottom; } set { ndEdit.ndTBarBottom = value; } }
    private FlatTabbed ndlrTabbed { get { return ndEdit.ndlrTabbed; } }
        private RawGrid ndGrid { get { return ndEdit.ndGrid; } }
        private RawPanel SetTBarBottom() {
            return ndEdit.SetTBarBottom("ToolBarEdit", "");
        }

        /// <summary>
        /// Creates the ndForm object and its ButtonMenu.
        ///     Initialize ndTBarBottom property.
        /// </summary>
        internal bool CreateFormPanel() {
            // Info mode pairs the info buttons with the detail command. Other modes use the edit
            // buttons, with the detail command for a DetailEdit and the form command otherwise.
            bool retVar = false;
            string curCommand; //It's always 2 commands: Bottom above CommandGroup
            string curButton = "FormEditButtons";

            try {
                // Touching ndLandTable here raises an exception for a null table before any panel
                // is built.
                _ = ndLandTable.ndKeyValue;
                if (ndEdit.atViewMode == hcFormViewMode.Info) {
                    curButton = "FormInfoButtons";
                    curCommand = "cmDynEditDetail";
                } else {
                    curCommand = ndEdit is DetailEdit ? 
                        "cmDynEditDetail" : "cmDynFormEdit";
                }

                DesktopForm curForm = new DesktopForm(ndEdit);
                
                XamlImage[] curButtonMenu = curForm.FormButtonMenu(curButton);

                // The toolbar is created only when the form has none, so repeated calls reuse the
                // existing one.
                if (ndTBarBottom == null) { ndTBarBottom = SetTBarBottom(); }
                
                // Button clicks on the panel are routed to the form's EvalFormButton.
                curForm.CreateFormPanel(atBaseName, curButtonMenu,
                    ndScroll, ndTBarBottom, curCommand,
                    ndEdit.EvalFormButton);
                retVar = true;
            } catch (Exception e) {
                AxisMundi.ShowException(e, DeprecatedDesktopEdit.Name, "CreateFormPanel");
            }
            return retVar;
        }

        /// <summary>
        /// A FlatEdit that is not a DiceEdit leaves ndEdit null, so the calls that use the form
        /// fail inside their try blocks and return false.
        /// </summary>
        internal DeprecatedDesktopEdit(FlatEdit parEdit) {
            ndEdit = parEdit as DiceEdit;
        }

    }
}
