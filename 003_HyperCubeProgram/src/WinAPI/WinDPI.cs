using System;
using System.Runtime.InteropServices;

namespace HyperCube.WinAPI
{
	/// <summary>
	/// Process DPI awareness, set through user32 before any window exists.
	/// </summary>
	public static class WinDPI
	{
		// DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE_V2
		private static readonly IntPtr c_permonitorv2 = new IntPtr(-4);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool SetProcessDpiAwarenessContext(IntPtr parContext);

		[DllImport("user32.dll")]
		private static extern bool SetProcessDPIAware();

		/// <summary>
		/// Per-monitor awareness where Windows has it, else system awareness. Awareness already set
		/// (by the manifest or an earlier call) counts as done.
		/// </summary>
		public static bool SetDpiAwareness()
		{
			try
			{
				if (SetProcessDpiAwarenessContext(c_permonitorv2)) { return true; }
				// ERROR_ACCESS_DENIED: the awareness was set before.
				if (Marshal.GetLastWin32Error() == 5) { return true; }
			}
			// Windows before 10 (1703) lacks SetProcessDpiAwarenessContext.
			catch (EntryPointNotFoundException) { }
			return SetProcessDPIAware();
		}
	}
}
