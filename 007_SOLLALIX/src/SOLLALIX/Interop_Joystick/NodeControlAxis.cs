/*
 * Turns one joystick axis reading into a command by measuring how far it has moved from atStart,
 * the rest reading. Readings above rest use the child entry whose key is in the Dir2 attribute,
 * and readings below rest use the entry named by Dir1. That entry then builds the command from the
 * distance. NodeJoyStick.Init must set atStart before readings mean anything.
 */
using SOLLALIX.Interop_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using System;

namespace SOLLALIX.Interop_Joystick
 {
  public class NodeControlAxis : RawXml
   {
    private const string                                Name = "NodeControlAxis";
    
    // Atributos  ------------------------------------------------------
    internal const string c_dir1 = "Dir1";
    internal const string c_dir2 = "Dir2";
    internal const string c_id   = "id";
    internal const string c_node = "NodeControlAxis";

    public string           atAction      {get;private set;}
    /// <summary>
    /// Rest reading of this axis, written by NodeJoyStick.Init from the first polled state.
    /// </summary>
    public int              atStart       {get;internal set;}
    public int              atValue       {get;private set;}
    public sollalix_JoystickSlider    atSlider      {get;private set;}

    /// <summary>
    /// Dir1 and Dir2 hold keys of child NodeCtrlValue entries, used for readings below and above
    /// rest respectively.
    /// </summary>
    public string           atDir1        {get=>ValueStr(c_dir1);
                                           set=>SetValue(c_dir1, value);}
    public string           atDir2        {get=>ValueStr(c_dir2);
                                           set=>SetValue(c_dir2, value);}

    /// <summary>
    /// Child NodeCtrlValue entries keyed by their id, built in the constructor; both indexers and
    /// the Dir lookups read from it.
    /// </summary>
    private SectorNode      scCtrlValue   {get;set;}
    public NodeCtrlValue    this[int index]     {get=>scCtrlValue.ValueAs<NodeCtrlValue>(index);}
    public NodeCtrlValue    this[string key]    {get=>scCtrlValue.ValueAs<NodeCtrlValue>(key);}

    private SectorJoystick  scJoystick          {get=>(SectorJoystick)ndRoot;}

    // Métodos ---------------------------------------------------------
    /// <summary>Valor atual do slider no momento. Toda posição serve como base para buscar o 
    /// comando que está agregado.</summary>
    /// <param name="parValue"></param>
    public DiceCommand      SliderPos(int parValue)
     {int mathValue;   
      DiceCommand retValue = null;
      // A distance of 0 or 1 from rest returns null, which SectorJoystick.EventInvoke treats as
      // nothing to send. Example: atStart 32767 and reading 40000 give 7233, handled by the Dir2
      // entry; reading 30000 gives 2767, handled by Dir1.
      try
       {if (parValue == atStart)
         {retValue = null;}
        else if ((mathValue = (parValue - atStart)) > 1)
         {retValue = this[atDir2].SliderComm(mathValue, atStart);}
        else if ((mathValue = (atStart - parValue)) > 1)
         {retValue = this[atDir1].SliderComm(mathValue, atStart);}
       }
      catch (Exception e)
       {InteropRoot.ShowException(e, "NodeControlAxis", "SliderPos");}
      return retValue;}

    // Construtor ------------------------------------------------------
    public NodeControlAxis(RawXml parXml) : base(parXml)
     {this.scCtrlValue = SectorJoystick.SectorCtrlValue(this);}
   }
 }
