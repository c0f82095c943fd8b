/*
 * Edits one record of a table and manages the detail tables shown beside it. LoadRow picks a row
 * index, from the table's data grid when the table can filter or else from the stored atFilterRow.
 * It passes that index through SetRow to the IKeyValue overload, which records the row, runs
 * InitFlat on first load and fills every input control. That overload then moves the detail grid
 * to the row, focuses a field and updates the status text. CreateFormInput builds the label and
 * input pairs, and DetailTabBar builds one tab for each detail table. ndChildFlat works as a stack
 * of child flats whose last entry is the one shown in grid cell (1,2): SetFlat pushes or pops
 * entries and SetElement swaps their elements in the grid. Resize passes the space left by the
 * input column on to the current child.
 */
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Cube_Const;
using SOLLALIX.Cube_Exception;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.View_Const;
using HyperCube.Scene;
using System;

namespace SOLLALIX.Axis_Flatland.Form
{
    public class FlatEdit : FlatDataEdit
    {
        #region AxisData Interface

        #region NodeData
        private const string Name = "FlatEdit";

        /// <summary>
        /// The `as` cast yields null when ndLandApp is not a HyperApplication, so the properties
        /// built on it would then throw.
        /// </summary>
        public HyperApplication ndHyperApp => ndLandApp as HyperApplication;
        public LandScene ndLandScene => ndHyperApp.ndLandScene;
        protected AxisDesktop axDesktop => ndHyperApp.axDesktop;

        public LandDataTable ndLandTable => ndRawTable as LandDataTable;

        protected SollaLixInteract ndSollaLixInteract => ndLandScene.ndSollaLixInteract;

        private AxisWindow axWindow => AxisMundi.axWindow;
        private PlatformKeyboard ndKeyboard => axWindow.ndKeyboard;
        #endregion

        protected ActionEvent ndActLabel { get; private set; }
        protected ActionEvent ndActDetailTab { get; private set; }

        /// <summary>
        /// Set only when a loaded row is a RawRow; other IKeyValue rows leave it unchanged.
        /// </summary>
        public RawRow ndCurRow { get; private set; }
        protected internal FlatTabbed ndlrTabbed { get; set; }
        protected LandDataTable ndDetailTable { get; set; }

        public RawRow ndRowEdit { get; protected set; }
        protected internal RawIndex ndChildFlat { get; set; }
        /// <summary>
        /// True while ndScroll is null; the row loader uses it to run InitFlat only then.
        /// </summary>
        public bool atIsFirstLoad => ndScroll == null;
        #endregion

        #region AxisData Method

        #region Record Navigation
        public override bool LoadRow()
        {
            var success = false;
            try
            {
                int filterRow;

                // A filterable table takes the data grid's filtered row and maps it to a table row
                // through CurViewerRow; otherwise atFilterRow is used as stored.
                if(ndLandTable.atCanFilter)
                {
                    filterRow = ndLandTable.CreateOrGetDataGrid().GetFilteredRow();
                    success = LoadRow_Deprecated(ndLandTable.CurViewerRow(filterRow));
                }
                else
                {
                    filterRow = atFilterRow;
                    success = LoadRow_Deprecated(filterRow);
                }
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "LoadRow");
            }
            return success;
        }

