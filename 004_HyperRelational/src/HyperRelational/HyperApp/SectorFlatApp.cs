/*
 * Builds the plug-in tables behind the application forms (properties, start-up, menu, relations
 * and table properties) and decides which application is the user application. Plug-in tables are
 * looked up in the host application's data under the EnumSceneBar name. A missing one is created
 * by reflection from the host's table definition of that name and added to the data, so later
 * calls reuse it. LoadData runs on the returned table every time. The constructor sets the user
 * application, and GetHyperApp may replace it from a command. Exceptions are shown on the screen
 * and the result is null or false.
 */
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Data.RDBMS;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;
using System;
using System.Threading.Tasks;

namespace HyperRelational.HyperApp
{
    internal class SectorFlatApp
    {
        private const string Name = "SectorFlatApp";
        #region Private Properties

        private HyperRelationalScene ndScene { get; set; }

        private AxisProject axProject => ndScene.axProject;

        private LandScreen ndScreen => ndScene.ndScreen;

        private HyperApplication ndHyperApp => ndScene.ndHyperApp;

        private HyperApplication ndUserHyperApp => ndScene.ndUserHyperApp;

        private SharedManager ndSharedMan => ndScene.ndSharedMan;

        private DiceWorkScene ndDiceProject => ndScene.ndDiceProject;

        /// <summary>
        /// Holds the table definition used by the last TableInitialProps call.
        /// </summary>
        private NodeTable ndCurTable { get; set; }

        internal RelationalTable TableInitialProps(string parTableName)
        {
            RelationalTable retValue;

            try
            {
                // A name with no definition in the user application gets a new empty NodeTable, so
                // a properties table is still built.
                ndCurTable = ndUserHyperApp.scTable[parTableName];
                if (ndCurTable == null)
                {
                    ndCurTable = new NodeTable(true);
                }

                retValue = ndSharedMan.TableCurrentProps(ndCurTable.scKeyValue);
                // The apply handler is attached to the edit of the returned properties table.
                retValue.ndDiceEdit.OnApplyChanges += TableInitialProps_Apply;
            }
            catch (Exception E)
            {
                retValue = null; ndScreen.ShowException(E, Name, "TableInitialProps");
            }

            return retValue;
        }

        /// <summary>
        /// The sender is cast to RelationalEdit, so any other sender throws InvalidCastException,
        /// and the catch rethrows it unchanged.
        /// </summary>
        internal void TableInitialProps_Apply(object sender, EventArgs parArgs)
        {
            try
            {
                _ = ((RelationalEdit)sender).ndRowEdit;
            }
            catch
            {
                throw;
            }
        }

        /// <returns>LandAppProps</returns>
        internal LandAppProps AppProps()
        {
            LandAppProps retValue;

            try
            {
                retValue = GetPlugInTable<LandAppProps>(EnumSceneBar.tbiAppProps);
                if (retValue == null)
                {
                    retValue = CreatePlugInTable<LandAppProps>(EnumSceneBar.tbiAppProps);
                    if (retValue == null) return retValue;
                    // The new table is added to the application data only when CreateAutoLoad
                    // succeeds. Otherwise it is still returned, but the next call creates it
                    // again.
                    if (retValue.CreateAutoLoad())
                    {
                        ndHyperApp.AddData(retValue);
                    }
                }

                retValue.LoadData();
            }
            catch (Exception E)
            {
                retValue = null;
                ndScreen.ShowException(E, Name, "AppProps");
            }

            return retValue;
        }

        /// <summary>
        /// LandStartUp
        /// </summary>
        internal LandStartUp StartUpApp()
        {
            LandStartUp retValue;

            try
            {
                retValue = GetPlugInTable<LandStartUp>(EnumSceneBar.tbiStartUp);
                if (retValue == null)
                {

                    retValue = CreatePlugInTable<LandStartUp>(EnumSceneBar.tbiStartUp);

                    // Storing the new table in the application data lets the next call find it
                    // with GetPlugInTable.
                    ndHyperApp.AddData(retValue);
                }

                retValue.LoadData();
            }
            catch (Exception E)
            {
                retValue = null;
                ndScreen.ShowException(E, Name, "StartUpApp");
            }

            return retValue;
        }

