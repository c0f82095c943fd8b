/*
 * Runs the desktop window: a border element holding a tab strip, a grid with a top toolbar row,
 * and a scroll viewer that shows the element of the current DiceFlat. Init must run once before
 * anything else, because it builds the tab, grid, viewer, state toggles and main toolbar that
 * every other member uses. SetFlat registers a flat with the tab strip, makes it current, swaps
 * its element into the viewer grid, then refits the viewer through SetCanvasMax and Resize. Clicks
 * on toolbars and keyboard toolbar codes go to DesktopCommand, which passes them to the tab strip,
 * the main toolbar, the viewport or the scene's interaction object. Reset takes the parts apart
 * and calls Init again, and Close releases them for good.
 */
namespace SOLLALIX.Axis_Core {
    using Axis_Flatland;
    using Cube_3D;
    using Cube_AppXml;
    using Cube_Const;
    using Model_Command;
    using Model_Const;
    using Model_Core;
    using Platform_2D;
    using Platform_Core;
    using System;
    using View_Control;
    using z_SOLLALIX.Deprecated;
    /// <summary>
    /// Node AxisDesktop. Top object in Flatland controlling Desktop (F on LandScene and WorkScene)
    /// </summary>
    /// <remarks>Added in v0.1.0. Updated in v0.1.0</remarks>
    public class AxisDesktop : DiceFlat {
        /// <summary>
        /// Passed to ShowException as the source label of every error reported from this class.
        /// </summary>
        private const string Name = "AxisDesktop";
        /// <summary>
        /// Set by ShowDesktop and cleared by Reset; while false, Reset returns at once, so a
        /// desktop that was never shown is not torn down.
        /// </summary>
        private bool atStarted;
        // Rows on ndDesktopGrid
        private const int c_RowTitle = 0;
        private const int c_RowTabMenu = 1;
        /// <summary>
        /// Grid row of ndDesktopGrid where ChangeToolBarTop inserts the first top toolbar it is
        /// given.
        /// </summary>
        private const int c_RowTbarTop = 2;
        private const int c_RowContent = 3;
        private const int c_RowTbarBottom = 4;
        private const int c_RowStatus = 5;
        
        #region variables and constant Nodes
        /// <summary>
        /// True if Desktop is open and visible.
        /// </summary>
        public bool atIsOpen { get; private set; }
        /// <summary>
        /// True if a DiceFlat is Formed.
        /// </summary>
        public bool atIsForm { get {
            // False whenever the desktop is hidden, even though HideDesktop leaves ndCurrent set.
            bool @return = false;
            if (atIsOpen) {
                @return = ndCurrent != null;
            }
            return @return;
        } }

        private AxisScenery axScenery { get {
            // Read from the static AxisMundi, not from this desktop's own screen.
            return AxisMundi.axScenery;
        } }
        private SOLLALIXLandScene ndSollaLixScene { get {
            return axScenery.ndSollaLixScene;
        } }
        /// <summary>
        /// DesktopBorder Element.
        /// </summary>
        public RawBorder ndDesktopBorder { get {
            // ndElement is the border that Init binds with FlatElement, so this cast is only
            // meaningful after Init has succeeded.
            return (RawBorder)ndElement;
        } }
        /// <summary>
        /// Desktop Node.
        /// </summary>
        public DesktopState ndDesktopState { get; private set; }
        /// <summary>
        /// Null until ChangeToolBarTop first sets a panel; MaxHeight and DesktopHeight read its
        /// height directly, so they assume a toolbar is already in place.
        /// </summary>
        internal RawPanel ndToolBarTop { get; private set; }
        /// <summary>
        /// DesktopTab Node
        /// </summary>
        internal FlatDesktopTab ndDesktopTab { get; private set; }
        /// <summary>
        /// MainToolBar Node.
        /// </summary>
        internal NodeMainToolBar ndMainToolBar { get; private set; }
        /// <summary>
        /// Current LandScreen.
        /// </summary>
        internal LandScreen ndScreen { get; private set; }
        private LandScene ndScene { get {
            // Goes through ndScreen, which Close sets to null, so this and the properties built on
            // it cannot be used after Close.
            return ndScreen.ndScene;
        } }
        private AxisViewPort axViewPort { get {
            return ndScene.axViewPort;
        } }
        internal InteractWorkScene ndInteract { get {
            return ndScene.ndInteract;
        } }

