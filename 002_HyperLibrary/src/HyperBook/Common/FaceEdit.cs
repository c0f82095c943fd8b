/*
 * Edits one face row of the face table in a popup form hosted by the face scene. The component
 * properties are resolved on every access, starting from ndRawTable and passing through the scene
 * to the screen, evaluator, viewport, face rack and scene menu, so they all rely on ndRawTable
 * being a TableFace. LoadFace and FormMoveRow pick a face, load its row by primary key through
 * LoadRow and show the form on the desktop. CustomConfig is run by LoadFace and FaceGoto. It
 * routes hbf_color and hbf_comment changes to FaceExecute, locks fk_file and hides the add, copy
 * and delete buttons. FaceExecute then applies those changes or forwards "Edit" commands to the
 * desktop.
 */
namespace HyperBook.Common
{
    using SOLLALIX.Axis_Core;
    using SOLLALIX.Axis_Data;
    using SOLLALIX.Axis_Flatland;
    using SOLLALIX.Axis_Flatland.Form;
    using SOLLALIX.Cube_3D;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Const;
    using SOLLALIX.Platform_2D;
    using SOLLALIX.Platform_3D;
    using System;
    using SOLLALIX.View_Const;

    public class FaceEdit : DiceEdit
    {
        #region Members

        private const string Name = "FaceEdit";

        #endregion

        #region Components

        /// <summary>
        /// The "as" cast gives null when the table is of another type, and every property below
        /// then throws when it is read.
        /// </summary>
        private TableFace ndTableFace { get { return ndRawTable as TableFace; } }

        private InteractWorkScene ndScene { get { return ndTableFace.ndHyperScene; } }

        private LandScreen ndScreen { get { return ndScene.ndScreen; } }

        private InteractEvaluator ndEvaluator { get { return ndScene.ndEvaluator; } }

        private AxisViewPort axViewPort { get { return ndScene.axViewPort; } }

        private RackFace rcFace { get { return ndScene.rcFace; } }

        private FlatSceneMenu ndSceneMenu { get { return ndEvaluator.ndSceneMenu; } }

        #endregion

        #region Constructor and Destructor

        public FaceEdit(TableFace parTable) : base(parTable, hcFormViewMode.Popup) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Marks the command as coming from this form with the back action and hands it to the face
        /// grid. The parent switches to the grid only when the grid accepts the command, and the
        /// result is whether that switch succeeded.
        /// </summary>
        public bool tbarFormBack(DiceCommand parCommand)
        {
            bool blValue = false;
            try
            {
                parCommand.SetFlat(this);
                parCommand.SetAction(hcFormButton.tbarFormBack);

                FaceGrid ndGrid = ndTableFace.ndDiceGrid;

                if (ndGrid.ActionDataGrid(parCommand))
                {
                    blValue = ndParent.SetFlat(ndGrid);
                }
            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "tbarFormBack");
            }

            #endregion

            return blValue;
        }

        internal bool LoadRow(DiceFace parFace)
        {
            bool blValue = false;
            try
            {
                // The face's value under the table's primary-key column name is read as an integer
                // and used to load the row. The result is false when no row loads or when an
                // exception is shown.
                blValue = RowByPKey(parFace.ValueInt(ndTableFace.scPrimaryKey.atPKeyName));
            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "LoadRow");
            }

            #endregion

