/*
 * Makes a ScrollViewer node that inherits XamlBorder's single content slot, so SetContent replaces
 * its one child the same way it does for a border. The id constructor supplies the ScrollViewer
 * tag.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Markup_Core; 

namespace SOLLALIX.Markup_WPF
{

/// <summary>
/// MarkupXamlScroll : uses a border as the scrolling area
/// </summary>
public class XamlScroll : XamlBorder
{
    private const string Name = "XamlScroll";

    //--------------------------------------------------------------------------
    public XamlScroll(string parId) : base(sollalix_MarkupTag.ScrollViewer, parId) {}

    //--------------------------------------------------------------------------
    public XamlScroll(RawXml parXml): base(parXml) {}
}


}
