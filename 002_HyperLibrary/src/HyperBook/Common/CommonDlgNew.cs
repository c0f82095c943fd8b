/*
 * New-item dialog that owns a face rack made by its interaction when the dialog is built; Close
 * closes and clears the rack before closing the base dialog.
 */
using System;
using SOLLALIX.Axis_Flatland;
using HyperCube.Scene;

namespace HyperBook.Common {
    public class CommonDlgNew : DialogNew {
        private const String Name = "CommonDlgNew";

        public CommonRackFace rcSceneFace { get; private set; }

        public CommonDlgNew(CommonInteract parInteract) : base(parInteract) {
            rcSceneFace = parInteract.CreateRackFace();
        }

        public override void Close() {
            this.rcSceneFace?.Close();
            rcSceneFace = null;
            base.Close();
        }
    }
}
