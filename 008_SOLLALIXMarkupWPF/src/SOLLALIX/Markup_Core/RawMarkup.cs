/*
 * Builds markup element trees for user interfaces on top of the XML node model. MarkupCore is a
 * factory whose creation methods return null at this level and are overridden once per markup
 * language. Create and GearMarkupCore.Init pick the subclass from the language enum, with WPF as
 * the fallback, and GearMarkupCore keeps the chosen instance until Close. RawMarkup extends RawXml
 * with a second, key-based index (scXaml) of child markup nodes, kept beside the ordinary XML
 * child list, so an added child is both written into the XML and reachable by key. Its
 * at-properties read and write XML attributes of the same element.
 */
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using System;

namespace SOLLALIX.Markup_Core
{
  /// <summary>
  /// Every creation method returns null here, so a caller gets a control only from a subclass that
  /// overrides it. The constructor is protected, so instances come from Create or
  /// GearMarkupCore.Init.
  /// </summary>
  public class MarkupCore
  {
    private const string Name = "MarkupCore";

    public virtual XamlComboColor CreateComboColor(NodeField parField, string parMinHeight)
    {
      return null;
    }
    public virtual XamlComboBox CreateComboBox(NodeField parField, NodeStyle parStyle, string parMinHeight)
    {
      return null;
    }

    public virtual XamlGrid CreateTextRange(NodeField parField, NodeStyle parStyle, string parMinHeight, int parRange)
    {
      return null;
    }
    public virtual XamlSpan CreatePassWordBox(NodeField parField, NodeStyle parStyle, string parMinHeight)
    {
      return null;
    }
    public virtual XamlTextBox CreateTextBox(NodeField parField, NodeStyle parStyle, string parMinHeight, Boolean parIsReadOnly)
    {
      return null;
    }

    public virtual XamlLabel GetLabel(NodeField parField, string parName, NodeStyle parStyle, sollalix_Alignment parHorizontalAlign)
    {
      return null;
    }

    public virtual RawMarkup CreateImage(NodeField parField)
    {
      return null;
    }

    public virtual RawMarkup Tile(NodeLauncherLink parLink, string parBorderStyle, string parGridStyle, string parImgStyle)
    {
      return null;
    }
    /// <summary>
    /// Always succeeds at this level; GearMarkupCore.Init returns this result as its own.
    /// </summary>
    internal bool Init()
    {
      return true;
    }
    protected MarkupCore()
    {

    }
    public virtual void Close()
    {

    }

    /// <summary>
    /// Any language value other than Avalonia and HTML yields the WPF implementation. Each call
    /// returns a new instance, unlike GearMarkupCore.axMarkup, which holds one.
    /// </summary>
    public static MarkupCore Create(sollalix_MarkupLang parMarkupModel)
    {
      switch (parMarkupModel)
      {
        case sollalix_MarkupLang.Avalonia:
          return new Markup_Avalonia.AvaloniaCore();
        case sollalix_MarkupLang.HTML:
          return new Markup_HTML.HTMLCore();
        case sollalix_MarkupLang.WPF:
        default:
          return new Markup_WPF.WPFCore();
      }
    }
  }

  /// <summary>
  /// Keeps two views of its children: the XML child list inherited from RawXml, and scXaml, which
  /// maps keys to RawMarkup wrappers. A child parsed from text is in the XML list but appears in
  /// scXaml only once code adds it there, as GetOrAdd and SectorByNodeName do.
  /// </summary>
  public class RawMarkup : RawXml
  {
    private const string Name = "RawMarkup";
    protected SectorNode scXaml;
    private const string c_resource = "Resources";

    /// <summary>
    /// Key under which a container keeps its single content child in scXaml; DeleteContent removes
    /// this entry.
    /// </summary>
    protected const string c_content = "key_content";

    /// <summary>
    /// Both indexers read scXaml only; base[key] is the XML lookup, which GetOrAdd falls back on.
    /// </summary>
    public RawMarkup this[string key]
    {
      get { return scXaml.ValueAs<RawMarkup>(key); }
    }

    public RawMarkup this[int index]
    {
      get { return scXaml.ValueAs<RawMarkup>(index); }
    }

