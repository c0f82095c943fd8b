/*
 * Drives a relational scene: it picks which flat (menu, grid, prompt, edit form or config) to
 * show, filters table data and redraws the textures on table faces. Every flat is shown through
 * SetFlat, which delegates to GetCurFlat, so a face menu or burger menu that is current hosts the
 * new content; otherwise the desktop does. A table refresh runs in two steps.
 * RefreshTexture(string) starts RefreshTextureAsync, which reloads the table and attaches it to
 * the command. ActProgressComplete then renders the data grid and refreshes the texture.
 * FilterFace narrows a table with a where clause and rebuilds its texture directly.
 */
using System;
using System.Threading.Tasks;
using SOLLALIX.Model_Command;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Cube_3D;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;
using SOLLALIX.View_Control;
using SOLLALIX.View_AppXml;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Axis_Flatland.Form;
using HyperCube.Scene;
using HyperRelational.Desktop;
using z_SOLLALIX.Deprecated;


namespace HyperRelational
{
	public class SceneEvaluator : InteractEvaluator
	{
		const string Name = "SceneEvaluator";

		HyperRelationalScene ndScene
		{
			get
			{
				// Yields null when the base scene is not a HyperRelationalScene.
				return ndHyperScene as HyperRelationalScene;
			}
		}

		DiceRender ndCubeRender
		{
			get 
			{
				return this.ndScene.ndSollaLixScene.ndHyperApp.ndRender;
			}
		}

		SectorInterface scInterface => ndHyperApp.scInterface;

		HyperRelational.HyperApp.RackUserApp rcUserApp => ndScene.rcUserApp;

		HyperRelational.HyperApp.SectorFlatApp scFlatApp => ndScene.scFlatApp;

		protected override bool ActProgressComplete(AsyncCommand parCommand)
		{
			bool okSts = false;

			try
			{
				switch (parCommand.atAction)
				{
					case "RefreshTextureAsync":
						// The table was attached by RefreshTextureAsync through ParamAdd, so it is
						// only present when that refresh succeeded (a blank table id has none).
						RelationalTable dtTable = DiceCommand.ParamFindByType<RelationalTable>(parCommand);
						// The data grid is rendered first, and the texture is refreshed only if
						// that rendering succeeded.
						if (dtTable != null && dtTable.CreateOrGetDataSheet().RenderDataGrid())
						{
							okSts = dtTable.RefreshTexture();
						}
						break;
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "ActProgressComplete");
			}
			return okSts;
		}

		/// <summary>
		/// Returns true whenever FaceDataGrid does not throw, whatever that call did.
		/// </summary>
		internal bool CriteriaResult(string parTableId)
		{
			bool okSts = false;

			try
			{
				FaceDataGrid<RelationalTable, RelationalDiceGrid>(parTableId);
				okSts = true;

			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "CriteriaResult");
			}
			return okSts;
		}

		/// <summary>
		/// Picks the next step by state: an already filtered grid leaves its filter, a view under the
		/// row limit is reset to the whole table in place, and a larger one opens the criteria prompt.
		/// </summary>
		bool CriteriaResult(RelationalDiceGrid parDiceGrid)
		{
			bool okSts = false;

			try
			{
				parDiceGrid.ndKeyValue.SetDefault("ToolBarResult", GearScene.tBarResult);
				if (parDiceGrid.atFiltered)
				{
					okSts = FormClose(parDiceGrid);
				}
				else if (parDiceGrid.ndRawTable.ndViewerCur.ndCount < scInterface.atMaxDataRows)
				{
					okSts = FilterResult(parDiceGrid, hcFormButton.HideFilter);
				}
				else
				{
					okSts = FilterCriteria(parDiceGrid.ndRawTable as RelationalTable);
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "CriteriaResult");
			}
			return okSts;
		}

		internal bool FilterCriteria(RelationalTable parLandTable)
		{
			bool okSts = false;

			try
			{
				DicePrompt panelFilter = parLandTable.CreateOrGetPrompt();

				// The prompt is shown only when PanelInput returns true.
				if (panelFilter.PanelInput())
				{
					okSts = SetFlat(panelFilter);
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "FilterCriteria");
			}

			return okSts;
		}