        public override bool LoadRow_Deprecated(int parRow)
        {
            var success = false;
            try
            {
                var wRow = SetRow(parRow);
                success = LoadRow_Deprecated(wRow);
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "LoadRow_Deprecated");
            }
            return success;
        }

        public override bool LoadRow_Deprecated(IKeyValue parRow)
        {
            var success = false;
            try
            {
                var wRawRow = parRow as RawRow;
                // A non-RawRow still fills the inputs, but ndCurRow and atFilterRow keep their old
                // values.
                if (wRawRow != null)
                {
                    ndCurRow = wRawRow;
                    atFilterRow = wRawRow.atRowIndex;
                }

                if(atIsFirstLoad)
                    (this as DiceEdit).InitFlat();

                // If any input fails to fill, the detail area and status text are left untouched
                // and false is returned.
                if (!FormInputValue(parRow))
                    return success;

                // An open DiceInfo is closed and the detail table reloaded before the detail page
                // is moved.
                if (ndCurrent is DiceInfo)
                {
                    success = (this as DiceEdit).DiceInfoClose();
                    (this as DiceEdit).LoadDetailTable();
                }

                // Either branch moves the detail page whenever a child flat is current; with no
                // child flat, no detail refresh happens.
                if (ndCurrent is DetailDataGrid)
                    DetailMovePage(atFilterRow);
                else
                {
                    if (ndCurrent != null)
                    {
                        // ndCurrent is checked again because the DiceInfo close above may have
                        // changed it.
                        if (ndCurrent is DiceInfo)
                            success = (this as DiceEdit).DiceInfoClose();

                        DetailMovePage(atFilterRow);
                    }
                }

                AsyncFieldFocus();

                if (ndStatusInfo != null)
                    ndStatusInfo.atText = (atFilterRow + 1) + ":" + ndLandTable.scRow.ndCount;

                // The result is true from here on, even when the DiceInfo close above returned
                // false.
                success = true;
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "LoadRow_Deprecated");
            }
            return success;
        }

        private bool FormInputValue(IKeyValue parRow)
        {
            bool success = false;
            try
            {
                NodeField wNdField;
                // Every key of ndFormInput must exist in scField; each input type picks its own
                // value reader below.
                foreach (var wKey in ndFormInput.ArrayKey())
                {
                    wNdField = scField[wKey];
                    switch (wNdField.atInputType)
                    {
                        case sollalix_Input.TextBox:
                        case sollalix_Input.TextReadOnly:
                            scInput[wNdField.atName].Parse<RawTextBox>().SetValue(parRow.FormatValue(wNdField));
                            break;
                        case sollalix_Input.CheckBox:
                            scInput[wNdField.atName].Parse<RawCheckBox>().SetValue(parRow.ValueBool(wNdField.atName));
                            break;
                        case sollalix_Input.ComboBox:
                            // A ComboBox is not given a value; it is handed the whole row and
                            // refreshes its own list.
                            scInput[wNdField.atName].Parse<RawComboBox>().RefreshList(wNdField, parRow);
                            break;
                        case sollalix_Input.ComboColor:
                            scInput[wNdField.atName].Parse<RawComboBox>().SetValue(parRow.ValueStr(wNdField.atName));
                            break;
                        case sollalix_Input.Password:
                            scInput[wNdField.atName].Parse<RawPasswordBox>().SetValue(parRow.FormatValue(wNdField));
                            break;
                        case sollalix_Input.Image:
                            scInput[wNdField.atName].Parse<RawImage>().SetValue(parRow.Value(wNdField.atName));
                            break;

                        default:
                            // An input type not listed throws, so filling stops at that field and
                            // the method returns false.
                            throw new CubeException(ndSollaLixInteract, hcStringTable.throw_object_Implemented, wNdField.atInputType, wNdField.atName);
                    }
                }
                success = true;
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "FormInputValue");
            }
            return success;
        }
        #endregion

        public override bool KeyDown(DiceCommand parCommand)
        {
            var success = false;
            var wMultiline = true;
            try
            {
                string wDirection;
                var wFocusElement = ndKeyboard.FocusElement<RawElement>();
                // wMultiline stays true when the focus is not a text box, or when the text box has
                // exactly one line.
                if (wFocusElement.atType == sollalix_MarkupTag.TextBox)
                    wMultiline = wFocusElement.Parse<RawTextBox>().atLineCount == 1;

                switch (parCommand.atKey)
                {
                    // Enter moves focus forward, or backward with Shift, except inside a text box
                    // of more than one line, where the key is left unhandled.
                    case sollalix_Key.Enter:
                        if (wMultiline)
                        {
                            wDirection = ndKeyboard.IsKeyShift() ? "Previous" : "Next";
                            wFocusElement.MoveFocus(wDirection);
                            success = true;
                        }
                        break;
                    // Ctrl+Delete applies the edits, but only on a DiceEdit.
                    case sollalix_Key.Delete when parCommand.atKeyCtrl:
                        if (this is DiceEdit wDiceEdit)
                        {
                            wDiceEdit.ApplyChanges();
                            success = true;
                        }
                        break;
                    default:
                        success = false;
                        break;
                };
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "KeyDown");
            }
            return success;
        }
        #endregion

        #region FlatEdit Method

        #region Form Local

        #region Form Input

        internal bool ComboRefresh(string parFieldName)
        {
            var success = false;
            try
            {
                var wComboBox = ndElement.FindByName<RawComboBox>(parFieldName);
                // The combo's list is rebuilt for its field, keeping its current key as the value.
                success = wComboBox.RefreshList(scField[parFieldName], wComboBox.atKey, true);
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "ComboRefresh");
            }
            return success;
        }

        protected RawKeyValue CreateFormInput()
        {
            XamlLabel wLabel;
            RawMarkup wInput;
            FormField wFormField;
            RawKeyValue wPairInput;
            try
            {
                var warVisible = ArrayVisible();
                wPairInput = new RawKeyValue();
                foreach (var wKey in warVisible)
                {
                    // Fields are visited in the order that ArrayVisible returns them.
                    wFormField = new FormField(ndRender, scField[wKey]);
                    // The first visible field that is not read-only text or an image becomes the
                    // default focus field, unless one is already set.
                    if (atFieldFocus == null)
                        switch (wFormField.atInputType)
                        {
                            case sollalix_Input.TextReadOnly:
                            case sollalix_Input.Image:
                                break;
                            default:
                                atFieldFocus = wFormField.atName;
                                break;
                        };

                    // Each entry, keyed by field name, holds the right-aligned label and then the
                    // input at ConstCube.ControlHeight.
                    wLabel = wFormField.InputLabel("fr_ed_", sollalix_Alignment.Right);
                    wInput = wFormField.InputElement(ConstCube.ControlHeight);
                    wPairInput.Add(wFormField.atName, new RawIndex(new RawMarkup[] { wLabel, wInput }));
                };
            }
            catch (Exception ex)
            {
                // On any failure null is returned instead of a partly built set.
                wPairInput = null;
                this.ShowException(ex, Name, "CreateFormInput");
            }
            return wPairInput;
        }
        #endregion

        #region Information
        /// <summary>
        /// The detail tab bar goes into grid row 0, column 2.
        /// </summary>
        public bool DetailTabBar() => DetailTabBar(0, 2);

        private bool DetailTabBar(int parRow, int parCol)
        {
            var success = false;
            var i = -1;
            try
            {
                // A new tab control replaces any earlier one each time this runs.
                ndlrTabbed = new FlatTabbed(ndCubeRender);
                ndlrTabbed.InitAction(this, ndActDetailTab);
                ndlrTabbed.FlatElement("DetailTab", "DetailTab", "");

                ndlrTabbed.ndElement.CellSet(parRow, parCol);
                // With no detail tables (scDetail null) the bar is built empty.
                var warNdTables = new RawTable[] { };
                if (ndLandTable.scDetail != null)
                {
                    warNdTables = ndLandTable.scDetail.ArrayNode();
                }
                ndlrTabbed.DeleteAll();
                foreach (var wNdTable in warNdTables)
                    ndlrTabbed.Add("detail_" + ++i, wNdTable.ndKeyValue.ValueStr("TabCaption"), false);
                success = true;
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "DetailTabBar");
            }
            return success;
        }

        public FlatForm DetailMovePage(int parRow, string parWhere = "", string parOrderBy = "")
        {
            DetailDataGrid wDetailDataGrid;
            try
            {
                // An extra filter is wrapped for appending, so "Qty > 0" becomes " AND (Qty > 0)"
                // before DetailWhere combines it with the row and relation.
                if (parWhere.Length > 0)
                    parWhere = $" AND ({parWhere})";
                parWhere = ndRawTable.DetailWhere(parRow, ndDetailTable.ndRelation, parWhere);
                wDetailDataGrid = ndDetailTable.CreateOrGetDataGrid<DetailDataGrid>();
                // ndDetailTable must be set before this call; when FilterDetail fails, null is
                // returned.
                if (!wDetailDataGrid.FilterDetail(parWhere, parOrderBy))
                    wDetailDataGrid = null;
            }
            catch (Exception ex)
            {
                wDetailDataGrid = null;
                this.ShowException(ex, Name, "DetailMovePage");
            }
            return wDetailDataGrid;
        }
        #endregion

        #region Matter
        public bool ResetDetail()
        {
            var success = false;
            try
            {
                // Detaches and removes the current child flat before the tab bar and stack are
                // cleared.
                SetFlat(null);

                if (ndlrTabbed != null)
                    ndlrTabbed.DeleteAll();
                ndlrTabbed = null;

                // Every stacked child flat is closed before the stack is dropped.
                if (ndChildFlat != null)
                    foreach (var wFlat in ndChildFlat.ArrayOf<DiceFlat>())
                        wFlat.Close();
                ndChildFlat = null;
                ndDetailTable = null;
                success = true;
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "ResetDetail");
            }
            return success;
        }

        public bool InitDetail()
        {
            (this as DiceEdit).DetailTabBar();
            // Runs the DiceEdit tab bar builder, selects the first tab and adds the bar to the
            // grid.
            ndlrTabbed.SelectTab(0);
            return ndGrid.Add(ndlrTabbed.ndElement);
        }

        public bool SetFlat(DiceFlat parFlat)
        {
            var success = false;
            try
            {
                // A null flat means going back: the current child is disconnected and removed from
                // the stack, and the new top of the stack, if any, takes over the current child's
                // grid cell.
                if (parFlat == null)
                {
                    if (ndCurrent != null)
                    {
                        ndCurrent.ndElement.Disconnect();
                        ndChildFlat.Delete<DiceFlat>(ndCurrent);
                    }
                    if (ndChildFlat == null)
                        return true;

                    var i = ndChildFlat.ndCount - 1;
                    if (i > -1)
                    {
                        parFlat = ndChildFlat.ValueAs<DiceFlat>(i);
                        if (ndCurrent != null)
                            parFlat.ndElement.CellSet(ndCurrent.ndElement.CellGet());
                    }
                }
                // Succeeds only when a flat actually became current; an empty stack leaves no
                // current flat and returns false.
                success = SetCurrentFlat(parFlat) && parFlat != null;
                if (success)
                    success = SetElement(parFlat.ndElement);
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "SetFlat");
            }
            return success;
        }

        internal bool SetElement(RawElement parElement)
        {
            var success = false;
            try
            {
                int i;
                var wCurClass = "";
                var wObjClass = "";
                FlatForm wObjFlat = null;
                // At this point ndCurrent is already the flat that SetCurrentFlat just set, and it
                // is compared against the top of the stack.
                if (ndCurrent != null)
                    wCurClass = (ndCurrent as FlatForm).ndRawTable.atName;

                i = ndChildFlat.ndCount - 1;
                if (i > -1)
                {
                    wObjFlat = ndChildFlat.ValueAs<FlatForm>(i);
                    wObjClass = wObjFlat.ndRawTable.atName;
                }
                // An empty stack places the element at row 1, column 2 and pushes the current
                // flat.
                if (wObjFlat == null)
                {
                    parElement.CellSet(1, 2);
                    ndGrid.Add(parElement);
                    ndChildFlat.Add(ndCurrent);
                }
                else if (wObjFlat.Equals(ndCurrent))
                {
                    if (ndGrid != null)
                        ndGrid.Add(wObjFlat.ndElement);
                }
                else if (wObjClass.Equals(wCurClass))
                {
                    ndGrid.Replace(wObjFlat.ndElement, parElement);
                    ndChildFlat[i] = ndCurrent;
                }
                else
                {
                    ndGrid.Replace(wObjFlat.ndElement, parElement);
                    ndChildFlat.Add(ndCurrent);
                }
                success = true;
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "SetElement");
            }
            return success;
        }

        public override bool Resize(ResizeCommand parCommand)
        {
            var success = false;
            double wContentHeight = 0, wContentWidth = 0;
            try
            {
                ndGrid.RefreshMeasure();

                // When the input scroll is visible, it is sized first; the child then gets row 0's
                // height plus 10 and column 1's width taken off the command's limits.
                if (ndScroll.atVisible)
                {
                    ndScroll.SizeMax(parCommand.atMaxWidth, parCommand.atMaxHeight);
                    wContentHeight = ndGrid.RowHeight(0) + 10;
                    wContentWidth = ndGrid.ColumnWidth(1);
                }

                if (ndCurrent != null)
                {
                    // The width of column 0 is always taken off too before the command is handed
                    // to the current child.
                    wContentWidth += ndGrid.ColumnWidth(0);
                    parCommand.atMaxHeight = parCommand.MaxHeight(wContentHeight);
                    parCommand.atMaxWidth = parCommand.MaxWidth(wContentWidth);
                    if (!ndCurrent.Resize(parCommand))
                        return success;
                }
                success = true;
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "Resize");
            }
            return success;
        }
        #endregion

        #region Internal Matter
        /// <summary>
        /// Stores the label and detail tab actions before the base setup with the default action.
        /// </summary>
        internal bool InitAction(object parTarget, ActionEvent parActDefault, ActionEvent parActLabel, ActionEvent parActDetailTab)
        {
            ndActLabel = parActLabel;
            ndActDetailTab = parActDetailTab;
            return InitAction(parTarget, parActDefault);
        }
        #endregion

        #endregion

        #region Constructor

        internal FlatEdit(string parBaseName, RawTable parTable, hcFormViewMode parViewMode) : base(parBaseName, parTable as LandDataTable, parViewMode)
        {
            // The child stack exists from construction, so SetElement can read its count on the
            // first call.
            ndChildFlat = new RawIndex();
        }

        #region Dispose
        public override void Close()
        {
            // Closes the child stack before the base form closes.
            ndChildFlat?.Close();
            ndChildFlat = null;

            base.Close();
        }
        #endregion
        #endregion

        #endregion
    }
}
