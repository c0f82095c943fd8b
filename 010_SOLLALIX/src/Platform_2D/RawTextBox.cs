/*
 * Wraps a WPF TextBox as an IRawInput, with selection access, an optional status target and a
 * change callback. SetValue writes the text and records it in the TextBox's Tag as the last value.
 * KeyboardLost compares that stored value with the current text on focus loss and passes real
 * differences to the window's ElementAction. MicroCopy adds focus handlers that clear a given text
 * on entry and restore it when the box is left empty.
 */
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SOLLALIX.Platform_2D
{
    public class RawTextBox : RawElement, IRawInput
    {
        const string Name = "RawTextBox";

        internal TextBox fwTextBox { get { return fwElement as TextBox; } }

        /// <summary>
        /// WPF returns -1 while layout information is unavailable, so IsMultLine is then false.
        /// </summary>
        public int atLineCount { get{ return fwTextBox.LineCount; } }

        public int atSelectionLength
        {
            get { return fwTextBox.SelectionLength; }
            set { fwTextBox.SelectionLength = value; }
        }

        public int atSelectionStart
        {
            get { return fwTextBox.SelectionStart; }
            set { fwTextBox.SelectionStart = value; }
        }

        public string atValue
        {
            get { return fwTextBox.Text; }
            // Unlike SetValue, this setter leaves the last value alone, so text written here is
            // reported on the next focus loss. RawSlider mirrors its value through this setter.
            set { fwTextBox.Text = value; }
        }

        private string atLastValue
        {
            get { return GearBase.ParseStr(fwTextBox.Tag); }
            set { fwTextBox.Tag = value; }
        }

        /// <summary>
        /// Text compared and restored by the MicroCopy focus handlers.
        /// </summary>
        private string atMCopy { get; set; }

        private Delegate ndActChange { get; set; }

        /// <summary>
        /// Set by RouteStatus; SetStatus throws while it is null.
        /// </summary>
        private IRawInput ndStatus { get; set; }

        public bool IsMultLine()
        {
            return fwTextBox.LineCount > 1;
        }

        public T ndContext<T>()
        {
            // Direct cast, so a DataContext of another type throws. A null DataContext throws when
            // T is a value type.
            return (T) fwElement.DataContext;
        }

        public bool AppendText(string parText)
        {
            fwTextBox.AppendText(parText);
            return true;
        }

        public void SetStatus(string parStatus)
        {
            ndStatus.SetValue(parStatus);
        }

        public void RouteStatus(IRawInput parStatus)
        {
            ndStatus = parStatus;
        }

        public bool MicroCopy(string parText)
        {
            bool mo = false;

            try
            {
                // Each call subscribes the two handlers. parText is not written into the box here;
                // it appears only after the box loses focus while empty.
                fwTextBox.GotFocus += new RoutedEventHandler(mcopy_focus);
                fwTextBox.LostFocus += new RoutedEventHandler(mcopy_exit);
                atMCopy = parText;

                mo = true;
            }
            catch (Exception oo)
            {
                GearPlatform.ShowException(oo, Name, "MicroCopy");
            }
            return mo;
        }

        public int ValueInt()
        {
            return GearBase.ParseInt(fwTextBox.Text);
        }

        public object GetValue()
        {
            return fwTextBox.Text;
        }

        public bool SetValue(object parValue)
        {
            bool mo = false;
            try
            {
                fwTextBox.Text = GearBase.ParseStr(parValue);
                // Recording the written text keeps the next focus loss from reporting this
                // programmatic change.
                atLastValue = fwTextBox.Text;
                mo = true;
            }
            catch (Exception oo)
            {
                GearPlatform.ShowException(oo, Name, "SetValue", atName);
            }
            return mo;
        }

        public bool SetDefault(object parValue)
        {
            bool mo = false;
            // Writes only when the box is empty; existing text counts as success.
            if (GearAux.Length(GetValue()) == 0)
            {
                mo = SetValue(parValue);
            }
            else
            {
                mo = true;
            }
            return mo;
        }

        public bool RouteChange(Delegate parActEvent)
        {
            bool mo = false;

            try
            {
                // Removing before adding keeps at most one subscription; a null parActEvent only
                // detaches the handler.
                fwTextBox.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(KeyboardLost);
                ndActChange = null;
                if (parActEvent != null)
                {
                    fwTextBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(KeyboardLost);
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

        private void mcopy_exit(object sender, RoutedEventArgs parArgs)
        {
            if (fwTextBox.Text.Length == 0)
            {
                fwTextBox.Text = atMCopy;
            }
        }

        private void mcopy_focus(object sender, RoutedEventArgs parArgs)
        {
            // Compares with GearAux.IsEqualStr, so text the user typed that differs stays in
            // place.
            if (GearAux.IsEqualStr(fwTextBox.Text, atMCopy))
            {
                fwTextBox.Text = string.Empty;
            }
        }

        private void KeyboardLost(object sender, KeyboardFocusChangedEventArgs parArgs)
        {
            try
            {
                if (ndActChange == null)
                {
                    return;
                }

                if (atLastValue != atValue)
                {
                    // Only an accepted action advances the last value, so a rejected edit is
                    // reported again on the next focus loss.
                    if (GearPlatform.FindWindow(fwElement).ElementAction(ndActChange,
                                                                         this,
                                                                         $"Last:{atLastValue},New:{atValue}"))
                    {
                        atLastValue = atValue;
                    }
                }
            }
            catch (Exception oo)
            {
                GearPlatform.ShowException(oo, Name, "KeyboardLost");
            }
            finally
            {
                // Stops LostKeyboardFocus from bubbling further up the element tree.
                parArgs.Handled = true;
            }
        }

        public RawTextBox(string parName) : base(new TextBox(), parName)
        {            
        }

        public RawTextBox(TextBox parElement) : base(parElement)
        {

        }

    }
}
