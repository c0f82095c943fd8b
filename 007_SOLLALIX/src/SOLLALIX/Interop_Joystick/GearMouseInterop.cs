using SOLLALIX.Interop_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;
using System;

namespace SOLLALIX.Interop_Joystick
{
    public static class GearMouseInterop
    {
        private const string Name = "GearMouseInterop";
        /// <summary>
        /// Nothing in this class reads or writes this.
        /// </summary>
        private static sollalix_JoystickSlider atPrevious { get; set; }

        public static bool Click(DiceCommand parCommand)
        {
            bool vrRC = false;
            try
            {
                // Only the literal prefix "sollalix_clk." is stripped, anywhere it appears in the
                // action; what remains names the click. Any exception is reported and the method
                // returns false.
                vrRC = GearMouse.Click(parCommand.atAction.Replace("sollalix_clk.", ""));               
            }
            catch (Exception e) { InteropRoot.ShowException(e, Name, "Click"); }
            return vrRC;
        }

        public static bool Move(DiceCommand parCommand)
        {
            bool vrRC = false;
            try
            {
                string sDirection = parCommand.atAction.Replace("sollalix_mv.", "");
                // The slider value is passed through AjustSlide with 10 before it is used as the
                // move count.
                int nMoveCount = parCommand.GetNode<NodeCtrlValue>("NodeCtrlValue").AjustSlide(10);
                vrRC = GearMouse.Move(sDirection, nMoveCount);
            }
            catch (Exception e) { InteropRoot.ShowException(e, Name, "Move"); }
            return vrRC;
        }
    }
}
