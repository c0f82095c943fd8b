/*
 * Generates the Style entries of a user control's resources section. XamlResource.LoadAppStyle
 * turns the page's NodeStyle settings for six table roles into Control styles based on GridLine;
 * the roles are the column and row headers and totals, detail, and highlight.
 * XamlUserControl.InitStyle adds further styles through Add. XamlStyle stands for one Style
 * element: its key and target type are attributes, and each AddSetter call adds a Setter child
 * indexed under the property name, with backgrounds written as brush elements.
 */
using SOLLALIX.Markup_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using System;

namespace SOLLALIX.Markup_WPF
{
  public class XamlResource : RawMarkup
  {
    private const string Name = "XamlResource";
    internal const string c_stl_colheader = "ColHeader";
    internal const string c_stl_coltotal = "ColTotal";
    internal const string c_stl_detail = "Detail";
    internal const string c_stl_rowheader = "RowHeader";
    internal const string c_stl_rowtotal = "RowTotal";
    internal const string c_stl_light = "HighLight";

    /// <summary>
    /// The root node taken as a user control. It is null when the root is some other element, and
    /// scStyle then throws.
    /// </summary>
    internal XamlUserControl scPage
    {
      get { return ndRoot as XamlUserControl; }
    }

    private SectorNode scStyle
    {
      get { return scPage.scStyle; }
    }

    /// <summary>
    /// The key names the style both in scXaml and as its x:Key, so it is what StaticResource
    /// references use.
    /// </summary>
    internal XamlStyle Add(sollalix_MarkupTag parTargetTag, string parKey)
    {
      var nd = XamlAdd<XamlStyle>(parKey, sollalix_MarkupTag.Style, "");
      nd.Init(parTargetTag, parKey);
      return nd;
    }

    /// <summary>
    /// Returns true at once when a style keyed ColHeader is already indexed, and disabled styles
    /// are skipped. Equal back colors give one entry; otherwise two zebra entries are made, so id
    /// Detail with White and Silver gives Detail_1 White and Detail_2 Silver. The first failure
    /// returns false and leaves the styles added so far in place.
    /// </summary>
    public bool LoadAppStyle()
    {
      bool bIs = false;
      try
      {
        if (ExistKey(XamlResource.c_stl_colheader))
          return true;

        var arrStyle = scStyle.ArrayOf<NodeStyle>(c_stl_colheader, c_stl_coltotal,
          c_stl_detail, c_stl_rowheader, c_stl_rowtotal, c_stl_light);

        foreach (var nd in arrStyle)
        {
          if (nd.atEnabled)
          {
            if (nd.atBackColor1 == nd.atBackColor2)
            {
              if (!SetStyle(nd))
                return bIs;
            }
            else
            {
              if (!SetStyle(nd, "_1",nd.atBackColor1))
                return bIs;
              if (!SetStyle(nd, "_2", nd.atBackColor2))
                return bIs;
            }
          }
        }
        bIs = true;
      }
      catch(Exception err)
      {
        GearMarkupCore.ShowException(err, Name, "LoadAppStyle");
      }

      return bIs;
    }
    
    private bool SetStyle(NodeStyle parStyle)
    {
      return SetStyle(parStyle, "", parStyle.atBackColor1);
    }

    /// <summary>
    /// Background, FontStyle, FontWeight and Opacity are always set. Font family and color are set
    /// only when non-empty, and size and the max sizes only when positive.
    /// </summary>
    private bool SetStyle(NodeStyle parStyle, string parZebraId, string parBackground)
    {
      bool bIs = false;
      try
      {
        var nd = Add(sollalix_MarkupTag.Control, parStyle.atId+parZebraId);

        nd.atBasedOn = "GridLine";

        nd.AddSetter("Background", parBackground);
        if (parStyle.atFontFamily.Length > 0)
          nd.AddSetter("FontFamily", parStyle.atFontFamily);
        if (parStyle.atFontSize > 0)
          nd.AddSetter("FontSize", parStyle.atFontSize);
        nd.AddSetter("FontStyle", parStyle.atFontStyle);
        nd.AddSetter("FontWeight", parStyle.atFontWeight);
        if (parStyle.atFontColor.Length > 0)
          nd.AddSetter("Foreground", parStyle.atFontColor);
        nd.AddSetter("Opacity", parStyle.atOpacityUS1);
        if (parStyle.atMaxHeight > 0)
          nd.AddSetter("MaxHeight", parStyle.atMaxHeight);
        if (parStyle.atMaxWidth > 0)
          nd.AddSetter("MaxWidth", parStyle.atMaxWidth);

        bIs = true;
      }
      catch (Exception err)
      {
        GearMarkupCore.ShowException(err, Name, "SetStyle");
      }

      return bIs;
    }

