/*
 * Collects filter input for a table and turns it into a SQL where clause. The field set comes from
 * scField: the table's scFilterQuery when it has one, or else a duplicate of the table's fields in
 * which date and numeric fields with no combo become range inputs. WhereClause reads each
 * FormFilter field from the form panel and adds a condition joined by that field's AND/OR combo to
 * scWhere. It builds the clause through the table's ndEdgeSql and then empties scWhere. The
 * AddWhere overloads append conditions to the same scWhere, so the next WhereClause call includes
 * them.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Platform_2D;
using SOLLALIX.View_Const;
using System;

namespace SOLLALIX.Axis_Flatland.Form
{
    public class FlatPrompt : FlatForm
    {
        #region AxisData Interface

        #region NodeData
        private const string Name = "FlatPrompt";

        protected AxisDesktop axDesktop => (ndLandApp as HyperApplication).axDesktop;

        /// <summary>
        /// A direct cast, so this throws rather than returning null when the application is not a
        /// HyperApplication.
        /// </summary>
        protected HyperApplication ndSollaLixApp => (HyperApplication)base.ndSollaLixApp;

        public LandDataTable ndLandTable => ndRawTable as LandDataTable;

        /// <summary>
        /// Backing store for scField, filled on first read.
        /// </summary>
        private SectorField pScField;
        #endregion

        public bool atFiltered { get; set; }
        protected SectorWhere scWhere { get; private set; }
        #endregion

        #region AxisData Method
        public override bool KeyDown(DiceCommand parCommand)
        {
            // The prompt handles no keys itself.
            return false;
        }

        public bool Resize(ResizeCommand parCommand)
        {
            var success = false;
            try
            {
                ndGrid.RefreshMeasure();
                // The height is bounded by the bottom toolbar and the title; the width is the
                // command's full maximum.
                var wHeight = parCommand.MaxHeight(ndTBarBottom, ndFormTitle);
                success = ndScroll.SizeMax(parCommand.atMaxWidth, wHeight);
            }
            catch (Exception ex)
            {
                this.ShowException(ex, Name, "Resize");
            }
            return success;
        }
        #endregion

        #region FormPrompt Method

        #region Filter
        public bool AddWhere(string parFieldName, string parFieldValue)
        {
            // Defaults to an equality test joined with AND.
            return AddWhere(parFieldName, parFieldValue, " = ", " AND ");
        }
        public bool AddWhere(string parFieldName, string parFieldValue, string parOperator, string parClauseConnector)
        {
            return scWhere.Add(scField[parFieldName], parFieldValue, parOperator, parClauseConnector);
        }
        public bool AddWhere(string parDelimited)
        {
            return scWhere.Add(new NodeWhere(parDelimited));
        }

        public string WhereClause(ref bool parSuccess)
        {
            string warWhere = "";
            string value = "";
            try
            {
                var wPairValue = new RawPanelKeyValue(ndElement);
                var wPanel = wPairValue.ndPanel;
                string wAndOr;
                // Only fields that are visible in FormFilter are turned into conditions.
                foreach (var wNdField in scField.ArrayNode(scField.ArrayKey(sollalix_Visible.FormFilter)))
                {
                    switch (wNdField.atInputType)
                    {
                        case sollalix_Input.ComboBox:
                        case sollalix_Input.ComboColor:
                            // A combo with no selected entry (index -1) adds no condition;
                            // otherwise its key is the value.
                            if (wPairValue.ValueIndex(wNdField.atName) == -1) continue;
                            value = wPanel.FindByName<RawComboBox>(wNdField.atName).atKey;
                            break;
                        case sollalix_Input.TextBox:
                        case sollalix_Input.TextReadOnly:
                            value = wPairValue.ValueStr(wNdField.atName);
                            // An empty text box adds no condition.
                            if (value.Length == 0) continue;
                            break;
                        case sollalix_Input.TextRange:
                            // A range reads the two controls suffixed "_0" and "_1"; an empty
                            // start skips the field, and "10" with "20" gives "10;20".
                            value = wPairValue.ValueStr(wNdField.atName + "_0");
                            if (value.Length == 0) continue;
                            var warValues = wPairValue.ValueStr(wNdField.atName + "_1");
                            value = $"{value};{warValues}";
                            break;
                    };
                    // Every condition is joined by the key of that field's own "cmbAndOr_" combo
                    // and passes an empty operator.
                    wAndOr = wPanel.FindByName<RawComboBox>("cmbAndOr_" + wNdField.atName).atKey;
                    scWhere.Add(wNdField, value, "", wAndOr);
                }
                warWhere = ndLandTable.ndEdgeSql.WhereClause(scWhere.ArrayNode(), ref parSuccess);
            }
            catch (Exception ex)
            {
                // Any failure reports false through the ref flag, and the clause returned stays
                // empty.
                parSuccess = false;
                this.ShowException(ex, Name, "WhereClause");
            }
            finally
            {
                // Clearing in finally empties the conditions even after a failure, including any
                // added earlier through AddWhere.
                scWhere.DeleteAll();
            }
            return warWhere;
        }
        #endregion

        private bool GetDateNumeric()
        {
            var success = false;
            try
            {
                var warFieldName = ndLandTable.scField.ArrayDateNumber();
                var warNdField = ndLandTable.scField.ArrayNode(warFieldName);
                // The changes go to the result of Duplicate held in pScField, not to scField read
                // directly from the table.
                pScField = ndLandTable.scField.Duplicate();
                foreach (var wNdField in warNdField)
                    if (wNdField.atComboType == sollalix_ComboType.None)
                        pScField[wNdField.atName].atInputType = sollalix_Input.TextRange;
                success = true;
            }
            catch (Exception ex)
            {
                // On failure pScField stays null, so the getter returns null and tries again on
                // the next read.
                pScField = null;
                this.ShowException(ex, Name, "GetDateNumeric");
            }
            return success;
        }

        protected SectorField scField
        {
            get
            {
                // Built on first read: scFilterQuery is used when the table has one, and otherwise
                // GetDateNumeric makes the field set.
                if (pScField == null)
                {
                    pScField = ndLandTable.scFilterQuery;
                    if (pScField == null)
                        GetDateNumeric();
                }
                return pScField;
            }
        }
        #endregion

        #region Constructor
        internal FlatPrompt(string parBaseName, RawTable parTable, hcFormViewMode parViewMode) : base(parBaseName, parTable as LandDataTable, parViewMode)
        {
            atFiltered = false;
            // scWhere must exist before any AddWhere or WhereClause call.
            scWhere = new SectorWhere();
        }

        #region Dispose
        public override void Close()
        {
            // Closes the condition set before the base form closes.
            scWhere?.Close();
            scWhere = null;
            base.Close();
        }
        #endregion
        #endregion
    }
}
