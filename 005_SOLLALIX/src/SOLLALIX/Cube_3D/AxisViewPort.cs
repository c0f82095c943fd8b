/*
 * Hosts a 3D viewport whose faces sit at integer positions and are shown through a sliding window
 * of loaded models. atMaxFaces limits how many faces hold a model at once. FaceOrganizer, or its
 * background variant, loads up to that many and then shifts every position. ChangeFacePosition
 * moves every face by an increment, asking CurrentFaces to unload the face leaving the window and
 * load the one entering it, then repositions and re-sorts the models. sc3DKeyValue maps each
 * loaded geometry to its face and scBindery holds the models, so LoadFace, UnLoadFace and Close
 * keep both in step.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Axis_Core;
using SOLLALIX.Platform_3D;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Platform_2D;
using SOLLALIX.View_Action;
using SOLLALIX.View_Const;
using SOLLALIX.View_Task;
using System;
using System.Threading.Tasks;

namespace SOLLALIX.Cube_3D {
	public class AxisViewPort : Dice3DViewport {
		const string Name = "AxisViewPort";
		/// <summary>
		/// Cached by GetSpaceTable; stays null until a creation succeeds.
		/// </summary>
		LandViewport     ndSpaceTable = null;

		/// <summary>
		/// Zero or less means no window: MaxFaces then loads every face.
		/// </summary>
		int atMaxFaces  { get; set; }
		/// <summary>
		/// Window bounds set in the constructor and used by CurrentFaces to find the face leaving
		/// the window and the one entering it.
		/// </summary>
		int atLeftMax   { get; set; }
		int atRightMax  { get; set; }

		public bool  atCurrentModel => ndCurGeometry != null;
	//Property
		LandScene               ndScene { get; set; }
		LandScreen             ndScreen => ndScene.ndScreen;
		RawStateMessage   ndStateMessage => ndScreen.ndStateMessage;
		SOLLALIXLandScene        ndSollaLixScene => ndScene.ndSollaLixScene;
		new internal Raw3DGeometry
		                   ndCurGeometry {
					get => base.ndCurGeometry;
				private set => base.ndCurGeometry = value;
		}
		RawProgressAsync
		           ndProgressAsync  { get; set; }
	//EventHandler

	//Method
		internal void  MouseMove(RawPoint parPosition) {
					if (ndScene != null) {
						ndScene.ndInteract.MouseMove(parPosition);
					}
		}
		/// <summary>
		/// Turns the command's action into a camera move and forwards its wheel delta; the overload
		/// below uses a delta of 0.
		/// </summary>
		internal bool  MoveCamera(DiceCommand parCommand) =>
					base.MoveCamera(parCommand.ParseAction<hcCameraMove>(),parCommand.atWheelDelta);
			public new bool  MoveCamera(hcCameraMove parCamera) {
					return base.MoveCamera(parCamera,0);
			}
		internal bool  CameraFaceGoto() {
					bool         retValue = false;

			try {
				// The current face's position picks the rotation: 0 keeps Back, a negative
				// position turns left and a positive one turns right.
				int          iCurPos = ((NodeFace)ndCurrentFace).atPosition;
				hcCameraMove iRotate = hcCameraMove.Back;

				if        (iCurPos < 0) {
					iRotate = hcCameraMove.CamLeft;
				} else if (iCurPos > 0) {
					iRotate = hcCameraMove.CamRight;
				}
				// Faces more than one step away are first shifted so the current face lands on 1
				// or -1: position 3 shifts by -2 and position -4 by +3, while -1, 0 and 1 need no
				// shift.
				if (iCurPos > 1) {
					iCurPos = (1 - iCurPos);
				} else if (iCurPos < -1) {
					iCurPos = (-1 - iCurPos);
				} else {
					iCurPos = 0;
				}
				if (iCurPos != 0) {
					// A refused shift returns false without moving the camera.
					if (!ChangeFacePosition(iCurPos)) {
						return retValue;
					}
				}
	
				retValue = MoveCamera(iRotate);
			}
			catch (Exception fail) {
				ndScreen.ShowException(fail,Name,nameof(CameraFaceGoto));
			}
			return retValue;
		}
		internal LandViewport 
				GetSpaceTable() {
					// A failed creation leaves the cache null, so the next call tries again.
					if (ndSpaceTable == null) {
							ndSpaceTable = CreateSpaceTable();
					}
					return ndSpaceTable;
		}
		LandViewport
				CreateSpaceTable() {
					LandViewport retValue;

			try {
				retValue = new LandViewport(this, 
						         ((FileApplication)ndSollaLixScene.ndHyperApp).scTable["Space3DInfo"]);
			}
			catch (Exception fail) {
				retValue = null;
				ndScreen.ShowException(fail,Name,nameof(CreateSpaceTable));
			}
			return retValue;
		}
		internal bool    ShiftFace(int parInc) {
			bool       retValue = false;

			try {
				// No selected model, or no face at the target position, counts as success with
				// nothing changed.
				if (ndCurGeometry == null) {
						return true;
				}
				int            iPosition = ((NodeFace)ndCurrentFace).atPosition;
				DiceFace       ndFaceAux = rcFace.GetByPosition(iPosition + parInc);
				if (ndFaceAux == null) {
						return true;
				}
				((NodeFace)ndCurrentFace).atPosition = ((NodeFace)ndFaceAux).atPosition;
			  ((NodeFace)ndFaceAux).atPosition   = iPosition;
				retValue = ChangeFacePosition(0);
			}
			catch (Exception fail) {
				ndScreen.ShowException(fail,Name,nameof(ShiftFace));
			}
			return retValue;
		}
		new public DiceFace
				 SelectByPosition(int parIndex) {
					DiceFace retValue = rcFace.GetByPosition(parIndex);

					// An unknown position clears the current geometry and returns null.
					if (retValue == null) {
						ndCurGeometry = null;
					} else {
						SelectFace(retValue);
					}
					return retValue;
		}
		public new DiceFace
				         SelectFace(int parIndex) {
					// Indexes sc3DKeyValue, whose entries are added by LoadFace.
					return SelectFace(sc3DKeyValue[parIndex]);
		}
		public new DiceFace
				         SelectFace(DiceFace parFase) {
					ndCurGeometry = parFase.ndGeometry;
					return parFase;
		}
		public new bool ChangeFacePosition(int parInc) {
					bool retValue = false;
					int  iCurList = -(int)hcListOrder.Ascendant;
					int  iCurFace = -(int)hcListOrder.Ascendant;

			try {
				// A shift below Natural is refused while the last face sits below Ascendant, and
				// one above Natural while the first face sits above -Ascendant; both return false
				// with nothing moved.
				if ((rcFace.LastPosition() < hcListOrder.Ascendant) && (parInc < hcListOrder.Natural)) {
						return false;
				}
				if ((rcFace.FirstPosition() > -(int)hcListOrder.Ascendant) && (parInc > hcListOrder.Natural)) {
					return false;
				}
				// Without a window limit iCurList stays -Ascendant and matches no face; -2 from
				// CurrentFaces means it failed and aborts the move.
				if (atMaxFaces != hcListOrder.Natural) {
					iCurList = CurrentFaces(parInc);
				}

				if (iCurList == -2) {
					return retValue;
				}
				sollalix_Orientation iStyle = atOrientation;
				RawPoint      ndResolution = atResolution;

				// iCurFace counts through ArrayNode order so the face CurrentFaces just loaded, at
				// index iCurList, is placed with the extra Natural argument; every other face with
				// a model is placed normally after its position is shifted.
				foreach (DiceFace elemFace in rcFace.ArrayNode()) {
					iCurFace += (int)hcListOrder.Ascendant;
					((NodeFace)elemFace).atPosition += parInc;
					if (elemFace.scModel3D != null) {
						if (iCurList == iCurFace) {
							elemFace.PositionFace(iStyle,ndResolution,hcListOrder.Natural);
						} else {
							elemFace.PositionFace(iStyle,ndResolution);
						}
					}
				}
				// The bindery is re-sorted against the shifted faces and its result becomes the
				// method's result.
				retValue = scBindery.SortModel(rcFace);
			}
			catch (Exception fail) {
				ndScreen.ShowException(fail,Name,nameof(ChangeFacePosition));
			}
			return retValue;
		 }
		int
				CurrentFaces(int parInc) {
					// Returns -Ascendant when nothing needs swapping, -2 after an exception, and
					// otherwise the index of the face it loaded.
					int retValue = -(int)hcListOrder.Ascendant;
					int iGoIndex = -(int)hcListOrder.Ascendant;
					int iLoIndex = -(int)hcListOrder.Ascendant;

			try {
			// No swap happens when the window already holds every face or the increment is
			// Natural.
			if (atMaxFaces >= rcFace.ndCount) {
						return retValue;
			}
			if (parInc == hcListOrder.Natural) {
						return retValue;
			}
			if (parInc == -(int)hcListOrder.Ascendant) {
				// If the first face stays at or beyond atLeftMax after the shift, nothing leaves
				// the window. Otherwise the face at atLeftMax is unloaded and the face at
				// atRightMax + 1 is loaded; with atMaxFaces 5 these are positions -2 and 3.
				if ((rcFace.FirstPosition() + parInc) >= atLeftMax) {
						return retValue;
				}
				iLoIndex = rcFace.PositionToIndex(atLeftMax);
				iGoIndex = rcFace.PositionToIndex(atRightMax + 1);
			} else if (parInc == hcListOrder.Ascendant) {
				// Shifting by +1 is the mirror case, using atLeftMax - 1 as the face to load.
				if ((rcFace.LastPosition() + parInc) <= atRightMax) {
						return retValue;
				}
				iLoIndex = rcFace.PositionToIndex(atRightMax);
				iGoIndex = rcFace.PositionToIndex(atLeftMax - 1);
		  }
			// A missing incoming face stops before anything is unloaded; the outgoing face is
			// always unloaded before the incoming one is loaded.
			if (iGoIndex == -(int)hcListOrder.Ascendant) {
						return retValue;
			}
			if (!UnLoadFace(rcFace[iLoIndex])) {
						return retValue;
			}
			if (!LoadFace(rcFace[iGoIndex])) {
						return retValue;
			}
			retValue = iGoIndex;

			}
			catch (Exception fail) {
				retValue = -2;
				ndScreen.ShowException(fail,Name,"CurrentFaces");
			}
			return retValue;
		}
		async Task     <bool>
				FaceOrganizerAsync(AsyncCommand parCommand) { 
					bool retValue = false;
					int  iNew     = hcListOrder.Natural;
					int  iOffset  = hcListOrder.Natural;

			try {
				ndStateMessage.AsyncState("Loading Faces",0,0);
				bool bAdding    = parCommand.ValueBool("Adding");
				int  iNumFaces  = rcFace.ndCount;
				int  MaxLoaded  = MaxFaces(iNumFaces);
				int  iLastPos   = rcFace.LastPosition();
				for (int Counter = hcListOrder.Natural; Counter < MaxLoaded; Counter++) {
					DiceFace Face = rcFace[Counter];

					if (Face.scModel3D == null) {
						ndStateMessage.AsyncState(string.Format("Face: {0}",Counter),Counter,MaxLoaded);
						if (!await GearAsync.WaitBool(LoadFace(Face))) {
							break;
						}
						if (bAdding) {
							iOffset += (int)hcListOrder.Ascendant;
						}
						iNew    += (int)hcListOrder.Ascendant;
				  } else if ((bAdding) && (iOffset == hcListOrder.Natural) && (iLastPos >= hcListOrder.Ascendant)) {
						iOffset = -(rcFace.LastPosition() + (int)hcListOrder.Ascendant);
					}
				}
				if (iOffset > hcListOrder.Natural) {
						iOffset -= iNew;
				}
				if ((iOffset + iLastPos) < hcListOrder.Natural) {
						iOffset += -(iOffset + iLastPos);
				}
				ndStateMessage.AsyncState("",0,0);
				retValue  = await GearAsync.WaitBool(ChangeFacePosition(iOffset));
			}
			catch (Exception fail) {
				ndScreen.ShowException(fail,Name,nameof(FaceOrganizerAsync));
			}
			return retValue;
		}
		public bool 
			    FaceOrganizerProgress(RackFace parRcFace, bool parAdding) {
					AsyncCommand objCommand;
					bool         retValue = false;

			try {
				// rcFace is replaced before the background work starts, so the worker reads the
				// new collection.
				rcFace        = parRcFace;
				objCommand    = new AsyncCommand(nameof(FaceOrganizerProgress));
				objCommand.SetValue("Adding",parAdding);
				// The bool from FaceOrganizerAsync is not passed back; the return value only tells
				// what BackgroundAction returned.
				retValue      = GearAction.BackgroundAction(new Action(async () => {
							await FaceOrganizerAsync(objCommand);
						}));
			}
			catch (Exception fail) {
				ndScreen.ShowException(fail,Name,nameof(FaceOrganizerProgress));
			}
			return retValue;
		}
		public new bool 
			   FaceOrganizer(RackFace parRcFace, bool parAdding) {
					bool retValue = false;
					int  iNew     = hcListOrder.Natural;
					int  iOffset  = hcListOrder.Natural;

			try {
				rcFace        = parRcFace;
				int iNumFaces = rcFace.ndCount;
				int MaxLoaded = MaxFaces(iNumFaces);
				int iLastPos  = parRcFace.LastPosition();
				// Only the first MaxLoaded faces are visited and each one without a model is
				// loaded. The first failed load ends the loop, but the offset counted so far is
				// still applied.
				for (int Counter = hcListOrder.Natural; Counter < MaxLoaded; Counter++) {
					DiceFace Face = parRcFace[Counter];
					
					if (Face.scModel3D == null) {
						if (!LoadFace(Face)) {
							break;
						}
						// When adding, iOffset counts the new loads. An already loaded face met
						// before any new one, while the last position is at least Ascendant,
						// instead sets iOffset to -(last position + Ascendant), which moves the
						// old last face to -Ascendant.
						if (parAdding) {
							iOffset += (int)hcListOrder.Ascendant;
						}
						iNew    += (int)hcListOrder.Ascendant;
					} else if ((parAdding) && (iOffset == hcListOrder.Natural) && (iLastPos >= hcListOrder.Ascendant)) {
						iOffset = -(parRcFace.LastPosition() + (int)hcListOrder.Ascendant);
					}
				}
				// Subtracting iNew cancels a positive offset to zero when every counted load was
				// new. The clamp below then keeps the last face from landing below Natural by
				// setting iOffset to -iLastPos, so the last face ends at 0.
				if (iOffset > hcListOrder.Natural) {
						iOffset -= iNew;
				}
				if ((iOffset + iLastPos) < hcListOrder.Natural) {
						iOffset += -(iOffset + iLastPos);
				}
				retValue  = ChangeFacePosition(iOffset);
			}
			catch (Exception fail) {
				ndScreen.ShowException(fail,Name,nameof(FaceOrganizer));
			}
			return retValue;
		}
		bool    LoadFace(DiceFace parFace) {
			bool retValue = false;

			try {
				// The model is created at the origin, and only a successful creation registers it
				// in sc3DKeyValue and scBindery.
				if (!parFace.CreateModel(atResolution, new RawPoint3D(0,0,0),hcListOrder.Natural)) {
						return retValue;
				}
				sc3DKeyValue.Add(parFace.scModel3D.ndGeometry,parFace);
				scBindery.Add(parFace.scModel3D);
				retValue      = true;
			}
			catch (Exception fail) {
				ndScreen.ShowException(fail,Name,nameof(LoadFace));
			}
			return retValue;
		}
		bool  UnLoadFace(DiceFace parFace) {
			bool retValue = false;

			try {
				// Removes the face from both registries before closing it.
				sc3DKeyValue.Delete(parFace.ndGeometry);
				scBindery.Delete(parFace.ndGeometry);
				parFace.Close();
				retValue = true;
			}
			catch (Exception fail) {
				ndScreen.ShowException(fail,Name,nameof(UnLoadFace));
			}
			return retValue;
		}
		int   MaxFaces(int parTotalFaces) {
			// With atMaxFaces 5, eight faces give 5 and three faces give 3; a limit of zero or
			// less returns the total.
			int retValue = parTotalFaces;

			if ((atMaxFaces       >  0) && 
				  (parTotalFaces  >  atMaxFaces)) {
						retValue = atMaxFaces;
			}
			return retValue;
		}
	//Constructor
		internal AxisViewPort(LandScene parScene, NodeInterface parInterface, int parMaxFaces) 
							   : base(parInterface,parScene.atId) {
			try {
				ndScene    = parScene;
				atMaxFaces = parMaxFaces;
				// Integer halving: a limit of 5 or of 4 both give bounds -2 and 2.
				atRightMax = (atMaxFaces / 2);
				atLeftMax  = -1 * atRightMax;
		}
		catch (Exception fail) {
			ndScreen.ShowException(fail,Name,"AxisViewPort::Constructor");
		}
	}
	//Destructor
	public override
				void Close() {
			try {
				// Clears the selection and the face list, closes every loaded face and empties the
				// map before the base viewport closes.
				ndCurGeometry = null;
				rcFace        = null;
				if (sc3DKeyValue != null) {
					foreach (DiceFace elemFace in sc3DKeyValue.ArrayOf<DiceFace>()) {
						elemFace.Close();
					}
					sc3DKeyValue.DeleteAll();
				}
				base.Close();
			}
			catch (Exception fail) {
				ndScreen.ShowException(fail,Name,nameof(Close));
			}
		}
	}
}