    public string atId
    {
      get { return ValueStr("Name"); }
      set { SetValue("Name", value); }
    }

    public string atHeight
    {
      get { return ValueStr("Height"); }
      set { SetValue("Height", value); }
    }

    public string atMinHeight
    {
      get { return ValueStr("MinHeight"); }
      set { SetValue("MinHeight", value); }
    }
    public string atMinWidth
    {
      get { return ValueStr("MinWidth"); }
      set { SetValue("MinWidth", value); }
    }
    public string atMaxHeight
    {
      get { return ValueStr("MaxHeight"); }
      set { SetValue("MaxHeight", value); }
    }

    public string atMaxWidth
    {
      get { return ValueStr("MaxWidth"); }
      set { SetValue("MaxWidth", value); }
    }

    public string atMargin
    {
      get { return ValueStr("Margin"); }
      set { SetValue("Margin", value); }
    }

    public string atTag
    {
      get { return ValueStr("Tag"); }
      set { SetValue("Tag", value); }
    }

    public string atToolTip
    {
      get { return ValueStr("ToolTip"); }
      set { SetValue("ToolTip", value); }
    }

    public string atVisible
    {
      get { return ValueStr("Visibility"); }
      set { SetValue("Visibility", value); }
    }

    public string atWidth
    {
      get { return ValueStr("Width"); }
      set { SetValue("Width", value); }
    }

    public string atStyle
    {
      get { return ValueStr("Style"); }
      set
      {
        // An empty name leaves the Style attribute unchanged. Any other name is written as a
        // static resource reference, so it must be the key of a style in scope. A null value fails
        // at Length.
        if (value.Length > 0)
          SetValue("Style", XamlConstant.StaticResource(value));
      }
    }

    public T FindByName<T>(string parName)
    {
      return FindByKey<T>("Name", parName);
    }

    /// <summary>
    /// Looks in scXaml first, then among the XML children. An XML child found there is wrapped in a
    /// new RawMarkup and indexed under the key, so the next call finds it directly. Only when both
    /// lookups miss is a new parTag element created, named parId when that is non-empty, and added.
    /// Errors are reported and give null.
    /// </summary>
    public RawMarkup GetOrAdd(string parKey, string parTag, string parId)
    {
      RawMarkup nd;
      try
      {
        nd = this[parKey];
        if (nd == null)
        {
          RawXml rnd;
          if ((rnd = base[parKey]) == null)
          {
            nd = NodeCreate<RawMarkup>(parTag);
            if (parId.Length > 0)
              nd.atId = parId;
            MarkupAdd(parKey, nd);
          }
          else scXaml.Add(parKey, nd = new RawMarkup(rnd));
        }
      }
      catch(Exception err)
      {
        nd = null;
        GearMarkupCore.ShowException(err, Name, "GetOrAdd");
      }

      return nd;
    }

    /// <summary>
    /// Writes the attached Grid.Row and Grid.Column attributes; for example (2, 0) sets Grid.Row to
    /// "2" and Grid.Column to "0".
    /// </summary>
    public bool GridCell(int parRow, int parCol)
    {
      return GridCell(parRow.ToString(), parCol.ToString());
    }
    public bool GridCell(string parRow, string parCol)
    {
      bool bIs = false;
      try
      {
        SetValue("Grid.Row", parRow);
        SetValue("Grid.Column", parCol);
        bIs = true;
      }
      catch (Exception err)
      {
        GearMarkupCore.ShowException(err, Name, "GridCell");
      }

      return bIs;
    }
    /// <summary>
    /// Reads by position from scXaml, whereas the non-generic GetNode reads from the XML child
    /// list; the two are separate collections.
    /// </summary>
    public T GetNode<T>(int index)
    {
      return scXaml.ValueAs<T>(index);
    }

    public RawMarkup GetNode(int index)
    {
      return base.GetNode<RawMarkup>(index);
    }
    /// <summary>
    /// The id is used both as the scXaml key and as the Name attribute; the grid is placed at the
    /// given row and column of its parent grid.
    /// </summary>
    public XamlGrid AddGrid(string parId, int parRow, int parCol)
    {
      var nd = XamlAdd<XamlGrid>(parId, sollalix_MarkupTag.Grid, parId);
      nd.GridCell(parRow, parCol);
      return nd;
    }

