/*
 * Makes the base rack's generic Add and AddAsync create SceneFace instances, which carry the PPTX
 * import methods. HyperBookScene creates it through CreateRackFace.
 */
using System;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;

using SOLLALIX.Axis_Data;

using SOLLALIX.Axis_Flatland;

using SOLLALIX.Platform_3D;

using HyperBook.Common;

using System.Threading.Tasks;

namespace HyperBook
{
	internal class SceneRackFace : CommonRackFace
	{
		private const string Name = "SceneRackFace";

		internal override async Task<CommonFace> AddAsync(string parTableId, sollalix_Texture parType, string parFileName)
		{
			// Awaits the generic base call, so the face is returned only after it has been added.
			return await AddAsync<SceneFace>(parTableId, parType, parFileName);
		}
		internal override CommonFace Add(string parTableId, sollalix_Texture parType)
		{
			return Add<SceneFace>(parTableId, parType);
		}
		internal SceneRackFace(HyperBookScene parInteract) : base(parInteract) { }
	}
}
