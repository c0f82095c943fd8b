/*
 * Handles the launcher scene's commands: it shows and hides the start menu with a scale-in
 * animation, starts projects directly or through a login dialog, runs deploy and web plug-ins, and
 * opens and saves project files through file dialogs. Init must run before the start-menu, key and
 * launch methods, because they read the launcher it creates; Close releases that launcher.
 * CreateWokScene sends commands that need a login to CreateDialogLogin, which stores source and
 * action in the dialog as "source;action". ValidLogin, registered as the dialog's validation
 * callback, splits that string back apart and then opens session data or puts the started scene's
 * dialog in the login's place.
 */
using System;
using SOLLALIX.Cube_Const;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.View_Control;
using SOLLALIX.View_Core;
using SOLLALIX.View_Task;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;

namespace HyperCube.Scene
{
	internal class SceneEvaluator : InteractEvaluator
	{
		/// <summary>
		/// Passed to ShowException as the class part of each error report.
		/// </summary>
		private const string
			Name = "SceneEvaluator";

		internal const int
			c_New = 0,
			c_Help = 2;

		private SollaLixInteract
			ndSollaLixInteract
		{
			// The as cast yields null when the interact object is of another type.
			get { return ndHyperScene as SollaLixInteract; }
		}

		private SOLLALIXLandScene
			ndSollaLixScene
		{
			get { return axScenery.ndSollaLixScene; }
		}

		private HyperApplication
			ndSollaLixApp
		{
			get { return ndSollaLixScene.ndHyperApp; }
		}

		/// <summary>
		/// Reached through the chain scene, then application, then render; every dialog and menu
		/// built here draws with it.
		/// </summary>
		private DiceRender
			ndSollaLixRender
		{
			get { return ndSollaLixApp.ndRender; }
		}

		private FileLauncher
			scLauncher
		{
			get { return axModel.scLauncher; }
		}

		private LandWindow
			ndWindow
		{
			get { return ndScreen.ndWindow; }
		}

		/// <summary>
		/// Null until Init assigns it, and set back to null by Close.
		/// </summary>
		internal FlatLauncher
			ndFlatLauncher
		{
			get;
			private set;
		}

		private FlatLauncherMenu
			ndLauncherMenu
		{
			get;
			set;
		}

		private DialogLogin
			ndDialogLogin
		{
			get;
			set;
		}

		private RawElement
			ndLauncherElement
		{
			// Reads through ndFlatLauncher, so it throws before Init has run.
			get { return ndFlatLauncher.ndElement; }
		}

		internal bool
			StartMenuHide()
		{
			// Has no try block, so a failure propagates to the caller.
			return ndLauncherElement.Disconnect();
		}

		internal bool
			StartMenuShow(int parIndex)
		{
			bool ret = false;

			try
			{
				// An invalid tab index returns false without showing anything.
				if (!ndFlatLauncher.ndFlatLauncherTab.SelectTab(parIndex))
				{
					return ret;
				}

				ret = SetShopWindow(ndFlatLauncher);

				// When the transform is created, the animation's result replaces the SetShopWindow
				// result; otherwise that earlier result is returned.
				if (ndLauncherElement.CreateAnimeTransform())
				{
					ret = ndLauncherElement.AnimeTransform(sollalix_AnimeElement.ScaleIn, sollalix_AnimeX.Center, sollalix_AnimeY.Center, sollalix_AnimeTime.Fast);
				}
			}
			catch (Exception e)
			{
				ShowException(e, Name, "StartMenuShow");
			}

			return ret;
		}

		internal bool
			SetShopWindow(DiceFlat parFlat)
		{
			return ndScreen.SetFlat(parFlat);
		}

		public bool KeyDown(DiceCommand parCommand)
		{
			bool ret = false;

			// Ctrl+Tab (LandScreen.KeyDownCtrl) moves to the next tab, with Shift to the previous.
			if (parCommand.atKey == sollalix_Key.Tab)
            {
				// Only Tab is handled; every other key returns false.
				ret = ndFlatLauncher.ndFlatLauncherTab.SelectTab(parCommand.atKeyShift);
			}

			return ret;
		}

		internal FlatDialog
			CreateWokScene(DiceCommand parCommand)
		{
			string lcAction;
			FlatDialog ret;
			try
			{
				lcAction = parCommand.atAction;

				// The action is the key into the launcher links; login type None starts the
				// project at once, and any other type asks for a login first.
				if (axScenery.scLauncherLink[lcAction].atLoginType == sollalix_LoginType.None)
				{
					ret = axScenery.ProjectStart(parCommand);
				}
				else
				{
					ret = CreateDialogLogin(parCommand);
				}
            }
			catch (Exception e)
			{
				ret = null;

				ShowException(e, Name, "CreateWokScene");
			}

			return ret;
		}

