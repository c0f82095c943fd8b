/*
 * Hosts one display's screen: a content grid with a "ShopWindow" grid inside it, plus the input
 * handling and scene switching for that screen. The constructor names the screen area, sets the
 * content grid and creates the key map and mouse state. Init must then create the desktop, the
 * shop window grid, the state message and the joysticks. SwitchScreen stores the launcher mode
 * that every key and mouse handler branches on; Viewport mode also binds the mouse events and
 * broadcasts a hello over the socket server set up by InitSocket. The mouse handlers share
 * ndMouse.atMouseAction: presses set it, moves and releases read and end it. Close tears
 * everything down, sockets first.
 */
namespace SOLLALIX.Axis_Core {
	using SOLLALIX.Axis_Flatland ;
	using SOLLALIX.Cube_3D ;
	using SOLLALIX.Cube_AppXml ;
	using SOLLALIX.Cube_Const ;
	using SOLLALIX.Internal ;
	using SOLLALIX.Interop_Core ;
	using SOLLALIX.Interop_Joystick ;
	using SOLLALIX.Markup_Core ;
	using SOLLALIX.Model_AppXml ;
	using SOLLALIX.Model_Command ;
	using SOLLALIX.Model_Const ;
	using SOLLALIX.Model_Core ;
	using SOLLALIX.Model_Platform ;
	using SOLLALIX.Model_Socket ;
	using SOLLALIX.Platform_2D ;
	using SOLLALIX.Platform_3D ;
	using SOLLALIX.Platform_Core ;
	using SOLLALIX.Platform_Enum ;
	using SOLLALIX.View_Action ;
	using SOLLALIX.View_Core ;
	using SOLLALIX.View_Task ;
	using HyperCube.Internal ;
	using HyperCube.Scene ;
	using System ;
	using System.Threading.Tasks ;
	using z_SOLLALIX.Deprecated ;

