using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Platform;
using SOLLALIX.Platform_2D;

namespace SOLLALIX.Platform_Core
{
    /// <summary>
    /// The Model's keyboard on WPF: modifier keys and keyboard focus.
    /// </summary>
    public class PlatformKeyboard : ModelKeyboard
    {
        private const string Name = "PlatformKeyboard";

        public override bool IsFocusInput()
        {
            return Keyboard.FocusedElement is TextBox || Keyboard.FocusedElement is PasswordBox || Keyboard.FocusedElement is ComboBox;
        }
        public override bool IsFocusMultLine()
        {
            return Keyboard.FocusedElement is TextBox tbFocus && tbFocus.AcceptsReturn;
        }
        public override bool IsKeyAlt() { return (Keyboard.Modifiers & ModifierKeys.Alt) != 0; }
        public override bool IsKeyControl() { return (Keyboard.Modifiers & ModifierKeys.Control) != 0; }
        public override bool IsKeyShift() { return (Keyboard.Modifiers & ModifierKeys.Shift) != 0; }
        public override bool SetFocus(ModelControl parElement)
        {
            return GearKeyboard.SetFocus(parElement?.fwControl as FrameworkElement);
        }
        public override bool IsFNKey(sollalix_Key parKey)
        {
            return parKey >= sollalix_Key.F1 && parKey <= sollalix_Key.F24;
        }
        /// <summary>
        /// The arrow key held down, or None.
        /// </summary>
        public override sollalix_Key IsDirectionKey()
        {
            foreach (Key kyArrow in new[] { Key.Left, Key.Up, Key.Right, Key.Down })
                if (Keyboard.IsKeyDown(kyArrow)) { return GearKeyboard.ParseKey(kyArrow); }
            return sollalix_Key.None;
        }
        public override ModelControl FocusElement()
        {
            return Keyboard.FocusedElement is FrameworkElement feFocus ? new RawElement(feFocus) : null;
        }
        public override T FocusElement<T>()
        {
            return FocusElement()?.Parse<T>();
        }
    }

    public static class GearKeyboard
    {
        private const string Name = "GearKeyboard";

        /// <summary>
        /// The key enum follows WPF's key values.
        /// </summary>
        public static sollalix_Key ParseKey(Key parKey) { return (sollalix_Key)(int)parKey; }

        public static bool IsFocusElement(FrameworkElement parElement) { return parElement != null && parElement.IsKeyboardFocusWithin; }

        public static bool SetFocus(FrameworkElement parElement)
        {
            return parElement != null && parElement.Focus() && Keyboard.Focus(parElement) != null;
        }
    }

    public static class GearTime
    {
        private const string Name = "GearTime";

        public static Duration CreateMiliSecs(int parMiliSecs) { return new Duration(System.TimeSpan.FromMilliseconds(parMiliSecs)); }
    }
}
