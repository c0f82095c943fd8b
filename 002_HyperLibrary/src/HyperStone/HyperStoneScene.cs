/*
 * Runs the stone-slab scene by hooking its own evaluator, new-project dialog and face rack into
 * the common interact base. Init creates a StoneEvaluator. ShiftScene, on Start or Add, shows the
 * StoneDlgNew and starts its download. When the dialog's chain of async steps finishes, it calls
 * InitViewPort, which binds the data, starts the viewport and closes the dialog. ProjectOpen
 * rebuilds the face table through a StoneImport before binding again. Close releases the dialog,
 * then the evaluator, then the base.
 */
using System;
using HyperBook.Common;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Command;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_Const;
using SOLLALIX.Platform_Render;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;

namespace HyperStone
{
	public class HyperStoneScene : CommonInteract
	{
		private const string Name = "HyperStoneScene";

		/// <summary>
		/// The "as" cast gives null when the base holds an evaluator of another type, which is why
		/// Close uses "?.".
		/// </summary>
		internal StoneEvaluator ndEvaluator => base.ndEvaluator as StoneEvaluator;

		/// <summary>
		/// A direct cast, so a base dialog of another type throws here, while a null dialog stays
		/// null.
		/// </summary>
		internal StoneDlgNew ndDlgNew => (StoneDlgNew)base.ndDlgNew;

		public override bool InitViewPort()
		{
			bool bRetValue = false;

			try
			{
				// Short-circuits: the viewport is not started if data binding fails, and the
				// dialog is closed only when both steps succeed, whose result is then returned.
				if (SetRcData() && axScenery.InitViewPort(true))
				{
					bRetValue = CloseDlgNew();
				}
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "InitViewPort");
			}

			return bRetValue;
		}

		private bool SetRcData()
		{
			bool bRetValue = false;

			try
			{
				// The face table is added to the project before rcData binds master and detail;
				// only the binding result decides the return value.
				ndDiceProject.Add(ndTableFace);

				bRetValue = rcData.SetMasterDetail(ndHyperApp, true);
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "SetRcData");
			}

			return bRetValue;
		}

		internal override CommonRackFace CreateRackFace() { return new SceneRackFace(this); }

		protected override CommonDlgNew CreateDlgNew() { return new StoneDlgNew(this); }

		/// <summary>
		/// When the current desktop item is a FaceEdit, its row moves by parInc with slide
		/// animation, and the move's result is both returned and written to Cancel; any other item
		/// returns true and leaves Cancel as it was.
		/// </summary>
		public override bool MoveFace(int parInc, ref bool Cancel)
		{
			bool bRetValue = false;
			bool bSlideAni = true;

			try
			{
				if (axDesktop.ndCurrent is FaceEdit oFaceEdit)
				{
					bRetValue = Cancel = oFaceEdit.FormMoveRow(parInc, bSlideAni);
				}
				else
				{
					bRetValue = true;
				}
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "MoveFace");
			}

			return bRetValue;
		}

		public override bool ProjectOpen(ZipFileProject parFileProject)
		{
			bool bRetValue = false;

			try
			{
				// The new dialog's constructor already runs its own StoneImport.Init, and Init
				// returns true at once when the scene already has a face table, so a renamed table
				// is made only if none exists yet.
				if (!new StoneImport((StoneDlgNew)CreateDlgNew()).Init(axProject.rcData.scTable)) return bRetValue;

				bRetValue = SetRcData();
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "ProjectOpen");
			}

			return bRetValue;
		}

		public override bool ProjectSave(ZipFileProject parFileProject) { return base.ProjectSave(parFileProject); }

		/// <summary>
		/// The desktop opens at the point's coordinates with the bar named "bar01".
		/// </summary>
		public override bool ShowDesktop(RawPoint parPoint) { return axDesktop.ShowDesktop(parPoint.X, parPoint.Y, ndHyperApp, "bar01"); }

		public override bool SceneCommand(DiceCommand parCommand) { return base.SceneCommand(parCommand); }

		public override bool DesktopCommand(DiceCommand parCommand)
		{
			bool bRetValue = false;

			try
			{
				// Only the criteria-result and burger-menu bar actions go to the evaluator; every
				// other action goes to the base.
				switch (parCommand.ParseAction<EnumSceneBar>())
				{
					case EnumSceneBar.tbarCriteriaResult:
						bRetValue = ndEvaluator.FaceDataGrid();
						break;

					case EnumSceneBar.BurgerMenu:
						bRetValue = ndEvaluator.BurgerMenu();
						break;

					default:
						bRetValue = base.DesktopCommand(parCommand);
						break;
				}
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "DesktopCommand");
			}

			return bRetValue;
		}

		public override FlatDialog ShiftScene(DiceCommand parCommand)
		{
			FlatDialog fdRetValue = null;

			try
			{
				switch (parCommand.ParseAction<sollalix_ShiftType>())
				{
					case sollalix_ShiftType.Start:
					case sollalix_ShiftType.Add:
						// The dialog is made once and reused by a later new project or added scene.
						if (ndDlgNew == null) SetDlgNew(CreateDlgNew());

						// Null is returned when the dialog's element cannot be built.
						if (ndDlgNew.FlatElement()) fdRetValue = ndDlgNew;

						// The download (of the start data's address) starts even when the dialog could
						// not be shown.
						ndDlgNew.HttpTextStart(parCommand);
						break;

					default:
						break;
				}
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "ShiftScene");
			}

			return fdRetValue;
		}

		public override bool Init()
		{
			bool bRetValue = false;

			try
			{
				// A new evaluator is passed to the base on each call.
				bRetValue = base.Init(new StoneEvaluator(this));
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "Init");
			}

			return bRetValue;
		}

		/// <summary>
		/// The dialog is closed before the evaluator, and the base is released last.
		/// </summary>
		public override void Close() { CloseDlgNew(); ndEvaluator?.Close(); base.Close(); }
	}
}