	/// <summary>
	/// The content element comes from the base class through SetContent. ndContent is cast to
	/// RawGrid, so the screen expects a grid there.
	/// </summary>
	public class LandScreen
		: DiceScreen {
		const string Name = "LandScreen" ;
		/// <summary>
		/// These forwarders read the AxisMundi singletons on each access, so they always reflect
		/// the current project, scenery, model and window.
		/// </summary>
		AxisProject axProject => AxisMundi.axProject ;
		AxisScenery axScenery => AxisMundi.axScenery ;
		internal AxisModel axModel => AxisMundi.axModel ;
		AxisWindow axWindow => AxisMundi.axWindow ;
		PlatformKeyboard ndKeyboard => axWindow.ndKeyboard ;
		/// <summary>
		/// Follows the current scene, so it changes whenever SetScene replaces ndScene.
		/// </summary>
		public AxisViewPort axViewPort => ndScene.axViewPort ;
		public SOLLALIXLandScene ndSollaLixScene => axScenery.ndSollaLixScene ;
		internal HyperApplication ndSollaLixApp => ndSollaLixScene.ndHyperApp ;
		SollaLixInteract ndSollaLixInteract => ndSollaLixScene.ndSollaLixInteract ;
		/// <summary>
		/// Null until Init, and set back to null by Close.
		/// </summary>
		public AxisDesktop axDesktop { get ; private set ; } = null ;
		internal LandScene ndScene { get ; private set ; }
		internal DiceMouse ndMouse { get ; private set ; }
		/// <summary>
		/// Grid named "ShopWindow" that Init adds to the content grid. It receives the current
		/// flat's element, the desktop border and the webcam holder.
		/// </summary>
		RawGrid ndShopWindow { get ; set ; }
		public LandWindow ndWindow { get ; private set ; }
		internal MapKeyAction ndMapKeyAction { get ; private set ; }
		/// <summary>
		/// Non-null only while the desktop border is ejected into a separate window (see
		/// EjectShopWindow).
		/// </summary>
		LandShopWindow axShopWindow { get ; set ; }
		public RawStateMessage ndStateMessage { get ; private set ; }
		/// <summary>
		/// Yields null if the base content is not a RawGrid.
		/// </summary>
		RawGrid ndContentGrid => base.ndContent as RawGrid ;
		internal string atQRCodeUri { get ; set ; }
		internal ThreadSocketServer ndServer { get ; private set ; }
		internal SectorSocket scSocket { get ; private set ; }
		/// <summary>
		/// Swallows any broadcast error and returns true, so a socket failure never makes
		/// SwitchScreen fail. With no server, nothing is sent.
		/// </summary>
		bool SocketSwitch() {
			try {
				ndServer?.BroadcastMessage (SocketHello()) ;
			} catch { }
			return true ;

		}
		/// <summary>
		/// The hello's mode is "hcApplication" in Viewport mode and "StartMenu" otherwise. Before
		/// InitSocket, scSocket is null, the access throws, and the result is null after the
		/// exception is shown.
		/// </summary>
		internal SocketCommand SocketHello() {
			SocketCommand retValue ;
			try {
				string sMode = "StartMenu" ;
				if (atLauncher == sollalix_Launcher.Viewport) {
					sMode = "hcApplication" ;
				}
				retValue = scSocket.ndServer.GetHello(sMode) ;
			} catch ( Exception err ) {
				retValue = null ;
				this.ShowException (err, Name, "SocketHello") ;
			}
			return retValue ;

		}
		/// <summary>
		/// Builds the socket settings from the XML, then the server with the given status. If
		/// either constructor throws, the result is false.
		/// </summary>
		internal bool InitSocket(RawXml parXml, SocketStatus parSocketStatus) {
			bool retValue ;
			try {
				scSocket = new SectorSocket (parXml) ;
				ndServer = new ThreadSocketServer (parSocketStatus) ;
				retValue = true ;
			} catch ( Exception err ) {
				retValue = false ;
				this.ShowException (err, Name, "InitSocket") ;
			}
			return retValue ;
		}
		/// <summary>
		/// Can run before InitSocket or more than once, because every step uses null checks. The
		/// server is stopped before it is closed.
		/// </summary>
		internal void CloseSocket() {
			scSocket?.Close ();
			scSocket = null ;
			ndServer?.Stop();
			ndServer?.Close();
			ndServer = null ;
		}
		/// <summary>
		/// The size properties read the content grid. The canvas subtracts fixed margins: an
		/// atHeight of 1080 gives a CanvasHeight of 1065, and an atWidth of 1920 gives a
		/// CanvasWidth of 1915.
		/// </summary>
		public RawPoint atResolution => AxisMundi.axModel.atResolution ;
		public double MaxHeight => ndContentGrid.atMaxHeight ;
		public double MaxWidth => ndContentGrid.atMaxWidth ;
		public double atHeight => ndContentGrid.atHeight ;
		public double atWidth => ndContentGrid.atWidth ;
		public double CanvasHeight => atHeight - 15.0 ;
		public double CanvasWidth => atWidth - 5.0 ;

		/// <summary>
		/// Id of the scene that SetScene last replaced. It stays null until a second scene is set.
		/// </summary>
		public string atLastScene { get ; private set ; }
		/// <summary>
		/// Set only by SwitchScreen. Until then it holds the enum's default value, which the key
		/// and mouse handlers compare against lcEditor and Viewport.
		/// </summary>
		public sollalix_Launcher atLauncher { get ; private set ; }

		/// <summary>
		/// The &amp;&amp; chain runs in order: the base resize, then the shop window's maximum
		/// size, then the current flat. The first failure skips the rest and the result is false.
		/// Before Init, ndShopWindow is null and the exception path returns false.
		/// </summary>
		public bool Resize(ResizeCommand parCommand) {
			bool retValue = false ;
			try {
				if ( base.Resize (parCommand) && ndShopWindow.SizeMax(parCommand.atMaxWidth, parCommand.atMaxHeight) ) {
					retValue = base.ndCurrent.Resize (parCommand) ;
				}
			} catch ( Exception err ) {
				this.ShowException (err, Name, "SizeMax") ;
			}
			return retValue ;
		}

		/// <summary>
		/// Hands the flat to the base as the current flat, then adds its element to the shop window
		/// grid. For a null flat, the element passed on is null.
		/// </summary>
		internal bool SetFlat(DiceFlat parFlat) {
			bool retValue = false ;
			RawElement ndFlatElement = null ;
			try {
				base.SetCurrentFlat (parFlat) ;
				if ( parFlat != null ) {
					ndFlatElement = parFlat.ndElement ;
				}
				retValue = ShopWindowAdd (ndFlatElement) ;
			} catch ( Exception err ) {
				this.ShowException (err, Name, "SetFlat") ;
			}
			return retValue ;
		}
		internal string atJoyStick { get ; private set ; }
		/// <summary>
		/// Each joystick the interop layer reports gets JoystickEval as its callback. Acquisition
		/// starts only for devices not yet started. atJoyStick ends as the last device's name, or
		/// stays empty when none is found, and the result is still true.
		/// </summary>
		internal bool JoystickInit() {
			bool retValue = false ;
			try {
				atJoyStick = string.Empty ;
				foreach ( RawJoystick value in InteropRoot.JoyStickInit(new ActionEvent(JoystickEval)) ) {
					var element = value ;
					if ( element.atStarted == false ) {
						element.AcquireStart () ;
					}
					atJoyStick = element.atName ;
				}
				retValue = true ;
			} catch ( Exception err ) {
				this.ShowException (err, Name, "JoystickInit") ;
			}
			return retValue ;
		}
		/// <summary>
		/// Called by the joystick layer for each device action. An action that matches no prefix
		/// returns false.
		/// </summary>
		internal bool JoystickEval(DiceCommand parCommand) {
			bool retValue = false ;
			try {
				// Action prefixes pick the route: "sollalix_mv." moves the mouse, "sollalix_clk." clicks,
				// and "sollalix_Key.<key>" is split on "." so the part after the first dot becomes the
				// key.
				if ( parCommand.atAction.StartsWith("sollalix_mv.")) {
					retValue = GearMouseInterop.Move (parCommand) ;
				} else if ( parCommand.atAction.StartsWith("sollalix_clk.")) {
					retValue = GearMouseInterop.Click (parCommand) ;
				} else if ( parCommand.atAction.StartsWith("sollalix_Key")) {
					var arKey = GearAux.Split (parCommand.atAction, ".") ;
					parCommand.SetKey (arKey [1]) ;
					retValue = ndMapKeyAction.ViewportKeyDown (parCommand) ;
				}
			} catch ( Exception err ) {
				this.ShowException (err, Name, "JoystickEval") ;
			}
			return retValue ;
		}
		/// <summary>
		/// "CurNormal" sets both cursors back to null. Any other action puts an arrow on the
		/// desktop border and loads a PNG cursor onto the shop window, taken from the command's
		/// image source. That source must be an absolute URI, because new Uri(string) throws on a
		/// relative one; the error is then shown and the result is false.
		/// </summary>
		internal bool MouseCursor(DiceCommand parCommand) {
			bool retValue = false ;
			try {
				if ( parCommand.atAction == "CurNormal" ) {
					axDesktop.ndDesktopBorder.SetCursor(null);
					retValue = ndShopWindow.SetCursor(null);
				} else {
					axDesktop.ndDesktopBorder.SetCursor(System.Windows.Input.Cursors.Arrow) ;
					var uriCursor = new Uri (parCommand.GetElement<RawImage>().atSource);
					retValue = GearMouse.CursorPNG(ndShopWindow, GearPath.FullPath(uriCursor.AbsolutePath)) ;
				}
			} catch ( Exception err ) {
				this.ShowException (err, Name, "MouseCursor") ;
			}
			return retValue ;
		}
		/// <summary>
		/// "none" leaves that axis's alignment as it is. Alignment is applied only to the holder
		/// returned by WebCamHolder.
		/// </summary>
		internal RawBorder WebCamPos(string parAlignV, string parAlignH) {
			RawBorder retValue ;
			try {
				retValue = WebCamHolder ();
				if ( retValue == null ) {
					return null;
				}
				if ( GearAux.IsEqualStr(parAlignH, "none") == false ) {
					retValue.atHorizontalAlign = GearWpfElement.ParseAlignH(parAlignH) ;
				}
				if ( GearAux.IsEqualStr(parAlignV, "none") == false ) {
					retValue.atVerticalAlign = GearWpfElement.ParseAlignV(parAlignV) ;
				}
			} catch ( Exception err ) {
				retValue = null ;
				this.ShowException (err, Name, "WebCamPos") ;
			}
			return retValue ;
		}

		/// <summary>
		/// Finds or creates the single element named "WebCamHolder" in the shop window. A new
		/// holder gets a 2.0 margin on each side and a transparent background, and later calls
		/// reuse it.
		/// </summary>
		internal RawBorder WebCamHolder() {
			RawBorder retValue ;
			try {
				RawElement ndHolder = ndShopWindow ["WebCamHolder"] ;
				if ( ndHolder == null ) {
					retValue = new RawBorder("WebCamHolder") ;
					retValue.SetMargin(2.0, 2.0, 2.0, 2.0) ;
					retValue.BackgroundColor("Transparent") ;
					ndShopWindow.Add (retValue) ;
				} else {
					retValue = ndHolder.Parse<RawBorder>() ;
				}
			} catch ( Exception err ) {
				retValue = null ;
				this.ShowException (err, Name, "WebCamHolder") ;
			}
			return retValue ;
		}

		/// <summary>
		/// Centers the holder, tints it and stretches it to the full screen size, so the click
		/// action covers the whole screen. If WebCamPos returns null, the next call throws and the
		/// result is false.
		/// </summary>
		internal bool WebCamOver(ActionEvent parActClick, string parBackColor, double parOpacity) {
			bool retValue = false ;
			try {
				var ndHolder = WebCamPos("Center", "Center") ;
				ndHolder.BackgroundColor(parBackColor, parOpacity) ;
				ndHolder.atWidth = atWidth;
				ndHolder.atHeight = atHeight;
				retValue = ndHolder.MouseClick(parActClick) ;
			} catch ( Exception err ) {
				this.ShowException (err, Name, "WebCamOver") ;
			}
			return retValue ;
		}

		/// <summary>
		/// Collapses the holder to zero size instead of removing it, so WebCamHolder finds it again
		/// and WebCamOver can size it back up.
		/// </summary>
		internal bool WebCamHide() {
			ndShopWindow ["WebCamHolder"].atWidth = 0 ;
			ndShopWindow ["WebCamHolder"].atHeight = 0 ;
			return true ;
		}

		internal void StatusLog(SocketCommand parCommand) {

		}

		/// <summary>
		/// Picks the background in three steps: the project's own background; failing that, the
		/// scene application's interface; and, when the chosen image is empty, the SollaLix
		/// application's interface. For example, with no project background and an empty image in
		/// the scene application, the image, lens color and opacity all come from ndSollaLixApp,
		/// because scBack is replaced before they are read.
		/// </summary>
		internal bool SceneBackGround() {
			bool retValue = false ;
			bool bFromApp = false ;
			try {
				string sImage  ;
				string sLensColor  ;
				double dOpacity  ;
				SectorInterface scBack = ndScene.ndDiceProject.GetBackGround() ;
				if ( scBack == null ) {
					scBack = ndScene.ndHyperApp.scInterface ;
					bFromApp = true ;
				}
				sImage = scBack.atBackImage ;
				if ( sImage.Length == 0 ) {
					scBack = ndSollaLixApp.scInterface ;
					sImage = scBack.atBackImage ;
				}
				sLensColor = scBack.atBackLensColor ;
				dOpacity = scBack.atBackOpacity ;
				// Only a background taken from an application is written into the project. If the
				// project rejects it, the method returns false and nothing is displayed.
				if ( bFromApp && ndScene.ndDiceProject.SetBackground(sImage, sLensColor, dOpacity) == false ) {
					return retValue ;
				}
				retValue = SetBackGround (sImage, sLensColor, dOpacity) ;
			} catch ( Exception err ) {
				this.ShowException (err, Name, "SceneBackGround") ;
			}
			return retValue ;
		}
		/// <summary>
		/// The image and the lens run inside the background action, and the lens is applied only
		/// after the image is set successfully. The bool comes from BackgroundAction, not from the
		/// image load.
		/// </summary>
		internal bool SetBackGround(string parFileName, string parColor, double parOpacity) {
			return GearAction.BackgroundAction(async () => {
				if ( await ndWindow.SetBackImage(parFileName) ) {
					await SetBackLens(parColor, parOpacity);
				}
			});
		} // SetBackGround

		/// <summary>
		/// An empty color applies no lens brush and returns true.
		/// </summary>
		internal async Task<bool> SetBackLens(string parColor, double parOpacity) {
			bool retValue = true ;
			if ( parColor.Length > 0 ) {
				retValue = await GearAsync.WaitBool(ndElement.BackgroundBrush(GearWpfBrush.SolidColor(parColor, parOpacity)));
			}
			return retValue ;
		}

		/// <summary>
		/// atLauncher is stored before any step runs, so the input handlers follow the new mode
		/// even if a later step fails. Launcher values other than lcEditor and Viewport return
		/// false.
		/// </summary>
		public bool SwitchScreen(sollalix_Launcher parLauncher) {
			bool retValue = false ;
			try {
				atLauncher = parLauncher ;
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						DiceCommand ndCommand = new DiceCommand(EnumLauncherAction.TabScene);
						// This result is replaced by the splash removal's result on the next line.
						retValue = ndSollaLixInteract.SceneCommand(ndCommand);
						retValue = GearAction.BackgroundAction(async () => await ndWindow.RemoveSplash());
						break;
					}
					case sollalix_Launcher.Viewport : {
						DiceCommand ndCommand = new DiceCommand (EnumLauncherAction.hcStartMenuHide) ;
						// In order: hide the start menu, go full screen, bind the mouse events,
						// then put the desktop into the shop window. The socket hello is sent only
						// if all four succeed.
						if ( ndSollaLixInteract.SceneCommand(ndCommand) && axWindow.FullScreen() && BindEvents() && SetFlat(axDesktop) ) {
							retValue = SocketSwitch () ;
						}
						break;
					}
					default:
						break;
				} // switch
			} catch ( Exception err ) {
				this.ShowException (err, Name, "SwitchScreen") ;
			}
			return retValue ;
		}

		/// <summary>
		/// Before the previous scene is replaced, its id is kept in atLastScene and a snapshot is
		/// taken. An inactive scene is only attached to this screen, and the method returns true.
		/// </summary>
		internal bool SetScene(LandScene parScene, bool parActive) {
			bool retValue = false ;
			try {
				if ( ndScene != null) {
					atLastScene = ndScene.atId ;
					ndScene.TakeSnapShot () ;
				}
				ndScene = parScene;
				ndScene.SetScreen(this);
				if ( parActive == false ) {
					return true;
				}
				// An active scene is marked current in the project, and its background must apply
				// before the viewport is placed.
				axProject.CurScene(ndScene.atId) ;
				if ( SceneBackGround() == false ) {
					return retValue;
				}
				// The viewport goes to child index 0. An empty grid, or a first child of type
				// None, gets an insert; any other first child, such as a previous scene's
				// viewport, is replaced.
				if ( ndContentGrid.ndCount == 0 || ndContentGrid [0].atType == sollalix_MarkupTag.None ) {
					retValue = ndContentGrid.Insert(0, axViewPort);
				} else {
					retValue = ndContentGrid.Replace(0, axViewPort);
				}
			} catch ( Exception err ) {
				this.ShowException (err, Name, "SetScene") ;
			}
			return retValue ;
		}
		internal T FindByName<T>(string parId)
				where T : RawElement {
			return ndShopWindow.FindByName<T>(parId);
		}
		/// <summary>
		/// Returns true at once when no separate window is open. Otherwise EjectShopWindow takes
		/// the path that moves the border back and closes the window.
		/// </summary>
		public bool CloseShopWindow() {
			bool retValue = false ;
			try {
				if ( (retValue = axShopWindow == null) == false ) {
					retValue = EjectShopWindow () ;
				}
			} catch ( Exception err ) {
				this.ShowException (err, Name, "CloseShopWindow") ;
			}
			return retValue ;
		}
		internal bool EjectShopWindow() {
			bool retValue = false ;
			try {
				// Toggles the desktop. If its border is hosted in a window, it goes back to the
				// screen's shop window grid and that window is closed. Otherwise a new shop window
				// is created on the current window, takes the border and is shown.
				if ( axDesktop.ndDesktopBorder.Parent().IsWindow() ) {
					// The border rejoins the shop window grid before the window closes. Clearing
					// axShopWindow lets CloseShopWindow treat the desktop as docked again.
					ShopWindowAdd (axDesktop.ndDesktopBorder) ;
					axShopWindow.Close();
					axShopWindow = null;
				} else {
					axShopWindow = AxisMundi.CreateShopWindow () ;
					axShopWindow.Init (axWindow.ndCurrent, axDesktop.ndDesktopBorder) ;
					axShopWindow.Show () ;
				}
				retValue = true;
			} catch ( Exception err ) {
				this.ShowException (err, Name, "EjectShopWindow") ;
			}
			return retValue ;
		}

		bool ShopWindowAdd(RawElement parElement) {
			return ndShopWindow.Add(parElement);
		} // ShopWindowAdd

		/// <summary>
		/// Opens the desktop if it is closed, then opens the launcher menu's help tab on it.
		/// </summary>
		bool ShowDesktopHelp() {
			bool retValue = false ;
			try {
				if ( axDesktop.atIsOpen == false ) {
					axDesktop.ShowDesktop () ;
				}
				retValue = ndSollaLixInteract.ndEvaluator.LauncherMenu (SceneEvaluator.c_Help) ;
			} catch ( Exception err ) {
				this.ShowException (err, Name, "ShowDesktopHelp") ;
			}
			return retValue ;
		} // ShowDesktopHelp

		/// <summary>
		/// Returns true without toggling when the desktop is already open.
		/// </summary>
		bool ShowDesktop() {
			bool retValue = false ;
			if ( (retValue = axDesktop.atIsOpen) == false ) {
				retValue = ToggleDesktop () ;
			}
			return retValue ;
		} // ShowDesktop

		/// <summary>
		/// Returns the result of whichever of hide or show ran.
		/// </summary>
		bool ToggleDesktop() {
			bool retValue = false ;
			if ( axDesktop.atIsOpen ) {
				retValue = axDesktop.HideDesktop () ;
			} else {
				retValue = axDesktop.ShowDesktop () ;
			}
			return retValue ;
		} // ToggleDesktop

		/// <summary>
		/// Selects the model under the point, passes the selected face point to the scene's face
		/// info, then opens the scene's desktop at the original mouse point.
		/// </summary>
		bool ShowFaceInfo(RawPoint parPoint) {
			bool retValue = false ;
			try {
				RawPoint ptFace = axViewPort.ClickSelectModel(parPoint);
				ndScene.ndInteract.FaceInfo(ptFace);
				ndScene.ndInteract.ShowDesktop(parPoint);
			} catch ( Exception err ) {
				this.ShowException (err, Name, "ShowFaceInfo") ;
			}
			return retValue ;
		} // ShowFaceInfo
		/// <summary>
		/// In editor mode, plain keys are never handled here. In application mode, Enter
		/// and Space go to an open web browser flat first, and focused input fields keep the
		/// navigation keys.
		/// </summary>
		public override bool KeyDown(DiceCommand parCommand) {
			bool retValue = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						retValue = false;
					break;
					}
					case sollalix_Launcher.Viewport : {
						// Viewport keys are handled only in this inner switch. The Viewport case
						// yields the inner result, and any other launcher value returns false.
						switch ( parCommand.atKey ) {
							case sollalix_Key.Enter:
							case sollalix_Key.Oem5 : {
								 // When the desktop is open with a web browser flat, that browser
								 // gets the key and nothing else runs. Otherwise a focused input
								 // field leaves the key unhandled (false); only then is the
								 // desktop toggled.
								 if ( axDesktop.atIsOpen ) {
									 if ( axDesktop.ndCurrent is FlatWebBrowser ndBrowser ) {
										 retValue = ndBrowser.KeyDown (parCommand) ;
										 break;
									 }
								 }
								 if ( ndKeyboard.IsFocusInput() ) {
									 break;
								 }
								 retValue = ToggleDesktop () ;
								 break;
							 }
							case sollalix_Key.Escape : {
								 // Escape opens the help when the desktop is closed. When it is
								 // open with a current flat, nothing happens; with no current
								 // flat, the desktop is hidden.
								 if ( axDesktop.atIsOpen == false ) {
									 retValue = ShowDesktopHelp () ;
									 break;
								 }
								 if ( axDesktop.ndCurrent != null ) {
									 break;
								 }
								 retValue = axDesktop.HideDesktop () ;
								 break;
							 }
							case sollalix_Key.Home : {
								 if ( ndKeyboard.IsFocusInput() ) {
									 break;
								 }
								 axDesktop.ExecuteMainToolBar (hcMainToolBar.FaceFirst) ;
								 break;
							 }
							case sollalix_Key.End : {
								 if ( ndKeyboard.IsFocusInput() ) {
									 break;
								 }
								 axDesktop.ExecuteMainToolBar (hcMainToolBar.FaceLast) ;
								 break;
							 }
							case sollalix_Key.PageUp : {
								 // PageUp and PageDown yield only to a multi-line field.
								 // Single-line inputs still let them step through faces, unlike
								 // Home, End and J.
								 if ( ndKeyboard.IsFocusMultLine() ) {
									 break;
								 }
								 axDesktop.ExecuteMainToolBar (hcMainToolBar.FaceForward) ;
								 break;
							 }
							case sollalix_Key.PageDown : {
								 if ( ndKeyboard.IsFocusMultLine() ) {
									 break;
								 }
								 axDesktop.ExecuteMainToolBar (hcMainToolBar.FaceBackward) ;
								 break;
							 }
							case sollalix_Key.J : {
								 if ( ndKeyboard.IsFocusInput() ) {
									 break;
								 }
								 // J selects face index 0 and then opens it for editing.
								 axViewPort.SelectFace (0) ;
								 ndScene.ndInteract.FaceEdit () ;
								 break;
							 }
							// Tab is consumed here with a false result, so it never reaches
							// ViewportFocusKey.
							case sollalix_Key.Tab : {
								 break;
							 }
							case sollalix_Key.Left :
							case sollalix_Key.Right :
							case sollalix_Key.Up :
							case sollalix_Key.Down :
							case sollalix_Key.Insert :
							default : {
								 retValue = ndMapKeyAction.ViewportFocusKey (parCommand) ;
								 break;
							 }
						} // switch
					break;
					}
				} // switch
			} catch ( Exception err ) {
				this.ShowException (err, Name, "KeyDown") ;
			}
			return retValue ;
		}

		/// <summary>
		/// Function keys. In editor mode every function key returns true; in Viewport mode each key
		/// maps to a desktop, editor or window action.
		/// </summary>
		public bool KeyDownFN(DiceCommand parCommand) {
			bool retValue = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						switch ( parCommand.atKey ) {
							case sollalix_Key.F5: {
								retValue = axWindow.ToggleScreen ();
								break;
							}
							case sollalix_Key.F12: {
								retValue = true;
								// Ctrl+Shift+F12 copies the page template. F12 and every other
								// function key count as handled in this mode.
								if ( parCommand.atKeyCtrl && parCommand.atKeyShift ) {
									GearClipboard.SetCleanText(XamlConstant.atPageTemplate);
								}
								break;
							}
							default: {
								retValue = true;
								break;
							}
						} // switch
					break;
					}
					case sollalix_Launcher.Viewport : {
						switch ( parCommand.atKey ) {
							case sollalix_Key.F3: {
								retValue = ShowDesktopHelp();
								break;
							}
							case sollalix_Key.F6: {
								if ( ShowDesktop() ) {
									GridViewport ndViewGrid = axViewPort.GetSpaceTable().ndDiceGrid;
									// F6 opens the desktop and shows the viewport's flat view
									// there, but only if the viewport grid refills its rows and
									// builds its flat.
									if ( ndViewGrid.ActionViewport(new DiceCommand(hcFormButton.hcPromptSearch)) ) {
										axDesktop.SetFlat(ndViewGrid);
									} // viewport
								}
								retValue = true;
								break;
							}
							case sollalix_Key.F9: {
								// The XAML editor is built only on the first F9. Later presses
								// return false.
								retValue = LoadXamlEditor (parCommand);
								break;
							}
							case sollalix_Key.F10: {
								// F10 copies the XAML of the whole desktop border with Shift, or
								// of the viewer grid without it. The result stays false.
								RawElement ndCopy ;
								if ( parCommand.atKeyShift ) {
									ndCopy = axDesktop.ndDesktopBorder ;
								} else
								{
									ndCopy = axDesktop.ndDesktopViewerGrid ;
								}
								GearClipboard.SetCleanText(ndCopy.XamlSave());
								break;
							}
							case sollalix_Key.F5: {
								retValue = axWindow.ToggleScreen ();
								break;
							}
							default: {
								// Other function keys reach the key map only while the desktop is
								// open; otherwise they return false.
								if ( axDesktop.atIsOpen ) {
									retValue = ndMapKeyAction.ViewportKeyDown (parCommand) ;
								}
								break;
							}
						} // switch
					break;
					}
				} // switch
			} catch ( Exception err ) {
				this.ShowException (err, Name, "KeyDownFN") ;
			}
			return retValue ;
		}
		/// <summary>
		/// Ctrl combinations. In editor mode Ctrl+Tab goes to the scene interaction; any other key
		/// returns true unless an input field has focus, which leaves it false.
		/// </summary>
		public bool KeyDownCtrl(DiceCommand parCommand) {
			bool retValue = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						if ( parCommand.atKey == sollalix_Key.Tab ) {
							retValue = ndSollaLixInteract.KeyDown (parCommand) ;
						} else if ( ndKeyboard.IsFocusInput() == false ) {
							retValue = true;
						}
					break;
					}
					case sollalix_Launcher.Viewport : {
						switch ( parCommand.atKey ) {
							// Ctrl+Oem3 opens the save-session dialog.
							case sollalix_Key.Oem3: {
								retValue = ndSollaLixInteract.ndEvaluator.DialogSaveSession () ;
								break;
							}
							case sollalix_Key.Tab: {
								// Tab, zoom and L act on the desktop only while it is open. When
								// it is closed, they return false.
								if ( axDesktop.atIsOpen ) {
									retValue = axDesktop.SelectTab (parCommand.atKeyShift) ;
								}
								break;
							}
							case sollalix_Key.OemPlus:
							case sollalix_Key.OemMinus: {
								if ( axDesktop.atIsOpen ) {
									retValue = axDesktop.Zoom (parCommand.atKey) ;
								}
								break;
							}
							case sollalix_Key.OemOpenBrackets:
							case sollalix_Key.Oem6: {
								if ( axDesktop.atIsOpen ) {
									retValue = axDesktop.Zoom (parCommand.atKey) ;
								}
								break;
							}
							case sollalix_Key.L: {
								if ( axDesktop.atIsOpen ) {
									retValue = axDesktop.Zoom (parCommand.atKey) ;
								}
								break;
							}
							default : {
								if ( ndKeyboard.IsFocusInput() == false ) {
									retValue = true;
								}
								// Every other Ctrl key goes to the desktop, and its result is
								// returned.
								retValue = axDesktop.KeyDown (parCommand) ;
							break;
							}
						} // switch
					break;
					}
				} // switch
			} catch ( Exception err ) {
				this.ShowException (err, Name, "KeyDownCtrl") ;
			}
			return retValue ;
		}
		/// <summary>
		/// Alt combinations. In editor mode they return true.
		/// </summary>
		public bool KeyDownAlt(DiceCommand parCommand) {
			bool retValue = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						retValue = true;
					break;
					}
					case sollalix_Launcher.Viewport : {
						_ = parCommand.atKey ;
						// With the desktop open, Alt+Shift plus a direction key toggles the
						// desktop's position that way. A zero direction, meaning no direction key,
						// returns false; plain Alt keys go to the key map.
						if ( axDesktop.atIsOpen ) {
							if ( parCommand.atKeyShift ) {
								sollalix_Key kDirection = ndKeyboard.IsDirectionKey () ;
								if ( kDirection != 0 ) {
									retValue = axDesktop.ndDesktopState.TogglePosition(kDirection);
								}
							} else {
								retValue = ndMapKeyAction.ViewportKeyDown (parCommand) ;
							}
						} else {
							retValue = ndMapKeyAction.ViewportKeyDown (parCommand) ;
						}
					break;
					}
				} // switch
			} catch ( Exception err ) {
				this.ShowException (err, Name, "KeyDownAlt") ;
			}
			return retValue ;
		}
		/// <summary>
		/// Binds all mouse handlers to the content element; SwitchScreen calls this when entering
		/// Viewport mode. Each handler then branches on atLauncher or ndMouse.atMouseAction.
		/// </summary>
		internal bool BindEvents() {
			bool retValue = false ;
			try {
				ndContent.MouseClick(new ActionEvent(LeftClick), new ActionEvent(RightClick));
				ndContent.MouseUp(new ActionEvent(LeftUp), new ActionEvent(RightUp));
				ndContent.MouseWheel(new ActionEvent(MouseWheel));
				ndContent.MouseMove(new ActionEvent(MouseMove));
				retValue = true ;
			} catch ( Exception err ) {
				this.ShowException (err, Name, "BindEvents") ;
			}
			return retValue ;
		} // BindEvents

		/// <summary>
		/// In editor mode the wheel returns true and does nothing else. In Viewport mode it moves
		/// the camera.
		/// </summary>
		bool MouseWheel(DiceCommand parCommand) {
			bool retValue = false ;
			bool bScrollControl = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						return true;
					}
					case sollalix_Launcher.Viewport : {
						// Over anything but the shop window, a browser panel, a captured combo box
						// or an element inside a scroll viewer counts as a scroll control. The
						// action is renamed to "wheel_scroll".
						if ( parCommand.atAction != "ShopWindow" ) {
							if ( parCommand.atAction == "BrowserPanel" || GearMouse.CaptureComboBox() || GearMouse.IsParentScrollViewer(parCommand.GetElement())) {
								parCommand.atAction = "wheel_scroll" ;
								bScrollControl = true;
							}
						}
						// Over a scroll control the wheel returns false and moves no camera,
						// unless Alt is held. For example, Alt plus the wheel over a scroll viewer
						// still moves the camera vertically.
						if ( bScrollControl && ndKeyboard.IsKeyAlt() == false ) {
							return false;
						}
						hcCameraMove camMove ;
						// Ctrl zooms and Shift moves forward. Ctrl wins when both are held, and
						// plain wheel moves the camera vertically.
						if ( parCommand.atKeyCtrl ) {
							camMove = hcCameraMove.CameraMoveZoom ;
						} else if ( parCommand.atKeyShift ) {
							camMove = hcCameraMove.CameraMoveForward ;
						} else {
							camMove = hcCameraMove.CameraMoveVertical ;
						}
						parCommand.SetAction (camMove) ;
						retValue = axViewPort.MoveCamera (parCommand) ;
					break;
					}
				} // switch
			} catch ( Exception err ) {
				this.ShowException (err, Name, "MouseWheel") ;
			}
			return retValue ;
		}
		/// <summary>
		/// Ends a left press in Viewport mode. With no mouse action pending, it returns true at
		/// once.
		/// </summary>
		bool LeftUp(DiceCommand parCommand) {
			bool retValue = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						return true;
					}
					case sollalix_Launcher.Viewport : {
						DiceFace ndFace ;
						if ( ndMouse.atMouseAction == sollalix_MouseAction.None ) {
							return true;
						}
						retValue = ndMouse.LeftButtonUp () ;
						ndFace = axViewPort.ndCurrentFace ;
						// No current face gives true and ends here. A face whose position lies
						// strictly between -2 and 2 makes the camera go to it; any other position
						// shows the face info at the mouse point.
						if ( (retValue = ndFace == null) == false ) {
							if ( ndFace.atPosition > -2 && ndFace.atPosition < 2 ) {
								retValue = axViewPort.CameraFaceGoto ();
							} else {
								retValue = ShowFaceInfo(axViewPort.GetMousePosition());
							}
						}
					break;
					}
				} // switch
			} catch ( Exception err ) {
				this.ShowException (err, Name, "LeftUp") ;
			}
			return retValue ;
		}
		bool RightUp(DiceCommand parCommand) {
			bool retValue = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						// A right press (RightClick) starts a camera drag here too; the release ends it.
						ndMouse.LeftButtonUp () ;
						return true;
					}
					case sollalix_Launcher.Viewport : {
						RawPoint ptMouse ;
						// A right drag only moved the camera: its release ends it.
						if ( ndMouse.atMouseAction == sollalix_MouseAction.DragCamera ) {
							return ndMouse.LeftButtonUp () ;
						}
						if ( ndMouse.atMouseAction == sollalix_MouseAction.None ) {
							return true;
						}
						// Reached when the right press never moved (action still RightClick). A
						// face under the mouse shows its info; otherwise the desktop is hidden if
						// open, or opened at the mouse point.
						ndMouse.LeftButtonUp () ;
						ptMouse = axViewPort.GetMousePosition () ;
						if ( axViewPort.ndCurrentFace != null ) {
							retValue = ShowFaceInfo(ptMouse);
						} else if ( axDesktop.atIsOpen ) {
							axDesktop.HideDesktop () ;
						} else {
							axDesktop.ShowDesktop(ptMouse.X, ptMouse.Y) ;
						}
					break;
					}
				} // switch
			} catch ( Exception err ) {
				retValue = false;
				this.ShowException (err, Name, "RightUp") ;
			}
			return retValue ;
		} // RightUp

		/// <summary>
		/// Follows the mouse according to ndMouse.atMouseAction and returns true unless an
		/// exception occurs. Without a viewport, the point stays a default RawPoint.
		/// </summary>
		bool MouseMove(DiceCommand parCommand) {
			bool retValue = false ;
			int iDirection = 1 ;
			RawPoint ptMouse = new RawPoint();
			try {
				if ( axViewPort != null ) {
					ptMouse = axViewPort.GetMousePosition () ;
				}
				RawPoint ptCenter ;
				RawPoint ptDelta ;
				switch ( ndMouse.atMouseAction ) {
					case sollalix_MouseAction.None: {
						// With no action pending, plain hovering goes to the open desktop first,
						// else to the viewport.
						if ( axDesktop.atIsOpen ) {
							axDesktop.MouseMove (ptMouse) ;
						} else if ( axViewPort != null ) {
							axViewPort.MouseMove (ptMouse) ;
						}
						break;
					}
					case sollalix_MouseAction.DragDesktop: {
						// A released left button ends the desktop drag even if no up event
						// arrived. While it is held, the border follows the mouse.
						if ( GearMouse.IsButtonLeft() == false ) {
							ndMouse.atMouseAction = sollalix_MouseAction.None ;
						} else {
							ndMouse.DesktopPosition (axDesktop.ndDesktopBorder, ptMouse) ;
						}
						break;
					}
					case sollalix_MouseAction.RightClick:
					case sollalix_MouseAction.DragCamera: {
						if ( axViewPort == null ) {
							return true;
						}
						ptCenter = axViewPort.ParseCenter (ptMouse) ;
						ptDelta = ndMouse.DeltaCenter (ptCenter, false) ;
						// Each move drags the camera by the step since the last one; a right
						// press that moves becomes a camera drag.
						ndMouse.ndPos3DStart = ptCenter ;
						if ( ptDelta.LengthSquared > 0.0 ) {
							ndMouse.atMouseAction = sollalix_MouseAction.DragCamera ;
						}
						axViewPort.ndCamera.MoveByDrag (ptDelta) ;
						break;
					}
					// A face drag needs a squared step of at least 50, about 7.07 units. A step of
					// (6,4) gives 52 and moves a face; (5,4) gives 41 and is ignored.
					case sollalix_MouseAction.DragFace: {
						if ( axViewPort == null ) {
							return true;
						}
						ptCenter = axViewPort.ParseCenter (ptMouse) ;
						ptDelta = ndMouse.DeltaCenter (ptCenter, true) ;
						if ( ptDelta.LengthSquared < 50.0 ) {
							return true;
						}
						// A leftward step moves the face by -1, any other step by +1. The drag is
						// then ended through LeftButtonUp.
						if ( ptDelta.X < 0.0 ) {
							iDirection = -1 ;
						}
						ndScene.MoveFace (iDirection) ;
						_ = ndMouse.LeftButtonUp () ;
						break;
					}
					default : {
						break;
					}
				} // switch
				retValue = true;
			} catch ( Exception err ) {
				this.ShowException (err, Name, "MouseMove") ;
			}
			return retValue ;
		}
		/// <summary>
		/// Records the click count first, so face selection sees double clicks.
		/// </summary>
		bool LeftClick(DiceCommand parCommand) {
			bool retValue = true ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						return true;
					}
					case sollalix_Launcher.Viewport : {
						ndMouse.atClickCount = parCommand.atClickCount ;
						// While selecting faces, a click goes to the face logic. Otherwise it
						// selects a model and records the 3D start point for the drags that
						// follow; a press on a face starts its drag.
						if ( ndMouse.atMouseAction == sollalix_MouseAction.FaceSelect ) {
							ndScene.ndInteract.FaceClick (ndMouse.ndMouse) ;
						} else {
							RawPoint ptMouse = axViewPort.GetMousePosition () ;
							axViewPort.ClickSelectModel (ptMouse) ;
							ndMouse.ndPos3DStart = axViewPort.ParseCenter (ptMouse) ;
							if ( axViewPort.ndCurrentFace != null ) {
								ndMouse.atMouseAction = sollalix_MouseAction.DragFace ;
							}
						}
					break;
					}
				} // switch
			} catch ( Exception err ) {
				retValue = false;
				this.ShowException (err, Name, "LeftClick") ;
			}
			return retValue ;
		}
		/// <summary>
		/// Unlike the other mouse handlers, this one does not check atLauncher, so a right press
		/// selects the model in both modes.
		/// </summary>
		bool RightClick(DiceCommand parCommand) {
			bool retValue = true ;
			try {
				RawPoint ptMouse = axViewPort.GetMousePosition () ;
				axViewPort.ClickSelectModel (ptMouse) ;
				// A right press that moves drags the camera until the button is released (RightUp).
				ndMouse.ndPos3DStart = axViewPort.ParseCenter (ptMouse) ;
				ndMouse.atMouseAction = sollalix_MouseAction.RightClick ;
			} catch ( Exception err ) {
				retValue = false;
				this.ShowException (err, Name, "RightClick") ;
			}
			return retValue ;
		}

		FlatXamlEditor ndXamlEditor { get ; set ; }
		bool LoadXamlEditor(DiceCommand parCommand) {
			bool retValue = false ;
			try {
				if ( ndXamlEditor == null ) {
					ndXamlEditor = new FlatXamlEditor(ndRender);
					retValue = ndXamlEditor.FlatElement();
				}
			} catch ( Exception err ) {
				this.ShowException (err, Name, "LoadXamlEditor") ;
			}
			return retValue ;
		}

		/// <summary>
		/// Order matters: the desktop needs this screen, and the shop window grid must be in the
		/// content grid before anything is added to it. A failed state message init only skips
		/// placing it in the grid. If AjustScrollBar fails, the result stays the Add result;
		/// otherwise it is the joystick result.
		/// </summary>
		public bool Init() {
			bool retValue = false ;
			try {
				axDesktop = new AxisDesktop(this) ;
				ndShopWindow = new RawGrid("ShopWindow");
				retValue = ndContentGrid.Add(ndShopWindow) ;
				ndRender = ndSollaLixApp.ndRender ;
				ndStateMessage = new RawStateMessage(ndSollaLixApp.ndRender);
				if ( ndStateMessage.Init(atName, "screen_subtitle", "screen_progress") ) {
					ndStateMessage.SetToGrid(ndContentGrid);
				}
				if ( AjustScrollBar() ) {
					retValue = JoystickInit();
				}
			} catch ( Exception err ) {
				this.ShowException (err, Name, "Init") ;
			}
			return retValue ;
		}
		/// <summary>
		/// Builds the screen for one display device. Errors are shown rather than thrown, so a
		/// partly built screen can remain.
		/// </summary>
		public LandScreen(SectorScreen parRcScreen, RawDevice parDevice, LandWindow parWindow, bool parActive)
				: base(parRcScreen, parDevice, parActive) {
			try {
				ndWindow = parWindow;
				// The display's device name (\\.\DISPLAY1) is no valid element name; without its
				// backslashes and dot it is (DISPLAY1).
				ScreenArea(parDevice.atName.Replace("\\", "").Replace(".", ""));
				ndWindow.SetLndScreen(this);
				// The content grid is named "grd" plus the element name; an element named DISPLAY1
				// gives "grdDISPLAY1".
				SetContent("grd"+ this.ndElement.atName);
				ndMapKeyAction = new MapKeyAction(this);
				ndMouse = new DiceMouse();
			} catch ( Exception err ) {
				this.ShowException (err, Name, "LandScreen::Constructor") ;
			}
		}
		/// <summary>
		/// Closes sockets first, then the desktop, key map, mouse, shop window, state message and
		/// content grid. It clears the references before the base closes.
		/// </summary>
		public override void Close() {
			CloseSocket ();
			axDesktop?.Close();
			axDesktop = null;
			ndMapKeyAction?.Close();
			ndMapKeyAction = null;
			ndMouse?.Close();
			ndMouse = null;
			ndShopWindow?.Close();
			ndShopWindow = null;
			ndStateMessage?.Close();
			ndStateMessage = null;
			ndContentGrid?.Close();
			axShopWindow = null;
			ndWindow = null;
			ndScene = null;
			base.Close();
		}
	}
}
