namespace SOLLALIX.Platform_2D
{
	/// <summary>
	/// Interface Raw Object where flat three or two d object as contena and UIElement
	/// </summary>
	public interface IRawFlat
	{
		/// <summary>
		/// Add a Child to the visual, aka Kernel in Collection
		/// </summary>
		bool AddLayer(string parId, RawElement parElement);

		/// <summary>
		/// Sets the BackGround color pram of the 2D object
		/// </summary>
		/// <param name="parColor">Color, i.e. White, Blue</param>
		bool BackColor(string parColor, double parOpacity);

		/// <summary>
		/// Give a BackImage to the Kernel, aka (UWP, WPF, and others that Like to use eye Candy
		/// </summary>
		bool BackImage(string parFileName, double parOpacity);

		/// <summary>
		/// Create a Flip on the object X and/or Y
		/// </summary>
		bool Zoom(double parScaleX, double parScaleY);

		/// <summary>
		/// Returns true if the parElement is a contained in the kernel
		/// <seealso cref="AddLayer(string, RawElement)"/>
		/// </summary>
		bool IsParent(RawElement parElement);

		/// <summary>
		/// Gets if the object has layers
		/// </summary>
		bool Layer { get; }

		/// <summary>
		/// Remove a Child from the visual
		/// </summary>
		bool RemoveLayer(string parId);
	}


}
