using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Exception;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Enum;
using SOLLALIX.View_Control;

namespace SOLLALIX.View_Core
{
    /// <summary>
    /// The borderless shop window (a PlatShopWindow) that Init sets over a main window.
    /// </summary>
    public class LandShopWindow : PlatShopWindow
    {
        /// <summary>
        /// The shop window stands over its main window and shows the element, taken from where
        /// it stood (the desktop's border, LandScreen.EjectShopWindow).
        /// </summary>
        public bool Init(LandWindow parWindow, RawElement parContent)
        {
            Owner = parWindow;
            Left = parWindow.Left; Top = parWindow.Top;
            Width = parWindow.ActualWidth; Height = parWindow.ActualHeight;
            parContent.Disconnect(); Content = parContent.fwElement;
            return true;
        }

        public LandShopWindow()
        {
        }
    }
}
