/*
 * Thin wrappers over WPF's tree helpers. They read an element's parent in the logical tree, and
 * its opacity and transform as set on the visual.
 */
using System.Windows;
using System.Windows.Media;
using SOLLALIX.Platform_Core;

namespace SOLLALIX.Platform_2D
{
    public static class GearWpfHelper
    {
        private const string Name = nameof(GearWpfHelper);



        public static object LogicalObj(DependencyObject parObj)
        {
            // Returns null when the object has no logical parent.
            return LogicalTreeHelper.GetParent(parObj);
        }

        /// <summary>get opacity</summary>
        internal static double GetOpacity(FrameworkElement parElement)
        {
            return VisualTreeHelper.GetOpacity(parElement);
        }

        /// <summary>get transform</summary>
        internal static Transform GetTransform(FrameworkElement parElement)
        {
            // Returns null when no transform is set on the visual.
            return VisualTreeHelper.GetTransform(parElement);
        }

    }
}