        private DiceMouse ndMouse { get {
            return ndScreen.ndMouse;
        } }
        /// <summary>
        /// DesktopViewer Element.
        /// </summary>
        internal RawScrollArea ndDesktopViewer { get; private set; }
        /// <summary>
        /// DesktopViewer Grid.
        /// </summary>
        internal RawGrid ndDesktopViewerGrid { get { return ndDesktopViewer.GetContent<RawGrid>(); } }
        /// <summary>
        /// Found by name in Init; holds the top toolbar row that ChangeToolBarTop fills or
        /// replaces.
        /// </summary>
        private RawGrid ndDesktopGrid { get; set ; }
        #endregion
        #region Desktop WebBrowser
        /// <summary>
        /// True if WebBrowser is visible. 
        /// </summary>
        internal bool atIsBrowser { get {
            // Tests the type of the current flat, so it is true only while the browser is the flat
            // being shown.
            return ndCurrent is FlatWebBrowser;
        } }
        /// <summary>
        /// WebBrowser 
        /// </summary>
        public FlatWebBrowser ndWebBrowser { get {
            return ndCurrent as FlatWebBrowser;
        } }
        
        /// <summary>
        /// Set WebBrowser visible.
        /// </summary>
        /// <param name="parVisible"></param>
        /// <remarks>
        /// Added in v0.1.0. 
        /// </remarks>
        public bool SetWebBrowser(bool parVisible) {
            // False closes the browser; true shows it with a navigation bar and no page to load.
            return SetWebBrowser(parVisible, "", true);
        }
        /// <summary>
        /// Show WebBrowser and navigate to the parUrl. 
        /// </summary>
        /// <param name="parUrl"></param>
        /// <remarks>
        /// Added in v0.1.0. 
        /// </remarks>
        public bool SetWebBrowser(string parUrl) {
            return SetWebBrowser(true, parUrl, true);
        }
        /// <summary>
        /// Set WebBrowser visible with navigation bar displayed and show parUrl
        /// </summary>
        /// <param name="parVisible"></param>
        /// <param name="parUrl"></param>
        /// <param name="parNavBar"></param>
        /// <returns></returns>
        /// <remarks> 
        /// Added in v0.23.6 
        /// </remarks>
        public bool SetWebBrowser(bool parVisible, string parUrl, bool parNavBar) {
            bool @return = false;
            try {
                FlatWebBrowser webBrowser = ndWebBrowser;
                if (parVisible) {
                    // Showing the browser also opens the desktop at its default position; if that
                    // fails, no browser is created.
                    if (!atIsOpen) { if (!ShowDesktop()){ return @return; } }
                    if (webBrowser == null) {
                        // A new browser is built only when the current flat is not already one, so
                        // turning it on while a browser is shown keeps its page; the new one takes
                        // the selected tab's label and text.
                        webBrowser = new FlatWebBrowser(this, ndRender, ndDesktopTab.ndSelectedLabel, ndDesktopTab.atSelectedText);
                        webBrowser.Init(parNavBar);
                    }
                    // The browser only navigates when a non-empty URL is given.
                    if (GearAux.Length(parUrl) > 0) { webBrowser.Navigate(parUrl); }
                    // parTabEmpty false puts the browser into the selected tab instead of looking
                    // for an empty tab.
                    @return = SetFlat(webBrowser, false);
                } else {
                    webBrowser.Close();
                    // ShowInfo with an empty message shows an empty info flat, clears atCurrentRow
                    // and atCurrentCol, and restores the desktop to normal size.
                    @return = ShowInfo("");
                }
            } catch (Exception ex) {
                ShowException(ex, Name, "SetWebBrowser");
            }
            return @return;
        }
        #endregion
        #region Desktop size
        /// <summary>
        /// Height of the Desktop.
        /// </summary>
        /// <remarks>Added in v0.1.4</remarks>
        public double atHeight => ndDesktopViewer.atMaxHeight;
        /// <summary>
        /// Width of the Desktop.
        /// </summary>
        /// <remarks>Added in v0.1.4</remarks>
        public double atWidth => ndDesktopViewer.atMaxWidth; 
        /// <summary>
        /// Available width of the Desktop.
        /// </summary>
        /// <param name="parOffsetX"></param>
        public double MaxWidth(double parOffsetX) {
            // Example: atWidth 800 and an offset of 20 give 780.
            return atWidth - parOffsetX;
        }
        /// <summary>
        /// Available height of the Desktop.
        /// </summary>
        /// <param name="parOffsetY"></param>
        public double MaxHeight(double parOffsetY) {
            // Also subtracts the top toolbar: atHeight 600, offset 10 and a 40 high toolbar give
            // 550.
            return atHeight - parOffsetY - ndToolBarTop.atHeight;
        }

