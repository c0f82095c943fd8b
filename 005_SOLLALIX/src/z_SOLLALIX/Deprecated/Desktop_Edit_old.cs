/*
 * Runs an edit form that saves a table row from its input fields, copies the form to the clipboard
 * and routes toolbar buttons. EvalFormButton is the entry point for buttons. Apply runs
 * ApplyChanges, which checks the scene lock, converts the inputs by data type into the edited row,
 * and saves the row through the table's SQL edge and its subforms. It then recalculates the table
 * and reloads the row. Result, insert and delete are forwarded to the parent flat after the
 * command is given this form, and master/detail visibility goes to DeprecatedDesktopEdit.
 * Deprecated_Value turns a few named default formulas into values for new rows.
 */
using System;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.View_Const;
using SOLLALIX.Cube_Const;
using SOLLALIX.Cube_Exception;

namespace z_SOLLALIX.Deprecated
{
    public class Desktop_Edit_old : FlatEdit {
        const string Name = "Desktop_Edit_old";

        /// <summary>
        /// Saves all changes made in the FlatData object to the database.
        /// For each entered in Tag, there is a correspondent column in the database.
        /// </summary>
        protected virtual bool ApplyChanges() {
             // Returns true only when every step from the lock check through the reload succeeds.
             bool retVar = false;
            try {
                // An atFilterRow of -2 takes the row from the table's viewer; any other value is
                // used as a row index into the table.
                if (atFilterRow == -2) {
                    ndRowEdit = ndRawTable.CurViewerRow(atFilterRow);
                } else {
                    // It must happen before AxisMundi.ErrorClear
                    ndRowEdit = ndRawTable.ByRowIndex(atFilterRow);
                }

                // New rows need the insert permission and existing rows the update permission. A
                // denied command throws before anything is written.
                string curCommand = ndRowEdit.atNewRow ? hcSceneCommand.SceneINS.ToString() : hcSceneCommand.SceneUPD.ToString();
                if (!LockAllowCommand(curCommand)) { 
                    throw new CubeException(ndSollaLixInteract, hcStringTable.throw_Data_Command, curCommand, ndRawTable.atOwnerScene);
                }

                // Clearing earlier errors here means the fwLastError check below only sees errors
                // raised while this row is filled.
                AxisMundi.ErrorClear();

                string colName;
                NodeField[] arrField = ArrayField();

                RawKeyValue curData = InputForApply(arrField);
                // A null input set ends the save with false before any field of the row is
                // written.
                if (curData == null) { return retVar; }

                // For a new row, every field with a default is filled. Fields not shown on the
                // form get the default written into the row. Shown fields get it in the input only
                // when left empty, so the user's entry wins.
                if (ndRowEdit.atNewRow) {
                    foreach (NodeField item in scField.ArrayDefault()) {
                        if (!item.IsFieldVisible(sollalix_Visible.FormEdit)) {
                            ndRowEdit[item.atName] = Deprecated_Value(item.atDefault);
                        } else {
                            if (curData.ValueLength(item.atName) == 0) { curData[item.atName] = Deprecated_Value(item.atDefault); }
                        }
                    };
                } else {
                    // Existing rows get the current time in LastUpd when the table has that
                    // column.
                    if (ndRawTable.scField.ExistKey(hcTableField.LastUpd.ToString())) { curData[hcTableField.LastUpd.ToString()] = DateTime.Now; }
                }

                foreach (NodeField item in arrField) {
                    colName = item.atName;
                    // Only writable columns that have an input control and no expression are
                    // copied. Read-only, input-less and computed fields keep their row values.
                    if (!ndRawTable.scColumn[colName].atIsReadOnly && item.atInputType != sollalix_Input.None && GearAux.Length(item.atExpression) <= 0) {
                        // A required field left empty throws, so the save below is never reached.
                        if (item.atValid == sollalix_Valid.Required && curData.ValueLength(colName) == 0) {
                            throw new CubeException(ndSollaLixInteract, hcStringTable.throw_Data_RequiredField, colName);
                        }
                        // Empty input becomes DBNull. Otherwise the value is converted by the
                        // field's data type: None passes the raw value, and a type not listed
                        // throws.
                        if (curData.ValueLength(colName) == 0) {
                            ndRowEdit[colName] = DBNull.Value;
                        } else {
                            switch (item.atDataType) {

                                case sollalix_DataType.None:
                                    ndRowEdit[colName] = curData[colName];
                                    break;
                                case sollalix_DataType.DateTime:
                                    ndRowEdit[colName] = curData.ValueDateTime(colName);
                                    break;
                                case sollalix_DataType.Double:
                                    ndRowEdit[colName] = curData.ValueDbl(colName);
                                    break;
                                case sollalix_DataType.Integer:
                                    ndRowEdit[colName] = curData.ValueInt(colName);
                                    break;
                                case sollalix_DataType.Logical:
                                    ndRowEdit[colName] = curData.ValueBool(colName);
                                    break;
                                case sollalix_DataType.String:
                                    ndRowEdit[colName] = curData.ValueStr(colName);
                                    break;

                                default:
                                    throw new CubeException(ndSollaLixInteract, hcStringTable.throw_object_Implemented, "Type", item.atDataType.ToString());
                            };
                        };
                    };
                };

                //Saving or Rolling back
                if (AxisMundi.fwLastError != null && !ndRowEdit.atNewRow) {
                    // Errors recorded while filling stop an update of an existing row before
                    // saving; a new row goes on to be saved.
                    return retVar;
                }
                // The row is saved by primary key, then its subform rows, then the table is
                // recalculated. A false or null result at any step returns false and skips the
                // refresh below.
                if (!ndRawTable.ndEdgeSql.Save(ndRowEdit, ndLandTable.scPrimaryKey)) {
                    return retVar;
                }

                // SubForm Saving
                if (!ndRowEdit.SaveRow()) { return retVar; }

                if (ndRawTable.Calculate(true) == null) { return retVar; }

                RefreshTexture();

                // After a full save the form stamps LastUpdate, reloads the same row, marks the
                // project as changed and clears its own altered flag.
                ndKeyValue["LastUpdate"] = GearBase.GetDateStr();
                LoadRow_Deprecated(atFilterRow);
                ndLandScene.atProjectAltered = true;
                atAltered = false;
                retVar = true;
            } catch (Exception e) {
                ShowException(e, Name, "ApplyChanges");
            } finally {
                // The error state is cleared whether the save finished, stopped early or threw.
                AxisMundi.ErrorClear();
            }
            return retVar;
        }

