/*
 * A rack of faces for the stone scene that creates every face as a SceneFace. Both the async
 * file-based Add and the plain Add pass SceneFace as the type argument to the base class's generic
 * versions.
 */
using System.Threading.Tasks;
using HyperBook.Common;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_3D;

namespace HyperStone
{
	class SceneRackFace : CommonRackFace
	{
		private const string Name = "SceneRackFace";

		internal override async Task<CommonFace> AddAsync(string parTableId, sollalix_Texture parType, string parFileName)
		{
			return await AddAsync<SceneFace>(parTableId, parType, parFileName);
		}
		internal override CommonFace Add(string parTableId, sollalix_Texture parType)
		{
			return Add<SceneFace>(parTableId, parType);
		}

		internal SceneRackFace(HyperStoneScene parInteract) : base(parInteract) { }
	}
}