        /// <summary>
        /// Keyboard entry to zoom; it returns what Zoom(double) returns, or false if an exception
        /// was reported.
        /// </summary>
        internal bool Zoom(sollalix_Key parKey) {
            bool @return = false;
            // One key press changes zoom by 0.05; Up sends 0, Down or PageDown send -0.05 and any
            // other key 0.05.
            double inc = 0.05;
            try {
                switch (parKey) {
                    case sollalix_Key.Up: inc = 0; break;
                    case sollalix_Key.Down: case sollalix_Key.PageDown: inc *= -1; break;
                }
                @return = Zoom(inc);
            } catch (Exception ex) {
                ShowException(ex, Name, "Zoom");
            }
            return @return;
        }
        internal bool Zoom(double parIncrement) {
            bool @return = false;
            try {
                // Index 0 is the current flat's element, because SetElement keeps only that one
                // child in the viewer grid. A null point means there is nothing to apply and the
                // call returns false. Otherwise the point's coordinates go to SetCanvasMax, which
                // only checks whether Y is above 1.
                RawPoint pt = ndDesktopViewerGrid[0].Zoom(parIncrement);
                if (pt != null) { @return = SetCanvasMax(pt.X, pt.Y); }
            } catch (Exception ex) {
                ShowException(ex, Name, "Zoom");
            }
            return @return;
        }

        internal double DesktopHeight() { 
            // Fixed 22 plus the top toolbar height; a 30 high toolbar gives 52.
            return 22 + ndToolBarTop.atHeight;
        }
        #endregion
        internal bool AdjustDesktopViewer() {
            bool @return = false;
            try {
                // A negative height is skipped and counts as success.
                if (atHeight < 0) { return true; }
                // Zero scales keep the viewer at the full canvas height before the current flat is
                // resized to the new limits.
                SetCanvasMax(0, 0);
                @return = Resize();
            } catch (Exception ex) {
                ShowException(ex, Name, "AdjustDesktopViewer");
            }
            return @return;
        }

