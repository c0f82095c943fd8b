using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Render;
using SOLLALIX.View_Core;

namespace HyperCube.Program
{
	/// <summary>
	/// The program's main window, one per display, showing its screen. Once the first one is shown
	/// it starts the launcher (AxisMundi.Init); at the end of the start (Init) it brings up its
	/// screen and desktop and opens the file named on the command line.
	/// </summary>
	public class AxisMainWindow : LandWindow
	{
		private new const string Name = "AxisMainWindow";
		private LandScreen ndScreen { get; set; }
		private bool atStarted { get; set; }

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
			if (atStarted) { return; }
			atStarted = true;
			// The errors are shown on the way; a start that fails ends the program.
			if (!await AxisMundi.Init()) { LauncherExit(); }
		}

		public override bool Init(string parFileName)
		{
			bool retValue = false;
			try
			{
				if (!(ndScreen.Init() && ndScreen.axDesktop.Init())) { return retValue; }
				retValue = GearAux.Length(parFileName) == 0 || AxisMundi.ProjectOpen(parFileName);
			}
			catch (Exception err) { ShowException(err, Name, "Init"); }
			return retValue;
		}

		public override bool LauncherReset()
		{
			return AxisMundi.axScenery.ResetWorkScene();
		}

		public override bool LauncherExit()
		{
			DiceLauncher.LauncherExit(0);
			return true;
		}
	}
}
