/*
 * Checks for a newer program version and installs it. Init must run first, since it sets the temp
 * folder and the path of the cached deployinfo.json. CheckUpdate compares a cached deploy file
 * right away, or else downloads one in the background. ActProgressComplete sends each finished
 * download by action name to CompareVersion or ExecuteMsi. When CompareVersion's version check
 * yields Older, it caches the JSON and DownloadMsi fetches the package for the user's culture and
 * architecture. atManual decides whether the user is asked along the way and whether the
 * background work runs silently.
 */
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Internal;
using System;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Render;
using SOLLALIX.View_Task;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Platform;
using SOLLALIX.Cube_AppXml;

namespace HyperCube.Scene
{
	internal partial class DlgCheckUpdate : FlatDialog
	{
		private const string Name = "DlgCheckUpdate";
		/// <summary>
		/// The update server is the launcher config's Update edge URL.
		/// </summary>
		private const string c_deployurl = "Update";
		private const string c_jsondeploy = "deployinfo.json";
		private const string c_jsonrequest = "request_{0}.json";
		/// <summary>
		/// Name of the temp subfolder that holds the deploy JSON and downloaded packages.
		/// </summary>
		private const string c_tmpupdate = "F317543C-69EA-4B1B-B550-8B63FA96D1C0";
		private SollaLixInteract ndScene
		{
			get; set;
		}
		private AxisModel axModel
		{
			get { return ndScene.axModel; }
		}
		private FileUser ndDefaultUser
		{
			get { return axModel.ndDefaultUser; }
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
		private CoreInterop scInterop
		{
			get { return ndScene.scInterop; }
		}
		private AxisScenery axScenery
		{
			get { return AxisMundi.axScenery; }
		}
		private bool atManual
		{
			get; set;
		}
		private string atTempFolder
		{
			get; set;
		}
		private string atFileDeploy
		{
			get; set;
		}
		/// <summary>
		/// Returns true if the folder already exists or is created; the paths are set either way.
		/// </summary>
		internal bool Init(bool parManual)
		{
			var ax_res = false;
			try
			{
				atManual = parManual;
				atTempFolder = GearPath.PathTmp(c_tmpupdate);
				atFileDeploy = GearPath.Combine(atTempFolder, c_jsondeploy);
				if (!(ax_res = GearPath.FolderExists(atTempFolder)))
					ax_res = GearPath.FolderCreate(atTempFolder);
			}
			catch (Exception ex)
			{
				ndScreen.ShowException(ex, Name, "Init");
			}
			return ax_res;
		}
		private SectorDeployInfo ndDeployInfo
		{
			get; set;
		}
		protected override bool ActProgressComplete(AsyncCommand parCommand)
		{
			var ax_res = false;
			try
			{
				switch (parCommand.atAction)
				{
					case "CheckUpdateAsync":
						ax_res = CompareVersion(parCommand);
						break;
					case "DownloadMsiAsync":
						ax_res = ExecuteMsi(parCommand);
						break;
					// Other completed actions need no follow-up.
					default:
						ax_res = true;
						break;
				}
			}
			catch (Exception ex)
			{
				ndScreen.ShowException(ex, Name, "ActProgressComplete");
			}
			return ax_res;
		}
		/// <summary>
		/// On a manual check the user is asked, and a started installer closes the launcher window.
		/// During startup the user is asked, and a declined offer returns true. Otherwise the
		/// package is handed to UpdateOnEnd.
		/// </summary>
		private bool ExecuteMsi(AsyncCommand parCommand)
		{
			var ax_res = false;
			try
			{
				var lo_pack = DiceCommand.ParamFindByType<NodePackage>(parCommand);
				lo_pack.atTempFolder = atTempFolder;
				lo_pack.atFileDeploy = atFileDeploy;
				if (atManual)
				{
					if (GearMessageBox.QuestionBox("Gostaria de instalar a nova versão agora?", "Nova Versão disponível"))
						if (AxisMundi.ExecuteMsi(lo_pack))
							ax_res = ndScreen.ndWindow.LauncherExit();
				}
				else if (AxisMundi.atStarting)
				{
					if (!GearMessageBox.QuestionBox("Existe uma nova versão do programa, gostaria de instalar agora?", "Nova Versão disponível"))
						return true;
					AxisMundi.SetLoad(sollalix_AppState.UpdateStarted);
					ax_res = AxisMundi.ExecuteMsi(lo_pack);
				}
				else
					ax_res = AxisMundi.UpdateOnEnd(lo_pack);
			}
			catch (Exception ex)
			{
				ndScreen.ShowException(ex, Name, "ExecuteMsi");
			}
			return ax_res;
		}
		private bool DownloadMsi()
		{
			bool ax_res = false;
			try
			{
				var lo_pack = LoadPackage();
				if (lo_pack == null)
					return ax_res;
				var lo_tmp = lo_pack.GetTmpFileName(atTempFolder);
				var lo_command = new AsyncCommand("DownloadMsiAsync") { atSilentAsync = !atManual };
				lo_command.ParamAdd(lo_pack);
				// An installer already in the temp folder is run without being downloaded again.
				if (!GearPath.FileExists(lo_tmp))
				{
					if (atManual)
						if (!GearMessageBox.QuestionBox("Baixar a nova versão?", "Nova Versão Disponível"))
							return ax_res;
					ax_res = CreateProgressAsync(DownloadMsiAsync, lo_command);
				}
				else
					ax_res = ExecuteMsi(lo_command);
			}
			catch (Exception ex)
			{
				ndScreen.ShowException(ex, Name, "DownloadMsi");
			}
			return ax_res;
		}
		private bool CompareVersion(AsyncCommand parCommand)
		{
			var ax_res = false;
			byte[] ax_bin = null;
			try
			{
				var lo_jobj = new JSonParser();
				// A command means a download finished, while null means CheckUpdate found the
				// cached file. A cached file that fails to parse is deleted so the next check
				// downloads a new one.
				if (parCommand != null)
				{
					ax_bin = DiceCommand.ParamFindByType<byte[]>(parCommand);
					if (ax_bin == null)
						return true;
					if (!lo_jobj.InitByte(ax_bin))
						return ax_res;
				}
				else if (GearPath.FileExists(atFileDeploy)
				&& !lo_jobj.InitFile(atFileDeploy))
				{
					GearPath.FileDelete(atFileDeploy);
					return ax_res;
				}
				ndDeployInfo = lo_jobj.ParseAttributes<SectorDeployInfo>();
				if (ndDeployInfo == null)
					return true;
				SectorDeployInfo lo_scDeployInfo = ndDefaultUser.scDeployInfo;
				// If the user's stored deploy info has no version yet, it is seeded from the
				// fetched info and saved; a failed save stops the check.
				if (string.IsNullOrWhiteSpace(lo_scDeployInfo.atVersion))
				{
					lo_scDeployInfo.Update(ndDeployInfo, ndDeployInfo.ArrayKey());
					if (!ndDefaultUser.Save())
						return ax_res;
				}
				switch (GearLauncher.NewerVersion(ndDeployInfo.atVersion))
				{
					// On Same, the cached file is deleted so the next check asks the server again.
					// On Older, freshly downloaded JSON is cached and then the package download
					// starts; a failed cache write returns true without downloading.
					case EnumVersion.Same:
						ax_res = GearPath.FileDelete(atFileDeploy);
						break;
					case EnumVersion.Older:
						if (!GearPath.FileExists(atFileDeploy)
						&& ax_bin != null
						&& !GearPath.SaveBinary(atFileDeploy, ax_bin))
							return true;
						ax_res = DownloadMsi();
						break;
					default:
						ax_res = true;
						break;
				}
			}
			catch (Exception ex)
			{
				ndScreen.ShowException(ex, Name, "CompareVersion");
			}
			return ax_res;
		}
		internal bool CheckUpdate()
		{
			var ax_res = false;
			try
			{
				if (!(ax_res = GearPath.FileExists(atFileDeploy)))
				{
					var lo_action = new AsyncCommand("CheckUpdateAsync") { atSilentAsync = !atManual };
					ax_res = CreateProgressAsync(CheckUpdateAsync, lo_action);
				}
				else
					ax_res = CompareVersion(null);
			}
			catch (Exception ex)
			{
				ndScreen.ShowException(ex, Name, "CheckUpdate");
			}
			return ax_res;
		}
		private NodePackage LoadPackage()
		{
			string ax_key;
			NodePackage ax_pack;
			try
			{
				// The package key joins culture id and architecture with an underscore, so "en"
				// and "x64" give "en_x64". If the lookup throws, null is returned and DownloadMsi
				// stops.
				ax_key = string.Format("{0}_{1}", ndDefaultUser.atCultureId, GearLauncher.Architecture());
				ax_pack = ndDeployInfo[ax_key];
			}
			catch (Exception ex)
			{
				ax_pack = null;
				ndScreen.ShowException(ex, Name, "LoadPackage");
			}
			return ax_pack;
		}
		internal DlgCheckUpdate(SollaLixInteract parScene) : base(parScene.ndRender, parScene.axModel.scLauncher)
		{
			ndScene = parScene;
		}
	}
}
