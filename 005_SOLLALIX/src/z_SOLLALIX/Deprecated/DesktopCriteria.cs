/*
 * Builds and reads a filter and sort prompt for a table's visible fields. PanelInput builds the
 * panel on first use. CreateFlatWhereSort stacks a WHERE grid (label, input control and AND/OR
 * combo per field) and an ORDER BY grid (label and sort combo per field) under titles and parses
 * the stack into one element. CreatePanelInput then places that element in a scroll area with a
 * button toolbar. Later PanelInput calls only change which sections are shown. OrderByClause reads
 * the sort combos back by name, so the cmbOrderBy_ prefix used when building must match the one
 * used when reading.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.View_Const;
using SOLLALIX.Model_Collection;
using SOLLALIX.Cube_Const;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Render;

namespace z_SOLLALIX.Deprecated
{
    /// <summary>
    /// These tables must have a column called Active to filter permitted descriptions.
    /// </summary>
    public class DesktopCriteria : FlatPrompt {
        const string Name = "DesktopCriteria";

        /// <summary>
        /// Shortcut to the shared markup factory that creates the labels and input controls.
        /// </summary>
        MarkupCore axMarkup { get { return AxisMundi.axMarkup; } }

        /// <summary>
        /// Click callback given to the criteria toolbar; it accepts every command without acting on
        /// it.
        /// </summary>
        private bool MenuClick(DiceCommand parCommand) {
            return true;
        }

        /// <summary>
        /// PlatformControl object managing fields of Where condition
        /// </summary>
        XamlGrid PanelWhere(NodeField[] parField, string parStyle) {
            // curRow starts at -1 and is pre-incremented for each field, so the first field lands
            // in row 0 and the grid has exactly one row per field.
            int curRow = -1;
            XamlGrid retVar;
            try {
                retVar = new XamlGrid("FlatWhere") { atStyle = parStyle };
                retVar.Init(parField.Length, 3, false, false);
                // Column 0 sizes to its label, column 1 is at least 300 wide for the input, and
                // column 2 holds the AND/OR combo.
                retVar.scCol[0].atWidth = "Auto";
                retVar.scCol[1].atMinWidth = "300";

                string curHeight = ConstCube.ControlHeight.ToString();

                foreach (NodeField item in parField) {
                    FormField curAxis = new FormField(ndRender, item);
                    XamlLabel curLabel = curAxis.InputLabel($"lbl_where_", sollalix_Alignment.Right);

                    retVar.Add(++curRow, 0, curLabel);
                    RawMarkup curInput;
                    switch (item.atInputType) {
                        case sollalix_Input.ComboBox:
                            // Only fixed and table combos get an input. For any other combo type
                            // the loop continues, so that field's row keeps its label but gets
                            // neither an input nor an AND/OR combo.
                            switch (item.atComboType) {
                                case sollalix_ComboType.ComboFixed:
                                case sollalix_ComboType.ComboTable:
                                    break;
                                default:
                                    continue;
                            };
                            curInput = axMarkup.CreateComboBox(item, curAxis.ndInputStyle, curHeight);
                            break;
                        case sollalix_Input.ComboColor:
                            curInput = axMarkup.CreateComboColor(item, curHeight);
                            break;
                        case sollalix_Input.TextBox:
                        case sollalix_Input.None:
                            // Fields with no input type get a plain text box, the same as text
                            // fields.
                            curInput = axMarkup.CreateTextBox(item, curAxis.ndInputStyle, curHeight, false);
                            break;
                        case sollalix_Input.TextRange:
                            curInput = axMarkup.CreateTextRange(item, curAxis.ndInputStyle, curHeight, 2);
                            break;
                        default:
                            // Input types not listed leave the input cell null.
                            curInput = null;
                            break;
                    };
                    retVar.Add(curRow, 1, curInput);
                    retVar.Add(curRow, 2, ComboAndOr(item.atName));
                }
                
            } catch (Exception e) {
                // On any failure the whole grid is dropped and null goes back to
                // CreateFlatWhereSort.
                retVar = null;
                ShowException(e, Name, "PanelWhere");
            };
            return retVar;
        }

        XamlComboBox ComboAndOr(string parName) {
            XamlComboBox retVar;
            try {
                // The combo's name carries the field name so each row's AND/OR choice can be found
                // per field. It starts at (None).
                retVar = new XamlComboBox($"cmbAndOr_{parName}");
                retVar.ComboList(":(None); AND; :OR", "(None)");
                retVar.atMargin = "2, 2, 0, 0";
            } catch (Exception e) {
                retVar = null;
                ShowException(e, Name, "ComboAndOr");
            };
            return retVar;
        }

        /// <summary>
        /// PlatformControl object managing fields of Order By condition
        /// </summary>
        XamlGrid PanelOrderBy(NodeField[] parField, string parStyle) {
            int curRow = -1;
            XamlGrid retVar;
            try {
                retVar = new XamlGrid("FlatOrderBy") { atStyle = parStyle };
                // Two columns: the label sized to its content, then the sort combo.
                retVar.Init(parField.Length, 2, false, false);
                retVar.scCol[0].atWidth = "Auto";

                foreach (NodeField item in parField) {
                    // Every label uses the FormLabel style taken from the render's style set.
                    NodeStyle curStyle = ndRender.scStyle
                        .ValueAs<NodeStyle>(hcCtrlStyle.FormLabel.ToString());
                    XamlLabel curLabel = axMarkup.GetLabel(item, $"lbl_orderby_{item.atName}",
                        curStyle, sollalix_Alignment.Right);
                    retVar.Add(++curRow, 0, curLabel);

                    retVar.Add(curRow, 1, ComboOrderBy(item.atName));
                }
            } catch (Exception e) {
                retVar = null;
                ShowException(e, Name, "PanelOrderBy");
            };
            return retVar;
        }

        XamlComboBox ComboOrderBy(string parName) {
            XamlComboBox retVar;
            try {
                // This name must match the cmbOrderBy_{field} lookup in OrderByClause. The default
                // key (None) means the field is not sorted.
                retVar = new XamlComboBox($"cmbOrderBy_{parName}");
                retVar.ComboList(":(None); :ASC; :DESC", "(None)");
                retVar.atMargin = "2, 2, 0, 0";
            } catch (Exception e) {
                retVar = null;
                ShowException(e, Name, "ComboOrderBy");
            };
            return retVar;
        }

        public bool PanelInput(bool parWhere = true, bool parOrderBy = true) {
            // Builds the panel on the first call from the visible fields and returns false if
            // building fails. Each call then shows the WHERE grid, its title and FilterSort when
            // parWhere is true, and the ORDER BY grid, its title and SortOnly when parOrderBy is
            // true. With both defaults, everything is shown.
            bool retVar = false;
            try {
                // A null ndElement is taken to mean the panel has not been built yet.
                if (ndElement == null) {
                    RawElement curPanelInput = CreateFlatWhereSort(scField.ArrayNode(scField.ArrayKey(sollalix_Visible.Visible)));
                    if (!CreatePanelInput(curPanelInput)) { return retVar; }
                }
                ndElement.FindByName<RawElement>("FlatWhere").atVisible = parWhere;
                ndElement.FindByName<RawElement>("WhereTitle").atVisible = parWhere;
                ndElement.FindByName<RawElement>("FilterSort").atVisible = parWhere;

                ndElement.FindByName<RawElement>("FlatOrderBy").atVisible = parOrderBy;
                ndElement.FindByName<RawElement>("OrderByTitle").atVisible = parOrderBy;
                ndElement.FindByName<RawElement>("SortOnly").atVisible = parOrderBy;

                retVar = true;
            } catch (Exception e) {
                ShowException(e, Name, "PanelInput");
            }
            return retVar;
        }

        /// <summary>
        /// Builds the OrderBy string clause without the ORDER BY reserved word 
        /// </summary> 
        internal string OrderByClause(ref bool parSuccess) {
            // Returns an empty string when the panel has not been built, leaving parSuccess as the
            // caller set it. Otherwise each visible field whose sort key is not (None) adds its
            // field placeholder and direction. For example, with Name set to ASC and Date left at
            // (None), only the Name entry is kept. parSuccess becomes true even when no field is
            // sorted.
            string retVar = "";
            try {
                if (ndElement == null) { return retVar; }
                
                string colFld;
                string curOrderBy;
                // The sort combos are searched in the panel that RawPanelKeyValue takes from the
                // built element.
                RawPanel curPanel = new RawPanelKeyValue(ndElement).ndPanel;
                string[] curField = scField.ArrayKey(sollalix_Visible.Visible);
                var curIndex = new RawIndex();
                SqlSyntax curSql = ndLandTable.ndEdgeSql.ndSqlSyntax;

                foreach (string item in curField) {
                    curOrderBy = curPanel.FindByName<RawComboBox>($"cmbOrderBy_{item}").atKey;
                    if (!GearAux.IsEqualStr(curOrderBy, "(None)")) {
                        curIndex.Add(string.Format("{0} {1}", curSql.FieldHolder(item), curOrderBy));
                    }
                };
                // The clause is produced by the table's SqlSyntax only when at least one field is
                // sorted; otherwise the result stays empty.
                if (curIndex.ndCount > 0) { retVar = curSql.OrderByClause(curIndex); }
                parSuccess = true;
            } catch (Exception e) {
                parSuccess = false;
                ShowException(e, Name, "OrderByClause");
            };
            return retVar;
        }

        /// <summary>
        /// The same field array feeds both grids, so every field appears in both the WHERE and
        /// ORDER BY sections. The titles are named WhereTitle and OrderByTitle so PanelInput can
        /// show or hide them. The finished stack is parsed by the render into one element, or null
        /// on failure.
        /// </summary>
        RawElement CreateFlatWhereSort(NodeField[] parField) {
            RawElement retVar;
            try {
                XamlStack curStack = new XamlStack("stck_Criteria"){ atStyle = "pnl_black_25" };

                XamlGrid curFlatWhere = PanelWhere(parField, "pnl_gray_75");

                curStack.AddTitle("WhereTitle", ndSollaLixApp.GetString(hcStringTable.FilterOptions), ConstStyle.c_font_bo_14);
                curStack.MarkupAdd("", curFlatWhere);

                XamlGrid curFlatOrder = PanelOrderBy(parField, "pnl_gray_75");
                curStack.AddTitle("OrderByTitle", ndSollaLixApp.GetString(hcStringTable.OrderOptions), ConstStyle.c_font_bo_14);
                curStack.MarkupAdd("", curFlatOrder);
                retVar = ndRender.Parse(curStack);
            } catch (Exception e) {
                retVar = null;
                ShowException(e, Name, "CreateFlatWhereSort");
            };
            return retVar;
        }

        private bool CreatePanelInput(RawElement parElement) {
            bool retVar = false;
            try {
                // The form area is sized to the desktop's maximum width and height, and the build
                // stops with false if it cannot be created.
                if (!FormArea(atBaseName + "_Fields", axDesktop.MaxWidth(0), axDesktop.MaxHeight(0))) { return retVar; }                

                foreach (NodeField item in scField.ArrayInput(sollalix_Input.ComboBox)) {
                    // Each combo-box field found in the element gets key preview; a combo that is
                    // not found is passed over by the null-conditional call.
                    parElement.FindByName<RawComboBox>(item.atName)?.SetKeyPreview();
                }
                ndScroll.SetContent(parElement);

                // Detail prompts send the detail criteria command. The toolbar buttons come from
                // the FilterCriteriaButtons menu, and their clicks go to MenuClick.
                string curCommand = atIsDetail ?
                    "cmDynFilterCriteriaDetail" : "cmDynFilterCriteria";
                DesktopForm curForm = new DesktopForm(this);
                curForm.CreateFormPanel("PanelInput", curForm.FormButtonMenu("FilterCriteriaButtons"),
                    ndScroll, ndTBarBottom, curCommand, MenuClick);
                retVar = true;
            } catch (Exception e) {
                ShowException(e, Name, "CreatePanelInput");
            }
            return retVar;
        }

        /// <summary>
        /// All setup is left to FlatPrompt; the panel itself is built later by PanelInput.
        /// </summary>
        internal DesktopCriteria(string parBaseName, RawTable parTable, hcFormViewMode parViewMode) : base(parBaseName, parTable, parViewMode) {
        }
    }
}
