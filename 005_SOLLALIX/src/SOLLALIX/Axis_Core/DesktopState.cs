/*
 * Drives the four toggle images inside the desktop border that show or hide the top toolbar, move
 * the window left or right, move it up or down, and switch between normal and maximized size.
 * AxisDesktop creates it and binds it with FlatElement, which routes clicks on these controls.
 * Each handler flips its image and text through HandleToggle, then applies the returned index to
 * the shared desktop border or top toolbar and asks AxisDesktop to refit. RestoreScreen lets
 * AxisDesktop return to normal size, and TogglePosition maps keys to the position toggles.
 */
namespace SOLLALIX.Axis_Core {
    using Axis_Flatland;
    using Model_Command;
    using Model_Const;
    using Model_Core;
    using Platform_2D;
    using View_Control;
    /// <summary>
    /// Node DesktopState - Node controlling the State of the Desktop.
    /// </summary>
    /// <remarks>Added in v0.1.0</remarks>
    public class DesktopState : DiceFlat {
        private const string Name = "DesktopState";
        /// <summary>
        /// Back reference to the owning desktop; Close clears it.
        /// </summary>
        private AxisDesktop axDesktop { get; set; }
        private LandScreen ndScreen { get { return axDesktop.ndScreen; } }
        private RawBorder ndDesktopBorder { get { return axDesktop.ndDesktopBorder; } }
        /// <summary>
        /// Design-time names of the toggle images, also used as labels in ShowException.
        /// </summary>
        private const string c_bartop = "DeskTogBarTop";
        private const string c_horizontal = "DeskTogHorizontal";
        private const string c_vertical = "DeskTogVertical";
        private const string c_window = "DeskTogScreen";

        /// <summary>
        /// Looked up by name under ndElement on every read, so FlatElement must have run first.
        /// </summary>
        private RawImage ndBarTop { get { return FindElement(c_bartop); } }
        private RawImage ndHorizontal { get { return FindElement(c_horizontal); } }
        private RawImage ndVertical { get { return FindElement(c_vertical); } }
        private RawImage ndDeskWindow { get { return FindElement(c_window); } }

        /// <summary>
        /// Toggle Image for Show/Hide Toolbar in Desktop.
        /// </summary>
        public bool DeskTogBarTop(DiceCommand parCommand) {
            bool @return = false;
            try {
                int i;
                string[] images = new string[] { "images/Common/Desktop/TogBarDown.png", "images/Common/Desktop/TogBarUp.png" };
                string[] texts = new string[] { "Show Toolbar", "Hide Toolbar" };
                i = ndBarTop.HandleToggle(images, texts);
                // The toggle index becomes the toolbar's visibility, and the viewer is then refit
                // because MaxHeight subtracts the toolbar height.
                axDesktop.ndToolBarTop.atVisible = GearBase.ParseBool(i);
                @return = axDesktop.AdjustDesktopViewer();
            } catch (System.Exception ex) {
                ShowException(ex, Name, c_bartop);
            }
            return @return;
        }

        /// <summary>
        /// Toggle Image for Left/Right Position Desktop.
        /// </summary>
        public bool DeskTogHorizontal(DiceCommand parCommand) {
            bool @return = false;
            // Margin of 5 from the left edge; a nonzero index moves the border to the right side
            // instead: canvas 1200 and border width 400 give 795.
            double pos = 5;
            try {
                string[] images = new string[] { "images/Common/Desktop/TogHorizontal1.png", "images/Common/Desktop/TogHorizontal0.png" };
                string[] texts = new string[] { "Right", "Left" };
                if (ndHorizontal.HandleToggle(images, texts) != 0) {
                    pos = ndScreen.CanvasWidth - ndDesktopBorder.atWidth - pos;
                }
                // Only the left margin changes; the top margin is kept.
                RawMargin margin = ndDesktopBorder.GetMargin();
                margin.atLeft = pos;
                @return = ndDesktopBorder.SetMargin(margin);
            } catch (System.Exception ex) {
                ShowException(ex, Name, c_horizontal);
            }
            return @return;
        }
        /// <summary>
        /// Toggle Image for Top/Boottom Position Desktop.
        /// </summary>
        public bool DeskTogVertical(DiceCommand parCommand) {
            bool @return = false;
            // Margin of 5 from the top; a nonzero index moves the border to the bottom: canvas 800
            // and border height 300 give 495.
            double pos = 5;
            try {
                string[] images = new string[] { "images/Common/Desktop/TogVertical1.png", "images/Common/Desktop/TogVertical0.png" };
                string[] texts = new string[] { "Bottom", "Top" };
                if (ndVertical.HandleToggle(images, texts) != 0) {
                    pos = ndScreen.CanvasHeight - ndDesktopBorder.atHeight - pos;
                }
                RawMargin margin = ndDesktopBorder.GetMargin();
                margin.atTop = pos;
                @return = ndDesktopBorder.SetMargin(margin);
            } catch (System.Exception ex) {
                ShowException(ex, Name, c_vertical);
            }
            return @return;
        }

