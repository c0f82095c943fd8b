/*
 * Edit form for a schema table. The expression-to-data and distinct commands go to the table's
 * flat schema, and other commands go to the shared edit handling. Progress completion always
 * reports true.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;

using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;

using HyperRelational;
using HyperRelational.HyperApp;
using SOLLALIX.Axis_Data.Relational;

namespace SOLLALIX.Axis_Data.Relational
{
    public class SchemaEdit : RelationalEdit
    {
        const string Name = "SchemaEdit";
        /// <summary>
        /// Null when the table is not a LandTableSchema; ndFlatSchema then throws.
        /// </summary>
        LandTableSchema ndTableSchema
        {
            get { return ndLandTable as LandTableSchema; }
        }
        FlatTableSchema ndFlatSchema
        {
            get { return ndTableSchema.ndFlatSchema; }
        }

        protected override bool ActProgressComplete(AsyncCommand parCommand)
        {
            return true;
        }

        #region Command
        /// <summary>
        /// Registered in the constructor as the form's action handler. EditApply is handled here
        /// before reaching RelationalEdit.ActionEdit, so it saves without raising OnApplyChanges.
        /// </summary>
        public bool SchemaAction(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                switch (parCommand.TestAction<EnumSceneBar>())
                {
                    case EnumSceneBar.tbarSchemaCalcToData:
                        retValue = ndFlatSchema.ParseExpression();
                        break;
                    case EnumSceneBar.tbarSchemaDistinct:
                        retValue = ndFlatSchema.DistinctTable();
                        break;
                    default:
                        // EditApply applies the changes directly; every other command goes to the base
                        // edit handler.
                        if (parCommand.TestAction<hcFormButton>() == hcFormButton.EditApply)
                            retValue = ApplyChanges();
                        else
                            retValue = base.ActionEdit(parCommand);
                        break;
                }
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "SchemaAction");
            }
            return retValue;
        }

        #endregion

        public SchemaEdit(RelationalTable parLandTable)
          : base(parLandTable)
        {
            InitAction(this, new ActionEvent( SchemaAction));
        }
    }
}
