/*
 * One configured control value, such as a button, a hat position or an axis direction, stored as
 * XML attributes. It builds a command from its Action attribute and adds itself to that command.
 * For axes, SliderComm first rates the distance from rest against the rest value. It stores the
 * ratio in SliderPercent and a band in SliderLevel, so both are on the node when it joins the
 * command.
 */
using SOLLALIX.Interop_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Command;
using System;

namespace SOLLALIX.Interop_Joystick
 {
  public class NodeCtrlValue : RawXml
   {
    private const string Name = "NodeCtrlValue";
    
    // Atributos  ------------------------------------------------------
    internal const string c_Percent = "SliderPercent";
    internal const string c_level   = "SliderLevel";
    internal const string c_value   = "value";
    internal const string c_act     = "Action";
    internal const string c_id      = "id";
    internal const string c_node    = "NodeCtrlValue";

    /// <summary>
    /// Set and cleared by NodeJoyStick.CtrlButton so a held button sends its command once per
    /// press.
    /// </summary>
    public bool               atPressed    {get;internal set;}            // Saber se o Slider está pressionado, pausado para evitar rajadas de comandos

    public  int               atValue      {get=>ValueInt(c_value); 
                                            private set=>SetValue(c_value,value);}

    public  sollalix_JoystickSlider     atSlider      {get=>ValueEnum<sollalix_JoystickSlider>(c_level);
                                            private set => SetValue(c_level, value);}
    public  string            atId      {get=>ValueStr(c_id);}
    /// <summary>
    /// The same id read as a number; buttons use it as their index into JoystickState.Buttons.
    /// </summary>
    public  int               atIntId      {get=>ValueInt(c_id);}
    public  string            atAction     {get=> ValueStr(c_act);}

    /// <summary>Percentual do slider na posição atual</summary>
    public double              atSlidePercent {get=>NeutralDbl(c_Percent);
                                    private set=>SetValue(c_Percent,value);}

    // Métodos ------------------------------------------------------------
    internal int               AjustSlide(int parMax)
     {return (int)(Math.Truncate(parMax*atSlidePercent));}

    /// <summary>Trata uma posição do slider e invoca o comando relacionado</summary>
    /// <param name="parValue"></param>
    /// <param name="parStart"></param>
    internal DiceCommand       SliderComm(int parValue, int parStart)
     {DiceCommand retValue=null;
      try
       {atSlider = SliderLevel(parValue, parStart);
        retValue = new DiceCommand(atAction); 
        retValue.NodeAdd(this);}
      catch (Exception e)
       {retValue = null; InteropRoot.ShowException(e, Name, "SliderComm");}
      return retValue;}

    /// <summary>
    /// Builds the command without touching the slider fields; used for buttons and hat positions.
    /// </summary>
    internal DiceCommand       GetCommand()
     {DiceCommand retValue=null;
      try
       {retValue = new DiceCommand(atAction); 
        retValue.NodeAdd(this);}
      catch (Exception e)
       {retValue = null; InteropRoot.ShowException(e, Name, "GetCommand");}
      return retValue;}

    private sollalix_JoystickSlider       SliderLevel(int parValue, int parStart)
     {sollalix_JoystickSlider retValue = sollalix_JoystickSlider.None;
      // Ratio of distance to rest value. With parStart 32767, a distance of 32768 gives about 1.00
      // (High), 20000 gives 0.61 (LowMiddle) and 5000 gives 0.15 (None).
      atSlidePercent = ((double)parValue/parStart);
      // Bands are tested from the top, so a reading takes the first threshold it exceeds; a value
      // exactly on a threshold falls into the lower band.
      if      (atSlidePercent > 0.97)
       {retValue = sollalix_JoystickSlider.High;}
      else if (atSlidePercent > 0.85)
       {retValue = sollalix_JoystickSlider.HighMiddle;}
      else if (atSlidePercent > 0.6)
       {retValue = sollalix_JoystickSlider.LowMiddle;}
      else if (atSlidePercent > 0.3)
       {retValue = sollalix_JoystickSlider.Low;}
      else
       {retValue = sollalix_JoystickSlider.None;}
      return retValue;}

    public NodeCtrlValue(RawXml parXml) : base(parXml)
     {}
   }
 }
