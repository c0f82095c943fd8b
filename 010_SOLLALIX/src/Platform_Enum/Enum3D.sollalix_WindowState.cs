namespace SOLLALIX.Platform_Enum
{
	/// <summary>
	/// Represents the state of the WPF Launcher.
	/// Enumerations to construct a basic window
	/// </summary>
	public enum sollalix_WindowState
	{
		/// <summary>
		/// Normal is the zero value, so an unset state means a normal window.
		/// </summary>
		Normal = 0, 
		Maximized = 1
	}
}
