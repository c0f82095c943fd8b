/*
 * Wraps a WPF TextBox node. Both constructors set defaults for automatic scroll bars, accepting
 * Return and wrapping with overflow. atValue is another name for the inherited content, and the
 * other two properties map straight to the IsReadOnly and TextAlignment attributes.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Markup_Core;

namespace SOLLALIX.Markup_WPF {
    public class XamlTextBox : XamlSpan {
        #region for XamlTextBox
        private const string Name = "XamlTextBox";
        private const string c_isreadonly = "IsReadOnly";
        private const string c_textalignment = "TextAlignment";

        private void InitDefault() {
            SetDefault("HorizontalScrollBarVisibility", "Auto");
            SetDefault("VerticalScrollBarVisibility", "Auto");
            SetDefault("AcceptsReturn", true);
            SetDefault("TextWrapping", "WrapWithOverflow");
        }
        #endregion for XamlTextBox

        public bool atIsReadOnly {
            get { return ValueBool(c_isreadonly); }
            set { SetValue(c_isreadonly, value); }
        }
        public string atTextAlignment {
            get { return ValueStr(c_textalignment); }
            set { SetValue(c_textalignment, value); }
        }
        /// <summary>
        /// Reads and writes the same value as atContent, so changing either one changes the other.
        /// </summary>
        public string atValue {
            get { return base.atContent ; }
            set { base.atContent =value; }
        }

        public XamlTextBox(string parId) : base(sollalix_MarkupTag.TextBox, parId) { InitDefault(); }
        public XamlTextBox(RawXml parXml) : base(parXml) { InitDefault();}
    }
}
