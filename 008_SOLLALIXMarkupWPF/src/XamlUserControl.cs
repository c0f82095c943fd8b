/*
 * Represents a UserControl root that holds a resources section under the UserControl.Resources key
 * and one content element under the content key. Each content setter deletes the current content
 * whenever the control has more than one child, the resources section being one of them, before it
 * places the new element. scStyle is assigned from outside and feeds tables and
 * XamlResource.LoadAppStyle. InitStyle copies style definitions from a launcher's UI settings into
 * the resources section.
 */
using SOLLALIX.Markup_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using System;

namespace SOLLALIX.Markup_WPF
{
  public class XamlUserControl : RawMarkup
  {
    private const string Name = "XamlUserControl";

    private const string c_sectorres = "UserControl.Resources";
    private const string c_sector = "UserControl";

    public RawMarkup ndContent
    {
      get { return this[c_content]; }
    }

    public XamlResource scResource
    {
      get { return scXaml.ValueAs<XamlResource>(c_sectorres); }
    }

    public SectorInterface scInterface { get; protected set; }
    public SectorNode scStyle { get; set; }

    /// <summary>
    /// Both lookups require scStyle to have been assigned.
    /// </summary>
    public NodeStyle GetStyle(string parName)
    {
      return scStyle.ValueAs<NodeStyle>(parName);
    }

    public T GetStyle<T>(string parName) where T : NodeStyle
    {
      return scStyle.ValueAs<T>(parName);
    }

    public XamlGrid SetGrid(string parId)
    {
      var nd = XamlAdd<XamlGrid>(sollalix_MarkupTag.Grid, parId);

      return nd;
    }

    /// <summary>
    /// The table is added as a Grid element and takes its styles from scStyle; failures give null.
    /// </summary>
    public XamlTable SetTable(string parId)
    {
      XamlTable nd;
      try
      {
        nd = XamlAdd<XamlTable>(sollalix_MarkupTag.Grid, parId);
        nd.Init(scStyle);
      }
      catch (Exception err)
      {
        nd = null;
        GearMarkupCore.ShowException(err, Name, "SetTable");
      }
      return nd;
    }

    public RawMarkup SetContent(string parTag, string parId)
    {
      RawMarkup ndRet;
      try
      {
        if (ndCount > 1)
          DeleteContent(ndContent);

        ndRet = MarkupAdd(c_content, parTag, parId);

      }
      catch(Exception err)
      {
        ndRet = null;
        GearMarkupCore.ShowException(err, Name, "SetContent");
      }

      return ndRet;
    }

    /// <summary>
    /// Appends the XML text to this element's content, then takes the last child that is not
    /// whitespace as the new content, so parContent is expected to hold a single element.
    /// </summary>
    public bool SetContent(string parContent)
    {
      bool bIs = false;
      try
      {
        if (ndCount > 1)
          DeleteContent(ndContent);

        atXmlContent += parContent;

        //skip #whitespace by default takes the last node
        int iIdx = ndCount - 1;
        var nd = GetNode(iIdx);
        while (nd.atNodeName == "#whitespace")
          nd = GetNode(iIdx -= 1);

        scXaml[c_content] = nd;

        bIs = true;
      }
      catch(Exception err)
      {
        GearMarkupCore.ShowException(err, Name, "SetContent");
      }

      return bIs;
    }

    /// <summary>
    /// The new element always replaces the content and is indexed under the content key.
    /// </summary>
    protected T XamlAdd<T>(sollalix_MarkupTag parTag, string parId) where T : RawMarkup
    {
      T ndRet;
      try
      {
        if (ndCount > 1)
          DeleteContent(ndContent);

        ndRet = XamlAdd<T>(c_content, parTag, parId);

      }
      catch (Exception err)
      {
        ndRet = null;
        GearMarkupCore.ShowException(err, Name, "XamlAdd");
      }

      return ndRet;
    }

    /// <summary>
    /// Returns false when the launcher has no UI root. Otherwise sets the shared
    /// XamlConstant.scFlatTabbed from that root, then builds one style per SectorXamlStyle entry
    /// from TargetType, Key and an optional BasedOn, adding a setter for every key of every child
    /// node. On an error, the key of the style in progress is reported.
    /// </summary>
    public bool InitStyle(FileLauncher parLauncher)
    {
      bool bIs = false;
      XamlStyle nd = null;

      try
      {
        var rnd = parLauncher.RootUI();
        if (rnd == null)
          return bIs;

        XamlConstant.scFlatTabbed = rnd["SectorFlatTabbed"];

        foreach (var styles in rnd["SectorXamlStyle"].ArrayNode())
        {
          nd = scResource.Add(styles.ValueEnum<sollalix_MarkupTag>("TargetType"), styles.ValueStr("Key"));
          var based = styles.ValueStr("BasedOn");
          if (based.Length > 0)
            nd.atBasedOn = based;

          foreach (var parent in styles.ArrayNode())
          {
            foreach (var child in parent.ArrayKey())
              nd.AddSetter(child, parent.ValueStr(child));
          }
        }
        bIs = true;
      }
      catch(Exception err)
      {
        GearMarkupCore.ShowException(err, Name, "InitStyle", nd?.atKey ?? "");
      }

      return bIs;
    }

    /// <summary>
    /// Reuses a resources element that came in with parsed content and otherwise creates an empty
    /// one, so scResource is set in both cases.
    /// </summary>
    private bool Init()
    {
      if (!ExistNode(c_sectorres))
        XamlAdd<XamlResource>(c_sectorres, c_sectorres, "");
      else
        scXaml.Add(c_sectorres, GetNode<XamlResource>(c_sectorres));

      return true;
    }

    public XamlUserControl(string parContent)
      : base(parContent)
    {
      Init();
    }

    /// <summary>
    /// Starts from an empty UserControl that declares the WPF presentation and XAML namespaces.
    /// </summary>
    public XamlUserControl() 
      : base(string.Format("<{0} xmlns=\"{1}\" xmlns:x=\"{2}\" />", c_sector,
          "http://schemas.microsoft.com/winfx/2006/xaml/presentation",
          "http://schemas.microsoft.com/winfx/2006/xaml"))
    {
      Init();
    }

    /// <summary>
    /// Only drops the references; the style and interface sectors are not closed here.
    /// </summary>
    public override void Close()
    {
      scInterface = null;
      scStyle = null;
      base.Close();
    }
  }
}
