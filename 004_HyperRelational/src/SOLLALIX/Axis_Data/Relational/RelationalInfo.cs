/*
 * Info panel for relational tables. It passes commands to DiceInfo unchanged and adds access to
 * the relational scene and its evaluator.
 */
using SOLLALIX.Model_Command;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Model_Collection;
using HyperRelational;

namespace SOLLALIX.Axis_Data.Relational
{
    // Relational Table useful for cube
    public class RelationalInfo : DiceInfo
    {
        const string Name = "RelationalInfo";
        protected HyperRelationalScene ndScene
        {
            // The cast throws if the application's interaction object is not a
            // HyperRelationalScene.
            get { return (HyperRelationalScene)ndLandTable.ndHyperApp.ndInteract; }
        }
        protected SceneEvaluator ndEvaluator
        {
            get { return ndScene.ndEvaluator; }
        }


        public override bool ActionInfo(DiceCommand parCommand)
        {
            return base.ActionInfo(parCommand);
        }

        public RelationalInfo(LandDataTable parTable)
          : base(parTable)
        {
        }
    }
}
