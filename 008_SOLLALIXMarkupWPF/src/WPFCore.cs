/*
 * Builds WPF XAML controls for form fields. Each builder reads a NodeField description and, where
 * one is given, a NodeStyle, and returns a new element with a shared margin. Every builder except
 * CreatePassWordBox catches its exceptions, reports them and returns null. Styling goes through
 * SetStyle, which copies background, font and max width from the style; for that reason the text
 * box and combo box builders first write the field's MaxWidth into the style object.
 */
using SOLLALIX.Markup_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using System;

namespace SOLLALIX.Markup_WPF
{
  internal class WPFCore : MarkupCore
  {
    private const string Name = "WPFCore";
    /// <summary>
    /// The palette comes from the field's fixed combo list when it has one, otherwise from the
    /// model's system colors. parMinHeight is applied as MaxHeight here, not as MinHeight.
    /// </summary>
    public override XamlComboColor CreateComboColor(NodeField parField, string parMinHeight)
    {
      XamlComboColor nd;
      try
      {
        NodeColor[] arrColor;
        if(parField.atComboList.Length > 0)
        {
          var arrColors = new SectorColor();
          arrColors.LoadCustomColor(parField.ParseFixedCombo());
          arrColor = arrColors.ArrayNode();
        }
        else
          arrColor = GearModelCore.axModel.scSystemColor.ArrayNode();

        nd = new XamlComboColor(parField.atName)
        {
          atMargin = "1, 2, 1, 0",
          atMinWidth = parField.atMinWidth,
          atMaxHeight = parMinHeight
        };
        // MaxWidth is set only when the field reports one.
        if (parField.IsMaxWidth())
          nd.atMaxWidth = parField.ValueStr("MaxWidth");

        nd.ComboList(arrColor, "");

      }
      catch (Exception err)
      {
        nd = null;
        GearModelCore.ShowException(err, Name, "CreateComboColor");
      }

      return nd;
    }

    /// <summary>
    /// Makes an editable combo box. The field's key/value list is filled on first use, and later
    /// calls reuse it.
    /// </summary>
    public override XamlComboBox CreateComboBox(NodeField parField, NodeStyle parStyle, string parMinHeight)
    {
      XamlComboBox nd;
      try
      {
        nd = new XamlComboBox(parField.atName)
        {
          atMargin = "1, 2, 1, 0",
          atHeight = parMinHeight,
          atMinWidth = parField.atMinWidth
        };

        nd.SetValue("IsEditable", true);
        if (parField.scSelectItem == null)
          parField.FillComboKeyValue();

        nd.ComboList(parField.scSelectItem, "");

        // Writes the field's MaxWidth into the caller's style object, which stays changed for any
        // later control that shares it; SetStyle then applies the value.
        if (parField.IsMaxWidth() && parStyle != null)
          parStyle.atMaxWidth = parField.atMaxWidth;

        if (parStyle != null)
          SetStyle(nd, parStyle);

      }
      catch (Exception err)
      {
        nd = null;
        GearModelCore.ShowException(err, Name, "CreateComboBox");
      }

      return nd;
    }

    /// <summary>
    /// Lays out parRange text boxes side by side in one row. For a field named Price and a range of
    /// 2, their ids are Price_0 and Price_1, each at least 150 wide. A null text box, or any other
    /// failure, makes the whole result null.
    /// </summary>
    public override XamlGrid CreateTextRange(NodeField parField, NodeStyle parStyle, string parMinHeight, int parRange)
    {
      XamlTextBox nd;
      XamlGrid ndGrdRet;

      try
      {
        ndGrdRet = new XamlGrid(parField.atName);
        ndGrdRet.Init(1, parRange);

        for(int i = 0; i < parRange; i++)
        {
          nd = CreateTextBox(parField, parStyle, parMinHeight, false);
          nd.atId = nd.atId + "_"+i.ToString();
          nd.atMinWidth = "150";
          ndGrdRet.Add(0, i, nd);
        }

      }
      catch (Exception err)
      {
        ndGrdRet = null;
        GearModelCore.ShowException(err, Name, "CreateTextRange");
      }

      return ndGrdRet;
    }

    /// <summary>
    /// Has no try/catch, so exceptions reach the caller instead of being reported. PasswordChar is
    /// given an asterisk through SetDefault.
    /// </summary>
    public override XamlSpan CreatePassWordBox(NodeField parField, NodeStyle parStyle, string parMinHeight)
    {
      var nd = new XamlSpan("PasswordBox", parField.atName)
      {
        atMargin = "1, 2, 1, 0",
        atMinWidth = parField.atMinWidth,
        atMinHeight = parMinHeight
      };

      nd.SetDefault("PasswordChar", "*");
      if (parStyle != null)
        SetStyle(nd, parStyle);

      return nd;
    }