        internal bool SetCanvasMax(double parScaleX, double parScaleY) {
            bool @return = false;
            double sY = 1;
            try {
                // Only a Y scale above 1 cuts the viewer to 90 percent of the canvas height, for
                // example 1000 becomes 900.
                if (parScaleY > 1) { sY = 0.9; }
                // The border limits follow the whole screen, while the viewer limits follow the
                // canvas.
                ndDesktopBorder.atMaxHeight = ndScreen.atHeight;
                ndDesktopBorder.atMaxWidth = ndScreen.atWidth;
                ndDesktopViewer.atMaxHeight = ndScreen.CanvasHeight * sY;
                ndDesktopViewer.atMaxWidth = ndScreen.CanvasWidth;
                @return = true;
            } catch (Exception ex) {
                ShowException(ex, Name, "SetCanvasMax");
            } 
           return @return;
        }
        /// <summary>
        /// Change ToolBarTop to ToolBar Element from HyperApplication.
        /// </summary>
        /// <param name="parHyperApp"></param>
        /// <param name="parToolBar"></param>
        /// <remarks>Added in 0.12.12</remarks>
        internal bool ChangeToolBarTop(HyperApplication parHyperApp, string parToolBar) {
            bool @return = false;
            try {
                // If a toolbar with the same name is already shown, nothing is rebuilt and the
                // call succeeds.
                if(ndToolBarTop != null && ndToolBarTop.atName.Equals(parToolBar)) { return true; }
                RawPanel bar = WorkSceneTBar(parHyperApp, parToolBar);
                @return = ChangeToolBarTop(bar);
            } catch (Exception ex) {
                ShowException(ex, Name, "ChangeToolBarTop");
            }
            return @return;
        }
        internal bool ChangeToolBarTop(RawPanel parToolBar) {
            bool @return = false;
            try {
                if(ndToolBarTop == null) {
                    // The first toolbar is added at row c_RowTbarTop, column 0; later toolbars
                    // take the old panel's place through Replace.
                    @return = ndDesktopGrid.Add(parToolBar, c_RowTbarTop, 0);
                } else if (!parToolBar.Equals(ndToolBarTop)) {
                    @return = ndDesktopGrid.Replace(ndToolBarTop, parToolBar);
                } else { @return = true; }
                // Recorded even when Add or Replace returned false, so later calls compare against
                // this panel.
                ndToolBarTop = parToolBar;
            } catch (Exception ex) {
                ShowException(ex, Name, "ChangeToolBarTop");
            }
            return @return;
        }
        private RawPanel WorkSceneTBar(HyperApplication parHyperApp, string parToolBar) {
            RawPanel panel;
            try {
                // A blank name loads the "tbar0" interface from the render; with no application
                // the name itself is parsed from the render; otherwise the application's menu
                // resource supplies the toolbar.
                if (string.IsNullOrWhiteSpace(parToolBar)) {
                    panel = ndRender.ParseInterface<RawPanel>("tbar0");
                } else if (parHyperApp == null) {
                    panel = ndRender.ParseInterface<RawPanel>(parToolBar);
                } else {
                    panel = parHyperApp.rcMenu.GetToolBar(parToolBar);
                }
                if (panel != null) {
                    // Clicks on the toolbar's controls go to DesktopCommand.
                    panel.MouseClick(new ActionEvent(DesktopCommand));                    
                }
            } catch (Exception ex) {
                // On an exception the caller gets null.
                panel = null;
                ShowException(ex, Name, "WorkSceneTBar", parToolBar);
            }
            return panel;
        }
        /// <summary>
        /// Show Desktop Window on the default position.
        /// </summary>
        /// <remarks>Added in v0.12.12</remarks>
        internal bool ShowDesktop() { 
            // Default origin is a quarter of the canvas width and a fifth of its height; a 1600 by
            // 1000 canvas gives (400, 200).
            return ShowDesktop(ndScreen.CanvasWidth / 4, ndScreen.CanvasHeight / 5);
        }
        /// <summary>
        /// Show Desktop Window on parX, parY.
        /// </summary>
        /// <param name="parX"></param>
        /// <param name="parY"></param>
        /// <remarks>Added in v0.12.12</remarks>
        public bool ShowDesktop(double parX, double parY, HyperApplication parHyperApp, string parToolbar) {
            bool @return = false;
            try {
                RawPanel panel = WorkSceneTBar(parHyperApp, parToolbar);
                // The toolbar is handed to the tab strip before the window is shown.
                ndDesktopTab.SetTabToolBar(panel);
                @return =  ShowDesktop(parX, parY);
            } catch (Exception ex) {
                ShowException(ex, Name, "ShowDesktop");
            }
            return @return;
        }
        /// <summary>
        /// Show Desktop Window on parX, parY.
        /// </summary>
        /// <param name="parX"></param>
        /// <param name="parY"></param>
        /// <remarks>Added in v0.12.12</remarks>
        public bool ShowDesktop(double parX, double parY) {
            bool @return = false;
            try {
                double maxY, maxX;
                maxY = ndScreen.CanvasHeight; maxX = ndScreen.CanvasWidth;
                ndDesktopBorder.atVisible = true;
                // Keeps the right and bottom edges inside the canvas: maxX 1000, border width 400
                // and parX 800 move the border to 600.
                if (parX + ndDesktopBorder.atWidth > maxX) { parX = maxX - ndDesktopBorder.atWidth; }
                if (parY + ndDesktopBorder.atHeight > maxY) { parY = maxY - ndDesktopBorder.atHeight; }
                ndDesktopBorder.SetMargin(parX, parY, 0, 0);
                // When no tab is selected (-1), the first tab is selected so the desktop opens
                // with a selection.
                if (ndDesktopTab.atSelected == -1) { ndDesktopTab.SelectTab(0); }
                // Uses the animation that Init created with CreateAnimeTransform.
                ndDesktopBorder.AnimeTransform(sollalix_AnimeElement.MoveIn, sollalix_AnimeX.Left, sollalix_AnimeY.Bottom, sollalix_AnimeTime.Slow);
                // Setting atStarted here is what lets Reset tear the desktop down later.
                atIsOpen = atStarted = true;
                @return = true;
            } catch (Exception ex) {
                ShowException(ex, Name, "ShowDesktop");
            }
            return @return;
        }
        /// <summary>
        /// Desktop is Closed and Reset maybe next Reset.
        /// </summary>
        /// <remarks>Added in v0.13.9</remarks>
        public bool HideDesktop() {
            bool @return = false;
            try {
                // Only hides the border; the current flat and the tabs stay, so showing the
                // desktop again shows the same content.
                ndDesktopBorder.atVisible = false;
                atIsOpen = false;
                atCurrentRow = -1; atCurrentCol = -1;
                @return = true;
            } catch (Exception ex) {
                ShowException(ex, Name, "HideDesktop");
            }
            return @return;
        }
        /// <summary>
        /// Show Info message on Desktop (if parMessage is empty restore last DiceFlat)
        /// </summary>
        /// <param name="parMessage"></param>
        /// <remarks>Added in v0.10.3</remarks>
        public bool ShowInfo(string parMessage) {
            bool @return = false;
            try {
                // The info flat is shown first in every case.
                @return = ShowInfo(new string[] { parMessage});
                // An empty message also clears the current row and column and restores normal
                // size, and the result of RestoreScreen replaces the earlier result. A null
                // message throws at Length after the info flat was shown; the exception is
                // reported and the call returns false.
                if (parMessage.Length == 0) {
                    atCurrentCol = -1; atCurrentRow = -1;
                    @return = ndDesktopState.RestoreScreen();
                }
            } catch (Exception ex) {
                ShowException(ex, Name, "ShowInfo");
            }
            return @return;
        }

