/*
 * Data grid over the scene table, adding only a LandTableScene constructor to DiceDataGrid.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland.Form;

namespace HyperCube.Scene
{
	internal class ResultWorkScene : DiceDataGrid
	{
		private const string Name = "ResultWorkScene";
		public ResultWorkScene(LandTableScene parTable) : base(parTable)
		{
		}
	}
}
