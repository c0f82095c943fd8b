/*
 * Fills a combo box with colour entries. Each entry shows a copy of the shared static grid
 * template, whose first label is painted with the colour and whose second label shows the colour's
 * id. Items are built as node trees and appended, unlike the base class's content string.
 * ndItemTemplate must be assigned before ComboList is called.
 */
using System;

using System.Xml.XPath;
using System.Windows;
using System.Xml.Schema;
using SOLLALIX;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;

using SOLLALIX.Markup_Core;

namespace SOLLALIX.Markup_WPF {
    public class XamlComboColor : XamlComboBox {
        #region for XamlComboColor
        private const string Name = "XamlComboColor";
        /// <summary>
        /// Shared by every instance. While it is null, ComboList throws on its first item and
        /// returns false.
        /// </summary>
        public static XamlGrid ndItemTemplate;
        #endregion for XamlComboColor

        public bool ComboList(NodeColor[] parColor, string parSelected) {
            bool rsFix = false;
            try {
                RawMarkup vNode;
                XamlGrid vGrid;
                foreach (NodeColor item in parColor) {
                    vGrid = ndItemTemplate.Duplicate<XamlGrid>();

                    SectorNode scSector = vGrid.SectorOf<XamlLabel>(sollalix_MarkupTag.Label.ToString(), "");
                    scSector.ValueAs<XamlLabel>(0).Background(item.atId, "1");
                    scSector.ValueAs<XamlLabel>(1).atContent = item.atId;

                    vNode = new RawMarkup("ComboBoxItem","");
                    // A code starting with # makes the id the Tag; any other code is used as the
                    // Tag itself.
                    if (item.atCode.StartsWith("#")) {
                        vNode.SetValue("Tag", item.atId);
                    }else{
                        vNode.SetValue("Tag", item.atCode);
                    }
                    vNode.MarkupAdd("", vGrid);
                    // Selection compares parSelected with the id, not the Tag. parSelected must
                    // not be null.
                    if (parSelected.Equals(item.atId)) {
                        vNode.SetValue("IsSelected", true);
                    }
                    MarkupAdd("", vNode);
                }

                rsFix = true;
            } catch (Exception ex) { GearMarkupCore.ShowException(ex, Name, "ComboList"); }
            return rsFix;
        }

        public XamlComboColor(string parId) : base(parId) {
            this.SetDefault("SelectedValuePath", "Tag");
        }
        public XamlComboColor(RawXml parXml) : base(parXml) { ; }
    }
}
