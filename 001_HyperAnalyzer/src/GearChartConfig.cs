/*
 * Supplies chart colors, line thicknesses and the label flag from styles held by the scene's
 * renderer. Each property looks up a WpfStyle named after an EnumLayoutId member and returns one
 * of its fields. The lookup runs again on every access, except for the pie color theme, which is
 * split once and then kept. A failed lookup is shown on screen and returns null. Every lookup goes
 * through the scene, so Close ends use of the instance.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.View_Control;


namespace HyperAnalyzer
{
    internal class GearChartConfig
    {
        private const string Name = "GearChartConfig";

        private HyperAnalyzerScene ndScene { get; set; }
        private LandScreen ndScreen
        {
            get { return this.ndScene.ndScreen; }
        }
        private DiceRender ndRender
        {
            get { return this.ndScene.ndRender; }
        }

        /// <summary>
        /// The member names, via ToString, are the style keys, so renaming a member changes which
        /// style is fetched.
        /// </summary>
        enum EnumLayoutId
        {
            Bar_Average,
            Bar_Grid,
            Bar_StdDev,
            Bar_Serie,
            Pie_Serie,
        }
        internal string atAverageColor
        {
            get { return GetStyle(EnumLayoutId.Bar_Average).atBorderColor; }
        }
        internal string atBarColor
        {
            get { return GetStyle(EnumLayoutId.Bar_Serie).atBackColor1; }
        }
        internal string atGridColor
        {
            get { return GetStyle(EnumLayoutId.Bar_Grid).atBorderColor; }
        }
        internal string atStdDevColor
        {
            get { return GetStyle(EnumLayoutId.Bar_StdDev).atBorderColor; }
        }
        internal int atGridThickness
        {
            get { return GetStyle(EnumLayoutId.Bar_Grid).atBorderThickness; }
        }
        internal int atAverageThickness
        {
            get { return GetStyle(EnumLayoutId.Bar_Average).atBorderThickness; }
        }
        internal int atStdDevThickness
        {
            get { return GetStyle(EnumLayoutId.Bar_StdDev).atBorderThickness; }
        }
        /// <summary>
        /// Label visibility comes from the enabled flag of the grid style, not from a style of its
        /// own.
        /// </summary>
        internal bool atShowLabel
        {
            get { return GetStyle(EnumLayoutId.Bar_Grid).atEnabled; }
        }
        private string[] atPieColorTheme { get; set; }
        /// <summary>
        /// On first use, the pie style's extra parameter is split into a color list and cached for
        /// the life of the instance. A null result is not cached, so the split is tried again on
        /// the next call.
        /// </summary>
        internal string[] PieColorTheme()
        {
            if (this.atPieColorTheme == null)
            {
                this.atPieColorTheme = GearAux.SyntaxSplit(GetStyle(EnumLayoutId.Pie_Serie).atExtraParam, true);
            }
            return this.atPieColorTheme;
        }


        internal WpfStyle ndBarSerie
        {
            get { return GetStyle(EnumLayoutId.Bar_Serie); }
        }
        internal WpfStyle ndBarLabel_Average
        {
            get { return GetStyle(EnumLayoutId.Bar_Average); }
        }
        internal WpfStyle ndBarLabel_Grid
        {
            get { return GetStyle(EnumLayoutId.Bar_Grid); }
        }
        internal WpfStyle ndBarLabel_StdDev
        {
            get { return GetStyle(EnumLayoutId.Bar_StdDev); }
        }
        /// <summary>
        /// The renderer is queried by the enum member's name. Exceptions are shown on screen and
        /// turned into a null result rather than rethrown.
        /// </summary>
        private WpfStyle GetStyle(EnumLayoutId parLayoutId)
        {
            WpfStyle z;
            try
            {
                z = this.ndRender.GetStyle<WpfStyle>(parLayoutId.ToString());
            }
            catch (Exception exc)
            {
                z = null;
                this.ndScreen.ShowException(exc, Name, "GetStyle");
            }
            return z;
        }

        /* ini
         */
        internal GearChartConfig(HyperAnalyzerScene parScene)
        {
            this.ndScene = parScene;
        }

        /* end
         */
        internal virtual void Close()
        {
            this.ndScene = null;
        }
    }
}
