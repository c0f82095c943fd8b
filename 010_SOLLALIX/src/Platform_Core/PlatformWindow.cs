using System;
using System.Threading.Tasks;
using System.Windows;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Enum;
using SOLLALIX.Platform_Render;

namespace SOLLALIX.Platform_Core
{
    /// <summary>
    /// WPF window of the platform: it routes the element events to their action delegates, each
    /// given a DiceCommand on the element, and reports errors.
    /// </summary>
    public class PlatformWindow : Window
    {
        private const string Name = "PlatformWindow";

        public sollalix_ResizeMode atResize
        {
            get { return GearBase.ParseEnum<sollalix_ResizeMode>(ResizeMode); }
            set { ResizeMode = GearBase.ParseEnum<ResizeMode>(value); }
        }
        public sollalix_WindowState atState
        {
            get { return GearBase.ParseEnum<sollalix_WindowState>(WindowState); }
            set { WindowState = GearBase.ParseEnum<WindowState>(value); }
        }
        public sollalix_WindowStyle atStyle
        {
            get { return GearBase.ParseEnum<sollalix_WindowStyle>(WindowStyle); }
            set { WindowStyle = GearBase.ParseEnum<WindowStyle>(value); }
        }

        public virtual PlatformRender GetSollaLixRender() { return null; }

        #region actions
        private bool Invoke(Delegate parAction, DiceCommand parCommand)
        {
            // A missing delegate gives false. The delegate must take a DiceCommand and return
            // bool, and exceptions arrive wrapped in TargetInvocationException.
            return parAction != null && (bool)parAction.DynamicInvoke(parCommand);
        }
        public virtual bool MouseAction(Delegate parAction, RawElement parElement, int parClickCount)
        {
            return Invoke(parAction, new DiceCommand(parElement) { atClickCount = parClickCount });
        }
        public virtual async Task<bool> MouseActAsync(Delegate parAction, RawElement parElement, int parClickCount)
        {
            if (parAction == null) { return false; }
            return await (Task<bool>)parAction.DynamicInvoke(new DiceCommand(parElement) { atClickCount = parClickCount });
        }
        public virtual bool MouseActWheel(Delegate parAction, RawElement parElement, double parDelta)
        {
            // The wheel delta is truncated to an int: 120.0 gives 120, and -0.5 gives 0.
            return Invoke(parAction, new DiceCommand(parElement) { atWheelDelta = (int)parDelta });
        }
        public virtual bool ElementAction(Delegate parAction, RawElement parElement, string parParamString)
        {
            return Invoke(parAction, new DiceCommand(parElement) { atParamString = parParamString });
        }
        public virtual bool KeyAction(Delegate parAction, RawElement parElement, sollalix_Key parKey)
        {
            bool retValue = false;
            try
            {
                DiceCommand tpCommand = new DiceCommand(parElement) { atKey = parKey };
                // The modifiers are read at the time of the call, not when the key went down.
                tpCommand.atKeyAlt = GearPlatform.ndKeyboard.IsKeyAlt();
                tpCommand.atKeyCtrl = GearPlatform.ndKeyboard.IsKeyControl();
                tpCommand.atKeyShift = GearPlatform.ndKeyboard.IsKeyShift();
                retValue = Invoke(parAction, tpCommand);
            }
            catch (Exception err) { ShowException(err, Name, "KeyAction"); }
            return retValue;
        }
        public virtual bool InvokeActEvent(Delegate parDelegate, NodeCommand parNodeCmmd)
        {
            // Unlike Invoke, a missing delegate counts as success here.
            return parDelegate == null || (bool)parDelegate.DynamicInvoke(new DiceCommand(parNodeCmmd));
        }
        #endregion

        /// <summary>
        /// A sollalix:// link forwarded by a second copy of the program: the window comes to the
        /// front.
        /// </summary>
        public virtual bool InitProtocol(string parProtocol)
        {
            // The work runs through the dispatcher, since the link can arrive off the UI thread.
            return GearDispatcher.SendAction(() =>
            {
                // A minimized window is restored first, since Activate alone does not restore it.
                try { if (WindowState == WindowState.Minimized) { WindowState = WindowState.Normal; } Activate(); }
                catch (Exception err) { ShowException(err, Name, "InitProtocol"); }
            });
        }

        #region exception
        public string ShowException(Exception parErr, string parClass, string parMethod)
        {
            return ShowException(parErr, parClass, parMethod, "");
        }
        public virtual string ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
        {
            return PlatformException(parErr, parClass, parMethod, parExtraInfo);
        }
        /// <summary>
        /// Shows the error over this window; nothing is shown while the program closes.
        /// </summary>
        public string PlatformException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
        {
            // The result is "" while the program closes, instead of a dialog over windows being
            // torn down.
            if (GearModelCore.atIsClosing) { return ""; }
            return GearMessageBox.ErrorMessage(this, parErr, parClass, parMethod, parExtraInfo);
        }
        #endregion

        protected override void OnActivated(EventArgs e)
        {
            // The window activated last becomes GearPlatform.ndWindow, the one errors are shown
            // over.
            GearPlatform.ndWindow = this;
            base.OnActivated(e);
        }

        public PlatformWindow()
        {
            // Only the first window created is taken; later ones become ndWindow only when
            // activated.
            if (GearPlatform.ndWindow == null) { GearPlatform.ndWindow = this; }
        }
    }

    /// <summary>
    /// The borderless shop window that stands over a main window.
    /// </summary>
    public class PlatShopWindow : Window
    {
        private const string Name = "PlatShopWindow";

        public PlatShopWindow()
        {
            WindowStyle = WindowStyle.None;
            // No taskbar button, so only the main window shows there.
            ShowInTaskbar = false;
        }
    }
}
