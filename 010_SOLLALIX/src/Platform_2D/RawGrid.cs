/*
 * Wraps a WPF Grid and manages its row and column definitions and the placement of children in
 * cells. All Add overloads end in Add(FrameworkElement), which first detaches the element from any
 * current parent, because a WPF element can have only one parent. Cell placement goes through
 * GearWpfGrid.CellSet first, and only when it succeeds is the element added and the column
 * definitions adjusted. Other methods read rendered row and column sizes, set column widths, and
 * remove children, optionally renumbering their columns.
 */
using System;
using SWC = System.Windows.Controls;
using SWM = System.Windows.Media;
using SWE = System.Windows;
using SWI = System.Windows.Media.Imaging;

using SOLLALIX.Model_Collection;
using SOLLALIX.Platform_Core;

namespace SOLLALIX.Platform_2D {//Grid interface
  public class RawGrid : RawPanel {
    private const string Name = "RawGrid";

    public SWC.Grid fwGrid {get {return fwElement as SWC.Grid;}}

    public RawGrid(string parName) : base(new SWC.Grid(),parName) {
      // New grids start with a transparent solid background, so fwBackColor returns a brush rather
      // than null.
      fwBackColor = GearWpfBrush.SolidColor("Transparent", 1);
    }
    public RawGrid(RawElement parElement) : base(parElement) {}
    /// <summary>
    /// A non-Grid element becomes null here, which leaves fwGrid null.
    /// </summary>
    public RawGrid(SWE.FrameworkElement parElement) : base(parElement as SWC.Grid) {}
    public RawGrid(SWC.Grid parElement) : base(parElement) {}

    //Row column operation
    public bool RowColDef(int parRowCount, int parColCount) {
      bool tsRetVal = false;
      try {
        // Definitions are trimmed from the end so earlier ones keep their sizes, and new ones are
        // added as Auto. For example, a grid with 3 rows and 2 columns called with (1, 4) loses
        // two rows and gains two Auto columns.
        while (fwGrid.RowDefinitions.Count > parRowCount)
          fwGrid.RowDefinitions.RemoveAt((fwGrid.RowDefinitions.Count - 1));
        while (fwGrid.ColumnDefinitions.Count > parColCount)
          fwGrid.ColumnDefinitions.RemoveAt((fwGrid.ColumnDefinitions.Count - 1));
        int tsLocalRow = fwGrid.RowDefinitions.Count, tsLocalCol = fwGrid.ColumnDefinitions.Count;
        for (int i = tsLocalRow ; i < parRowCount ; i++) fwGrid.RowDefinitions.Add(new SWC.RowDefinition() {Height = SWE.GridLength.Auto});
        for (int i = tsLocalCol ; i < parColCount ; i++) fwGrid.ColumnDefinitions.Add(new SWC.ColumnDefinition() { Width = SWE.GridLength.Auto});
        tsRetVal = true;
      } catch (Exception ex) {GearPlatform.ShowException(ex,Name,"RowColDef");}
      return tsRetVal;
    }
    public SWC.RowDefinition RowDef(int parIndex) {
      // Throws for an index outside the defined rows, and nothing is caught here.
      return fwGrid.RowDefinitions[parIndex];
    }