		internal bool
			LauncherMenu(int parTabIndex)
		{
			bool ret = false;

			try
			{
				if (ndLauncherMenu == null)
                {
					// Built once on first use and reused for later tabs.
					ndLauncherMenu = new FlatLauncherMenu(ndSollaLixRender);
				}

				if (ndLauncherMenu.FlatElement(parTabIndex))
				{
					ret = axDesktop.SetFlat(ndLauncherMenu, true);
				}
			}
			catch (Exception e)
			{
				ShowException(e, Name, "LauncherMenu");
			}

			return ret;
		}

		internal bool
			CreateDeploy(DiceCommand parCommand)
		{
			bool ret = false;

			try
			{
				DicePlugIn lcPlugIn = ndSollaLixApp.rcPlugIn["PlugInDeploy"];

				// A plug-in that fails to load ends the method with false.
				if (!lcPlugIn.LoadPlugIn(ndSollaLixScene, ndSollaLixApp.ndAppData))
				{
					return ret;
				}

				// Overwrites any parameter the caller set with the full path of the config file.
				parCommand.atParamString = GearPath.FullPath("HyperCube.config.xml");

				ret = lcPlugIn.EvalCommand(parCommand);

				// The plug-in's XML output is written as UTF-8 to a temporary .txt file, which is
				// then started as a process.
				string lcOutFile = GearPath.TmpFileName(".txt");

				GearPath.SaveUtf8TextFile(lcOutFile, parCommand.atXmlDocument);

				NodeProcess lcDeployProc = new NodeProcess(lcOutFile, "", true);
				lcDeployProc.Start();

				// Reaching this line returns true, so the result of EvalCommand does not decide
				// the return value.
				ret = true;
			}
			catch (Exception e)
			{
				ShowException(e, Name, "CreateDeploy");
			}

			return ret;
		}

		internal bool ValidLogin(DiceCommand parCommand)
		{
			bool ret = false;

			try
			{
				string
					lcUserName = ndDialogLogin.atUserName,
					lcUserPass = ndDialogLogin.atUserPass;

				// Unpacks the "source;action" string built in CreateDialogLogin; for example
				// "Main;Demo" gives source Main and action Demo.
				string[] lcExtra = ndDialogLogin.atExtraInfo.Split(';');

				parCommand.atSource = lcExtra[0];
				parCommand.atAction = lcExtra[1];

				NodeLauncherLink lcNodeLink = axScenery.scLauncherLink[lcExtra[1]];

				if (lcNodeLink.atLoginType == sollalix_LoginType.HyperAppRepos)
				{
					// The application is loaded and initialised only on the first login through
					// this link, then cached on the link.
					if (lcNodeLink.ndHyperApp == null)
                    {
						lcNodeLink.ndHyperApp = HyperApplication.LoadApp(lcNodeLink.atAppFile, true);
						((HyperApplication)lcNodeLink.ndHyperApp).Init(ndSollaLixScene);
					}

					// Wrong credentials return false and leave the login dialog open.
					if (!((HyperApplication)lcNodeLink.ndHyperApp).ValidateLogin(lcUserName, lcUserPass))
					{
						return ret;
					}
				}

				if (lcNodeLink.IsSessionData())
                {
					// Links that hold session data open the application's start data as a project
					// instead of starting a scene.
					ret = AxisMundi.ProjectOpen(lcNodeLink.ndHyperApp.atStartData);
				}
				else
                {
					// The started scene's dialog takes the login page's place, with its way back.
					FlatDialog lcDialog = axScenery.ProjectStart(parCommand);

					if (lcDialog != null)
					{
						lcDialog.ndBackAction = ndDialogLogin.ndBackAction;
						ret = ndDialogLogin.ndElement.Parent().SetContent(lcDialog.ndElement);
					}
				}
			}
			catch (Exception e)
			{
				ShowException(e, Name, "ValidLogin");
			}

			return ret;
		}

