/*
 * Wraps a WPF ComboBox as an input whose value is the selected key and displayed text joined by a
 * colon. ComboList fills the items with the key in each item's Tag and the text in its Content,
 * and sets SelectedValuePath to "Tag", so SetValue selects by key. SetValue stores the resulting
 * value in the ComboBox's own Tag as the last value. After RouteChange attaches a delegate,
 * KeyboardLost compares that stored value with the current one on focus loss and passes only real
 * differences to the window's ElementAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

using SOLLALIX.Platform_Core;

namespace SOLLALIX.Platform_2D
{
    public class RawComboBox : RawElement, IRawInput
    {
        /// <summary>
        /// Source name passed to GearPlatform.ShowException so reported errors identify this class.
        /// </summary>
        const string Name = "RawComboBox";

        /// <summary>
        /// Callback set by RouteChange; while it is null, KeyboardLost returns without comparing
        /// values.
        /// </summary>
        Delegate ndActChange;

        protected ComboBox fwComboBox { get { return fwElement as ComboBox; } }

        /// <summary>
        /// Null when nothing is selected or when the selected entry is not a ComboBoxItem.
        /// </summary>
        public ComboBoxItem fwSelectedItem { get { return fwComboBox.SelectedItem as ComboBoxItem; } }

        /// <summary>
        /// -1 means no selection; assigning -1 clears it, as the Delete key handler does.
        /// </summary>
        public int atIndex
        {
            get            { return fwComboBox.SelectedIndex; }
            set            { fwComboBox.SelectedIndex = value; }
        }

        public string atValue
        {
            // Joins key and text as "key:text", for example Tag "7" and Content "Red" give
            // "7:Red". When the key is empty, the text fills both halves, so "Red" gives
            // "Red:Red". Any exception yields an empty string.
            get
            {
                string mo;
                try
                {
                    string[] wo;
                    wo = new string[] { atKey, atContentStr };
                    if (wo[0].Length == 0)
                    {
                        wo[0] = atContentStr;
                    }
                    mo = string.Join(":", wo);
                }
                catch (Exception fo)
                {
                    mo = string.Empty;
                    GearPlatform.ShowException(fo, Name, "atValue");
                }
                return mo;
            }
        }

        public string atKey
        {
            // Empty unless a ComboBoxItem is selected; otherwise the item's Tag converted with
            // GearBase.ParseStr, which is the key written by ComboList.
            get
            {
                string mo = "";
                if (fwComboBox.SelectedIndex > -1 && fwSelectedItem != null)
                {
                    mo = GearBase.ParseStr( fwSelectedItem.Tag);
                }
                return mo;
            }
        }

        public string atContentStr
        {
            // Content that is a Panel is read through GetDisplayValue instead of being converted
            // directly.
            get
            {
                if (atContent is Panel)
                {
                    return GetDisplayValue(atContent as Panel);
                }
                else
                {
                    return GearBase.ParseStr(atContent);
                }
            }
        }

        public object atContent
        {
            // Empty string when there is no selection; falls back to SelectedValue when the
            // selection is not a ComboBoxItem.
            get
            {
                object mo = "";
                if (fwComboBox.SelectedIndex > -1)
                {
                    mo = fwSelectedItem != null ? fwSelectedItem.Content : fwComboBox.SelectedValue;
                }
                return mo;
            }
        }

        /// <summary>
        /// Kept in the ComboBox's Tag, separate from the items' Tags, so it stays with the control
        /// between focus changes.
        /// </summary>
        private string atLastValue
        {
            get { return GearBase.ParseStr(fwComboBox.Tag); }
            set { fwComboBox.Tag = value; }
        }

        /// <summary>
        /// Builds the same "key:text" string as atValue; this is the value RawPanelKeyValue reads
        /// for combo inputs.
        /// </summary>
        public object GetValue()
        {
            string[] wo;
            string mo;
            try
            {
                wo = new string[] { atKey, atContentStr };
                if (wo[0].Length == 0)
                {
                    wo[0] = atContentStr;
                }
                mo = string.Join(":", wo);
            }
            catch (Exception oo)
            {
                mo = string.Empty;
                GearPlatform.ShowException(oo, Name, "atValue");
            }

            return mo;
        }

        /// <summary>
        /// parValue must be a key, because SelectedValue is matched against item Tags. Recording
        /// the new value as the last value keeps the next focus loss from reporting this
        /// programmatic change. Returns false if an exception occurs.
        /// </summary>
        public bool SetValue(object parValue)
        {
            bool mo = false;
            try
            {
                fwComboBox.SelectedValue = parValue;
                atLastValue = atValue;
                mo = true;
            }
            catch (Exception oo)
            {
                GearPlatform.ShowException(oo, Name, "SetValue", atName);
            }
            return mo;
        }

        /// <summary>
        /// Writes only when nothing is selected; returns false when a selection already exists.
        /// </summary>
        public bool SetDefault(object parValue)
        {
            bool mo = false;
            if (fwComboBox.SelectedIndex < 0)
            {
                mo = SetValue(parValue);
            }
            return mo;

        }

        public T ParseSelected<T>() where T : RawElement
        {
            return ParseSelected().Parse<T>();
        }

        /// <summary>
        /// Needs a selected ComboBoxItem; with none, fwSelectedItem is null and reading Content
        /// throws.
        /// </summary>
        public RawElement ParseSelected()
        {
            return new RawElement(fwSelectedItem.Content as FrameworkElement);
        }

        public bool RefreshList(NodeField parField, IKeyValue parRow)
        {
            // Takes the current key for the field from the row, looked up by the field's name, and
            // refreshes without forcing a rebuild.
            return RefreshList(parField, parRow.Value(parField.atName), false);
        }

        public bool RefreshList(NodeField parField, object parKey, bool parForce)
        {
            bool mo = false;

            try
            {
                // Short-circuit: with parForce true, IsComboFresh is not called. Otherwise a fresh
                // list leaves mo true and keeps the existing items.
                if ((parForce)
                 || !(mo = parField.IsComboFresh()))
                {
                    if (mo = parField.FillComboKeyValue())
                    {
                        mo = ComboList(parField.scSelectItem);
                    }
                    else
                    {
                        // Filling failed, so selection is skipped and false is returned.
                        return mo;
                    }
                }

                // Selects only after a successful rebuild or freshness check, and only when
                // GearAux.Length reports a positive length for parKey.
                if (mo && GearAux.Length(parKey) > 0)
                {
                    SetValue(parKey);
                }
            }
            catch (Exception oo)
            {
                GearPlatform.ShowException(oo, Name, "RefreshList");
            }

            return mo;
        }

        /// <summary>
        /// Adds one item per key in ArrayKey order, with Content taken from ValueStr. Clearing the
        /// items first also drops any previous selection.
        /// </summary>
        public bool ComboList(RawKeyValue parKeyValue)
        {
            bool mo = false;
            try
            {
                string[] wo;
                ComboBoxItem fo;

                wo = parKeyValue.ArrayKey();
                fwComboBox.Items.Clear();
                // Ties SetValue's SelectedValue lookup to the Tag holding each key.
                fwComboBox.SelectedValuePath = "Tag";
                foreach (string ao in wo)
                {
                    fo = new ComboBoxItem()
                    {
                        Tag = ao,
                        Content = parKeyValue.ValueStr(ao)
                    };

                    fwComboBox.Items.Add(fo);
                }
                
                mo = true;
            }
            catch (Exception oo)
            {
                GearPlatform.ShowException(oo, Name, "ComboList");
            }

            return mo;
        }

        public bool RouteChange(Delegate parActEvent)
        {
            bool mo = false;

            try
            {
                // Removing before adding leaves at most one subscription however often this is
                // called; passing null only detaches the handler.
                fwComboBox.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(KeyboardLost); ;
                ndActChange = null;
                if (parActEvent != null)
                {
                    fwComboBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(KeyboardLost);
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

        private string GetDisplayValue(Panel parPanel)
        {
            string mo;
            try
            {
                // Reads the values of the panel's child inputs in order. The first value is used
                // when it is non-empty, otherwise the second. Any failure returns "".
                RawPanelKeyValue fo = new RawPanelKeyValue(parPanel);
                object[] wo = fo.ArrayValue();

                mo = GearBase.ParseStr(wo[0]);
                if (GearAux.Length(mo) == 0)
                {
                    mo = GearBase.ParseStr(wo[1]);
                }
            }
            catch (Exception oo)
            {
                mo = "";
                GearPlatform.ShowException(oo, Name, "GetDisplayValue");
            }

            return mo;
        }

        public void SetKeyPreview()
        {
            // The handler is removed before it is added, so repeated calls keep a single
            // subscription.
            fwComboBox.PreviewKeyDown -= new KeyEventHandler(Combobox_PreviewKeyDown);
            fwComboBox.PreviewKeyDown += new KeyEventHandler(Combobox_PreviewKeyDown);
        }

        private void Combobox_PreviewKeyDown(object sender, KeyEventArgs parArgs)
        {
            // Clears the selection; Handled is not set, so the key press continues routing.
            if (parArgs.Key == Key.Delete)
            {
                (sender as ComboBox).SelectedIndex = -1;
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
                    // The message carries both values, for example "Last:7:Red,New:9:Blue". Only
                    // an accepted action advances the last value, so a rejected change is reported
                    // again on the next focus loss.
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
                // Marking the event handled stops LostKeyboardFocus from bubbling further up the
                // element tree.
                parArgs.Handled = true;
            }
        }

        public RawComboBox(string parName) : base(new ComboBox(), parName)
        {
        }

        public RawComboBox(ComboBox parElement) : base(parElement)
        {

        }
    }
}
