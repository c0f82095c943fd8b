/*
 * Drives the asynchronous part of startup. After the location lookup completes, it optionally
 * starts the Chromium engine and an update check in the background. Each background task is
 * created with its own method name as the command name and registers ActProgressComplete as its
 * completion callback. That callback's switch matches those names. The two flags atBrowserAsync
 * and atUpdateAsync record outstanding work. Each completion clears its own flag, and once neither
 * is set, AxisMundi.AsyncEnd finishes startup. The same engine start is also used on demand by
 * InitDefaultBrowser.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using SOLLALIX.Cube_Const;
using SOLLALIX.Interop_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Platform;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Browser;
using SOLLALIX.Platform_Chromium;
using SOLLALIX.View_Core;
//--------------------
namespace SOLLALIX.Axis_Core
{
	public partial class CoreInterop : ICoreInterop
	{
		/// <summary>
		/// Completion callback shared by all three background tasks. Finishing the location lookup
		/// starts the next stage instead of counting as pending work.
		/// </summary>
		private bool ActProgressComplete(AsyncCommand parCommand)
		{
			bool retValue = false;
			try
			{
				switch (parCommand.atAction)
				{
					case "GetLocationAsync":
						return InitExternal();
					//-----
					case "BrowserEngineAsync":
						atBrowserAsync = false;
						break;
					//-----
					case "AutoUpdateAsync":
						atUpdateAsync = false;
						break;
				}
				// While either task is still running, the result is true and startup is not
				// finished. Only the completion that finds both flags clear calls AsyncEnd.
				bool bWaitingAsync = (atBrowserAsync || atUpdateAsync);
				retValue = bWaitingAsync;
				if (!bWaitingAsync) { retValue = AxisMundi.AsyncEnd(); }
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(ActProgressComplete)); }
			return retValue;
		}
		//----------
		private bool ActProgressAsync(AsyncCommand parCommand)
		{
			return true;
		}
		//----------
		internal bool InitExternal()
		{
			bool retValue = false;
			try
			{
				// Each flag is set only when its task was actually queued. For example, with
				// browser init not set to Startup and update checking set to None, both flags stay
				// false and AsyncEnd runs immediately.
				if (ndDefaultUser.atBrowserEngineInit == sollalix_BrowserInit.Startup) { atBrowserAsync = BrowserEngineSelect(); }
				if (ndDefaultUser.atCheckUpdate != sollalix_Update.None) { atUpdateAsync = AutoUpdate(); }
				bool bWaitingAsync = (atBrowserAsync || atUpdateAsync);
				retValue = bWaitingAsync;
				if (!bWaitingAsync) { retValue = AxisMundi.AsyncEnd(); }
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(InitExternal)); }
			return retValue;
		}
		//----------
		internal RawWebBrowser InitDefaultBrowser(PlatformWindow parWindow)
		{
			RawWebBrowser browser;
			try
			{
				// The engine is started synchronously if needed. Only the Chromium setting yields
				// a browser; any other setting returns null.
				if (!BrowserEngineStart()) { return null; }
				if (ndDefaultUser.atEdgeBrowserEngine == sollalix_BrowserEngine.Chromium)
				{ browser = new RawChromiumBrowser(parWindow, ""); }
				else { browser = null; }
			}
			catch (Exception err)
			{
				browser = null;
				AxisMundi.ShowException(err, Name, nameof(InitDefaultBrowser));
			}
			return browser;
		}
		//----------
		private async Task<bool> BrowserEngineAsync(AsyncCommand parCommand)
		{
			bool retValue = false;
			try
			{
				// Registers the progress callbacks first, so the completion logic applies to this
				// task.
				parCommand.ndProgressAsync.ProgressTask(ActProgressAsync, ActProgressComplete);
				retValue = await GearAsync.WaitBool(BrowserEngineStart());
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(BrowserEngineAsync)); }
			return retValue;
		}
		//--------
		private bool BrowserEngineStart()
		{
			bool retValue = false;
			try
			{
				// The already-started check makes the engine start idempotent, whether reached
				// from the background task or from InitDefaultBrowser.
				if (GearCefBrowser.atIsStarted) { return true; }
				// Engine settings come from the "ChromiumEngine" node of the interop XML stored by
				// Init, with a cache folder placed under the temp path.
				XmlChromiumEngine scEngine = new XmlChromiumEngine(ndInterop["ChromiumEngine"])
				{
					atCache = GearPath.PathTmp("SOLLALIX_Cef_Cache")
				};
				retValue = GearCefBrowser.Init(ndDefaultUser, scEngine);
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(BrowserEngineAsync)); }
			return retValue;
		}
		//--------
		private bool BrowserEngineSelect()
		{
			bool retValue = false;
			try
			{
				if (ndDefaultUser.atEdgeBrowserEngine == sollalix_BrowserEngine.Chromium)
				{
					// Silent background task; returning true marks the browser engine as pending.
					RawProgressAsync.CreateProgressAsync(BrowserEngineAsync, new AsyncCommand(nameof(BrowserEngineAsync)) { atSilentAsync = true });
					retValue = true;
				}
				else { retValue = false; }
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(BrowserEngineSelect)); }
			return retValue;
		}

		private async Task<bool> AutoUpdateAsync(AsyncCommand parCommand)
		{
			bool retValue = false;
			try
			{
				parCommand.ndProgressAsync.ProgressTask(ActProgressAsync, ActProgressComplete);
				retValue = await GearAsync.WaitBool(CheckUpdate(false));
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(AutoUpdateAsync)); }
			return retValue;
		}
		//--------
		internal bool CheckUpdate(bool parManual)
		{
			bool retValue = false;
			try
			{
				// Without a network the check is skipped and reported as success, so no dialog is
				// created.
				if (!AxisMundi.atIsNetwork) { return true; }
				HyperCube.Scene.DlgCheckUpdate objUpgrade = new HyperCube.Scene.DlgCheckUpdate(AxisMundi.ndSollaLixInteract);
				if (objUpgrade.Init(parManual))
				{
					// Success needs the dialog's Init and CheckUpdate to both succeed and no last
					// error to be recorded.
					if (objUpgrade.CheckUpdate()) { retValue = (AxisMundi.fwLastError == null); }
				}
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(CheckUpdate)); }
			return retValue;
		}
		//--------
		private bool AutoUpdate()
		{
			// Always queues the task, so enabling update checks always makes startup wait for its
			// completion.
			RawProgressAsync.CreateProgressAsync(AutoUpdateAsync, new AsyncCommand(nameof(AutoUpdateAsync)) { atSilentAsync = true });
			return true;
		}
		//---------------------------
		private async Task<bool> GetLocationAsync(AsyncCommand parCommand)
		{
			bool retValue = false;
			NodeLocation objLocation;
			try
			{
				parCommand.ndProgressAsync.ProgressTask(ActProgressAsync, ActProgressComplete);
				objLocation = new NodeLocation("Location_000");
				// A blank gateway means no network. The flag is shared through AxisMundi and read
				// later by CheckUpdate.
				AxisMundi.atIsNetwork = !String.IsNullOrWhiteSpace(objLocation.atGateway);
				if (!AxisMundi.atIsNetwork) { return true; }
				// avalia redes locais sem acesso a internet S.O. conectado na LAN
				if (await GearLauncher.GatewayMacAsync(objLocation))
				{	// location_000 - GatewayIP é o ip dos adaptadores de rede nas redes internas Local e Show
					retValue = await axModel.SetLocationAsync(objLocation);
				}
			}
			catch (Exception err) { AxisMundi.ShowException(err, Name, nameof(GetLocationAsync)); }
			return retValue;
		}
		//--------
		internal bool GetLocation()
		{
			RawProgressAsync.CreateProgressAsync(GetLocationAsync, new AsyncCommand(nameof(GetLocationAsync)) { atSilentAsync = true });
			return true;
		}
	}
}
