using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_2D;
using SOLLALIX.View_Control;

namespace HyperCube.Scene
{
	/// <summary>
	/// The configuration page: the default user's settings (culture, mode, browser, update...)
	/// shown in the FlatConfig interface, and saved back to the user file on apply.
	/// </summary>
	public class ConfigWorkScene : DiceFlat
	{
		private const string Name = "ConfigWorkScene";
		private const string c_flatconfig = "FlatConfig";
		private LandScene ndLandScene { get; set; }
		private FileUser ndDefaultUser => ndLandScene.axModel.ndDefaultUser;
		private RawPanelKeyValue ndPanel { get; set; }

		/// <summary>
		/// Builds the page and fills its inputs with the user's values.
		/// </summary>
		public bool FlatElement()
		{
			bool retValue = false;
			try
			{
				if (!FlatElement(c_flatconfig, sollalix_Flat.Dialog)) { return retValue; }
				ndPanel = new RawPanelKeyValue(ndElement);
				ndPanel.Update(ndDefaultUser);
				retValue = ndElement.MouseClick(new ActionEvent(ExecuteConfig), null);
			}
			catch (Exception err) { ShowException(err, Name, "FlatElement"); }
			return retValue;
		}

		/// <summary>
		/// The Apply button saves the inputs into the user file.
		/// </summary>
		private bool ExecuteConfig(DiceCommand parCommand)
		{
			if (parCommand.atAction != "Apply") { return true; }
			ndDefaultUser.Update(ndPanel, ndPanel.ArrayKey());
			return ndDefaultUser.Save();
		}

		public ConfigWorkScene(LandScene parLandScene, DiceRender parRender) : base(parRender)
		{
			ndLandScene = parLandScene;
		}
	}
}
