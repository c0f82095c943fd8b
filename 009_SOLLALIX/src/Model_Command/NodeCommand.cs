using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Command
{
#region NodeCommand

  /// <summary>
  /// Command NodeCommand. Host Interface Actions
  /// </summary>
  public class NodeCommand : RawXml
  {
    #region Object

    /// <summary>
    /// Class Name for internal use.
    /// </summary>
    private const string Name = "NodeCommand";
    /// <summary>
    /// Command Id attribute Name
    /// </summary>
    private const string c_name = "id";
    /// <summary>
    /// Source attribute Name
    /// </summary>
    private const string c_source = "source";
    /// <summary>
    /// Action attribute Name
    /// </summary>
    private const string c_action = "Action";
    /// <summary>
    /// Action parameter: Param Action
    /// </summary>
    private const string c_param = "Params";
    /// <summary>
    /// Title attribute Name
    /// </summary>
    private const string c_title = "title";
    /// <summary>
    /// Title ToolTip attribute Name
    /// </summary>
    private const string c_tooltip = "tooltip";
    /// <summary>
    /// Reference image attribute Name
    /// </summary>
    private const string c_image = "image";
    /// <summary>
    /// Keyboard Control Key attribute Name
    /// </summary>
    private const string c_key = "keyid";
    /// <summary>
    /// Keyboard Alt Key True/False attribute Name
    /// </summary>
    private const string c_kalt = "kAlt";
    /// <summary>
    /// Keyboard Ctrl Key True/False attribute Name
    /// </summary>
    private const string c_kctrl = "kCtrl";
    /// <summary>
    /// Keyboard Shift Key True/False attribute Name
    /// </summary>
    private const string c_kshift = "kShift";
    /// <summary>
    /// Command Stop attribute Name
    /// </summary>
    private const string c_cancel = "Cancel";
    /// <summary>
    /// LowerCase Action
    /// </summary>
    private const string c_fullaction = "fullAction";

    /// <summary>
    /// Xml Main Sector attribute Name
    /// </summary>
    private const string c_sector = "NodeCommand";

    #endregion
    #region Attributes

    /// <summary>
    /// Access Cancel flag. True / False
    /// </summary>
    public bool atCancel
    {
      get { return ValueBool(c_cancel); }
      set { SetValue(c_cancel, value); }
    }

    /// <summary>
    /// Access to Alt Key. True / False
    /// </summary>
    public bool atKeyAlt
    {
      get { return ValueBool(c_kalt); }
      set { SetValue(c_kalt, value); }
    }

    /// <summary>
    /// Access to Ctrl True / False
    /// </summary>
    public bool atKeyCtrl
    {
      get { return ValueBool(c_kctrl); }
      set { SetValue(c_kctrl, value); }
    }

    /// <summary>
    /// Access to Alt Shift True / False
    /// </summary>
    public bool atKeyShift
    {
      get { return ValueBool(c_kshift); }
      set { SetValue(c_kshift, value); }
    }

    /// <summary>
    /// Access Command Id string from attribute
    /// </summary>
    public string atCommId
    {
      get { return ValueStr(c_name); }
      set { SetValue(c_name, value); }
    }

    /// <summary>
    /// Access Source string from attribute
    /// </summary>
    public string atSource
    {
      get { return ValueStr(c_source); }
      set { SetValue(c_source, value); }
    }

    /// <summary>
    /// Access Action string from attribute
    /// </summary>
    public string atAction
    {
      get { return ValueStr(c_action); }
      set { SetValue(c_action, value); }
    }

    /// <summary>
    /// Access Param Action string from attribute
    /// </summary>
    public string atParamString
    {
      get { return ValueStr(c_param); }
      set { SetValue(c_param, value); }
    }

    /// <summary>
    /// Access Title string from attribute
    /// </summary>
    public string atTitle
    {
      get { return ValueStr(c_title); }
      set { SetValue(c_title, value); }
    }

    /// <summary>
    /// Access Title ToolTipe string from attribute
    /// </summary>
    public string atToolTip
    {
      get { return ValueStr(c_tooltip); }
      set { SetValue(c_tooltip, value); }
    }

    /// <summary>
    /// Accce Image Source string from attribute
    /// </summary>
    public string atImage
    {
      get { return ValueStr(c_image); }
      set { SetValue(c_image, value); }
    }

    /// <summary>
    /// Access LowerCase Action 
    /// </summary>
    public string atFullAction
    {
      get { return ValueStr(c_fullaction); }
      set { SetValue(c_fullaction, value); }
    }

    /// <summary>
    /// Access Action Key from enum
    /// </summary>
    public sollalix_Key atKey
    {
      get { return ValueEnum<sollalix_Key>(c_key); }
      set { SetValue(c_key, value); }
    }
    #endregion
    #region NodeCommand Internals

    /// <summary>
    /// Command Object Instance
    /// </summary>
    protected RawKeyValue ndObject { get; private set; }
    /// <summary>
    /// Command paramenter instance object conteiner
    /// </summary>
    public RawIndex ndParam { get; protected set; }

    /// <summary>
    /// Splits Command in Params By Comma == ","
    /// </summary>
    /// <returns>
    /// All elements comma separeted.
    /// </returns>
    public RawIndex SplitParamString()
    {
      // Each call builds a new index from the Params attribute; changes to it are not written
      // back.
      return new RawIndex(GearAux.CommaSplit(this.atParamString, true));
    }

    /// <summary>
    /// Copy all Command Objects from another Command.
    /// </summary>
    /// <param name="parCommand"></param>
    public void ImportObj(NodeCommand parCommand)
    {
      // Objects are copied by reference, key by key; keys already present here are overwritten.
      RawKeyValue o_Objs = parCommand.ndObject;

      if (o_Objs == null)
        return;

      foreach (string str_Key in o_Objs.ArrayKey())
      {
        this.SetObject( str_Key, o_Objs[str_Key]);
      }
    }

    /// <summary>
    /// Get Command Object By Name.
    /// </summary>
    /// <param name="parName"></param>
    /// <returns></returns>
    public T GetObject<T>(string parName)
    {
      T t_obj = default(T);
      if (ndObject != null)
      {
        t_obj = ndObject.ValueAs<T>(parName);
      }

      return t_obj;
    }

    /// <summary>
    /// Set Command Object By Name.
    /// </summary>
    /// <param name="parName"></param>
    /// <param name="parValue"></param>
    public void SetObject(string parName, object parValue)
    {
      // The object store is created on first write; reads before that return default.
      if (ndObject == null)
        ndObject = new RawKeyValue();

      ndObject[parName] = parValue;
    }

    /// <summary>
    /// Assert Action by enum as String
    /// </summary>
    /// <param name="parAction">
    /// enum to be asserted as string
    /// </param>
    /// <returns>
    /// true is Action is Set
    /// </returns>
    public bool SetAction(Enum parAction)
    {
      // Stores the enum member name, which ParseAction later reads back.
      atAction = parAction.ToString();
      return true;
    }

    /// <summary>
    /// Parse Attribute Action Enum by Type T, default on failure.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T TestAction<T>()
    {
      try
      {
        return ParseAction<T>();
      }
      catch (Exception)
      {
        // Hides any parse failure and returns default(T), which for an enum is the member with
        // value zero.
        return default(T);
      }
    }

    /// <summary>
    /// Parse Attribute Action Enum by Type T
    /// </summary>
    /// <typeparam name="T">
    /// enuturator Type.
    /// </typeparam>
    /// <returns>
    /// Instance of Enum from Type
    /// </returns>
    public T ParseAction<T>()
    {
      try
      {
        return ValueEnum<T>(c_action);
      }
      catch (Exception)
      {
        throw;
      }
    }

    #endregion
    #region Public

    /// <summary>
    /// Command Progress Message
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
    public virtual bool ProgressMsg(string parMessage, double parValue)
    {
      // The base version shows nothing; AsyncCommand sends the message through its progress
      // object.
      return true;
    }
    #endregion
    #region Export

    /// <summary>
    /// Constructor. Create Command By Action
    /// </summary>
    /// <param name="parAction">
    /// Action
    /// </param>
    public NodeCommand(Enum parAction) : this(parAction.ToString())
    {
    }

    /// <summary>
    /// Constructor. Create Command By Action with Param
    /// </summary>
    /// <param name="parAction">
    /// Action
    /// </param>
    /// <param name="parParamString">
    /// Param
    /// </param>
    public NodeCommand(Enum parAction, string parParamString) : this(parAction.ToString())
    {
      atParamString = parParamString;
    }

    /// <summary>
    /// Constructor. Create Command By Action
    /// </summary>
    /// <param name="parAction">
    /// Action
    /// </param>
    /// <param name="parImage">
    /// AppImage
    /// </param>
    public NodeCommand(string parAction, string parTitle, string parToolTip, string parImage) : this(parAction, parAction, parTitle, parToolTip, parImage, sollalix_Key.None)
    {
    }

    /// <summary>
    /// Constructor. Create Command By Action
    /// </summary>
    /// <param name="parAction">
    /// Action
    /// </param>
    /// <param name="parImage">
    /// AppImage
    /// </param>
    public NodeCommand(string parCommId, string parAction, string parTitle, string parToolTip, string parImage, sollalix_Key parKey) : this()
    {
      this.atCommId = parCommId;
      this.atAction = parAction;
      this.atTitle = parTitle;
      this.atToolTip = parToolTip;
      this.atImage = parImage;
      this.atKey = parKey;
    }
    /// <summary>
    /// Constructor. Create Command By Action
    /// </summary>
    /// <param name="parAction">
    /// Action
    /// </param>
    public NodeCommand(string parAction) : this()
    {
      // The id and the action both start as the action name.
      atCommId = atAction = parAction;
    }

    /// <summary>
    /// Constructor by RawXml Class
    /// </summary>
    /// <param name="parRawXml">
    /// Xml Command Object.
    /// </param>
    public NodeCommand(RawXml parRawXml) : base(parRawXml)
    {
    }

    /// <summary>
    /// Constructor. Create default Ineherited Command
    /// </summary>
    public NodeCommand() : base(c_sector, sollalix_NodeType.XmlNodeName)
    {
      // Fills all text attributes with empty strings so the getters read empty, not missing.
      atImage = atToolTip = atTitle = atAction = atCommId = string.Empty;
    }

    /// <summary>
    /// Close Command Connection and Objects.
    /// </summary>
    public override void Close()
    {
      // Objects and params are closed before the XML base is released.
      ndObject?.Close();
      ndObject = null;

      ndParam?.Close();
      ndParam = null;

      base.Close();
    }
    #endregion
  }
#endregion
}
