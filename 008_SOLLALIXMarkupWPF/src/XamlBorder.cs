/*
 * Wraps one child markup node inside a Border element and keeps it in a single content slot beside
 * the node's other children. SetContent fills that slot, and the internal constructor lets derived
 * containers reuse this slot logic under a different tag.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Markup_Core; 
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Markup_WPF
{

/// <summary>
/// XamlBorder : self stucture conatins a scroll space with a box surround
/// </summary>
public class XamlBorder : RawMarkup
{
    private const string Name = "XamlBorder";

    //--------------------------------------------------------------------------
    public RawMarkup ndContent
        { get {return this[c_content];} }

    //----------------------------------------------------------------------
    public bool SetContent(RawMarkup parXaml)
    {
            // The previous child is deleted first, so repeated calls leave only the newest content
            // instead of piling up children.
            if (ndContent != null)
                DeleteContent(ndContent);

        scXaml[c_content] = parXaml;
        base.NodeAdd(parXaml);
        return true;
    }
   
    //--------------------------------------------------------------------------
    public XamlBorder(RawXml parXml): base(parXml) {}

    //--------------------------------------------------------------------------
    public XamlBorder(string parId) : base(sollalix_MarkupTag.Border, parId) {}

    //--------------------------------------------------------------------------
    internal XamlBorder (sollalix_MarkupTag parMarkup, string parId) : base(parMarkup, parId) {}

}


}
