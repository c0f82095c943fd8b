/*
 * Root of the joystick configuration. It holds the NodeJoyStick entries keyed by id and the
 * polling interval from the Milisecs attribute. It also holds the ActionEvent delegate through
 * which every joystick command reaches the application.
 */
using SOLLALIX.Interop_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Interop_Joystick
 {
  public class SectorJoystick : RawXml
   {
    private const string Name     = "SectorJoystick";
    private const string c_sector = "SectorJoystick";      // Sector/Joystick
    private const string c_milisecs = "Milisecs";          // Intervalo em milésimo de segundo para obter o estado do joystick

    // Atributos -------------------------------------------------------
    private SectorNode scJoystick {get;set;}
    private ActionEvent                               ndEvent                 {get;set;}                  // Activate Event

    public  NodeJoyStick      this[int index]     {get=>scJoystick.ValueAs<NodeJoyStick>(index);}
    public  NodeJoyStick      this[string key]    {get=>scJoystick.ValueAs<NodeJoyStick>(key);}

    public  bool              atIsActive  {get;set;}
    /// <summary>
    /// Polling interval in milliseconds, read by RawJoystick.AcquireStart when it creates the
    /// timer.
    /// </summary>
    public  int               atMiliSecs  {get=>ValueInt(c_milisecs);}

    // Métodos ---------------------------------------------------------
    public bool               EventInvoke(DiceCommand parCommand)
     {bool retValue = false;
      // A null command counts as handled and returns true, so callers may pass lookups that
      // produced nothing; otherwise the delegate's result is returned.
      if (parCommand != null)
       {retValue = ndEvent(parCommand);}
      else
       {retValue = true;}
      return retValue;}
    
    // Construtor ------------------------------------------------------
    public SectorJoystick(ActionEvent parEvent, RawXml parXml) : base(parXml)
     {this.ndEvent    = parEvent;
      this.scJoystick = base.SectorOf<NodeJoyStick>(NodeJoyStick.c_node, "id");}

    public override void Close()
     {ndEvent = null;
      base.Close();
     }

    /// <summary>
    /// Shared by axes, hats and button lists: children named NodeCtrlValue, keyed by their id
    /// attribute.
    /// </summary>
    internal static SectorNode    SectorCtrlValue(RawXml parXml)
     {return parXml.SectorOf<NodeCtrlValue>(NodeCtrlValue.c_node, NodeCtrlValue.c_id);}
   }
 }
