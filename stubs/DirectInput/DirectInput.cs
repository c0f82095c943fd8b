// Stand-in for SharpDX.DirectInput, which no registry here serves (not SharpDX.DirectInput). A device
// is not rebuilt: DirectInput finds no attached game controller, so no joystick is ever opened.
using System;
using System.Collections.Generic;

namespace SharpDX.DirectInput
{
    public enum DeviceClass { GameControl = 4 }

    [Flags]
    public enum DeviceEnumerationFlags { AttachedOnly = 1 }

    public class DeviceInstance
    {
        public Guid InstanceGuid { get; set; }
        public string InstanceName { get; set; }
        public string ProductName { get; set; }
    }

    public class DirectInput
    {
        /// <summary>
        /// No controller is attached: the list is empty.
        /// </summary>
        public DeviceInstance[] GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags flags) { return new DeviceInstance[0]; }
    }

    public class JoystickState
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
        public int RotationX { get; set; }
        public int RotationY { get; set; }
        public int RotationZ { get; set; }
        public bool[] Buttons { get; } = new bool[128];
        public int[] PointOfViewControllers { get; } = { -1, -1, -1, -1 };
    }

    public class Joystick : IDisposable
    {
        public DeviceInstance Information { get; }
        public Joystick(DirectInput directInput, Guid deviceGuid) { Information = new DeviceInstance { InstanceGuid = deviceGuid }; }
        /// <summary>
        /// There is no device to acquire.
        /// </summary>
        public void Acquire() { throw new InvalidOperationException("No joystick attached"); }
        public void Unacquire() { }
        public void Poll() { }
        public JoystickState GetCurrentState() { return new JoystickState(); }
        public void Dispose() { }
    }
}
