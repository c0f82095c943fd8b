/*
 * Connects one DirectInput game controller to its XML mapping and polls it on a WPF
 * DispatcherTimer. FindJoystick creates the wrapper. AcquireStart picks the NodeJoyStick whose id
 * equals the device instance name, or else the first one, and starts the timer. The first tick
 * records rest values, sends a Starting command and hands later ticks to Timer_Tick, which polls
 * and evaluates the state. AcquireStop, also called when polling fails, stops the timer, releases
 * the device and sends an Ending command.
 */
using SOLLALIX.Interop_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Collection;
using System;
using System.Windows.Threading;
using SharpDX;
using SharpDX.DirectInput;
using System.Timers;

namespace SOLLALIX.Interop_Joystick
 {
  public partial class RawJoystick
   {
    private const string Name   = "RawJoystick";

    // Atributos -------------------------------------------------------
    private Joystick     fwJoystick     {get;set;}           // Joystick
    /// <summary>
    /// DispatcherTimer ticks run on the dispatcher of the thread that created it, so EvalState and
    /// the event handler run there as well.
    /// </summary>
    private DispatcherTimer   fwTimer        {get;set;}           // Timer para pulling em milisegundos

    public  bool              atStarted      {get;private set;}
    public  string            atName         {get=>fwJoystick.Information.InstanceName;}
    private  SectorJoystick   scJoystick     {get;set;}
    public NodeJoyStick       ndJoystick     {get;private set;}  // No do Joystick referente as definições do manete

    // Métodos ---------------------------------------------------------
    public bool                 AcquireStart()
     {bool retValue = false;
      try
       {this.fwTimer = new DispatcherTimer {Interval = TimeSpan.FromMilliseconds(this.scJoystick.atMiliSecs)};
        // The first tick goes to Timer_Start, which later swaps itself for Timer_Tick.
        this.fwTimer.Tick -= Timer_Start; this.fwTimer.Tick += Timer_Start;
        if (this.fwJoystick != null)
         {this.ndJoystick = scJoystick[this.atName];
          // A device with no mapping of its own falls back to the first configured joystick.
          if (this.ndJoystick == null) {this.ndJoystick = this.scJoystick[0];}
         }
        // Without a mapping nothing is acquired and atStarted stays false.
        if (this.ndJoystick != null)
         {this.fwJoystick.Acquire(); this.fwTimer.Start(); this.atStarted = retValue = true;}}
      catch (Exception e)
       {InteropRoot.ShowException(e, Name, "AcquireStart");}
      return retValue;}

    public bool                 AcquireStop()
     {bool retValue = false;
      try
       {if (fwJoystick == null) {return true;}
        // A second stop returns true without sending another Ending command, since fwTimer was
        // cleared the first time.
        if (fwTimer    == null) {return true;}
        this.fwTimer.Stop(); fwTimer = null;
        this.fwJoystick.Unacquire();
        DiceCommand aComm = new DiceCommand("Ending") {atParamString = $"{this.atName} - Stopped"};
        this.scJoystick.EventInvoke(aComm);
        this.atStarted = false; retValue = true;
       }
      catch (Exception e)
       {InteropRoot.ShowException(e, Name, "AcquireStop");}
      return retValue;}

    private void                Timer_Tick(object sender, EventArgs parArgs)
     {try
       {fwJoystick.Poll(); 
        JoystickState aState = fwJoystick.GetCurrentState(); 
        ndJoystick.EvalState(aState);
       }
      catch (SharpDXException e)
       {InteropRoot.ShowException(e, Name, "Timer_Tick");
        // A SharpDX error from Poll or GetCurrentState, or any other failure, stops acquisition so
        // the timer does not keep failing on every tick.
        AcquireStop();
       }
      catch (Exception e)
       {InteropRoot.ShowException(e, Name, "Timer_Tick");
        AcquireStop();
       }
     }

    private void                 Timer_Start(object sender, EventArgs parArgs)
     {try 
       {fwJoystick.Poll();
        // The first reading after acquiring becomes the rest position of the axes.
        ndJoystick.Init(fwJoystick.GetCurrentState());
        DiceCommand aComm = new DiceCommand("Starting") {atParamString = $"Device: {atName} - Driver: {ndJoystick.atName}"};
        this.scJoystick.EventInvoke(aComm);
        // Calibration runs once; if anything above throws, the swap is skipped and the next tick
        // tries calibration again.
        fwTimer.Tick -= Timer_Start;
        fwTimer.Tick -= Timer_Tick; fwTimer.Tick += Timer_Tick;
       }
      catch (Exception e)
       {InteropRoot.ShowException(e, Name, "Timer_Start");}
     }

    // Construtor ------------------------------------------------------
    public RawJoystick(DirectInput parDirectInput, Guid parGuid, ActionEvent parEvent, RawXml parSectorJoystick)
     {this.fwJoystick = new Joystick(parDirectInput, parGuid);
      this.scJoystick = new SectorJoystick(parEvent, parSectorJoystick);
     }

    public void                 Close()
     {fwTimer?.Stop(); fwTimer = null;
      // Close drops the timer without going through AcquireStop, so no Ending command is sent.
      fwJoystick?.Dispose(); fwJoystick = null; 
      ndJoystick=null; scJoystick?.Close(); scJoystick=null;
     }

    public static RawJoystick[] FindJoystick(ActionEvent parEvent, RawXml parSectorJoystick)
     {RawJoystick[] retValue=null;
      try
       {RawIndex aIndex = new RawIndex();
        DirectInput aDirectInput = new DirectInput();
        // The loop breaks after the first attached game controller, so at most one wrapper is
        // created.
        foreach (DeviceInstance itDevice in aDirectInput.GetDevices(DeviceClass.GameControl, DeviceEnumerationFlags.AttachedOnly))
         {aIndex.Add(new RawJoystick(aDirectInput, itDevice.InstanceGuid, parEvent, parSectorJoystick));
          break;}
        retValue = aIndex.ArrayOf<RawJoystick>();}
       catch (Exception e)
        {InteropRoot.ShowException(e, Name, "FindJoystick");}
      return retValue;}
   }
 }