    public XamlResource(RawXml parXml)
      : base(parXml)
    { }
  }

  /// <summary>
  /// Style element of a resources section; its setters are child Setter elements rather than
  /// attributes.
  /// </summary>
  public class XamlStyle : RawMarkup
  {
    private const string Name = "XamlStyle";
    private const string c_key = "x:Key";
    private const string c_target = "TargetType";
    private const string c_basedon = "BasedOn";
    private const string c_node = "NodeStyle";

    public string atKey
    {
      get { return ValueStr(c_key); }
    }

    public sollalix_MarkupTag atTargetType
    {
      get { return ValueEnum<sollalix_MarkupTag>(c_target); }
    }

    /// <summary>
    /// The setter takes a style key and stores it as a static resource reference, while the getter
    /// returns the stored attribute text.
    /// </summary>
    public string atBasedOn
    {
      get { return ValueStr(c_basedon); }
      set { SetValue(c_basedon, XamlConstant.StaticResource(value)); }
    }

    /// <summary>
    /// x:Key is placed in the XAML namespace; both values are written through SetDefault.
    /// </summary>
    internal void Init(sollalix_MarkupTag parTargetTag,  string parKey)
    {
      ndXmlKeyValue.SetNSDefault(c_key, parKey, "http://schemas.microsoft.com/winfx/2006/xaml");
      ndXmlKeyValue.SetDefault(c_target, XamlConstant.MarkupTag(parTargetTag));
    }

    /// <summary>
    /// Font setters are added only for Border, Control, Label and TextBox targets; any other target
    /// gets just its key and TargetType.
    /// </summary>
    internal void Init(sollalix_MarkupTag parTargetTag, NodeStyle parStyle)
    {
      Init(parTargetTag, parStyle.atId);
      switch (parTargetTag)
      {
        case sollalix_MarkupTag.Border:
        case sollalix_MarkupTag.Control:
        case sollalix_MarkupTag.Label:
        case sollalix_MarkupTag.TextBox:
          if (parStyle.atFontColor.Length > 0)
            AddSetter("Foreground", parStyle.atFontColor);
          if (parStyle.atFontFamily.Length > 0)
            AddSetter("FontFamily", parStyle.atFontFamily);
          if (parStyle.atFontSize > 0)
            AddSetter("FontSize", parStyle.atFontSize);

          break;
      }
    }

    /// <summary>
    /// Each setter is a Setter child indexed in scXaml under its property name, with Property set
    /// to that name.
    /// </summary>
    internal void AddSetter(string parKey,  object parValue)
    {
      var nd = XamlAdd<RawMarkup>(parKey, "Setter", "");
      nd.SetDefault("Property", parKey);

      switch(parKey)
      {
        case "Background" :
          // The background text is split into parts: the first is the color and a second is taken
          // as the brush opacity; any further parts are ignored.
          var arrColors = GearAux.SyntaxSplit(parValue.ToString(), false);
          if (arrColors.Length == 1)
            nd.Background("Setter.Value", arrColors[0], "");
          else
            nd.Background("Setter.Value", arrColors[0], arrColors[1]);
          break;
        default :
          // A number is written with a decimal point, every other value as its ToString text;
          // a null value throws here.
          nd.SetDefault("Value", parValue is double vDouble ? vDouble.FormatUS() : parValue.ToString());
          break;
      }
    }

    /// <summary>
    /// Creates an unnamed Style element for the given target and key.
    /// </summary>
    public XamlStyle(sollalix_MarkupTag parTargetTag, string parKey) 
      : base(sollalix_MarkupTag.Style, "")
    {
      Init(parTargetTag, parKey);
    }

    public XamlStyle(RawXml parXml)
      : base(parXml)
    { }
  }
}
