/*
 * Builds relational tables for a set of raw tables, adds them to the work scene, and then links
 * master and detail tables. It holds only a scene reference and reads every other property through
 * it, so nothing works after Close clears it.
 */
using System;
using System.Threading.Tasks;

using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Cube_3D;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using HyperRelational;
using HyperRelational.HyperApp;
using static HyperRelational.EnumSceneBar;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Axis_Data.Relational;

namespace SOLLALIX.Axis_Data.Relational
{
    class RelationalManager
    {
        const string Name = "RelationalManager";
        HyperRelationalScene ndScene { get; set; }
        LandScreen ndScreen { get { return ndScene.ndScreen; } }
        HyperApplication ndHyperApp { get { return ndScene.ndHyperApp; } }
        AxisProject axProject { get { return ndScene.axProject; } }
        DiceWorkScene ndDiceProject { get { return ndScene.ndDiceProject; } }
        SectorFlatApp scFlatApp { get { return ndScene.scFlatApp; } }
        HyperApplication ndUserHyperApp { get { return ndScene.ndUserHyperApp; } }

        #region AlterTable by App

        /// <summary>
        /// For each raw table, a field definition is looked up by name and position. When none is
        /// found, the table is built with the application's defaults. Each table is calculated, has
        /// its visible columns capped by the interface settings, and is added to the project. The
        /// master/detail links are rebuilt once, after all tables are added.
        /// </summary>
        internal async Task<bool> AlterTableByAppAsync(string parFileName, RawTable[] parTable)
        {
            bool retValue = false;

            int Counter = 0;
            try
            {
                foreach (RawTable itTable in parTable)
                {
                    RelationalTable apTable;
                    // Counter is the table's index in parTable, passed along with its name; the
                    // first table gets 0.
                    NodeTable nodeTable = await scFlatApp.UserAppScField(itTable.atName, Counter);
                    if (nodeTable == null)
                        apTable = new RelationalTable(itTable, ndHyperApp);
                    else
                        apTable = new RelationalTable(itTable, nodeTable);

                    apTable.Calculate(true);
                    GearScene.MaxVisibleColumns(ndHyperApp.scInterface, apTable.scField);
                    Counter++;
                    ndDiceProject.Add(apTable);
                }
                retValue = axProject.rcData.SetMasterDetail(ndUserHyperApp, true);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "AlterTableByAppAsync");
            }
            return retValue;
        }

        #endregion
        public RelationalManager(HyperRelationalScene parScene)
        {
            ndScene = parScene;
        }
        public virtual void Close()
        {
            ndScene = null;
        }
    }
}
