/*
 * Editors for the user application's own properties, held as a single row. AppPropsDataGrid fills
 * its table with one row built from ndUserHyperApp and handles the schema-export command.
 * LandAppProps copies that row's values back into ndUserHyperApp when the form applies, and can
 * create the application's auto-load tables with their master/detail links.
 */
using System;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;

using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;

namespace HyperRelational.HyperApp
{
    public class AppPropsDataGrid : HyperAppDiceGrid
    {
        const string Name = "AppPropsDataGrid";
        RelationalDlgNew ndDlgNew
        {
            get { return ndScene.ndDlgNew; }
        }
        SceneEvaluator ndEvaluator
        {
            get { return ndScene.ndEvaluator; }
        }
        SOLLALIX.Axis_Data.Relational.RelationalTable ndRelTable
        {
            get { return (SOLLALIX.Axis_Data.Relational.RelationalTable)ndLandTable; }
        }

        /// <summary>
        /// Schema export from the scene bar goes to the scene's evaluator; every other command goes
        /// to the standard grid handling.
        /// </summary>
        bool AppPropsAction(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                if (parCommand.TestAction<EnumSceneBar>() == EnumSceneBar.tbarExportSchema)
                    retValue = ndEvaluator.SchemaExport();

                else
                    retValue = ActionDataGrid(parCommand);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "AppPropsAction");
            }
            return retValue;
        }

        internal bool LoadXmlData()
        {
            bool retValue = false;
            try
            {
                // The application object is the only source and existing rows are cleared first,
                // so on success the table holds exactly one row.
                retValue = ndRelTable.LoadSectorData(new RawXml[] { ndUserHyperApp }, true);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "LoadXmlData");
            }
            return retValue;
        }
        public AppPropsDataGrid(SOLLALIX.Axis_Data.Relational.RelationalTable parTable)
          : base(parTable)
        {
            InitAction(this, new ActionEvent(AppPropsAction));
        }
    }


    public class LandAppProps : HyperAppTable
    {
        const string Name = "LandAppProps";
        /// <summary>
        /// Copies every column of row 0 into ndUserHyperApp by column name, as strings. It relies
        /// on the table holding the single row loaded by AppPropsDataGrid.
        /// </summary>
        internal void AppProps_OnApply(object sender, System.EventArgs parArgs)
        {
            try
            {
                SOLLALIX.Axis_Data.RawTable relTable;
                SOLLALIX.Axis_Data.Relational.RelationalEdit diceEdit;

                diceEdit = (SOLLALIX.Axis_Data.Relational.RelationalEdit)(sender);
                relTable = diceEdit.ndRelTable;
                for (int i = 0; i < relTable.scColumn.ndCount; i++)
                {
                    string fieldName = relTable.scColumn[i].atName;
                    ndUserHyperApp.SetValue(fieldName, relTable[0].ValueStr(fieldName));
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Runs its setup once: it loads the property row and subscribes AppProps_OnApply. Later
        /// calls return true without reloading.
        /// </summary>
        internal bool LoadData()
        {
            bool retValue = false;
            try
            {
                // DataGrid & Edit
                if (atStarted)
                    return atStarted;
                AppPropsDataGrid diceGrid = CreateOrGetDataGrid<AppPropsDataGrid>();
                diceGrid.LoadXmlData();
                ndDiceEdit.OnApplyChanges += AppProps_OnApply;
                retValue = atStarted = true;
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "LoadData");
            }
            return retValue;
        }

        /// <summary>
        /// Creates a RelationalTable with no data source for each auto-load table node and adds it
        /// to the application's data. It then builds the master/detail links once and returns the
        /// result of SetMasterDetail.
        /// </summary>
        internal bool CreateAutoLoad()
        {
            bool retValue = false;
            try
            {
                foreach (NodeTable nodeTable in ndHyperApp.scTable.ArrayAutoLoad())
                {
                    SOLLALIX.Axis_Data.Relational.RelationalTable relTable = new SOLLALIX.Axis_Data.Relational.RelationalTable(nodeTable);
                    relTable.SetDataEdge(sollalix_TableSource.None);
                    ndHyperApp.AddData(relTable);
                }
                retValue = ndHyperApp.ndAppData.SetMasterDetail(ndHyperApp, false);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "CreateAutoLoad");
            }
            return retValue;
        }
        public LandAppProps(NodeTable parTable)
            : base(parTable)
        {
        }
    }
}
