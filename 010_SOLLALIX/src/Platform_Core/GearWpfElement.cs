using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;

namespace SOLLALIX.Platform_Core
{
    /// <summary>
    /// WPF element helpers: type, place in the tree, layout.
    /// </summary>
    public static class GearWpfElement
    {
        private const string Name = "GearWpfElement";

        /// <summary>
        /// The markup tag of a WPF element; a ScrollViewer is the Panel of the markup.
        /// </summary>
        public static sollalix_MarkupTag ParseType(FrameworkElement parElement)
        {
            // The order matters: Grid and StackPanel derive from Panel, and ComboBox, TextBox,
            // PasswordBox, Label and ScrollViewer from Control, so each must come before its base
            // case.
            switch (parElement)
            {
                case null: return sollalix_MarkupTag.None;
                case Border _: return sollalix_MarkupTag.Border;
                case Grid _: return sollalix_MarkupTag.Grid;
                case StackPanel _: return sollalix_MarkupTag.StackPanel;
                case Panel _: return sollalix_MarkupTag.Panel;
                case ScrollViewer _: return sollalix_MarkupTag.Panel;
                case ComboBox _: return sollalix_MarkupTag.ComboBox;
                case TextBox _: return sollalix_MarkupTag.TextBox;
                case PasswordBox _: return sollalix_MarkupTag.PasswordBox;
                case Label _: return sollalix_MarkupTag.Label;
                case TextBlock _: return sollalix_MarkupTag.Span;
                case Image _: return sollalix_MarkupTag.Image;
                case Control _: return sollalix_MarkupTag.Control;
                default: return sollalix_MarkupTag.FrameworkElement;
            }
        }

        public static sollalix_Alignment ParseAlignH(string parAlign) { return GearBase.ParseEnum<sollalix_Alignment>(Capital(parAlign)); }
        public static VerticalAlignment ParseAlignV(string parAlign) { return GearBase.ParseEnum<VerticalAlignment>(Capital(parAlign)); }
        /// <summary>
        /// "LEFT" and "left" both give "Left", as the enum names expect. An empty text stays empty.
        /// </summary>
        private static string Capital(string parText) { return parText.Length == 0 ? parText : char.ToUpperInvariant(parText[0]) + parText.Substring(1).ToLowerInvariant(); }

        public static T[] ArrayOf<T>(Panel parPanel)
        {
            // Children that are not FrameworkElements are skipped, so the array can be shorter
            // than Children.
            return parPanel.Children.OfType<FrameworkElement>().Select(fe => GearReflection.CreateTypeT<T>(fe)).ToArray();
        }

        public static FrameworkElement FindElement(FrameworkElement parElement, string parName)
        {
            // FindName searches only the element's name scope. The logical tree search catches
            // names registered elsewhere.
            return (parElement.FindName(parName) ?? LogicalTreeHelper.FindLogicalNode(parElement, parName)) as FrameworkElement;
        }

        public static IntPtr GetHandle(FrameworkElement parElement)
        {
            // IntPtr.Zero when the element is not shown in an HWND-backed window.
            return (PresentationSource.FromVisual(parElement) as HwndSource)?.Handle ?? IntPtr.Zero;
        }

        /// <summary>
        /// Takes the element out of its parent, whatever kind of parent holds it.
        /// </summary>
        public static bool Disconnect(FrameworkElement parElement)
        {
            // A parent of any other kind keeps the element, and the result is false.
            switch (parElement.Parent)
            {
                case Panel pnParent: pnParent.Children.Remove(parElement); break;
                case ContentControl ccParent: ccParent.Content = null; break;
                case Decorator dcParent: dcParent.Child = null; break;
                case ItemsControl icParent: icParent.Items.Remove(parElement); break;
            }
            return parElement.Parent == null;
        }

        /// <summary>
        /// Puts parNew where parOld stands (same parent, place and grid cell).
        /// </summary>
        public static bool ReplaceElement(FrameworkElement parOld, FrameworkElement parNew)
        {
            DependencyObject doParent = parOld.Parent;
            // Parent and index are read before Disconnect clears them.
            int iIndex = doParent is Panel pnParent ? pnParent.Children.IndexOf(parOld) : -1;
            // The grid cell is copied before the old element leaves the grid.
            Grid.SetRow(parNew, Grid.GetRow(parOld));
            Grid.SetColumn(parNew, Grid.GetColumn(parOld));
            if (!Disconnect(parOld)) { return false; }
            // parNew leaves its former parent first, since WPF refuses to add an element that
            // still has a logical parent.
            Disconnect(parNew);
            switch (doParent)
            {
                case Panel pnHolder: pnHolder.Children.Insert(iIndex, parNew); break;
                case ContentControl ccParent: ccParent.Content = parNew; break;
                case Decorator dcParent: dcParent.Child = parNew; break;
                default: return false;
            }
            return true;
        }

        public static bool Refresh(FrameworkElement parElement)
        {
            parElement.InvalidateVisual();
            parElement.UpdateLayout();
            return true;
        }

        public static bool RefreshDesiredSize(FrameworkElement parElement)
        {
            // An unbounded measure gives the element its natural size, which Arrange then applies
            // at the origin.
            parElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            parElement.Arrange(new Rect(parElement.DesiredSize));
            return true;
        }

        /// <summary>
        /// The area's content takes the given size, or the viewport's when none is given.
        /// </summary>
        public static bool AdjustArea(ScrollViewer parArea, double parWidth, double parHeight)
        {
            if (!(parArea.Content is FrameworkElement feContent)) { return false; }
            feContent.Width = parWidth;
            feContent.Height = parHeight;
            return true;
        }
        public static bool AdjustArea(ScrollViewer parArea)
        {
            // The larger of viewport and extent on each axis, so the content never shrinks below
            // what it already fills.
            return AdjustArea(parArea, Math.Max(parArea.ViewportWidth, parArea.ExtentWidth), Math.Max(parArea.ViewportHeight, parArea.ExtentHeight));
        }

        /// <summary>
        /// An editable TextBox in place of the span, with its text.
        /// </summary>
        public static RawTextBox ParseTextBox(RawTextSpan parSpan)
        {
            // Style = null gives the default TextBox look. The span's name is kept so lookups by
            // name find the new box.
            TextBox tbEdit = new TextBox { Text = parSpan.fwTextSpan.Text, Name = parSpan.fwTextSpan.Name, Style = null };
            // Null when the span could not be replaced.
            return ReplaceElement(parSpan.fwTextSpan, tbEdit) ? new RawTextBox(tbEdit) : null;
        }
    }
}
