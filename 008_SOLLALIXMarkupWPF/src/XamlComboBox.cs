/*
 * Builds a WPF ComboBox whose items are ComboBoxItem elements carrying a Tag and an IsSelected
 * flag. Options arrive as a key/value collection, a syntax string, or an array of "key:display"
 * strings. Each ComboList path turns every option into an item string through MarkupItem, joins
 * them with newlines and assigns the result as the control's whole content. The constructor sets
 * SelectedValuePath to Tag, so the control's selected value is the item key rather than its
 * display text.
 */
using System;
using System.Linq;
using SOLLALIX.Model_Core;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Markup_Core;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Markup_WPF {
    public class XamlComboBox : XamlSpan {
        #region for XamlComboBox

        private const string Name = "XamlComboBox";
        private const string c_markupitem = @"<ComboBoxItem Tag=""{0}"" IsSelected=""{1}"">{2}</ComboBoxItem>";
        private const string c_valuepath = "SelectedValuePath";
        #endregion for XamlComboBox

        /// <summary>
        /// Adds one empty ComboBoxItem node whose Tag is the given key, and returns null when
        /// adding fails.
        /// </summary>
        public RawMarkup ComboAdd(string parTag) {
            RawMarkup rsFix;
            try {
                rsFix = this.XamlAdd<RawMarkup>(parTag, "ComboBoxItem", "");
                rsFix.atTag = parTag;
            } catch (Exception ex) { rsFix = null; GearMarkupCore.ShowException(ex, Name, "ComboAdd"); }
            return rsFix;
        }
        public bool ComboList(RawKeyValue parSelectItem, string parSelected) {
            bool rsFix = false;
            try {
                RawIndex vText = new RawIndex();
                string[] vKeys = parSelectItem.ArrayKey();
                foreach (string item in vKeys) {
                    vText.Add(MarkupItem(item, parSelectItem.ValueStr(item), parSelected));
                }
                // The content is assigned as a whole on each call, not appended item by item.
                atXmlContent = vText.Join("\n");
                rsFix = true;
            } catch (Exception ex) { GearMarkupCore.ShowException(ex, Name, "ComboList"); }
            return rsFix;
        }
        public bool ComboList(string parOptionList, string parSelectValue) {
            // Splits the option string with GearAux.SyntaxSplit, and the resulting key/value pairs
            // go to the first overload.
            return ComboList(GearAux.SyntaxSplit(parOptionList, true),parSelectValue);
        }
        public bool ComboList(string[] parOption, string parSelected) {
            bool rsFix = false;
            try {
                string vDisplay, vKey;
                RawIndex vText = new RawIndex();

                foreach (string item in parOption) {
                    // For "R:Red" the key is "R" and the text is "Red". For "Red" with no colon,
                    // both are "Red". For "a:b:c", the key is "a", the text is "c", and the middle
                    // part is ignored.
                    string[] vItem = GearAux.Split(item, ":");
                    vKey = vItem[0].Trim();
                    vDisplay = vItem[vItem.Length - 1].Trim();

                    vText.Add(MarkupItem(vKey, vDisplay, parSelected));
                }
                atXmlContent = vText.Join("\n");
                rsFix = true;
            } catch (Exception ex) { GearMarkupCore.ShowException(ex, Name, "ComboList"); }
            return rsFix;
        }
        private string MarkupItem(string parKey, string parDisplay, string parSelected) {
            // Only ampersands are escaped in the display text, and the key goes into the Tag
            // attribute unchanged.
            parDisplay = parDisplay.Replace("&", "&amp;");
            // IsSelected receives the formatted result of comparing this key with the selected
            // value.
            return string.Format(c_markupitem, parKey, GearAux.IsEqualStr(parKey, parSelected), parDisplay);
        }

        public XamlComboBox(string parId) : base(sollalix_MarkupTag.ComboBox,parId) {
            this.SetValue(c_valuepath, "Tag");
        }
        public XamlComboBox(RawXml parXml) : base(parXml) { ; }
    }
}
