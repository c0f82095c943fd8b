/*
 * Evaluator that reaches the face table through its scene cast to CommonInteract, a cast that
 * throws for any other scene type. FaceDataGrid opens a grid for that table by name and is true
 * only when a grid comes back; exceptions are shown and give false.
 */
using System;

using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;

using HyperCube.Scene;

namespace HyperBook.Common {
    public class CommonEvaluator : InteractEvaluator {
        private const string Name = "CommonEvaluator";

        public new CommonInteract ndHyperScene { get { return (CommonInteract)base.ndHyperScene; } }

        public TableFace ndTableFace { get { return ndHyperScene.ndTableFace; } }

        internal Boolean FaceDataGrid() {
            Boolean retValue = false; 
            try {
                retValue = this.FaceDataGrid<TableFace, FaceGrid>(ndTableFace.atName) != null;
            }
            catch (Exception ndException) { ndScreen.ShowException(ndException, Name, "FaceDataGrid"); }
            return retValue;
        }

        public CommonEvaluator(InteractWorkScene parHyperScene) : base(parHyperScene) { }

    }

}