    //return "New node" has been add to this
    public T XamlAdd<T>(string parKey, sollalix_MarkupTag parTag, string parId) where T : RawMarkup
    {
      return XamlAdd<T>(parKey, XamlConstant.MarkupTag(parTag), parId);
    }
    /// <summary>
    /// Failures in creating or adding are reported and return null, so callers have to check the
    /// result.
    /// </summary>
    public T XamlAdd<T>(string parKey, string parTag, string parId) where T : RawMarkup
    {
      T nd;
      try
      {
        nd = XamlCreate<T>(parTag, parId);
        MarkupAdd(parKey, nd);
      }
      catch (Exception err)
      {
        nd = null;
        GearMarkupCore.ShowException(err, Name, "XamlAdd");
      }
      return nd;
    }
    public RawMarkup MarkupAdd(string parKey, string parTag, string parId)
    {
      RawMarkup nd = XamlAdd<RawMarkup>(parKey, parTag, parId);
      return nd;
    }

    /// <summary>
    /// Appends the node to the XML children before indexing it. An empty key is replaced by a
    /// sequential key from scXaml, so unnamed children still get an entry. Returns the node that
    /// was passed in.
    /// </summary>
    public RawMarkup MarkupAdd(string parKey, RawMarkup parXaml)
    {
      NodeAdd(parXaml);

      if (parKey.Length == 0)
        parKey = scXaml.SequentialKey();

      scXaml[parKey] = parXaml;

      return parXaml;
    }

    /// <summary>
    /// Hides the RawXml version to return the children typed as RawMarkup.
    /// </summary>
    public new RawMarkup[] ArrayNode()
    {
      return ArrayOf<RawMarkup>();
    }

    protected T XamlCreate<T>(sollalix_MarkupTag parTag, string parId) where T : RawMarkup
    {
      return XamlCreate<T>(XamlConstant.MarkupTag(parTag), parId);
    }
    /// <summary>
    /// An empty id leaves the Name attribute unset.
    /// </summary>
    protected T XamlCreate<T>(string parTag, string parId) where T : RawMarkup
    {
      T nd = NodeCreate<T>(parTag);

      if (parId.Length > 0)
        nd.atId = parId;

      return nd;
    }

    /// <summary>
    /// The content key is dropped from scXaml in every case, but the XML node is removed only when
    /// one is passed. The result reflects that removal and is false for null.
    /// </summary>
    public bool DeleteContent(RawMarkup parMarkup)
    {
      bool bIs = false;
      try
      {
        scXaml.Delete(c_content);

        if(parMarkup != null)
          bIs = base.Delete(parMarkup);
      }
      catch (Exception err)
      {
        GearMarkupCore.ShowException(err, Name, "Delete");
      }
      return bIs;
    }

    public bool ExistKey(string parKey)
    {
      return scXaml.ExistKey(parKey);
    }

    /// <summary>
    /// Builds a property element named parNode, such as Setter.Value, that holds a SolidColorBrush.
    /// Both are reused if they already exist, so a second call overwrites Color rather than adding
    /// a brush. An empty opacity leaves any earlier Opacity in place.
    /// </summary>
    public bool Background(string parNode, string parColor, string parOpacity)
    {
      var nd = GetOrAdd(parNode, parNode, "");
      nd = nd.GetOrAdd("SolidColorBrush", "SolidColorBrush", "");

      nd.SetValue("Color", parColor);
      
      if (parOpacity.Length > 0)
        nd.SetValue("Opacity", parOpacity);
      
      return true;
    }

    /// <summary>
    /// Indexes every XML child under its element name, which makes parsed children reachable
    /// through the string indexer; failures are reported and return false.
    /// </summary>
    public virtual bool SectorByNodeName()
    {
      bool bIs = false;

      try
      {
        foreach (var nd in ArrayNode())
          scXaml.Add(nd.atNodeName, nd);

        bIs = true;
      }
      catch (Exception err)
      {
        GearMarkupCore.ShowException(err, Name, "SectorByNodeName");
      }

      return bIs;
    }

