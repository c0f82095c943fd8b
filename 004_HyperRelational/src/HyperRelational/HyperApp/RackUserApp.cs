/*
 * Carries out scene commands that produce a relational table, or a form built on one, and place
 * its grid on the desktop. Most commands get a table from SectorFlatApp, SharedManager or the rack
 * data and pass it to SetFlat, which builds the grid's result and chooses the target from the
 * command's recorded flat. Many commands read the RelationalEdit shown in the desktop's current
 * burger menu, so they need the desktop to show a DiceBurgerMenu holding such an edit. All other
 * state comes from the scene given to the constructor and is read on every access, and only the
 * join helper is kept. Most methods catch exceptions, show them on the screen and return false.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Cube_3D;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_3D;
using SOLLALIX.Platform_Core;
using HyperRelational.Desktop;

namespace HyperRelational.HyperApp
{
    internal class RackUserApp
    {
        #region Private Properties

        private const string Name = "RackUserApp";
        private HyperRelationalScene ndScene { get; set; }

        private LandScreen ndScreen => ndScene.ndScreen;

        private SOLLALIX.Cube_AppXml.HyperApplication ndHyperApp => ndScene.ndHyperApp;

        private SOLLALIX.Cube_AppXml.HyperApplication ndUserHyperApp => ndScene.ndUserHyperApp;

        private SOLLALIX.Axis_Data.RDBMS.DiceDatabase ndDatabase => ndScene.ndDatabase;

        private SharedManager ndSharedMan => ndScene.ndSharedMan;

        /// <summary>
        /// Rack data is reached through the project rather than directly through the scene.
        /// </summary>
        private RackData rcData => axProject.rcData;

        /// <summary>
        /// Created on the first SharedJoin call and reused by later joins.
        /// </summary>
        private DataJoin ndDataJoin;
        private DiceWorkScene ndDiceProject => ndScene.ndDiceProject;

        private RackFace rcFace => ndScene.rcFace;

        private SceneEvaluator ndEvaluator => ndScene.ndEvaluator;

        private SectorFlatApp scFlatApp => ndScene.scFlatApp;

        private AxisProject axProject => ndScene.axProject;

        private AxisDesktop axDesktop => ndScene.axDesktop;
        /// <summary>
        /// Null when the desktop's current flat is not a DiceBurgerMenu. The methods that read it
        /// then throw, and their catch shows the exception.
        /// </summary>
        private DiceBurgerMenu ndBuguerMenu => axDesktop.ndCurrent as DiceBurgerMenu;

        private AxisViewPort axViewPort => ndScene.axViewPort;


        #endregion

        #region Internal Methods

        /// <summary>
        /// SetFlat
        /// </summary>
        internal bool SetFlat(RelationalTable parLandTable, DiceCommand parCommand)
        {
            bool retValue = false;
            DiceBurgerMenu nMenu = null;
            DiceFaceMenu nFaceMenu = null;
            // Stays null when no table is given, and in that case the null grid is what gets
            // passed to the target.
            RelationalDiceGrid nGridTable = null;

            try
            {
                if (parLandTable != null)
                {
                    nGridTable = parLandTable.ndDiceGrid;

                    // The grid builds its result of the table's rows before it is placed.
                    if (!nGridTable.ActionButton(hcFormButton.hcPromptSearch))
                    {
                        return retValue;
                    }
                }
                DiceFlat nFlat = parCommand.GetFlat<DiceFlat>();
                // The target is chosen by type in this order: burger menu, then face menu, then
                // the desktop itself for any other flat or none.
                if (nFlat is DiceBurgerMenu)
                {
                    nMenu = (DiceBurgerMenu)nFlat;
                }
                else if (nFlat is DiceFaceMenu)
                {
                    nFaceMenu = (DiceFaceMenu)nFlat;
                }

                if (nMenu != null)
                {
                    retValue = nMenu.SetFlat(nGridTable);
                }
                else if (nFaceMenu != null)
                {
                    retValue = nFaceMenu.SetFlat(nGridTable);
                }
                else
                {
                    retValue = axDesktop.SetFlat(nGridTable);
                }
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "SetFlat");
            }


            return retValue;
        }

        internal bool AppProps(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                RelationalTable nLandTable = scFlatApp.AppProps();
                // SectorFlatApp returns null after showing its own exception, and SetFlat then
                // skips the grid build and hands a null grid to the target.
                retValue = SetFlat(nLandTable, parCommand);
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "AppProps");
            }
            return retValue;
        }

        /// <summary>
        /// StartUp Form
        /// </summary>
        internal bool StartUpApp(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                RelationalTable nLandTable = scFlatApp.StartUpApp();
                retValue = SetFlat(nLandTable, parCommand);
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "StartUpApp");
            }
            return retValue;
        }

        /// <summary>
        /// Menu Form
        /// </summary>
        internal bool AppMenu(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                RelationalTable nLandTable = scFlatApp.AppMenuMan();
                retValue = SetFlat(nLandTable, parCommand);
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "AppMenu");
            }
            return retValue;
        }

        internal bool SharedSectorTable(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                RelationalTable nLandTable = ndSharedMan.SharedSectorTable();
                // With no shared sector table the method returns false and the display is left
                // unchanged.
                if (nLandTable != null)
                {
                    retValue = SetFlat(nLandTable, parCommand);
                }
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "SharedSectorTable");
            }

            return retValue;
        }

        internal bool SharedSectorRelation(string parTableId, DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                // A blank id gives the shared relation table for all tables, and any other id
                // gives a relation table loaded for that one table.
                LandTableRelation nLandTable = scFlatApp.SectorRelation(parTableId);
                retValue = SetFlat(nLandTable, parCommand);
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "SharedSectorRelation");
            }

            return retValue;
        }

        internal bool SharedJoin(sollalix_JoinType parJoinType)
        {
            bool retValue = false;


            try
            {
                // The join helper is created only once and is kept for later joins.
                if (ndDataJoin == null) { ndDataJoin = new DataJoin(); }

                // The parent is the table behind the edit currently shown in the burger menu. Its
                // current row names the two related tables in its TabName1 and TabName2 fields.
                RelationalTable nTableParent = (ndBuguerMenu.ndCurrent as RelationalEdit).ndLandTable as RelationalTable;
                RelationalTable nLandTableJoin;
                RawRelation nLandRelation = rcData.GetRelation(nTableParent.ndCurRow.ValueStr("TabName1"),
                    nTableParent.ndCurRow.ValueStr("TabName2"));
                // When the rack data has no relation between the two named tables, nothing is
                // joined or shown.
                if (nLandRelation == null) return retValue;
                RawTable nRawTableJoin = ndDataJoin.JoinTable(nLandRelation, parJoinType);
                SectorField nSector = nRawTableJoin.scColumn.ParseSector<SectorField, NodeField>();

                // The join is a plain RawTable: it takes its fields, then the scene's application.
                nRawTableJoin.SetField(nSector);
                nLandTableJoin = new RelationalTable(nRawTableJoin, ndHyperApp);

                // The joined grid is placed in the parent table's edit only after its result has
                // been built.
                if (nLandTableJoin.ndDiceGrid.ActionButton(hcFormButton.hcPromptSearch))
                {
                    (nTableParent.ndDiceEdit).SetFlat(nLandTableJoin.ndDiceGrid);
                }
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "SharedJoin");
            }

            return retValue;
        }

        internal bool MergeTables()
        {
            bool retValue = false;
            try
            {
                // The null-conditional makes this null both when the current flat is not a
                // RelationalEdit and when the edit shows nothing. Either case counts as done and
                // returns true.
                DiceFlat nFlat = (ndBuguerMenu.ndCurrent as RelationalEdit)?.ndCurrent;
                if (nFlat == null)
                {
                    return true;
                }

                // The shown form's table is duplicated and added to the project, and the result is
                // that of creating the copy's texture.
                RelationalTable nMergeTable = ((nFlat as FlatForm).ndRawTable as RelationalTable).Duplicate();
                ndDiceProject.Add(nMergeTable);
                retValue = nMergeTable.CreateTexture(true);
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "MergeTables");
            }

            return retValue;
        }

        internal bool TableCurProps(string parTableId, DiceCommand parCommand)
        {
            bool retValue = false;

            try
            {
                // The current edit's table is used only when its name equals the given id.
                // Otherwise the table is looked up in the rack data by that id.
                RelationalTable nLandTable = (ndBuguerMenu.ndCurrent as RelationalEdit).ndLandTable as RelationalTable;
                if (nLandTable.atName != parTableId)
                {
                    nLandTable = rcData.ValueAs<RelationalTable>(parTableId);
                }

                // SharedManager turns the chosen table into its current-properties table, and that
                // table is then shown through SetFlat.
                nLandTable = ndSharedMan.TableCurrentProps(nLandTable);

                retValue = SetFlat(nLandTable, parCommand);
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "TableCurProps");
            }

            return retValue;
        }

        internal bool TableInitialProps(string parTableId, DiceCommand parCommand)
        {
            bool retValue = false;

            try
            {
                RelationalTable nLandTable = (ndBuguerMenu.ndCurrent as RelationalEdit).ndLandTable as RelationalTable;
                if (nLandTable.atName != parTableId)
                {
                    nLandTable = rcData.ValueAs<RelationalTable>(parTableId);
                }

                // The same table choice as in TableCurProps is made, but only the table's name is
                // passed on, and SectorFlatApp builds the properties from the user application's
                // definition of that name.
                nLandTable = scFlatApp.TableInitialProps(nLandTable.atName);

                retValue = SetFlat(nLandTable, parCommand);
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "TableInitialProps");
            }

            return retValue;
        }

        internal bool DbColFilter()
        {
            bool retValue = false;
            try
            {
                _ = axDesktop.ndCurrent;
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "DbColFilter");
            }

            return retValue;
        }

        internal bool DbRowFilter()
        {
            bool retValue = false;
            try
            {
                RelationalEdit nRelationalEdit = ndBuguerMenu.ndCurrent as RelationalEdit;

                // The table name comes from the edit's TABLE_NAME input. The rack table with that
                // name creates its prompt or returns the one it already has.
                string nTable = nRelationalEdit.scInput.ValueStr("TABLE_NAME");
                DicePrompt nDicePrompt = rcData[nTable].CreateOrGetPrompt();
                // The prompt replaces the edit's content only when its input panel opens
                // successfully.
                if (nDicePrompt.PanelInput(true, true))
                {
                    nRelationalEdit.SetFlat(nDicePrompt);
                }
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "DbRowFilter");
            }

            return retValue;
        }

        internal bool DbTableAdd(AsyncCommand parCommand)
        {
            return false;
        }

        internal bool DatabaseConsole()
        {
            bool retValue = false;
            try
            {
                // ndDatabase is assigned by SectorFlatApp.GetHyperApp when the user application
                // has a connection id. The console is shown in the evaluator only after the
                // database flat initialises.
                if (ndDatabase.FlatDatabaseInit())
                {
                    retValue = ndEvaluator.SetFlat(ndDatabase.ndFlatDatabase);
                }
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "DatabaseConsole");
            }

            return retValue;
        }

        internal bool SharedSectorUser()
        {
            // Clears the evaluator's flat and always reports success.
            ndEvaluator.SetFlat(null);
            return true;
        }

        internal bool SharedSectorGroup()
        {
            ndEvaluator.SetFlat(null);
            return true;
        }
        internal bool SharedTableAdd()
        {
            bool retValue = false;
            try
            {
                RelationalTable nLandTable = (ndBuguerMenu.ndCurrent as RelationalEdit).ndLandTable as RelationalTable;
                // The shared-table list's current row is marked as already loaded, so the user is
                // asked first. Declining returns true, which means the command is handled and
                // nothing is added.
                if (nLandTable.ndCurRow.ValueBool("Loaded"))
                {
                    if (!GearMessageBox.QuestionBox(ndHyperApp, EnumStringTable.Dlg_SharedTable_Msg, EnumStringTable.Dlg_SharedTable_Title))
                    {
                        return true;
                    }
                }
                // The row's TableName field selects the rack table that gets a texture.
                nLandTable = rcData.ValueAs<RelationalTable>(nLandTable.ndCurRow.ValueStr("TableName"));

                // An SQL table with no viewer rows is reloaded first; when ReloadData fails, the
                // method returns false before the texture is created. Otherwise the table, with the
                // loaded rows, moves to the project's content edge.
                if (nLandTable.atContentType == sollalix_TableSource.Connected && nLandTable.ndViewerCur.ndCount == 0)
                {
                    if (!nLandTable.ReloadData("", ""))
                    { return retValue; }
                    nLandTable.SetDataEdge(sollalix_TableSource.ContentFile);
                }
                // The result is that of creating the table's texture, whether or not a reload was
                // needed.
                retValue = nLandTable.CreateTexture(true);
            }
            catch (Exception E)
            {

                ndScreen.ShowException(E, Name, "SharedTableAdd");
            }

            return retValue;
        }

        internal bool SharedAddRange()
        {
            bool retValue = false;
            try
            {
                // Every relational table in the project whose name is not found in the viewport
                // gets a texture. The results of the single texture calls are not checked.
                foreach (RelationalTable nLandTable in axProject.rcData.ArrayOf<RelationalTable>())
                {
                    if (!GearScene.FindTableId(axViewPort, nLandTable.atName))
                    {
                        nLandTable.CreateTexture(false);
                    }
                }
                // The viewport then arranges its faces, and that call alone decides the result.
                retValue = axViewPort.FaceOrganizer(rcFace, true);
            }
            catch (Exception E)
            {

                ndScreen.ShowException(E, Name, "SharedAddRange");
            }

            return retValue;
        }
        #endregion

        #region Constructor

        public RackUserApp(HyperRelationalScene parHyperScene)
        {
            // Only the scene is stored, and every other member is resolved from it on use.
            ndScene = parHyperScene;
        }

        internal virtual void Close()
        {
            // After Close any property that reads the scene throws, so no command may run
            // afterwards.
            ndScene = null;
        }

        #endregion
    }
}
