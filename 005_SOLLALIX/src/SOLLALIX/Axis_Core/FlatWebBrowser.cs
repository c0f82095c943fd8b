/*
 * Hosts a platform web browser inside a flat panel with an optional navigation bar holding a URL
 * box and a progress label. The constructor stores the desktop and tab label and puts a trimmed
 * text span into the label. Init must then create the browser, render the BrowserPanel markup,
 * start the browser with BrowserCommand and BrowserKeyDown as callbacks, place it in the grid and
 * wire the navigation bar, whose clicks go to ExecuteCommand. Browser events pass through
 * BrowserCommand: loading progress moves the progress label, completion updates the URL box and
 * notifies the current scene, and anything else goes to the desktop. KeyDown handles Enter in the
 * URL box, F5 and Ctrl+C.
 */
namespace SOLLALIX.Axis_Core {

    using SOLLALIX.Axis_Data;
    using SOLLALIX.Axis_Flatland;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Const;
    using SOLLALIX.Model_Core;
    using SOLLALIX.Platform_2D;
    using SOLLALIX.Platform_Browser;
    using SOLLALIX.Platform_Core;
    using SOLLALIX.View_Action;
    using SOLLALIX.View_Control;

    using System;

    public class FlatWebBrowser : DiceFlat {

        private const string Name = "FlatWebBrowser";

        /// <summary>
        /// Names of child elements in the BrowserPanel markup, looked up with FindByName, so they
        /// must match the markup exactly.
        /// </summary>
        private const string c_progress = "lblProgress";
        private const string c_browserpanel = "BrowserPanel";
        private const string c_navigationbar = "NavigationBar";
        private const string c_url = "txtUrl";

        private AxisScenery axScenery => AxisMundi.axScenery;
        private LandScene ndCurrentScene => axScenery.ndCurrentScene;
        /// <summary>
        /// This is the current scene's interaction, used by DocumentComplete, while ndInteract
        /// below comes from the desktop and is used by ExecuteCommand.
        /// </summary>
        private InteractWorkScene ndCurInteract => ndCurrentScene.ndInteract;

        private AxisWindow axWindow => AxisMundi.axWindow;
        private PlatformKeyboard ndKeyboard => axWindow.ndKeyboard;

        private CoreInterop scInterop => AxisMundi.scInterop;

        private bool atNavBar { get; set; }

        /// <summary>
        /// Reads the URL text box rather than the browser, and throws before Init has found the box
        /// because ndURL is still null.
        /// </summary>
        public string atUrl => ndURL.GetValue().ToString();
        private RawLabel ndProgress { get; set; }
        private RawTextBox ndURL { get; set; }

        internal readonly string atTabText;
        internal RawLabel ndTabLabel { get; private set; }
        public RawWebBrowser ndWebBrowser { get; private set; }
        public LandDataTable ndLandTable { get; private set; }

        internal AxisDesktop axDesktop { get; private set; }
        private LandScreen ndScreen => axDesktop.ndScreen;
        private InteractWorkScene ndInteract => axDesktop.ndInteract;

        /// <summary>
        /// Looked up in the element tree on each access rather than cached.
        /// </summary>
        private RawGrid ndNavigationBar => ndElement.FindByName<RawGrid>(c_navigationbar);

        public byte[] RenderPage() => ndWebBrowser.RenderPage();

        public bool SavePdf(string parFileName) => ndWebBrowser.SavePdf(parFileName);

        public bool SavePage(string parFileName) => ndWebBrowser.SavePage(parFileName);

        public bool Navigate(string parUrl) => ndWebBrowser.Navigate(parUrl);

        /// <summary>
        /// Navigates to whatever is currently typed in the URL box.
        /// </summary>
        private bool Navigate() => ndWebBrowser.Navigate(ndURL.atValue);

        internal bool SetBrowser() => ndGrid.Add(ndWebBrowser, 1, 0);


        public override bool Resize(ResizeCommand parCommand) {

            bool R = false;
            try {

                if (axDesktop.ndDesktopState.IsMaximized()) {
                    // When the desktop is maximized, both the size and the maximum size are taken
                    // from the resize command.
                    ndElement.atWidth = ndElement.atMaxWidth = parCommand.MaxWidth(0d);
                    ndElement.atHeight = ndElement.atMaxHeight = parCommand.MaxHeight(10d);
                } else {
                    // Otherwise a fixed 16:9 size is used; maximum sizes set by an earlier
                    // maximized pass are left as they were.
                    ndElement.atHeight = 600;
                    ndElement.atWidth = 1066.66668; //600 * 16 / 9
                }
                R = true;
            } catch (Exception ex) {
                ShowException(ex, Name, "Resize");
            }
            return R;

        }

        public bool ExecuteCommand(DiceCommand parCommand) {

            bool R = false;
            try {
                // Back, Forward and Refresh are passed whole to the browser's History; every other
                // navigation-bar click goes to the desktop's interaction scene.
                switch (parCommand.atAction) {
                    case "Back":
                    case "Forward":
                    case "Refresh":
                        R = ndWebBrowser.History(parCommand);
                        break;
                    default:
                        R = ndInteract.SceneCommand(parCommand);
                        break;
                }
            } catch (Exception ex) {
                ShowException(ex, Name, "ExecuteCommand");
            }
            return R;
        }

