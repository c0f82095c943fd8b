/*
 * Backs the schema editing screen of a relational table. Init builds a LandTableSchema from the
 * application's table-schema definition, and its rows hold the edited table's fields.
 * MoveFieldUpDown reorders those rows, ParseExpression clears a field's expression, and
 * DistinctTable shows a one-column selection of the edited table. SchemaApply turns the rows into
 * a field sector, alters the table's columns, recalculates, redraws the texture and reloads the
 * rows. The other members reach the editor through ndSchemaEdit, so Init must run first. Close
 * closes the schema editor and drops both references.
 */
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;

using SOLLALIX.Axis_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Cube_AppXml;

using System;


namespace SOLLALIX.Axis_Data.Relational
{
    /// <summary>
    /// class for table edit screen
    /// </summary>
    public class FlatTableSchema
    {
        private const string Name = "FlatTableSchema";

        /// <summary>
        /// Column names in the schema rows; ParseExpression writes to each of them in the field,
        /// the schema row and the edit input, keeping all three in step.
        /// </summary>
        private const string c_name = "FieldName";
        private const string c_order = "FieldOrder";
        private const string c_datatype = "DataType";
        private const string c_inputtype = "InputType";
        private const string c_combotype = "ComboType";
        private const string c_combolist = "ComboList";


        #region Property

        internal RelationalTable ndLandTable
        {
            get;
            private set;
        }

        private HyperApplication ndTableApp => ndLandTable.ndHyperApp;

        private LandScene ndLandScene => ndTableApp.ndLandScene;

        /// <summary>
        /// ndInteract must be a HyperRelationalScene; otherwise this is null and reading ndHyperApp
        /// or ndEvaluator throws.
        /// </summary>
        private HyperRelational.HyperRelationalScene ndScene => ndLandScene.ndInteract as HyperRelational.HyperRelationalScene;

        private HyperApplication ndHyperApp => ndScene.ndHyperApp;
        private HyperRelational.SceneEvaluator ndEvaluator => ndScene.ndEvaluator;

        private LandScreen ndScreen => ndLandScene.ndScreen;

        #endregion Property



        #region Assosiate

        internal LandTableSchema ndSchemaEdit { get; set; }

        internal SchemaDataGrid ndDiceGrid => ndSchemaEdit.ndDiceGrid;

        private SchemaEdit ndDiceEdit => ndSchemaEdit.ndDiceEdit;

        #endregion Assosiate

        #region Global Functions

        public bool MoveFieldUpDown(int parInc)
        {
            bool retValue = false;
            int _row = -1;
            try
            {
                _row = ndSchemaEdit.atCurRowIndex;
                // Bounds check with five rows: current row 4 with +1 gives 5 > 4 and returns
                // false, and row 0 with -1 gives -1 and returns false.
                if (_row + parInc < 0) return retValue;
                if (_row + parInc > (ndSchemaEdit.ndViewerCur.ndCount - 1)) return retValue;

                RawRow _rtRow = ndSchemaEdit[_row];
                // The values are copied out before the row is deleted. A new row is built from
                // them and inserted at the shifted index, so row 2 moved up ends at index 1.
                object[] _oData = _rtRow.ArrayValue();

                ndSchemaEdit.scRow.Delete(_row);
                _row = _row + parInc;
                _rtRow = ndSchemaEdit.scRow.Create();
                _rtRow.SetArray(_oData);

                ndSchemaEdit.scRow.AddAt(_rtRow, _row);

                // The grid is refreshed so it shows the new row order.
                retValue = ndDiceGrid.ActionButton(hcFormButton.tbarGridRefresh);
            }
            catch(Exception e)
            { ndScreen.ShowException(e, Name, "MoveFieldUpDown"); }

            return retValue;
        }

        internal bool DistinctTable()
        {
            bool retValue = false;
            try
            {
                string _column = ndDiceEdit.scInput.ValueStr(c_name);
                NodeField _selected = ndLandTable.scField[_column].Duplicate();

                RelationalTable _table;
                // The new table gets a selection over the chosen column of the edited table, with
                // the single field as its schema.
                _table = new RelationalTable(ndLandTable.Select(true, _column, "", "", -1, true),
                   new SectorField(new NodeField[] { _selected }));

                RelationalDiceGrid _diceGrid = _table.ndDiceGrid;
                // The result is shown as a flat only when the form apply action on its grid
                // succeeds.
                if (_diceGrid.ActionButton(hcFormButton.tbarFormApply))
                {
                    retValue = ndDiceEdit.SetFlat(_diceGrid);
                }

            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "DistinctTable");
            }
            return retValue;
        }

