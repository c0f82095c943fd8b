using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_3D;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_3D;
using SOLLALIX.Platform_Core;

namespace HyperCube.Internal
{
	/// <summary>
	/// Keys and remote mouse commands mapped to the screen's viewport: arrows shift the faces or
	/// move the camera, plus and minus zoom, and the socket's mouse commands move, click and
	/// scroll.
	/// </summary>
	internal class MapKeyAction
	{
		private const string Name = "MapKeyAction";
		private LandScreen ndScreen { get; set; }
		private AxisViewPort axViewPort => ndScreen.axViewPort;

		#region Keys
		internal bool ViewportKeyDown(DiceCommand parCommand)
		{
			try
			{
				switch (parCommand.atKey)
				{
					case sollalix_Key.Left: return axViewPort.ShiftFace(-1);
					case sollalix_Key.Right: return axViewPort.ShiftFace(1);
					case sollalix_Key.Up: return axViewPort.MoveCamera(hcCameraMove.HndCamY1);
					case sollalix_Key.Down: return axViewPort.MoveCamera(hcCameraMove.HndCamY2);
					case sollalix_Key.Add:
					case sollalix_Key.OemPlus: return axViewPort.MoveCamera(hcCameraMove.HndCamZ1);
					case sollalix_Key.Subtract:
					case sollalix_Key.OemMinus: return axViewPort.MoveCamera(hcCameraMove.HndCamZ2);
					default: return false;
				}
			}
			catch (Exception err) { ndScreen.ShowException(err, Name, "ViewportKeyDown"); }
			return false;
		}

		/// <summary>
		/// While an input holds the focus the keys stay with it.
		/// </summary>
		internal bool ViewportFocusKey(DiceCommand parCommand)
		{
			return !GearPlatform.ndKeyboard.IsFocusInput() && ViewportKeyDown(parCommand);
		}

		internal bool MoveCamera(string parMove)
		{
			bool retValue = false;
			try { retValue = axViewPort.MoveCamera(GearBase.ParseEnum<hcCameraMove>(parMove)); }
			catch (Exception err) { ndScreen.ShowException(err, Name, "MoveCamera"); }
			return retValue;
		}
		#endregion

		#region Mouse

		/// <summary>
		/// "m_move/dx/dy": the cursor moves by dx and dy pixels.
		/// </summary>
		internal bool MouseMove(SocketCommand parCommand)
		{
			bool retValue = false;
			try
			{
				string[] arParam = parCommand.atParam.Split('/');
				int iX = GearBase.ParseInt(arParam[1]), iY = GearBase.ParseInt(arParam[2]);
				retValue = GearMouse.Move(iX < 0 ? "left" : "right", Math.Abs(iX)) && GearMouse.Move(iY < 0 ? "up" : "down", Math.Abs(iY));
			}
			catch (Exception err) { ndScreen.ShowException(err, Name, "MouseMove"); }
			return retValue;
		}

		/// <summary>
		/// "m_button/left": a click of that button.
		/// </summary>
		internal bool MouseButtonState(SocketCommand parCommand)
		{
			bool retValue = false;
			try { retValue = GearMouse.Click(parCommand.atParam.Split('/')[1]); }
			catch (Exception err) { ndScreen.ShowException(err, Name, "MouseButtonState"); }
			return retValue;
		}

		/// <summary>
		/// "m_scroll/delta": the camera comes nearer (positive) or goes farther.
		/// </summary>
		internal bool MouseScroll(SocketCommand parCommand)
		{
			bool retValue = false;
			try
			{
				int iDelta = GearBase.ParseInt(parCommand.atParam.Split('/')[1]);
				retValue = axViewPort.MoveCamera(iDelta > 0 ? hcCameraMove.HndCamZ1 : hcCameraMove.HndCamZ2);
			}
			catch (Exception err) { ndScreen.ShowException(err, Name, "MouseScroll"); }
			return retValue;
		}
		#endregion

		internal MapKeyAction(LandScreen parScreen)
		{
			ndScreen = parScreen;
		}

		internal void Close()
		{
			ndScreen = null;
		}
	}
}
