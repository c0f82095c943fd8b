using System.Windows.Media;
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Platform_Core
{
    public static class GearWpfColor
    {
        private const string Name = "GearWpfColor";

        /// <summary>
        /// Colour of the back of 3D faces.
        /// </summary>
        public static readonly Color BackFace = Colors.DimGray;

        /// <summary>
        /// A colour by name ("Red") or code ("#FF0000").
        /// </summary>
        public static Color Parse(string parColor) { return (Color)ColorConverter.ConvertFromString(parColor); }

        /// <summary>
        /// The named colours of the system.
        /// </summary>
        public static SectorColor GetSystemColor()
        {
            SectorColor scColor = new SectorColor();
            scColor.LoadSystemColors(typeof(Colors));
            return scColor;
        }
    }
}
