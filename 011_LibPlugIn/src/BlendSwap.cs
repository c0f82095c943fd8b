/*
 * Fills four display columns of a data table (title, license, render engine, body) from a JSON
 * block embedded in each row's HTML page, then refreshes the form that owns the table.
 * PlugInCommand accepts one action and hands the form to FormJson, which runs TableJson and then
 * redraws a grid or reloads an edit row. TableJson first makes sure the columns exist through
 * CreateTable, walks every row of the current view and pulls the JSON with GetJson. If any row
 * matched, it rebuilds the two combo lists from the values now in the table. Each step catches its
 * own exceptions, shows them on the screen and reports false.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_Const;
using SOLLALIX.Axis_Flatland.Form;
using z_SOLLALIX.Deprecated;
using SOLLALIX.Axis_Data;

namespace LibPlugIn
{
    public class BlendSwap : IHyperPlugin
    {
        /// <summary>
        /// Reads through the scene stored by Init, so Init must run before any error can be shown.
        /// </summary>
        private LandScreen ndScreen { get { return ndLandScene.ndScreen; } }

        private LandScene ndLandScene;
        private RackData rcData;

        private const string Name = "BlendSwap";

        /// <summary>
        /// The first group captures the text between the opening and closing script tags, and the
        /// lazy match stops at the first closing tag.
        /// </summary>
        private const string c_RegExp = "<script type=\"application/json\">(.*?)</script>";
        /// <summary>
        /// Row field that holds the page's HTML; when it is empty, the HTML is read from a file
        /// named by the row instead.
        /// </summary>
        private const string c_FieldPgContent = "hbk_pagecontent";

        public bool Init(LandScene parScene, RackData parRcData)
        {
            bool ret = false;

            try
            {
                ndLandScene = parScene;
                rcData = parRcData;
                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "Init");
            }

            return ret;
        }

        public bool PlugInCommand(DiceCommand parCommand)
        {
            bool ret = false;

            try
            {
                // Any other action throws, is shown on the screen, and the method returns false.
                if (parCommand.atAction == "tbarBlendSwapJson")
                {
                    ret = FormJson(parCommand.GetFlat<SOLLALIX.Axis_Flatland.FlatForm>());
                }
                else
                {
                    throw new Exception("Button Not Implement: " + parCommand.atAction);
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "PlugInCommand");
            }

            return ret;
        }

        private bool FormJson(SOLLALIX.Axis_Flatland.FlatForm parForm)
        {
            bool ret = false;

            try
            {
                // The table is filled first so the refresh or reload below shows the new column
                // values; the redraw still runs when TableJson returns false without throwing.
                ret = TableJson(parForm.ndRawTable as LandDataTable);

                if (parForm is SOLLALIX.Axis_Flatland.Form.DiceDataGrid)
                {
                    (parForm as SOLLALIX.Axis_Flatland.Form.DiceDataGrid).ActionButton(SOLLALIX.Axis_Flatland.hcFormButton.tbarGridRefresh);
                }
                else if (parForm is SOLLALIX.Axis_Flatland.Form.DiceEdit)
                {
                    (parForm as SOLLALIX.Axis_Flatland.Form.DiceEdit).LoadRow();
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "FormJson");
            }

            return ret;
        }

        private bool TableJson(LandDataTable parTable)
        {
            bool ret = false;
            bool isEmpty = true;

            try
            {
                // Without the four target columns the row assignments below would have nowhere to
                // go, so no row is read.
                if (!CreateTable(parTable))
                {
                    return ret;
                }

                string html;
                RawXml node;

                // Setting atCurRowIndex changes what ndCurRow returns, so each pass reads and
                // writes the row at index i of the current view.
                for (int i = 0; i < parTable.ndViewerCur.ndCount; i++)
                {
                    parTable.atCurRowIndex = i;

                    RawRow curRow = parTable.ndCurRow;

                    html = curRow.ValueStr(c_FieldPgContent);
                    // Fallback path: hbk_FilePath combined with hbk_FileName given an html
                    // extension, e.g. folder "d:\pages" and name "car.blend" give
                    // "d:\pages\car.html". If that file does not exist, html holds the path
                    // itself, which has no script tag, so GetJson returns null and the row keeps
                    // its values.
                    if (html.Length == 0)
                    {
                        html = GearPath.Combine(curRow.ValueStr("hbk_FilePath"), GearPath.ChangeExtension(curRow.ValueStr("hbk_FileName"), "html"));
                        if (GearPath.FileExists(html))
                        {
                            html = GearPath.ReadTextFile(html);
                        }
                    }

                    node = GetJson(html);
                    if (node != null)
                    {
                        // The parsed JSON must hold a "Blend" object carrying the four keys read
                        // below.
                        node = node["Blend"];

                        RawRow row = parTable.ndCurRow;
                        row["title"] = node["title"].atContent;
                        row["blend_license"] = node["blend_license"].atContent;
                        row["render_engine"] = node["render_engine"].atContent;
                        row["body"] = node["body"].atContent;

                        isEmpty = false;
                    }
                }

                // Combo lists are rebuilt only when at least one row got values; an empty view, or
                // a view with no matching rows, still counts as success.
                if (!isEmpty)
                {
                    ret = RefreshList(parTable);
                }
                else
                {
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "TableJson");
            }

            return ret;
        }

        private bool RefreshList(LandDataTable parTable)
        {
            bool ret = false;

            try
            {
                SectorField scField = parTable.scField;
                // Both columns are fixed-list combos, so their choices are rebuilt from the values
                // the table now holds.
                scField["blend_license"].atComboList = CreateComboFixed(parTable, "blend_license");
                scField["render_engine"].atComboList = CreateComboFixed(parTable, "render_engine");
                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "RefreshList");
            }

            return ret;
        }

        private string CreateComboFixed(LandDataTable parTable, string parFieldName)
        {
            string ret = "";

            try
            {
                // Builds ":v1; :v2" from the values Select returns for the field, then puts
                // ":None; " in front. Example: "CC-0" and "CC-BY" give ":None; :CC-0; :CC-BY", and
                // no values give ":None; ". If an exception stops the loop, the partial list is
                // returned without the None entry.
                foreach (string value in parTable.Select(true, parFieldName, "", "", 1000, true).scRow.ArrayValue<string>(parFieldName))
                {
                    if (ret.Length > 0)
                    {
                        ret += "; ";
                    }
                    ret = ret + ":" + value;
                }

                ret = ":None; " + ret;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "CreateComboFixed");
            }

            return ret;
        }

        private bool CreateTable(LandDataTable parTable)
        {
            bool ret = false;

            try
            {
                SectorField scField = parTable.scField;
                // Each column is added only when it is absent, so running the action again on the
                // same table adds nothing twice.
                if (!scField.ExistKey("title"))
                {
                    scField.Add("title", "Title", sollalix_DataType.String);
                }

                NodeField field;
                if (!scField.ExistKey("blend_license"))
                {
                    // License and Render start as fixed-list combos offering only the None entry
                    // until RefreshList fills them.
                    field = new NodeField("blend_license")
                    {
                        atLabel = "License",
                        atDataType = sollalix_DataType.String,
                        atInputType = sollalix_Input.ComboBox,
                        atComboType = sollalix_ComboType.ComboFixed,
                        atComboList = ":None"
                    };
                    scField.Add(field);
                }

                if (!scField.ExistKey("render_engine"))
                {
                    field = new NodeField("render_engine")
                    {
                        atLabel = "Render",
                        atDataType = sollalix_DataType.String,
                        atInputType = sollalix_Input.ComboBox,
                        atComboType = sollalix_ComboType.ComboFixed,
                        atComboList = ":None"
                    };
                    scField.Add(field);
                }

                if (!scField.ExistKey("body"))
                {
                    scField.Add("body", "Body", sollalix_DataType.String);
                }

                // The HTML column is hidden when it is found visible, and the edit form and filter
                // criteria are reset only on that change.
                field = parTable.scField[c_FieldPgContent];
                if (field.IsFieldVisible(sollalix_Visible.Visible))
                {
                    field.atVisible = sollalix_Visible.Hidden;
                    parTable.ResetFormEdit();
                    parTable.ResetFilterCriteria();
                }

                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "CreateTable");
            }

            return ret;
        }

        private RawXml GetJson(string parContent)
        {
            RawXml scXml = null;
            JSonParser scParser;
            RawRegExp scRegExp;

            try
            {
                // Only the first match is parsed; a page with no script block gives null, not an
                // error.
                scRegExp = GearRegExp.MultiLineIgnoreCase(parContent, c_RegExp);

                if (scRegExp.atCount == 0)
                {
                    return scXml;
                }

                scParser = new JSonParser();
                scParser.Init(scRegExp[0].GroupStr(1));
                scXml = scParser.ParseAttributes();
            }
            catch (Exception ex)
            {
                // On a parse failure the error is shown and the caller gets null, so that row is
                // skipped.
                scXml = null;
                ndScreen.ShowException(ex, Name, "GetJson");
            }

            return scXml;
        }

        /// <summary>
        /// Drops the scene and data references; ndScreen cannot be used after this.
        /// </summary>
        public virtual void Close()
        {
            rcData = null;
            ndLandScene = null;
        }
    }
}
