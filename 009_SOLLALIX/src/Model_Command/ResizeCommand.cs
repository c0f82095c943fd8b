using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Platform;

using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Command
{
#region ResizeCommand Class

  /// <summary>
  /// Controls Panel Arrangement in Overflow inside Margin.
  /// </summary>
  public class ResizeCommand : DiceCommand
  {
    #region Object

    /// <summary>
    /// Class Name for Internal Use
    /// </summary>
    private const string Name = "ResizeCommand";

    /// <summary>
    /// Max Width Attribute
    /// </summary>
    private const string c_maxwidth = "MaxWidth";
    /// <summary>
    /// Max Height Attribute
    /// </summary>
    private const string c_maxheight = "MaxHeight";

    #endregion
    #region Internal

    /// <summary>
    /// Get and Set Value for Attribute MaxWidth.
    /// </summary>
    public double atMaxWidth
    {
      // Read through NeutralDbl, while AsyncCommand reads its values with ValueDbl.
      get { return this.NeutralDbl(c_maxwidth); }
      set { this.SetValue(c_maxwidth, value); }
    }

    /// <summary>
    /// Get and Set Value for Attribute MaxHeight.
    /// </summary>
    public double atMaxHeight
    {
      get { return this.NeutralDbl(c_maxheight); }
      set { this.SetValue(c_maxheight, value); }
    }

    /// <summary>
    /// Calculte the Max Height from atMaxHeight Attribute and element Height.
    /// </summary>
    /// <param name="parElement">
    /// Element to be Calculeted the difference from atMaxHeight.
    /// </param>
    /// <returns>
    /// The difference between atMaxHeight Attribute and element Height.
    /// </returns>
    public double MaxHeight(ModelControl parElement)
    {
      // Wraps the single element so both overloads subtract heights in the same way.
      return this.MaxHeight(new ModelControl[] {parElement});
    }

    /// <summary>
    /// Calculte the Max Height from atMaxHeight Attribute and element Height.
    /// </summary>
    /// <param name="parElement">
    /// Elements to be Calculeted the difference from atMaxHeight.
    /// </param>
    /// <returns>
    /// The difference between atMaxHeight Attribute and element Height.
    /// </returns>
    public double MaxHeight(params ModelControl[] parElement)
    {
      double d_offset;
      try
      {
        d_offset = atMaxHeight;

        // Null entries are skipped; each element is measured again before its height is taken.
        // Example: max 500 with heights 120 and 80 gives 300.
        foreach (ModelControl o_mc in parElement)
        {
          // The result can be negative when the elements are taller than the maximum.
          if (o_mc == null)
            continue;

          o_mc.RefreshMeasure();
          d_offset -= o_mc.atHeight;
        }
      }
      catch (Exception e_rr)
      {
        // On any failure the full maximum is returned, as if no element had been subtracted.
        d_offset = atMaxHeight;
        GearModelCore.ShowException(e_rr, Name, c_maxheight);
      }

      return d_offset;
    }

    /// <summary>
    /// Calculte the Max Height from atMaxHeight Attribute and element Height.
    /// </summary>
    /// <param name="parOffset">
    /// Element offset to be Calculeted the difference atMaxHeight.
    /// </param>
    /// <returns>
    /// The difference between atMaxHeight Attribute and element Height.
    /// </returns>
    public double MaxHeight(double parOffset)
    {
      return this.atMaxHeight - parOffset;
    }

    /// <summary>
    /// Calculte the Max Width from atMaxWidth Attribute and element Width.
    /// </summary>
    /// <param name="parOffset">
    /// Element offset to be Calculeted the difference atMaxWidth.
    /// </param>
    /// <returns>
    /// The difference between atMaxWidth Attribute and element Width.
    /// </returns>
    public double MaxWidth(double parOffset)
    {
      // For example, a max width of 800 and an offset of 250 gives 550.
      return this.atMaxWidth - parOffset;
    }
    #endregion
    #region Export

    /// <summary>
    /// Constructor
    /// </summary>
    public ResizeCommand() : base("FlatResize")
    {
    }
    #endregion
  }
#endregion
}
