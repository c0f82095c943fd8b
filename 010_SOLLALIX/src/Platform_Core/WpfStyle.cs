using System.Windows;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Platform_Core
{
    /// <summary>
    /// A WPF style.
    /// </summary>
    public class RawStyle
    {
        private const string Name = "RawStyle";
        public Style fwStyle { get; private set; }
        public string atTargetTypeName { get { return fwStyle?.TargetType?.Name ?? ""; } }
        public RawStyle(Style parStyle) { fwStyle = parStyle; }
    }

    /// <summary>
    /// A style node of the application's interface, read on WPF.
    /// </summary>
    public class WpfStyle : NodeStyle
    {
        private const string Name = "WpfStyle";
        public WpfStyle(RawXml parRawXml) : base(parRawXml) { }
    }

    /// <summary>
    /// The tab styles of the launcher's SectorFlatTabbed, keyed by name ("BottomNormal",
    /// "BottomSelect"...): first the resource keys, then, once a page has been built, its styles.
    /// </summary>
    public class TabStyle : RawKeyValue
    {
        private const string Name = "TabStyle";

        public new RawStyle this[int index] { get { return ValueAs<RawStyle>(index); } }

        /// <summary>
        /// The styles found for the keys, in key order.
        /// </summary>
        public bool SetStyle(object[] parStyle)
        {
            string[] arKey = ArrayKey();
            for (int i = 0; i < arKey.Length && i < parStyle.Length; i++) { this[arKey[i]] = new RawStyle(parStyle[i] as Style); }
            return true;
        }

        public RawStyle Normal(sollalix_Flat parFlat) { return ValueAs<RawStyle>(parFlat + "Normal"); }
        public RawStyle Select(sollalix_Flat parFlat) { return ValueAs<RawStyle>(parFlat + "Select"); }
    }
}
