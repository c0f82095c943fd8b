/*
 * Makes the rack create SceneFace objects: both overrides forward to the generic base methods with
 * SceneFace, so faces added through them use this library's ImgContent and TableContent.
 */
using System.Threading.Tasks;

using SOLLALIX.Model_Const;
using HyperBook.Common;

namespace HyperLibrary
{
    internal class SceneRackFace : CommonRackFace
    {
        private const string Name = nameof(SceneRackFace);

        internal override async Task<CommonFace> AddAsync(string parTableId, sollalix_Texture parType, string parFileName)
        { return await AddAsync<SceneFace>(parTableId, parType, parFileName); }

        internal override CommonFace Add(string parTableId, sollalix_Texture parType) { return Add<SceneFace>(parTableId, parType); }

        internal SceneRackFace(HyperLibraryScene parInteract) : base(parInteract) { }
    }
}
