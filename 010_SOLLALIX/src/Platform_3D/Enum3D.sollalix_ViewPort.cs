/*
 * Enumerations for 3D viewport quantities, camera moves and animation kinds; each starts at None =
 * 0, so an unset value reads as None.
 */
namespace SOLLALIX.Platform_3D
{
	public enum sollalix_ViewPort
	{
		None = 0,
		CameraPosition = 1,
		CameraRotate = 2,
		FieldNearFar = 3,
		LookDirection = 4,
		UpDirection = 5,
		ModelPosition = 6,
		ModelMove = 7,
		ModelScale = 8,
		ModelSize = 9,
		ModelRotate = 10,
		Mouse2DPos = 11,
		Mouse3DPos = 12,
		ScreenAspect = 13
	}


	public enum hcCameraMove
	{
		None = 0,
		CamFace0 = 1,
		CamFace1 = 2,
		CamFace2 = 3,
		CamFace3 = 4,
		CamFace4 = 5,
		CamFace5 = 6,
		CamLeft = 7,
		CamRight = 8,
		CamRotateLeft = 9,
		CamRotateRight = 10,
		HndCamX1 = 11,
		HndCamX2 = 12,
		HndCamY1 = 13,
		HndCamY2 = 14,
		HndCamZ1 = 15,
		HndCamZ2 = 16,
		QuaCam21 = 17,
		QuaCam22 = 18,
		QuaCam23 = 19,
		QuaCam24 = 20,
		QuaCam25 = 21,
		QuaCam26 = 22,
		QuaCam27 = 23,
		QuaCam28 = 24,
		QuaCam29 = 25,
		/// <summary>
		/// Members from Back on have no explicit value and continue after QuaCam29, so Back is 26
		/// and READ is 31.
		/// </summary>
		Back,
		CameraMoveForward,
		CameraMoveVertical,
		CameraMoveZoom,
		ResetCamera,
		READ,
	}
	public enum hcAnimType
	{
		None = 0,
		FaceFlipping = 1,
		Custom = 2
	}
}