        /// <summary>
        /// LandAppMenu
        /// </summary>
        internal LandAppMenu AppMenuMan()
        {
            LandAppMenu retValue;

            try
            {
                retValue = GetPlugInTable<LandAppMenu>(EnumSceneBar.tbiMenuMan);

                if (retValue == null)
                {
                    retValue = CreatePlugInTable<LandAppMenu>(EnumSceneBar.tbiMenuMan);
                    ndHyperApp.AddData(retValue);
                }

                retValue.LoadData();
            }
            catch (Exception E)
            {
                retValue = null;
                ndScreen.ShowException(E, Name, "AppMenuMan");
            }

            return retValue;
        }


        internal LandTableRelation SectorRelation(string parTableId)
        {
            string nTableName;
            LandTableRelation retValue;

            try
            {
                if (string.IsNullOrWhiteSpace(parTableId))
                {
                    // A blank id loads the shared relation table with an empty name, which covers
                    // all tables, and that table is kept in the application data.
                    nTableName = "";
                    retValue = GetPlugInTable<LandTableRelation>(EnumSceneBar.tbiSharedRelation);
                    if (retValue == null)
                    {
                        retValue = CreatePlugInTable<LandTableRelation>(EnumSceneBar.tbiSharedRelation);
                        ndHyperApp.AddData(retValue);
                    }
                }
                else
                {
                    // For a given id, a new relation table is built from the same definition on
                    // every call and is not stored. It is loaded with the name the project's rack
                    // data holds for that id.
                    nTableName = axProject.rcData[parTableId].atName;
                    retValue = new LandTableRelation(ndHyperApp.scTable[EnumSceneBar.tbiSharedRelation.ToString()]);
                }

                retValue.LoadData(nTableName);
            }
            catch (Exception E)
            {
                retValue = null;
                ndScreen.ShowException(E, Name, "SectorRelation");
            }

            return retValue;
        }


        internal bool GetHyperApp(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                string nTypeName;
                // The command's first parameter must be a LandScene, and the user application is
                // taken from that scene.
                HyperApplication nUserHyperApp = (parCommand.ndParam.ValueAs<LandScene>(0)).ndHyperApp;

                nTypeName = nUserHyperApp.atName;

                // An unnamed application, or one named HyperRelational, leaves the current user
                // application unchanged and counts as success.
                if (nTypeName.Length == 0 || nTypeName.IsEqualStr("HyperRelational"))
                {
                    return true;
                }

                ndScene.SetUserHyperApp(nUserHyperApp);

                // This name test uses Equals, and only a host named HyperRelational sets up the
                // database or the menu.
                if (ndHyperApp.atName.Equals("HyperRelational"))
                {
                    if (ndUserHyperApp.atConnectionId.Length > 0)
                    {
                        // A connection id creates the scene's database and gives it the user
                        // application's SQL edge. Without an id, the mnuDataMan option is
                        // disabled.
                        ndScene.ndDatabase = new DiceDatabase(ndScene, ndUserHyperApp.atConnectionId)
                        { ndEdgeSql = ndUserHyperApp.ndEdgeSql };
                    }
                    else
                    {
                        ndHyperApp.rcMenu.GetMenuOption("mnuDataMan").atEnabled = false;
                    }
                }
                retValue = true;
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "GetHyperApp");
            }

