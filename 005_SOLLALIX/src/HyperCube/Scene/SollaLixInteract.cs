using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_Const;
using SOLLALIX.Internal;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.View_Control;

namespace HyperCube.Scene
{
	/// <summary>
	/// The launcher's own scene: its start menu, tabs and menus (through its SceneEvaluator), the
	/// shared file table, and the scenes it starts.
	/// </summary>
	public class SollaLixInteract : InteractWorkScene
	{
		private const string Name = "SollaLixInteract";

		internal new SceneEvaluator ndEvaluator => base.ndEvaluator as SceneEvaluator;

		/// <summary>
		/// The project's file table, shared by every scene. A new or reset project's data gets it
		/// from the launcher's application XML the first time it is asked for.
		/// </summary>
		public TableFile ndTableFile => rcData.ValueAs<TableFile>(TableFile.c_id) ?? (TableFile)rcData.Add(new TableFile(ndHyperApp.scTable[TableFile.c_id]));

		public string GetStringTable(hcStringTable parKey, params object[] parArgs)
		{
			return ndHyperApp.GetString(parKey, parArgs);
		}

		public override bool Init()
		{
			return Init(new SceneEvaluator(this)) && ndEvaluator.Init();
		}

		/// <summary>
		/// The launcher's actions: show the scenes' tab, hide the start menu, check the package, and
		/// the launcher menu of the travel button.
		/// </summary>
		public override bool SceneCommand(DiceCommand parCommand)
		{
			switch (parCommand.TestAction<EnumLauncherAction>())
			{
				case EnumLauncherAction.TabScene: return ndEvaluator.StartMenuShow(SceneEvaluator.c_New);
				case EnumLauncherAction.hcStartMenuHide: return ndEvaluator.StartMenuHide();
				case EnumLauncherAction.hcLauncherDeploy: return ndEvaluator.CreateDeploy(parCommand);
				case EnumLauncherAction.tbarTravl: return ndEvaluator.LauncherMenu(SceneEvaluator.c_New);
				default: return base.SceneCommand(parCommand);
			}
		}

		public override bool KeyDown(DiceCommand parCommand)
		{
			return ndEvaluator.KeyDown(parCommand);
		}

		/// <summary>
		/// Switching back to the launcher needs no dialog.
		/// </summary>
		public override FlatDialog ShiftScene(DiceCommand parCommand)
		{
			return null;
		}

		/// <summary>
		/// Starts the scene the command names beside the current ones; its dialog, if it asks for
		/// one, is shown.
		/// </summary>
		public bool AddWorkScene(DiceCommand parCommand)
		{
			bool retValue = false;
			try
			{
				FlatDialog ndDialog = axScenery.ProjectStart(parCommand);
				retValue = ndDialog == null || ndEvaluator.SetShopWindow(ndDialog);
			}
			catch (Exception err) { ShowException(err, Name, "AddWorkScene"); }
			return retValue;
		}

		public DiceCommand ProtocolUrl(string parUrl)
		{
			return AxisMundi.ProtocolUrl(parUrl);
		}

		/// <summary>
		/// The list of the remote server's projects, in the command's flat.
		/// </summary>
		public bool OpenRemote(DiceCommand parCommand)
		{
			return new DialogScene(this).OpenRemote(parCommand);
		}

		public FlatLauncherMenu LauncherMenuInit()
		{
			FlatLauncherMenu ndMenu = new FlatLauncherMenu(ndRender);
			return ndMenu.FlatElement(SceneEvaluator.c_New) ? ndMenu : null;
		}

		/// <summary>
		/// Back to the start: dialogs closed, the start menu on its first tab.
		/// </summary>
		public bool Reset()
		{
			CloseDlgNew();
			return ndEvaluator.StartMenuShow(SceneEvaluator.c_New);
		}

		public override void Close()
		{
			ndEvaluator?.Close();
			base.Close();
		}
	}
}
