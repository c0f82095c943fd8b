/*
 * Shows a menu tree beside a content area and routes each menu choice. FlatElement adds a scroll
 * area to the given menu grid, parses it, finds the tree named MainMenu and binds its selection to
 * Execute. The constructor passes BurgerMenuAction to InitAction. BurgerMenuAction clears the
 * content for two menu ids, sends every other unhandled action to the scene, and starts a
 * background job for the table list. When that job ends, ActProgressComplete calls
 * tbiDbTableComplete, which shows the table's grid through SetFlat.
 */
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Axis_Core;
using SOLLALIX.Model_Collection;
using SOLLALIX.Platform_3D;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_2D;
using SOLLALIX.Axis_Data.RDBMS;
using System;
using System.Threading.Tasks;
using SOLLALIX.View_Control;
using SOLLALIX.View_Task;
using SOLLALIX.Platform_Render;
using SOLLALIX.Model_Const;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Axis_Flatland.Form;

namespace HyperRelational.Desktop
{
	public class DiceBurgerMenu : FlatControlArea
	{
		const string Name = "DiceBurgerMenu";

		HyperApplication ndHyperApp => this.ndLandApp as HyperApplication;

		LandScene ndLandScene => ndHyperApp.ndLandScene;

		LandScreen ndScreen => ndLandScene.ndScreen;

		HyperRelationalScene ndScene => ndLandScene.ndInteract as HyperRelationalScene;

		private HyperRelational.HyperApp.RackUserApp rcUserApp => ndScene.rcUserApp;

		RawTreeView ndTreeView { get; set; }

		DiceDatabase ndDatabase => this.ndScene.ndDatabase;

		protected override RawStateMessage ndStateMessage => ndScreen.ndStateMessage;

		/// <summary>
		/// Only the tbiDbTableAsync action is handled here, so any other finished command returns
		/// false.
		/// </summary>
		protected override bool ActProgressComplete(AsyncCommand parCommand)
		{
			bool okSts = false;
			try
			{
				switch (parCommand.atAction)
				{
					case "tbiDbTableAsync":
						okSts = tbiDbTableComplete(parCommand);
						break;
				}

			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "ActProgressComplete");
			}
			return okSts;
		}

		bool tbiDbTableComplete(AsyncCommand parCommand)
		{
			bool okSts = false;

			try
			{
				// The table is the one that tbiDbTableAsync attached to the same command with
				// ParamAdd.
				RDBMSTable dbTable = DiceCommand.ParamFindByType<RDBMSTable>(parCommand);

				// A row clicked in the list opens this form, whose toolbar adds its table to the scene.
				dbTable.ndKeyValue.SetDefault("ToolBarEdit", "bar12");
				DiceEdit dtForm = dbTable.ndDiceEdit;

				RelationalDiceGrid dtGrid = dbTable.ndDiceGrid;
				// The grid's exit action (leave the filter) runs before the grid is shown, so it is
				// shown unfiltered.
				dtGrid.ActionButton(hcFormButton.HideFilter);
				okSts = SetFlat(dtGrid);

			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "tbiDbTableComplete");
			}
			return okSts;
		}

		async Task<bool> tbiDbTableAsync(AsyncCommand parCommand)
		{
			bool okSts = false;

			try
			{
				// The database's edge reads its table list, whatever the database type.
				RDBMSTable dbTable = await ndDatabase.GetTablesAsync();

				// Success is reported only once the table is on the command, because
				// tbiDbTableComplete reads it back from there.
				if (parCommand.ParamAdd(dbTable))
				{
					parCommand.ndProgressAsync.ActMessage("", 1);
					okSts = true;
				}

			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "tbiDbTableAsync");
			}
			return okSts;
		}

		bool BurgerMenuAction(DiceCommand parCommand)
		{
			bool okSts = false;

			try
			{
				switch (parCommand.atAction)
				{
					case "mnuAppObjectMan":
					case "mnuDataMan":
						// Passes null to SetFlat, so the area is set with no flat shown.
						okSts = SetFlat(null);
						break;

					case "tbiDatabaseTable":

						// With no database there is nothing to list, and the action returns false.
						if(this.ndDatabase == null) { break; }
						// A new AsyncCommand replaces the menu command, and its action name is the
						// case that ActProgressComplete matches.
						parCommand = new AsyncCommand("tbiDbTableAsync");
						okSts = this.CreateProgressAsync(tbiDbTableAsync, parCommand);
						break;

					default:
						// Setting this menu as the command's flat lets the scene show the result
						// inside the menu, as SceneEvaluator.ActConfig does.
						parCommand.SetFlat(this);
						okSts = ndScene.SceneCommand(parCommand);
						break;
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "BurgerMenuAction");
			}

			return okSts;
		}

		/// <summary>
		/// Key presses go to the flat currently shown, and return false when none is set.
		/// </summary>
		public override bool KeyDown(DiceCommand parCommand)
		{
			bool okSts = false;

			if(ndCurrent != null)
			{
				okSts = ndCurrent.KeyDown(parCommand);
			}

			return okSts;
		}

		public bool SetFlat(DiceFlat parFlat)
		{
			bool okSts = false;

			try
			{
				// SetContent runs only after SetCurrentFlat accepts the flat.
				if(SetCurrentFlat(parFlat))
				{
					okSts = SetContent(parFlat);
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "SetFlat");
			}
			return okSts;
		}

		/// <summary>
		/// ndTreeView is assigned only in FlatElement, so this must be called after it.
		/// </summary>
		internal bool SelectItem(int parIndex)
		{
			return ndTreeView.SelectItem(parIndex);
		}

		public bool FlatElement(XamlGrid parMenuTree)
		{
			bool okSts = false;

			try
			{
				// The scroll viewer is added before parsing so that the parsed grid contains the
				// MainMenuArea looked up next.
				parMenuTree.XamlAdd<XamlScroll>("", sollalix_MarkupTag.ScrollViewer, "MainMenuArea").GridCell(0, 1);
				RawGrid grdParse = ndRender.Parse<RawGrid>(parMenuTree);
				RawScrollArea scParse = grdParse.FindByName<RawScrollArea>("MainMenuArea");
				okSts = base.FlatElement("", sollalix_Flat.Content, grdParse, scParse);

				// The tree must be named MainMenu in the given markup, which SceneEvaluator builds
				// with XamlMenuTree("MainMenu").
				ndTreeView = ndGrid.FindByName<RawTreeView>("MainMenu");
				okSts = ndTreeView.SelectAction(Execute);
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "FlatElement");
			}
			return okSts;
		}

		public DiceBurgerMenu(DiceRender parRender) : base(parRender)
		{
			InitAction(this, BurgerMenuAction);
		}
	}
}
