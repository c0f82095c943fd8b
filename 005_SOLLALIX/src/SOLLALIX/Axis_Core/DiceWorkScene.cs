/*
 * Holds one scene's saved settings inside the project XML: background, camera, orientation and
 * faces. The constructor makes sure the "SectorFace" and "CameraSettings" children exist and gives
 * a scene with no orientation the LandScape one. CameraSerialize copies a live viewport camera
 * into these settings before a save. Table additions are forwarded to the project's rcData, so
 * every scene adds to the same rack.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_3D;

namespace SOLLALIX.Axis_Core {
	public class DiceWorkScene : NodeWorkScene {
		private const string Name = "DiceWorkScene";
		private AxisModel axModel { get { return AxisMundi.axModel; } }
		private AxisProject axProject { get { return AxisMundi.axProject; } }
		/// <summary>
		/// Resolved through AxisMundi each time, so it follows whichever project is current.
		/// </summary>
		private RackData rcData { get { return axProject.rcData; } }

		public RackFace rcFace { get { return (RackFace)base.scFace; } }

		/// <summary>
		/// Returns null when no image is set; otherwise a new SectorInterface holding a copy of the
		/// three background values.
		/// </summary>
		internal SectorInterface GetBackGround() {
			SectorInterface vrAnswer;
			try {
				if (String.IsNullOrWhiteSpace(atBackImage)) { return null; }
				vrAnswer = new SectorInterface() { atBackImage = atBackImage, atBackLensColor = atBackLensColor, atBackOpacity = atBackOpacity };
			} catch (Exception vrErr) {
				vrAnswer = null;
				AxisMundi.ShowException(vrErr, Name, "GetBackGround");
			}
			return vrAnswer;
		}
		internal bool SetBackground(SectorInterface parScInterface) { return SetBackground(parScInterface.atBackImage, parScInterface.atBackLensColor, parScInterface.atBackOpacity); }
		/// <summary>
		/// Values are stored as given, with no checks.
		/// </summary>
		internal bool SetBackground(string parBackImage, string parBackLensColor, Double parBackOpacity) {
			bool vrAnswer = false;
			try {
				atBackImage = parBackImage;
				atBackLensColor = parBackLensColor;
				atBackOpacity = parBackOpacity;
				vrAnswer = true;
			} catch (Exception vrErr) { AxisMundi.ShowException(vrErr, Name, "SetBackground"); }
			return vrAnswer;
		}
		public SOLLALIX.Axis_Data.LandDataTable Add(SOLLALIX.Axis_Data.LandDataTable parTable) { return rcData.Add(parTable); }
		public void Add(SOLLALIX.Axis_Data.RawTable parTable) { rcData.Add(parTable); }

		/// <summary>
		/// A scene with no viewport returns true and changes nothing. An orientation of None keeps
		/// the stored one, while position, look direction, field of view and near distance are
		/// always copied.
		/// </summary>
		internal bool CameraSerialize(LandScene parScene) {
			bool vrAnswer = false;
			try {
				if (parScene.axViewPort == null) { return true; }
				RawCamera vrCamera = parScene.axViewPort.ndCamera;
				if (vrCamera.atOrientation != sollalix_Orientation.None) { this.ndCamera.atOrientation = vrCamera.atOrientation; }
				this.ndCamera.atPositionX = vrCamera.atPosition.X;
				this.ndCamera.atPositionY = vrCamera.atPosition.Y;
				this.ndCamera.atPositionZ = vrCamera.atPosition.Z;
				this.ndCamera.atDirectionX = vrCamera.atLookDirection.X;
				this.ndCamera.atDirectionY = vrCamera.atLookDirection.Y;
				this.ndCamera.atDirectionZ = vrCamera.atLookDirection.Z;
				this.ndCamera.atFieldOfView = vrCamera.atFieldOfView;
				this.ndCamera.atNearDistance = vrCamera.atNearPlaneDistance;
				vrAnswer = true;
			} catch (Exception vrErr) { AxisMundi.ShowException(vrErr, Name, "CameraSerialize"); }
			return vrAnswer;
		}
		public bool SetOrientation() { return SetOrientation(this.atOrientation); }
		/// <summary>
		/// The orientation is stored before the camera is set, so it stays changed even when
		/// ViewSetting returns false. The resolution comes from the default user's face resolution
		/// for that orientation.
		/// </summary>
		public bool SetOrientation(sollalix_Orientation parOrientation) {
			bool vrAnswer = false;
			try {
				this.atOrientation = parOrientation;
				double[] vrResolution = GearDevice.ResolutionXY(axModel.ndDefaultUser.atFaceResolution, parOrientation).AsArray();
				vrAnswer = ndCamera.ViewSetting(parOrientation, vrResolution);
			} catch (Exception vrErr) { AxisMundi.ShowException(vrErr, Name, "SetOrientation"); }
			return vrAnswer;
		}

		public NodeFace this[int index] { get { return rcFace[index]; } }

		public NodeFace this[string key] { get { return rcFace[key]; } }

		/// <summary>
		/// ndCamera must be assigned before SetOrientation runs, because that method calls
		/// ndCamera.ViewSetting.
		/// </summary>
		public DiceWorkScene(RawXml parRawXml) : base(parRawXml) {
			scFace = base.GetOrAdd<RackFace>("SectorFace");
			ndCamera = base.GetOrAdd<NodeCamera>("CameraSettings");
			if (this.atOrientation == sollalix_Orientation.None) { SetOrientation(sollalix_Orientation.LandScape); }
		}							
	}
}