        public override bool KeyDown(DiceCommand parCommand) {

            bool R = false;
            try {
                switch (parCommand.atKey) {
                    case sollalix_Key.Enter:
                        // Enter navigates only when the URL box has keyboard focus; elsewhere the
                        // key is reported as unhandled.
                        if (ndKeyboard.FocusElement().atName.Equals(c_url)) {
                            R = Navigate();
                        }
                        break;
                    case sollalix_Key.F5:
                        // F5 writes the browser preferences to BrowserPrefs.txt resolved through
                        // GearPath.
                        R = ndWebBrowser.SavePreferences(GearPath.FullPath("BrowserPrefs.txt"));
                        break;
                    case sollalix_Key.C:
                        // A plain C without Ctrl falls through and returns false.
                        if (parCommand.atKeyCtrl) { //Control C
                            R = ndScreen.KeyDownCtrl(parCommand);
                        }
                        break;
                    default:
                        break;
                }
            } catch (Exception ex) {
                ShowException(ex, Name, "KeyDown");
            }
            return R;

        }

        private bool LoadingProgress(DiceCommand parCommand) {

            bool R = false;
            try {
                // The label update is run through BackgroundAction and R is that call's result.
                R = GearAction.BackgroundAction(() => {
                    ndProgress.atVisible = true;
                    // The third margin value is the label width times the command's progress
                    // value, e.g. a 400 wide label at progress 0.25 gets 100.
                    ndProgress.SetMargin(0d, 0d, ndProgress.atWidth * parCommand.NeutralDbl("progress"), 0d);
                });
            } catch (Exception ex) {
                ShowException(ex, Name, "LoadingProgress");
            }
            return R;

        }

        private bool DocumentComplete(DiceCommand parCommand) {
            bool retValue = false;
            try {
                // retValue first holds the keyboard-focus result set inside the lambda, but is
                // overwritten by the scene's answer whenever BackgroundAction returns true.
                if (GearAction.BackgroundAction(() => {
                    ndProgress.atVisible = false;
                    // The URL box is refreshed from the browser's own address, so it shows where
                    // the browser ended up rather than what was typed.
                    ndURL.atValue = ndWebBrowser.atUrl.OriginalString;
                    retValue = ndWebBrowser.KeyboardFocus();
                })) {
                    retValue = ndCurInteract.SceneCommand(parCommand);
                }
            } catch (Exception ex) {
                ShowException(ex, Name, "DocumentComplete");
            }
            return retValue;
        }

        private bool BrowserCommand(DiceCommand parCommand) {

            bool R = false;
            try {
                R = true;
                // The action is parsed into the sollalix_WebBrowser enum; unmatched values fall to
                // the desktop.
                switch (parCommand.TestAction<sollalix_WebBrowser>()) {
                    case sollalix_WebBrowser.LoadingProgress:
                        R = LoadingProgress(parCommand);
                        break;
                    case sollalix_WebBrowser.DocumentComplete:
                        R = DocumentComplete(parCommand);
                        break;
                    default:
                        R = axDesktop.DesktopCommand(parCommand);
                        break;
                }
            } catch (Exception ex) {
                ShowException(ex, Name, "BrowserCommand");
            }
            return R;

        }

        private bool BrowserKeyDown(DiceCommand parCommand) {

            // Key events raised by the browser are always reported as unhandled.
            return false;

        }

        internal bool Init(bool parNavBar) {

            bool R = false;
            try {
                // The browser is created on the screen's window before the panel markup exists,
                // and later steps depend on it.
                ndWebBrowser = scInterop.InitDefaultBrowser(ndScreen.ndWindow);
                // Each failed step returns false at once, and anything earlier steps created stays
                // in place until Close.
                if (!FlatElement(c_browserpanel, sollalix_Flat.Content)) {
                    return R;
                }
                // The browser starts at the desktop screen's full width and height.
                if (!ndWebBrowser.Init(new ActionEvent(BrowserCommand), new ActionEvent(BrowserKeyDown), axDesktop.ndScreen.atWidth, axDesktop.ndScreen.atHeight)) {
                    return R;
                }
                if (!SetBrowser()) {
                    return R;
                }
                ndWebBrowser.KeyboardFocus();

                atNavBar = parNavBar;
                RawGrid ndNavigation = ndNavigationBar;
                // A hidden navigation bar is still wired up, so ndURL and ndProgress are always
                // looked up.
                ndNavigation.atVisible = atNavBar;
                ndNavigation.MouseClick(new ActionEvent(ExecuteCommand));
                ndNavigation.atMaxWidth = axDesktop.ndScreen.atWidth;

                ndURL = ndNavigation.FindByName<RawTextBox>(c_url);
                ndURL.MicroCopy(ndURL.atValue);
                ndProgress = ndNavigation.FindByName<RawLabel>(c_progress);

                // Success of the title binding completes setup, so R is set to true.
                if (!ndWebBrowser.BindTitle(ndTabLabel)) {
                    return R;
                }
                R = true;
            } catch (Exception ex) {
                ShowException(ex, Name, "Init");
            }
            return R;

        }

        public FlatWebBrowser(AxisDesktop parAxDesktop, DiceRender parRender, RawLabel parTabLabel, string parTabText)
            : base(parRender) {
            try {
                axDesktop = parAxDesktop;
                ndTabLabel = parTabLabel;
                // The tab label's content is replaced with a span limited to 200 wide with
                // trimming on; Init later passes ndTabLabel to BindTitle.
                RawTextSpan tabText = new RawTextSpan("TextTrim") {
                    atMaxWidth = 200d,
                    atTextTrimming = true
                };
                ndTabLabel.SetContent(tabText);
                atTabText = parTabText;
            } catch (Exception ex) {
                // A failure here is only reported, so the object may exist without its tab label
                // set up.
                ShowException(ex, Name, "FlatWebBrowser::Constructor");
            }

        }

        public override void Close() {
            axDesktop = null;
            ndTabLabel = null;
            ndURL = null;
            // Null-conditional because Init may not have run, or may have failed before the
            // browser existed.
            ndWebBrowser?.Close();
            ndWebBrowser = null;
            ndLandTable?.Close();
            ndLandTable = null;
            base.Close();
        }

    }

}