            return blValue;
        }

        internal bool FormMoveRow(int parInc, bool parMove)
        {
            bool blValue = false;
            int inFirstPosition = 0;
            try
            {
                // With parMove set, the viewport's face position is shifted by parInc before any
                // face is read.
                if (parMove)
                {
                    axViewPort.ChangeFacePosition(parInc);
                }
                DiceFace jtFace = axViewPort.ndCurrentFace;
                if (jtFace == null)
                {
                    jtFace = axViewPort.SelectFace(0);
                }

                jtFace = rcFace.GetByPosition(inFirstPosition);
                if (jtFace == null)
                {
                    jtFace = rcFace.ndFirstFace;
                }

                // The assignment in the condition keeps LoadRow's result when there is no scene
                // menu. With a menu, the result becomes whether the caption was set, using
                // hbf_comment from the newly loaded current row.
                if ( (blValue = LoadRow(jtFace)) && ndSceneMenu != null)
                {
                    blValue = ndSceneMenu.LoadCaption(ndCurRow.ValueStr("hbf_comment"));
                }

            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "FormMoveRow");
            }

            #endregion

            return blValue;
        }

        /// <summary>
        /// The return value always comes from CustomConfig, so it overwrites the result of loading
        /// the row. The sollalix_Row.Current case reloads the current row, a given face loads that face,
        /// and with no face the first row is loaded.
        /// </summary>
        internal bool LoadFace(DiceFace parFace, int parCurrentRow)
        {
            bool blValue = false;
            try
            {
                AxisDesktop axDesktop;
                // Without a parent form, the scene's desktop hosts the form; otherwise the parent
                // is cast to AxisDesktop, which throws if it is another kind of node.
                if(ndParent==null)
                {
                    axDesktop = ndScene.axDesktop;
                }
                else
                {
                    axDesktop = (AxisDesktop)ndParent;
                }

                if(parCurrentRow==(int)sollalix_Row.Current)
                {
                    if(LoadRow())
                    {
                        blValue = axDesktop.SetFlat(this);
                    }
                }
                else if(parFace != null)
                {
                    // A face outside positions -1 to 1 is swapped for the face at position 0,
                    // which is first selected in the viewport. For example, a face at position 2
                    // is replaced by the position-0 face before its row is loaded.
                    if (parFace.atPosition < -1 || parFace.atPosition > 1)
                    {
                        parFace = axViewPort.SelectFace(rcFace.GetByPosition(0));
                    }

                    if (LoadRow(parFace))
                    {
                        axDesktop.SetFlat(this);
                    }
                }
                else
                {
                    parCurrentRow = 0;
                    if (this.LoadRow_Deprecated(parCurrentRow))
                    {
                        blValue = axDesktop.SetFlat(this);
                    }
                }

                blValue = CustomConfig();

            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "LoadFace");
            }

            #endregion

            return blValue;
        }

        internal bool FaceGoto()
        {
            bool blValue = false;
            try
            {
                // Routes and toolbar settings are applied first, and if that fails the viewport is
                // not moved.
                if (!CustomConfig())
                {
                    return blValue;
                }

                string txPK_FACE = scInput.ValueStr("pk_face");
                DiceFace jtFace = ndTableFace.FindFace(txPK_FACE);
                // The viewport is shifted by the negated position of the face whose key matches
                // the pk_face input, for example -3 for a face at position 3.
                blValue = axViewPort.ChangeFacePosition(-jtFace.atPosition);

            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "FaceGoto");
            }

            #endregion

            return blValue;
        }

        public bool ResizeContent(double parOffsetX, double parOffsetY)
        {
            bool blValue = false;
            try
            {
                // Sizing is skipped with a true result in three cases: the hbf_comment field is
                // not visible, no hbf_content box exists, or that box is hidden.
                if(!scField["hbf_comment"].IsFieldVisible(sollalix_Visible.Visible))
                {
                    return true;
                }

                RawTextBox ndContent = ndElement.FindByName<RawTextBox>("hbf_content");
                if (ndContent == null)
                {
                    return true;
                }

                if (!ndContent.atVisible)
                {
                    return true;
                }

                // The width follows the desktop's maximum for the given X offset, while the height
                // limit is fixed at 200.
                ndContent.atMaxWidth = axDesktop.MaxWidth(parOffsetX);

                parOffsetY += 140;
                parOffsetY += ndTBarBottom.atHeight;
                
                ndContent.atMaxHeight = 200;
            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ResizeContent");
            }

            #endregion

            return blValue;
        }

        #endregion

        #region Private Methods

        private bool FaceExecute(DiceCommand parCommand)
        {
            bool blValue = false;
            try
            {
                // Commands whose source is "Edit" go to the desktop, and changes of hbf_color or
                // hbf_comment are written through ApplyChanges. Any other command returns false.
                if (parCommand.atSource == "Edit")
                {
                    blValue = axDesktop.DesktopCommand(parCommand);
                }
                else if (parCommand.atAction == "hbf_color" || parCommand.atAction == "hbf_comment")
                {
                    blValue = ApplyChanges();
                }
            }
            #region Error Handler

            catch (Exception ex)
            {
                ShowException(ex, Name, "FaceExecute");
            }

            #endregion

            return blValue;
        }

        private bool CustomConfig()
        {
            bool blValue = false;
            try
            {
                // Both fields share one handler instance, and FaceExecute tells them apart by
                // atAction.
                ActionEvent jtInput = new ActionEvent(FaceExecute);
                scInput.RouteChange("hbf_color", jtInput);
                scInput.RouteChange("hbf_comment", jtInput);

                // These settings are reapplied on every call, so each reload of a face keeps
                // fk_file read-only and the add, copy and delete buttons hidden.
                scInput["fk_file"].atIsEnabled = false;

                ndRecordBar[hcFormButton.tbarFormAdd.ToString()].atVisible = false;
                ndRecordBar[hcFormButton.tbarFormCopy.ToString()].atVisible = false;
                ndRecordBar[hcFormButton.tbarFormDel.ToString()].atVisible = false;

                blValue = true;
            }
            #region Error Handler

            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "CustomConfig");
            }

            #endregion

            return blValue;
        }

        public override RawPanel SetTBarBottom(string parToolBarProp,string parToolBarDefault)
        {
            RawPanel ndToolBar;
            try
            {
                // The toolbar interface name comes from the key-value property when it holds a
                // non-empty value, otherwise from parToolBarDefault.
                string txToolBar = ndKeyValue.ValueLength(parToolBarProp)> 0 ? ndKeyValue.ValueStr(parToolBarProp) : parToolBarDefault;

                NodeInterface ndInterface = ndHyperApp.scInterface[txToolBar];
                if (ndInterface != null)
                {
                    // A toolbar defined among the application's interfaces is parsed into a panel
                    // whose clicks go to FaceExecute; without one, the base toolbar is used.
                    ndToolBar = ndRender.ParseInterface< RawPanel> (ndInterface);

                    ndToolBar.MouseClick(new ActionEvent(FaceExecute));
                    ndToolBar.CellSet(4, 1);
                }
                else
                {
                    ndToolBar = base.SetTBarBottom(parToolBarProp, parToolBarDefault);
                }
            }
            #region Error Handler

            catch (Exception ex)
            {
                // On failure the error is shown and null is returned, so callers get no toolbar.
                ndToolBar = null;
                ShowException(ex, Name, "SetTBarBottom");
            }

            #endregion

            return ndToolBar;
        }

        #endregion
    }
}
