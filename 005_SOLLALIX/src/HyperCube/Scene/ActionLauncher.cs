/*
 * Shows launcher tiles as one row in this flat's element and handles clicks on them.
 * ElementProjectNew fills the row with every registered launcher link. ElementSwitchTo fills it
 * with the project's other work scenes plus an add tile. Each of them records in atSource which
 * screen it built before ElementLink draws the row. ExecuteAction reads the clicked command's
 * atSource: for new-project and add-scene clicks it asks the evaluator for a work scene dialog and
 * places it, and otherwise it switches scene or opens the add-scene screen. ndElementBack holds
 * the element that hcFlatBack puts back when the dialog's back action runs.
 */
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Internal;
using SOLLALIX.View_Core;
using SOLLALIX.View_Control;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Platform;
using SOLLALIX.Model_Xml;
using SOLLALIX.Cube_AppXml;
using System;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Collection;

namespace HyperCube.Scene
{
	internal class ActionLauncher : DiceFlat
	{
		private const string Name = "ActionLauncher";
		/// <summary>
		/// Values kept in atSource; ExecuteAction compares the command's atSource against these
		/// same names.
		/// </summary>
		public const string c_projectnew = "AreaProjectNew";
		internal const string c_sceneadd = "AreaSceneAdd";
		internal const string c_sceneswitch = "AreaSceneSwitch";
		/// <summary>
		/// Id of the add tile, used both as that tile's link id and as the click action
		/// ExecuteAction checks for.
		/// </summary>
		private const string c_hctbadd = "hctbAddScene";
		private AxisProject axProject
		{
			get { return AxisMundi.axProject; }
		}
		private AxisScenery axScenery
		{
			get { return AxisMundi.axScenery; }
		}
		private SOLLALIXLandScene ndSollaLixScene
		{
			get { return axScenery.ndSollaLixScene; }
		}
		private SollaLixInteract ndSollaLixInteract
		{
			get { return ndSollaLixScene.ndInteract; }
		}
		private MarkupCore axMarkup
		{
			get { return AxisMundi.axMarkup; }
		}
		private LandWindow ndCurWindow
		{
			get { return AxisMundi.axWindow.ndCurrent; }
		}
		private string atSource
		{
			get; set;
		}
		private FlatLauncher ndLauncher
		{
			get; set;
		}
		private SceneEvaluator ndEvaluator
		{
			get { return ndLauncher.ndEvaluator; }
		}
		private LandScreen ndScreen
		{
			get { return ndEvaluator.ndScreen; }
		}
		/// <summary>
		/// Tabbed flat that receives the add-scene dialog. ElementSwitchTo sets it only when the
		/// command's flat is tabbed, and ElementProjectNew sets it when reached from the add tile.
		/// </summary>
		private FlatTabbed ndFlatTab
		{
			get; set;
		}
		private RawElement ndElementBack
		{
			get; set;
		}
		internal void SetElementBack(RawElement parElement)
		{
			ndElementBack = parElement;
		}
		/// <summary>
		/// Runs when the add tile is clicked. The launcher tab opens its new-project screen for
		/// ndFlatTab, and only if that succeeds are clicks on ndFlatTab's content routed to
		/// ExecuteAction.
		/// </summary>
		private bool hctbAddScene(DiceCommand parCommand)
		{
			bool ax_res = false;
			try
			{
				parCommand.SetFlat(ndFlatTab);
				if (ndLauncher.ndFlatLauncherTab.hcLauncherTabNew(parCommand))
					ax_res = ndFlatTab.GetContent().MouseClick(new ActionEvent(ExecuteAction));
			}
			catch (Exception ex)
			{
				ShowException(ex, Name, c_hctbadd);
			}
			return ax_res;
		}
		public bool RunUpdate(DiceCommand parCommand)
		{
			bool ax_res = false;
			try
			{
				GearMessageBox.InformationBox("Este recurso será implementado em breve");
				ax_res = true;
			}
			catch (Exception ex)
			{
				ShowException(ex, Name, "RunUpdate");
			}
			return ax_res;
		}
		public bool RunIntegrity(DiceCommand parCommand)
		{
			bool ax_res = false;
			try
			{
				parCommand.SetAction(EnumLauncherAction.hcLauncherDeploy);
				ax_res = ndSollaLixScene.ndInteract.SceneCommand(parCommand);
			}
			catch (Exception ex)
			{
				ShowException(ex, Name, "RunIntegrity");
			}
			return ax_res;
		}
		/// <summary>
		/// Back action given to each work scene dialog. It restores ndElementBack into the same
		/// flat ExecuteAction used, chosen by this launcher's atSource rather than the command's.
		/// </summary>
		public bool hcFlatBack(DiceCommand parCommand)
		{
			bool ax_res = false;
			try
			{
				if (atSource == c_projectnew)
					ax_res = ndLauncher.ndFlatLauncherTab.SetContent(ndElementBack);
				else
					ax_res = ndFlatTab.SetContent(ndElementBack);
			}
			catch (Exception ex)
			{
				ShowException(ex, Name, "hcFlatBack");
			}
			return ax_res;
		}
		public bool LauncherOpenLocal(DiceCommand parCommand)
		{
			return ndEvaluator.DialogLocalOpen();
		}
		public bool LauncherOpenRemote(DiceCommand parCommand)
		{
			parCommand.SetFlat(this);
			return ndSollaLixInteract.OpenRemote(parCommand);
		}
		public bool hcLauncherExit(DiceCommand parCommand)
		{
			return ndCurWindow.LauncherExit();
		}
		public bool ExecuteAction(DiceCommand parCommand)
		{
			var ax_res = false;
			try
			{
				FlatDialog lo_root = null;
				FlatTabbed lo_Flat = null;
				// For c_projectnew the dialog goes to the launcher tab, and for c_sceneadd it goes
				// to ndFlatTab. Any other source is a switch tile, whose action is either the add
				// tile id or a scene id set by ElementSwitchTo.
				switch (parCommand.atSource)
				{
					case c_projectnew:
						lo_root = ndEvaluator.CreateWokScene(parCommand);
						lo_Flat = ndLauncher.ndFlatLauncherTab;
						break;
					case c_sceneadd:
						lo_root = ndEvaluator.CreateWokScene(parCommand);
						lo_Flat = ndFlatTab;
						break;
					default:
						if (parCommand.atAction == c_hctbadd)
							ax_res = hctbAddScene(parCommand);
						else
							ax_res = axScenery.SwitchScene(parCommand.atAction);
						break;
				}
				// The default branch, or a null dialog, returns here with its own result.
				if (lo_root == null)
					return ax_res;
				// The tile row is saved before it is replaced, so hcFlatBack can restore it.
				ndElementBack = ndElement;
				lo_root.ndBackAction = hcFlatBack;
				// If ndFlatTab was never set, nothing is shown and the click still counts as
				// handled.
				if (lo_Flat != null)
					ax_res = lo_Flat.SetContent(lo_root);
				else
					ax_res = true;
			}
			catch (Exception ex)
			{
				ShowException(ex, Name, "ExecuteAction");
			}
			return ax_res;
		}
		/// <summary>
		/// Lists every project scene except the current one after the links split from the
		/// command's parameters, then appends the add tile last.
		/// </summary>
		internal bool ElementSwitchTo(DiceCommand parCommand)
		{
			bool ax_res = false;
			try
			{
				var lo_curScene = axProject.scWorkScene.atCurScene;
				var lo_scenes = axProject.scWorkScene.ArrayNode();
				RawIndex lo_links = parCommand.SplitParamString();
				NodeLauncherLink lo_lsc;
				foreach (var iter in lo_scenes)
				{
					if (iter.atId == lo_curScene) continue;
					// SollaLixInteract scenes take their title and image from the hyper app. Other
					// scenes copy them from the launcher link registry into a link keyed by scene
					// id, so a click switches to that scene.
					if (iter.atLinkId == nameof(SollaLixInteract))
						lo_lsc = new NodeLauncherLink(iter.atId)
						{
							atTitle = ndSollaLixScene.ndHyperApp.atTitle,
							atImage = ndSollaLixScene.ndHyperApp.atImage,
						};
					else
					{
						// The registry entry supplies only title and image. A new link keyed by
						// the scene id is built so that a click carries the scene id, and the
						// registry entry stays unchanged.
						lo_lsc = axScenery.scLauncherLink[iter.atLinkId];
						lo_lsc = new NodeLauncherLink(iter.atId)
						{
							atTitle = lo_lsc.atTitle,
							atImage = lo_lsc.atImage
						};
					}
					lo_links.Add(lo_lsc);
				}
				lo_lsc = new NodeLauncherLink(c_hctbadd)
				{
					atTitle = "Add WorkScene",
					atImage = "images/Launcher/AddScene.png"
				};
				var lo_flat = parCommand.GetFlat<DiceFlat>() as FlatTabbed;
				if (lo_flat != null)
					ndFlatTab = lo_flat;
				atSource = c_sceneswitch;
				lo_links.Add(lo_lsc);
				ax_res = ElementLink(lo_links.ArrayOf<NodeLauncherLink>());
			}
			catch (Exception ex)
			{
				ShowException(ex, Name, "ElementSwitchTo");
			}
			return ax_res;
		}
		internal bool ElementProjectNew(DiceCommand parCommand)
		{
			bool ax_res = false;
			try
			{
				if (parCommand.atAction == c_hctbadd)
				{
					ndFlatTab = parCommand.GetFlat<FlatTabbed>();
					atSource = c_sceneadd;
				}
				else
					atSource = c_projectnew;
				ax_res = ElementLink(axScenery.scLauncherLink.ArrayNode());
			}
			catch (Exception ex)
			{
				ShowException(ex, Name, "ElementProjectNew");
			}
			return ax_res;
		}
		internal bool ElementSceneOpen()
		{
			var ax_res = false;
			try
			{
				if (FlatElement("MainWindowOpen", sollalix_Flat.New))
					ax_res = RouteClick(true, true);
			}
			catch (Exception ex)
			{
				ShowException(ex, Name, "ElementSceneOpen");
			}
			return ax_res;
		}
		internal bool ElementExit(bool parAltered)
		{
			var ax_res = false;
			try
			{
				// The exit screen itself is never kept as the back target, so calling this again
				// while it shows keeps the earlier element.
				if (ndElement?.atName != "FlatLauncherExit")
					ndElementBack = ndElement;
				FlatElement(axScenery.FlatExit(parAltered, ndElementBack != null), sollalix_Flat.New);
				ax_res = RouteClick(true, true);
			}
			catch (Exception ex)
			{
				ShowException(ex, Name, "ElementExit");
			}
			return ax_res;
		}
		/// <summary>
		/// Lays the links out as a one-row grid named after atSource, with one column per link; for
		/// three links ax_count goes 0, 1, 2. Clicks on the new element are routed to
		/// ExecuteAction.
		/// </summary>
		private bool ElementLink(NodeLauncherLink[] parLink)
		{
			bool ax_res = false;
			var ax_count = -1;
			try
			{
				var lo_row = new XamlGrid(atSource);
				lo_row.Init(1, parLink.Length, true, true);
				RawMarkup lo_grid;
				foreach (var iter in parLink)
				{
					lo_grid = axMarkup.Tile(iter, "border_tile_128", "tile_black_25", "hover_6_72");
					lo_row.Add(0, ++ax_count, lo_grid);
				}
				if (FlatElement(lo_row, sollalix_Flat.New))
					ax_res = ndElement.MouseClick(new ActionEvent(ExecuteAction));
			}
			catch (Exception ex)
			{
				ShowException(ex, Name, "ElementLink");
			}
			return ax_res;
		}
		internal ActionLauncher(FlatLauncher parLauncher, DiceRender parRender) : base(parRender)
		{
			ndLauncher = parLauncher;
			InitAction(this, ExecuteAction);
		}
		public override void Close()
		{
			// After Close, ndEvaluator and ndScreen can no longer be read, because both go through
			// ndLauncher.
			ndLauncher = null;
			base.Close();
		}
	}
}
