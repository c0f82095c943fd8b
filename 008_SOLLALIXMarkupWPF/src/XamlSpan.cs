/*
 * Exposes text-span styling as named attributes on a Span markup node. The font, colour and
 * alignment properties read and write strings under fixed XAML attribute names through the base
 * value store. Alignments are written as the enum member's name and parsed back as an Enum. Text
 * goes into a Text attribute, and Background targets a property-element name built from the node
 * name.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Markup_Core; 
using System;

namespace SOLLALIX.Markup_WPF
{
    /// <summary>
    /// MarkupSpan
    /// </summary>
    public class XamlSpan : RawMarkup
    {
        private const string Name = "XamlSpan";

        /// <summary>
        /// These strings are the attribute keys written into the markup, so each must match its
        /// XAML property name exactly.
        /// </summary>
        private const string c_horizontalalign   = "HorizontalAlignment"; 
        private const string c_verticalalign     = "VerticalAlignment"; 
        private const string c_fontfamily      = "FontFamily"; 
        private const string c_fontsize        = "FontSize"; 
        private const string c_fontstyle       = "FontStyle"; 
        private const string c_fontweight      = "FontWeight"; 
        private const string c_foreground      = "Foreground"; 

        //--------------------------------------------------------------------------
        public string atFontFamily
            { get { return base.ValueStr(c_fontfamily); } 
              set { base.SetValue(c_fontfamily, value);    }}

        //--------------------------------------------------------------------------
        public string atFontSize
            { get {return base.ValueStr(c_fontsize);} 
              set {base.SetValue(c_fontsize, value);}}

        public string atFontStyle
            { get { return base.ValueStr(c_fontstyle); }
              set { base.SetValue(c_fontstyle, value); } }

        //--------------------------------------------------------------------------
        public string atFontWeight
            { get { return base.ValueStr(c_fontweight); } 
              set { base.SetValue(c_fontweight, value);    }}

        //--------------------------------------------------------------------------
        public string atColor
            { get { return base.ValueStr(c_foreground); } 
              set { base.SetValue(c_foreground, value);    }}

        //--------------------------------------------------------------------------
        public Enum atHorizontalAlignment
            { get { return base.ValueEnum<Enum>(c_horizontalalign); } 
              // The value must not be null, because its ToString result is what gets stored: an
              // enum member named Center is saved as the text Center.
              set { base.SetValue(c_horizontalalign, value.ToString());    }}

        //--------------------------------------------------------------------------
        public Enum atVerticalAlignment
            { get { return base.ValueEnum<Enum>(c_verticalalign); } 
              set { base.SetValue(c_verticalalign, value.ToString());    }}

        //----------------------------------------------------------------------
        public bool SetText(string parText)
        {
            // Writes the text as a plain attribute and always reports success.
            base.SetValue("Text", parText);
            return true;        
        }

        public bool Background(string parColor, string parOpacity)
        {
            // Builds a property-element key from the node name and passes it, with the colour and
            // opacity, to the base overload. For example, a node named Span gives the key
            // Span.Background.
            return Background(atNodeName + ".Background", parColor, parOpacity);
        }

        //--------------------------------------------------------------------------
        public XamlSpan(string parId) : base(sollalix_MarkupTag.Span, parId) {}

        //--------------------------------------------------------------------------
        public XamlSpan(RawXml parXml): base(parXml) {}

        //--------------------------------------------------------------------------
        internal XamlSpan(string parTag, string parId) : base(parTag, parId) {}

        //--------------------------------------------------------------------------
        protected XamlSpan(sollalix_MarkupTag parTag, string parId) : base(parTag, parId) 
                { }
    }


}
