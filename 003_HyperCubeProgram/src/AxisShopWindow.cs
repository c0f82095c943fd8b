using SOLLALIX.View_Core;

namespace HyperCube.Program
{
	/// <summary>
	/// The program's shop window, standing over a main window.
	/// </summary>
	public class AxisShopWindow : LandShopWindow
	{
		public AxisShopWindow()
		{
		}
	}
}
