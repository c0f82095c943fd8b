using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Platform;

namespace SOLLALIX.Model_Command
{
#region AsyncCommand

  /// <summary>
  /// Asynchronous Commands Control for Progress.
  /// </summary>
  public class AsyncCommand : DiceCommand
  {
    #region Object

    /// <summary>
    /// Class Name for internal Use.
    /// </summary>
    private const string Name      = "AsyncCommand";
    /// <summary>
    /// State attribute Name
    /// </summary>
    private const string c_stateasync   = "StateAsync";
    /// <summary>
    /// Message attribute Name
    /// </summary>
    private const string c_messageasync = "MessageAsync";
    /// <summary>
    /// Max Progress attribute Name
    /// </summary>
    private const string c_valuemaxasync = "ValueMaxAsync";
    /// <summary>
    /// Value attribute Name
    /// </summary>
    private const string c_valueasync    = "ValueAsync";

    #endregion
    #region Internal

    /// <summary>
    /// Plain property, not an attribute, so it is not stored or serialized with the command values.
    /// </summary>
    public bool atSilentAsync { get; set; }

    /// <summary>
    /// Access Maxvalue Attribute
    /// </summary>
    public double atValueMaxAsync
    {
      get { return this.ValueDbl(c_valuemaxasync); }
      set { this.SetValue(c_valuemaxasync, value); }
    }

    /// <summary>
    /// Access Current Value Attribute
    /// </summary>
    public double atValueAsync
    {
      get { return this.ValueDbl(c_valueasync); }
      set { this.SetValue(c_valueasync, value); }
    }

    /// <summary>
    /// Access Message attribut
    /// </summary>
    public string atMessageAsync
    {
      get { return ValueStr(c_messageasync); }
      set { SetValue(c_messageasync, value); }
    }

    /// <summary>
    /// Access StateAsync (Enum) attribute
    /// </summary>
    public sollalix_StateAsync atStateAsync
    {
      get { return ValueEnum<sollalix_StateAsync>(c_stateasync); }
      set { this.SetValue(c_stateasync, value); }
    }

    /// <summary>
    /// Instance Reference of Originated Progress
    /// </summary>
    public RawProgressAsync ndProgressAsync { get; internal set; }

    /// <summary>
    /// Clears the progress message and value back to their start.
    /// </summary>
    public void BaseAsync()
    {
      this.atMessageAsync = "";
      this.atValueAsync = 0d;
    }

    /// <summary>
    /// Invoke Progress Message
    /// </summary>
    /// <param name="parMessage">
    /// Message to Show
    /// </param>
    /// <param name="parValue">
    /// Value to show.
    /// </param>
    /// <returns>
    /// true if showed.
    /// </returns>
    public override bool ProgressMsg(string parMessage, double parValue)
    {
      // Throws NullReferenceException when no progress is attached, for example after completion
      // has cleared the link.
      this.ndProgressAsync.ActMessage(parMessage, parValue);
      return true;
    }
    #endregion

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parAction"></param>
            public AsyncCommand(string parAction) : base(parAction)
            {
            }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="parAction">
    /// Command Action
    /// </param>
    public AsyncCommand(Enum parAction) : base(parAction)
    {
    }

    /// <summary>
    /// Constructor. Initialized by an instance of Dice Command
    /// </summary>
    /// <param name="parCommand">
    /// Dice Command instance.
    /// </param>
    public AsyncCommand(DiceCommand parCommand) : base(parCommand)
    {
      // Objects and the parameter index are shared with the source command, not copied, so closing
      // one affects the other.
      ImportObj(parCommand);
      ndParam = parCommand.ndParam;
    }

            /// <summary>
            /// Constructor by ModelControl Instance
            /// </summary>
            public AsyncCommand(ModelControl parElement) : base(parElement)
            {
            }

            /// <summary>
            /// Dispose all Values.
            /// </summary>
            public override void Close()
            {
                this.ndProgressAsync = null;
                base.Close();
            }
        }
    #endregion
}
