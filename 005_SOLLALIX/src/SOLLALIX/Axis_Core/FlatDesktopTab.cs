/*
 * Manages desktop tabs that each pair a content flat with a top toolbar, stored under the same tab
 * key in two keyed collections. A tab selection runs SelectCommand, which looks up both by the
 * selected key and hands them to the desktop: the toolbar first, then the content. New or reset
 * tabs get a placeholder info grid and a shared default toolbar that is parsed on first use. Setup
 * goes through FlatElement(key, addButton), which wires the add and close handlers and fills the
 * first tab with those defaults.
 */
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Render;
using SOLLALIX.View_Control;
using System;
using System.Windows;

namespace SOLLALIX.Axis_Core {
    public class FlatDesktopTab : FlatTabbed {
        /// <summary>
        /// Looks up tab content by position; the string indexer below looks it up by tab key, such
        /// as Tab_2.
        /// </summary>
        public DiceFlat this[int index] {
            get { return scTabElement.ValueAs<DiceFlat>(index); }
        }

        public DiceFlat this[string key] {
            get { return scTabElement.ValueAs<DiceFlat>(key); }
        }

        private const string Name = "FlatDesktopTab";
        /// <summary>
        /// Counter for new tab keys, incremented before use, so the first tab created through
        /// TabAdd is Tab_2 with caption Tab 2.
        /// </summary>
        private int atTabId = 1;

        private AxisDesktop axDesktop {
            get { return (ndLandApp as HyperApplication).axDesktop; }
        }

        /// <summary>
        /// Top toolbar per tab, keyed exactly like scTabElement so a tab's content and toolbar are
        /// found by the same name.
        /// </summary>
        private SectorNode scToolBarTop { get; set; }

        /// <summary>
        /// Placeholder grid for tabs with no real content, built once in the constructor with a
        /// single blank row.
        /// </summary>
        private XamlGrid ndXamlInfo { get; set; }

        private RawElement ndTabAdd { get; set; }

        /// <summary>
        /// Default toolbar shared by every tab stored without its own; stays null until
        /// SetTabDefault first runs.
        /// </summary>
        private RawPanel ndToolBarDefault { get; set; }

        public FlatDesktopTab(DiceRender parRender) : base(parRender) {
            // Tab selection changes call SelectCommand, so the desktop follows the chosen tab's
            // content and toolbar.
            InitAction(this, new ActionEvent(SelectCommand));

            scToolBarTop = new SectorNode();
            ndXamlInfo = XamlInfo(new string[] { "" });
        }

        internal bool Reset() {
            bool atDone = false;
            try {
                ndTabAdd = null;

                // Each browser tab gets its Close call before the collection entries are deleted.
                foreach (DiceFlat fuElement in scTabElement.ArrayOf<DiceFlat>()) {
                    FlatWebBrowser ndBrowser = fuElement as FlatWebBrowser;
                    if (ndBrowser != null) {
                        ndBrowser.Close();
                    }
                }

                if (scTabElement != null) {
                    scTabElement.DeleteAll();
                }
                if (scToolBarTop != null) {
                    scToolBarTop.DeleteAll();
                }

                atDone = true;
            }
            catch (Exception ex) {
                ShowException(ex, Name, "Reset");
            }

            return atDone;
        }

        public DiceFlat[] ArrayNode() {
            return scTabElement.ArrayOf<DiceFlat>();
        }

        /// <summary>
        /// Click handler for the add button; it creates the next key and calls Add only after
        /// placeholder content and the default toolbar are stored under that key.
        /// </summary>
        private bool TabAdd(DiceCommand parCommand) {
            bool atDone = false;
            try {
                string[] lsTab;

                // Example: atTabId goes from 1 to 2, so NextTab gives key Tab_2 and caption Tab 2.
                atTabId += 1;
                lsTab = NextTab(atTabId);

                if (SetTabDefault(lsTab[0])) {
                    atDone = Add(lsTab[0], lsTab[1], true);
                }
            }
            catch (Exception ex) {
                ShowException(ex, Name, "TabAdd");
            }
            return atDone;
        }

        /// <summary>
        /// Same flow as the handler above, but stores the caller's content and toolbar under the
        /// new key.
        /// </summary>
        private bool TabAdd(DiceFlat parFlat, RawPanel parToolBar) {
            bool atDone = false;
            try {
                string[] lsTab;

                atTabId += 1;
                lsTab = NextTab(atTabId);

                if (SetTabElement(lsTab[0], parFlat, parToolBar)) {
                    atDone = Add(lsTab[0], lsTab[1], true);
                }
            }
            catch (Exception ex) {
                ShowException(ex, Name, "TabAdd");
            }
            return atDone;
        }

