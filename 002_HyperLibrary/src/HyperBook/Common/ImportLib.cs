/*
 * Base shared by the image and PDF importers. It keeps only the dialog and reaches everything else
 * through it on each access: screen, application, scene, file table, origin, face rack and data
 * rack. The face table and its id are stored on the scene, so they are shared with other code
 * using that scene. AddContent is the common step that saves one face row and stamps the row's key
 * on the face. Close drops the dialog, after which the properties that read through it throw.
 */
using System;

using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Platform_3D;
using SOLLALIX.Model_Const;
using SOLLALIX.View_Task;
using HyperCube.Scene;

namespace HyperBook.Common {
    public class ImportLib {
        private const String Name = "ImportLib";

        protected CommonDlgNew ndDlgNew { get; set; }

        /// <summary>
        /// Throws InvalidCastException when the dialog's interaction is not a CommonInteract.
        /// </summary>
        public CommonInteract ndScene { get { return (CommonInteract)this.ndDlgNew.axInteract; } }

        protected LandScreen ndScreen { get { return ndDlgNew.ndScreen; } }

        protected RawStateMessage ndStateMessage { get { return ndScreen.ndStateMessage; } }

        public HyperApplication ndHyperApp { get { return ndDlgNew.ndHyperApp; } }

        public LandScene ndLandScene { get { return ndDlgNew.ndLandScene; } }

        public DiceWorkScene ndDiceProject { get { return ndLandScene.ndDiceProject; } }

        public TableFile ndTableFile { get { return ndDlgNew.ndTableFile; } }

        public BookOrigin scOrigin { get { return (BookOrigin)this.ndDlgNew.scOrigin; } }

        public CommonRackFace rcSceneFace { get { return ndDlgNew.rcSceneFace; } }

        public RackData rcData{ get { return ndDlgNew.rcData; } }

        private Boolean atInit { get { return ndTableFace != null; } }

        protected sollalix_Orientation atOrientation { get; set; }

        protected Boolean atIsFileProject { get; set; }

        protected sollalix_Texture atTexture { get; set; }

        protected String atTableFaceId {
            get { return ndScene.atTableFaceId; }
            set { ndScene.atTableFaceId = value; }
        }

        protected TableFace ndTableFace {
            get { return ndScene.ndTableFace; }
            private set { ndScene.ndTableFace = value; }
        }

        /// <summary>
        /// Needs the face table to exist. A source id of -1 takes the file table's current key, and
        /// the face receives the row's primary key, under the key column's name, only when the row
        /// saves.
        /// </summary>
        protected Boolean AddContent(DiceFace parFace, Int32 parSrcFileId, String parPageId, String parContent) {
            Boolean retValue = false;
            try {
                if (parSrcFileId == -1) parSrcFileId = ndTableFile.atCurrentPKey;
                RowFace ndRowFace = ndTableFace.CreateRow();
                ndRowFace.atFKeyFile = parSrcFileId;
                ndRowFace.atPageId = parPageId;
                ndRowFace.atComment = parContent;
                ndRowFace.atContent = "";
                String vsPrimaryKey = ndTableFace.scPrimaryKey.atPKeyName;
                if (retValue = ndRowFace.SaveRow()) parFace.SetValue(vsPrimaryKey, ndRowFace.ValueStr(vsPrimaryKey));
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "AddContent"); }
            return retValue;
        }

        public ImportLib(CommonDlgNew parDlgNew) {
            ndDlgNew = parDlgNew;
        }


        public virtual void Close() {
            ndDlgNew = null;
        }
    }

}
