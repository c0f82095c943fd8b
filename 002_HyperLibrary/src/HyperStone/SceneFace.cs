/*
 * Concrete face type that SceneRackFace uses as the type argument of the base rack's generic Add
 * methods.
 */
using HyperBook.Common;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;

namespace HyperStone
{
	class SceneFace : CommonFace
	{
		private const string Name = "SceneFace";

		public SceneFace(RawXml parXml) : base(parXml)
		{
		}
	}
}