        /// <summary>
        /// Allows to alter or see Detail form depending on "Lock Dxf"
        /// </summary>
        private bool LockAllowCommand(string parCommand) {
            // The lock value is read from ndKeyValue under the command's name, such as SceneINS
            // for an insert. An exception leaves the command denied.
            bool retVar = false;
            try {
                // NoLock (a table's default) allows the command; OwnerLock allows it only in the
                // owner scene; Locked and other values deny it.
                switch (ndKeyValue.ValueEnum<sollalix_LockScene>(parCommand)) {
                    case sollalix_LockScene.NoLock:
                        retVar = true;
                        break;
                    case sollalix_LockScene.OwnerLock:
                        retVar = ndLandTable.atOwnerScene.Equals(ndLandScene.atCurScene);
                        break;
                    default:
                        break;
                };
            } catch (Exception e) {
                ShowException(e, Name, "LockAllowCommand");
            };
            return retVar;
        }

        /// <summary>
        /// Display fields per row
        /// </summary>
        internal bool FormFieldsPerRow(int parInc) {
            // Moves the fields-per-row count by parInc and clamps it between 1 and the number of
            // form inputs. At 1 with parInc -1 it stays at 1; with 4 inputs, 4 plus 1 stays at 4.
            // The form is then laid out again and the scroll area is re-added to the grid at 1, 1.
            // A failed layout returns false.
            bool retVar = false;
            try {
                atExpand += parInc;
                if (atExpand < 1) {
                    atExpand = 1;
                } else if (atExpand > ndFormInput.atCount) {
                    atExpand = ndFormInput.atCount;
                }

                if (!FormLayout(ndFormInput)) { return retVar; }

                retVar = ndGrid.Add(ndScroll, 1, 1);
            } catch (Exception e) {
                ShowException(e, Name, "FormFieldsPerRow");
            }
            return retVar;
        }

