using System;
using System.Collections.Generic;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;
using SOLLALIX.Model_Platform;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Model_Command
{
  #region DiceCommand Class
  /// <summary>
  /// Command Class Access Layer
  /// </summary>
  public class DiceCommand : NodeCommand
  {
    #region Object

    /// <summary>
    /// Class Name for Internal Use.
    /// </summary>
    private const string Name = "DiceCommand";
    /// <summary>
    /// Object Attribute name for element Flat.
    /// </summary>
    private const string c_ndflat = "ndFlat";
    /// <summary>
    /// Object Attribute name for element Event.
    /// </summary>
    public const string c_ndelement = "ndElement";
    /// <summary>
    /// Object Attribute name for Task state.
    /// </summary>
    private const string c_stateasync = "stateasync";
    /// <summary>
    /// Reference FOr Keyboard state to Assist Keyboard Mouse Intruction.
    /// </summary>
    internal ModelKeyboard ndKeyboard => GearModelCore.ndKeyboard;

    #endregion
    #region Properties

    /// <summary>
    /// Get Number of Clicks
    /// </summary>
    public int atClickCount { get; set; }

    /// <summary>
    /// Mouse Wheel Delta
    /// </summary>
    public int atWheelDelta { get; set; }
    #endregion
    #region Internal

    /// <summary>
    /// Unlike GetElement, this getter throws when no object was ever set, because ndObject is still
    /// null.
    /// </summary>
    public ModelControl ndElement
    {
      get { return ndObject.ValueAs<ModelControl>(c_ndelement); }
      internal set { SetObject(c_ndelement, value); }
    }

    /// <summary>
    /// Get UI Element Object Event Driven.
    /// </summary>
    /// <returns>
    /// UI Element An Instance of Event Driven.
    /// </returns>
    public ModelControl GetElement()
    {
      return ndObject?.ValueAs<ModelControl>(c_ndelement);
    }

    /// <summary>
    /// Get Element Frame Target By Action Element.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetElement<T>()
    {
      T t_obj = default(T);
      if (ndObject != null)
      {
        t_obj = ndObject.ValueAs<T>(c_ndelement);
      }

      return t_obj;
    }

    /// <summary>
    /// Get Element Flat.by type
    /// </summary>
    /// <typeparam name="T">
    /// Class Type
    /// </typeparam>
    /// <returns>
    /// Object Stored with Index.
    /// </returns>
    public T GetFlat<T>()
    {
      T t_obj = default(T);
      if (ndObject != null)
      {
        t_obj = ndObject.ValueAs<T>(c_ndflat);
      }

      return t_obj;
    }

    /// <summary>
    /// Set Element Flat
    /// </summary>
    /// <param name="parFlat">
    /// Object to Set
    /// </param>
    public void SetFlat(object parFlat)
    {
      SetObject(c_ndflat, parFlat);
    }

    /// <summary>
    /// Set RawUI Element Object Event Driven.
    /// </summary>
    /// <param name="parElement">
    /// UI Element An Instance of Event Driven.
    /// </param>
    public void SetElement(ModelControl parElement)
    {
      SetObject(c_ndelement, parElement);
    }

    /// <summary>
    /// Add Param Objet to List
    /// </summary>
    /// <param name="parParam"></param>
    /// <returns></returns>
    public bool ParamAdd(object parParam)
    {
      bool b_ret = false;

      try
      {
        // The index is created lazily when the first param is added.
        if (ndParam == null)
          ndParam = new RawIndex();

        b_ret = ndParam.Add(parParam);
      }
      catch (Exception e_rr)
      {
        GearModelCore.ShowException(e_rr, Name, "ParamAdd");
      }

      return b_ret;
    }

    /// <summary>
    /// Convert Keyboard Alter keys in Command Params.
    /// </summary>
    private void GetAlterKey()
    {
       atKeyAlt  = ndKeyboard. IsKeyAlt();
       atKeyCtrl = ndKeyboard.IsKeyControl();
       atKeyShift = ndKeyboard.IsKeyShift();
    }
    #endregion
    #region Export
    /// <summary>
    /// Constructor. Instance with Enum
    /// </summary>
    /// <param name="parRawXml">
    /// Xml Element with Command Defninitions
    /// </param>
    public DiceCommand(RawXml parRawXml) : base(parRawXml)
    {
    }

    /// <summary>
    /// Construcotr. Instance with Action => Enumerator
    /// </summary>
    /// <param name="parAction">
    /// Action Enumerator
    /// </param>
    public DiceCommand(Enum parAction, string parParamString) : base(parAction)
    {
      atParamString = parParamString;
    }

    /// <summary>
    /// Construcotr. Instance with Action => String
    /// </summary>
    /// <param name="parAction">
    /// Action String
    /// </param>
    public DiceCommand(string parAction) : base(parAction)
    {
    }

    /// <summary>
    /// Construcotr. Instance with Action => Enumerator
    /// </summary>
    /// <param name="parAction">
    /// Action Enumerator
    /// </param>
    public DiceCommand(Enum parAction) : base(parAction)
    {
    }

    /// <summary>
    /// Construcotr. Instance with Key => Enumerator
    /// </summary>
    /// <param name="parKey">
    /// Key Enumerator
    /// </param>
    public DiceCommand(sollalix_Key parKey)
    {
      // Key commands read the current Alt, Ctrl and Shift state when they are built.
      this.atKey = parKey;
      GetAlterKey();
    }

    /// <summary>
    /// Constructor Instance with control Action element
    /// </summary>
    /// <param name="parElement">
    /// UI Element.
    /// </param>
    public DiceCommand(ModelControl parElement)
    {
      // The command targets the element returned by ActionElement, not parElement itself, and
      // takes its action name from that element.
      ndElement    = parElement.ActionElement();
      ModelControl o_parent = ndElement.GetParent();

      if (o_parent != null)
      { 
        atSource = o_parent.ActionSource();
      }

      atAction = ndElement.atName;     
      GetAlterKey();
    }

    /// <summary>
    /// Set Element Key Property to the sollalix_Key enumerator by String.
    /// </summary>
    /// <param name="parKey">
    /// Key Value to be Converted to enumerator.
    /// </param>
    /// <returns>
    /// true if Key = parKey
    /// </returns>
    new public bool SetKey(string parKey)
    {
      this.atKey = GearBase.ParseEnum<sollalix_Key> (parKey);

      return true;
    }

    /// <summary>
    /// Ret Json Parser Instance by DiceCommand Param
    /// </summary>
    /// <param name="parCommand"></param>
    /// <returns></returns>
    public static JSonParser ParamByteJSON(DiceCommand parCommand)
    {
      byte[] bya_Param;
      JSonParser o_Json = null;

      try
      {
        bya_Param = ParamFindByType<byte[]>(parCommand);
        if (bya_Param != null)
        {
          o_Json   = new JSonParser();
          // A parser that fails to initialise is discarded and null is returned.
          if(!o_Json.InitByte(bya_Param))
          {
            o_Json = null;
          }
        }
      }
      catch (Exception e_rr)
      {
        GearModelCore.ShowException(e_rr, Name, "ParamByteJSON");
      }

      return o_Json;
    }

    public static T ParamFindByType<T>(DiceCommand parCommand)
    {
      T t_ret = default(T);
      try
      {
        if(parCommand == null)
        {
          return default(T);
        }

        if (parCommand.ndParam == null)
        {
          return default(T);
        }

        // Returns the first param of type T in insertion order; later matches are ignored.
        foreach (object o_FlatObj in parCommand.ndParam.ArrayOf<object>())
        {
          if(o_FlatObj is T)
          {
            T o_CurrObj = (T) (o_FlatObj);
            t_ret = o_CurrObj;
            break;
          }
        }
      }
      catch (Exception e_rr)
      {
        GearModelCore.ShowException(e_rr, Name, "ParamFindByType");
      }

      return t_ret;
    }
    #endregion
  }
  #endregion
}
