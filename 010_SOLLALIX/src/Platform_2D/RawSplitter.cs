/*
 * Forwards the end of a GridSplitter drag to a caller-supplied delegate, run through the owning
 * window's ElementAction with the splitter wrapped as a RawElement. DragAction installs or clears
 * that delegate, and the event handler reports failures rather than throwing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SOLLALIX.Platform_Core;


namespace SOLLALIX.Platform_2D
{
    public class RawSplitter : RawElement
    {
        private const string Name = "RawSplitter";

        private GridSplitter fwSplitter
        {
            get { return (fwElement as GridSplitter); }
        }
        //==== Property Section
        private Delegate ndDragAction { get; set; }
        //==== Method Section
        public bool DragAction(Delegate parDragAction)
        {
            // Removing first means repeated calls never attach the handler twice; passing null
            // leaves it detached.
            fwSplitter.DragCompleted -= new DragCompletedEventHandler(Splitter_DragCompleted);
            ndDragAction = null;

            if (parDragAction != null)
            {
                fwSplitter.DragCompleted += new DragCompletedEventHandler(Splitter_DragCompleted);

                ndDragAction = parDragAction;
            }
            return (true);
        }
        //==== Event handlers
        private void Splitter_DragCompleted(object sender, DragCompletedEventArgs parArgs)
        {
            try
            {
                FrameworkElement feThis = parArgs.Source as FrameworkElement;
                // The window is found from the event source, and ElementAction receives the stored
                // delegate, the wrapped source and an empty string.
                GearPlatform.FindWindow(feThis).ElementAction(ndDragAction, RawElement.ParseSource(feThis), "");
            }
            catch (Exception e_x)
            {
                GearPlatform.ShowException(e_x, Name, "Splitter_DragCompleted");
            }
            finally
            {
                // Marked handled in finally, so the drag event stops here even when the action
                // fails.
                parArgs.Handled = true;
            }
        }
        //==== Constructor
        public RawSplitter(string parName)
            : base(new GridSplitter(), parName)
        {
        }
        public RawSplitter(GridSplitter parSplitter)
            : base(parSplitter)
        {
        }
    }
}
