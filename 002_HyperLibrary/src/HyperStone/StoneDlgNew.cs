using System;
using HyperBook.Common;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Render;
using SOLLALIX.Model_AppXml;

namespace HyperStone
{
	internal partial class StoneDlgNew : CommonDlgNew
	{
		private const string Name = "StoneDlgNew";

		private const string c_flatslabconfig = "FlatSlabConfig";

		internal const string c_flatstart = "FlatStartSession";

		internal HyperStoneScene ndScene => base.axInteract as HyperStoneScene;

		private BookOrigin scOrigin => (BookOrigin)base.scOrigin;

		private StoneImport ndImport => (StoneImport)base.ndImport;

		/// <summary>
		/// Runs when an async step finishes and chains the next step: slab XML (or a JSON address's
		/// origin) download, then grid download, then local images and viewport start.
		/// </summary>
		protected override bool ActProgressComplete(AsyncCommand parCommand)
		{
			bool bRetValue = false;

			try
			{
				switch (parCommand.atAction)
				{
					case "GetSlabXmlAsync":
						bRetValue = DownloadSlabSet(DiceCommand.ParamFindByType<FileNaturalStone>(parCommand));
						break;

					case "GetHttpTextAsync":
						// A JSON address: its bytes become the origin, whose images are then
						// downloaded as a slab set's are.
						if (!OriginByte<BookOrigin>(parCommand)) break;
						scOrigin.atTmpPath = ndHyperApp.TmpPath();
						bRetValue = GridFileStream(new AsyncCommand("GridDownloadAsync"));
						break;

					case "GridDownloadAsync":
						// An empty or blank parameter counts as success and stops the chain; only
						// a non-blank one starts the local image step.
						if (!(bRetValue = string.IsNullOrWhiteSpace(parCommand.atParamString))) bRetValue = OriginEvaluator();
						break;

					case "LocalImgAsync":
						bRetValue = ndScene.InitViewPort();
						break;
				}
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "ActProgressComplete");
			}

			return bRetValue;
		}

		public bool ActFolderDest(DiceCommand parCommand)
		{
			return true;
		}

		public bool ActFolderSource(DiceCommand parCommand)
		{
			return true;
		}

		public bool SlabConfigOK(DiceCommand parCommand)
		{
			return true;
		}

		public bool SlabConfig(DiceCommand parCommand)
		{
			bool bRetValue = false;

			try
			{
				// The right panel is disconnected before the slab config content replaces it.
				ndElement.FindByName<RawStackPanel>("FlatRight").Disconnect();

				NodeInterface oInterface = ndRender[c_flatslabconfig];
				if (SetContent(c_flatstart, ndRender.ParseInterface(oInterface), Execute)) bRetValue = ShowFlatRight(parCommand);
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "SlabConfig");
			}
			return bRetValue;
		}

		public bool PromptUrl(DiceCommand parCommand)
		{
			return ShowFlatRight(parCommand);
		}

		public bool lblGO(DiceCommand parCommand)
		{
			bool bRetValue = false;

			try
			{
				// The URL is read from the text box at click time, so later edits to the box do
				// not affect this download, which HttpTextStart starts as GetSlabXmlAsync.
				parCommand.atParamString = ndElement.FindByName<RawTextBox>("txtUrl").atValue;

				bRetValue = HttpTextStart(parCommand) != null;
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "lblGO");
			}

			return bRetValue;
		}

		private bool OriginEvaluator()
		{
			bool bRetValue = false;

			try
			{
				bRetValue = CreateProgressAsync(LocalImgAsync, new AsyncCommand("LocalImgAsync"));
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "OriginEvaluator");
			}

			return bRetValue;
		}

		private bool ExecuteAction(DiceCommand parCommand)
		{
			bool bRetValue = false;

			try
			{
				bRetValue = true;
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "ExecuteAction");
			}
			return bRetValue;
		}

		public override DiceCommand HttpTextStart(DiceCommand parCommand)
		{
			DiceCommand oRetValue = null;

			try
			{
				oRetValue = base.HttpTextStart(parCommand);
				// An empty address (no start data) starts nothing.
				if (oRetValue == null || string.IsNullOrWhiteSpace(parCommand.atParamString)) return oRetValue;

				// If the base call did not already start an async command (it hands back the
				// caller's own command, a click's being an AsyncCommand too), the slab XML download
				// is started here with the same URL parameter.
				if (oRetValue == parCommand)
				{
					oRetValue = new AsyncCommand("GetSlabXmlAsync")
					{
						atParamString = parCommand.atParamString
					};

					// Null is returned when the download could not be started.
					if (!CreateProgressAsync(GetSlabXmlAsync, oRetValue)) oRetValue = null;
				}
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "HttpTextStart");
			}

			return oRetValue;
		}

		internal bool FlatElement()
		{
			bool bRetValue = false;

			try
			{
				FlatElement(ndRender.ParseInterface(c_flatstart), sollalix_Flat.Dialog);
				bRetValue = RouteClick(true, true);
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "FlatElement");
			}

			return bRetValue;
		}

		/// <summary>
		/// Setup stops at the first failing step, so actions are registered only when import setup
		/// and table setup both succeed.
		/// </summary>
		internal StoneDlgNew(HyperStoneScene parInteract) : base(parInteract)
		{
			try
			{
				if (Init(new StoneImport(this)))
				{
					if (ndImport.Init(ndHyperApp.scTable))
					{
						InitAction(this, ExecuteAction);
					}
				}
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "StoneDlgNew: Constructor");
			}
		}
	}
}
