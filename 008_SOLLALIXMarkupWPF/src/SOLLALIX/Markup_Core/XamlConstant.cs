using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Markup_Core
{
  /// <summary>
  /// Markup names and the values the program shares: the page template (set at run time by the
  /// Axis core from the loaded styles) and the tab styles of the launcher's UI root.
  /// </summary>
  public static class XamlConstant
  {
    private const string Name = "XamlConstant";
    /// <summary>
    /// XAML language namespace (x:)
    /// </summary>
    private const string c_xamlns = "http://schemas.microsoft.com/winfx/2006/xaml";

    /// <summary>
    /// Page XAML that every render starts from.
    /// </summary>
    public static string atPageTemplate { get; set; }

    /// <summary>
    /// SectorFlatTabbed of the launcher's UI root.
    /// </summary>
    public static RawXml scFlatTabbed { get; set; }

    /// <summary>
    /// Element name of a tag: the enum names are the WPF element names.
    /// </summary>
    public static string MarkupTag(sollalix_MarkupTag parTag)
    {
      return parTag.ToString();
    }

    /// <summary>
    /// Element name with its x:Name, as the text of a node created by name.
    /// </summary>
    public static string MarkupTag(sollalix_MarkupTag parTag, string parXName)
    {
      return string.Format("{0} xmlns:x=\"{1}\" x:Name=\"{2}\"", MarkupTag(parTag), c_xamlns, parXName);
    }

    /// <summary>
    /// Reference to a resource by key, e.g. "{StaticResource GridLine}".
    /// </summary>
    public static string StaticResource(string parKey)
    {
      return "{StaticResource " + parKey + "}";
    }
  }
}
