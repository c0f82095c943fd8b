/*
 * Queues delegates onto the dispatcher of the current WPF Application at either Send or Background
 * priority. Every method returns right away without waiting for the delegate to run, and the bool
 * variants always return true.
 */
using System;
using System.Windows;
using System.Windows.Threading;


namespace SOLLALIX.Platform_Core {
  public static class GearDispatcher {

    // Constants

    private const string Name = "GearDispatcher";

    // Variables

    private static Dispatcher axDispatcher {
      // This is resolved on each access, so Application.Current must exist whenever any method
      // here is called.
      get { return Application.Current.Dispatcher; }
    }

    // Main methods

    public static bool SendAction(Action parAction) {
      axDispatcher.InvokeAsync(parAction, DispatcherPriority.Send);
      return true;
    }

    public static bool BackgroundAction(Action parAction) {
      axDispatcher.InvokeAsync(parAction, DispatcherPriority.Background);
      return true;
    }

    public static void CommandSend(Delegate parActEvent, object parCommand) {
      axDispatcher.BeginInvoke(parActEvent, DispatcherPriority.Send, parCommand);
    }

    public static void CommandBackground(Delegate parActEvent, object parCommand) {
      axDispatcher.BeginInvoke(parActEvent, DispatcherPriority.Background, parCommand);
    }

  }
}
