/*
 * Base grid for the application editor tables. It gives typed shortcuts to the owning
 * HyperAppTable, the application, its scene and screen, and the user application being edited,
 * each read through the previous one.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Axis_Data.Relational;

using SOLLALIX.Model_Const;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Model_Command;

namespace HyperRelational.HyperApp
{
    public class HyperAppDiceGrid : RelationalDiceGrid
    {
        const string Name = "HyperAppDiceGrid";

        /// <summary>
        /// A direct cast, so it throws InvalidCastException if the grid's table is not a
        /// HyperAppTable; the as-casts below give null instead.
        /// </summary>
        protected HyperAppTable ndTableHyperApp
        {
            get { return (HyperAppTable)ndLandTable; }
        }
        protected HyperApplication ndHyperApp
        {
            get { return ndLandApp as HyperApplication; }
        }
        protected LandScene ndLandScene
        {
            get { return ndHyperApp.ndLandScene; }
        }
        protected LandScreen ndScreen
        {
            get { return ndLandScene.ndScreen; }
        }
        protected HyperRelationalScene ndScene
        {
            get { return ndLandScene.ndInteract as HyperRelationalScene; }
        }
        protected HyperApplication ndUserHyperApp
        {
            get { return ndScene.ndUserHyperApp; }
        }
        public HyperAppDiceGrid(SOLLALIX.Axis_Data.Relational.RelationalTable parTable)
          : base(parTable)
        {
        }
    }
}
