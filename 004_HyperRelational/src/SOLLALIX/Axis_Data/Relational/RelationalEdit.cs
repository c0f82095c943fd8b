/*
 * Edit form for relational tables. It reaches the scene, screen, evaluator and user application
 * through chains of properties starting at its table. ActionEdit handles the shared-table and
 * database-table toolbar commands, and on EditApply saves the row and raises OnApplyChanges. That
 * event is how the application editor tables copy edits back into the application. The form also
 * reloads a row by primary key and builds its info panel and texture through the relational types.
 */
using System;
using System.Threading.Tasks;

using SOLLALIX.Axis_Core;

using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Data.RDBMS;

using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;

using SOLLALIX.Cube_3D;
using SOLLALIX.Cube_AppXml;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Platform_3D;
using SOLLALIX.View_Task;

using HyperRelational;
using HyperRelational.Desktop;
using HyperRelational.HyperApp;

// Relational Table useful for cube
namespace SOLLALIX.Axis_Data.Relational
{
    public class RelationalEdit : DiceEdit
    {
        const string Name = "RelationalEdit";

        protected SceneEvaluator ndEvaluator
        {
            get { return ndScene.ndEvaluator; }
        }

        public RelationalTable ndRelationalTable
        {
            get { return ndLandTable as RelationalTable; }
        }
        public HyperRelationalScene ndRelationalScene
        {
            get { return ndRelationalTable.ndRelationalScene; }
        }
        internal HyperRelational.HyperApp.RackUserApp rcUserApp { get { return ndRelationalScene.rcUserApp; } }
        internal RelationalTable ndRelTable { get { return (RelationalTable)ndLandTable; } }

        protected LandScene ndLandScene { get { return ndHyperApp.ndLandScene; } }
        protected HyperRelationalScene ndScene { get { return ndLandScene.ndInteract as HyperRelationalScene; } }
        protected HyperApplication ndUserHyperApp { get { return ndScene.ndUserHyperApp; } }
        protected LandScreen ndScreen { get { return ndLandScene.ndScreen; } }
        /// <summary>
        /// Overrides the base so that state messages use the screen's ndStateMessage.
        /// </summary>
        protected override RawStateMessage ndStateMessage { get { return ndScreen.ndStateMessage; } }
        protected DiceWorkScene ndDiceProject { get { return ndScene.ndDiceProject; } }
        /// <summary>
        /// Null when the desktop's current item is not a DiceBurgerMenu.
        /// </summary>
        protected DiceBurgerMenu ndBuguerMenu { get { return axDesktop.ndCurrent as DiceBurgerMenu; } }
        protected AxisViewPort axViewPort { get { return ndScene.axViewPort; } }
        // Events
        public event EventHandler Before_Refresh_old;
        public event EventHandler OnApplyChanges;

        #region Refresh
        /// <summary>
        /// Builds a where clause from the primary key of the viewer row at parCurrentRow and
        /// refreshes the table with it. Errors are shown on screen and give false.
        /// </summary>
        internal async Task<bool> RefreshAsync(int parCurrentRow)
        {
            bool retValue = false;
            try
            {
                string where = ((RelationalTable)ndLandTable).scPrimaryKey.Where(((RelationalTable)ndLandTable).CurViewerRow(parCurrentRow));
                retValue = await ((RelationalTable)ndLandTable).RefreshAsync(where, "", 1000);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "RefreshAsync");
            }
            return retValue;
        }
        #endregion

        #region Action

        bool DbTableAdd()
        {
            return false;
        }
        public override bool ActionEdit(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                switch (parCommand.TestAction<EnumSceneBar>())
                {
                    case EnumSceneBar.tbarSharedAdd:
                        retValue = rcUserApp.SharedTableAdd();
                        break;

                    case EnumSceneBar.tbarDbTableAdd:
                        // Assumes the burger menu's current item is an RDBMSEdit; otherwise the
                        // as-cast gives null and the exception is shown by the catch below.
                        retValue = (ndBuguerMenu.ndCurrent as RDBMSEdit).tbarDbTableAdd();
                        break;
                    default:
                        // A row the form saves is handed to the OnApplyChanges handlers (the
                        // application editor's and the shared tables' own updates).
                        if (parCommand.atAction == hcFormButton.EditApply.ToString())
                        {
                            // Handlers run only when ApplyChanges succeeds, so a failed save never
                            // reaches the application's collections.
                            if (retValue = ApplyChanges())
                                OnApplyChanges?.Invoke(this, EventArgs.Empty);
                        }
                        else
                            retValue = base.ActionEdit(parCommand);
                        break;
                }
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "ActionEdit");
            }
            return retValue;
        }

        #endregion

        #region Navigate
        /// <summary>
        /// Loads parRow and, only if that succeeds, fills parFlat from this form.
        /// </summary>
        public virtual bool FlatRow(DiceFlat parFlat, int parRow)
        {
            bool retValue = false;
            if (LoadRow_Deprecated(parRow))
                retValue = parFlat.SetFlat(this);
            return retValue;
        }
        #endregion

        /// <summary>
        /// Wraps the raw table in a LandDataTable of the same application and returns that table's
        /// RelationalInfo.
        /// </summary>
        public override DiceInfo CreateDiceInfo(RawTable parRawTable)
        {
            return new LandDataTable(parRawTable, base.ndHyperApp).CreateOrGetDiceInfo<RelationalInfo>();
        }

        /// <summary>
        /// The texture refresh is done by the scene's evaluator for this form's table.
        /// </summary>
        protected override bool RefreshTexture()
        {
            return ndEvaluator.RefreshTexture(ndLandTable);
        }

        public RelationalEdit(RelationalTable parTable)
          : base(parTable)
        {
        }
    }

}
