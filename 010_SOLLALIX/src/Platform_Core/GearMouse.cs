using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SOLLALIX.Model_Platform;
using SOLLALIX.Platform_2D;

namespace SOLLALIX.Platform_Core
{
    /// <summary>
    /// Mouse state, the element an action comes from, and mouse moves and clicks sent to the
    /// system (the joystick drives them).
    /// </summary>
    public static class GearMouse
    {
        private const string Name = "GearMouse";

        [DllImport("user32.dll")] private static extern bool GetCursorPos(out POINT parPoint);
        [DllImport("user32.dll")] private static extern bool SetCursorPos(int parX, int parY);
        [DllImport("user32.dll")] private static extern void mouse_event(uint parFlags, uint parX, uint parY, uint parData, UIntPtr parExtra);
        [StructLayout(LayoutKind.Sequential)] private struct POINT { public int X; public int Y; }

        public static bool IsButtonLeft() { return Mouse.LeftButton == MouseButtonState.Pressed; }

        /// <summary>
        /// An open combo box holds the mouse capture.
        /// </summary>
        public static bool CaptureComboBox() { return Mouse.Captured is ComboBox; }

        public static bool IsParentScrollViewer(ModelControl parElement)
        {
            DependencyObject doParent = parElement?.fwControl as DependencyObject;
            while ((doParent = Parent(doParent)) != null)
                if (doParent is ScrollViewer) { return true; }
            return false;
        }

        public static RawPoint GetPosition(IInputElement parElement) { return new RawPoint(Mouse.GetPosition(parElement)); }
        public static RawPoint GetPosition(RawElement parElement) { return GetPosition(parElement.fwElement); }

        /// <summary>
        /// The element that names the action: the element itself or its nearest named ancestor.
        /// </summary>
        public static ModelControl ActionElement(RawElement parElement)
        {
            DependencyObject doElement = parElement.fwElement;
            while (doElement != null && !(doElement is FrameworkElement feNamed && feNamed.Name.Length > 0))
                doElement = Parent(doElement);
            return doElement == null ? parElement : new RawElement((FrameworkElement)doElement);
        }

        public static string ActionSource(RawElement parElement) { return ActionElement(parElement).atName; }

        private static DependencyObject Parent(DependencyObject parElement)
        {
            if (parElement == null) { return null; }
            return LogicalTreeHelper.GetParent(parElement) ?? (parElement is Visual ? VisualTreeHelper.GetParent(parElement) : null);
        }

        /// <summary>
        /// A PNG file as the element's cursor: the image goes into a cursor file (which may hold
        /// PNG data) with its hot spot at the top left.
        /// </summary>
        public static bool CursorPNG(RawElement parElement, string parFileName)
        {
            bool retValue = false;
            try
            {
                byte[] bPng = File.ReadAllBytes(parFileName);
                MemoryStream msCursor = new MemoryStream();
                BinaryWriter bwCursor = new BinaryWriter(msCursor);
                bwCursor.Write((short)0); bwCursor.Write((short)2); bwCursor.Write((short)1);
                bwCursor.Write((byte)0); bwCursor.Write((byte)0); bwCursor.Write((byte)0); bwCursor.Write((byte)0);
                bwCursor.Write((short)0); bwCursor.Write((short)0);
                bwCursor.Write(bPng.Length); bwCursor.Write(22);
                bwCursor.Write(bPng);
                msCursor.Position = 0;
                retValue = parElement.SetCursor(new Cursor(msCursor));
            }
            catch (Exception err) { GearPlatform.ShowException(err, Name, "CursorPNG"); }
            return retValue;
        }

        /// <summary>
        /// Moves the system cursor parCount pixels towards Up, Down, Left or Right (or a pair such
        /// as UpLeft).
        /// </summary>
        public static bool Move(string parDirection, int parCount)
        {
            bool retValue = false;
            try
            {
                if (!GetCursorPos(out POINT ptCursor)) { return false; }
                string sDirection = parDirection.ToLowerInvariant();
                if (sDirection.Contains("up")) { ptCursor.Y -= parCount; }
                if (sDirection.Contains("down")) { ptCursor.Y += parCount; }
                if (sDirection.Contains("left")) { ptCursor.X -= parCount; }
                if (sDirection.Contains("right")) { ptCursor.X += parCount; }
                retValue = SetCursorPos(ptCursor.X, ptCursor.Y);
            }
            catch (Exception err) { GearPlatform.ShowException(err, Name, "Move"); }
            return retValue;
        }

        /// <summary>
        /// Clicks the named button (Left, Right, Middle) where the cursor stands.
        /// </summary>
        public static bool Click(string parButton)
        {
            bool retValue = false;
            try
            {
                uint iDown, iUp;
                switch (parButton.ToLowerInvariant())
                {
                    case "left": iDown = 0x0002; iUp = 0x0004; break;
                    case "right": iDown = 0x0008; iUp = 0x0010; break;
                    case "middle": iDown = 0x0020; iUp = 0x0040; break;
                    default: return false;
                }
                mouse_event(iDown, 0, 0, 0, UIntPtr.Zero);
                mouse_event(iUp, 0, 0, 0, UIntPtr.Zero);
                retValue = true;
            }
            catch (Exception err) { GearPlatform.ShowException(err, Name, "Click"); }
            return retValue;
        }
    }
}