            return retValue;
        }

        internal bool ExportApplication(RackData parRcData)
        {
            bool retValue = false;
            try
            {
                string sFileName = GearFileDialog.SaveFile("Export Application", "", "", "Xml File|*.xml");
                // An empty file name, as when the dialog is cancelled, ends the export and counts
                // as success.
                if (sFileName.Length == 0) return true;

                // The export works on a copy, so the added table definitions never reach the live
                // user application.
                HyperApplication nNewHyperApp = ndUserHyperApp.Duplicate();
                NodeTable nTable;
                foreach (RelationalTable nLandTable in parRcData.ArrayNoDetail<RelationalTable>())
                {
                    nTable = nNewHyperApp.scTable[nLandTable.atName];
                    if (nTable == null)
                    {
                        nTable = new NodeTable(nLandTable);

                        // Ids continue after the current count. For example, with 3 definitions
                        // the next new table gets id 4 and the one after that gets id 5.
                        nTable.atId = nNewHyperApp.scTable.ndCount + 1;
                        nNewHyperApp.scTable.Add(nTable);
                    }
                }
                // The copy's XML document is written as a UTF-8 text file, and the result is that
                // of the save.
                retValue = GearPath.SaveUtf8TextFile(sFileName, nNewHyperApp.atXmlDocument);
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "ExportApplication");
            }

            return retValue;
        }

        internal async Task<NodeTable> UserAppScField(string parName, int parIndex)
        {
            NodeTable retValue = null;

            try
            {
                SectorTable objScTable = ndUserHyperApp.scTable;
                // The definition is looked up by name first, and the index is used only when no
                // definition has that name.
                if ((retValue = await GearAsync.WaitT<NodeTable>(objScTable[parName])) == null)
                {
                    int nMax = objScTable.ndCount - 1;
                    if (parIndex > nMax)
                    {
                        // An index past the end is clamped to the last definition, so with 5
                        // definitions an index of 9 becomes 4. An empty section gives -1, and any
                        // negative index returns null.
                        parIndex = nMax;
                    }
                    if (parIndex > -1)
                    {
                        retValue = objScTable[parIndex];
                    }
                }
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "UserAppScField");
            }

            return retValue;
        }

        internal T GetPlugInTable<T>(EnumSceneBar parTable)
        {
            // The key is the enum member's name. Callers treat a null result as a table not yet
            // created.
            return ndHyperApp.ndAppData.ValueAs<T>($"{parTable}");
        }

        internal T CreatePlugInTable<T>(EnumSceneBar parTable) where T : RelationalTable
        {
            T retValue;

            try
            {
                NodeTable nTable = ndHyperApp.scTable[$"{parTable}"];

                // T is built through its constructor that takes the NodeTable definition. A
                // failure is shown and gives null.
                retValue = GearReflection.InvokeConstructor<T>(typeof(T), nTable);
            }
            catch (Exception E)
            {
                retValue = null;
                ndScreen.ShowException(E, Name, "CreatePlugInTable");
            }

            return retValue;
        }

        #endregion

        #region Constructor

        public SectorFlatApp(HyperRelationalScene parHyperScene)
        {
            // The scene must be stored first, because ndHyperApp and ndUserHyperApp are read
            // through it.
            ndScene = parHyperScene;

            // With start type None, the host application is itself the user application.
            if (ndHyperApp.atStartType == sollalix_HyperStart.None)
            {
                ndScene.SetUserHyperApp(ndHyperApp);
                return;
            }

            // On Client Node
            RawXml nXml = GearXml.CreateFile("HyperApplication");
            // The new application's XML holds only a SectorInterface node carrying the host's
            // DefaultStyle interface. It is initialised with the scene's LandScene once it is set.
            nXml = nXml.NodeAdd("SectorInterface");
            nXml.NodeAdd(ndHyperApp.scInterface["DefaultStyle"]);

            ndScene.SetUserHyperApp(new HyperApplication(nXml));
            ndUserHyperApp.Init(ndScene.ndLandScene);
        }

        internal virtual void Close()
        {
            // After Close, the properties that read the scene throw, so no method may be called
            // afterwards.
            ndScene = null;
        }

        #endregion
    }
}
