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
            // Only these three controls count as input; other focused elements do not.
            return Keyboard.FocusedElement is TextBox || Keyboard.FocusedElement is PasswordBox || Keyboard.FocusedElement is ComboBox;
        }
        public override bool IsFocusMultLine()
        {
            // Only a TextBox with AcceptsReturn counts, since Enter then types a new line.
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
            // Assumes F1 to F24 lie in one contiguous run in sollalix_Key.
            return parKey >= sollalix_Key.F1 && parKey <= sollalix_Key.F24;
        }
        /// <summary>
        /// The arrow key held down, or None.
        /// </summary>
        public override sollalix_Key IsDirectionKey()
        {
            // When several arrows are held, the first in the order Left, Up, Right, Down wins.
            foreach (Key kyArrow in new[] { Key.Left, Key.Up, Key.Right, Key.Down })
                if (Keyboard.IsKeyDown(kyArrow)) { return GearKeyboard.ParseKey(kyArrow); }
            return sollalix_Key.None;
        }
        public override ModelControl FocusElement()
        {
            // Null when nothing has focus or the focused element is not a FrameworkElement. Each
            // call wraps the element in a new RawElement.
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
        /// The key of the same name: the two enums name the keys alike but number them apart
        /// (WPF's Escape is 13, the Model's Enter). A key WPF names twice goes by the Model's name;
        /// a key the Model lacks is None.
        /// </summary>
        public static sollalix_Key ParseKey(Key parKey)
        {
            switch (parKey)
            {
                case Key.Enter: return sollalix_Key.Enter;
                case Key.PageUp: return sollalix_Key.PageUp;
                case Key.PageDown: return sollalix_Key.PageDown;
                case Key.Capital: return sollalix_Key.Capital;
                case Key.KanaMode: return sollalix_Key.KanaMode;
                case Key.HanjaMode: return sollalix_Key.HanjaMode;
                case Key.Snapshot: return sollalix_Key.Snapshot;
                case Key.Oem1: return sollalix_Key.Oem1;
                case Key.OemQuestion: return sollalix_Key.OemQuestion;
                case Key.Oem3: return sollalix_Key.Oem3;
                case Key.OemOpenBrackets: return sollalix_Key.OemOpenBrackets;
                case Key.Oem5: return sollalix_Key.Oem5;
                case Key.Oem6: return sollalix_Key.Oem6;
                case Key.OemQuotes: return sollalix_Key.OemQuotes;
                case Key.OemBackslash: return sollalix_Key.OemBackslash;
            }
            // Every other key goes by a case-sensitive name match.
            return System.Enum.TryParse(parKey.ToString(), out sollalix_Key skKey) ? skKey : sollalix_Key.None;
        }

        public static bool IsFocusElement(FrameworkElement parElement) { return parElement != null && parElement.IsKeyboardFocusWithin; }

        public static bool SetFocus(FrameworkElement parElement)
        {
            // Both logical focus and keyboard focus must succeed. Keyboard.Focus returns null when
            // the keyboard focus is refused.
            return parElement != null && parElement.Focus() && Keyboard.Focus(parElement) != null;
        }
    }

    public static class GearTime
    {
        private const string Name = "GearTime";

        /// <summary>
        /// The value is in milliseconds: 250 gives a quarter second.
        /// </summary>
        public static Duration CreateMiliSecs(int parMiliSecs) { return new Duration(System.TimeSpan.FromMilliseconds(parMiliSecs)); }
    }
}