        /// <summary>
        /// Event subscribed on NodeCommand and Desktop_Table>Loaded Event
        /// </summary>
        internal bool EvalFormButton(DiceCommand parCommand) {
            // The button is parsed from the command's action. Copy, apply and the fields-per-row
            // buttons are handled here. Result, insert and delete go to the parent flat captured
            // before the switch. Master and detail visibility go through a new
            // DeprecatedDesktopEdit on this form, and back and unlisted buttons take no action.
            bool retVar = false;
            try {

                hcFormButton curCMD;
                var curFlat = ndParent;

                curCMD = parCommand.ParseAction<hcFormButton>();
                switch (curCMD) {
                    case hcFormButton.EditCopy:
                        retVar = EditCopy();
                        break;
                    case hcFormButton.EditApply:
                        retVar = ApplyChanges();
                        break;
                    case hcFormButton.tbarFieldsPerRowPlus:
                        retVar = FormFieldsPerRow(1);
                        break;
                    case hcFormButton.tbarFieldsPerRowLess:
                        retVar = FormFieldsPerRow(-1);
                        break;
                    case hcFormButton.EditResult:
                        // It must happen before Void_FLV do_EditPage
                        parCommand.SetFlat(this);
                        retVar = curFlat.DesktopCommand(parCommand);
                        break;
                    case hcFormButton.EditInsert:
                        // It must happen before Void_FLV do_EditPage
                        parCommand.SetFlat(this);
                        retVar = curFlat.DesktopCommand(parCommand);
                        break;
                    case hcFormButton.EditDelete:
                        // It must happen before Void_FLV do_EditPage
                        parCommand.SetFlat(this);
                        retVar = curFlat.DesktopCommand(parCommand);
                        break;
                    case hcFormButton.tbarMasterVisible:
                    case hcFormButton.tbarDetailVisible:
                        DeprecatedDesktopEdit curEvent = new DeprecatedDesktopEdit(this);
                        retVar = curEvent.MasterDetailVisible(curCMD, parCommand);
                        break;
                    case hcFormButton.tbarFormBack:
                        retVar = true;
                        break;
                    default:
                        break;
                };
                retVar = true;
            } catch (Exception e) {
                ShowException(e, Name, "EvalFormButton");
            };
            return retVar;
        }

        /// <summary>
        /// All fields which have label are copied to Clipboard
        /// </summary>
        bool EditCopy() {
            // Each field visible on the form becomes one line of its label, a tab and its
            // formatted value. Lines are joined with CRLF before being placed on the clipboard.
            bool retVar = false;
            try {
                SectorField curField = ndLandTable.scField;
                
                NodeField[] arrField = curField.ArrayNode(curField.
                    ArrayKey(sollalix_Visible.FormEdit));

                string curValue;
                RawRow curRow = ndLandTable[atFilterRow];
                RawIndex curClip = new RawIndex();

                foreach (NodeField item in arrField) {
                    curValue = curRow.FormatValue(item);
                    // Line breaks inside a value are replaced so each field stays on one clipboard
                    // line: a label Note with value A CRLF B becomes Note, tab, A<LineBreak />B.
                    curValue = curValue.Replace("\r\n", "<LineBreak />");
                    curClip.Add(string.Format("{0}\t{1}", item.atLabel, curValue));
                };
                retVar = GearClipboard.SetCleanText(curClip.Join("\r\n"));
                
            } catch (Exception e) {
                ShowException(e, Name, "EditCopy");
            };
            return retVar;
        }
        
   
        /// <summary>
        /// From Button, Save or hiding the parent
        /// </summary>
        internal bool DetailResult(bool parFull) {
            // With parFull false, the detail prompt's WHERE clause filters the page, and a failed
            // clause returns false. With parFull true, the page is moved with an empty filter.
            bool retVar = false;
            string curWhere = "";
            try {
                if (!parFull) {
                    curWhere = ndDetailTable.CreateOrGetPrompt().WhereClause(ref retVar);
                    if (!retVar) { return retVar; }
                }
                // A page that is not a DetailDataGrid throws in the cast, and the exception is
                // reported through ShowException.
                var curPage = (DetailDataGrid)DetailMovePage(atFilterRow, curWhere, "");
                retVar = SetFlat(curPage);
            } catch (Exception e) {
                ShowException(e, Name, "DetailResult");
            };
            return retVar;
        }