        /// <summary>
        /// Toggle Image for Maximize/Restore Desktop.
        /// </summary>
        public bool DeskTogScreen(DiceCommand parCommand) {
            bool @return = false;
            try {
                string[] images = new string[] { "images/Desktop/maximize.png", "images/Desktop/restore.png" };
                string[] texts = new string[] { "Maximized", "Normal" };
                int i = ndDeskWindow.HandleToggle(images, texts);
                // reset margin
                ndDesktopBorder.SetMargin(0, 0, 0, 0);
                axDesktop.SetCanvasMax(0, 0);
                // Index 0 sets the sizes to NaN so the border sizes itself and shows a frame; any
                // other index fills the maximum height and the screen width with no frame.
                if(i == 0) {
                    ndDesktopBorder.atHeight = double.NaN;
                    ndDesktopBorder.atWidth = double.NaN;
                    ndDesktopBorder.SetBorderThickness(1, 1, 2, 2);
                } else {
                    ndDesktopBorder.atHeight = ndDesktopBorder.atMaxHeight;
                    ndDesktopBorder.atWidth  = ndScreen.atWidth;
                    ndDesktopBorder.SetBorderThickness(0, 0, 0, 0);
                }
                // The current flat is resized to fit the new window.
                @return = axDesktop.Resize();                
            } catch (System.Exception ex) {
                ShowException(ex, Name, c_window);
            }
            return @return;
        }
       /// <summary>
       /// Close Desktop
       /// </summary>
       /// <param name="parCommand"></param>
       /// <returns></returns>
        public bool DeskClose(DiceCommand parCommand) {
            // Only hides the window; its tabs and current flat remain.
            return axDesktop.HideDesktop();
        }

        bool DesktopAction(DiceCommand parCommand) { 
            // Default action registered in the constructor; it does nothing and always succeeds.
            return true;
        }

        /// <summary>
        /// True if Desktop is Maximized.
        /// </summary>
        public bool IsMaximized() {
            // A tag value of 1 on the maximize toggle means the window is maximized.
            return GearBase.ParseInt(FindElement(c_window).fwElement.Tag) == 1;
        }
        internal bool TogglePosition(sollalix_Key parKey) {
            try {
                switch (parKey) {
                    // Delete and End both flip the horizontal toggle, Insert and Home the vertical
                    // one, so either key of a pair moves the window to the other side. Other keys
                    // are ignored, and the call always returns true.
                    case sollalix_Key.Delete: DeskTogHorizontal(null); break;
                    case sollalix_Key.End: DeskTogHorizontal(null); break;
                    case sollalix_Key.Insert : DeskTogVertical(null); break;
                    case sollalix_Key.Home: DeskTogVertical(null); break;
                }
            } catch (System.Exception ex) {
                ShowException(ex, Name, "TogglePosition");
            }
            return true;
        }

        internal bool RestoreScreen() {
            return SetDesktopState(0);
        }
        private bool SetDesktopState(int parState) {
            bool @return = false;
            try {
                // With two states, a single toggle reaches the requested one when the value
                // differs; 0 is the normal size.
                if (ndDeskWindow.atValueInt != parState) { /* restore old size */
                    @return = DeskTogScreen(null);
                } else { @return = true; }
            } catch (System.Exception ex) {
                ShowException(ex, Name, "RestoreScreen");
            }
            return @return;
        }

        private RawImage FindElement(string parName) {
            return ndElement.FindByName<RawImage>(parName);
        }
        /// <summary>
        /// Flat the toggles elements.
        /// </summary>
        /// <param name="parElement"></param>
        /// <remarks>
        /// This method is called in Desktop to set FlatElement.
        /// </remarks>
        /// <returns></returns>
        internal bool FlatElement(RawElement parElement) {
            bool @return = false;
            try {
                // Binds the "DesktopToggle" element inside the border. The result is that of
                // RouteClick, and the toolbar, horizontal and vertical toggles start at value 1.
                if (FlatElement(parElement.FindByName<RawElement>("DesktopToggle"), sollalix_Flat.DeskTogState)) {
                    @return = RouteClick(true, true); //Route Click Command on currents Control                    
                    ndBarTop.atValueInt = 1;
                    ndHorizontal.atValueInt = 1;
                    ndVertical.atValueInt = 1;
                }
            } catch (System.Exception ex) {
                ShowException(ex, Name, "FlatElement");
            }
            return @return;
        }

        internal DesktopState(DiceRender parRender, AxisDesktop parDesktop) : base(parRender) {
            this.axDesktop = parDesktop;
            // Registers DesktopAction as this flat's action.
            InitAction(this, DesktopAction);
        }
       /// <summary>
       /// Close Node.
       /// </summary>
       /// <remarks>
       /// Added in v0.13.8
       /// </remarks>
        public override void Close() {
            // Breaks the link to the desktop before the base class closes.
            axDesktop = null;
            base.Close();
        }
    }
}
