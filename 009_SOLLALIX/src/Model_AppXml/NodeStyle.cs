using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using System;

namespace SOLLALIX.Model_AppXml
{
    /// <summary>
    /// Class NodeStyle holds xml attributes of one node Style.
    /// </summary>
    public class NodeStyle : RawXml
    {
        #region Constant
        /// <summary>
        /// Also the XML node name given to the base constructor.
        /// </summary>
        private const string Name = "NodeStyle";

        // Old codification
        private const string c_id = "id";
        private const string c_enabled = "Active";

        // New codification
        private const string c_aligntext = "AlignText";
        private const string c_aligndate = "AlignDate";
        private const string c_alignnumber = "AlignNumber";
        private const string c_fontfamily = "FontFamily";
        public const string c_fontsize = "FontSize";
        private const string c_fontweight = "FontWeight";
        private const string c_fontstyle = "FontStyle";
        private const string c_fontcolor = "FontColor";
        private const string c_backcolor1 = "BackColor1";
        private const string c_backopacity1 = "BackOpacity1";
        private const string c_backcolor2 = "BackColor2";
        private const string c_maxheight = "MaxHeight";
        public const string c_maxwidth = "MaxWidth";
        private const string c_extraparam = "ExtraParam";
        private const string c_borderthick = "BorderThickness";
        private const string c_bordercolor = "BorderColor";

        /// <summary>
        /// NodeSector name constant
        /// </summary>
        internal const string c_node = "NodeStyle";
        #endregion Constant

        #region Attributes
        /// <summary>
        /// Gets or sets value for "StyleId".
        /// </summary>
        public string atId
        {
            get => ValueStr(c_id);
            set => SetValue(c_id, value);
        }
        public bool atEnabled
        {
            get => ValueBool(c_enabled);
            set => SetValue(c_enabled, value);
        }

        /// <summary>
        /// Gets or sets value for "AlignText".
        /// </summary>
        protected string atAlignText
        {
            get => ValueStr(c_aligntext);
            set => SetValue(c_aligntext, value);
        }
        /// <summary>
        /// Gets or sets value for "AlignDate".
        /// </summary>
        protected string atAlignDate
        {
            get => ValueStr(c_aligndate);
            set => SetValue(c_aligndate, value);
        }
        /// <summary>
        /// Gets or sets value for "AlignNumber".
        /// </summary>
        protected string atAlignNumber
        {
            get => ValueStr(c_alignnumber);
            set => SetValue(c_alignnumber, value);
        }
        /// <summary>
        /// Gets or sets value for "FontFamily".
        /// </summary>
        public string atFontFamily
        {
            get => ValueStr(c_fontfamily);
            set => SetValue(c_fontfamily, value);
        }
        /// <summary>
        /// Gets or sets value for "FontSize".
        /// </summary>
        public double atFontSize
        {
            // NeutralDbl is used for the style numbers (font size, opacity, sizes), unlike the
            // ValueDbl that NodeField uses for MaxWidth.
            get => NeutralDbl(c_fontsize);
            set => SetValue(c_fontsize, value);
        }
        /// <summary>
        /// Gets or sets value for "FontWeight".
        /// </summary>
        public string atFontWeight
        {
            get => ValueStr(c_fontweight);
            set => SetValue(c_fontweight, value);
        }
        /// <summary>
        /// Gets or sets value for "FontStyle".
        /// </summary>
        public string atFontStyle
        {
            get => ValueStr(c_fontstyle);
            set => SetValue(c_fontstyle, value);
        }
        /// <summary>
        /// Gets or sets value for "FontColor".
        /// </summary>
        public string atFontColor
        {
            get => ValueStr(c_fontcolor);
            set => SetValue(c_fontcolor, value);
        }
        /// <summary>
        /// Gets or sets value for "BackColor1".
        /// </summary>
        public string atBackColor1
        {
            get => ValueStr(c_backcolor1);
            set => SetValue(c_backcolor1, value);
        }
        /// <summary>
        /// Gets or sets value for "BackOpacity1".
        /// </summary>
        public double atBackOpacity1
        {
            get => NeutralDbl(c_backopacity1);
            set => SetValue(c_backopacity1, value);
        }
        /// <summary>
        /// A string view of BackOpacity1. Reading formats through GearBase.FormatUS, while writing
        /// stores the given text as it is.
        /// </summary>
        public string atOpacityUS1
        {
            get => GearBase.FormatUS(NeutralDbl(c_backopacity1));
            set => SetValue(c_backopacity1, value);
        }
        /// <summary>
        /// Gets or sets value for "BackColor2".
        /// </summary>
        public string atBackColor2
        {
            get => ValueStr(c_backcolor2);
            set => SetValue(c_backcolor2, value);
        }
        /// <summary>
        /// Gets or sets value for "MaxHeight".
        /// </summary>
        public double atMaxHeight
        {
            get => NeutralDbl(c_maxheight);
            set => SetValue(c_maxheight, value);
        }
        /// <summary>
        /// Gets or sets value for "MaxWidth".
        /// </summary>
        public double atMaxWidth
        {
            get => NeutralDbl(c_maxwidth);
            set => SetValue(c_maxwidth, value);
        }
        #endregion Private Members

