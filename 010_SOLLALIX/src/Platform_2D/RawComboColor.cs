/*
 * Fills a combo box with colour entries from WpfSectorColor, taken either from a caller's list of
 * colour strings or from the named properties of the WPF Colors class, and then selects one by
 * name. Each load builds a new WpfSectorColor, hands its node array to ItemsSource and matches the
 * selection against each entry's atName property. The constructors set the value path and add the
 * given item template only where the box has none.
 */
using SOLLALIX.Model_Core;
using System;
using System.Windows;

namespace SOLLALIX.Platform_2D
{
    public class RawComboColor : RawComboBox
    {
        private const string Name = "RawComboColor";
        //==== Basic
        private WpfSectorColor scColor;

        //==== Method Section
        public bool ColorArray(string[] parColor, string parSelected)
        {
            bool blResult = false;
            try
            {
                // A fresh collection per call, so a second load replaces the list rather than
                // adding to it.
                scColor = new WpfSectorColor();
                scColor.LoadColors(parColor);

                blResult = FillComboColor(parSelected);
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "ColorArray");
            }
            return (blResult);
        }

        public bool SystemColors(string parSelected)
        {
            bool blResult = false;
            try
            {
                scColor = new WpfSectorColor();
                scColor.LoadSystemColors();

                blResult = FillComboColor(parSelected);
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SystemColors");
            }
            return (blResult);
        }

        private bool FillComboColor(string parSelected)
        {
            bool blResult = false;
            try
            {
                // ItemsSource is set before SelectedValue so the selection is looked up among the
                // new entries.
                fwComboBox.ItemsSource = scColor.ArrayNode();
                fwComboBox.SelectedValuePath = WpfSectorColor.c_valuepath;
                // Matched against each entry's atName, so parSelected must be a colour name as
                // loaded, e.g. Red after SystemColors.
                fwComboBox.SelectedValue = parSelected;

                blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "FillComboColor");
            }
            return (blResult);
        }
        //==== Constructor
        private void Init(System.Windows.DataTemplate parTemplate)
        {
            // The value path is set at construction as well, so it is in place whatever items
            // source is attached later.
            fwComboBox.SelectedValuePath = WpfSectorColor.c_valuepath;
            // A template already set, for instance in XAML, wins over parTemplate.
            if (fwComboBox.ItemTemplate == null)
                fwComboBox.ItemTemplate = parTemplate;
        }

        public RawComboColor(string parName, DataTemplate parTemplate)
            : base(parName)
        {
            Init(parTemplate);
        }

        public RawComboColor(System.Windows.Controls.ComboBox parElement,
            DataTemplate parTemplate)
            : base(parElement)
        {
            Init(parTemplate);
        }
    }
}
