/*
 * Grid form for relational tables. It adds a Before_Refresh_old event to DiceDataGrid, to which
 * LandStartUp subscribes its refresh handler.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Model_Const;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_AppXml;
using SOLLALIX.View_Task;
using SOLLALIX.Model_Collection;
using SOLLALIX.Cube_3D;
using SOLLALIX.Platform_3D;

// Relational Table useful for cube
namespace SOLLALIX.Axis_Data.Relational
{
    public class RelationalDiceGrid : DiceDataGrid
    {
        const string Name = "RelationalDiceGrid";
        public event EventHandler Before_Refresh_old;

        public RelationalDiceGrid(RelationalTable parTable)
          : base(parTable)
        {
        }
    }
}
