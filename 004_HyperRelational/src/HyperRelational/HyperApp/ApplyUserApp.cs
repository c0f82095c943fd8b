/*
 * Wires the editors of a user application's relation, menu and startup tables to the application
 * object ndUserHyperApp. Each Land* table's LoadData runs its setup once, guarded by atStarted.
 * That setup subscribes handlers to the table's edit form (and, for startup, to refresh events)
 * and fills the rows from the matching collection (scRelation, rcMenu, scStartUp) through
 * LoadSectorData. When a row is applied, the handlers push the edited RawRow back into that
 * collection, so the grid rows are a copy that is rebuilt from the collection on load or refresh.
 * DBRelationDiceGrid narrows the relation grid to rows where a chosen table is on either side of
 * the relation.
 */
using System;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Axis_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;

using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.View_Task;
using HyperRelational.HyperApp;
using SOLLALIX.Cube_3D;
using SOLLALIX.Axis_Data.RDBMS;
using SOLLALIX.Platform_3D;
using SOLLALIX.View_AppXml;

namespace HyperRelational.HyperApp
{
    /// <summary>
    /// Grid for the relation table. It remembers the table name last passed to LoadXmlData, so a
    /// Refresh command can reload and refilter with the same name.
    /// </summary>
    public class DBRelationDiceGrid : HyperAppDiceGrid
    {
        const string Name = "DBRelationDiceGrid";
        /// <summary>
        /// Typed view of the grid's table; it is null if ndLandTable is not a RelationalTable.
        /// </summary>
        SOLLALIX.Axis_Data.Relational.RelationalTable ndRelTable
        {
            get { return ndLandTable as SOLLALIX.Axis_Data.Relational.RelationalTable; }
        }
        /// <summary>
        /// Table whose relations are shown. An empty or whitespace value means no filter is
        /// applied.
        /// </summary>
        string atTableName { get; set; }

