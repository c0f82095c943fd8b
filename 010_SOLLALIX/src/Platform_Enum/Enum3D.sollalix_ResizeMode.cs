namespace SOLLALIX.Platform_Enum
{
	/// <summary>
	/// Represents the state of the WPF Launcher.
	/// </summary>
	public enum sollalix_ResizeMode
	{
		/// <summary>
		/// NoResize is the zero value, so an unset mode prevents resizing.
		/// </summary>
		NoResize = 0, 
		/// <summary>
		/// Can be minimaze in the Task bar.
		/// </summary>
		CanMinimize = 1,
	
		/// <summary>
		/// Default resizng for WPF launcher.
		/// </summary>
		CanResize = 2,
		CanResizeWithGrip,
	}
}
