using System;
using System.Threading.Tasks;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Model_Command
{
    /// <summary>
    /// Asynchronous Commands Object. Implemente Progresive Asynchronous Using Progress Class.
    /// </summary>
    public class RawProgressAsync : Progress<AsyncCommand>
  {
    #region Object

    /// <summary>
    /// Class Name for internal use. Must be initialized in Every Class.
    /// </summary>
    private const string Name = "RawProgressAsync";

    /// <summary>
    /// Asynchronous Task Reference.
    /// </summary>
    private Task<bool> ndTaskRun { get; set; }
    /// <summary>
    /// External Asynchronous Task.
    /// </summary>
    private ActionEventAsync ndActionAsync    { get; set; }
    /// <summary>
    /// Actionable Delegate for progress.
    /// </summary>
    private ActionAsyncComm  ndActionProgress { get; set; }
    /// <summary>
    /// Actionable Delegate for complete.
    /// </summary>
    private ActionAsyncComm  ndActionComplete { get; set; }

    /// <summary>
    /// Command Class that controls Async Progress.
    /// </summary>
    public AsyncCommand ndCommand { get; private set; }
    #endregion

    #region Internal

    /// <summary>
    /// Progress Message and report.
    /// </summary>
    /// <param name="parMessage">
    /// Message to Show
    /// </param>
    /// <param name="parValue">
    /// Value to show.
    /// </param>
    /// <returns>
    /// true for success
    /// </returns>
    public bool ActMessage(string parMessage, double parValue = 0)
    {
      bool b_ret = false;

      try
      {
        ndCommand.atMessageAsync = parMessage;
        // Zero or negative values keep the previous progress value, so callers can change the
        // message without moving the bar.
        if (parValue > 0) 
          ndCommand.atValueAsync = parValue;

        b_ret = ProgressUpdate(ndCommand);
      }
      catch (Exception e_rr)
      {
        GearModelCore.ShowException(e_rr, Name, "ActMessage");
      }

      return b_ret;
    }

    /// <summary>
    /// Progress Update
    /// </summary>
    /// <param name="parCommand">
    /// Command Reference.
    /// </param>
    /// <returns>
    /// true for success
    /// </returns>
    public bool ProgressUpdate(AsyncCommand parCommand)
    {
      // OnReport posts to the synchronization context captured when this object was built, so
      // handlers run there, not on the worker thread.
      OnReport(parCommand);
      return true;
    }

    /// <summary>
    /// Set MaxValue Progress progress.
    /// </summary>
    /// <param name="parMaxVal">
    /// Value for Marxival.
    /// </param>
    public void SetMaxValue(int parMaxVal)
    {
      ndCommand.atValueMaxAsync = parMaxVal;
    }

    /// <summary>
    /// Initial Action Reference.
    /// </summary>
    /// <param name="parProgressAct">
    /// Actionable Delegate
    /// </param>
    /// <returns>
    /// true for success
    /// </returns>
    public bool RouteProgressAction(ActionAsyncComm parProgressAct)
    {
      ndActionProgress = parProgressAct;
      return true;
    }

    /// <summary>
    /// Initial Progress Task
    /// </summary>
    /// <param name="parActProgress">
    /// Progress Task Action Delaegate
    /// </param>
    /// <param name="parMaxValue">
    /// Maxvalue for Progress
    /// </param>
    /// <returns>
    /// Task return Value
    /// </returns>
    public bool ProgressTask(ActionAsyncComm parActProgress, double parMaxValue)
    {
      // The same delegate is used for both progress and completion.
      return ProgressTask(parActProgress, parActProgress, parMaxValue);
    }

    /// <summary>
    /// Initial Progress Task
    /// </summary>
    /// <param name="parActionProgress">
    /// Progress Task Action Delaegate
    /// </param>
    /// <param name="parActionComplete">
    /// Complete Task action Delegate.
    /// </param>
    /// <param name="parMaxValue">
    /// Maxvalue for Progress
    /// </param>
    /// <returns>
    /// Task return Value
    /// </returns>
    public bool ProgressTask(ActionAsyncComm parActionProgress, ActionAsyncComm parActionComplete, double parMaxValue = 1)
    {
      bool b_ret = false;
      try
      {
        ndCommand.atValueMaxAsync = parMaxValue;
        ndActionProgress          = parActionProgress;
        ndActionComplete          = parActionComplete;
        b_ret                     = true;
      }
      catch (Exception e_rr)
      {
        GearModelCore.ShowException(e_rr, Name, "ProgressTask");
      }

      return b_ret;
    }
    #endregion

    #region Private

    /// <summary>
    /// ProgressTask Progress Event
    /// </summary>
    /// <param name="parCommand">
    /// Command Progress Communication.
    /// </param>
    /// <returns>
    /// true for success;
    /// </returns>
    bool TaskContinue(AsyncCommand parCommand)
    {
      bool b_ret = false;

      try
      {
        // Checked in this order: IsCompleted is also true for canceled and faulted tasks, so those
        // states are checked first.
        if (this.ndTaskRun.IsCanceled)
          ndCommand.atStateAsync = sollalix_StateAsync.Canceled;
        else if (this.ndTaskRun.IsFaulted)
          ndCommand.atStateAsync = sollalix_StateAsync.Error;
        else if (this.ndTaskRun.IsCompleted)
          ndCommand.atStateAsync = sollalix_StateAsync.Completed;
        else
          ndCommand.atStateAsync = sollalix_StateAsync.Executing;
     
        b_ret = ProgressUpdate(ndCommand);
      }
      catch (Exception e_rr)
      {
        GearModelCore.ShowException(e_rr, Name, "TaskContinue");
      }
    
      return b_ret;
    }

    /// <summary>
    /// Internal progress changed for command, checks for state completed to clear all resources and close task
    /// </summary>
    /// <param name="parCommand">
    /// Command of the progress.
    /// </param>
    void Command_ProgressChanged(object sender, AsyncCommand parCommand)
    {
      // On completion the values are reset before the last progress call, so listeners see an
      // empty bar, then the completion delegate runs, then everything is released.
      if (parCommand.atStateAsync == sollalix_StateAsync.Completed || parCommand.atStateAsync == sollalix_StateAsync.Canceled
        || parCommand.atStateAsync == sollalix_StateAsync.Error)
      {
        parCommand.atValueAsync    = 0;
        parCommand.atValueMaxAsync = 0;
        parCommand.atMessageAsync  = string.Empty;

        if(!parCommand.atSilentAsync)
          ndActionProgress?.Invoke(parCommand);

        // The back link is cut before the completion delegate runs, so ProgressMsg on this command
        // will fail from that point on.
        parCommand.ndProgressAsync = null;
        ndActionComplete?.Invoke(parCommand);
        
        // Removes the handler, so later reports for this command are ignored.
        CloseCommand(parCommand);
      }
      else
      {
        if (!parCommand.atSilentAsync) 
          ndActionProgress?.Invoke(parCommand);
      }
    }

    /// <summary>
    /// Init Async task
    /// </summary>
    /// <param name="parActionAsync">
    /// Asynchronous Action Event.
    /// </param>
    /// <param name="parCommand">
    /// Command reference, requires AsyncCommand Type
    /// </param>
    /// <returns>
    /// Task return value
    /// </returns>
    internal bool InitTask(ActionEventAsync parActionAsync, DiceCommand parCommand)
    {
      bool b_ret = false;

      try
      {
        // Throws InvalidCastException if the command is not an AsyncCommand; CreateProgressAsync
        // converts it first.
        ndCommand       = (AsyncCommand)parCommand;

        ndCommand.ndProgressAsync = this;
        ndActionAsync             = parActionAsync;

        ndCommand.atStateAsync = sollalix_StateAsync.Executing;
        // The action runs on the thread pool and its awaited bool becomes the result of ndTaskRun.
        ndTaskRun              = Task.Run(
            async () => await ndActionAsync(ndCommand)
        );

        // The continuation runs when the task ends in any state and pushes the final state through
        // the progress event.
        ndTaskRun.ContinueWith((parTask) => this.TaskContinue(ndCommand));
        b_ret = true;
      }
      catch (Exception e_rr)
      {
        GearModelCore.ShowException(e_rr, Name, "InitTask");
      }

      return b_ret;
    }

    /// <summary>
    /// Indeed Constructor. Set Defaults.
    /// </summary>
    internal RawProgressAsync()
    {
      // Remove-then-add makes sure the handler is attached exactly once.
      ProgressChanged -= Command_ProgressChanged;
      ProgressChanged += Command_ProgressChanged;
    }

    /// <summary>
    /// Close all Resources
    /// </summary>
    public virtual void Close()
    {
      this.CloseCommand(ndCommand);

      ndTaskRun        = null;
      ndActionAsync    = null;
      ndActionProgress = null;
      ndActionComplete = null;
    }

    /// <summary>
    /// Close Allocated Resources from Command
    /// </summary>
    /// <param name="parCommand">
    /// Command to Close.
    /// </param>
    private void CloseCommand(AsyncCommand parCommand)
    {
      ProgressChanged -= Command_ProgressChanged;
      
      if (parCommand != null) 
        parCommand.Close();

      parCommand = null;
    }
    #endregion
    #region Export

    /// <summary>
    /// Create Instance of Progress And Async Task.
    /// </summary>
    /// <param name="parActionAsync">
    /// Asynchronous Task Action.
    /// </param>
    /// <param name="parCommand">
    /// Auto Converted Command if argument is not AsyncCommand Type.
    /// </param>
    /// <param name="parActionProgress">
    /// Progress delegate, set before the task starts.
    /// </param>
    /// <param name="parActionComplete">
    /// Completion delegate, set before the task starts, so it runs however soon the task ends.
    /// </param>
    /// <returns>
    /// Instance of Progress Asynchronous Control.
    /// </returns>
    public static RawProgressAsync CreateProgressAsync(ActionEventAsync parActionAsync, DiceCommand parCommand, ActionAsyncComm parActionProgress = null, ActionAsyncComm parActionComplete = null)
    {
      RawProgressAsync o_ProgAsync;
      try
      {
        // Any other command is wrapped in a new AsyncCommand that copies its objects and params.
        if (!(parCommand is AsyncCommand))
          parCommand = new AsyncCommand(parCommand);

        o_ProgAsync = new RawProgressAsync();
        o_ProgAsync.ndActionProgress = parActionProgress;
        o_ProgAsync.ndActionComplete = parActionComplete;
        // The return value of InitTask is ignored; a failed start still returns the instance.
        o_ProgAsync.InitTask(parActionAsync, parCommand);
      }
      catch (Exception e_rr)
      {
        o_ProgAsync = null;
        GearModelCore.ShowException(e_rr, Name, "CreateProgressAsync");
      }

      return o_ProgAsync;
    }
    #endregion
  }
}
