/*
 * Imports the images listed in the book origin as faces. Init adds one file row. ImportImgAsync
 * then adds a face per source, downloading it when the origin is a URL and no local file exists,
 * and loading it from disk otherwise. Each face takes its source's properties and gets a saved row
 * tied to the file table's current key. The first row that fails to save ends the import with
 * false; otherwise the project takes the orientation and the origin sets the background.
 */
using System;
using System.Threading.Tasks;

using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_AppXml;

using SOLLALIX.Interop_PDFium;

using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;
using SOLLALIX.Platform_3D;

using SOLLALIX.Axis_Core;
using SOLLALIX.View_AppXml;
using SOLLALIX.Model_AppXml;

namespace HyperBook.Common {
    public class ImportImage : ImportLib {
        private const String Name = "ImportPDF";


        internal async Task<Boolean> ImportImgAsync(RawProgressAsync parProgressAsync) {
            Boolean retValue = false;
            Boolean IsUrl = false;
            Int32 viCounter = -1;
            EdgeHttp ndEdgeHttp = null;
            try {
                if (scOrigin.atIsOriginUrl) {
                    IsUrl = true;
                    ndEdgeHttp = ndHyperApp.OpenEdgeHttp(parProgressAsync.ndCommand);
                }
                // When nothing has set the orientation, the first source's page orientation
                // applies to the whole import.
                if (atOrientation == sollalix_Orientation.None) atOrientation = scOrigin[0].atPageOrientation;

                BookNodeData[] ndFilesData = scOrigin.ArrayNode();
                parProgressAsync.ndCommand.atValueMaxAsync = ndFilesData.Length;
                foreach (BookNodeData itSource in ndFilesData) {
                    String vsFileName = itSource.FullFileName();
                    DiceFace ndFace;
                    if (IsUrl && !GearPath.FileExists(vsFileName)) {
                        // The counter advances on both branches, so progress numbers every source
                        // from 0 whichever way it is loaded.
                        Byte[] vcBuffer = await ndEdgeHttp.GetByteArrayAsync(vsFileName, ++viCounter);

                        ndFace = rcSceneFace.Add(atTableFaceId, sollalix_Texture.image_map, vcBuffer);
                    }
                    else {
                        parProgressAsync.ActMessage("Loading: " + vsFileName, ++viCounter);
                        ndFace = await rcSceneFace.AddAsync(atTableFaceId, sollalix_Texture.image_map, vsFileName);
                    }
                    itSource.FaceProperties(ndFace);
                    if (!(retValue = AddContent(ndFace, -1, itSource.atFileName, ""))) return false;
                }
                retValue = ndDiceProject.SetOrientation(atOrientation) && scOrigin.SetBackground(ndHyperApp.scInterface);
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "ImportImgAsync"); }
            return retValue;
        }

        public Boolean Init(String parMime, String parPath, String parFileName) {
            return ndTableFile.Add(ndScene.atWorkSceneId, parPath, parFileName, parMime, sollalix_Texture.image_map);
        }

        public ImportImage(CommonDlgNew parDlgNew) : base(parDlgNew) { }
    }
}
