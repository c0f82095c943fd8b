/*
 * A platform window base for the program's windows. It keeps a size and a screen sector, and gives
 * virtual defaults for launch, title, showing, activation, splash and background. Resizing goes
 * through the screen sector: WindowResize records ndSize first, and ScreenResize reads it. The
 * overrides turn mouse, wheel and element events into DiceCommand or AsyncCommand objects, invoke
 * the delegate as ActionEvent or ActionEventAsync, and return its bool. Each of these catches
 * errors, reports them through ShowException, and returns false.
 */
using System;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Exception;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Enum;
using SOLLALIX.View_Control;

namespace SOLLALIX.View_Core
{
    public class LandWindow : PlatformWindow
    {
        public const string Name = "LandWindow";
        public RawPoint ndSize { get; set; }
        public SectorScreen scScreen { get; set; }

        #region "public"
        /// <summary>
        /// Does nothing here.
        /// </summary>
        public virtual void SetLndScreen(DiceScreen parScreen) { }
        /// <summary>
        /// Starts the window on a project file; the program's main window does the work.
        /// </summary>
        public virtual bool Init(string parFileName) { return false; }
        /// <summary>
        /// Back to the launcher's start; the program's main window does the work.
        /// </summary>
        public virtual bool LauncherReset() { return false; }
        /// <summary>
        /// Closes the window and always reports success.
        /// </summary>
        public virtual bool LauncherExit()
        {
            Close();
            return true;
        }
        public virtual bool SetTitle(string parTitle)
        {
            Title = parTitle;
            return true;
        }
        public virtual bool ShowWindow()
        {
            Show();
            return true;
        }
        /// <summary>
        /// The window becomes the current one.
        /// </summary>
        public virtual bool OnCurrent() { return Activate(); }
        /// <summary>
        /// Does nothing here.
        /// </summary>
        public virtual void OnLostCurrent() { }
        /// <summary>
        /// No splash by default.
        /// </summary>
        public virtual System.Threading.Tasks.Task<bool> RemoveSplash() { return System.Threading.Tasks.Task.FromResult(true); }
        public virtual System.Threading.Tasks.Task<bool> SetBackImage(string parFileName)
        {
            // The path is taken as a relative or absolute Uri. A malformed path throws from this
            // method, since nothing here catches. The returned task is already complete.
            Background = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new Uri(parFileName, UriKind.RelativeOrAbsolute)));
            return System.Threading.Tasks.Task.FromResult(true);
        }
        public bool ScreenResize()
        {
            bool retValue = false;
            try
            {
                // The size passed to the screen comes from GearDevice.PrimaryArea, given the
                // resize mode and the stored ndSize. A null scScreen throws into the catch and
                // gives false.
                RawPoint tpPoint = GearDevice.PrimaryArea(atResize, ndSize);
                retValue = scScreen.ScreenResize(tpPoint);
            }
            catch (Exception err) { ShowException(err, Name, "ScreenResize", ""); }
            return retValue;
        }

        public bool WindowResize(double parWidth, double parHeight)
        {
            bool retValue = false;
            try
            {
                ndSize = new RawPoint(parWidth, parHeight);
                // With NoResize the screen gets the size exactly as given. Otherwise a maximized
                // window gets a single border, any other state none, and the size then goes
                // through ScreenResize.
                if (atResize == sollalix_ResizeMode.NoResize) { retValue = scScreen.ScreenResize(ndSize); }
                else
                {
                    if (atState == sollalix_WindowState.Maximized) { atStyle = sollalix_WindowStyle.SingleBorderWindow; }
                    else { atStyle = sollalix_WindowStyle.None; }
                    retValue = ScreenResize();
                }
            }
            catch (Exception err) { ShowException(err, Name, "WindowResize", ""); }
            return retValue;
        }
        #endregion

        #region "overrides"
        public override bool MouseActWheel(Delegate parAction, RawElement parElement, double parDelta)
        {
            bool retValue = false;
            try
            {
                // The wheel delta is cast to int, so a fractional part is dropped: 120.7 becomes
                // 120.
                DiceCommand tpCommand = new DiceCommand(parElement) { atWheelDelta = (int)parDelta };
                // A delegate that is not an ActionEvent gives null through as, so Invoke throws
                // into the catch and the result is false.
                retValue = (parAction as ActionEvent).Invoke(tpCommand);
                // A handler that sets atAction to "wheel_scroll" makes the result false whatever
                // the handler returned.
                if (tpCommand.atAction == "wheel_scroll") { retValue = false; }
            }
            catch (Exception err) { ShowException(err, Name, "MouseActWheel"); }
            return retValue;
        }
               
        public override bool ElementAction(Delegate parAction, RawElement parElement, string parParamString)
        {
            bool retValue = false;
            try
            {
                // The parameter string travels to the handler on the command.
                AsyncCommand tpCommand = new AsyncCommand(parElement) { atParamString = parParamString };
                retValue = (parAction as ActionEvent).Invoke(tpCommand);
            }
            catch (Exception err) { ShowException(err, Name, "ElementAction"); }
            return retValue;
        }
                
        public override async System.Threading.Tasks.Task<bool> MouseActAsync(Delegate parAction, RawElement parElement, int parClickCount)
        {
            bool retValue = false;
            try
            {
                AsyncCommand tpCommand = new AsyncCommand(parElement) { atClickCount = parClickCount };
                // Exceptions raised while awaiting the handler are caught here too, and give
                // false.
                retValue = await (parAction as ActionEventAsync).Invoke(tpCommand);
            }
            catch (Exception err) { ShowException(err, Name, "MouseActAsync"); }
            return retValue;
        }
               
        public override bool MouseAction(Delegate parAction, RawElement parElement, int parClickCount)
        {
            bool retValue = false;
            try
            {
                // The click count travels to the handler on the command.
                AsyncCommand tpCommand = new AsyncCommand(parElement) { atClickCount = parClickCount };
                retValue = (parAction as ActionEvent).Invoke(tpCommand);
            }
            catch (Exception err) { ShowException(err, Name, "MouseAction"); }
            return retValue;
        }
                
        public override bool InvokeActEvent(Delegate parDelegate, NodeCommand parNodeCmmd)
        {
            bool retValue = false;
            try
            {
                // A missing delegate counts as success.
                if (parDelegate == null) { return true; }
                // A direct cast, so a delegate of another type throws InvalidCastException into
                // the catch and gives false.
                ActionEvent tpEvent = (ActionEvent)parDelegate;
                DiceCommand tpCommand = new DiceCommand(parNodeCmmd);
                retValue = tpEvent.Invoke(tpCommand);
            }
            catch (Exception err) { ShowException(err, Name, "InvokeActEvent"); }
            return retValue;
        }
        #endregion
    }
}