		internal bool FilterResult(FlatForm parDesktopForm, hcFormButton parFilterAction)
		{
			bool okSts = false;

			try
			{
				RelationalDiceGrid dtGrid;
				// A prompt is resolved to its table's grid. Any other form is taken as a grid, and
				// a form that is neither leaves dtGrid null, so the call ends in the exception
				// handler.
				DicePrompt dmPrompt = parDesktopForm as DicePrompt;
				
				if (dmPrompt != null)
				{
					dtGrid = (dmPrompt.ndLandTable as RelationalTable).ndDiceGrid;
				}
				else
				{
					dtGrid = parDesktopForm as RelationalDiceGrid;
				}
				dtGrid.ndKeyValue.SetDefault("ToolBarResult", GearScene.tBarResult);
				if (dtGrid.ActionButton(parFilterAction))
				{
					okSts = SetFlat(dtGrid);
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "FilterResult");
			}
			return okSts;
		}

		internal bool FormClose(FlatForm parDesktop)
		{
			bool okSts = false;

			try
			{
				// The direct cast throws for a form that is not a RelationalDiceGrid, and the
				// catch reports it.
				RelationalDiceGrid dtGrid = (RelationalDiceGrid)parDesktop;

				if (dtGrid.ActionButton(hcFormButton.HideFilter))
				{
					okSts = SetFlat(dtGrid);
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "FormClose");
			}
			return okSts;
		}

		internal bool FormEdit(RelationalTable parDataTable, int parRow)
		{
			return FormEdit(parDataTable.ndDiceEdit, parRow);
		}
		
		/// <summary>
		/// parRow selects the mode. With -1 the current clicked row is loaded into the current
		/// flat; -2 and -3 load a row into the form and stop early if loading fails. Any other
		/// value shows the form without loading.
		/// </summary>
		internal bool FormEdit(RelationalEdit parEdit, int parRow)
		{
			bool okSts = false;
			bool okPnlSet = true;

			try
			{
				parEdit.ndKeyValue.SetDefault("ToolBarEdit", GearScene.tBarEdit);

				switch (parRow)
				{
					case -1:
						DiceFace curFace = this.ndScene.axViewPort.ndCurrentFace;
						// Row 0 of the sheet holds headers (FaceInfo reads names from it), so one
						// is subtracted. The face's first row offset is then added: with
						// atCurrentRow 3 and atRowInit 100, row 102 is loaded.
						parRow = this.axDesktop.atCurrentRow - 1;
						if(curFace != null)
						{
							parRow += curFace.atRowInit;
						}
						okSts = parEdit.FlatRow(GetCurFlat(), parRow);
						// Skips SetFlat so that FlatRow's result stands.
						okPnlSet = false;
						break;

					case -2:
						if (!((FlatDataEdit)parEdit).LoadRow_Deprecated(-2))
						{
							return okSts;
						}
						break;

					case -3:
						if (!((FlatDataEdit)parEdit).LoadRow())
						{
							return okSts;
						}
						break;
				}
				if (okPnlSet == true)
				{
					okSts = SetFlat(parEdit);
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "FormEdit");
			}
			return okSts;
		}

		internal bool SchemaExport()
		{
			return scFlatApp.ExportApplication(rcData);
		}

