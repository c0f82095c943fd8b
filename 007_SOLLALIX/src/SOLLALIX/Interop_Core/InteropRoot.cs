/*
 * Holds one process-wide ICoreInterop that the interop layer uses for settings and for error
 * reporting. Init stores the core and Close clears it. While a core is set, ShowException forwards
 * to it. When no core is set, ShowException throws a NodeException, so every catch block that
 * reports through here throws instead of returning.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Exception;
using SOLLALIX.Interop_Joystick;

namespace SOLLALIX.Interop_Core
{
    public interface ICoreInterop
    {
        RawXml ndInterop { get; }

        void ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo);
        bool Init(RawXml parInterop);
    }

    public static class InteropRoot
    {
        private const string Name = "InteropRoot";
        public static ICoreInterop ndCore { get; set; }

        // --------------------
        public static RawJoystick[] JoyStickInit(Model_Command.ActionEvent parEvent)
        {
            RawJoystick[] vrRC;
            try
            {
                // With no core set, this dereference throws, and the catch then calls
                // ShowException, which throws a NodeException out of this method.
                vrRC = RawJoystick.FindJoystick(parEvent, ndCore.ndInterop["SectorJoystick"]);
            }
            catch (Exception e) { vrRC = null; ShowException(e, Name, "JoyStickInit"); }
            return vrRC;
        }

        // --------------------
        internal static void ShowException(Exception parErr, string parClass, string parMethod)
        { ShowException(parErr, parClass, parMethod, ""); }
        internal static void ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
        {
            // Without a core there is nowhere to report, so the original error is wrapped in a
            // NodeException together with its class, method and extra information.
            if (ndCore == null) { throw new NodeException(parErr, parClass, parMethod, parExtraInfo); }
            ndCore.ShowException(parErr, parClass, parMethod, parExtraInfo);
        }

        // --------------------
        public static bool Init(ICoreInterop parICore)
        {
            bool vrRC = false;
            try
            {
                // A null core is stored as given and still returns true.
                ndCore = parICore;
                vrRC = true;
            }
            catch (Exception e) { ShowException(e, Name, "Init"); }
            return vrRC;
        }
        public static void Close()
        {
            try
            {
                ndCore = null;
            }
            catch { }
        }
    }
}
