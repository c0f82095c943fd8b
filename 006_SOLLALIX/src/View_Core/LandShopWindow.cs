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
    /// Window type with no behaviour of its own; everything comes from PlatShopWindow.
    /// </summary>
    public class LandShopWindow : PlatShopWindow
    {
        /// <summary>
        /// The shop window stands over its main window.
        /// </summary>
        public bool Init(LandWindow parWindow)
        {
            Owner = parWindow;
            Left = parWindow.Left; Top = parWindow.Top;
            Width = parWindow.ActualWidth; Height = parWindow.ActualHeight;
            return true;
        }

        public LandShopWindow()
        {
        }
    }
}