        /// <summary>
        /// Show Info message on Desktop
        /// </summary>
        /// <param name="parMessage"></param>
        /// <remarks>Added in v0.10.3</remarks>
        public bool ShowInfo(string[] parMessage) {
            bool @return = false;
            try {
                // FlatInfo builds an info flat from the lines; if it returns null, the call
                // returns false.
                DiceFlat info = ndDesktopTab.FlatInfo(parMessage);
                if (info != null) { @return = SetFlat(info, true);  }
            } catch (Exception ex) {
                ShowException(ex, Name, "ShowInfo");
            }
            return @return;
        }
        /// <summary>
        /// Set the DiceFlat on the Desktop (with parTabEmpty set to true)
        /// </summary>
        /// <param name="parFlat"></param>
        /// <remarks> Added in v0.10.3</remarks>
        public bool SetFlat(DiceFlat parFlat) {
            bool @return = false;
            try {
                // Uses the empty-tab search.
                @return = SetFlat(parFlat, true);
            } catch (Exception ex) {
                ShowException(ex, Name, "SetFlat");
            }
            return @return;
        }
        /// <summary>
        /// Set the DiceFlat on the Desktop (if parFlat is null set the empty Info). 
        /// </summary>
        /// <param name="parFlat"></param>
        /// <param name="parTabEmpty"></param>
        public bool SetFlat(DiceFlat parFlat, bool parTabEmpty) {
            bool @return = false;
            RawElement element = null;
            try {
                // A null flat, or one without an element, is replaced by an empty info flat, and
                // that flat is forced into the selected tab.
                if (parFlat == null || parFlat.ndElement == null) {
                    // Clear Content with empty Info
                    parTabEmpty = false; 
                    parFlat = ndDesktopTab.FlatInfo(new string[] { "" });
                }
                // True reuses an empty tab or adds one; false puts the flat into the selected tab.
                // If the tab strip refuses, the call returns false and the current flat stays as
                // it was.
                if (parTabEmpty) { // search empty tab, set toolbar add or add tab (for Desktop use)
                    if (!ndDesktopTab.TabAddEmpty(parFlat, ndToolBarTop)) { return @return; }
                } else {
                    if (!ndDesktopTab.SetSelectedTab(parFlat, ndToolBarTop)) { return @return; }
                }

                // Set before the element swap, because AdjustDesktopViewer calls Resize, which
                // works on ndCurrent.
                SetCurrentFlat(parFlat);
                if (parFlat != null) {
                    element = parFlat.ndElement;
                } else { @return = true; }
                @return = SetElement(element);                
            } catch (Exception ex) {
                ShowException(ex, Name, "SetFlat");
            }
            return @return;
        }
        
