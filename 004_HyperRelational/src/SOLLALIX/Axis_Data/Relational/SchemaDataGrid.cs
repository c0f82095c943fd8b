/*
 * Grid of the schema editor that maps the schema toolbar buttons to the FlatTableSchema reached
 * through its LandTableSchema. The up and down buttons move the current field by one row, apply
 * writes the schema back to the edited table, and any other button falls to the base grid
 * handling.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;

namespace SOLLALIX.Axis_Data.Relational
{
    /// <summary>
    /// A dice grid for tables.
    /// </summary>
    public class SchemaDataGrid : RelationalDiceGrid
    {
        private const string Name = "SchemaDataGrid";

        #region Property

        /// <summary>
        /// This is null when the grid's table is not a LandTableSchema, and ndFlatSchema then
        /// throws when read.
        /// </summary>
        private LandTableSchema ndTableSchema => ndLandTable as LandTableSchema;



        private FlatTableSchema ndFlatSchema => ndTableSchema.ndFlatSchema;

        private HyperApplication ndHyperApp => ndLandApp as HyperApplication;

        private LandScreen ndScreen => ndHyperApp.ndLandScene.ndScreen;

        #endregion Property

        public bool SchemaAction(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                switch (parCommand.TestAction<HyperRelational.EnumSceneBar>())
                {
                    case HyperRelational.EnumSceneBar.tbarSchemaUp:
                        retValue = ndFlatSchema.MoveFieldUpDown(-1);
                        break;
                    case HyperRelational.EnumSceneBar.tbarSchemaDown:
                        retValue = ndFlatSchema.MoveFieldUpDown(1);
                        break;
                    case HyperRelational.EnumSceneBar.tbarSchemaApply:
                        retValue = ndFlatSchema.SchemaApply();
                        break;
                    default:
                        retValue = ActionDataGrid(parCommand);
                        break;
                }
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "SchemaAction");
            }

            return retValue;
        }

        public SchemaDataGrid(RelationalTable parLandTable) : base(parLandTable)
        {
            // Registering SchemaAction sends this grid's toolbar commands through the switch
            // above.
            InitAction(this, SchemaAction);
        }
    }
}
