/*
 * Static access points to the platform window, keyboard, markup core, model, and the window's
 * DiceRender and LandApplication, each read from its holder on every access. ShowException sends
 * errors to the window, or throws them when no window exists.
 */
using System;

using SOLLALIX.Markup_Core;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;
using SOLLALIX.Platform_Core;
using SOLLALIX.View_AppXml;
using SOLLALIX.View_Control;

namespace SOLLALIX.View_Core
{
	public static class GearViewCore
	{
		const string Name = "GearViewCore";
        
        #region "atribute"
		public static LandWindow            ndWindow       { get { return (LandWindow)GearPlatform.ndWindow ; } }
		public static PlatformKeyboard      ndKeyboard     { get { return GearPlatform.ndKeyboard; } }

        internal static MarkupCore          axMarkup       { get { return GearMarkupCore.axMarkup; } }

        /// <summary>
        /// Casts the window's render to DiceRender, which throws when no window is set.
        /// </summary>
        internal static DiceRender           ndSollaLixRender    { get { return (DiceRender)ndWindow.GetSollaLixRender(); } }
        internal static LandApplication    ndSollaLixApp       { get { return (LandApplication)ndSollaLixRender.ndRoot; } }
        internal static VirtualAxisModel    axModel        { get { return GearModelCore.axModel; } }
        #endregion

        #region "exception"
        internal static void ShowException(Exception parErr, string parClass, string parMethod)
        {
            ShowException(parErr, parClass, parMethod, "");
        }

        internal static void ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
		{
			// With no window there is nothing to report to, so the error is wrapped in a
			// NodeException and thrown. Callers whose catch blocks call this then throw instead of
			// returning.
			if (ndWindow == null) { throw new NodeException(parErr, parClass, parMethod, parExtraInfo); }
			ndWindow.PlatformException(parErr, parClass, parMethod, parExtraInfo);
		}
        #endregion
    }
}
