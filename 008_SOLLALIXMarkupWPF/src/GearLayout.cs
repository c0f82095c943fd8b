using SOLLALIX.Markup_Core;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Markup_WPF
{
    /// <summary>
    /// Layouts of the flats.
    /// </summary>
    public static class GearLayout
    {
        private const string Name = "GearLayout";

        /// <summary>
        /// The grid of a flat: a control track sized to its content ("Auto") beside or above the
        /// area's track ("*"), as the flat's side puts them.
        /// </summary>
        public static XamlGrid CreateRawFlat(string parName, sollalix_Flat parFlat)
        {
            XamlGrid ndGrid = new XamlGrid(parName);
            bool bSide = parFlat == sollalix_Flat.Left || parFlat == sollalix_Flat.Right;
            ndGrid.Init(bSide ? 1 : 2, bSide ? 2 : 1);
            RawMarkupTrack(bSide ? ndGrid.scCol : ndGrid.scRow, parFlat == sollalix_Flat.Left || parFlat == sollalix_Flat.Top ? 0 : 1, bSide);
            return ndGrid;
        }

        private static void RawMarkupTrack(RawMarkup parTracks, int parIndex, bool parColumn)
        {
            if (parColumn) { parTracks.GetNode(parIndex).SetValue("Width", "Auto"); }
            else { parTracks.GetNode(parIndex).SetValue("Height", "Auto"); }
        }
    }
}
