/*
 * Maps one hat switch to commands. atIndex picks which entry of the device's POV array this hat
 * reads. GetCommand finds the child NodeCtrlValue whose id equals the reported position and asks
 * it for its command. NodeJoyStick keeps atPressed so each press fires once.
 */
using SOLLALIX.Interop_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using System;

namespace SOLLALIX.Interop_Joystick
 {
  public class NodeControlPOV : RawXml
   {
    private const string Name    = "NodeControlPOV";
    private const string c_index = "index";
    // Atributos  ------------------------------------------------------
    internal const string c_id   = "id";
    internal const string c_node = "NodeControlPOV";

    public  string        atId        {get=>ValueStr(c_id);}
    internal bool         atPressed   {get; set;}           // Saber se o botão está pressionado, pausado para evitar rajadas de comandos
    /// <summary>
    /// Position in JoystickState.PointOfViewControllers read for this hat.
    /// </summary>
    public  int           atIndex     {get=>ValueInt(c_index);}

    private SectorNode    ScPOV       {get;set;}

    // Métodos ---------------------------------------------------------
    public DiceCommand        GetCommand(int parId)
     {DiceCommand retValue = null;
      // The position is looked up as text, so 9000 becomes key "9000"; a position with no usable
      // entry ends as null after the exception is shown.
      try
       {retValue = ScPOV.ValueAs<NodeCtrlValue>(parId.ToString()).GetCommand();}
       catch (Exception e)
       {retValue = null; InteropRoot.ShowException(e, Name, "GetCommand");}
      return retValue;}

    // Construtor ------------------------------------------------------
    public NodeControlPOV(RawXml parXml) : base(parXml)
     {this.ScPOV = SectorJoystick.SectorCtrlValue(this);}
   }
 }
