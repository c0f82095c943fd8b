/*
 * Provides a StackPanel wrapper that appends styled Label titles, and a small Image wrapper that
 * exposes the Source attribute as a string.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Markup_Core;

namespace SOLLALIX.Markup_WPF {
    public class XamlStack :RawMarkup{
        #region for XamlStack
        private const string Name = "XamlStack";

        #endregion for XamlStack

        #region method public
        public RawMarkup AddTitle(string parText,string parStyle) {
            return AddTitle("",parText,parStyle);
        }
        /// <summary>
        /// Returns the new label, or null after showing the exception when adding fails. The text
        /// goes into Content and the style name into Style.
        /// </summary>
        public RawMarkup AddTitle(string parId, string parText, string parStyle) {
            RawMarkup rsFix;
            try {
                rsFix = this.XamlAdd<RawMarkup>("", sollalix_MarkupTag.Label, parId);
                rsFix.atContent = parText;
                rsFix.atStyle = parStyle;

            } catch (Exception ex) { rsFix = null; GearMarkupCore.ShowException(ex, Name, "AddTitle"); }
            return rsFix;
        }
        #endregion method public

        public XamlStack(string parId) : base(sollalix_MarkupTag.StackPanel, parId) { }
        public XamlStack(RawXml parXml) : base(parXml) { ;}
    }
    public class XamlImage : RawMarkup {
        #region for XamlImage
        private const string Name = "XamlImage";
        #endregion for XamlImage
        /// <summary>
        /// The source string is stored and returned exactly as given.
        /// </summary>
        public string atSource {
            get { return ValueStr("Source"); }
            set { SetValue("Source",value); }
        }
        public XamlImage(string parId) : base(sollalix_MarkupTag.Image, parId) { }
        public XamlImage(RawXml parXml) : base(parXml) { ;}
    }

}
