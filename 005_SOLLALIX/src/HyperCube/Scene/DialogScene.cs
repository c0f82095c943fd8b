using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Core;
using SOLLALIX.Platform_Render;
using SOLLALIX.View_Task;
using SOLLALIX.Markup_WPF;
using System;
using SOLLALIX.Model_Command;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Model_Core;

namespace HyperCube.Scene
{
	internal class DialogScene : FlatDialog
	{
		private const string Name = "DialogScene";
		private const string c_flatFileArea = "FlatFileArea";
		private SollaLixInteract ndScene
		{
			get; set;
		}
		private LandScreen ndScreen
		{
			get { return ndScene.ndScreen; }
		}
		protected override RawStateMessage ndStateMessage
		{
			get { return ndScreen.ndStateMessage; }
		}
		private HyperApplication ndHyperApp
		{
			get { return ndScene.ndHyperApp; }
		}
		/// <summary>
		/// Keeps the element of the calling flat as this dialog's element before filling the file
		/// area.
		/// </summary>
		public bool OpenRemote(DiceCommand parCommand)
		{
			bool ax_res = false;
			try
			{
				ndElement = parCommand.GetFlat<DiceFlat>().ndElement;
				XamlTable lo_grid = null;
				if (lo_grid != null)
					ax_res = SetContent(c_flatFileArea, ndRender.CreateGrid(lo_grid), Execute);
			}
			catch (Exception ex)
			{
				this.ShowException(ex, Name, "OpenRemote");
			}
			return ax_res;
		}
		private bool ExecuteAction(DiceCommand parCommand)
		{
			var ax_res = false;
			byte[] ax_file = null;
			try
			{
				// Only clicks from the file grid list are handled. Other sources return true so
				// they pass through.
				if (parCommand.atSource != "GridFileList")
					return true;
				// Rewrapped as an AsyncCommand so the HTTP result can travel as one of its
				// parameters.
				parCommand = new AsyncCommand(parCommand);
				parCommand.ParamAdd(ndHyperApp.OpenEdgeHttp(parCommand as AsyncCommand));
				ax_res = GridFileStream((AsyncCommand)parCommand);
				var lo_fileName = GearPath.PathTmp("");
				if (GearPath.SaveBinary(lo_fileName, ax_file))
					ax_res = AxisMundi.ProjectOpen(lo_fileName);
			}
			catch (Exception ex)
			{
				this.ShowException(ex, Name, "ExecuteAction");
			}
			return ax_res;
		}
		internal DialogScene(SollaLixInteract parScene) : base(parScene.ndRender, parScene.axModel.scLauncher)
		{
			ndScene = parScene;
			InitAction(this, ExecuteAction);
		}
		/// <summary>
		/// The scene reference is dropped before the base dialog closes.
		/// </summary>
		public override void Close()
		{
			ndScene = null;
			base.Close();
		}
	}
}
