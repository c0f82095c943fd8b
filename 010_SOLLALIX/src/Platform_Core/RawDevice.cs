using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Enum;

namespace SOLLALIX.Platform_Core
{
    /// <summary>
    /// A display of the system: its name and its area (in device pixels).
    /// </summary>
    public class RawDevice
    {
        private const string Name = "RawDevice";

        /// <summary>
        /// The delegate passed to this call is used only while the call runs, because
        /// EnumDisplayMonitors invokes the callback synchronously before it returns.
        /// </summary>
        [DllImport("user32.dll")] private static extern bool EnumDisplayMonitors(IntPtr parDC, IntPtr parClip, MonitorEnum parEnum, IntPtr parData);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] private static extern bool GetMonitorInfo(IntPtr parMonitor, ref MONITORINFOEX parInfo);
        private delegate bool MonitorEnum(IntPtr parMonitor, IntPtr parDC, ref RECT parRect, IntPtr parData);
        [StructLayout(LayoutKind.Sequential)] private struct RECT { public int Left, Top, Right, Bottom; }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct MONITORINFOEX
        {
            public int Size; public RECT Monitor; public RECT Work; public uint Flags;
            /// <summary>
            /// 32 characters matches the fixed device-name buffer of MONITORINFOEX, so the
            /// structure marshals at the size the system expects.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string Device;
        }

        public string atName { get; private set; }
        public bool atPrimary { get; private set; }
        public Rect atArea { get; private set; }

        /// <summary>
        /// One entry for each display, keyed by its name.
        /// </summary>
        public static SectorNode LoadDevices()
        {
            SectorNode scDevice = new SectorNode();
            // With no DC and no clip rectangle every display is enumerated. The list is complete
            // once the call returns.
            EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (IntPtr hMonitor, IntPtr hDC, ref RECT rcArea, IntPtr pData) =>
            {
                // Size must be set before the call. It tells GetMonitorInfo to fill the extended
                // structure, including Device; without it the call fails.
                MONITORINFOEX miInfo = new MONITORINFOEX { Size = Marshal.SizeOf<MONITORINFOEX>() };
                if (GetMonitorInfo(hMonitor, ref miInfo))
                    scDevice.Add(miInfo.Device, new RawDevice(miInfo.Device, (miInfo.Flags & 1) != 0, Bounds(miInfo.Monitor)));
                // Returning false would stop the enumeration after this display.
                return true;
            }, IntPtr.Zero);
            return scDevice;
        }

        /// <summary>
        /// Right and Bottom are exclusive. For example, Left -1920 and Right 0 give a width of 1920
        /// at x = -1920, which is a display to the left of the primary.
        /// </summary>
        private static Rect Bounds(RECT parRect) { return new Rect(parRect.Left, parRect.Top, parRect.Right - parRect.Left, parRect.Bottom - parRect.Top); }

        public RawDevice(string parName, bool parPrimary, Rect parArea)
        {
            atName = parName;
            atPrimary = parPrimary;
            atArea = parArea;
        }
    }

    /// <summary>
    /// Sizes of the displays and of the face resolutions.
    /// </summary>
    public static class GearDevice
    {
        private const string Name = "GearDevice";

        /// <summary>
        /// A window that can be resized fills the primary display's work area; one that can't
        /// keeps its size.
        /// </summary>
        public static RawPoint PrimaryArea(sollalix_ResizeMode parResize, RawPoint parSize)
        {
            if (parResize == sollalix_ResizeMode.NoResize) { return parSize; }
            // SystemParameters are in WPF device-independent units, not device pixels, so they
            // differ from atArea when display scaling is not 100%.
            return new RawPoint(SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height);
        }

        /// <summary>
        /// Auto is the smallest display, Screen the primary one.
        /// </summary>
        public static RawPoint GetResolution(sollalix_Resolution parResolution)
        {
            switch (parResolution)
            {
                case sollalix_Resolution.HD: return new RawPoint(1366, 768);
                case sollalix_Resolution.FullHD: return new RawPoint(1920, 1080);
                case sollalix_Resolution.R4K: return new RawPoint(3840, 2160);
                case sollalix_Resolution.Auto:
                    Rect[] arArea = LoadAreas();
                    if (arArea.Length > 0)
                    {
                        // Displays are ordered by pixel count. On a tie the first enumerated
                        // display wins, because OrderBy is stable.
                        Rect rcSmall = arArea.OrderBy(r => r.Width * r.Height).First();
                        return new RawPoint(rcSmall.Width, rcSmall.Height);
                    }
                    // No display enumerated, or an enum value not listed above, falls through to
                    // the primary screen.
                    break;
            }
            return new RawPoint(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
        }

        private static Rect[] LoadAreas() { return RawDevice.LoadDevices().ArrayOf<RawDevice>().Select(d => d.atArea).ToArray(); }

        /// <summary>
        /// Portrait swaps width and height.
        /// </summary>
        public static RawPoint ResolutionXY(sollalix_Resolution parResolution, sollalix_Orientation parOrientation)
        {
            RawPoint ptSize = GetResolution(parResolution);
            // For example, FullHD in portrait gives 1080 x 1920.
            return parOrientation == sollalix_Orientation.Portrait ? new RawPoint(ptSize.Y, ptSize.X) : ptSize;
        }
    }
}