    //from Child
    public bool Add(RawElement parElement, bool parClear) {
      // With parClear the element becomes the only child, placed at row 0, column 0.
      if (parClear) fwGrid.Children.Clear();
      return Add(parElement,0,0);
    }
    public bool Add(RawElement parElement, int parRow, int parColumn) {
      return Add(parElement.fwElement,parRow,parColumn);
    }
    public bool Add(RawElement parElement) {
      return Add(parElement.fwElement);
    }
    internal bool Add(SWE.FrameworkElement parElement, int parRow, int parColumn) {
      bool tsRetVal = false;
      // Short-circuit order: if CellSet fails the element is not added, and AdjustColumnDef runs
      // only after a successful add, its result becoming the return value.
      if (GearWpfGrid.CellSet(parElement,parRow,parColumn) && Add(parElement)) tsRetVal = GearWpfGrid.AdjustColumnDef(fwGrid,parColumn);
      return tsRetVal;
    }
    internal bool Add(SWE.FrameworkElement parElement) {
      bool tsRetVal = false;
      try {
        // Detaching first avoids the exception WPF raises when an element that already has a
        // parent is added.
        GearWpfElement.Disconnect(parElement);
        fwGrid.Children.Add(parElement);
        tsRetVal = true;
      } catch (Exception ex) { GearPlatform.ShowException(ex, Name, "Add"); }
      return tsRetVal;
    }
    public int ElementIndex(RawElement parElement) {
      return ElementIndex(parElement.fwElement);
    }
    internal int ElementIndex(SWE.FrameworkElement parElement) {
      return GearWpfGrid.ElementIndex(fwGrid,parElement);
    }
    public bool Insert(int parIndex, RawElement parElement) {
      return GearWpfGrid.Insert(fwGrid,parIndex,parElement.fwElement);
    }
    public bool Replace(int parIndex, RawElement parElement) {
      bool tsRetVal = false;
      // Indices below the child count replace that child. Otherwise the element is inserted, which
      // works only when parIndex equals ndCount, because Children.Insert throws for larger
      // indices.
      if (parIndex < ndCount) tsRetVal = Replace(this[parIndex],parElement);
      else {
        fwGrid.Children.Insert(parIndex,parElement.fwElement);
        tsRetVal = true;
      }
      return tsRetVal;
    }
    public bool Replace(RawElement parOld, RawElement parNew) {
      return GearWpfGrid.Replace(parOld.fwElement,parNew.fwElement,fwGrid);
    }
    internal bool Replace(string parName, SWE.FrameworkElement parElement) {
      return GearWpfGrid.Replace(this[parName].fwElement,parElement,fwGrid);
    }
    //Sort
    public bool Transpose() {
      return GearWpfGrid.Transpose(fwGrid);
    }

    public bool AlterRowColumn(string[] parRow, string[] parColumn) {
      bool tsRetVal = false;
      try {
        // y holds the row lengths and x the column lengths, each parsed from its string form
        // before both are applied together.
        SWE.GridLength[] y = GearWpfGrid.ParseLength(parRow);
        SWE.GridLength[] x = GearWpfGrid.ParseLength(parColumn);
        tsRetVal = GearWpfGrid.SetRowColumnDef(fwGrid, y, x);
      }catch (Exception ex) {GearPlatform.ShowException(ex,Name,"AlterRowColumn");}
      return tsRetVal;
    }
    //to Parent
    public bool SetGrid(RawElement parElement, int parRow, int parCol) {
      return SetGrid(parElement.fwElement,parRow,parCol);
    }
    public bool SetGrid(SWE.FrameworkElement parElement, int parRow, int parCol) {
      bool tsRetVal = false;
      try {
        // A null element counts as success with nothing done.
        if (parElement == null) return true;
        if (!GearWpfElement.Disconnect(parElement)) return tsRetVal;
        // Unlike Add, this does not adjust column definitions. When CellSet returns false the
        // method still returns true, and the element is left detached.
        if (GearWpfGrid.CellSet(parElement,parRow,parCol)) fwGrid.Children.Add(parElement);
        tsRetVal = true;
      } catch (Exception ex) {GearPlatform.ShowException(ex,Name,"SetGrid");}
      return tsRetVal;
    }

