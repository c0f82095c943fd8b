namespace SOLLALIX.Platform_Enum
{
	/// <summary>
	/// Represents the state of the WPF Launcher.
	/// </summary>
	public enum sollalix_WindowStyle
	{
		/// <summary>
		/// Default style 
		/// </summary>
		None = 0, 
		/// <summary>
		/// None is the zero value, so an unset style means no border style.
		/// </summary>
		SingleBorderWindow = 1, 
		ThreeDBorderWindow = 2
	}
}
