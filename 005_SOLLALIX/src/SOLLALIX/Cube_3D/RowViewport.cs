/*
 * Typed view over a viewport row that reads the CoordType, Angle, X, Y and Z columns by name.
 * Parse wraps the given row in a new instance on each call.
 */
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;
using SOLLALIX.View_Const;

namespace SOLLALIX.Cube_3D {
	public class RowViewport : RawRow {
		const string   Name = "RowViewport";

		public sollalix_ViewPort atCoordType
					=> ValueEnum<sollalix_ViewPort>("CoordType");
		public double     atAngle
					=> ValueDbl("Angle");
		public double     atX
					=> ValueDbl("X");
		public double     atY
					=> ValueDbl("Y");
		public double     atZ
					=> ValueDbl("Z");
		public RowViewport(RawRow parRow) : base(parRow) {
		}
		new public static RowViewport
				Parse(RawRow parRow) {
						return new RowViewport(parRow);
		}
	}
}
