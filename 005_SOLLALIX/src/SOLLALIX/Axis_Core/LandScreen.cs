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

	public class LandScreen
		: DiceScreen {
		const string Name = "LandScreen" ;
		AxisProject axProject => AxisMundi.axProject ;
		AxisScenery axScenery => AxisMundi.axScenery ;
		internal AxisModel axModel => AxisMundi.axModel ;
		AxisWindow axWindow => AxisMundi.axWindow ;
		PlatformKeyboard ndKeyboard => axWindow.ndKeyboard ;
		public AxisViewPort axViewPort => ndScene.axViewPort ;
		public SOLLALIXLandScene ndSollaLixScene => axScenery.ndSollaLixScene ;
		internal HyperApplication ndSollaLixApp => ndSollaLixScene.ndHyperApp ;
		SollaLixInteract ndSollaLixInteract => ndSollaLixScene.ndSollaLixInteract ;
		public AxisDesktop axDesktop { get ; private set ; } = null ;
		internal LandScene ndScene { get ; private set ; }
		internal DiceMouse ndMouse { get ; private set ; }
		RawGrid ndShopWindow { get ; set ; }
		public LandWindow ndWindow { get ; private set ; }
		internal MapKeyAction ndMapKeyAction { get ; private set ; }
		LandShopWindow axShopWindow { get ; set ; }
		public RawStateMessage ndStateMessage { get ; private set ; }
		RawGrid ndContentGrid => base.ndContent as RawGrid ;
		internal string atQRCodeUri { get ; set ; }
		internal ThreadSocketServer ndServer { get ; private set ; }
		internal SectorSocket scSocket { get ; private set ; }
		/// <summary>
		/// Swallows any broadcast failure and always returns true, so entering application mode is
		/// never blocked by a missing or failing socket server.
		/// </summary>
		bool SocketSwitch() {
			try {
				ndServer?.BroadcastMessage (SocketHello()) ;
			} catch { }
			return true ;

		}
		/// <summary>
		/// The hello message names "hcApplication" in full-screen application mode and "StartMenu"
		/// in every other mode. It returns null if the server is missing or throws.
		/// </summary>
		internal SocketCommand SocketHello() {
			SocketCommand findes ;
			try {
				string lato0 = "StartMenu" ;
				if (atLauncher == sollalix_Launcher.Viewport) {
					lato0 = "hcApplication" ;
				}
				findes = scSocket.ndServer.GetHello(lato0) ;
			} catch ( Exception texro ) {
				findes = null ;
				this.ShowException (texro, Name, "SocketHello") ;
			}
			return findes ;

		}
		internal bool InitSocket(RawXml parXml, SocketStatus parSocketStatus) {
			bool findes ;
			try {
				scSocket = new SectorSocket (parXml) ;
				ndServer = new ThreadSocketServer (parSocketStatus) ;
				findes = true ;
			} catch ( Exception texro ) {
				findes = false ;
				this.ShowException (texro, Name, "InitSocket") ;
			}
			return findes ;
		}
		/// <summary>
		/// The socket is closed before the server. Both are set to null, so calling this a second
		/// time does nothing.
		/// </summary>
		internal void CloseSocket() {
			scSocket?.Close ();
			scSocket = null ;
			ndServer?.Stop();
			ndServer?.Close();
			ndServer = null ;
		}
		public RawPoint atResolution => AxisMundi.axModel.atResolution ;
		public double MaxHeight => ndContentGrid.atMaxHeight ;
		public double MaxWidth => ndContentGrid.atMaxWidth ;
		public double atHeight => ndContentGrid.atHeight ;
		public double atWidth => ndContentGrid.atWidth ;
		/// <summary>
		/// Leaves a fixed margin of 15 in height and 5 in width: for example, a 600 by 800 grid
		/// gives a 585 by 795 canvas.
		/// </summary>
		public double CanvasHeight => atHeight - 15.0 ;
		public double CanvasWidth => atWidth - 5.0 ;

		public string atLastScene { get ; private set ; }
		public sollalix_Launcher atLauncher { get ; private set ; }

		public bool Resize(ResizeCommand parCommand) {
			bool findes = false ;
			try {
				// The base screen, the shop window and the current flat are resized in that order.
				// A failure at an earlier step skips the later ones.
				if ( base.Resize (parCommand) && ndShopWindow.SizeMax(parCommand.atMaxWidth, parCommand.atMaxHeight) ) {
					findes = base.ndCurrent.Resize (parCommand) ;
				}
			} catch ( Exception texro ) {
				this.ShowException (texro, Name, "SizeMax") ;
			}
			return findes ;
		}

		internal bool SetFlat(DiceFlat parFlat) {
			bool findes = false ;
			RawElement lato0 = null ;
			try {
				base.SetCurrentFlat (parFlat) ;
				if ( parFlat != null ) {
					lato0 = parFlat.ndElement ;
				}
				findes = ShopWindowAdd (lato0) ;
			} catch ( Exception lato1 ) {
				this.ShowException (lato1, Name, "SetFlat") ;
			}
			return findes ;
		}
		internal string atJoyStick { get ; private set ; }
		internal bool JoystickInit() {
			bool findes = false ;
			try {
				atJoyStick = string.Empty ;
				// Every joystick found is started if needed and reports through JoystickEval. When
				// several are found, atJoyStick keeps the name of the last one.
				foreach ( RawJoystick value in InteropRoot.JoyStickInit(new ActionEvent(JoystickEval)) ) {
					var element = value ;
					if ( element.atStarted == false ) {
						element.AcquireStart () ;
					}
					atJoyStick = element.atName ;
				}
				findes = true ;
			} catch ( Exception texro ) {
				this.ShowException (texro, Name, "JoystickInit") ;
			}
			return findes ;
		}
		internal bool JoystickEval(DiceCommand parCommand) {
			bool findes = false ;
			try {
				// Action prefixes pick the route: "sollalix_mv." moves the mouse, "sollalix_clk." clicks,
				// and "sollalix_Key.<key>" is split on "." so the part after the first dot becomes the
				// key.
				if ( parCommand.atAction.StartsWith("sollalix_mv.")) {
					findes = GearMouseInterop.Move (parCommand) ;
				} else if ( parCommand.atAction.StartsWith("sollalix_clk.")) {
					findes = GearMouseInterop.Click (parCommand) ;
				} else if ( parCommand.atAction.StartsWith("sollalix_Key")) {
					var texro = GearAux.Split (parCommand.atAction, ".") ;
					parCommand.SetKey (texro [1]) ;
					findes = ndMapKeyAction.ViewportKeyDown (parCommand) ;
				}
			} catch ( Exception texro ) {
				this.ShowException (texro, Name, "JoystickEval") ;
			}
			return findes ;
		}
		internal bool MouseCursor(DiceCommand parCommand) {
			bool findes = false ;
			try {
				// "CurNormal" restores the default cursors. Any other action loads a PNG cursor
				// from the element's image source and keeps the arrow on the desktop border.
				if ( parCommand.atAction == "CurNormal" ) {
					axDesktop.ndDesktopBorder.SetCursor(null);
					findes = ndShopWindow.SetCursor(null);
				} else {
					axDesktop.ndDesktopBorder.SetCursor(System.Windows.Input.Cursors.Arrow) ;
					var texro = new Uri (parCommand.GetElement<RawImage>().atSource);
					findes = GearMouse.CursorPNG(ndShopWindow, GearPath.FullPath(texro.AbsolutePath)) ;
				}
			} catch ( Exception texro ) {
				this.ShowException (texro, Name, "MouseCursor") ;
			}
			return findes ;
		}
		/// <summary>
		/// The word "none" for either alignment leaves that axis as it is. Returns null if the
		/// holder cannot be found or created.
		/// </summary>
		internal RawBorder WebCamPos(string parAlignV, string parAlignH) {
			RawBorder findes ;
			try {
				findes = WebCamHolder ();
				if ( findes == null ) {
					return null;
				}
				if ( GearAux.IsEqualStr(parAlignH, "none") == false ) {
					findes.atHorizontalAlign = GearWpfElement.ParseAlignH(parAlignH) ;
				}
				if ( GearAux.IsEqualStr(parAlignV, "none") == false ) {
					findes.atVerticalAlign = GearWpfElement.ParseAlignV(parAlignV) ;
				}
			} catch ( Exception texro ) {
				findes = null ;
				this.ShowException (texro, Name, "WebCamPos") ;
			}
			return findes ;
		}

		/// <summary>
		/// Creates the holder the first time it is asked for, with a 2-unit margin and a
		/// transparent background, and reuses it afterwards.
		/// </summary>
		internal RawBorder WebCamHolder() {
			RawBorder findes ;
			try {
				RawElement lato0 = ndShopWindow ["WebCamHolder"] ;
				if ( lato0 == null ) {
					findes = new RawBorder("WebCamHolder") ;
					findes.SetMargin(2.0, 2.0, 2.0, 2.0) ;
					findes.BackgroundColor("Transparent") ;
					ndShopWindow.Add (findes) ;
				} else {
					findes = lato0.Parse<RawBorder>() ;
				}
			} catch ( Exception texro ) {
				findes = null ;
				this.ShowException (texro, Name, "WebCamHolder") ;
			}
			return findes ;
		}

		/// <summary>
		/// Stretches the holder over the whole screen, centred and tinted, so a click anywhere
		/// reaches parActClick.
		/// </summary>
		internal bool WebCamOver(ActionEvent parActClick, string parBackColor, double parOpacity) {
			bool findes = false ;
			try {
				var texro = WebCamPos("Center", "Center") ;
				texro.BackgroundColor(parBackColor, parOpacity) ;
				texro.atWidth = atWidth;
				texro.atHeight = atHeight;
				findes = texro.MouseClick(parActClick) ;
			} catch ( Exception texro ) {
				this.ShowException (texro, Name, "WebCamOver") ;
			}
			return findes ;
		}

		internal bool WebCamHide() {
			ndShopWindow ["WebCamHolder"].atWidth = 0 ;
			ndShopWindow ["WebCamHolder"].atHeight = 0 ;
			return true ;
		}

		internal void StatusLog(SocketCommand parCommand) {

		}

		/// <summary>
		/// Picks the scene background from the project, falling back to the scene's application
		/// interface, and applies the image followed by the lens colour.
		/// </summary>
		internal bool SceneBackGround() {
			bool findes = false ;
			bool texro = false ;
			try {
				string lato1  ;
				string lato2  ;
				double lato3  ;
				SectorInterface lato0 = ndScene.ndDiceProject.GetBackGround() ;
				if ( lato0 == null ) {
					lato0 = ndScene.ndHyperApp.scInterface ;
					texro = true ;
				}
				lato1 = lato0.atBackImage ;
				// A background with an empty image path falls back to the application interface's
				// image. The lens colour and opacity are still read from the chosen interface,
				// which may now be the application's.
				if ( lato1.Length == 0 ) {
					lato0 = ndSollaLixApp.scInterface ;
					lato1 = lato0.atBackImage ;
				}
				lato2 = lato0.atBackLensColor ;
				lato3 = lato0.atBackOpacity ;
				// The background is only stored in the project when it came from the fallback
				// interface. If storing it fails, nothing is drawn and false is returned.
				if ( texro && ndScene.ndDiceProject.SetBackground(lato1, lato2, lato3) == false ) {
					return findes ;
				}
				findes = SetBackGround (lato1, lato2, lato3) ;
			} catch ( Exception lato4 ) {
				this.ShowException (lato4, Name, "SceneBackGround") ;
			}
			return findes ;
		}
		/// <summary>
		/// Runs in the background. The lens is only applied after the image loads, so a failed
		/// image leaves the previous lens in place. The return value reflects scheduling, not the
		/// result of loading.
		/// </summary>
		internal bool SetBackGround(string parFileName, string parColor, double parOpacity) {
			return GearAction.BackgroundAction(async () => {
				if ( await ndWindow.SetBackImage(parFileName) ) {
					await SetBackLens(parColor, parOpacity);
				}
			});
		} // SetBackGround

		internal async Task<bool> SetBackLens(string parColor, double parOpacity) {
			bool findes = true ;
			// An empty colour means no lens; this reports success without touching the brush.
			if ( parColor.Length > 0 ) {
				findes = await GearAsync.WaitBool(ndElement.BackgroundBrush(GearWpfBrush.SolidColor(parColor, parOpacity)));
			}
			return findes ;
		}

		public bool SwitchScreen(sollalix_Launcher parLauncher) {
			bool findes = false ;
			try {
				atLauncher = parLauncher ;
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						DiceCommand lato0 = new DiceCommand(EnumLauncherAction.TabScene);
						findes = ndSollaLixInteract.SceneCommand(lato0);
						// The value from SceneCommand is overwritten, so the result only reflects
						// whether splash removal was scheduled.
						findes = GearAction.BackgroundAction(async () => await ndWindow.RemoveSplash());
						break;
					}
					case sollalix_Launcher.Viewport : {
						DiceCommand lato0 = new DiceCommand (EnumLauncherAction.hcStartMenuHide) ;
						// The steps run in order and short-circuit. The start menu is hidden, then
						// the window goes full screen, then mouse events are bound and the desktop
						// becomes the current flat. The mode is only announced if every step
						// succeeded.
						if ( ndSollaLixInteract.SceneCommand(lato0) && axWindow.FullScreen() && BindEvents() && SetFlat(axDesktop) ) {
							findes = SocketSwitch () ;
						}
						break;
					}
					default:
						break;
				} // switch
			} catch ( Exception lato1 ) {
				this.ShowException (lato1, Name, "SwitchScreen") ;
			}
			return findes ;
		}

		/// <summary>
		/// Snapshots the outgoing scene before replacing it, so atLastScene and its state can be
		/// restored later. When the new scene is inactive, it is only attached and not shown.
		/// </summary>
		internal bool SetScene(LandScene parScene, bool parActive) {
			bool findes = false ;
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
				axProject.CurScene(ndScene.atId) ;
				if ( SceneBackGround() == false ) {
					return findes;
				}
				// Slot 0 of the content grid is reserved for the viewport. It is inserted when the
				// grid is empty or slot 0 holds an unknown tag, and replaced otherwise, so the
				// viewport never piles up.
				if ( ndContentGrid.ndCount == 0 || ndContentGrid [0].atType == sollalix_MarkupTag.None ) {
					findes = ndContentGrid.Insert(0, axViewPort);
				} else {
					findes = ndContentGrid.Replace(0, axViewPort);
				}
			} catch ( Exception lato0 ) {
				this.ShowException (lato0, Name, "SetScene") ;
			}
			return findes ;
		}
		internal T FindByName<T>(string parId)
				where T : RawElement {
			return ndShopWindow.FindByName<T>(parId);
		}
		public bool CloseShopWindow() {
			bool findes = false ;
			try {
				// When no detached shop window exists, this returns true without doing anything.
				if ( (findes = axShopWindow == null) == false ) {
					findes = EjectShopWindow () ;
				}
			} catch ( Exception texro ) {
				this.ShowException (texro, Name, "CloseShopWindow") ;
			}
			return findes ;
		}
		internal bool EjectShopWindow() {
			bool findes = false ;
			try {
				// Toggles the desktop. If its border is hosted in a window, it goes back to the
				// screen's shop window grid and that window is closed. Otherwise a new shop window
				// is created on the current window, takes the border and is shown.
				if ( axDesktop.ndDesktopBorder.Parent().IsWindow() ) {
					ShopWindowAdd (axDesktop.ndDesktopBorder) ;
					axShopWindow.Close();
					axShopWindow = null;
				} else {
					axShopWindow = AxisMundi.CreateShopWindow () ;
					axShopWindow.Init (axWindow.ndCurrent, axDesktop.ndDesktopBorder) ;
					axShopWindow.Show () ;
				}
				findes = true;
			} catch ( Exception texro ) {
				this.ShowException (texro, Name, "EjectShopWindow") ;
			}
			return findes ;
		}

		bool ShopWindowAdd(RawElement parElement) {
			return ndShopWindow.Add(parElement);
		} // ShopWindowAdd

		/// <summary>
		/// Opens the desktop if it is closed, then opens launcher menu 2 on it.
		/// </summary>
		bool ShowDesktopHelp() {
			bool lato0 = false ;
			try {
				if ( axDesktop.atIsOpen == false ) {
					axDesktop.ShowDesktop () ;
				}
				lato0 = ndSollaLixInteract.ndEvaluator.LauncherMenu (2) ;
			} catch ( Exception texro ) {
				this.ShowException (texro, Name, "ShowDesktopHelp") ;
			}
			return lato0 ;
		} // ShowDesktopHelp

		bool ShowDesktop() {
			bool findes = false ;
			if ( (findes = axDesktop.atIsOpen) == false ) {
				findes = ToggleDesktop () ;
			}
			return findes ;
		} // ShowDesktop

		bool ToggleDesktop() {
			bool findes = false ;
			if ( axDesktop.atIsOpen ) {
				findes = axDesktop.HideDesktop () ;
			} else {
				findes = axDesktop.ShowDesktop () ;
			}
			return findes ;
		} // ToggleDesktop

		/// <summary>
		/// Always returns false, even when the face info is shown.
		/// </summary>
		bool ShowFaceInfo(RawPoint parPoint) {
			bool findes = false ;
			try {
				RawPoint lato0 = axViewPort.ClickSelectModel(parPoint);
				ndScene.ndInteract.FaceInfo(lato0);
				ndScene.ndInteract.ShowDesktop(parPoint);
			} catch ( Exception texro ) {
				this.ShowException (texro, Name, "ShowFaceInfo") ;
			}
			return findes ;
		} // ShowFaceInfo
		/// <summary>
		/// In editor and local modes, plain keys are never handled here. In application mode, Enter
		/// and Space go to an open web browser flat first, and focused input fields keep the
		/// navigation keys.
		/// </summary>
		public override bool KeyDown(DiceCommand parCommand) {
			bool findes = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						findes = false;
					break;
					}
					case sollalix_Launcher.Viewport : {
						switch ( parCommand.atKey ) {
							case sollalix_Key.Enter:
							case sollalix_Key.Oem5 : {
								 if ( axDesktop.atIsOpen ) {
									 if ( axDesktop.ndCurrent is FlatWebBrowser texro ) {
										 findes = texro.KeyDown (parCommand) ;
										 break;
									 }
								 }
								 if ( ndKeyboard.IsFocusInput() ) {
									 break;
								 }
								 findes = ToggleDesktop () ;
								 break;
							 }
							case sollalix_Key.Escape : {
								 // Escape opens help when the desktop is closed. It only closes
								 // the desktop when no flat is current, so an open flat keeps the
								 // key.
								 if ( axDesktop.atIsOpen == false ) {
									 findes = ShowDesktopHelp () ;
									 break;
								 }
								 if ( axDesktop.ndCurrent != null ) {
									 break;
								 }
								 findes = axDesktop.HideDesktop () ;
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
								 axViewPort.SelectFace (0) ;
								 ndScene.ndInteract.FaceEdit () ;
								 break;
							 }
							// Tab is swallowed on purpose so it never reaches the viewport.
							case sollalix_Key.Tab : {
								 break;
							 }
							case sollalix_Key.Left :
							case sollalix_Key.Right :
							case sollalix_Key.Up :
							case sollalix_Key.Down :
							case sollalix_Key.Insert :
							default : {
								 findes = ndMapKeyAction.ViewportFocusKey (parCommand) ;
								 break;
							 }
						} // switch
					break;
					}
				} // switch
			} catch ( Exception lato0 ) {
				this.ShowException (lato0, Name, "KeyDown") ;
			}
			return findes ;
		}

		public bool KeyDownFN(DiceCommand parCommand) {
			bool findes = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						switch ( parCommand.atKey ) {
							case sollalix_Key.F5: {
								findes = axWindow.ToggleScreen ();
								break;
							}
							case sollalix_Key.F12: {
								findes = true;
								// Ctrl+Shift+F12 copies the page template. F12 and every other
								// function key count as handled in these modes.
								if ( parCommand.atKeyCtrl && parCommand.atKeyShift ) {
									GearClipboard.SetCleanText(XamlConstant.atPageTemplate);
								}
								break;
							}
							default: {
								findes = true;
								break;
							}
						} // switch
					break;
					}
					case sollalix_Launcher.Viewport : {
						switch ( parCommand.atKey ) {
							case sollalix_Key.F3: {
								findes = ShowDesktopHelp();
								break;
							}
							case sollalix_Key.F6: {
								if ( ShowDesktop() ) {
									GridViewport lato0 = axViewPort.GetSpaceTable().ndDiceGrid;
									// F6 opens the desktop and shows the viewport's flat view
									// there, but only if the viewport grid refills its rows and
									// builds its flat.
									if ( lato0.ActionViewport(new DiceCommand(hcFormButton.hcPromptSearch)) ) {
										axDesktop.SetFlat(lato0);
									} // viewport
								}
								findes = true;
								break;
							}
							case sollalix_Key.F9: {
								findes = LoadXamlEditor (parCommand);
								break;
							}
							case sollalix_Key.F10: {
								RawElement lato0 ;
								// Shift+F10 copies the whole desktop border as XAML; plain F10
								// copies only the viewer grid.
								if ( parCommand.atKeyShift ) {
									lato0 = axDesktop.ndDesktopBorder ;
								} else
								{
									lato0 = axDesktop.ndDesktopViewerGrid ;
								}
								GearClipboard.SetCleanText(lato0.XamlSave());
								break;
							}
							case sollalix_Key.F5: {
								findes = axWindow.ToggleScreen ();
								break;
							}
							default: {
								if ( axDesktop.atIsOpen ) {
									findes = ndMapKeyAction.ViewportKeyDown (parCommand) ;
								}
								break;
							}
						} // switch
					break;
					}
				} // switch
			} catch ( Exception lato1 ) {
				this.ShowException (lato1, Name, "KeyDownFN") ;
			}
			return findes ;
		}
		public bool KeyDownCtrl(DiceCommand parCommand) {
			bool findes = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						if ( parCommand.atKey == sollalix_Key.Tab ) {
							findes = ndSollaLixInteract.KeyDown (parCommand) ;
						} else if ( ndKeyboard.IsFocusInput() == false ) {
							findes = true;
						}
					break;
					}
					case sollalix_Launcher.Viewport : {
						switch ( parCommand.atKey ) {
							case sollalix_Key.Oem3: {
								findes = ndSollaLixInteract.ndEvaluator.DialogSaveSession () ;
								break;
							}
							case sollalix_Key.Tab: {
								if ( axDesktop.atIsOpen ) {
									findes = axDesktop.SelectTab (parCommand.atKeyShift) ;
								}
								break;
							}
							case sollalix_Key.OemPlus:
							case sollalix_Key.OemMinus: {
								if ( axDesktop.atIsOpen ) {
									findes = axDesktop.Zoom (parCommand.atKey) ;
								}
								break;
							}
							case sollalix_Key.OemOpenBrackets:
							case sollalix_Key.Oem6: {
								if ( axDesktop.atIsOpen ) {
									findes = axDesktop.Zoom (parCommand.atKey) ;
								}
								break;
							}
							case sollalix_Key.L: {
								if ( axDesktop.atIsOpen ) {
									findes = axDesktop.Zoom (parCommand.atKey) ;
								}
								break;
							}
							default : {
								// This result is overwritten by the desktop's own key handling, so
								// only that result is returned.
								if ( ndKeyboard.IsFocusInput() == false ) {
									findes = true;
								}
								findes = axDesktop.KeyDown (parCommand) ;
							break;
							}
						} // switch
					break;
					}
				} // switch
			} catch ( Exception lato0 ) {
				this.ShowException (lato0, Name, "KeyDownCtrl") ;
			}
			return findes ;
		}
		public bool KeyDownAlt(DiceCommand parCommand) {
			bool findes = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						findes = true;
					break;
					}
					case sollalix_Launcher.Viewport : {
						_ = parCommand.atKey ;
						if ( axDesktop.atIsOpen ) {
							if ( parCommand.atKeyShift ) {
								// Alt+Shift with a direction key moves the open desktop; a zero
								// result means no direction key is down.
								sollalix_Key lato0 = ndKeyboard.IsDirectionKey () ;
								if ( lato0 != 0 ) {
									findes = axDesktop.ndDesktopState.TogglePosition(lato0);
								}
							} else {
								findes = ndMapKeyAction.ViewportKeyDown (parCommand) ;
							}
						} else {
							findes = ndMapKeyAction.ViewportKeyDown (parCommand) ;
						}
					break;
					}
				} // switch
			} catch ( Exception lato1 ) {
				this.ShowException (lato1, Name, "KeyDownAlt") ;
			}
			return findes ;
		}
		internal bool BindEvents() {
			bool findes = false ;
			try {
				ndContent.MouseClick(new ActionEvent(LeftClick), new ActionEvent(RightClick));
				ndContent.MouseUp(new ActionEvent(LeftUp), new ActionEvent(RightUp));
				ndContent.MouseWheel(new ActionEvent(MouseWheel));
				ndContent.MouseMove(new ActionEvent(MouseMove));
				findes = true ;
			} catch ( Exception texro ) {
				this.ShowException (texro, Name, "BindEvents") ;
			}
			return findes ;
		} // BindEvents

		bool MouseWheel(DiceCommand parCommand) {
			bool findes = false ;
			bool texro = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						return true;
					}
					case sollalix_Launcher.Viewport : {
						if ( parCommand.atAction != "ShopWindow" ) {
							if ( parCommand.atAction == "BrowserPanel" || GearMouse.CaptureComboBox() || GearMouse.IsParentScrollViewer(parCommand.GetElement())) {
								parCommand.atAction = "wheel_scroll" ;
								texro = true;
							}
						}
						// A wheel over the browser panel, an open combo box or a scroll viewer
						// scrolls that control. It only moves the camera when Alt is held. When
						// this returns false, the scroll is left to the control.
						if ( texro && ndKeyboard.IsKeyAlt() == false ) {
							return false;
						}
						hcCameraMove lato0 ;
						// Ctrl takes precedence over Shift: Ctrl zooms, Shift moves forward, and a
						// plain wheel moves vertically.
						if ( parCommand.atKeyCtrl ) {
							lato0 = hcCameraMove.CameraMoveZoom ;
						} else if ( parCommand.atKeyShift ) {
							lato0 = hcCameraMove.CameraMoveForward ;
						} else {
							lato0 = hcCameraMove.CameraMoveVertical ;
						}
						parCommand.SetAction (lato0) ;
						findes = axViewPort.MoveCamera (parCommand) ;
					break;
					}
				} // switch
			} catch ( Exception lato1 ) {
				this.ShowException (lato1, Name, "MouseWheel") ;
			}
			return findes ;
		}
		bool LeftUp(DiceCommand parCommand) {
			bool findes = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						return true;
					}
					case sollalix_Launcher.Viewport : {
						DiceFace lato0 ;
						// A release with no mouse action pending is ignored. This stops a
						// button-up that follows a completed face drag from acting a second time.
						if ( ndMouse.atMouseAction == sollalix_MouseAction.None ) {
							return true;
						}
						findes = ndMouse.LeftButtonUp () ;
						lato0 = axViewPort.ndCurrentFace ;
						if ( (findes = lato0 == null) == false ) {
							// Faces at positions -1, 0 and 1 are near enough for the camera to fly
							// to them; faces at position 2 or beyond, or -2 or below, show their
							// info and the desktop instead.
							if ( lato0.atPosition > -2 && lato0.atPosition < 2 ) {
								findes = axViewPort.CameraFaceGoto ();
							} else {
								findes = ShowFaceInfo(axViewPort.GetMousePosition());
							}
						}
					break;
					}
				} // switch
			} catch ( Exception lato1 ) {
				this.ShowException (lato1, Name, "LeftUp") ;
			}
			return findes ;
		}
		bool RightUp(DiceCommand parCommand) {
			bool findes = false ;
			try {
				switch ( atLauncher ) {
					case sollalix_Launcher.lcEditor : {
						// A right press (RightClick) starts a camera drag here too; the release ends it.
						ndMouse.LeftButtonUp () ;
						return true;
					}
					case sollalix_Launcher.Viewport : {
						RawPoint lato0 ;
						// A right drag only moved the camera: its release ends it.
						if ( ndMouse.atMouseAction == sollalix_MouseAction.DragCamera ) {
							return ndMouse.LeftButtonUp () ;
						}
						if ( ndMouse.atMouseAction == sollalix_MouseAction.None ) {
							return true;
						}
						ndMouse.LeftButtonUp () ;
						lato0 = axViewPort.GetMousePosition () ;
						if ( axViewPort.ndCurrentFace != null ) {
							findes = ShowFaceInfo(lato0);
						} else if ( axDesktop.atIsOpen ) {
							axDesktop.HideDesktop () ;
						} else {
							axDesktop.ShowDesktop(lato0.X, lato0.Y) ;
						}
					break;
					}
				} // switch
			} catch ( Exception lato1 ) {
				findes = false;
				this.ShowException (lato1, Name, "RightUp") ;
			}
			return findes ;
		} // RightUp

		bool MouseMove(DiceCommand parCommand) {
			bool findes = false ;
			int topnw = 1 ;
			RawPoint findes2 = new RawPoint();
			try {
				if ( axViewPort != null ) {
					findes2 = axViewPort.GetMousePosition () ;
				}
				RawPoint lato0 ;
				RawPoint lato1 ;
				switch ( ndMouse.atMouseAction ) {
					case sollalix_MouseAction.None: {
						// With no drag in progress, the open desktop takes the hover position
						// before the viewport does.
						if ( axDesktop.atIsOpen ) {
							axDesktop.MouseMove (findes2) ;
						} else if ( axViewPort != null ) {
							axViewPort.MouseMove (findes2) ;
						}
						break;
					}
					case sollalix_MouseAction.DragDesktop: {
						// If the left button is released outside this control, the desktop move
						// ends on the next mouse move.
						if ( GearMouse.IsButtonLeft() == false ) {
							ndMouse.atMouseAction = sollalix_MouseAction.None ;
						} else {
							ndMouse.DesktopPosition (axDesktop.ndDesktopBorder, findes2) ;
						}
						break;
					}
					case sollalix_MouseAction.RightClick:
					case sollalix_MouseAction.DragCamera: {
						if ( axViewPort == null ) {
							return true;
						}
						lato0 = axViewPort.ParseCenter (findes2) ;
						lato1 = ndMouse.DeltaCenter (lato0, false) ;
						// Each move drags the camera by the step since the last one; a right
						// press that moves becomes a camera drag.
						ndMouse.ndPos3DStart = lato0 ;
						if ( lato1.LengthSquared > 0.0 ) {
							ndMouse.atMouseAction = sollalix_MouseAction.DragCamera ;
						}
						axViewPort.ndCamera.MoveByDrag (lato1) ;
						break;
					}
					case sollalix_MouseAction.DragFace: {
						if ( axViewPort == null ) {
							return true;
						}
						lato0 = axViewPort.ParseCenter (findes2) ;
						lato1 = ndMouse.DeltaCenter (lato0, true) ;
						// Ignores drags shorter than about 7 units (a squared length under 50), so
						// a slightly shaky click does not flip faces. The sign of X picks the
						// direction: -1 for a leftward drag, 1 otherwise.
						if ( lato1.LengthSquared < 50.0 ) {
							return true;
						}
						if ( lato1.X < 0.0 ) {
							topnw = -1 ;
						}
						ndScene.MoveFace (topnw) ;
						// Ending the drag after a single MoveFace makes one drag gesture step
						// exactly one face, however far the mouse keeps moving.
						_ = ndMouse.LeftButtonUp () ;
						break;
					}
					default : {
						break;
					}
				} // switch
				findes = true;
			} catch ( Exception lato2 ) {
				this.ShowException (lato2, Name, "MouseMove") ;
			}
			return findes ;
		}
		bool LeftClick(DiceCommand parCommand) {
			bool findes = true ;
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
							RawPoint lato0 = axViewPort.GetMousePosition () ;
							axViewPort.ClickSelectModel (lato0) ;
							ndMouse.ndPos3DStart = axViewPort.ParseCenter (lato0) ;
							if ( axViewPort.ndCurrentFace != null ) {
								ndMouse.atMouseAction = sollalix_MouseAction.DragFace ;
							}
						}
					break;
					}
				} // switch
			} catch ( Exception lato1 ) {
				findes = false;
				this.ShowException (lato1, Name, "LeftClick") ;
			}
			return findes ;
		}
		bool RightClick(DiceCommand parCommand) {
			bool findes = true ;
			try {
				RawPoint lato0 = axViewPort.GetMousePosition () ;
				axViewPort.ClickSelectModel (lato0) ;
				// A right press that moves drags the camera until the button is released (RightUp).
				ndMouse.ndPos3DStart = axViewPort.ParseCenter (lato0) ;
				ndMouse.atMouseAction = sollalix_MouseAction.RightClick ;
			} catch ( Exception lato1 ) {
				findes = false;
				this.ShowException (lato1, Name, "RightClick") ;
			}
			return findes ;
		}

		FlatXamlEditor ndXamlEditor { get ; set ; }
		bool LoadXamlEditor(DiceCommand parCommand) {
			bool findes = false ;
			try {
				// The editor is created only once. Later calls return false and leave the existing
				// editor untouched.
				if ( ndXamlEditor == null ) {
					ndXamlEditor = new FlatXamlEditor(ndRender);
					findes = ndXamlEditor.FlatElement();
				}
			} catch ( Exception texro ) {
				this.ShowException (texro, Name, "LoadXamlEditor") ;
			}
			return findes ;
		}

		/// <summary>
		/// The order matters: the shop window must be in the content grid before joysticks start,
		/// and the state message needs the application renderer. Joysticks are only set up if the
		/// scroll bar adjustment succeeds.
		/// </summary>
		public bool Init() {
			bool findes = false ;
			try {
				axDesktop = new AxisDesktop(this) ;
				ndShopWindow = new RawGrid("ShopWindow");
				findes = ndContentGrid.Add(ndShopWindow) ;
				ndRender = ndSollaLixApp.ndRender ;
				ndStateMessage = new RawStateMessage(ndSollaLixApp.ndRender);
				if ( ndStateMessage.Init(atName, "screen_subtitle", "screen_progress") ) {
					ndStateMessage.SetToGrid(ndContentGrid);
				}
				if ( AjustScrollBar() ) {
					findes = JoystickInit();
				}
			} catch ( Exception texro ) {
				this.ShowException (texro, Name, "Init") ;
			}
			return findes ;
		}
		/// <summary>
		/// Links the window back to this screen before the content grid named "grd" plus the
		/// element name is set. Key and mouse helpers are created last.
		/// </summary>
		public LandScreen(SectorScreen parRcScreen, RawDevice parDevice, LandWindow parWindow, bool parActive)
				: base(parRcScreen, parDevice, parActive) {
			try {
				ndWindow = parWindow;
				// The display's device name (\\.\DISPLAY1) is no valid element name; without its
				// backslashes and dot it is (DISPLAY1).
				ScreenArea(parDevice.atName.Replace("\\", "").Replace(".", ""));
				ndWindow.SetLndScreen(this);
				SetContent("grd"+ this.ndElement.atName);
				ndMapKeyAction = new MapKeyAction(this);
				ndMouse = new DiceMouse();
			} catch ( Exception lato0 ) {
				this.ShowException (lato0, Name, "LandScreen::Constructor") ;
			}
		}
		/// <summary>
		/// Sockets are closed first, then owned parts are released and set to null. The base class
		/// is closed last, after everything it hosts has been released.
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