        /// <summary>
        /// From Button, Save or hiding the parent
        /// </summary>
        bool DetailEditClose() {
            // Without a detail table there is nothing to return to, so false is returned.
            bool retVar = false;
            try {
                if (ndDetailTable == null) { return retVar; }

                DiceDataGrid curDetail = ndDetailTable.CreateOrGetDataGrid();
                // A data sheet that is not fresh must be cleared with DataClear first; if clearing
                // fails, the view is not switched.
                if (!ndDetailTable.CreateOrGetDataSheet().atIsFresh && !curDetail.ActionButton(hcFormButton.DataClear)) { return retVar; }

                retVar = SetFlat(curDetail);
            } catch (Exception e) {
                ShowException(e, Name, "DetailEditClose");
            };
            return retVar;
        }

        /// <summary>
        /// From Button, Visible event
        /// </summary>
        bool DetailApply(DiceEdit parEdit) {
            // Writes the edited row into the detail table named in the form's DetailTable setting.
            bool retVar = false;
            try {
                RawRow curRow = parEdit.ndRowEdit;

                string curDetail;
                LandDataTable curTable = parEdit.ndLandTable;
                
                curDetail = curTable.ndKeyValue.ValueStr("DetailTable");
                curTable = (LandDataTable)curTable.scRoot[curDetail];
                if (curRow.atNewRow) {
                    // A new row saves itself directly. An existing row is found in the detail
                    // table by its primary-key values, takes all of the edited row's values in
                    // order, and is then saved.
                    curRow.SaveRow();
                } else {
                    object[] curPK = curTable.scPrimaryKey.ArrayValue(curRow);
                    RawRow curMatch = curTable.scRow.Find(curPK);
                    curMatch.SetArray(curRow.ArrayValue());
                    curMatch.SaveRow();
                }
            } catch (Exception e) {
                ShowException(e, Name, "DetailApply");
            };
            return retVar;
        }

        /// <summary>
        /// Value as name() or constant
        /// </summary>
        /// <param name="parValue"></param>
        /// <returns></returns>
        internal object Deprecated_Value(string parValue) {
            object retVar;
            try {
                string curFormulaName = GearRegExp.FormulaName(parValue);
                // If FormulaName yields an empty name, the value is returned unchanged as a
                // constant.
                if (curFormulaName.Length == 0) { return parValue; }

                // Formula names are matched case-insensitively, so NOW and GetDate both give the
                // current date string.
                switch (curFormulaName.ToLower()) {
                    case "now":
                    case "getdate":
                        retVar = GearBase.GetDateStr();
                        break;
                    case "primarykey":
                        // primarykey takes the first value of this table's primary key, and
                        // foreignkey takes the master table's primary-key value.
                        retVar = ndRawTable.scPrimaryKey.ArrayValue()[0];
                        break;
                    case "foreignkey":
                        retVar = ndRawTable.ndMaster.scPrimaryKey.atPKeyValue;
                        break;
                    default:
                        // An unknown formula name is returned as text marking it not implemented,
                        // and that text becomes the default.
                        retVar = $"Not Implemented: {parValue}";
                        break;
                };
            } catch (Exception e) {
                retVar = null;
                ShowException(e, Name, "Deprecated_Value");
            };
            return retVar;
        }
        
        /// <summary>
        /// All setup is left to FlatEdit; ApplyChanges and the other members work on the state the
        /// base class provides.
        /// </summary>
        internal Desktop_Edit_old(string parBaseName, LandDataTable parTable, hcFormViewMode parViewMode) : base(parBaseName, parTable, parViewMode) {
        }
    }
}
