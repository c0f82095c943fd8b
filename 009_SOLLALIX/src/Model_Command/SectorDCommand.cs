using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Command
{
#region SectorDCommand
  /// <summary>
  /// Event Driven Invokation File.
  /// </summary>
  public class SectorDCommand : SectorNode
  {
    private const string Name = "SectorDCommand";

    #region Event Driven

    /// <summary>
    /// Indexer by Int.
    /// </summary>
    /// <param name="index">
    /// Int Index
    /// </param>
    /// <returns>
    /// Event Driven Instance.
    /// </returns>
    public ActionEvent this[int index]
    {
      get { return ValueAs<ActionEvent>(index); }
      set { SetValue(index, value); }
    }

    /// <summary>
    /// Indexer by String.
    /// </summary>
    /// <param name="key">
    /// String Index
    /// </param>
    /// <returns>
    /// Event Driven Instance.
    /// </returns>
    public ActionEvent this[string key]
    {
      get { return ValueAs<ActionEvent>(key); }
      set { SetValue(key, value); }
    }

    /// <summary>
    /// Array Command Listers.
    /// </summary>
    /// <returns>
    /// Array or Array[0] for Empty
    /// </returns>
    public ActionEvent[] ArrayNode()
    {
      // Values that are not ActionEvent are handled by the base ValueAs.
      return this.ArrayOf<ActionEvent>();
    }

    /// <summary>
    /// Add a  Event Driver Component to SectorCommand 
    /// </summary>
    /// <param name="parName">
    /// Poco Name from Inherited Command method
    /// </param>
    /// <returns>
    /// Instance of Event Driver
    /// </returns>
    public ActionEvent Add(string parName, ActionEvent parActEvent)
    {
      ((RawKeyValue)this).Add(parName, (object)parActEvent);
      // Casting to RawKeyValue selects the base Add and avoids calling this overload again.
      return parActEvent;
    }
    #endregion
  }
  #endregion

  #region SectorCommand
  
  /// <summary>
    /// Specialized Inherited File For SectorNode SubNodes of NodeCommand Class.
    /// </summary>
    public class SectorCommand : SectorNode
  {
    private const string Name = "SectorCommand";

    #region Qui te Bem

    /// <summary>
    /// Indexer by Int.
    /// </summary>
    /// <param name="index">
    /// Int Index
    /// </param>
    /// <returns>
    /// Event Driven Instance.
    /// </returns>
    public NodeCommand this[int index]
    {
      get { return this.ValueAs<NodeCommand>(index); }
      set { base[index] = value; }
    }

    /// <summary>
    /// Indexer by String.
    /// </summary>
    /// <param name="key">
    /// String Index
    /// </param>
    /// <returns>
    /// Event Driven Instance.
    /// </returns>
    public NodeCommand this[string key]
    {
      get { return this.ValueAs<NodeCommand>(key); }
      set { base[key] = value; }
    }

    /// <summary>
    /// Array Command Listers.
    /// </summary>
    /// <returns>
    /// Array or Array[0] for Empty
    /// </returns>
    public NodeCommand[] ArrayNode()
    {
      return this.ArrayOf<NodeCommand>();
    }

    /// <summary>
    /// Add a NodeCommand to SectorCommand 
    /// </summary>
    /// <param name="parCommand">
    /// Command from Inherited Command Class NodeCommand
    /// </param>
    /// <returns>
    /// Instance of Added Command
    /// </returns>
    public NodeCommand Add(NodeCommand parCommand)
    {
      ((RawKeyValue)this).Add(parCommand.atCommId, (object)parCommand);
      // The command is keyed by atCommId, so commands with the same id share one key.
      return parCommand;
    }
    #endregion
  }
#endregion
}