        private bool SetElement(RawElement parElement) {
            bool @return = false;
            try {
                // The viewer grid is emptied so that it holds only the new element, which Zoom
                // then finds at index 0.
                ndDesktopViewerGrid.RemoveAll(false, true);
                ndDesktopViewerGrid.Add(parElement);
                @return = AdjustDesktopViewer();
            } catch (Exception ex) {
                ShowException(ex, Name, "SetElement");
            }
            return @return;
        }
        #region Commands
        /// <summary>
        /// Execute Desktop Command from MainToolBar (form KeyBoard for example).
        /// </summary>
        /// <param name="parMainToolBar"></param>
        /// <remarks>Added in v0.10.4</remarks>
        public bool ExecuteMainToolBar(hcMainToolBar parMainToolBar) {
            bool @return = false;
            try {
                // Wraps the toolbar code in a command so that keyboard input takes the same path
                // as button clicks.
                @return = DesktopCommand(new DiceCommand(parMainToolBar));
            } catch (Exception ex) {
                ShowException(ex, Name, "ExecuteMainToolBar");
            }
            return @return;
        }

        private bool DesktopBorder_MouseDown(DiceCommand parCommand) {
            // Mouse-down on the border switches the mouse into desktop drag mode and records the
            // border's current position; DesktopBorder_MouseUp ends the drag.
            ndMouse.atMouseAction = sollalix_MouseAction.DragDesktop;
            ndMouse.SetDesktopPosition(ndDesktopBorder);
            return true;
        }

        private bool DesktopBorder_MouseUp(DiceCommand parCommand) {
            ndMouse.LeftButtonUp();
            return true;
        }

        internal bool SelectTab(bool parShift) {
            return ndDesktopTab.SelectTab(parShift);
        }