		//Find all records that fit the criteria
		internal bool FilterFace(RawIndex parParam)
		{
			bool okSts = false;
			bool whereOk = false;
			string where;
			string atRegExFilter = @"{(.*)}";

			try
			{
				// If the criteria at index 2 are wrapped in braces, only the trimmed inner text is
				// kept. For example, "{ Age > 30 }" becomes "Age > 30".
				RawRegExp reGroup = GearRegExp.MultiLineIgnoreCase(parParam.ValueStr(2), atRegExFilter);
				if (reGroup.atCount > 0)
				{
					parParam[2] = reGroup[0].GroupStr(1).Trim();
				}

				RelationalTable dtValue = rcData.ValueAs<RelationalTable>(parParam.ValueStr(0));

				SectorWhere whereSector = new SectorWhere();
				whereSector.Add(new NodeWhere(parParam.ValueStr(2)));

				where = dtValue.ndEdgeSql.WhereClause(whereSector.ArrayNode(), ref whereOk);
				// WhereClause reports failure through whereOk, and a failure stops the filter
				// before the view changes.
				if (!whereOk)
				{
					return okSts;
				}

				if (!SetFullView(dtValue, where, parParam))
				{
					return okSts;
				}

				// The sheet is refilled from the full viewer before the texture is rebuilt from
				// it.
				dtValue.CreateOrGetDataSheet().Refresh(dtValue.ndViewerFull);
				okSts = dtValue.CreateTexture(false);
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "FilterFace");
			}
			return okSts;
		}

		internal bool SetFullView(RelationalTable parTable, string parWhere, RawIndex parListIndex)
		{
			bool okSts = false;

			try
			{
				// limit is the last index, and it is used only when the list has more than three
				// entries. A count of 4 gives limit 3, which passes ValueStr(3) to SetFullViewer;
				// a count of 3 or fewer leaves the view alone and counts as success.
				int limit = parListIndex.ndCount - 1;
				if (limit > 2)
				{
					okSts = parTable.SetFullViewer(parWhere, parListIndex.ValueStr(limit));
				}
				else
				{
					okSts = true;
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "SetFullView");
			}
			return okSts;
		}

		internal bool FaceApply()
		{
			// Expects the current flat to be a FlatForm; any other flat gives null here.
			return RefreshTexture((axDesktop.ndCurrent as FlatForm).ndRawTable);
		}

		internal bool FaceInfo(DiceFace parFace, RawPoint parPoint)
		{
			bool okSts = false;
			string infValue = "";

			try
			{
				RawPoint delRowCol;
				FlatDataSheet dataSheet = rcData[parFace.atTableId].CreateOrGetDataSheet();

				// The clicked cell is stored on the desktop, where FormEdit's -1 case reads the
				// row.
				delRowCol = dataSheet.GetRowColByClick(parFace, parPoint);
				axDesktop.atCurrentRow = (int)delRowCol.X;
				axDesktop.atCurrentCol = (int)delRowCol.Y;

				// A sum of zero, as at row 0 and column 0, clears the info text and returns true.
				if ((axDesktop.atCurrentRow + axDesktop.atCurrentCol) == 0)
				{
					axDesktop.ShowInfo(infValue);
					return true;
				}

				if (axDesktop.atCurrentCol > 0)
				{
					// Row 2, column 3 gives CellValue(2,0) + ": " + CellValue(0,3) + ": " +
					// CellValue(2,3), so the row label, column header and value are joined
					// together.
					infValue = dataSheet.CellValue(axDesktop.atCurrentRow, 0) + ": ";
				}
				if (axDesktop.atCurrentRow > 0)
				{
					infValue += dataSheet.CellValue(0, axDesktop.atCurrentCol) + ": ";
				}

				infValue += dataSheet.CellValue(axDesktop.atCurrentRow, axDesktop.atCurrentCol);

				okSts = axDesktop.ShowInfo(infValue);
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "FaceInfo");
			}
			return okSts;
		}

		/// <summary>
		/// Returns CreateProgressAsync's result, and the refresh itself ends later in
		/// ActProgressComplete.
		/// </summary>
		internal bool RefreshTexture(string parTableId)
		{
			bool okSts = false;

			try
			{
				AsyncCommand asyncComm = new AsyncCommand("RefreshTextureAsync");
				// The table id travels on the command under the key TableId, which
				// RefreshTextureAsync reads back.
				asyncComm.SetValue("TableId", parTableId);
				okSts = CreateProgressAsync(RefreshTextureAsync, asyncComm);
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "RefreshTexture");
			}
			return okSts;
		}

		async Task<bool> RefreshTextureAsync(AsyncCommand parCommand)
		{
			bool coreSts = false;

			try
			{
				string tableId = parCommand.ValueStr("TableId");
				if (string.IsNullOrWhiteSpace(tableId))
				{
					// A blank id counts as success, but no table is attached.
					return true;
				}

				// CreateProgressAsync has already set this evaluator's progress and completion on
				// the task's own progress.
				RelationalTable dataTable = rcData.ValueAs<RelationalTable>(tableId);
				parCommand.ndProgressAsync.ActMessage("Refreshing Table: " + dataTable.atName);

				var sync = await dataTable.RefreshAsync();
				
				if (sync)
				{
					// The table is attached only when RefreshAsync succeeded.
					coreSts = parCommand.ParamAdd(dataTable);
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "RefreshTextureAsync");
			}
			return coreSts;
		}

		internal bool RefreshTexture(DiceCommand parCommand)
		{
			FlatForm parForm = parCommand.GetFlat<FlatForm>();
			return RefreshTexture(parForm.ndRawTable);
		}

		internal bool RefreshTexture(RawTable parTable)
		{
			// The table's atName is used as the key for finding its face.
			return RefreshTexture(axViewPort, rcFace.GetByTableId(parTable.atName), rcData);
		}

		internal bool RefreshTexture(AxisViewPort parViewPort, DiceFace parFace, RackData parRcData)
		{
			bool okSts = false;

			try
			{
				// A new texture rack is built for the face's table, and only its first entry is
				// used below.
				RackFace rcRefresh = Gear_old_Texture.CreateTexture(parViewPort, parRcData[parFace.atTableId]);

				if (rcRefresh == null)
				{
					return okSts;
				}

				// A face with no texture takes the new texture directly; otherwise its material is
				// replaced with a diffuse image of it. The scale is copied in both cases.
				if (parFace.IsTextureNull())
				{
					parFace.fwTexture = rcRefresh[0].fwTexture;
				}
				else
				{
					parFace.fwFaceMaterial = GearWpf3D.CreateDiffuseImg(rcRefresh[0].fwTexture);
				}

				parFace.atScaleX = rcRefresh[0].atScaleX;
				parFace.atScaleY = rcRefresh[0].atScaleY;
				okSts = true;
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "RefreshTexture");
			}
			return okSts;
		}

		internal bool ActConfig(DiceCommand parCommand)
		{
			bool okSts = false;
			ConfigWorkScene cgConfig;

			try
			{
				// The command carries a DiceBurgerMenu when BurgerMenuAction forwarded it, and
				// then the config is shown inside that menu.
				DiceBurgerMenu cgMenu = parCommand.GetFlat<DiceBurgerMenu>();
				cgConfig = new ConfigWorkScene(ndScene.ndLandScene, ndCubeRender);
				if (cgConfig.FlatElement())
				{
					if (cgMenu != null)
					{
						okSts = cgMenu.SetFlat(cgConfig);
					}
					else
					{
						okSts = SetFlat(cgConfig);
					}
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "ActConfig");
			}
			return okSts;
		}

		internal bool MainMenuTree()
		{
			bool okSts = false;

			try
			{
				// If the burger menu is already current, this returns true without building
				// another.
				if(!(okSts = this.axDesktop.ndCurrent is DiceBurgerMenu))
				{
					XamlGrid dtMenu = ndHyperApp.rcMenu.XamlMenuTree("MainMenu");
					if (dtMenu != null)
					{
						okSts = SetMenuTree(dtMenu);
					}
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "MainMenuTree");
			}
			return okSts;
		}

		bool SetMenuTree(XamlGrid parMenuTree)
		{
			bool okSts = false;

			try
			{
				// The order matters: FlatElement creates the tree, the desktop then shows the
				// menu, and only then can SelectItem(0) pick the first entry.
				DiceBurgerMenu dmBurgerMenu = new DiceBurgerMenu(this.ndHyperApp.ndRender);
				if (dmBurgerMenu.FlatElement(parMenuTree))
				{
					if (this.axDesktop.SetFlat(dmBurgerMenu, true))
					{
						okSts = dmBurgerMenu.SelectItem(0);
					}
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "SetMenuTree");
			}
			return okSts;
		}

		internal bool SetFlat(DiceFlat parFlat)
		{
			return GetCurFlat().SetFlat(parFlat);
		}

		/// <summary>
		/// A current face menu takes precedence, then a burger menu, and otherwise the desktop
		/// itself hosts new content.
		/// </summary>
		public DiceFlat GetCurFlat()
		{
			DiceFlat dtFlat;

			DiceFaceMenu dtFaceMenu = this.axDesktop.ndCurrent as DiceFaceMenu;
			if (dtFaceMenu != null)
			{
				dtFlat = dtFaceMenu;
			}
			else
			{
				DiceBurgerMenu dtBurgerMenu = this.axDesktop.ndCurrent as DiceBurgerMenu;
				if (dtBurgerMenu != null)
				{
					dtFlat = dtBurgerMenu;
				}
				else
				{
					dtFlat = this.axDesktop;
				}
			}

			return dtFlat;
		}

		internal bool ShowFaceMenu(string parTableId)
		{
			bool okSts = false;

			try
			{
				DiceFaceMenu dataMan = new DiceFaceMenu(ndHyperApp.ndRender);
				// The face menu is built for the given table id and shown only if building
				// succeeds.
				if (dataMan.FlatElement(parTableId))
				{
					okSts = SetFlat(dataMan);
				}
			}
			catch (Exception exc)
			{
				this.ndScreen.ShowException(exc, Name, "ShowFaceMenu");
			}
			return okSts;
		}

		string GetCurrentChildName()
		{
			// Returns an empty string when the current flat is not a FlatForm.
			string curChild = "";
			FlatForm curDesktop = this.axDesktop.ndCurrent as FlatForm;
			if (curDesktop != null)
			{
				curChild = curDesktop.ndRawTable.atName;
			}
			return curChild;
		}

		internal SceneEvaluator(HyperRelationalScene parHyperScene) : base(parHyperScene){}
	}
}
