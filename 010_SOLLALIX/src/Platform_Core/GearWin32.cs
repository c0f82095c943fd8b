using System;
using System.Runtime.InteropServices;

namespace SOLLALIX.Platform_Core
{
	/// <summary>
	/// Delegate presented when a method fail.
	/// </summary>
	/// <param name="parErr">The exception</param>
	/// <param name="parClass">The class were fails</param>
	/// <param name="parMethod">The method that was running</param>
	/// <param name="parExtraInfo">Extra info that may help to resolve the cause</param>
	internal delegate void ExceptDelegate(Exception parErr, string parClass, string parMethod,string parExtraInfo);

	/// <summary>
	/// The fields are laid out sequentially to match the Win32 RECT structure in left, top, right,
	/// bottom order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct RECT
	{
		/// <summary>
		/// The values are screen coordinates in pixels, so width is right minus left.
		/// </summary>
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	/// <summary>
	///   Win32 functions.
	/// </summary>
	internal static class User32
	{
		/// <summary>
		/// Gets the window dimensions.
		/// </summary>
		/// <param name="hWnd">The window handle.</param>
		/// <param name="rect">A RECT structure that receives the screen coordinates of the upper-left and lower-right corners of the window.</param>
		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowRect(IntPtr hWnd,ref RECT rect);

		/// <summary>
		/// Retrieves the device context for the entire window, including title bar, menus and scroll bars.
		/// </summary>
		/// <param name="hWnd">The window handle.</param>
		/// <returns>The device context.</returns>
		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		/// <summary>
		/// Releases a device context, freeing it for use by other applications.
		/// </summary>
		/// <param name="hWnd">The window handle.</param>
		/// <param name="hDC">The device context handle.</param>
		/// <returns>If the device context is released, the return value is true.</returns>
		[DllImport("user32.dll")]
		public static extern IntPtr ReleaseDC(IntPtr hWnd,IntPtr hDC);

		/// <summary>
		/// Retrieves a handle desktop window.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetDesktopWindow();
	}

	/// <summary>
	/// Constants for the platform input.
	/// </summary>
	public static class ConstInterface
    {
		/// <summary>
		/// Mouse Wheel delta
		/// </summary>
		public const int c_wheel_inc = 120;  // Mouse Whell delta
		/// <summary>
		/// Half of c_wheel_inc, for example 60 when the standard delta is 120.
		/// </summary>
		public const int c_wheel_half = 60;  // Mouse Whell delta
	}
}
