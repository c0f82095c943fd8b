/*
 * Looks up a data table in the project's rack by name or id, and creates or reuses its grid,
 * prompt or edit form. Grids go on the desktop when their open or search action succeeds. It also
 * starts async work with a progress object whose callbacks report into the screen's state message,
 * and it shows the scene menu. Scene objects are reached through the InteractWorkScene given at
 * construction, except axScenery and axModel, which come from AxisMundi. Close drops that link and
 * closes the stored progress object.
 */
namespace SOLLALIX.Axis_Flatland {
    using SOLLALIX.Axis_Core;
    using System;
    using SOLLALIX.Axis_Data;
    using SOLLALIX.Axis_Flatland.Form;
    using SOLLALIX.Cube_3D;
    using SOLLALIX.Cube_AppXml;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Collection;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Const;
    using SOLLALIX.Model_Core;
    using SOLLALIX.Model_Exception;
    using SOLLALIX.Platform_3D;
    using SOLLALIX.View_Control;
    using SOLLALIX.View_Task;

    public class InteractEvaluator {
        private const string Name = "InteractEvaluator";
        public InteractWorkScene ndHyperScene { get; private set; }
        public LandScene ndLandScene => this.ndHyperScene.ndLandScene;
        public AxisDesktop axDesktop => this.ndLandScene.axDesktop;
        public AxisProject axProject => this.ndHyperScene.axProject;
        public AxisViewPort axViewPort => this.ndLandScene.axViewPort;
        public LandScreen ndScreen => this.ndHyperScene.ndScreen;
        protected RawStateMessage ndStateMessage => this.ndScreen.ndStateMessage;
        public HyperApplication ndHyperApp => this.ndHyperScene.ndHyperApp;
        public RackData rcData => this.axProject.rcData;
        public RackFace rcFace => this.ndHyperScene.rcFace;
        public DiceWorkScene ndDiceProject => this.ndHyperScene.ndDiceProject;
        public AxisScenery axScenery => AxisMundi.axScenery;

        public AxisModel axModel => AxisMundi.axModel;
        public FlatSceneMenu ndSceneMenu { get; private set; }
        /// <summary>
        /// This holds only the progress object from the latest CreateProgressAsync call, and Close
        /// closes that one.
        /// </summary>
        protected RawProgressAsync ndProgressAsync { get; private set; } = null;

