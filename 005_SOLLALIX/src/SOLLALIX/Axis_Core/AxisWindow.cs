/*
 * Builds and manages one LandScreen per display device, each with its own main window, and treats
 * the first as the main screen. Init must run before the indexers, window-state methods or
 * ShowException are used, since each reads scScreen or screen 0. Border, resize mode and state are
 * applied to the main screen's window, while resizing, toggling and the current check use
 * GearViewCore's current window. SetCurrent moves the current role between windows, and Close
 * releases the screen set.
 */
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Core;
using z_SOLLALIX.Deprecated;
using SOLLALIX.Model_Collection;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Enum;
using SOLLALIX.View_Action;
using SOLLALIX.View_Core;
using System;
using System.Windows;


namespace SOLLALIX.Axis_Core
{
    public class AxisWindow
    {
        const string Name = "AxisWindow";

        /// <summary>
        /// Both indexers delegate to scScreen and fail before Init or after Close.
        /// </summary>
        public LandScreen this[int index] => scScreen.ValueAs<LandScreen>(index);
        public LandScreen this[string key] => scScreen.ValueAs<LandScreen>(key);

        AxisScenery axScenery => AxisMundi.axScenery;
        SOLLALIXLandScene ndSollaLixScene => axScenery.ndSollaLixScene;
        /// <summary>
        /// These change the main screen's window, not the current window.
        /// </summary>
        sollalix_ResizeMode atResize { get => ndMainWindow.atResize; set => ndMainWindow.atResize = value; }
        sollalix_WindowState atWindowState { get => ndMainWindow.atState; set => ndMainWindow.atState = value; }
        sollalix_WindowStyle atWindowStyle { get => ndMainWindow.atStyle; set => ndMainWindow.atStyle = value; }

        #region Screen
        internal LandScreen ndMainScreen => this[0];
        public LandWindow ndMainWindow => ndMainScreen.ndWindow;

        internal LandWindow ndCurrent => GearViewCore.ndWindow;
        public PlatformKeyboard ndKeyboard => GearViewCore.ndKeyboard;
        public SectorScreen scScreen { get; private set; }

        /// <summary>
        /// Queues the resize as a background action; the returned flag is BackgroundAction's
        /// answer, not the resize outcome.
        /// </summary>
        bool ScreenResizeAsync()
        {
            return GearAction.BackgroundAction(async () => { ScreenResize(); await GearAsync.WaitBool(true); });
        }

        public bool FullScreen()
        {
            bool retValue = false;
            try
            {
                // The window leaves Maximized before the resize mode and border change and is
                // maximized again only after them.
                atWindowState = sollalix_WindowState.Normal;
                atResize = sollalix_ResizeMode.NoResize;
                atWindowStyle = sollalix_WindowStyle.None;
                atWindowState = sollalix_WindowState.Maximized;
                retValue = ScreenResizeAsync();
            }
            catch (Exception err)
            {
                ShowException(err, Name, "FullScreen");
            }
            return retValue;
        }

        public bool Maximize()
        {
            bool retValue = false;
            try
            {
                // Unlike FullScreen, the state is not reset to Normal first.
                atResize = sollalix_ResizeMode.CanResizeWithGrip;
                atWindowStyle = sollalix_WindowStyle.SingleBorderWindow;
                atWindowState = sollalix_WindowState.Maximized;
                retValue = ScreenResizeAsync();
            }
            catch (Exception err)
            {
                ShowException(err, Name, "FullScreen");
            }
            return retValue;
        }

        public void Delete(LandScreen parScreen)
        {

        }

        /// <summary>
        /// The success flag of the LandScreen overload is discarded.
        /// </summary>
        public void SetCurrent(int parIndex)
        {
            SetCurrent(this[parIndex]);
        }
        public bool SetCurrent(LandScreen parScreen)
        {
            bool retValue = false;
            try
            {
                // Re-selecting the current window returns true without firing the lost-current or
                // current callbacks.
                if (parScreen.ndWindow.Equals(ndCurrent))
                {
                    return true;
                }
                // The previous window is notified before the new one, and exceptions are rethrown
                // unchanged rather than reported.
                ndCurrent?.OnLostCurrent();
                retValue = parScreen.ndWindow.OnCurrent();
            }
            catch (Exception)
            { throw; }
            return retValue;
        }

        internal bool ToggleScreen()
        {
            bool retValue = false;
            // A borderless current window switches to bordered Maximize, and any other style
            // switches to FullScreen.
            if (ndCurrent.atStyle == sollalix_WindowStyle.None)
                retValue = Maximize();
            else
                retValue = FullScreen();
            return retValue;
        }

        RawPoint ndSize { get => ndCurrent.ndSize; set => ndCurrent.ndSize = value; }

        bool ScreenResize()
        {
            return ndCurrent.ScreenResize();
        }

        /// <summary>
        /// Always returns an empty string; display is delegated to screen 0.
        /// </summary>
        public string ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
        {
            ndMainScreen.ShowException(parErr, parClass, parMethod, parExtraInfo);
            return "";
        }

        internal string ShowException(Exception parErr, string parClass, string parMethod)
        {
            return ShowException(parErr, parClass, parMethod, "");
        }

        #endregion Screen

        public bool Init()
        {
            bool retValue = false;
            bool first = true;
            try
            {
                scScreen = new RackScreen();

                foreach (var dev in scScreen.scDevice.ArrayOf<RawDevice>())
                {
                    // Every device gets its own new main window sharing this screen set; first is
                    // true only for the first device, making it index 0.
                    var main = AxisMundi.CreateMainWindow();
                    main.scScreen = scScreen;
                    // The first failed Add ends Init with false, leaving the screens added so far
                    // in place.
                    if (!(retValue = scScreen.Add(new LandScreen(scScreen, dev, main, first))))
                        return retValue;
                    first = false;
                }
                retValue = ndCurrent.ShowWindow();
            }
            catch (Exception err)
            {
                // ShowException is not used here because it goes through screen 0, which this
                // method is building.
                GearLauncher.StartException(err, Name, "Init", "");
            }
            return retValue;
        }

        public virtual void Close()
        {
            // The null-conditional call makes a repeated Close do nothing.
            scScreen?.Close();
            scScreen = null;
        }
    }
}
