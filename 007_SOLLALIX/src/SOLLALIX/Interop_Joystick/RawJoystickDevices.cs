using SOLLALIX.Model_Command;
using System;
using SharpDX.DirectInput;
using SOLLALIX.Model_Core;
using System.Windows;
using System.Security.Cryptography;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Exception;
using SOLLALIX.Interop_Core;

namespace SOLLALIX.Interop_Joystick
{
    public enum sollalix_JoystickSlider { None, Low, LowMiddle, HighMiddle, High }

    public partial class RawJoystick
    {
        // --------------------
        public string ndName { get; set; }
        public DeviceInstance ndDeviceInstance { get; set; }

        private RawJoystick() { }

        // --------------------
        public static RawJoystick[] FindJoystick(ActionEvent parActionEvent,  RawXmlSect parSectJoystick)
        {
            string sProductName;
            DeviceInstance deviceInstance;

            DirectInput directInput;
            DeviceInstance[] devicesInstance;
            RawJoystick[] vrArray;
            try
            {
                directInput = new DirectInput();

                // Only attached game controllers are listed. With none attached, the result is an
                // empty array, not null.
                devicesInstance = directInput.GetDevices(DeviceClass.GameControl, DeviceEnumerationFlags.AttachedOnly);

                vrArray = new RawJoystick[devicesInstance.Length];
                for (int n = 0; n < devicesInstance.Length; n++)
                {
                    deviceInstance = devicesInstance[n];
                    // Each attached product must have an entry in the joystick section. One
                    // unmapped device fails the whole search.
                    sProductName = parSectJoystick.GetCtrlValue(deviceInstance.ProductName);
                    if (string.IsNullOrEmpty(sProductName))
                    {
                        throw new NodeException($"Device: {deviceInstance.ProductName} not found in {parSectJoystick.atSectionName}", Name, "FindJoystick");
                    }

                    vrArray[n] = new RawJoystick()
                    {
                        ndDeviceInstance = deviceInstance,
                        ndName = sProductName,
                    };
                }
                // The result has one element per attached device, in enumeration order. On any
                // failure the error is reported and null is returned.
                return vrArray;
            }
            catch (Exception e) { InteropRoot.ShowException(e, Name, "FindJoystick"); return null; }
        }
    }
}
