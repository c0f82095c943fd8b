/*
 * Table of the schema editor whose rows are the fields of the table being edited. Init links it to
 * its FlatTableSchema, appends the edited table's name to the form title, creates the SchemaEdit
 * and fills the rows through Reload. Reload empties the rows and adds the edited table's fields
 * again, and can also send a grid refresh command.
 */
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;

using System;
using System.Windows.Controls;

namespace SOLLALIX.Axis_Data.Relational
{
    /// <summary>
    /// class for a runtime database table
    /// </summary>
    public class LandTableSchema : RelationalTable
    {
        private const string Name = "LandTableSchema";
        #region Assosiation

        internal FlatTableSchema ndFlatSchema
        {
            get;
            private set;
        }

        private RelationalTable ndLandTable => ndFlatSchema.ndLandTable;

        internal LandScene ndLandScene => ndHyperApp.ndLandScene;

        #endregion Assosiation

        #region Input Edit

        public SchemaEdit ndDiceEdit => CreateOrGetEdit<SchemaEdit>();

        public SchemaDataGrid ndDiceGrid => CreateOrGetDataGrid<SchemaDataGrid>();

        #endregion Input Edit

        #region Action

        /// <summary>
        /// Accepts every command and does nothing.
        /// </summary>
        public bool SchemaAction(DiceCommand parCommand)
        {
            return true;
        }

        internal bool Reload(bool parRefresh)
        {
            bool retValue = false;
            try
            {
                // All rows are removed first, so repeated reloads never duplicate fields.
                scRow.DeleteAll();
                retValue = scRow.AddArray(ndLandTable.scField.ArrayNode());

                if (parRefresh)
                {
                    // The refresh goes to the grid's SchemaAction, which passes it on to the base
                    // grid handling.
                    ndDiceGrid.SchemaAction(new DiceCommand(hcFormButton.tbarGridRefresh));
                }
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "Reload");

            }

            return retValue;
        }

        internal bool Init(FlatTableSchema parFlatSchema)
        {
            bool retValue = false;
            try
            {
                ndFlatSchema = parFlatSchema;

                // The name is appended on each call, so a title "Schema " with table Orders
                // becomes "Schema Orders".
                ndKeyValue["FormTitle"] = ndKeyValue["FormTitle"] + ndLandTable.atName;

                // Create Edit Control
                CreateOrGetEdit<SchemaEdit>();


                // Display data
                retValue = Reload(false);

            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "Init");

            }

            return retValue;
        }

        #endregion Action

        public LandTableSchema(NodeTable parTable) : base(parTable)
        {
            // The schema table is marked as a connected data source as soon as it is built.
            SetDataEdge(sollalix_TableSource.Connected);
        }
    }
}
