/*
 * Data grid over the viewport table that lists one row per viewport setting with its live values.
 * Refresh rebuilds those rows from the enum and AxisViewPort.ViewPortInfo. ActionViewport makes
 * sure the edit form exists before grid editing and refreshes before a search, then leaves all
 * commands to the base grid handler.
 */
using SOLLALIX.Axis_Flatland;
using SOLLALIX.View_Const;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_3D;
using System;

namespace SOLLALIX.Cube_3D {
	public class GridViewport : DiceDataGrid {
		const string Name = "GridViewport";

		new LandViewport   ndLandTable
					 => (LandViewport)base.ndLandTable; 
		AxisViewPort         axViewPort
					 => ndLandTable.axViewPort;
		Raw3DGeometry       ndCurGeometry
					 => ndLandTable.ndCurGeometry;

		internal bool ActionViewport(DiceCommand parCommand) {
					bool retValue = false;

			try {
				switch (parCommand.ParseAction<hcFormButton>()) {
				case hcFormButton.tbarGridEdit:
					ndLandTable.CreateOrGetEdit<EditViewport>();
					retValue = ActionDataGrid(parCommand);
					break;
				case hcFormButton.hcPromptSearch:
					Refresh();
					retValue = ActionDataGrid(parCommand);
					break;
				default:
					retValue = ActionDataGrid(parCommand);
					break;
				}
			}
			catch (Exception fail) {
				this.ShowException(fail,Name,nameof(ActionViewport));
			}
			return retValue;
		}
		internal bool Refresh() {
					bool retValue = false;

				try {
					// Starts from every sollalix_ViewPort value. Without a selected geometry the
					// five entries from index 6 are dropped, and index 0 is removed in every case.
					var clGrid    = new RawIndex(GearBase.EnumKeyValue(typeof(sollalix_ViewPort), false));

					if (ndCurGeometry == null) {
						clGrid.DeleteRange(6, 5);
					}
					clGrid.Delete(0);
					// Existing rows are cleared only when the current viewer has entries. Adding
					// stops at the first row that fails to save, and an empty list returns false.
					if (ndLandTable.ndViewerCur.ndCount > 0) {
						ndLandTable.scRow.DeleteAll();
					}
					foreach (sollalix_ViewPort elemVariant in clGrid.ArrayOf<sollalix_ViewPort>()) {
						if (!(retValue = 
							ndLandTable.AddRow(elemVariant,
								axViewPort.ViewPortInfo(elemVariant)))) {
							break;
						}
					}
				}
				catch (Exception fail) {
					this.ShowException(fail,Name,nameof(Refresh));
				}
				return retValue;
		  }
		//Constructor
		public GridViewport(LandViewport parTable) : 
				base(parTable,hcFormViewMode.Section) {
				base.InitAction(this,ActionViewport);
		}
	}
}