		private FlatDialog CreateDialogLogin(DiceCommand parCommand)
		{
			FlatDialog ret;

			try
			{
				ndDialogLogin = new DialogLogin(ndSollaLixRender);

				ndDialogLogin.FlatElement("FlatUserPass", sollalix_Flat.Dialog);

				FileUser
					lcDefaultUser = scLauncher.ndDefaultUser;

				// User name and password start empty; the third argument carries the command's
				// source and action through to ValidLogin.
				ndDialogLogin.LoginInfo("", "", parCommand.atSource + ";" + parCommand.atAction);

				// ValidLogin runs when the user submits the dialog.
				ndDialogLogin.ValidTo(ValidLogin);

				ret = ndDialogLogin;
			}
			catch (Exception e)
			{
				ret = null;

				ShowException(e, Name, "CreateDialogLogin");
			}

			return ret;
		}

		internal bool
			WebInterface(DiceCommand parCommand)
        {
			bool ret = false;

			try
            {
				DicePlugIn lcPlugIn = ndSollaLixApp.rcPlugIn["WebUser"];

				if (lcPlugIn.LoadPlugIn(ndSollaLixScene, ndSollaLixApp.ndAppData))
                {
					ret = lcPlugIn.EvalCommand(parCommand);
                }
            }
			catch (Exception e)
            {
				ShowException(e, Name, "WebInterface");
            }

			return ret;
        }

		internal bool
			DialogLocalOpen()
		{
			bool ret = false;

			try
			{
				string[] lcStrg = GearFileDialog.OpenFile(ndSollaLixInteract.GetStringTable(hcStringTable.OpenDlgTitle), "", "",
					ndSollaLixInteract.GetStringTable(hcStringTable.SaveDlgFilter, ".sollalix"), true);

				// A null result means the dialog was cancelled, which counts as success; only the
				// first selected file is opened.
				if (lcStrg == null)
                {
					return true;
                }

				ret = AxisMundi.ProjectOpen(lcStrg[0]);
			}
			catch (Exception e)
			{
				ShowException(e, Name, "DialogLocalOpen");
			}

			return ret;
		}

		internal bool
			DialogSaveSession()
		{
			// A project of no type yet (a new one) is saved as a session, and that type stays on
			// the project afterwards.
			if (axProject.atType == hcProject.None)
			{
				axProject.atType = hcProject.Session;
			}

			return DialogSave(axProject.atType);
		}

		private bool
			DialogSave(hcProject parProject)
		{
			bool ret = false;

			try
			{
				// A project that has no file yet goes through the Save As dialog; otherwise it is
				// saved under its current name with the given type.
				if (axProject.NewFile())
				{
					ret = DialogSaveAs(parProject);
				}
				else
				{
					ret = axProject.Save(axProject.atFileName, parProject);
				}
			}
			catch (Exception e)
			{
				ShowException(e, Name, "DialogSave");
			}

			return ret;
		}

		internal bool
			DialogSaveAsPack()
		{
			return DialogSaveAs(hcProject.Pack);
		}

		internal bool
			DialogSaveAsSession()
		{
			return DialogSaveAs(hcProject.Session);
		}

		private bool
			DialogSaveAs(hcProject parProject)
		{
			bool ret = false;

			try
			{
				string lcFileName = GearFileDialog.SaveFile(ndSollaLixInteract.GetStringTable(hcStringTable.SaveDlgTitle), Environment.CurrentDirectory, "",
					ndSollaLixInteract.GetStringTable(hcStringTable.SaveDlgFilter, ".sollalix"));

				// An empty name means the dialog was cancelled, which returns true without saving.
				if (lcFileName.Length == 0)
				{
					return true;
				}

				if (axProject.Save(lcFileName, parProject))
				{
					// The window title is taken from the project's file name after the save.
					ret = ndWindow.SetTitle(axProject.atFileName);
				}
			}
			catch (Exception e)
			{
				ShowException(e, Name, "DialogSaveAsSession");
			}

			return ret;
		}

		internal bool
			Init()
		{
			bool ret = false;

			try
            {
				// The launcher gets this evaluator so it can call back into it.
				ndFlatLauncher = new FlatLauncher(ndSollaLixRender, this);
				ret = ndFlatLauncher.FlatElement("FlatLauncher");
            }
			catch (Exception e)
            {
				ShowException(e, Name, "Init");
            }

			return ret;
		}

		internal
			SceneEvaluator(SollaLixInteract parHyperScene)
			: base(parHyperScene)
		{
		}

		public override void Close()
		{
			// Close works whether or not Init ran, and the launcher is cleared before base.Close
			// runs.
			ndFlatLauncher?.Close();
			ndFlatLauncher = null;

			base.Close();
		}
	}
}
