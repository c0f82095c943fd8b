/*
 * Wraps a WPF Label node, adding a property for horizontal content alignment on top of what
 * XamlSpan provides.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Markup_Core;

namespace SOLLALIX.Markup_WPF {
    public class XamlLabel : XamlSpan {
        // ** ** ** ** ** ** ** ** ** ** ** ** = Fields
        #region for XamlLabel
        private const string Name = "XamlLabel";
        private const string c_align= "HorizontalContentAlignment";

        #endregion for XamlLabel
        // ** ** ** ** ** ** ** ** ** ** ** ** = Fields
        #region public => get/set
        public string atAlign {
            get { return ValueStr(c_align); }
            set { SetValue(c_align, value); }
        }
        #endregion public => get/set

        /// <summary>
        /// Builds a new Label node with the given id. The other constructor wraps existing markup.
        /// </summary>
        public XamlLabel(string parId) : base(sollalix_MarkupTag.Label, parId) {}
        public XamlLabel(RawXml parXml) : base(parXml) {}

    }
}