        /// <summary>
        /// Closing the only tab does not remove it: the tab is reset to placeholder content and
        /// reselected, then the desktop is hidden. HideDesktop's result becomes both the return
        /// value and the command's cancel flag.
        /// </summary>
        private bool TabClose(DiceCommand parCommand) {
            bool atDone = false;
            try {
                if (ndCount == 1) {
                    if (SetTabDefault((ndSelector as RawPanel)[atSelected].atName) && SelectCommand(parCommand)) {
                        parCommand.atCancel = atDone = axDesktop.HideDesktop();
                    }
                }
                else if (axDesktop.atIsBrowser) {
                    // Closes the desktop's browser before deleting the tab; success is then
                    // reported whatever Delete returned.
                    axDesktop.ndWebBrowser.Close();
                    atDone = scTabElement.Delete(parCommand.atAction);
                    atDone = true;
                }
                else {
                    atDone = scTabElement.Delete(parCommand.atAction);
                }
            }
            catch (Exception ex) {
                ShowException(ex, Name, "TabClose");
            }
            return atDone;
        }

        /// <summary>
        /// Replaces the selected tab's toolbar in the map and shows it on the desktop at once.
        /// </summary>
        internal bool SetTabToolBar(RawPanel parToolBar) {
            scToolBarTop.SetValue(SelectName(), parToolBar);
            axDesktop.ChangeToolBarTop(parToolBar);
            return true;
        }

        internal bool SetSelectedTab(DiceFlat parFlat, RawPanel parToolBarTop) {
            return SetTabElement(SelectName(), parFlat, parToolBarTop);
        }

        /// <summary>
        /// Stores content and toolbar under the key; a null toolbar falls back to ndToolBarDefault,
        /// which is still null if SetTabDefault has never run.
        /// </summary>
        internal bool SetTabElement(string parKey, DiceFlat parFlat, RawPanel parToolBarTop) {
            bool atDone = false;
            try {
                // With no tabs, nothing is stored yet the call succeeds; a blank or whitespace key
                // likewise stores nothing and returns true.
                if (ndCount == 0) {
                    return true;
                }
                if (!string.IsNullOrWhiteSpace(parKey)) {
                    scTabElement.SetValue(parKey, parFlat);

                    if (parToolBarTop == null) {
                        parToolBarTop = ndToolBarDefault;
                    }

                    scToolBarTop.SetValue(parKey, parToolBarTop);
                }
                atDone = true;
            }
            catch (Exception ex) {
                ShowException(ex, Name, "SetTabElement");
            }
            return atDone;
        }

        /// <summary>
        /// Puts a new placeholder flat built from ndXamlInfo and the default toolbar on the given
        /// key.
        /// </summary>
        private bool SetTabDefault(string parKey) {
            bool atDone = false;
            try {
                if (ndToolBarDefault is null) {
                    // tbar0 is the same name as ConstCube.tBarRoot; clicks on this toolbar go to
                    // the desktop's command handler.
                    ndToolBarDefault = ndRender.ParseInterface<RawPanel>("tbar0");
                    ndToolBarDefault.MouseClick(new ActionEvent(axDesktop.DesktopCommand));
                }
                atDone = SetTabElement(parKey, FlatInfo(ndXamlInfo), ndToolBarDefault);
            }
            catch (Exception ex) {
                ShowException(ex, Name, "SetTabDefault");
            }
            return atDone;
        }

        /// <summary>
        /// Content of the selected tab, found through its selected name; null with no tabs or when
        /// the lookup throws.
        /// </summary>
        private DiceFlat GetTabElement() {
            try {
                if (ndCount == 0) {
                    return null;
                }
                return this[SelectName()];
            }
            catch (Exception ex) {
                ShowException(ex, Name, "GetTabElement");
                return null;
            }
        }

        /// <summary>
        /// Toolbar of the selected tab; null when there are no tabs, when nothing is selected
        /// (atSelected is -1), or when no toolbar is stored for that key.
        /// </summary>
        private RawPanel GetToolBar() {
            RawPanel ndToolBar = null;
            try {
                if (ndCount != 0 && atSelected > -1) {
                    ndToolBar = GetToolBar(ndSelectedTab.atName);
                }
            }
            catch (Exception ex) {
                ShowException(ex, Name, "GetToolBar");
            }

            return ndToolBar;
        }

        private RawPanel GetToolBar(string parKey) {
            return scToolBarTop.ValueAs<RawPanel>(parKey);
        }

        /// <summary>
        /// Overwrites the content and toolbar of the tab at position parSelect, then selects it.
        /// </summary>
        private bool SelectTab(DiceFlat parFlat, RawPanel parToolBar, int parSelect) {
            bool atDone = false;
            try {
                if (SetTabElement((ndSelector as RawPanel)[parSelect].atName, parFlat, parToolBar)) {
                    atDone = SelectTab(parSelect);
                }
            }
            catch (Exception ex) {
                ShowException(ex, Name, "SelectTab");
            }
            return atDone;
        }

        /// <summary>
        /// The toolbar must change before content is set; if ChangeToolBarTop returns false, the
        /// content is left as it was and false is returned.
        /// </summary>
        internal bool SelectCommand(DiceCommand parCommand) {
            bool atDone = false;
            try {
                DiceFlat ndTab = GetTabElement();
                RawPanel ndBar = GetToolBar();

                if (axDesktop.ChangeToolBarTop(ndBar)) {
                    atDone = axDesktop.SetFlat(ndTab, false);
                }
            }
            catch (Exception ex) {
                ShowException(ex, Name, "SelectCommand");
            }
            return atDone;
        }