    /// <summary>
    /// Text alignment follows the field's data type, and read-only is set from the argument.
    /// </summary>
    public override XamlTextBox CreateTextBox(NodeField parField, NodeStyle parStyle, string parMinHeight, bool parIsReadOnly)
    {
      XamlTextBox nd;
      try
      {
        nd = new XamlTextBox(parField.atName)
        {
          atMargin = "1, 2, 1, 0",
          atIsReadOnly = parIsReadOnly,
          atMinWidth = parField.atMinWidth,
          atMinHeight = parMinHeight,
          atTextAlignment = parField.TypeAlignment(parField.atDataType)
        };

        if (parField.IsMaxWidth() && parStyle != null)
          parStyle.atMaxWidth = parField.atMaxWidth;

        if (parStyle != null)
          SetStyle(nd, parStyle);

      }
      catch (Exception err)
      {
        nd = null;
        GearModelCore.ShowException(err, Name, "CreateTextBox");
      }

      return nd;
    }

    /// <summary>
    /// The label shows the field label followed by a colon, so Amount becomes "Amount: ". The full
    /// label is the tooltip and the field name goes into Tag.
    /// </summary>
    public override XamlLabel GetLabel(NodeField parField, string parName, NodeStyle parStyle, sollalix_Alignment parHorizontalAlign)
    {
      XamlLabel nd;
      try
      {
        nd = new XamlLabel(parName)
        {
          atMargin = "1, 2, 1, 0",
          atContent = parField.atLabel + ": ",
          atToolTip = parField.atLabel,
          atTag = parField.atName,
          atHorizontalAlignment = parHorizontalAlign
        };

        if (parStyle != null)
          SetStyle(nd, parStyle);

      }
      catch (Exception err)
      {
        nd = null;
        GearModelCore.ShowException(err, Name, "GetLabel");
      }

      return nd;
    }

    public override RawMarkup CreateImage(NodeField parField)
    {
      XamlImage nd;
      try
      {
        nd = new XamlImage(parField.atName)
        {
          atMargin = "1, 2, 1, 0"
      };
      }
      catch (Exception err)
      {
        nd = null;
        GearModelCore.ShowException(err, Name, "CreateImage");
      }

      return nd;
    }

    /// <summary>
    /// Background takes the first back color with its opacity. MaxWidth is always copied from the
    /// style, which is why callers put the field's value into the style beforehand.
    /// </summary>
    private bool SetStyle(XamlSpan parXaml, NodeStyle parStyle)
    {

      parXaml.Background(parStyle.atBackColor1, parStyle.atOpacityUS1);
      parXaml.atFontFamily = parStyle.atFontFamily;
      parXaml.atColor = parStyle.atFontColor;
      parXaml.atFontSize = parStyle.ValueStr("FontSize");
      parXaml.atMaxWidth = parStyle.ValueStr("MaxWidth");

      return true;
    }

    /// <summary>
    /// Builds a launcher tile: a Border named after the link id, with the description as tooltip,
    /// holding a two-row grid. The first row shows the image and the Auto-height second row shows
    /// the title. All style names are passed in except the label's fixed font style.
    /// </summary>
    public override RawMarkup Tile(NodeLauncherLink parLink, string parBorderStyle, string parGridStyle, string parImgStyle)
    {
      XamlBorder nd;
      try
      {
        // The image is read from the program's folder: a relative source in parsed XAML would be
        // looked up among the program's resources.
        var ndImg = new XamlImage("")
        {
          atSource = GearPath.FullPath(parLink.atImage),
          atStyle = parImgStyle
        };

        var ndLbl = new XamlLabel("")
        {
          atStyle = ConstStyle.c_font_bw_12,
          atContent = parLink.atTitle
        };

        var ndGrd = new XamlGrid("");
        ndGrd.Init(2, 1);
        ndGrd.atStyle = parGridStyle;
        ndGrd.scRow[1].atHeight = "Auto";
        ndGrd.Add(0, 0, ndImg);
        ndGrd.Add(1, 0, ndLbl);

        nd = new XamlBorder(parLink.atId)
        {
          atStyle = parBorderStyle,
          atToolTip = parLink.atDescription
        };
        nd.SetContent(ndGrd);

      }
      catch (Exception err)
      {
        nd = null;
        GearMarkupCore.ShowException(err, Name, "Tile");
      }

      return nd;
    }

    /// <summary>
    /// Internal, so code outside this assembly obtains an instance only through MarkupCore.Create
    /// or GearMarkupCore.Init.
    /// </summary>
    internal WPFCore()
    {

    }
  }
}
