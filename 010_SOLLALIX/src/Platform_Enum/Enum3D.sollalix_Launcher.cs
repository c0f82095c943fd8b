namespace SOLLALIX.Platform_Enum
{
	/// <summary>
	/// Represents the state of the Platform Application's Launchers types
	/// </summary>
	public enum sollalix_Launcher
	{
		/// <summary>
		/// Default enum.
		/// </summary>
		None = 0, 
		/// <summary>
		/// Launcher modes besides None and Viewport.
		/// </summary>
		ModeScene = 1, 
		ModeSession = 2,
		/// <summary>
		/// Viewport Launcher
		/// </summary>
		Viewport = 3,
		lcEditor,
	}

}