        /// <summary>
        /// Shows the content in the current tab when that tab holds only the placeholder or a form
        /// on the same raw table; otherwise it opens a new tab. With nothing selected (atSelected
        /// is -1), tab 0 is the one checked.
        /// </summary>
        internal bool TabAddEmpty(DiceFlat parFlat, RawPanel parToolBar) {
            bool atDone = false;
            bool isReuse = false;
            int atSelect = 0;
            try {
                if (atSelected > -1) {
                    atSelect = atSelected;
                }

                DiceFlat ndCurrent = this[atSelect];

                if (ndCurrent.atName == "GridInfo") {
                    isReuse = true;
                }
                else if (ndCurrent is FlatForm ndCurrentForm) {

                    if (parFlat is FlatForm ndNewForm) {
                        // Example: opening a form bound to the table already shown by the current
                        // form tab replaces that tab instead of adding Tab_3.
                        isReuse = ndCurrentForm.ndRawTable.Equals(ndNewForm.ndRawTable);
                    }
                }

                if (isReuse) {
                    atDone = SelectTab(parFlat, parToolBar, atSelect);
                }
                else {
                    atDone = TabAdd(parFlat, parToolBar);
                }
            }
            catch (Exception ex) {
                ShowException(ex, Name, "TabAddEmpty");
            }
            return atDone;
        }

        /// <summary>
        /// Initial setup: the base FlatElement builds the tab strip, then the add button and tab
        /// 0's close handler are wired, then tab 0 gets the defaults; each step runs only if the
        /// one before succeeded.
        /// </summary>
        internal bool FlatElement(string parKey, RawElement parTabAdd) {
            bool atDone = false;
            try {
                if (FlatElement(parKey, parKey, "")) {
                    if (TabAddElement(parTabAdd)) {
                        if (TabCloseElement(0, new ActionEvent(TabClose))) {
                            atDone = SetTabDefault((ndSelector as RawPanel)[0].atName);
                        }
                    }
                }
            }
            catch (Exception ex) {
                ShowException(ex, Name, "FlatElement");
            }
            return atDone;
        }

        private bool TabAddElement(RawElement parElement) {
            bool atDone = false;
            try {
                ndTabAdd = parElement;
                atDone = ndTabAdd.MouseClick(new ActionEvent(TabAdd));
            }
            catch (Exception ex) {
                ShowException(ex, Name, "TabAddElement");
            }
            return atDone;
        }

        internal DiceFlat FlatInfo(string[] parMessage) {
            return FlatInfo(XamlInfo(parMessage));
        }

        /// <summary>
        /// Wraps the grid in a new flat; returns null if building it throws.
        /// </summary>
        internal DiceFlat FlatInfo(XamlGrid parGridInfo) {
            DiceFlat ndFlat;

            try {
                ndFlat = new DiceFlat(ndRender);
                if (ndFlat != null) {
                    ndFlat.FlatElement(parGridInfo, 0);
                }
            }
            catch (Exception ex) {
                ndFlat = null;
                ShowException(ex, Name, "FlatInfo");
            }
            return ndFlat;
        }

        /// <summary>
        /// Builds a one-column grid with one row per message; each row is a label showing the
        /// message cut by GearAux.Truncate at 50.
        /// </summary>
        internal XamlGrid XamlInfo(string[] parMessage) {
            // Starts at -1 so that the pre-increment puts the first message in row 0; three
            // messages fill rows 0, 1 and 2.
            int atRow = -1;
            XamlLabel ndLabel;
            XamlGrid ndGrid;

            try {
                ndGrid = new XamlGrid("GridInfo");
                ndGrid.Init(parMessage.Length, 1);
                ndGrid.atStyle = "tile_black_50";


                foreach (string fuRow in parMessage) {
                    ndLabel = new XamlLabel("");
                    ndLabel.atStyle = "font_nw_12";
                    ndLabel.atXmlContent = $@"<TextBlock Text=""{GearAux.Truncate(fuRow, 50)}"" />";

                    ndGrid.Add(++atRow, 0, ndLabel);
                }
            }
            catch (Exception ex) {
                ndGrid = null;
                ShowException(ex, Name, "XamlInfo");
            }
            return ndGrid;
        }

        /// <summary>
        /// Returns the key and the caption; for example, 3 gives Tab_3 and Tab 3.
        /// </summary>
        private string[] NextTab(int parId) {
            return new string[] { $"Tab_{parId}", $"Tab {parId}" };
        }

        /// <summary>
        /// Releases the toolbar map and placeholder grid and clears the fields before the base
        /// Close runs.
        /// </summary>
        public override void Close() {
            scToolBarTop?.Close(); scToolBarTop = null;
            ndXamlInfo?.Close(); ndXamlInfo = null;
            base.Close();
        }


    }
}
