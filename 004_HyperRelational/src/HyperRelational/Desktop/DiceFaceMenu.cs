/*
 * A tabbed menu panel bound to one table id. The constructor hands MenuAction to the base as this
 * panel's action handler, and FlatElement stores the id, builds the panel and selects its first
 * tab. MenuAction sends relation commands to RackUserApp, after recording this panel on the
 * command, and opens the schema editor for schema commands. Every other command goes to the
 * scene's DesktopCommand. SetFlat makes a flat both the current flat and the shown content.
 * Exceptions are shown on the scene's screen and the method returns false.
 */
using System;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.View_Control;
using HyperRelational.HyperApp;

namespace HyperRelational.Desktop
{
    public class DiceFaceMenu : FlatTabbed
    {
        private const string Name = "DiceFaceMenu";

        #region Private Properties

        /// <summary>
        /// Null when ndLandApp is not a HyperApplication, so every property chained from here would
        /// then throw.
        /// </summary>
        private HyperApplication ndHyperApp => ndLandApp as HyperApplication;

        private SOLLALIX.Axis_Core.LandScene ndLandScene => ndHyperApp.ndLandScene;


        #endregion

        #region Public Properties


        private SOLLALIX.Axis_Core.LandScreen ndScreen => ndLandScene.ndScreen;

        private HyperRelationalScene ndInteract => ndLandScene.ndInteract as HyperRelationalScene;

        private SOLLALIX.Axis_Core.RackData rcData => ndInteract.rcData;

        private SceneEvaluator ndEvaluator => ndInteract.ndEvaluator;

        private RackUserApp rcUserApp => ndInteract.rcUserApp;

        /// <summary>
        /// Both table cases in MenuAction read this id, so FlatElement must set it before any menu
        /// command arrives.
        /// </summary>
        public string atTableId { get; set; }

        #endregion

        #region Public Methods


        public bool MenuAction(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                // RackUserApp.SetFlat reads the flat back from the command to decide where the
                // relation grid is placed.
                parCommand.SetFlat(this);
                switch (parCommand.TestAction<EnumSceneBar>())
                {
                    case EnumSceneBar.tbarTableRelation:
                        retValue = rcUserApp.SharedSectorRelation(atTableId, parCommand);
                        break;
                    case EnumSceneBar.tbiTableSchema:
                        // The table is looked up in the scene's rack data by the stored id, and
                        // its schema editor is opened through PanelFieldEdit.
                        retValue = PanelFieldEdit(rcData.ValueAs<RelationalTable>(atTableId));
                        break;

                    default:
                        // Any action other than the two table actions is handled by the scene, and
                        // its result is returned unchanged.
                        retValue = ndInteract.DesktopCommand(parCommand);
                        break;
                }
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "MenuAction");
            }

            return retValue;
        }

        /// <summary>
        /// Opens the schema editor for one table and shows its grid in this menu, but only when
        /// Init succeeds and the grid has built its result.
        /// </summary>
        internal bool PanelFieldEdit(RelationalTable parTable)
        {
            bool retValue = false;
            try
            {
                FlatTableSchema retTable = new FlatTableSchema(parTable);
                if (retTable.Init())
                {
                    SchemaDataGrid nDGrid = retTable.ndSchemaEdit.ndDiceGrid;
                    if (nDGrid.ActionButton(hcFormButton.hcPromptSearch))
                    {
                        retValue = SetFlat(nDGrid);
                    }
                }
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "PanelFieldEdit");
            }

            return retValue;
        }

        /// <summary>
        /// Replace the relative flat
        /// </summary>
        public bool SetFlat(DiceFlat parFlat)
        {
            bool retValue = false;

            try
            {
                // SetContent runs only after SetCurrentFlat accepts the flat, so a refused flat
                // leaves the shown content as it was.
                if (base.SetCurrentFlat(parFlat))
                {
                    retValue = base.SetContent(parFlat);
                }
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "SetFlat");
            }

            return retValue;
        }

        #endregion

        #region Constructor


        public bool FlatElement(string parTableId)
        {
            bool retValue = false;
            try
            {
                // The id is stored before the build, so it stays set even when the base build
                // fails.
                atTableId = parTableId;
                if (base.FlatElement("FlatFaceMenu", "FlatMenuLeft", "FlatMenuArea"))
                {
                    // The first tab is selected only when the base element was built, and that
                    // selection gives the result.
                    retValue = SelectTab(0);
                }
            }
            catch (Exception E)
            {
                ndScreen.ShowException(E, Name, "FlatElement");
            }

            return retValue;
        }
        public DiceFaceMenu(DiceRender parRender) : base(parRender)
        {
            InitAction(this, MenuAction);
        }

        #endregion
    }
}