        /// <summary>
        /// Resize Desktop.
        /// </summary>
        /// <param name="parCommand"></param>
        /// <returns></returns>
        public override bool Resize(ResizeCommand parCommand) {
            // Does nothing and succeeds, so resize commands sent from outside leave the desktop
            // alone; sizing goes through Resize() instead.
            return true;
        }
        /// <summary>
        /// Resize the Desktop.
        /// </summary>
        public bool Resize() {
            bool @return = false;
            try {
                // With no current flat there is nothing to size, so the call succeeds.
                if(ndCurrent == null) { @return = true; } else {
                    DiceFlat parent;
                    // Limits are the full desktop width, and the height less the top toolbar.
                    ResizeCommand cmd = new ResizeCommand() { atMaxWidth = MaxWidth(0), atMaxHeight = MaxHeight(0) };
                    parent = ndCurrent.ndParent;
                    // When the current flat sits inside another flat that is not the desktop, that
                    // parent is resized so it can lay out its children.
                    if(parent == null || parent is AxisDesktop) {
                        @return = ndCurrent.Resize(cmd);
                    } else { @return = parent.Resize(cmd); }
                }
            } catch (Exception ex) {
                ShowException(ex, Name, "Resize");
            }
            return @return;
        }
        /// <summary>
        /// Process DesktopTab and Command from MainToolBar (it's Buttons) form the Desktop.
        /// </summary>
        /// <param name="parCommand"></param>
        /// <remarks>Added in v0.1.0. Updated in v0.6.5 add default for changing to WorkScene</remarks>
        public bool DesktopCommand(DiceCommand parCommand) {
            bool @return = false;
            bool route = false;
            string source = "";
            try {
                if (ndToolBarTop != null) { source = ndToolBarTop.atName; }
                // A command whose action matches the top toolbar's name is handled as a mouse-down
                // on the border, which starts a drag.
                if (parCommand.atAction.Equals(source)) { return DesktopBorder_MouseDown(parCommand); }
                // Commands coming from the tab strip are handled only by the tab strip.
                if (parCommand.atSource == ndDesktopTab.atName) { @return = ndDesktopTab.SelectCommand(parCommand); return @return; }
                // hcMainToolBar
                hcMainToolBar barHC = ndMainToolBar.EvalCmd(parCommand, ref route, ref @return);
                // When EvalCmd has already handled the command, its result is returned and the
                // switch is skipped.
                if (route) { return @return; }
                switch (barHC) {
                    // Turns the browser off when it is the current flat and on otherwise.
                    case hcMainToolBar.tbarWebBr: SetWebBrowser(!atIsBrowser); break;
                    // Same 0.05 step as a key press in Zoom(sollalix_Key).
                    case hcMainToolBar.tbarZoomPlus:  @return = Zoom(0.05); break;
                    case hcMainToolBar.tbarZoomLess:  @return = Zoom(-0.05); break;
                    case hcMainToolBar.tbarShift1:  @return = axViewPort.ShiftFace(-1); break;
                    case hcMainToolBar.tbarShift2:  @return = axViewPort.ShiftFace(1); break;
                    // Face editing runs only when a geometry is selected; otherwise the result is
                    // the one EvalCmd set.
                    case hcMainToolBar.FaceEdit:  if (axViewPort.ndCurGeometry != null) { @return = ndInteract.FaceEdit(); } break;
                    case hcMainToolBar.tbarTravl: 
                        // Travel goes to the interaction object of ndSollaLixScene, not to this
                        // screen's scene.
                        @return = ndSollaLixScene.ndInteract.SceneCommand(parCommand); 
                        break;
                    case hcMainToolBar.tbarCopyFace:
                        // With no current face there is nothing to copy, and the command still
                        // succeeds.
                        @return = true;
                        if (axViewPort.ndCurrentFace != null) { @return = GearClipboard.SetImage(axViewPort.ndCurrentFace); }
                        break;
                    case hcMainToolBar.tbarMainBack:
                        // A non-blank name with no application makes WorkSceneTBar parse "tbar0"
                        // from the render.
                        @return = ChangeToolBarTop(null, "tbar0");
                        break;

                    // Any other code goes to this screen's scene interaction.
                    default: @return = ndInteract.DesktopCommand(parCommand);  break;
                }
            } catch (Exception ex) {
                ShowException(ex, Name, "DesktopCommand");
            }
            return @return;
        }
        #endregion
        #region WorkScene and EditorFlat Overide
        /// <summary>
        /// Process Input from keyboard.
        /// </summary>
        /// <param name="parCommand"></param>
        public override bool KeyDown(DiceCommand parCommand) {
            bool @return = false;
            try {
                // The key goes to the current flat first, and to the scene's interaction only if
                // the flat did not handle it.
                if (ndCurrent != null) { @return = ndCurrent.KeyDown(parCommand); }
                if (ndScene != null && !@return) { @return = ndScene.ndInteract.KeyDown(parCommand); }
            } catch (Exception ex) {
                ShowException(ex, Name, "KeyDown");
            }
            return @return;
        }
        /// <summary>
        /// Set Mouse Position in WorkScene.
        /// </summary>
        /// <param name="parMousePos"></param>
        public bool MouseMove(RawPoint parMousePos) {
            bool @return = false;
            
            // There is no try block here, so exceptions from MouseMove reach the caller.
            if (ndScene != null) {
                @return = ndInteract.MouseMove(parMousePos);
            }
            return @return;            
        }
        #endregion
        #region Init and Reset
        /// <summary>
        /// Init Node. Build GUI and Command links.
        /// Looking in the ndRender for DesktopBorder (see Design-time GUI with name <i>Name</i>).
        /// </summary>
        public bool Init() {
            bool @return = false;
            try {
                // Parses the design-time border and binds it as this flat's element. If that
                // fails, nothing else is built, and every later lookup searches inside this
                // border.
                if (!FlatElement(ndRender.ParseInterface<RawBorder>("DesktopBorder"), sollalix_Flat.DesktopFlat)) { return @return; }
                ndDesktopBorder.MouseClick(new ActionEvent(DesktopBorder_MouseDown));
                ndDesktopBorder.MouseUp(new ActionEvent(DesktopBorder_MouseUp));
                // Needed by ShowDesktop's slide-in animation.
                ndDesktopBorder.CreateAnimeTransform();
                /* Desktop tab element */
                ndDesktopTab = new FlatDesktopTab(ndRender);
                // The tab flat is built from "DesktopTab" together with the border's
                // "DesktopTabAdd" element, and then placed into the "RowMainMenu" grid.
                ndDesktopTab.FlatElement("DesktopTab", ndDesktopBorder.FindByName<RawElement>("DesktopTabAdd"));
                ndDesktopBorder.FindByName<RawGrid>("RowMainMenu").Add(ndDesktopTab.ndElement);
                /* Desktop grid */
                ndDesktopGrid = ndDesktopBorder.FindByName<RawGrid>("DesktopGrid");
                /* Desktop state */
                ndDesktopState = new DesktopState(ndRender, this);
                // Binds the state toggles found inside the border.
                ndDesktopState.FlatElement(ndDesktopBorder);
                /* Desktop viewer */
                ndDesktopViewer = ndDesktopBorder.FindByName<RawScrollArea>("DesktopViewer");
                ndDesktopViewer.AjustScrollBar();
                /* MainToolBar */
                ndMainToolBar = new NodeMainToolBar(ndScreen);

                @return = true;
            } catch (Exception ex) {
                ShowException(ex, Name, "Init");
            }            
            return @return;
        }

