/*
 * Edit control for a database table that routes toolbar commands and runs the slow ones as
 * progress commands. tbarDbTableAdd takes a table name from the current edit's input and asks
 * before adding a table already shown in the viewport. It then hands DbTableAddAsync to
 * CreateProgressAsync, which reads the table, adds it to the scene's project and puts it into the
 * command. ActProgressComplete later builds that table's texture. FlatRow follows the same
 * pattern: it keeps the target DiceFlat, refreshes the table, and on completion passes itself to
 * the flat and forgets it.
 */
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Platform_Core;

using HyperRelational;

using System;
using System.Threading.Tasks;

namespace SOLLALIX.Axis_Data.RDBMS
{
    public class RDBMSEdit : RelationalEdit
    {
        private const string Name = "RDBMSEdit";

        #region Associates

        internal DiceDatabase ndDatabase => ndScene.ndDatabase;


        /// <summary>
        /// Holds the flat only between FlatRow and the completion of its "FlatRowAsync" command,
        /// after which it is cleared.
        /// </summary>
        private DiceFlat ndCurFlat { get; set; }

        #endregion Associates

        /// <summary>
        /// Actions are matched by name, so these labels must equal the names given to the commands
        /// in FlatRow and tbarDbTableAdd. Only the table-add case sets the result; the flat case
        /// and unknown actions return false.
        /// </summary>
        protected override bool ActProgressComplete(AsyncCommand parCommand)
        {
            bool retValue = false;

            try
            {
                switch (parCommand.atAction)
                {
                    case "FlatRowAsync":
                        ndCurFlat.SetFlat(this);
                        ndCurFlat = null;
                        break;
                    case "tbarDbTableAdd":
                        // The RDBMSTable added by DbTableAddAsync travels in the command.
                        RDBMSTable _listTable = DiceCommand.ParamFindByType<RDBMSTable>(parCommand);
                        retValue = _listTable.CreateTexture(true);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "parCommand");
            }

            return retValue;
        }


        public async Task<bool> DbTableAddAsync(AsyncCommand parCommand)
        {
            bool retValue = false;
            try
            {
                RDBMSTable _table = await ndDatabase.DbTableAsync(parCommand.atParamString);
                // Short-circuit order: the table is added to the project only after a successful
                // read, and put into the command only after it was added.
                retValue = _table != null && ActionDatabase(_table) && parCommand.ParamAdd(_table);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "DbTableAddAsync");
            }

            return retValue;
        }

        public bool tbarDbTableAdd()
        {
            bool retValue = false;
            try
            {
                // With no database in the scene, the command counts as handled and nothing is
                // read.
                if (ndDatabase == null) return true;

                RDBMSEdit _edit = ndBuguerMenu.ndCurrent as RDBMSEdit;

                string _tableName = _edit.scInput.ValueStr("TABLE_NAME");
                // When the table already appears in the viewport, the user is asked; answering no
                // cancels the add and still returns true.
                if (HyperRelational.GearScene.FindTableId(axViewPort, rcData[_tableName].atName) &&
                        GearMessageBox.QuestionBox(ndHyperApp, EnumStringTable.Dlg_SharedTable_Msg, EnumStringTable.Dlg_SharedTable_Title) == false)
                {
                    return true;
                }

                _edit.ResetDetail();

                AsyncCommand _command = new AsyncCommand("tbarDbTableAdd")
                {
                    atParamString = _tableName
                };

                // The result only tells whether the progress command started; the read itself
                // finishes later in DbTableAddAsync.
                retValue = CreateProgressAsync(DbTableAddAsync, _command);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "tbarDbTableAdd");
            }

            return retValue;
        }

        /// <summary>
        /// Registered in the constructor; the column and row filter buttons go to the user
        /// application, and every other button goes to ActionEdit.
        /// </summary>
        private bool RDBMSAction(DiceCommand parCommand)
        {
            bool retValue = false;
            try
            {
                switch (parCommand.TestAction<EnumSceneBar>())
                {
                    case EnumSceneBar.tbarDbColumnFilter:
                        retValue = rcUserApp.DbColFilter();
                        break;
                    case EnumSceneBar.tbarDbRowFilter:
                        retValue = rcUserApp.DbRowFilter();
                        break;
                    default:
                        retValue = ActionEdit(parCommand);
                        break;
                }
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "RDBMSAction");
            }

            return retValue;
        }

        /// <summary>
        /// The table joins the scene's project, as the tables of the database's list do.
        /// </summary>
        private bool ActionDatabase(RDBMSTable parTable)
        {
            return ndScene.ndDiceProject.Add(parTable) != null;
        }

        private async Task<bool> FlatRowAsync(AsyncCommand parCommand)
        {
            bool retValue = false;
            try
            {
                // The table refreshes with its stored where clause, ordering and row cap.
                retValue = await ndRelTable.RefreshAsync();
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "FlatRowAsync");
            }
            return retValue;
        }

        public bool FlatRow(DiceFlat parFlat, int parRow)
        {
            bool retValue = false;
            try
            {
                ndCurFlat = parFlat;
                // First-load initialisation runs before the first refresh is queued.
                if (atIsFirstLoad) InitFlat();

                AsyncCommand _command = new AsyncCommand(nameof(FlatRowAsync));
                // The row index travels with the command under the key "CurrentRow".
                _command.SetValue("CurrentRow", parRow);

                retValue = CreateProgressAsync(FlatRowAsync, _command);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "FlatRow");
            }

            return retValue;
        }

        public RDBMSEdit(RDBMSTable parTable) : base(parTable)
        {
            InitAction(this, RDBMSAction);
        }
    }
}