        #region Properties
        /// <summary>
        /// Align column value based on type
        /// </summary>
        /// <param name="parDataType"></param>
        /// <returns></returns>
        public string AlignByType(sollalix_DataType parDataType)
        {
            // Float counts as a number here, so it takes AlignNumber.
            switch (parDataType)
            {
                case sollalix_DataType.DateTime:
                    return atAlignDate;
                case sollalix_DataType.Integer:
                case sollalix_DataType.Double:
                case sollalix_DataType.Float:
                    return atAlignNumber;
                default:
                    return atAlignText;
            }
        }
        /// <summary>
        /// Gets or sets value for "ExtraParam".
        /// </summary>
        public string atExtraParam
        {
            get => ValueStr(c_extraparam);
            set => SetValue(c_extraparam, value);
        }
        /// <summary>
        /// Gets or sets value for "BorderThickness".
        /// </summary>
        public int atBorderThickness
        {
            get => ValueInt(c_borderthick);
            set => SetValue(c_borderthick, value);
        }
        /// <summary>
        /// Gets or sets value for "BackgroundColor".
        /// </summary>
        public string atBorderColor
        {
            get => ValueStr(c_bordercolor);
            set => SetValue(c_bordercolor, value);
        }
        /// <summary>
        /// convert text alignment value to enum
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>type value</returns>
        public T AlignText<T>() => this.ValueEnum<T>(c_aligntext);
        #endregion Property

        #region Contructors
        /// <summary>
        /// Chains to the parameterless constructor, so defaults are applied before the id is set
        /// and the default id is then replaced.
        /// </summary>
        public NodeStyle(string parStyleId) : this()
        {
            this.atId = parStyleId;
        }
        /// <summary>
        /// Defaults are applied both before and after Update; the second pass refills any attribute
        /// the update left absent.
        /// </summary>
        public NodeStyle(IKeyValue parModelKeyValue) : this()
        {
            this.Update(parModelKeyValue);
            SetDefault();
        }

        public NodeStyle(RawXml parRawXml) : base(parRawXml)
        {
            SetDefault();
        }
        public NodeStyle() : base(Name, sollalix_NodeType.XmlNodeName)
        {
            SetDefault();
        }

        /// <summary>
        /// Default values are stored as strings, so numbers such as "10" and "1" pass through
        /// NeutralDbl when read.
        /// </summary>
        private void SetDefault()
        {
            SetDefault(c_id, "(NoName)");
            SetDefault(c_enabled, "true");
            SetDefault(c_aligntext, "Left");
            SetDefault(c_aligndate, "Right");
            SetDefault(c_alignnumber, "Right");
            SetDefault(c_fontfamily, "Verdana");
            SetDefault(c_fontsize, "10");
            SetDefault(c_fontweight, "Normal");
            SetDefault(c_fontstyle, "Normal");
            SetDefault(c_fontcolor, "Black");
            SetDefault(c_backcolor1, "White");
            SetDefault(c_backopacity1, "1");
            SetDefault(c_backcolor2, "LightBlue");
            SetDefault(c_maxheight, "600");
            SetDefault(c_maxwidth, "400");
        }
        #endregion Contructors
    }
}
