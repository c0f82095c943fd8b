/*
 * Loads a help interface from a configured server address in the background and shows its markup
 * inside a launcher menu. Init stores the launcher menu, builds a silent async command carrying
 * the Help edge URL, and starts it through CreateProgressAsync with hctbHelpAsync as the worker.
 * hctbHelpAsync hands ActProgressComplete to the command's progress object, fetches a
 * NodeInterface as XML and adds it to the command's parameters. ActProgressComplete then finds
 * that parameter by type and passes it to FlatElement, which renders its XAML and gives the
 * element to the launcher menu. The constructor registers ExecuteAction through InitAction, and
 * ExecuteAction forwards commands to the main toolbar's EvalCmd.
 */
namespace SOLLALIX.Axis_Core {

    using SOLLALIX.Axis_Flatland;
    using SOLLALIX.Cube_AppXml;
    using SOLLALIX.Cube_Const;
    using SOLLALIX.Markup_Core;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Const;
    using SOLLALIX.View_Control;

    using HyperCube.Scene;

    using System;
    using System.Threading.Tasks;

    internal class FlatInteractCenter : DiceFlat {

        private const string Name = "FlatInteractCenter";
        /// <summary>
        /// Serves both as the async command's action name and as the case matched in
        /// ActProgressComplete, so the fetched interface is only displayed while the two stay
        /// equal.
        /// </summary>
        private const string hc_HelpAsync = "hctbHelpAsync";
        /// <summary>
        /// Key into the launcher's edge URL table that Init reads the help address from.
        /// </summary>
        private const string c_helpurl = "Help";

        /// <summary>
        /// The as-cast yields null when ndLandApp is not a HyperApplication, and the two properties
        /// below then throw on access.
        /// </summary>
        private HyperApplication ndHyperApp => ndLandApp as HyperApplication;
        private AxisDesktop axDesktop => ndHyperApp.axDesktop;
        private NodeMainToolBar ndToolBar => axDesktop.ndMainToolBar;

        /// <summary>
        /// Set by Init and cleared by Close, so FlatElement only works after Init has run.
        /// </summary>
        private FlatLauncherMenu ndLauncherMenu { get; set; }

        protected override bool ActProgressComplete(AsyncCommand parCommand) {

            bool R = false;
            try {
                switch (parCommand.atAction) {
                    case hc_HelpAsync:
                        // Any other action name leaves R false.
                        R = FlatElement(DiceCommand.ParamFindByType<NodeInterface>(parCommand));
                        break;
                }
            } catch (Exception ex) {
                ShowException(ex, Name, "ActProgressComplete");
            }
            return R;

        }

        private async Task<bool> hctbHelpAsync(AsyncCommand parCommand) {

            bool R = false;
            try {

                parCommand.ndProgressAsync.ProgressTask(ActProgressAsync, ActProgressComplete, 0d);

                NodeInterface ndInterface = await ndHyperApp.OpenEdgeHttp(parCommand).GetXmlUrlAsync<NodeInterface>(parCommand.atParamString);
                if (ndInterface != null) {
                    // The fetched interface reaches ActProgressComplete only through the command's
                    // parameter list; a null result adds nothing and returns false.
                    R = parCommand.ParamAdd(ndInterface);
                }
            } catch (Exception ex) {
                ShowException(ex, Name, "hctbHelpAsync");
            }
            return R;

        }

        private bool ExecuteAction(DiceCommand parCommand) {

            bool success = false, eval = false;
            // eval reports whether the toolbar recognized the action, but only success is
            // returned, so an unrecognized action and a failed one both give false.
            ndToolBar.EvalCmd(parCommand, ref eval, ref success);
            return success;
        }

        internal bool FlatElement(NodeInterface parInterface) {

            bool R = false;
            try {
                // On success the rendered markup is held in ndElement, which is what is handed to
                // the launcher menu next.
                if (FlatElement(parInterface.GetXaml<RawMarkup>(), sollalix_Flat.Content)) {
                    if (ndLauncherMenu.SetContent(ndElement)) {
                        // RouteClick runs only after both rendering and SetContent succeed, and
                        // its result becomes the return value.
                        R = RouteClick(true, true);
                    }
                }
            } catch (Exception ex) {
                ShowException(ex, Name, "FlatElement");
            }
            return R;

        }

        internal bool Init(FlatLauncherMenu parLauncherMenu) {

            bool R = false;
            try {
                ndLauncherMenu = parLauncherMenu;
                // The help interface's address is the launcher config's Help edge URL.
                string uri = AxisMundi.axModel.scLauncher.scEdgeUrl[c_helpurl].atServerUrl;
                AsyncCommand ndAsyncCommand = new AsyncCommand(hc_HelpAsync) {
                    atParamString = uri,
                    atSilentAsync = true
                };
                // Returns whether the background work was started; the help content itself arrives
                // later through ActProgressComplete.
                R = CreateProgressAsync(hctbHelpAsync, ndAsyncCommand);
            } catch (Exception ex) {
                ShowException(ex, Name, "Init");
            }
            return R;

        }

        internal FlatInteractCenter(DiceRender parRender)
            : base(parRender) {
            InitAction(this, ExecuteAction);
        }

        public override void Close() {
            ndLauncherMenu = null;
            base.Close();
        }
    }
}
