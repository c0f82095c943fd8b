using System;
using System.Windows;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Platform_Core
{
    /// <summary>
    /// The platform's current window and keyboard, and its error report.
    /// </summary>
    public static class GearPlatform
    {
        private const string Name = "GearPlatform";

        /// <summary>
        /// The current window: the last platform window made current (activated).
        /// </summary>
        public static PlatformWindow ndWindow { get; internal set; }

        /// <summary>
        /// WPF keyboard; the program's model gets it at its start (AxisModel.Init).
        /// </summary>
        public static PlatformKeyboard ndKeyboard { get; } = new PlatformKeyboard();

        /// <summary>
        /// The platform window that holds the element; the current window when it has none.
        /// </summary>
        public static PlatformWindow FindWindow(DependencyObject parElement)
        {
            PlatformWindow retValue = null;
            if (parElement != null) { retValue = Window.GetWindow(parElement) as PlatformWindow; }
            return retValue ?? ndWindow;
        }

        public static string ShowException(Exception parErr, string parClass, string parMethod)
        {
            return ShowException(parErr, parClass, parMethod, "");
        }

        /// <summary>
        /// Shown by the current window; before a window exists it goes to the model's report.
        /// </summary>
        public static string ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
        {
            if (ndWindow == null)
            {
                GearModelCore.ShowException(parErr, parClass, parMethod, parExtraInfo);
                return parErr.Message;
            }
            return ndWindow.PlatformException(parErr, parClass, parMethod, parExtraInfo);
        }
    }
}
