/*
 * Edit form over the scene table, adding only a LandTableScene constructor to DiceEdit.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland.Form;

namespace HyperCube.Scene
{
	internal class EditWorkScene : DiceEdit
	{
		private const string Name = "EditWorkScene";
		public EditWorkScene(LandTableScene parTable) : base(parTable)
		{
		}
	}
}