        public string Apply()
        {
            string retValue;

            try
            {
                SectorField _schema = new SectorField(ndSchemaEdit);
                // If the columns cannot be altered to the new schema, the empty string is
                // returned, and SchemaApply treats it as failure.
                if (ndLandTable.scColumn.AlterSector(_schema) == false) return "";

                ndLandTable.Calculate(true);
                ndLandTable.ResetUI();

                // The table name is returned as the id that SchemaApply hands to the evaluator to
                // redraw the texture.
                retValue = ndLandTable.atName;
            }
            catch (Exception e)
            {
                retValue = "";
                ndScreen.ShowException(e, Name, "Apply");
            }

            return retValue;
        }

        internal bool SchemaApply()
        {
            bool retValue = false;

            try
            {
                string _tableId = Apply();

                if (string.IsNullOrWhiteSpace(_tableId) == false)
                {
                    ndEvaluator.RefreshTexture(_tableId);
                    // The rows are reloaded from the altered fields and the grid is refreshed.
                    retValue = ndSchemaEdit.Reload(true);
                }
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "SchemaApply");
            }

            return retValue;
        }

        internal bool SchemaDistinct()
        {
            return DistinctTable();
        }

        /// <summary>
        /// Clears the current field's expression. For the read-only text and checkbox input types
        /// it first replaces the column with a text copy of the formatted values.
        /// </summary>
        internal bool ParseExpression()
        {
            bool retValue = false;

            try
            {
                int _idx, _curRow;
                string _fieldName = ndDiceEdit.ndLandTable.ndCurRow.ValueStr(c_name);
                RawColumn _riCleanCol;
                NodeField _nfCurField = ndLandTable.scField[_fieldName];
                _curRow = ndSchemaEdit.atCurRowIndex;

                sollalix_Input _inputType = ndDiceEdit.ndLandTable.ndCurRow.ValueEnum<sollalix_Input>(c_inputtype);

                switch (_inputType)
                {
                    case sollalix_Input.TextReadOnly:
                    case sollalix_Input.CheckBox:
                        // For a field named Price, a column tmp_Price is added and filled with
                        // each row's formatted text of Price.
                        _riCleanCol = ndLandTable.scColumn.Add("tmp_" + _fieldName);
                        foreach (RawRow _riRow in ndLandTable.ndViewerCur.ArrayNode())
                        {
                            _riRow.SetValue(_riCleanCol.atName, _riRow.FormatValue(_nfCurField));
                        }
                        // The rows are updated before the original column is deleted, so the
                        // copied text is kept.
                        ndLandTable.scRow.Update();
                        
                        _idx = ndLandTable.scColumn[_fieldName].atOrder;
                        ndLandTable.scColumn.Delete(_idx);

                        // The copy takes the deleted column's order and name, so the column keeps
                        // its place but now holds strings.
                        _riCleanCol.atOrder = _idx;
                        _riCleanCol.atName = _nfCurField.atName;

                        _nfCurField.atDataType = sollalix_DataType.String;
                        ndSchemaEdit[_curRow][c_datatype] = sollalix_DataType.String.ToString();
                        ndDiceEdit.scInput.SetValue(c_datatype, sollalix_DataType.String.ToString());
                        _nfCurField.atInputType = sollalix_Input.TextBox;
                        ndSchemaEdit[_curRow][c_inputtype] = "TextBox";
                        ndDiceEdit.scInput.SetValue(c_inputtype, "TextBox");
                        _nfCurField.atComboType = sollalix_ComboType.None;
                        ndSchemaEdit[_curRow][c_combotype] = "None";
                        ndDiceEdit.scInput.SetValue(c_combotype, "None");
                        _nfCurField.atComboList = "";
                        ndSchemaEdit[_curRow][c_combolist] = "";
                        ndDiceEdit.scInput.SetValue(c_combolist, "");

                        break;
                    default:
                        break;
                }

                // For every input type, the expression is cleared in the field, the schema row and
                // the edit input.
                ndLandTable.scField[_fieldName].atExpression = "";
                ndDiceEdit.ndLandTable[ndDiceEdit.ndLandTable.atCurRowIndex]["Expression"] = "";
                ndDiceEdit.scInput.SetValue("Expression", "");

                retValue = true;
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "ParseExpression");
            }

            return retValue;
        }

        internal bool Init()
        {
            bool retValue = false;

            try
            {
                NodeTable _tableSchema = ndHyperApp.scTable[HyperRelational.EnumSceneBar.tbiTableSchema.ToString()];
                // Filtering is enabled on the schema table before Init links it to this object.
                ndSchemaEdit = new LandTableSchema(_tableSchema) { atCanFilter = true };
                retValue = ndSchemaEdit.Init(this);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "Init");
            }
            return retValue;
        }

        #endregion Global Function

        public FlatTableSchema(RelationalTable parTable)
        {
            ndLandTable = parTable;
        }

        public virtual void Close()
        {
            ndSchemaEdit?.Close();
            ndSchemaEdit = null;
            ndLandTable = null;
        }
    }
}
