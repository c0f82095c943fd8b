/*
 * Shows the files offered by the hyper app's HTTP edge and opens a clicked one as a project.
 * OpenRemote takes over the calling flat's element and fills its file area from a background
 * request. ExecuteAction handles clicks on the file grid by downloading the chosen file to the
 * temp folder and then opening it.
 */
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Core;
using SOLLALIX.Platform_Render;
using SOLLALIX.View_Task;
using SOLLALIX.Markup_WPF;
using System;
using SOLLALIX.Model_Command;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.View_Action;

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
		/// Keeps the element of the calling flat as this dialog's element, then fills its file area
		/// with the server's file list once it arrives.
		/// </summary>
		public bool OpenRemote(DiceCommand parCommand)
		{
			bool ax_res = false;
			try
			{
				ndElement = parCommand.GetFlat<DiceFlat>().ndElement;
				ax_res = GearAction.BackgroundAction(async () =>
				{
					try
					{
						// A null table leaves the file area unchanged. Errors inside the
						// background work are reported here, because the outer catch only covers
						// starting it.
						XamlTable lo_grid = await FileListAsync(ndHyperApp.OpenEdgeHttp(null), ndRender.scStyle, "");
						if (lo_grid != null)
							SetContent(c_flatFileArea, ndRender.CreateGrid(lo_grid), Execute);
					}
					catch (Exception ex) { this.ShowException(ex, Name, "OpenRemote"); }
				});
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
				// Clicks from anything other than the file grid are ignored and reported as
				// handled.
				if (parCommand.atSource != "GridFileList")
					return true;
				// The clicked row's file is downloaded from the server, kept in the temp folder and
				// opened as a project.
				string lo_name = GridFileName(parCommand);
				ax_res = GearAction.BackgroundAction(async () =>
				{
					try
					{
						ax_file = await ndHyperApp.OpenEdgeHttp(null).ValueBinaryAsync(lo_name);
						var lo_fileName = GearPath.PathTmp(lo_name);
						// The project is opened only if the download was written to disk.
						if (GearPath.SaveBinary(lo_fileName, ax_file))
							AxisMundi.ProjectOpen(lo_fileName);
					}
					catch (Exception ex) { this.ShowException(ex, Name, "ExecuteAction"); }
				});
			}
			catch (Exception ex)
			{
				this.ShowException(ex, Name, "ExecuteAction");
			}
			return ax_res;
		}
		/// <summary>
		/// The dialog renders with the scene's renderer and the model's launcher settings, and it
		/// registers ExecuteAction for its clicks.
		/// </summary>
		internal DialogScene(SollaLixInteract parScene) : base(parScene.ndRender, parScene.axModel.scLauncher)
		{
			ndScene = parScene;
			InitAction(this, ExecuteAction);
		}
		public override void Close()
		{
			ndScene = null;
			base.Close();
		}
	}
}
