/*
 * Narrows the importer's dialog to CommonDlgNew and exposes that dialog's face rack, so book
 * importers reach the rack without casting it themselves.
 */
using System;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Core;

using HyperCube.Scene;
using SOLLALIX.Platform_3D;

namespace HyperBook.Common {

    public class CommonImport : BaseImport {
        private const String Name = "CommonImport";

        new protected CommonDlgNew ndDlgNew { get { return (CommonDlgNew)base.ndDlgNew; } }

        public CommonRackFace rcSceneFace { get { return ndDlgNew.rcSceneFace; } }

        public CommonImport(CommonDlgNew parDlgNew) : base(parDlgNew) {
            
        }
    }
}
