using System;
using System.Windows.Input;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_Enum;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Render;
using SOLLALIX.View_Core;

namespace HyperCube.Program
{
	/// <summary>
	/// The program's main window, one per display, showing its screen. Once the first one is shown
	/// it starts the launcher (AxisMundi.Init); at the end of the start (Init) it brings up its
	/// screen and desktop, shows the start menu and opens the file or link named on the command
	/// line. Its keys go to the screen by modifier.
	/// </summary>
	public class AxisMainWindow : LandWindow
	{
		private new const string Name = "AxisMainWindow";
		private LandScreen ndScreen { get; set; }
		private bool atStarted { get; set; }

		#region init

		public override void SetLndScreen(DiceScreen parScreen)
		{
			ndScreen = (LandScreen)parScreen;
			Content = ndScreen.ndElement.fwElement;
		}

		/// <summary>
		/// The launcher application's render, once the scenery holds it.
		/// </summary>
		public override PlatformRender GetSollaLixRender()
		{
			return AxisMundi.axScenery == null ? null : ndScreen.ndSollaLixScene.ndHyperApp.ndRender;
		}

		protected override async void OnContentRendered(EventArgs e)
		{
			base.OnContentRendered(e);
			if (atStarted)
			{
				return;
			}
			atStarted = true;
			// The errors are shown on the way; a start that fails ends the program.
			if (!await AxisMundi.Init())
			{
				LauncherExit();
			}
		}

		public override bool Init(string parFileName)
		{
			bool retValue = false;
			try
			{
				if (!(ndScreen.Init() && ndScreen.axDesktop.Init() && ndScreen.SwitchScreen(sollalix_Launcher.lcEditor)))
				{
					return retValue;
				}
				// From here the screen follows the window's size, which the full screen reads (ndSize).
				ndSize = new RawPoint(ActualWidth, ActualHeight);
				SizeChanged += (sender, e) => WindowResize(e.NewSize.Width, e.NewSize.Height);
				retValue = GearAux.Length(parFileName) == 0 || OpenLink(parFileName);
			}
			catch (Exception err)
			{
				ShowException(err, Name, "Init");
			}
			return retValue;
		}

		/// <summary>
		/// A sollalix:// link starts the scene it names; a path given as file:// (EvalLineArgs)
		/// opens its project.
		/// </summary>
		private bool OpenLink(string parLink)
		{
			if (GearPath.IsSollaLixProtocol(parLink))
			{
				return ndScreen.ndSollaLixScene.ndInteract.AddWorkScene(AxisMundi.ProtocolUrl(parLink));
			}
			return AxisMundi.ProjectOpen(parLink.Substring("file://".Length));
		}

		/// <summary>
		/// A link forwarded by a second copy: the window comes to the front and opens it.
		/// </summary>
		public override bool InitProtocol(string parProtocol)
		{
			return base.InitProtocol(parProtocol) && GearDispatcher.SendAction(() => OpenLink(parProtocol));
		}

		#endregion
		#region keys

		/// <summary>
		/// Function keys, then Ctrl, then Alt combinations, then plain keys go to the screen; with
		/// Alt held WPF names the key in SystemKey.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			PlatformKeyboard ndKeyboard = GearViewCore.ndKeyboard;
			DiceCommand ndCommand = new DiceCommand(GearKeyboard.ParseKey(e.Key == Key.System ? e.SystemKey : e.Key));
			if (ndKeyboard.IsFNKey(ndCommand.atKey))
			{
				e.Handled = ndScreen.KeyDownFN(ndCommand);
			}
			else if (ndCommand.atKeyCtrl)
			{
				e.Handled = ndScreen.KeyDownCtrl(ndCommand);
			}
			else if (ndCommand.atKeyAlt)
			{
				e.Handled = ndScreen.KeyDownAlt(ndCommand);
			}
			else
			{
				e.Handled = ndScreen.KeyDown(ndCommand);
			}
		}

		#endregion
		#region exit

		public override bool LauncherReset()
		{
			return AxisMundi.axScenery.ResetWorkScene();
		}

		public override bool LauncherExit()
		{
			DiceLauncher.LauncherExit(0);
			return true;
		}

		#endregion
	}
}
