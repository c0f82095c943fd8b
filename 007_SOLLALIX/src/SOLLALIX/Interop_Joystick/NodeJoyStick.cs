/*
 * Holds the control mapping for one joystick model, read from its XML: hat switches, buttons and
 * six axes, all under a SectorControl child. EvalState takes each polled JoystickState and handles
 * hats, then buttons, then axes. Every command produced goes to the root SectorJoystick, which
 * hands it to the application's event. Hats and buttons fire only when they change from released
 * to pressed, using each node's atPressed flag. Axes are measured against rest values that Init
 * must record before the first EvalState.
 */
using SOLLALIX.Interop_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Collection;
using System;
using SharpDX.DirectInput;

namespace SOLLALIX.Interop_Joystick
 {
  public class NodeJoyStick : RawXml
   {
    private const string Name    = "NodeJoyStick";
    private const string c_x     = "X";
    private const string c_y     = "Y";
    private const string c_z     = "Z";
    private const string c_rx    = "RotationX";
    private const string c_ry    = "RotationY";
    private const string c_rz    = "RotationZ";
    private const string c_id    = "id";
    private const string c_crtrlbtn = "NodeControlButton";  // Node Ctrl Button
    private const string c_crtrlaxs = "SectorControlAxis";  // Node Axis Sector
    private const string c_crtrlpov = "SectorControlPOV";   // Node POV Sector
    private const string c_sccrtrl  = "SectorControl";      // Sector Control

    // Atributos -------------------------------------------------------
    internal const string c_node = "NodeJoyStick";

    /// <summary>
    /// Value of the id attribute; RawJoystick looks configurations up by it using the device
    /// instance name and shows it as the driver name.
    /// </summary>
    internal string             atName       {get=>ValueStr(c_id);}
    private NodeControlPOV[]    arCtrlPOV    {get;set;}  // Array dos POV
    private NodeCtrlValue[]     arCtrlButton {get;set;}  // Array dos botões
    /// <summary>
    /// Axis entries keyed by id; ndX through ndRZ look up the ids X, Y, Z, RotationX, RotationY and
    /// RotationZ.
    /// </summary>
    private SectorNode          scCtrlAxis   {get;set;}  // Setor eixos
    
    public NodeControlAxis      this[int index]               {get=> scCtrlAxis.ValueAs<NodeControlAxis>(index);}
    public NodeControlAxis      this[string key]              {get=> scCtrlAxis.ValueAs<NodeControlAxis>(key);}
    public NodeControlAxis      ndX                           {get=> this[c_x];}
    public NodeControlAxis      ndY                           {get=> this[c_y];}
    public NodeControlAxis      ndZ                           {get=> this[c_z];}
    public NodeControlAxis      ndRX                          {get=> this[c_rx];}
    public NodeControlAxis      ndRY                          {get=> this[c_ry];}
    public NodeControlAxis      ndRZ                          {get=> this[c_rz];}

    /// <summary>
    /// Root node cast to SectorJoystick; every command leaves through its EventInvoke.
    /// </summary>
    private SectorJoystick      scJoystick                    {get=>(SectorJoystick) ndRoot;}

    // Métodos ---------------------------------------------------------
    /// <summary>Trata o tipo JoyStick e faz as alterações necessárias</summary>
    /// <param name="parState"></param>
    public bool  EvalState(JoystickState parState)
     {bool retValue = false;
      // Each step catches its own exceptions and returns false, which is ignored here. A failing
      // step therefore does not stop the others, and EvalState still returns true.
      try 
       {PointOfView(parState);
        CtrlButton (parState);
        SliderAxis (parState); 
        retValue = true;
       }
      catch (Exception e)
       {InteropRoot.ShowException(e, Name, "EvalState");}
      return retValue;}

    private bool  SliderAxis(JoystickState    parState)
     {bool             retValue = false;
      DiceCommand      aComm    = null;
      try
       {aComm = ndX.SliderPos(parState.X);
        // Axes have no pressed flag, so a deflected axis sends a command on every poll; a null
        // command near rest passes EventInvoke without reaching the event.
        scJoystick.EventInvoke(aComm);
        aComm = ndY.SliderPos(parState.Y);
        scJoystick.EventInvoke(aComm);
        aComm = ndZ.SliderPos(parState.Z);
        scJoystick.EventInvoke(aComm);
        aComm = ndRX.SliderPos(parState.RotationX);
        scJoystick.EventInvoke(aComm);
        aComm = ndRY.SliderPos(parState.RotationY);
        scJoystick.EventInvoke(aComm);
        aComm = ndRZ.SliderPos(parState.RotationZ);
        scJoystick.EventInvoke(aComm);
        retValue = true;
       }
      catch (Exception e)
       {InteropRoot.ShowException(e, Name, "SliderAxis");}
      return retValue;}

    private bool  CtrlButton(JoystickState    parState)
     {bool   retValue = false;
       try 
        {bool[]   aValues    = parState.Buttons;
         // A button whose atIntId lies outside the Buttons array throws, which ends the loop for
         // the remaining buttons in this poll. A press sends once and sets atPressed; release
         // clears it so the next press fires again.
         foreach(NodeCtrlValue itCtrlVal in arCtrlButton)
          {if (aValues[itCtrlVal.atIntId])
            {if (!itCtrlVal.atPressed)
              {scJoystick.EventInvoke(itCtrlVal.GetCommand()); itCtrlVal.atPressed = true;}}
           else
            {itCtrlVal.atPressed = false;}}
         retValue = true;
        }
       catch (Exception e)
        {InteropRoot.ShowException(e, Name, "CtrlButton");}
      return retValue;}

    private bool  PointOfView(JoystickState   parState)
     {bool   retValue = false;
      int    aValue;
      try
       {int[]                aPointOfView = parState.PointOfViewControllers;
        // DirectInput reports -1 for a centred hat and the angle in hundredths of a degree
        // otherwise, so any value from 0 up counts as pressed. atPressed takes the event's result,
        // so a command the handler rejects is tried again on the next poll.
        foreach(NodeControlPOV itController in arCtrlPOV)
         {if ((aValue = aPointOfView[itController.atIndex]) > -1)
           {if (!itController.atPressed)
             {itController.atPressed = scJoystick.EventInvoke(itController.GetCommand(aValue));}
           }
          else
           {itController.atPressed = false;}
         }
        retValue = true;}
       catch (Exception e) 
        {InteropRoot.ShowException(e, Name, "PointOfView");}
      return retValue;}

    /// <summary>Determina os valores iniciais dos eixos e retira o desvio do slider</summary>
    /// <param name="parState"></param>
    internal bool       Init(JoystickState parState)
     {bool retValue = false;
      // The readings at this moment become the rest position of every axis, which SliderPos
      // measures from.
      try
       {ndX.atStart  = parState.X;
        ndY.atStart  = parState.Y;
        ndZ.atStart  = parState.Z;
        ndRX.atStart = parState.RotationX;
        ndRY.atStart = parState.RotationY;
        ndRZ.atStart = parState.RotationZ;
        retValue = true;
       }
      catch (Exception e)
       {InteropRoot.ShowException(e, Name, "Init");}
      return retValue;}

    // Construtor ------------------------------------------------------
    public NodeJoyStick(RawXml parXml) : base(parXml)
     {RawXml aSecControl = null;
      SectorNode aTemp   = null;
       try
        {aSecControl   = this.GetOrAdd(c_sccrtrl);
         // Hat entries are keyed by id and read into an array once, here; PointOfView loops over
         // that array.
         aTemp         = aSecControl.GetOrAdd(c_crtrlpov).SectorOf<NodeControlPOV>(NodeControlPOV.c_node, NodeControlPOV.c_id);
         arCtrlPOV     = aTemp.ArrayOf<NodeControlPOV>();
         scCtrlAxis    = aSecControl.GetOrAdd(c_crtrlaxs).SectorOf<NodeControlAxis>(NodeControlAxis.c_node, NodeControlAxis.c_id);
         // Buttons use the same NodeCtrlValue list layout as axis values, under the
         // NodeControlButton child.
         aTemp         = SectorJoystick.SectorCtrlValue(aSecControl.GetOrAdd(c_crtrlbtn));
         arCtrlButton  = aTemp.ArrayOf<NodeCtrlValue>();
        }
       catch (Exception e)
        {InteropRoot.ShowException(e, Name, "NodeJoyStick::Constructor");}
     }

    public override void Close()
     {arCtrlButton = null; arCtrlPOV = null; scCtrlAxis?.Close(); scCtrlAxis = null;
      base.Close();
     }
   }
 }
