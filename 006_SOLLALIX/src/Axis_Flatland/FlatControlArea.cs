/*
 * Splits a grid into a control track and a content track, places a control element and a scroll
 * area in the two cells, and can move the control to the top, left, right or bottom. FlatElement
 * builds the grid in a fixed order: it parses the grid, places the control, creates the animation
 * transform and then places the area. AlterLayout rebuilds the row and column tracks and moves
 * both elements; ControlCell and AreaCell give matching {row, column} cells for each layout.
 * SwitchLayout steps to the next layout, asks the window to resize and then animates. Resize
 * removes the control's measured size from the available space before sizing the area.
 */
using System;

using SOLLALIX.Model_Const;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_2D;
using SOLLALIX.Model_Platform;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;
using SOLLALIX.View_Control;
using SOLLALIX.View_Core;

namespace SOLLALIX.Axis_Flatland
{
    public class FlatControlArea : DiceFlat
    {
        private const string Name = "FlatControlArea";
        public string atControl
        {
            // Reads the name straight from the control, so it throws if no control has been set
            // yet.
            get { return ndControl.atName; }
        }
        public string atViewer
        {
            get { return ndScrollArea.atName; }
        }
        public RawElement ndControl { get; protected set; }
        public RawScrollArea ndScrollArea { get; private set; }

