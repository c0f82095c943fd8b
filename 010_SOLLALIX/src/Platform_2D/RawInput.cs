namespace SOLLALIX.Platform_2D
{
	/// <summary>
	/// Interface to set and get a parValue using Framework
	/// </summary>
	public interface IRawInput
	{
		/// <summary>
		/// Implementations exchange values as object, so callers must cast the result.
		/// </summary>
		object GetValue();

		bool SetValue(object parValue);

		bool SetDefault(object parValue);
	}

	/// <summary>
	/// Interpolation for GUI element
	/// </summary>
	public enum sollalix_AnimeElement
	{
		None = 0,
		FadeIn = 1,
		FadeOut = 2,
		MoveIn = 3,
		MoveOut = 4,
		ScaleIn = 5,
		ScaleOut = 6
	}

	/// <summary>
	/// Horizontal anchor. None means no horizontal anchor is set.
	/// </summary>
	public enum sollalix_AnimeX
	{
		None = 0,
		Left = 1,
		Center = 2,
		Right = 3
	}

	/// <summary>
	/// Vertical anchor. None means no vertical anchor is set.
	/// </summary>
	public enum sollalix_AnimeY
	{
		None = 0,
		Top = 1,
		Center = 2,
		Bottom = 3
	}

	/// <summary>
	/// Interpolation for GUI element
	/// </summary>
	public enum sollalix_AnimeTime
	{
		None = 0,
		Fast = 1,
		Medium = 2,
		Slow = 3
	}

	/// <summary>
	/// Interpolation for GUI element
	/// </summary>
	public enum sollalix_AnimeType
	{
		None = 0,
		Int = 1,
		Double = 2
	}
}
