/*
 * Wraps a WPF PasswordBox as an IRawInput whose value is the Password string. Unlike the text and
 * combo wrappers, it keeps no last value and has no change routing.
 */
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;
using System;
using System.Windows.Controls;

namespace SOLLALIX.Platform_2D
{
    public class RawPasswordBox : RawElement, IRawInput
    {
        const string Name = "RawPasswordBox";

        PasswordBox fwPasswordBox { get { return fwElement as PasswordBox; } }

        public string atValue { get { return fwPasswordBox.Password; } }

        public object GetValue() { return fwPasswordBox.Password; }

        public bool SetValue(object parValue)
        {
            bool mo = false;
            try
            {
                // Any object is stored as its GearBase.ParseStr form; an exception returns false.
                fwPasswordBox.Password = GearBase.ParseStr(parValue);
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
            // Writes only when GearAux.Length of the current password is zero; an existing
            // password counts as success.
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

        public RawPasswordBox(string parName) : base(new PasswordBox(), parName) { }

        public RawPasswordBox(PasswordBox parElement) : base(parElement) { }
    }
}
