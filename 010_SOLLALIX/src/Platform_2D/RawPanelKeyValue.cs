/*
 * Exposes the input controls inside a panel as an IKeyValue collection, addressed by each child's
 * name or index. Every read and write goes through ParseInput, which chooses a RawComboBox,
 * RawLabel, RawPasswordBox or RawTextBox wrapper from the element's markup tag, then calls its
 * IRawInput GetValue or SetValue. The typed ValueXxx accessors convert that result with GearBase
 * parsers. The RawElement constructor unwraps a Border or ScrollViewer to reach the inner panel.
 * Close sets ndPanel to null, so nothing else should be called after it.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;
using System;
using System.Windows.Controls;

namespace SOLLALIX.Platform_2D
{
    public partial class RawPanelKeyValue : IKeyValue
    {
        const string Name = "RawPanelKeyValue";
        /// <summary>
        /// Both indexers pass straight through to the panel's own lookup.
        /// </summary>
        public RawElement this[int index]
        {
            get { return ndPanel[index]; }
        }

        public RawElement this[string key]
        {
            get { return ndPanel[key]; }
        }

        /// <summary>
        /// Set only by the constructors and cleared by Close.
        /// </summary>
        public RawPanel ndPanel { get; private set; }

        public int atCount
        {
            get
            {
                return ndPanel.ndCount;
            }
        }

        public string[] ArrayKey()
        {
            // Starts at -1 and is pre-incremented, so the first name lands at index 0.
            int mo = -1;

            string[] wo;
            try
            {
                RawElement[] ao = ndPanel.ArrayNode();
                wo = new string[ao.Length];
                // Names follow ArrayNode order; any error returns null.
                foreach (RawElement fo in ao)
                {
                    wo[++mo] = fo.atName;
                }
            }
            catch (Exception oo)
            {
                wo = null;
                GearPlatform.ShowException(oo, Name, "ArrayKey");
            }

            return wo;
        }

        public object[] ArrayValue()
        {
            object[] mo;
            try
            {
                // Uses the same ArrayNode order as ArrayKey, so ArrayKey()[i] pairs with
                // ArrayValue()[i]. If any node fails, the whole result is null.
                RawElement[] to = ndPanel.ArrayNode();
                RawIndex oo = new RawIndex();
                foreach (RawElement ao in to)
                {
                    oo.Add(ParseInput(ao).GetValue());
                }

                // Values are collected in a RawIndex and returned as a string array.
                mo = oo.ArrayOf<string>();
            }
            catch (Exception uo)
            {
                mo = null;
                GearPlatform.ShowException(uo, Name, "ArrayValue");
            }

            return mo;
        }

        public bool ExistKey(string parKey)
        {
            bool mo = false;
            try
            {
                // False when no element has that name or when the lookup throws.
                mo = ndPanel.FindByName<RawElement>(parKey) != null;
            }
            catch (Exception oo)
            {
                GearPlatform.ShowException(oo, Name, "ExistKey");
            }
            return mo;
        }

        public void SetValue(string parKey, object parValue)
        {
            // Has no existence check; Update calls ExistKey before reaching this.
            IRawInput wo = ParseInput(parKey);
            wo.SetValue(parValue);
        }

        public object Value(string parKey)
        {
            // Null when the input could not be resolved or its GetValue threw. For a combo box the
            // value is the "key:text" string.
            return GetValue(ParseInput(parKey));
        }

        public object Value(int parIndex)
        {
            return GetValue(ParseInput(parIndex));
        }

        public bool ValueBool(string parKey)
        {
            // Each typed accessor below reads Value by name or index and converts it with the
            // matching GearBase parser.
            return GearBase.ParseBool(Value(parKey));
        }

        public bool ValueBool(int parIndex)
        {
            return GearBase.ParseBool(Value(parIndex));
        }

        public DateTime ValueDateTime(string parKey)
        {
            return GearBase.ParseDateTime(Value(parKey));
        }

        public DateTime ValueDateTime(int parIndex)
        {
            return GearBase.ParseDateTime(Value(parIndex));
        }

        public double ValueDbl(string parKey)
        {
            return GearBase.ParseDbl(Value(parKey));
        }

        public double ValueDbl(int parIndex)
        {
            return GearBase.ParseDbl(Value(parIndex));
        }

        public T ValueEnum<T>(string parKey)
        {
            return GearBase.ParseEnum<T>(Value(parKey));
        }

        public T ValueEnum<T>(int parIndex)
        {
            return GearBase.ParseEnum<T>(Value(parIndex));
        }

        public float ValueFlt(string parKey)
        {
            return GearBase.ParseFlt(Value(parKey));
        }

        public float ValueFlt(int parIndex)
        {
            return GearBase.ParseFlt(Value(parIndex));
        }


        public int ValueInt(string parKey)
        {
            return GearBase.ParseInt(Value(parKey));
        }

        public int ValueInt(int parIndex)
        {
            return GearBase.ParseInt(Value(parIndex));
        }

        public string ValueStr(string parKey)
        {
            return GearBase.ParseStr(Value(parKey));
        }

        public string ValueStr(int parIndex)
        {
            return GearBase.ParseStr(Value(parIndex));
        }

        public string FormatValue(NodeField parField)
        {
            // Looks up the value by the field's name and formats it according to that field.
            return GearAux.FormatValue(Value(parField.atName), parField);
        }

        public bool IsEqualStr(string parKey, object parValue)
        {
            // Both sides are converted to strings before GearAux.IsEqualStr compares them.
            return GearAux.IsEqualStr(ValueStr(parKey), GearBase.ParseStr(parValue));
        }

        public bool ValueEquals(int parIndex, object parValue)
        {
            // Uses object.Equals. Text and combo inputs return strings, so a non-string parValue
            // such as the int 5 never equals the text "5".
            return Equals(Value(parIndex), parValue);
        }

        public int ValueLength(int parIndex)
        {
            return GearAux.Length(Value(parIndex));
        }

        public int ValueLength(string parKey)
        {
            return GearAux.Length(Value(parKey));
        }

        public string RemoveSpecial(int parIndex)
        {
            return GearBase.RemoveSpecial(ValueStr(parIndex));
        }

        public string RemoveSpecial(string parKey)
        {
            return GearBase.RemoveSpecial(ValueStr(parKey));
        }

        public void SetValue(int parIndex, object parValue)
        {
            ParseInput(parIndex).SetValue(parValue);
        }

        /// <summary>
        /// The panel's inputs named in parKeyValue take its values; other keys are left out.
        /// </summary>
        public void Update(IKeyValue parKeyValue)
        {
            foreach (string sKey in parKeyValue.ArrayKey())
            {
                if (ExistKey(sKey)) { SetValue(sKey, parKeyValue.Value(sKey)); }
            }
        }

        public virtual void Close()
        {
            // Closes the wrapped panel before dropping the reference to it.
            ndPanel.Close();
            ndPanel = null;
        }

        public int ValueIndex(string parKey)
        {
            // The named element must be a combo box. Returns its selected index, which is -1 when
            // nothing is selected.
            return ndPanel.FindByName<RawComboBox>(parKey).atIndex;
        }

        public string ComboSql(NodeField parField, string parInput)
        {
            string mo;
            try
            {
                // Uses only the combo box's key, not the joined "key:text" value, together with
                // the field's data type. Any error returns "".
                RawComboBox wo = ndPanel[parInput].Parse<RawComboBox>();
                mo = GearBase.ParseSql(parField.atDataType, wo.atKey);
            }
            catch (Exception oo)
            {
                mo = "";
                GearPlatform.ShowException(oo, Name, "ComboSql");
            }

            return mo;
        }

        public RawKeyValue ForApply(NodeField[] parField)
        {
            RawKeyValue mo;
            try
            {
                mo = new RawKeyValue();

                RawElement wo;
                // Combo boxes contribute only their key, and other inputs their GetValue result.
                // For example, a "Color" combo showing "Red" with Tag "7" stores "7", where
                // Value("Color") gives "7:Red". Any failure returns null for the whole set.
                foreach (NodeField fo in parField)
                {
                    wo = ndPanel[fo.atName];
                    if (wo.atType == sollalix_MarkupTag.ComboBox)
                    {
                        mo[fo.atName] = wo.Parse<RawComboBox>().atKey;
                    }
                    else
                    {
                        mo[fo.atName] = ParseInput(fo.atName).GetValue();
                    }
                }
            }
            catch (Exception oo)
            {
                mo = null;
                GearPlatform.ShowException(oo, Name, "ForApply");
            }
            return mo;
        }

        public bool RouteChange(string parKey, Delegate parActEvent)
        {
            bool mo = false;
            try
            {
                RawElement fo = ndPanel[parKey];
                // Only combo boxes and text boxes get a change handler; other element types are
                // left unrouted.
                switch (fo.atType)
                {
                    case sollalix_MarkupTag.ComboBox:
                        mo = fo.Parse<RawComboBox>().RouteChange(parActEvent);
                        break;

                    case sollalix_MarkupTag.TextBox:
                        mo = fo.Parse<RawTextBox>().RouteChange(parActEvent);
                        break;
                }

                // The result is true whenever no exception occurs, including for element types
                // that were not routed.
                mo = true;
            }
            catch (Exception oo)
            {
                GearPlatform.ShowException(oo, Name, "RouteChange");
            }
            return mo;
        }

        private object GetValue(IRawInput parInput)
        {
            object mo = null;
            try
            {
                // A null input, from a failed ParseInput, yields null instead of an exception.
                if (parInput != null)
                {
                    mo = parInput.GetValue();
                }
            }
            catch (Exception oo)
            {
                GearPlatform.ShowException(oo, Name, "GetValue");
            }
            return mo;
        }

        private IRawInput ParseInput(int parIndex)
        {
            return ParseInput(ndPanel[parIndex]);
        }

        private IRawInput ParseInput(string parKey)
        {
            return ParseInput(ndPanel[parKey]);
        }

        private IRawInput ParseInput(RawElement parElement)
        {
            IRawInput mo;
            try
            {
                switch (parElement.atType)
                {
                    case sollalix_MarkupTag.ComboBox:
                        mo = parElement.Parse<RawComboBox>();
                        break;

                    case sollalix_MarkupTag.Label:
                        mo = parElement.Parse<RawLabel>();
                        break;

                    case sollalix_MarkupTag.PasswordBox:
                        // When the tag says PasswordBox but the control is not a PasswordBox, it
                        // is handled as a text box.
                        if (parElement.fwElement is PasswordBox)
                        {
                            mo = parElement.Parse<RawPasswordBox>();
                        }
                        else
                        {
                            mo = parElement.Parse<RawTextBox>();
                        }
                        break;

                    // Any other tag, including TextBox, is treated as a text box. Failures return
                    // null.
                    default:
                        mo = parElement.Parse<RawTextBox>();
                        break;
                }
            }
            catch (Exception oo)
            {
                mo = null;
                GearPlatform.ShowException(oo, Name, "ParseInput");
            }
            return mo;
        }

        public RawPanelKeyValue(RawElement parElement)
        {
            // A Border or ScrollViewer is not a panel itself, so its content is taken as the
            // panel; any other element is wrapped directly.
            switch (parElement.atType)
            {
                case sollalix_MarkupTag.Border:
                    ndPanel = parElement.Parse<RawBorder>().GetContent<RawPanel>();
                    break;

                case sollalix_MarkupTag.ScrollViewer:
                    ndPanel = parElement.Parse<RawScrollArea>().GetContent<RawPanel>();
                    break;

                default:
                     ndPanel = new RawPanel(parElement);
                    break;
            }

        }

        internal RawPanelKeyValue(Panel parElement)
        {
            // Used by RawComboBox.GetDisplayValue to read a panel shown as item content.
            ndPanel = new RawPanel(parElement);
        }
    }
}
