/*
 * Runs a caller-supplied delegate when a tree item is selected, through the owning window's
 * ElementAction, after expanding the selected item's whole subtree. SelectAction installs or
 * clears the delegate, and SelectItem selects by index, which raises the same event.
 */
using SOLLALIX.Platform_Core;
using System;
using System.Windows.Controls;

namespace SOLLALIX.Platform_2D
{
    public class RawTreeView : RawElement
    {
        private const string Name = "RawTreeView";

        private TreeView fwTreeView
        {
            get { return (fwElement as TreeView); }
        }

        //==== Property Section
        private Delegate ndSelected { get; set; }
        //==== Method Section
        public bool SelectAction(Delegate parSelectAction)
        {
            // Removed first so repeated calls never subscribe twice; null leaves the tree with no
            // handler.
            fwTreeView.SelectedItemChanged -= new System.Windows.RoutedPropertyChangedEventHandler<Object>(MenuTree_SelectedItem);
            ndSelected = null;

            if (parSelectAction != null)
            {
                fwTreeView.SelectedItemChanged += new System.Windows.RoutedPropertyChangedEventHandler<Object>(MenuTree_SelectedItem);

                ndSelected = parSelectAction;
            }
            return (true);
        }
        //==== Event handlers
        private void MenuTree_SelectedItem(object sender, EventArgs parArgs)
        {
            try
            {
                // Items must be TreeViewItem instances; a data-bound item fails this cast and the
                // failure is reported below.
                TreeViewItem ttvSelect = (TreeViewItem)((TreeView)sender).SelectedItem;
                // ExpandSubtree opens every descendant, not only the first level.
                if (ttvSelect.HasItems)
                    ttvSelect.ExpandSubtree();

                // The delegate receives the item's header wrapped as a RawElement; a header that
                // is not a FrameworkElement is passed as null.
                GearPlatform.FindWindow(ttvSelect).ElementAction(ndSelected,
                    new RawElement(ttvSelect.Header as System.Windows.FrameworkElement), "");
            }
            catch (Exception e_x)
            {
                GearPlatform.ShowException(e_x, Name, "MenuTree_SelectedItem");
            }
        }
        /// <summary>
        /// Setting IsSelected raises SelectedItemChanged, so this also runs the stored delegate; an
        /// index out of range throws to the caller.
        /// </summary>
        public bool SelectItem(int parIndex)
        {
            (fwTreeView.Items[parIndex] as TreeViewItem).IsSelected = true;
            return (true);
        }
        //==== Constructor
        public RawTreeView(TreeView parTreeView)
            : base(parTreeView)
        {
        }
    }
}
