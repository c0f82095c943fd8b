/*
 * Adapts a WPF CheckBox to the IRawInput get/set contract, converting incoming values through
 * GearBase.ParseBool and returning the checked state as it is.
 */
using SOLLALIX.Model_Core;
using System.Windows.Controls;

namespace SOLLALIX.Platform_2D
{
    public class RawCheckBox : RawElement, IRawInput
    {
        private const string Name = "RawCheckBox";

        private CheckBox fwCheckBox
        {
            get { return (fwElement as CheckBox); }
        }
        //==== Method Section
        public object GetValue()
        {
            // Returns the boxed bool?, so an indeterminate box gives null rather than false.
            return (fwCheckBox.IsChecked);
        }
        public bool SetDefault(object parValue)
        {
            // Unlike the image and label inputs, SetDefault here does not check for an existing
            // value and overwrites the state just as SetValue does.
            fwCheckBox.IsChecked = GearBase.ParseBool(parValue);

            return (true);
        }
        public bool SetValue(object parValue)
        {
            fwCheckBox.IsChecked = GearBase.ParseBool(parValue);

            return (true);
        }
        //==== Constructor
        public RawCheckBox(string parName)
            : base(new CheckBox(), parName)
        {
        }
        public RawCheckBox(CheckBox parElement)
            : base(parElement)
        {
        }
    }
}
