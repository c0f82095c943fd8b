/*
 * Wraps a WPF Slider with an optional text box that mirrors its value and an optional change
 * callback. SetValue updates the mirror first, records the slider's current value as the last
 * value, and then moves the slider. If RouteChange attached a delegate, the resulting ValueChanged
 * event runs SliderValueChanged, which reports last and new values to the window's ElementAction.
 * Because the old value is recorded before the move, programmatic changes are reported too, unlike
 * the text and combo wrappers.
 */
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;
using System;
using System.Windows.Controls;

using System.Windows.Threading;
using Duration = System.Windows.Duration;

namespace SOLLALIX.Platform_2D
{
    public class RawSlider : RawElement
    {
        const string Name = "RawSlider";

        Slider fwSlider { get { return fwElement as Slider; } }

        public string atValueStr
        {
            get
            {
                // Uses the current culture's ToString, while the callback message uses
                // GearBase.FormatUS.
                return fwSlider.Value.ToString();
            }
        }

        public double atValue
        {
            get
            {
                return fwSlider.Value;
            }
        }

        /// <summary>
        /// Stored in the slider's Tag as a double and read back through GearBase.ParseDbl.
        /// </summary>
        double atLastValue
        {
            get { return GearBase.ParseDbl(fwSlider.Tag); }
            set { fwSlider.Tag = value; }
        }

        /// <summary>
        /// Mirror target set by DisplayTo; a null value turns mirroring off.
        /// </summary>
        RawTextBox ndTextBox {  get; set; }

        Delegate ndActChange {  get; set; }

        public bool RouteChange(Delegate parActEvent)
        {
            bool mo = false;

            try
            {
                // Removing before adding keeps at most one subscription; a null parActEvent only
                // detaches the handler.
                fwSlider.ValueChanged -= new 
                    System.Windows.RoutedPropertyChangedEventHandler<double>(SliderValueChanged);
                ndActChange = null;
                if (parActEvent != null)
                {
                    fwSlider.ValueChanged += new 
                        System.Windows.RoutedPropertyChangedEventHandler<double>(SliderValueChanged);

                    ndActChange = parActEvent;
                }

                mo = true;
            }
            catch (Exception oo)
            {
                GearPlatform.ShowException(oo, Name, "RouteChange");
            }
            return mo;
        }

        public bool DisplayTo(RawTextBox parTextBox)
        {
            ndTextBox = parTextBox;
            return true;
        }

        public bool SetValue(object parValue)
        {
            return SetValue(GearBase.ParseDbl(parValue));
        }

        public bool SetValue(double parValue)
        {
            // The mirror shows the requested number, but WPF coerces Slider.Value into its Minimum
            // to Maximum range. With the default 0 to 10 range, SetValue(25) shows "25" until an
            // accepted change rewrites it to "10".
            if (ndTextBox != null)
            {
                ndTextBox.atValue = GearBase.ParseStr(parValue);
            }

            // The old value must be recorded before the move, because the ValueChanged raised by
            // the next line compares against it.
            atLastValue = fwSlider.Value;
            fwSlider.Value = parValue;
            return true;
        }

        private void SliderValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> parArgs)
        {
            try
            {
                if (ndActChange == null)
                {
                    return;
                }

                if (atLastValue != atValue)
                {
                    // Only an accepted action advances the last value and refreshes the mirror
                    // text.
                    if (GearPlatform.FindWindow(fwElement).ElementAction(ndActChange,
                                                                         this,
                                                                         $"Last:{GearBase.FormatUS(atLastValue)},New:{GearBase.FormatUS(atValue)}"))
                    {
                        atLastValue = atValue;

                        if (ndTextBox != null)
                        {
                            ndTextBox.atValue = atValueStr;
                        }
                    }
                }
            }
            catch (Exception oo)
            {
                GearPlatform.ShowException(oo, Name, "SliderValueChanged");
            }
            finally
            {
                // Stops the ValueChanged routed event from bubbling to parent elements.
                parArgs.Handled = true;
            }
        }

        public RawSlider(string parName) : base(new Slider(), parName) { }

        public RawSlider(Slider parElement) : base(parElement) { }
    }
}
