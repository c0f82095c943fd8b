/*
 * Edit form for the viewport table's current row. It applies the row's coordinates to the live
 * camera or to the current face, or copies the live values back into the row. EditAction
 * dispatches the form buttons and is registered as the form's handler in the constructor.
 */
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Const;
using SOLLALIX.View_Const;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Platform_3D;
using System;

namespace SOLLALIX.Cube_3D {
	public class EditViewport : DiceEdit {
		const string Name = "EditViewport";
		LandViewport ndLandViewport 
							 => ndLandTable as LandViewport;
		AxisViewPort axViewPort
							 => ndLandViewport.axViewPort;
		RawCamera   ndCamera3D
							 => ndLandViewport.ndCamera;
		DiceFace    ndCurrentFace
							 => ndLandViewport.ndCurrentFace;

		bool       EditProperties() {
					bool    retValue = false;

			try {			
					// Pending form changes are applied first so the values read from ndCurRow are
					// the edited ones; a failure stops before the camera or face is touched.
					if (!ApplyChanges()) {
							return retValue;
					}
					double dX,dY,dZ;
					var    elemRow = ndLandViewport.ndCurRow;

					dX = elemRow.atX;
					dY = elemRow.atY;
					dZ = elemRow.atZ;
					// The row's coordinate type picks the target. X, Y and Z are passed by
					// position, so for FieldNearFar they reach the animation call in the order Y,
					// Z, X.
					switch (elemRow.atCoordType) {
					case sollalix_ViewPort.CameraPosition:
						axViewPort.ndCamera.MoveCamera(new RawPoint3D(dX,dY,dZ),ndCamera3D.atFieldOfView);
						break;
					case sollalix_ViewPort.CameraRotate:
						retValue = ndCamera3D.Rotate(dX,dY,dZ,elemRow.atAngle);
						break;
					case sollalix_ViewPort.FieldNearFar:
						axViewPort.ndCamera.ndAnime.MoveCamera(ndCamera3D.atPosition,
						                                       ndCamera3D.atLookDirection,
																					 1000,dY,dZ,dX);
						break;
					case sollalix_ViewPort.LookDirection:
						axViewPort.ndCamera.MoveCamera(ndCamera3D.atPosition, new RawPoint3D(dX,dY,dZ),
																			 1000,ndCamera3D.atNearPlaneDistance,ndCamera3D.atFieldOfView);
						break;
					case sollalix_ViewPort.UpDirection:
						ndCamera3D.atUpDirection = new RawPoint3D(dX,dY,dZ);
						break;
					case sollalix_ViewPort.ModelMove:
						ndCurrentFace.FaceFlipping(hcListOrder.Natural,dX,dY,dZ,ndCurrentFace.atRotateAngle);
						break;
					case sollalix_ViewPort.ModelScale:
						retValue = ndCurrentFace.ScaleX(dX,dY,dZ);
						break;
					case sollalix_ViewPort.ModelRotate:
						ndCurrentFace.FaceFlipping(hcListOrder.Natural,ndCurrentFace.ndTranslate3D.OffSet3D(), 
						                           elemRow.atAngle);
						break;
					}
					// Any case that finishes without an exception returns true, including a type
					// that matches no case.
					retValue = true;
			}
			catch (Exception fail) {
				this.ShowException(fail,Name,nameof(EditProperties));
			}
			return retValue;
		}
		public bool EditAction(DiceCommand parCommand) {
					bool retValue = false;

			try {
					switch (parCommand.ParseAction<hcFormButton>()) {
					case hcFormButton.EditApply:
						retValue = EditProperties();
						break;
					case hcFormButton.EditCopy:
						var    elemRow        = ndLandViewport.ndCurRow;
						// Copies the viewport's live values into the row. The first slot keeps the
						// row's first column and the values follow it, the same layout AddRow
						// uses; the row is then reloaded into the form.
						double[] dXYZ         = axViewPort.ViewPortInfo(elemRow.atCoordType);
						var      iaInfo       = new object[dXYZ.Length + (int)hcListOrder.Ascendant];

						iaInfo[hcListOrder.Natural]      = elemRow.ValueStr(hcListOrder.Natural);
						dXYZ.CopyTo(iaInfo,(int)hcListOrder.Ascendant);
						elemRow.SetArray(iaInfo);
						retValue        = LoadRow_Deprecated(elemRow);
						break;
					default:
						ActionEdit(parCommand);
						break;
					}
			}
			catch (Exception fail) {
				this.ShowException(fail,Name,nameof(EditAction));
			}
			return retValue;
		}
		public EditViewport(LandViewport parTable) : 
				base(parTable, hcFormViewMode.Section) {
			// Registers EditAction so the form routes its button commands here.
			base.InitAction(this,EditAction);
		}
	}
}
