/*
 * Builds the top-level form as a Grid markup node, either from existing XML or from a new id. Both
 * constructors call Init, which has an empty body and serves as a shared setup hook.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Markup_Core; 
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Markup_WPF
{

/// <summary>
/// MarkupXamlForm : is the top-level container
/// </summary>
public class XamlForm : RawMarkup
{
    private const string Name = "XamlForm";

    //--------------------------------------------------------------------------
    private void Init()
    { }

    //--------------------------------------------------------------------------
    public XamlForm(RawXml parXml): base(parXml) 
                                   {Init();}

    //--------------------------------------------------------------------------
    public XamlForm(string parId) : base(sollalix_MarkupTag.Grid, parId) 
                                   {Init();}
}


}