        /// <summary>
        /// Builds or reuses the grid for the named table and places it on the desktop only when its
        /// search action has built its result of the table's rows. A blank or whitespace name
        /// returns null and never touches the desktop.
        /// </summary>
        public virtual T FaceDataGrid<Lndtbl, T>(string parTabName)
            where Lndtbl : LandDataTable
            where T : DiceDataGrid {
            T retValue = null;
            try {
                if (!string.IsNullOrWhiteSpace(parTabName)) {
                    retValue = this.FormDataGrid<Lndtbl, T>(parTabName);
                    // If the table is not stored as Lndtbl, FormDataGrid gives null and the
                    // ActionButton call throws. The exception is shown and null is returned.
                    if (retValue.ActionButton(hcFormButton.hcPromptSearch)) {
                        this.SetDesktop(retValue);
                    }
                }
            }
            catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "FaceDataGrid");
            }
            return retValue;
        }
        /// <summary>
        /// Same as the name overload, but a negative id returns null without any lookup. The grid's
        /// OpenGrid action, not the search prompt, decides whether it goes to the desktop. Example:
        /// id 0 is looked up, while -1 returns null.
        /// </summary>
        public virtual T FaceDataGrid<Lndtbl, T>(int parTableId)
            where Lndtbl : LandDataTable
            where T : DiceDataGrid {
            T retValue = null;
            try {
                if (parTableId > -1) {
                    retValue = this.FormDataGrid<Lndtbl, T>(parTableId);
                    if (retValue.ActionButton(hcFormButton.OpenGrid)) {
                        this.SetDesktop(retValue);
                    }
                }
            } catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "FaceDataGrid");
            }
            return retValue;
        }

        /// <summary>
        /// Returns whatever the table's CreateOrGetPrompt gives. Exceptions are shown under the
        /// method label "FormDataGrid", not "FormPrompt".
        /// </summary>
        public virtual T FormPrompt<Lndtbl, T>(string parTabName)
            where Lndtbl : LandDataTable
            where T : DicePrompt {
            T retValue = null;
            try {
                // A stored table of another LandDataTable type gives null (ValueAs), so null is
                // returned through the ?. chain.
                var dt = this.DataTable<Lndtbl>(parTabName);
                retValue = dt?.CreateOrGetPrompt<T>();
            } catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "FormDataGrid");
            }
            return retValue;
        }
        /// <summary>
        /// The id form of the prompt lookup. It has the same null rule and the same "FormDataGrid"
        /// label.
        /// </summary>
        public virtual T FormPrompt<Lndtbl, T>(int parTableId)
            where Lndtbl : LandDataTable
            where T : DicePrompt {
            T retValue = null;
            try {
                var dt = this.DataTable<Lndtbl>(parTableId);
                retValue = dt?.CreateOrGetPrompt<T>();
            } catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "FormDataGrid");
            }
            return retValue;
        }

        /// <summary>
        /// Returns the table's grid from CreateOrGetDataGrid without placing it anywhere.
        /// FaceDataGrid is the form that also puts it on the desktop.
        /// </summary>
        public virtual T FormDataGrid<Lndtbl, T>(string parTabName)
            where Lndtbl : LandDataTable
            where T : DiceDataGrid {
            T retValue = null;
            try {
                var dt = this.DataTable<Lndtbl>(parTabName);
                retValue = dt?.CreateOrGetDataGrid<T>();
            } catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "FormDataGrid");
            }
            return retValue;
        }
        public virtual T FormDataGrid<Lndtbl, T>(int parTableId)
            where Lndtbl : LandDataTable
            where T : DiceDataGrid {
            T retValue = null;
            try {
                var dt = this.DataTable<Lndtbl>(parTableId);
                retValue = dt?.CreateOrGetDataGrid<T>();
            } catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "FormDataGrid");
            }
            return retValue;
        }

        /// <summary>
        /// Returns the table's edit form from CreateOrGetEdit. A table of another type gives null
        /// through the ?. chain.
        /// </summary>
        public virtual T FormEdit<Lndtbl, T>(string parTabName)
            where Lndtbl : LandDataTable
            where T : DiceEdit {
            T retValue = null;
            try {
                var dt = this.DataTable<Lndtbl>(parTabName);
                retValue = dt?.CreateOrGetEdit<T>();
            } catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "FormEdit");
            }
            return retValue;
        }
        public virtual T FormEdit<Lndtbl, T>(int parTableId)
            where Lndtbl : LandDataTable
            where T : DiceEdit {
            T retValue = null;
            try {
                var dt = this.DataTable<Lndtbl>(parTableId);
                retValue = dt?.CreateOrGetEdit<T>();
            } catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "FormEdit");
            }
            return retValue;
        }
        /// <summary>
        /// Both lookups go through rcData.ValueAs, which types the stored table as T. The null
        /// result of every Form method comes from here.
        /// </summary>
        private T DataTable<T>(string parTabName) => this.rcData.ValueAs<T>(parTabName);
        private T DataTable<T>(int parTableId) => this.rcData.ValueAs<T>(parTableId);
        /// <summary>
        /// Completion callback registered by CreateProgressAsync. It does nothing and returns true
        /// unless it is overridden.
        /// </summary>
        protected virtual bool ActProgressComplete(AsyncCommand parCommand) {
            return true;
        }

        /// <summary>
        /// Progress callback. With no state message it reports success without drawing anything. A
        /// cancelled command clears the message. Any other state shows the command's message with
        /// its value against the maximum, for example 30 of 120.
        /// </summary>
        protected virtual bool ActProgressAsync(AsyncCommand parCommand) {
            bool retValue = false;
            var ts = this.ndStateMessage;
            if (ts == null) {
                return true;
            }
            if (parCommand.atStateAsync == sollalix_StateAsync.Canceled) {
                retValue = ts.Clear();
            } else {
                retValue = ts.AsyncState(parCommand.atMessageAsync, parCommand.atValueAsync, parCommand.atValueMaxAsync);
            }
            return retValue;
        }
        /// <summary>
        /// Registers ActProgressAsync and ActProgressComplete as callbacks and keeps the progress
        /// object for Close. Success means the command now carries a progress object. A command
        /// that is not an AsyncCommand makes cmd null, so the check throws and the error is shown.
        /// </summary>
        protected bool CreateProgressAsync(ActionEventAsync parActAsync, DiceCommand parCommand) {
            bool retValue = false;
            try {
                this.ndProgressAsync = RawProgressAsync.CreateProgressAsync(parActAsync, parCommand, ActProgressAsync, ActProgressComplete);
                var cmd = parCommand as AsyncCommand;
                retValue = cmd.ndProgressAsync != null;
            } catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "CreateProgressAsync");
            }
            return retValue;
        }

        /// <summary>
        /// The menu is made once, with the scene as its argument, and reused afterwards. A later
        /// call with another T keeps the first menu. It goes on the desktop, with true passed to
        /// SetFlat, only if its FlatElement succeeds.
        /// </summary>
        public virtual bool BurgerMenu<T>() where T : FlatSceneMenu {
            bool retValue = false;
            try {
                if (this.ndSceneMenu == null) {
                    this.ndSceneMenu = GearReflection.CreateTypeT<T>(this.ndHyperScene);
                }
                if (this.ndSceneMenu.FlatElement()) {
                    retValue = this.axDesktop.SetFlat(this.ndSceneMenu, true);
                }
            } catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "BurgerMenu");
            }
            return retValue;
        }
        /// <summary>
        /// Calls SetFlat without the extra true argument that BurgerMenu passes. Errors are shown
        /// and give false.
        /// </summary>
        public virtual bool SetDesktop(DiceFlat parDiceFlat) {
            bool retValue = false;
            try {
                retValue = this.axDesktop.SetFlat(parDiceFlat);
            } catch (Exception ex) {
                this.ndScreen.ShowException(ex, Name, "SetDesktop");
            }
            return retValue;
        }
        /// <summary>
        /// Forwards to the four-argument overload with empty extra info. That overload sends
        /// everything to the screen.
        /// </summary>
        public void ShowException(Exception parErr, string parClass, string parMethod = "") {
            this.ShowException(parErr, parClass, parMethod, "");
        }

        public void ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo) {
            this.ndScreen.ShowException(parErr, parClass, parMethod, parExtraInfo);
        }
        public InteractEvaluator(InteractWorkScene parHyperScene) : base() {
            this.ndHyperScene = parHyperScene;
        }
        /// <summary>
        /// The scene link is dropped before the progress object is closed, and the menu is kept.
        /// </summary>
        public virtual void Close() {
            this.ndHyperScene = null;
            this.ndProgressAsync?.Close();
            this.ndProgressAsync = null;
        }

    }
}
