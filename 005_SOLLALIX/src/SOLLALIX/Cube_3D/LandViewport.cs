/*
 * Data table behind the viewport grid and edit form, tied to one AxisViewPort whose camera,
 * current face and geometry it exposes. Its edit form and grid are created on first use and then
 * reused, and ndCurRow wraps the current row as a RowViewport.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Platform_3D;
using SOLLALIX.Axis_Core;
using System;

namespace SOLLALIX.Cube_3D {
	public class LandViewport : LandDataTable {
		string        Name = "LandViewport";

		internal AxisViewPort    axViewPort { get; private set; }
		internal
		RawCamera           ndCamera  
								   => axViewPort.ndCamera;
		internal DiceFace   ndCurrentFace 
								   => axViewPort.ndCurrentFace;
		internal Raw3DGeometry
								  ndCurGeometry 
								   => axViewPort.ndCurGeometry;
		new public RowViewport
				             ndCurRow 
								   => RowViewport.Parse(base.ndCurRow);
		new public EditViewport
								             ndDiceEdit 
								   => CreateOrGetEdit<EditViewport>();
	  new public GridViewport
								             ndDiceGrid 
								   => CreateOrGetDataGrid<GridViewport>();
	  /// <summary>
	  /// Saves one row holding the setting followed by the first four values of par3DInfo. Fewer
	  /// than four values throw inside the try and give false.
	  /// </summary>
	  internal bool AddRow(sollalix_ViewPort parEnumInfo, double[] par3DInfo) {
					bool     retValue = false;

			try {
					RawRow  clRow = scRow.Create();

					clRow.SetArray(new object[] {
						parEnumInfo,
						par3DInfo[hcListOrder.Natural],
						par3DInfo[hcListOrder.Ascendant],
						par3DInfo[2],
						par3DInfo[3]
				   });
					retValue = clRow.SaveRow();
			} 
			catch (Exception fail) {
				AxisMundi.ShowException(fail,Name,nameof(AddRow));
			}
			return retValue;
		}
		//Constructor
		internal LandViewport(AxisViewPort parViewPort, 
				                  NodeTable parTable) : base(parTable) {
			axViewPort  = parViewPort;
		}
	}
}