    //Proper Element
    //Col
    public int atColCount {get {return fwGrid.ColumnDefinitions.Count;}}
    public double ColumnWidth(int parCol) {
      // ActualWidth is the rendered width, 0 until the grid has been laid out, and an index out of
      // range throws.
      return fwGrid.ColumnDefinitions[parCol].ActualWidth;
    }
    public double[] ArrayColumnWidth() {
      double[] tsRetVal;
      try {
        RawIndex tsIndex = new RawIndex();
        foreach (SWC.ColumnDefinition tsMbr in fwGrid.ColumnDefinitions) {
          // Values are collected in column order, so index i of the array matches column i.
          tsIndex.Add(tsMbr.ActualWidth);
        }
        tsRetVal = tsIndex.ArrayOf<double>();
      
      } catch (Exception ex) {
        tsRetVal = null;
        GearPlatform.ShowException(ex,Name,"ArrayColumnWidth");}
      return tsRetVal;
    }
    /// <summary>
    /// Set Panel Column Width to a maximum width for all columns
    /// </summary>
    /// <param name="parMaxWidth">Maximum width to set </param>
    /// <returns>Success of set</returns>
    public bool SetColWidth(double parMaxWidth) {
      foreach (SWC.ColumnDefinition tsItem in fwGrid.ColumnDefinitions)
        tsItem.Width = new SWE.GridLength(parMaxWidth);
      return Refresh();
    }
    /// <summary>
    /// Set Panel Column Width to a specific width for a specific column
    /// </summary>
    /// <param name="parMaxWidth">Width to set </param>
    /// <param name="parCol">Column Index 0 based</param>
    /// <returns>Success of set</returns>
    public bool SetColWidth(int parCol, double parMaxWidth) {
      // Unlike the overload that sets all columns, no Refresh follows.
      fwGrid.ColumnDefinitions[parCol].Width = new SWE.GridLength(parMaxWidth);
      return true;
    }
    //Row
    public int atRowCount {get {return fwGrid.RowDefinitions.Count;}}
    public double RowHeight(int parRow) {
      return fwGrid.RowDefinitions[parRow].ActualHeight;
    }
    public double[] ArrayRowHeight() {
      double[] tsRetVal;
      try {
        RawIndex tsIndex = new RawIndex();
        foreach (SWC.RowDefinition tsMbr in fwGrid.RowDefinitions) {
          // Rows follow the same order rule as columns: index i is row i, and values are 0 before
          // layout.
          tsIndex.Add(tsMbr.ActualHeight);
        }
        tsRetVal = tsIndex.ArrayOf<double>();
      
      } catch (Exception ex) {
        tsRetVal = null;
        GearPlatform.ShowException(ex,Name,"ArrayRowHeight");}
      return tsRetVal;
    }
    public bool Remove(RawElement parElement) {
      return Remove(parElement.fwElement);
    }
    public bool Remove(SWE.FrameworkElement parElement) {
      fwGrid.Children.Remove(parElement);
      return true;
    }
    public bool RemoveByCol(RawElement parElement, bool parColumnDef) {
      bool tsRetVal = false;
      int tsIdx = -1;
      try {
        fwGrid.Children.Remove(parElement.fwElement);
        if (parColumnDef) {
          // Drops the last column definition, then numbers the remaining children 0, 1, 2 in child
          // order. For example, with A, B, C in columns 0, 1, 2, removing B leaves A in column 0
          // and C in column 1, with two columns defined. With no column definitions RemoveAt
          // throws and false is returned, but the child has already been removed.
          fwGrid.ColumnDefinitions.RemoveAt((fwGrid.ColumnDefinitions.Count - 1));
          foreach (var tsMbr in fwGrid.Children) {
            GearWpfGrid.ColumnSet(tsMbr as SWE.FrameworkElement, ++tsIdx);
          }
        }
        tsRetVal = true;
      } catch (Exception ex) { GearPlatform.ShowException(ex, Name, "RemoveByCol"); }
      return tsRetVal;
    }
    public bool RemoveAll(bool parColumnDef, bool parRowDef) {
      bool tsRetVal = false;
      try {
        fwGrid.Children.Clear();
        // Definitions are kept unless their flag is set, so a cleared grid can keep its layout.
        if (parColumnDef) fwGrid.ColumnDefinitions.Clear();
        if (parRowDef) fwGrid.RowDefinitions.Clear();
        tsRetVal = true;
      } catch (Exception ex) {GearPlatform.ShowException(ex,Name,"RemoveAll");}
      return tsRetVal;
    }
  }
}