        /// <summary>
        /// Command handler registered in the constructor. A Refresh button first reloads and
        /// refilters through LoadXmlData, and passes the command on to ActionDataGrid only if that
        /// succeeds. Every other command goes straight to ActionDataGrid. Exceptions are shown on
        /// screen and give false.
        /// </summary>
        bool RelationAction(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                if (parCommand.ParseAction<hcFormButton>() == hcFormButton.Refresh)
                {
                    if (LoadXmlData(atTableName))
                    {
                        retValue = ActionDataGrid(parCommand);
                    }
                }
                else
                    retValue = ActionDataGrid(parCommand);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "RelationAction");
            }
            return retValue;
        }

        internal bool LoadXmlData(string parTableName)
        {
            bool retValue = false;
            try
            {
                // Rows are copied from scRelation only when the table has none, so later calls
                // reuse the loaded rows rather than rebuilding them.
                if (ndRelTable.scRow.ndCount == 0)
                    ndRelTable.LoadSectorData(ndUserHyperApp.scRelation.ArrayNode(), true);

                atTableName = parTableName;
                // A blank name returns true with no viewer filter set, leaving the view the table
                // already has.
                if (string.IsNullOrWhiteSpace(atTableName))
                    return true;

                SectorField scField = ndLandTable.scField;
                SectorWhere scWhere = new SectorWhere();
                // Together with the next clause this builds TabName1 = name OR TabName2 = name,
                // with the OR given on the first clause linking it to the second. For a name A, a
                // relation from A to B and one from C to A both match.
                scWhere.Add(scField["TabName1"], atTableName, "=", "OR ");
                scWhere.Add(scField["TabName2"], atTableName, "=", "");
                // The result is that of SetFullViewer, with rows ordered by TabName1 and then
                // TabName2.
                retValue = ndLandTable.SetFullViewer(scWhere, "TabName1, TabName2");
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "LoadXmlData");
            }
            return retValue;
        }
        public DBRelationDiceGrid(SOLLALIX.Axis_Data.Relational.RelationalTable parTable)
          : base(parTable)
        {
            // Routes this grid's commands to RelationAction.
            InitAction(this, new ActionEvent(RelationAction));
        }
    }

    /// <summary>
    /// Relation table of the user application, edited through a DBRelationDiceGrid.
    /// </summary>
    public class LandTableRelation : HyperAppTable
    {
        const string Name = "LandTableRelation";
        /// <summary>
        /// Data rack of the relational scene, reached through the edit form. It is used to look up
        /// tables by name and to rebuild master/detail links.
        /// </summary>
        RackData rcData
        {
            get { return ndRelationalScene.rcData; }
        }
        internal string atDataTable { get; private set; }

        /// <summary>
        /// OnApplyChanges handler. A new row, or any row while scRelation is empty, is added as a
        /// relation. The master/detail links are then rebuilt, the relation is appended to the
        /// master table's detail sector (created on first use), and that table's edit form is
        /// reset. For an existing row, only DisplayField is copied back to the relation at the
        /// form's filter row.
        /// </summary>
        private void Relation_Apply(object sender, System.EventArgs parArgs)
        {
            try
            {
                SOLLALIX.Axis_Data.RawRow rowEdit;
                SOLLALIX.Axis_Data.Relational.RelationalEdit diceEdit = (SOLLALIX.Axis_Data.Relational.RelationalEdit)(sender);
                rowEdit = diceEdit.ndRowEdit;
                if (rowEdit.atNewRow || ndUserHyperApp.scRelation.ndCount == 0)
                {
                    NodeRelation nodeRel = ndUserHyperApp.scRelation.Add(rowEdit);
                    // If rebuilding the links fails, the handler stops here, leaving the new
                    // relation in scRelation but in no detail sector.
                    if (!rcData.SetMasterDetail(ndUserHyperApp, false))
                        return;
                    // The master table is found in the rack by the relation's first table name.
                    SOLLALIX.Axis_Data.Relational.RelationalTable rTable = rcData.ValueAs<SOLLALIX.Axis_Data.Relational.RelationalTable>(nodeRel.atTabName1);
                    if (rTable.scDetail == null)
                        rTable.CreateSectorDetail(ndUserHyperApp);
                    rTable.scDetail.Add(nodeRel);
                    rTable.ResetFormEdit();
                }
                else
                    ndUserHyperApp.scRelation[diceEdit.atFilterRow].atDisplayField = rowEdit.ValueStr("DisplayField");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Every call records the table name and makes it the default TabName1 for new rows. Grid
        /// creation, the filtered load, the search prompt and subscribing the apply handler happen
        /// only on the first call, so the handler is not added twice. Later calls return true
        /// without refiltering the grid.
        /// </summary>
        internal bool LoadData(string parTableName)
        {
            bool retValue = false;
            try
            {
                // DataGrid Only
                atDataTable = parTableName;
                scField["TabName1"].atDefault = parTableName;
                if (atStarted)
                    return atStarted;
                DBRelationDiceGrid diceGrid = CreateOrGetDataGrid<DBRelationDiceGrid>();
                diceGrid.LoadXmlData(parTableName);
                diceGrid.ActionButton(hcFormButton.hcPromptSearch);
                ndDiceEdit.OnApplyChanges += Relation_Apply;
                retValue = atStarted = true;
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "LoadData");
            }
            return retValue;
        }

        public LandTableRelation(NodeTable parTable)
            : base(parTable)
        {
        }
    }

    /// <summary>
    /// Menu table of the user application, filled from rcMenu.
    /// </summary>
    public class LandAppMenu : HyperAppTable
    {
        const string Name = "LandAppMenu";
        /// <summary>
        /// Replaces all rows of parTable with the entries of rcMenu. With parFilter set, it adds
        /// ParentId = -1 to the search prompt and applies the resulting where clause as the user
        /// viewer, so only entries with that ParentId are shown. Returns false if loading the rows
        /// fails.
        /// </summary>
        bool MenuMan_Refresh(SOLLALIX.Axis_Data.Relational.RelationalTable parTable, bool parFilter)
        {
            bool retValue = false;
            try
            {
                if (!parTable.LoadSectorData(ndUserHyperApp.rcMenu.ArrayNode(), true))
                    return retValue;

                if (parFilter)
                {
                    DicePrompt promptSearch = parTable.ndDicePrompt;
                    promptSearch.AddWhere("ParentId", "-1");
                    bool empty = false;
                    string strWhere = promptSearch.WhereClause(ref empty);
                    parTable.SetUserViewer(strWhere, "");
                }
                retValue = true;
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "MenuMan_Refresh");
            }
            return retValue;

        }
        /// <summary>
        /// Hands the applied row to rcMenu.ApplyChanges. The same handler serves this table's edit
        /// form and the forms of tables whose DetailTable key names this table.
        /// </summary>
        private void MenuMan_Apply(object sender, System.EventArgs parArgs)
        {
            try
            {
                SOLLALIX.Axis_Data.Relational.RelationalEdit diceEdit = (SOLLALIX.Axis_Data.Relational.RelationalEdit)(sender);
                SOLLALIX.Axis_Data.RawRow rowEdit = diceEdit.ndRowEdit;
                ndUserHyperApp.rcMenu.ApplyChanges(rowEdit);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "MenuMan_Apply");
            }
        }

        /// <summary>
        /// On the first call it subscribes MenuMan_Apply to this form and to each detail table,
        /// then loads and filters the rows. atStarted takes the refresh result, so a failed load
        /// leaves the table unstarted and a later call runs the whole setup again.
        /// </summary>
        internal bool LoadData()
        {
            bool retValue = false;
            try
            {
                // DataGrid & Edit
                if (atStarted)
                    return atStarted;
                ndDiceEdit.OnApplyChanges += MenuMan_Apply;

                RawIndex tpIdx = new RawIndex();
                foreach (SOLLALIX.Axis_Data.Relational.RelationalTable relTable in ndHyperApp.ndAppData.ArrayOf<SOLLALIX.Axis_Data.Relational.RelationalTable>())
                {
                    // A table counts as a detail of this menu when its DetailTable key value
                    // equals this table's name.
                    if (relTable.ndKeyValue.ValueStr("DetailTable") == atName)
                        tpIdx.Add(relTable);
                }
                foreach (SOLLALIX.Axis_Data.Relational.RelationalTable detailTable in tpIdx.ArrayOf<SOLLALIX.Axis_Data.Relational.RelationalTable>())
                {
                    detailTable.ndDiceEdit.OnApplyChanges += MenuMan_Apply;
                }
                retValue = atStarted = MenuMan_Refresh(this, true);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "LoadData");
            }
            return retValue;
        }
        public LandAppMenu(NodeTable parTable) : base(parTable)
        {
        }
    }

    /// <summary>
    /// Startup table of the user application, kept in step with scStartUp.
    /// </summary>
    public class LandStartUp : HyperAppTable
    {
        const string Name = "LandStartUp";
        /// <summary>
        /// New rows are added to scStartUp. For an existing row, the entry at the form's filter row
        /// is updated, so that index must match the entry's position in scStartUp.
        /// </summary>
        private void StartUp_OnApply(object sender, System.EventArgs parArgs)
        {
            try
            {
                SOLLALIX.Axis_Data.RawRow rowEdit;
                SOLLALIX.Axis_Data.Relational.RelationalEdit diceEdit = (SOLLALIX.Axis_Data.Relational.RelationalEdit)(sender);
                rowEdit = diceEdit.ndRowEdit;
                if (rowEdit.atNewRow)
                    ndUserHyperApp.scStartUp.Add(rowEdit);
                else
                    ndUserHyperApp.scStartUp[diceEdit.atFilterRow].Update(rowEdit);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Refresh handler shared by the edit form and the grid. ParseSender resolves the table
        /// from either kind of sender, and all of its rows are then reloaded from scStartUp.
        /// </summary>
        private void StartUp_OnRefresh(object sender, System.EventArgs parArgs)
        {
            try
            {
                SOLLALIX.Axis_Data.Relational.RelationalTable relTable = ParseSender(sender);
                relTable.LoadSectorData(ndUserHyperApp.scStartUp.ArrayNode(), true);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "StartUp_OnRefresh");
            }
        }

        /// <summary>
        /// Subscribes the apply and refresh handlers once. A call after the table has started
        /// returns false rather than true.
        /// </summary>
        internal bool LoadData()
        {
            bool retValue = false;
            try
            {
                if (atStarted)
                    return retValue;

                SOLLALIX.Axis_Data.Relational.RelationalEdit diceEdit = ndDiceEdit;
                diceEdit.OnApplyChanges += StartUp_OnApply;
                diceEdit.Before_Refresh_old += StartUp_OnRefresh;
                ndDiceGrid.Before_Refresh_old += StartUp_OnRefresh;
                retValue = atStarted = true;
            }
            catch(Exception e)
            {
                ndScreen.ShowException(e, Name, "LoadData");
            }
            return retValue;
        }
        public LandStartUp(NodeTable parTable) : base(parTable)
        {
        }
    }
}