        /// <summary>
        /// -1 means that no row or column is set; HideDesktop and ShowInfo with an empty message
        /// put both back to -1.
        /// </summary>
        public int atCurrentRow = -1;
        public int atCurrentCol = -1;

        /// <summary>
        /// Takes its render from the screen's application but builds no GUI; Init must be called
        /// before use.
        /// </summary>
        internal AxisDesktop(LandScreen parScreen) : base(parScreen.ndSollaLixScene.ndHyperApp.ndRender) {
            ndScreen = parScreen;
        }
        /// <summary>
        /// Reset Flat to initial state.
        /// </summary>
        /// <remarks>Added in v0.9.3</remarks>
        internal bool Reset() {
            bool @return = false;
            try {
                // A desktop that was never shown is left alone.
                if (!atStarted) { return true; }
                // Order matters: drop the current flat, empty the tabs, hide the window and close
                // the parts, then forget the top toolbar so that ChangeToolBarTop adds it to the
                // grid again after Init rebuilds everything.
                SetCurrentFlat(null);
                ndDesktopTab.Reset();
                if (atIsOpen) { HideDesktop(); }
                if (ndDesktopBorder != null) { ndDesktopBorder.Close();}
                if (ndDesktopState != null) { ndDesktopState.Close(); }
                if (ndMainToolBar != null) { ndMainToolBar.Close(); }
                ndToolBarTop = null;

                atStarted = false;
                @return = Init();
            } catch (Exception ex) {
                ShowException(ex, Name, "Reset");
            }
            return @return;
        }
        /// <summary>
        /// Close Node.
        /// </summary>
        /// <remarks>Added in v0.10.0</remarks>
        public override void Close() {
            // Each part is closed and then set to null, and ndScreen goes last, so the
            // screen-based properties can no longer be used.
            if(ndDesktopGrid != null) { ndDesktopGrid.Close(); }
            ndDesktopGrid = null;
            if (ndToolBarTop != null) { ndToolBarTop.Close(); }
            ndToolBarTop = null;
            if (ndMainToolBar != null) { ndMainToolBar.Close(); }
            ndMainToolBar = null;
            if (ndDesktopTab != null) { ndDesktopTab.Close(); }
            ndDesktopTab = null;
            if (ndDesktopState != null) { ndDesktopState.Close(); }
            ndDesktopState = null;
            if (ndDesktopViewer != null) { ndDesktopViewer.Close(); }
            ndDesktopViewer = null;
            ndScreen = null;
            // The base class is closed after the parts it contains.
            base.Close();
        }
        #endregion        
    }
}
