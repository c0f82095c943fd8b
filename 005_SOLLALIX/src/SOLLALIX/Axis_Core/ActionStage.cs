/*
 * Hosts a webcam view and routes named UI actions (window, face video, cursor, camera and webcam
 * commands) to the screen, viewport and desktop. EvalWebCam is the single entry point, and every
 * webcam action goes through the WebCamPos overloads. Those overloads all end in the
 * three-argument form. That form sizes the screen's border from the current width and aspect,
 * re-initialises the browser when the height changes, and attaches the browser as the border's
 * content. The remembered alignment and the aspect code are shared state: WCamBACK and border
 * clicks use the alignment to restore the small view, and CalcHeight reads the aspect code.
 */
using System;
using SOLLALIX.Cube_3D;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Platform;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;
using SOLLALIX.Platform_Browser;
using SOLLALIX.Platform_Core;
using SOLLALIX.View_Core;
//--------------------
namespace SOLLALIX.Axis_Core
{
	public class ActionStage
	{	// ActionStage
		private const string Name = nameof(ActionStage);
		//---------
		private const double c_wbig = 960.0;
		private const double c_wmed = 640.0;
		private const double c_wsml = 320.0;
		//---------
		private const string c_aspect43 = "s";
		private const string c_aspect169 = "w";
		//---------
		private string atbkAlignV { get; set; } = "Bottom";
		private string atbkAlignH { get; set; } = "Right";
		//---------
		private string atAspect { get; set; } = c_aspect43;
		//---------
		private AxisModel axModel { get { return AxisMundi.axModel; } }
		private FileLauncher scLauncher { get { return axModel.scLauncher; } }
		private LandScreen ndScreen { get; set; }
		private RawWebBrowser ndWebBrowser { get; set; }
		private AxisViewPort axViewPort { get { return ndScreen.axViewPort; } }
		//--------
		internal ActionStage(LandScreen parScreen)
		{
			ndScreen = parScreen;
		}
		//--------
		internal virtual void Close()
		{
			ndScreen = null;
			ndWebBrowser?.Close();
			ndWebBrowser = null;
		}
		//--------
		private bool BorderClick(DiceCommand parCommand)
		{
			// Rewrites the clicked command into WCamBACK and re-dispatches it, so clicking the
			// enlarged view shrinks it back to the small width at the remembered corner.
			parCommand.atAction = "WCamBACK";
			EvalWebCam(parCommand);
			return true;
		}
		//--------
		private bool WebCamClose()
		{
			bool retValue = false;
			try
			{
				// The view is hidden first; the result is whether the browser accepted navigating
				// to a blank page.
				ndScreen.WebCamHide();
				retValue = ndWebBrowser.Navigate("about:blank");
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(WebCamClose)); }
			return retValue;
		}
		//----------
		internal bool InitWebCam(double parWidth, double parHeight)
		{
			bool retValue = false;
			try
			{
				// The browser is created on first use and reused afterwards. Later calls only
				// re-run Init and InitWebCam with the new size and aspect.
				if (ndWebBrowser == null) { ndWebBrowser = AxisMundi.scInterop.InitDefaultBrowser(ndScreen.ndWindow); }
				ndWebBrowser.Init(null, null, parWidth, parHeight);
				retValue = ndWebBrowser.InitWebCam(parWidth, atAspect);
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(InitWebCam)); }
			return retValue;
		}
		//----------
		private bool WebCamPos(string parAspect)
		{
			bool retValue = false;
			// The aspect is stored before repositioning, so the following CalcHeight already uses
			// it. With no browser yet the view goes to the remembered corner; otherwise it is
			// re-laid out at its current place with "None" alignment.
			atAspect = parAspect;
			if (ndWebBrowser == null) { retValue = WebCamPos(atbkAlignV, atbkAlignH); }
			else { retValue = WebCamPos("None", "None"); }
			return retValue;
		}
		//--------
		private bool WebCamPos(string parAlignV, string parAlignH)
		{
			bool retValue = false;
			double wv = c_wsml;
			try
			{
				// The border is queried without moving it to learn its current width. For example,
				// a width of 1200 is capped to 960, a width of 500 is kept, and a width of 0 falls
				// back to 320.
				RawBorder objBorder = ndScreen.WebCamPos("None", "None");
				if (objBorder.atWidth > c_wbig) { wv = c_wbig; }
				else if (objBorder.atWidth > 0) { wv = objBorder.atWidth; }
				retValue = WebCamPos(parAlignV, parAlignH, wv);
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(WebCamPos)); }
			return retValue;
		}
		//--------
		private bool WebCamPos(double parWidth)
		{
			return WebCamPos("None", "None", parWidth);
		}
		//--------
		private bool WebCamPos(string parAlignV, string parAlignH, double parWidth)
		{
			bool retValue = false;
			try
			{
				// Alignment is saved only for a real corner outside big mode, so entering big mode
				// or a "None" relayout keeps the previous corner for WCamBACK.
				if (parWidth != c_wbig && !GearAux.IsEqualStr(parAlignV, "None"))
				{
					atbkAlignV = parAlignV;
					atbkAlignH = parAlignH;
				}
				double wh;
				RawBorder objBorder = ndScreen.WebCamPos(parAlignV, parAlignH);
				// Resizing and browser re-init happen only when the border's height differs from
				// the target. Repeating the same command therefore leaves the view untouched.
				wh = CalcHeight(parWidth);
				if (objBorder.atHeight != wh)
				{
					// At the big width the overlay with BorderClick replaces the direct size
					// assignment, which only the else branch performs.
					if (parWidth == c_wbig) { ndScreen.WebCamOver(BorderClick, "CadetBlue", 0.9); }
					else
					{
						objBorder.BackgroundColor("Transparent");
						objBorder.atWidth = parWidth;
						objBorder.atHeight = wh;
					}
					// The browser is re-initialised at the new pixel size, for example 640 wide
					// with 4:3 gives 480 high.
					InitWebCam(parWidth, wh);
				}
				// Content is set only when the border is empty, so the result is false when the
				// border already holds content.
				if ((retValue = objBorder.GetContent() == null)) { retValue = objBorder.SetContent(ndWebBrowser); }
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(WebCamPos)); }
			return retValue;
		}
		//----------
		internal bool EvalWebCam(DiceCommand parCommand)
		{
			bool retValue = false;
			try
			{
				// Action names are matched exactly, and unknown names fall through with no effect.
				switch (parCommand.atAction)
				{
					case "EjectDesktop":
						retValue = ndScreen.EjectShopWindow();
						break;
					//-----
					case "FaceBackward":
						retValue = ndScreen.axDesktop.ExecuteMainToolBar(hcMainToolBar.FaceBackward);
						break;
					case "FaceForward":
						retValue = ndScreen.axDesktop.ExecuteMainToolBar(hcMainToolBar.FaceForward);
						break;
					case "FaceVideo":
						string[] flName = GearFileDialog.OpenFile("Video", "", "", "All Supported Types|*.*", true, false);
						// A cancelled file dialog ends the command early and reports success.
						if (flName == null) { return true; }
						retValue = axViewPort.SelectByPosition(0).SetVideo(flName[0]);
						break;
					case "FaceVideoPlay":
						retValue = axViewPort.ndCurrentFace.VideoPlay();
						break;
					case "FaceVideoPause":
						retValue = axViewPort.ndCurrentFace.VideoPause();
						break;
					case "FaceVideoStop":
						retValue = axViewPort.ndCurrentFace.VideoStop();
						break;
					//-----
					case "CurNormal": case "CurLef_01": case "CurRig_01": case "CurLef_02":
					case "CurRig_02": case "CurLef_03": case "CurRig_03": case "CurLef_04": case "CurRig_04":
						retValue = ndScreen.MouseCursor(parCommand);
						break;
					//-----
					case "CamFace0": case "CamFace3": case "QuaCam23": case "QuaCam21": 
					case "HndCamX1": case "HndCamY1": case "HndCamZ1": case "QuaCam22": 
					case "HndCamX2": case "HndCamY2": case "HndCamZ2": case "QuaCam24": 
					case "QuaCam25": case "QuaCam26": case "QuaCam27": case "QuaCam28": case "QuaCam29":
						// The action string itself is parsed into the camera-move value, so each
						// listed case name must match a member of that enum.
						retValue = axViewPort.MoveCamera(parCommand.ParseAction<hcCameraMove>());
						break;
					//-----
					case "WCamTL":
						retValue = WebCamPos("Top", "Left");
						break;
					case "WCamTC":
						retValue = WebCamPos("Top", "Center");
						break;
					case "WCamTR":
						retValue = WebCamPos("Top", "Right");
						break;
					case "WCamCL":
						retValue = WebCamPos("Center", "Left");
						break;
					case "WCamCC":
						retValue = WebCamPos("Center", "Center");
						break;
					case "WCamCR":
						retValue = WebCamPos("Center", "Right");
						break;
					case "WCamBL":
						retValue = WebCamPos("Bottom", "Left");
						break;
					case "WCamBC":
						retValue = WebCamPos("Bottom", "Center");
						break;
					case "WCamBR":
						retValue = WebCamPos("Bottom", "Right");
						break;
					//----
					case "WCamINC":
						retValue = WebCamPos(c_wmed);
						break;
					case "WCamCEN":
						retValue = WebCamPos("Center", "Center", c_wbig);
						break;
					case "WCamBACK":
						retValue = WebCamPos(atbkAlignV, atbkAlignH, c_wsml);
						break;
					case "WCam43":
						retValue = WebCamPos(c_aspect43);
						break;
					case "WCam169":
						retValue = WebCamPos(c_aspect169);
						break;
					case "WCamClose":
						retValue = WebCamClose();
						break;
				}
				// Each branch's own result is overwritten here, so the method returns true
				// whenever no exception escapes a branch.
				retValue = true;
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(EvalWebCam)); }
			return retValue;
		}
		//-----------
		private double CalcHeight(double parWidth)
		{
			double retValue;
			// Height is derived from width: 320 gives 240 at 4:3 and 180 at 16:9, and 960 gives
			// 720 or 540.
			if (atAspect == c_aspect43) { retValue = (parWidth / 4.0) * 3.0; }
			else { retValue = (parWidth / 16.0) * 9.0; }
			return retValue;
		}
	}
}
