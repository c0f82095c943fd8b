/*
 * Converts strings into WPF font values, using the FontFamily constructor and the
 * FontStyleConverter and FontWeightConverter classes. None of the methods catch exceptions, so a
 * string the converter cannot read throws to the caller.
 */
using System.Windows;
using SOLLALIX.Platform_Core;

namespace SOLLALIX.Platform_2D
{
    public static class GearWpfFont
    {
        private const string Name = nameof(GearWpfFont);


        public static System.Windows.Media.FontFamily ParseFontFamily(string parFontFamily)
        {
            return new System.Windows.Media.FontFamily(parFontFamily);
        }

        public static FontStyle ParseFontStyle(string parFontStyle)
        {
            // ConvertFromString returns object, so the result is cast. For example, "Italic" gives
            // FontStyles.Italic and "Bold" gives FontWeights.Bold.
            return (FontStyle)(new FontStyleConverter()).ConvertFromString(parFontStyle);
        }

        public static FontWeight ParseFontWeight(string parFontWeight)
        {
            return (FontWeight)(new FontWeightConverter()).ConvertFromString(parFontWeight);
        }

    }
}