        protected bool SetScrollElement(RawScrollArea parScrollArea)
        {
            ndScrollArea = parScrollArea;
            // The area is stored first so that the scroll-bar adjustment acts on the new area.
            return ndScrollArea.AjustScrollBar();
        }
        protected bool SwitchLayout(sollalix_AnimeElement parAnime)
        {
            // Uses the medium animation time as the default.
            return SwitchLayout(parAnime, sollalix_AnimeTime.Medium);
        }
        protected bool SwitchLayout(sollalix_AnimeElement parAnime, sollalix_AnimeTime parAnimeTime)
        {
            bool retValue = false;
            try
            {
                // Steps to the next layout in enum order, wrapping after 4 back to 1; this relies
                // on the sollalix_Flat values being numbered 1 to 4.
                int intFlat = (int)atFlat + 1;
                if (intFlat > 4) { intFlat = 1; }

                sollalix_Flat first_flat = GearBase.ParseEnum<sollalix_Flat>(intFlat);
                // The control grid is transposed as part of the change, so a control laid out in a
                // row becomes a column when moving between a side and the top or bottom.
                if (AlterLayout(first_flat, true))
                {
                    // The window resize runs after the new tracks are in place, so the area is
                    // measured against the new layout before the animation starts.
                    if (GearViewCore.ndWindow.ScreenResize())
                    {
                        retValue = AnimeFlat(parAnime, parAnimeTime);
                    }
                }
            }
            catch (Exception err) { ShowException(err, Name, "SwitchLayout"); }
            return retValue;
        }
        public bool AnimeFlat(sollalix_AnimeElement parAnime, sollalix_AnimeTime parAnimeTime)
        {
            bool retValue = false;
            try
            {
                switch (atFlat)
                {
                    case sollalix_Flat.Top:
                        retValue = ndElement.AnimeTransform(parAnime, sollalix_AnimeX.Right, sollalix_AnimeY.Bottom, parAnimeTime);
                        break;
                    case sollalix_Flat.Right:
                        retValue = ndElement.AnimeTransform(parAnime, sollalix_AnimeX.Right, sollalix_AnimeY.Bottom, parAnimeTime);
                        break;
                    case sollalix_Flat.Bottom:
                        retValue = ndElement.AnimeTransform(parAnime, sollalix_AnimeX.Right, sollalix_AnimeY.Bottom, parAnimeTime);
                        break;
                    default:
                        retValue = ndElement.AnimeTransform(parAnime, sollalix_AnimeX.Right, sollalix_AnimeY.Bottom, parAnimeTime);
                        break;
                }
            }
            catch (Exception err) { ShowException(err, Name, "AnimeFlat"); }
            return retValue;
        }
        public bool AlterLayout(sollalix_Flat parFlat, bool parTranspose)
        {
            bool retValue = false;
            try
            {
                // If the control grid cannot be transposed, the method returns before atFlat or
                // the grid tracks change, so the old layout stays in place.
                if (parTranspose) { if (!ControlTranspose()) { return retValue; } }

                atFlat = parFlat;
                string[] cols;
                string[] rows;
                // Gives the control an "Auto" track sized to its content and the area a "*" track
                // taking the rest; for example, Left gives the columns Auto then *, with
                // the control in column 0 and the area in column 1.
                switch (parFlat)
                {
                    case sollalix_Flat.Top:
                        cols = new string[1] { "*" };
                        rows = new string[2] { "Auto", "*" };
                        break;
                    case sollalix_Flat.Left:
                        cols = new string[2] { "Auto", "*" };
                        rows = new string[1] { "*" };
                        break;
                    case sollalix_Flat.Right:
                        cols = new string[2] { "*", "Auto" };
                        rows = new string[1] { "*" };
                        break;
                    default:
                        cols = new string[1] { "*" };
                        rows = new string[2] { "*", "Auto" };
                        break;
                }

                // The tracks must be rebuilt before the cells are set, or CellSet would point at
                // rows or columns that do not exist yet.
                ndGrid.AlterRowColumn(rows, cols);
                retValue = ndControl.CellSet(ControlCell(parFlat));
                // This overwrites the control's result, so the value returned shows only whether
                // the area was placed.
                retValue = ndScrollArea.CellSet(AreaCell(parFlat));
            }
            catch (Exception err) { ShowException(err, Name, "AlterLayout"); }
            return retValue;
        }
        public override bool Resize(ResizeCommand parCommand)
        {
            bool retValue = false;
            try
            {
                // The control is measured again first, because its width or height may have
                // changed after a transpose or a content change.
                ndControl.RefreshMeasure();
                switch (atFlat)
                {
                    case sollalix_Flat.Right:
                    case sollalix_Flat.Left:
                        // Only the dimension across the control is reduced. For example, with a
                        // maximum width of 1000 and a left control 200 wide, the area gets 800
                        // while its height stays the same. The command passed in is changed in
                        // place, so a caller that reuses it sees the reduced size.
                        parCommand.atMaxWidth -= ndControl.atWidth;
                        break;
                    case sollalix_Flat.Top:
                    case sollalix_Flat.Bottom:
                        parCommand.atMaxHeight -= ndControl.atHeight;
                        break;
                }
                // With no area, nothing is sized and false is returned even though the subtraction
                // has already run.
                if (ndScrollArea != null) { retValue = ndScrollArea.SizeMax(parCommand.atMaxWidth, parCommand.atMaxHeight); }
            }
            catch (Exception err) { ShowException(err, Name, "Resize"); }
            return retValue;
        }
        #region FlatElement
        public bool FlatElement(string parName, sollalix_Flat parFlat, RawMarkup parControl, XamlScroll parScrollArea)
        {
            // Both markups are rendered first, and the scroll markup is parsed straight to a
            // scroll area.
            return FlatElement(parName, parFlat, ndRender.Parse(parControl), 
                ndRender.Parse<RawScrollArea>(parScrollArea));
        }
        public bool FlatElement(string parName, sollalix_Flat parFlat, RawElement parControl, RawScrollArea parScrollArea)
        {
            bool retValue = false;
            try
            {
                // Creates the raw flat for the chosen layout and installs it through the base
                // overload; any failure stops the build before the grid is read.
                if(!FlatElement(GearLayout.CreateRawFlat(parName, parFlat), parFlat)){ return retValue; }
                // The grid must be read before SetControl, because SetGrid places elements into
                // ndGrid.
                ndGrid = ndElement.Parse<RawGrid>();
                ndControl = parControl;
                // The control is placed in the cell given by the current atFlat, which the base
                // FlatElement call has just set.
                if (SetControl(ndControl))
                {
                    ndScrollArea = parScrollArea;
                    // The animation transform is created before the area is placed, and the area
                    // is placed only if this step succeeds.
                    if (ndElement.CreateAnimeTransform())
                    {
                        retValue = SetArea(ndScrollArea);
                    }
                }
            }
            catch (Exception err) { ShowException(err, Name, "FlatElement"); }
            return retValue;
        }
        #endregion
        #region Controls
        private bool ControlTranspose()
        {
            // The control must itself be a grid; Transpose swaps its own rows and columns.
            return ndControl.Parse<RawGrid>().Transpose();
        }
        public bool SetControl(RawElement parElement)
        {
            return SetGrid(parElement, ControlCell(atFlat));
        }
        #endregion Controls
        #region Area
        public bool SetArea(DiceFlat parFlat)
        {
            return SetArea(parFlat.ndElement.Parse<RawScrollArea>());
        }
        public bool SetArea(RawScrollArea parElement)
        {
            bool retValue = false;
            // A null area clears the area cell of the grid.
            if (parElement == null){ retValue = SetGrid(null, AreaCell(atFlat)); }
            else if (ndGrid == null) { ndScrollArea = parElement; }
            else { retValue = SetGrid(parElement, AreaCell(atFlat)); }

            return retValue;
        }
        public RawElement GetContent()
        {
            return ndScrollArea.GetContent();
        }
        public bool SetContent(RawMarkup parMarkup)
        {
            return SetContent(ndRender.Parse(parMarkup));
        }
        public bool SetContent(Model_AppXml.NodeInterface parInterface)
        {
            return SetContent(ndRender.ParseInterface(parInterface));
        }
        public bool SetContent(DiceFlat parFlat)
        {
            RawElement content = null;
            if (parFlat != null) { content = parFlat.ndElement; }

            return SetContent(content);
        }
        public bool SetContent(RawElement parElement)
        {
            bool retValue = false;
            try
            {
                if (ndScrollArea == null)
                {
                    // If no area was set up, one is created and placed in the area cell so that
                    // the content still has somewhere to go.
                    ndScrollArea = new RawScrollArea("area_auto_created");
                    SetArea(ndScrollArea);
                }

                retValue = ndScrollArea.SetContent(parElement);
            }
            catch (Exception err) { ShowException(err, Name, "SetContent"); }
            return retValue;
        }
        #endregion Area
        private bool SetGrid(RawElement parElement, int[] parCell)
        {
            // The cell array is read as row first and column second.
            return ndGrid.SetGrid(parElement, parCell[0], parCell[1]);
        }
        /// <summary>
        /// Each cell is a {row, column} pair and matches the "Auto" track set in AlterLayout;
        /// the default, Bottom, puts the control in row 1.
        /// </summary>
        private int[] ControlCell(sollalix_Flat parFlat)
        {
            int[] retValue;
            switch (parFlat)
            {
                case sollalix_Flat.Top:
                    retValue = new int[2];
                    break;
                case sollalix_Flat.Left:
                    retValue = new int[2];
                    break;
                case sollalix_Flat.Right:
                    retValue = new int[2] { 0 , 1 };
                    break;
                default:
                    // Bottom is the only layout that puts the control in row 1; Top and Left give
                    // {0, 0}, and Right gives column 1.
                    retValue = new int[2] { 1 , 0};
                    break;
            }

            return retValue;
        }
        /// <summary>
        /// Always returns the cell that ControlCell leaves free: Top {1, 0}, Left {0, 1}, and {0,
        /// 0} for Right and Bottom.
        /// </summary>
        private int[] AreaCell(sollalix_Flat parFlat)
        {
            int[] retValue;
            switch (parFlat)
            {
                case sollalix_Flat.Top:
                    retValue = new int[2] { 1, 0 };
                    break;
                case sollalix_Flat.Left:
                    retValue = new int[2] { 0, 1 };
                    break;
                case sollalix_Flat.Right:
                    retValue = new int[2]; 
                    break;
                default:
                    retValue = new int[2];
                    break;
            }

            return retValue;
        }
        /// <summary>
        /// Three constructors let the flat be built from a render, from another flat or from a
        /// screen.
        /// </summary>
        protected FlatControlArea(DiceRender parRender) : base(parRender) { }
        public FlatControlArea(DiceFlat parFlat) : base(parFlat) { }
        internal FlatControlArea(DiceScreen parScreen) : base(parScreen) { }
    }
}
