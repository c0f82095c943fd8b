/*
 * Wraps a StackPanel as a RawPanel, creating a new one or casting an existing element, which
 * becomes null if it is not a StackPanel.
 */
using System.Windows;
using System.Windows.Controls;

namespace SOLLALIX.Platform_2D
{
    public class RawStackPanel : RawPanel
    {
        const string Name = "RawStackPanel";

        public RawStackPanel(string parName) : base(new StackPanel(), parName) { }

        public RawStackPanel(FrameworkElement parElement) : base(parElement as StackPanel) { }
    }
}
