using System.Windows.Media;

namespace SOLLALIX.Platform_2D
{
	/// <summary>
	///  Defines the Template to create a delegate Action<Imagesource>
	/// </summary>
	internal delegate bool ActionBrush(ImageSource parSource);

}
