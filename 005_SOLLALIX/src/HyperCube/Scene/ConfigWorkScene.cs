using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Const;
using SOLLALIX.View_Control;

namespace HyperCube.Scene
{
	/// <summary>
	/// The configuration page of a scene menu: the launcher's own config page (FlatLauncherConfig:
	/// version, language, remote control, hotspot, joystick, firewall rules, update check), built
	/// and answered by FlatScktServer.
	/// </summary>
	public class ConfigWorkScene : DiceFlat
	{
		private const string Name = "ConfigWorkScene";

		/// <summary>
		/// Builds the page; its clicks go to the FlatScktServer that built it.
		/// </summary>
		public bool FlatElement()
		{
			bool retValue = false;
			try
			{
				FlatScktServer ndSckt = new FlatScktServer(ndRender);
				if (!ndSckt.Init()) { return retValue; }
				retValue = FlatElement(ndSckt.ndElement, sollalix_Flat.Dialog);
			}
			catch (Exception err) { ShowException(err, Name, "FlatElement"); }
			return retValue;
		}

		public ConfigWorkScene(LandScene parLandScene, DiceRender parRender) : base(parRender)
		{
		}
	}
}
