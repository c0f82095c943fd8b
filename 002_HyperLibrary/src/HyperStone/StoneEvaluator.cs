/*
 * Evaluator for the stone scene. It narrows the base scene and scene menu to their stone types and
 * opens the burger menu as a StoneSceneMenu. HyperStoneScene creates it in Init and sends the
 * burger-menu bar action here.
 */
using HyperBook.Common;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Command;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_Const;
using SOLLALIX.Platform_Render;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;

namespace HyperStone
{
	internal class StoneEvaluator : CommonEvaluator
	{
		private const string Name = "StoneEvaluator";

		HyperStoneScene ndHyperScene => base.ndHyperScene as HyperStoneScene;

		internal StoneSceneMenu ndSceneMenu => base.ndSceneMenu as StoneSceneMenu;

		internal bool BurgerMenu() { return base.BurgerMenu<StoneSceneMenu>(); }

		internal StoneEvaluator(HyperStoneScene parHyperScene) : base(parHyperScene) { }
	}
}
