using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SOLLALIX.Platform_Core
{
    /// <summary>
    /// Grid helpers: cells, row and column definitions, children.
    /// </summary>
    public static class GearWpfGrid
    {
        private const string Name = "GearWpfGrid";

        /// <summary>
        /// Two items: row at index 0, column at index 1.
        /// </summary>
        public static int[] CellGet(FrameworkElement parElement) { return new[] { Grid.GetRow(parElement), Grid.GetColumn(parElement) }; }

        public static bool CellSet(FrameworkElement parElement, int parRow, int parColumn)
        {
            Grid.SetRow(parElement, parRow);
            Grid.SetColumn(parElement, parColumn);
            return true;
        }

        public static void ColumnSet(FrameworkElement parElement, int parColumn) { Grid.SetColumn(parElement, parColumn); }

        /// <summary>
        /// Adds column definitions until the column exists.
        /// </summary>
        public static bool AdjustColumnDef(Grid parGrid, int parColumn)
        {
            // Column 3 on a grid with one definition adds three Auto columns, making indexes 0 to
            // 3 valid.
            while (parGrid.ColumnDefinitions.Count <= parColumn) { parGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto }); }
            return true;
        }

        public static int ElementIndex(Grid parGrid, FrameworkElement parElement) { return parGrid.Children.IndexOf(parElement); }

        public static FrameworkElement[] GetChildren(Panel parPanel) { return parPanel.Children.OfType<FrameworkElement>().ToArray(); }

        public static bool Insert(Grid parGrid, int parIndex, FrameworkElement parElement)
        {
            // Disconnect first, since an element with a parent cannot be inserted.
            GearWpfElement.Disconnect(parElement);
            // An index past the end appends, so 10 on a grid with 4 children inserts at 4.
            parGrid.Children.Insert(Math.Min(parIndex, parGrid.Children.Count), parElement);
            return true;
        }

        /// <summary>
        /// parNew takes the cell and the place of parOld in the grid.
        /// </summary>
        public static bool Replace(FrameworkElement parOld, FrameworkElement parNew, Grid parGrid)
        {
            // False without touching either element when parOld is not a direct child of parGrid.
            return parOld.Parent == parGrid && GearWpfElement.ReplaceElement(parOld, parNew);
        }

        /// <summary>
        /// Lengths written as in XAML: "Auto", "*", "2*" or pixels.
        /// </summary>
        public static GridLength[] ParseLength(string[] parLength)
        {
            GridLengthConverter glConverter = new GridLengthConverter();
            // Invariant culture, so "1.5*" parses the same everywhere. Surrounding blanks are
            // trimmed, and a malformed length throws.
            return parLength.Select(s => (GridLength)glConverter.ConvertFromInvariantString(s.Trim())).ToArray();
        }

        public static bool SetRowColumnDef(Grid parGrid, GridLength[] parRow, GridLength[] parColumn)
        {
            // Existing definitions are dropped, so the arrays become the whole layout.
            parGrid.RowDefinitions.Clear();
            parGrid.ColumnDefinitions.Clear();
            foreach (GridLength glRow in parRow) { parGrid.RowDefinitions.Add(new RowDefinition { Height = glRow }); }
            foreach (GridLength glColumn in parColumn) { parGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = glColumn }); }
            return true;
        }

        /// <summary>
        /// Rows become columns: definitions and cells are swapped.
        /// </summary>
        public static bool Transpose(Grid parGrid)
        {
            // The lengths are copied before SetRowColumnDef clears the definitions they come from.
            GridLength[] glRow = parGrid.RowDefinitions.Select(r => r.Height).ToArray();
            GridLength[] glColumn = parGrid.ColumnDefinitions.Select(c => c.Width).ToArray();
            SetRowColumnDef(parGrid, glColumn, glRow);
            foreach (FrameworkElement feChild in GetChildren(parGrid))
            {
                int[] iCell = CellGet(feChild);
                // A child at row 1, column 2 moves to row 2, column 1.
                CellSet(feChild, iCell[1], iCell[0]);
            }
            return true;
        }
    }
}