    /// <summary>
    /// Runs from every constructor and replaces scXaml with an empty index, so anything indexed
    /// earlier on this object is dropped.
    /// </summary>
    protected virtual void Init(string parId)
    {
      scXaml = new SectorNode();

      if (GearAux.Length(parId) > 0)
        atId = parId;

    }

    /// <summary>
    /// Chains to the string constructor, which already runs Init, and then runs Init again; the
    /// second run again creates an empty scXaml and sets the id.
    /// </summary>
    public RawMarkup(sollalix_MarkupTag parTag, string parId)
      : this(XamlConstant.MarkupTag(parTag), parId)
    {
      Init(parId);
    }

    public RawMarkup(string parTag, string parId)
      : base(parTag, sollalix_NodeType.XmlNodeName)
    {
      Init(parId);
    }

    /// <summary>
    /// Parses parContent as XML text instead of creating an element by tag.
    /// </summary>
    protected RawMarkup(string parContent)
      : base(parContent, sollalix_NodeType.XmlContent)
    {
      Init("");
    }

    /// <summary>
    /// Wraps an existing XML node; GetOrAdd uses this to expose parsed children by key.
    /// </summary>
    public RawMarkup(RawXml parXml)
      : base(parXml)
    {
      Init("");
    }

    protected RawMarkup(RawXml parXml, string parId)
      : base(parXml)
    {
      Init(parId);
    }

    /// <summary>
    /// scXaml is closed before the base and set to null, so a second Close skips it.
    /// </summary>
    public override void Close()
    {
      scXaml?.Close();
      scXaml = null;
      base.Close();
    }
  }

  /// <summary>
  /// Holds the markup factory chosen at start-up and routes error reporting to GearModelCore.
  /// </summary>
  public static class GearMarkupCore
  {
    private const string Name = "GearMarkupCore";

    public static MarkupCore axMarkup { get; private set; }

    public static void ShowException(Exception parErr, string parClass, string parMethod)
    {
      ShowException(parErr, parClass, parMethod, "");
    }

    public static void ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
    {
      GearModelCore.ShowException(parErr, parClass, parMethod, parExtraInfo);
    }

    /// <summary>
    /// Uses the same choice as MarkupCore.Create, with WPF as the fallback, and stores the instance
    /// before calling its Init. Returns false after reporting when construction or Init throws.
    /// </summary>
    public static bool Init(sollalix_MarkupLang parMarkupLang)
    {
      bool bIs = false;
      try
      {
        switch (parMarkupLang)
        {
          case sollalix_MarkupLang.Avalonia:
            axMarkup = new Markup_Avalonia.AvaloniaCore();
            break;
          case sollalix_MarkupLang.HTML:
            axMarkup = new Markup_HTML.HTMLCore();
            break;
          case sollalix_MarkupLang.WPF:
          default:
            axMarkup = new Markup_WPF.WPFCore();
            break;
        }
        bIs = axMarkup.Init();
      }
      catch (Exception err)
      {
        ShowException(err, Name, "Init");
      }
      return bIs;
    }

    /// <summary>
    /// Does nothing when no factory is set; afterwards axMarkup stays null until Init runs again.
    /// </summary>
    public static void Close()
    {
      axMarkup?.Close();
      axMarkup = null;
    }
  }

  /// <summary>
  /// Resource keys of styles used by the markup builders, such as the label font that WPFCore.Tile
  /// applies.
  /// </summary>
  public static class ConstStyle
  {
    public const string c_brdr_tile_128 ="border_tile_128";
    public const string c_font_nw_12 = "font_nw_12";

    public const string c_font_bw_12 = "font_bw_12";
    public static string c_font_bw_16 = "font_bw_16";

    public static string c_font_bo_14 = "font_bo_14";
    public const string c_hover_6_36 ="hover_6_36";
    public const string c_hover_6_44 ="hover_6_44";
    public const string c_hover_6_72 ="hover_6_72";
    public const string c_pnl_gray_75 = "pnl_gray_75";
    public const string c_pnl_blck_25 = "pnl_black_25";
    public const string c_tile_blck_25 = "tile_black_25";
    public const string c_tile_blck_50 = "tile_black_50";
    public const string c_size_128 = "size_128";
  }
}
