/*
 * Holds the application-wide startup, project and shutdown state as static members shared by the
 * rest of the program. The load state lives in GearModelCore and is switched here through the
 * startup phases. Init runs project, markup, scenery and interop creation in that order and stops
 * at the first failure; most creation steps bail out once the state is LoadFail. The interop's
 * background tasks later call AsyncEnd, which either exits for an update or initialises the main
 * window and sets the state to Full. Window types stored by CreateMonitor are instantiated through
 * reflection, and a package stored by UpdateOnEnd is installed during Close.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Threading;
using SOLLALIX.Markup_Core;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Platform;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_Chromium;
using SOLLALIX.Platform_Core;
using SOLLALIX.View_Core;
using SOLLALIX.View_Task;
//--------------------
namespace SOLLALIX.Axis_Core
{
	public static class AxisMundi
	{	// AxisMundi
		private const string Name = nameof(AxisMundi);
		//----------
		private static Type fwMainWindow { get; set; }
		/// <summary>
		/// Uses the first public constructor of the stored window type, invoked with no arguments,
		/// so that type needs a parameterless public constructor listed first.
		/// </summary>
		private static ConstructorInfo fwWindowInfo
		{
			get { return fwMainWindow.GetConstructors()[0]; }
		}
		private static Type fwShopWindow { get; set; }
		private static ConstructorInfo fwShopWindowInfo
		{
			get { return fwShopWindow.GetConstructors()[0]; }
		}
		//---------
		//----------
		public static sollalix_AppState atStateLoad
		{
			// The state is read from and written to GearModelCore, so every component sees the
			// same phase.
			get { return GearModelCore.atAppState; }
			private set { GearModelCore.SetAppState(value); }
		}
		/// <summary>
		/// True only during the two starting phases, StartingOS and Starting.
		/// </summary>
		public static bool atStarting
		{
			get
			{
				bool retValue = false;
				sollalix_AppState cmpAppState = atStateLoad;
				if (cmpAppState == sollalix_AppState.StartingOS || cmpAppState == sollalix_AppState.Starting)
				{ retValue = true; }
				return retValue;
			}
		}
		//---------
		internal static bool atIsNetwork { get; set; }
		internal static string atCurrentConfig { get; private set; }
		private static sollalix_MarkupLang atMarkupModel { get; set; }
		//---------
		private static string atFileName { get; set; }
		//---------
		public static AxisModel axModel
		{
			get { return (AxisModel)GearModelCore.axModel; }
		}
		//
		public static MarkupCore axMarkup
		{
			get { return GearMarkupCore.axMarkup; }
		}
		public static AxisWindow axWindow { get; private set; }
		public static AxisScenery axScenery { get; private set; }
		public static AxisProject axProject { get; private set; }
		//
		internal static CoreInterop scInterop { get; private set; }
		//---------
		internal static SOLLALIXLandScene ndSollaLixScene { get { return axScenery.ndSollaLixScene; } }
		internal static HyperCube.Scene.SollaLixInteract ndSollaLixInteract { get { return ndSollaLixScene.ndInteract; } }
		//---------
		private static NodePackage ndPackage { get; set; }
		//----------
		internal static bool UpdateOnEnd(NodePackage parPackage)
		{
			// The package is only remembered here; Close installs it when the application shuts
			// down.
			ndPackage = parPackage;
			return true;
		}
		//----------
		internal static bool ExecuteMsi(NodePackage parPackage)
		{
			bool retValue = false;
			try
			{
				// The temp file path is quoted so that paths with spaces reach msiexec's install
				// switch as one argument.
				string arguments = string.Format("/i \"{0}\"", parPackage.GetTmpFileName(parPackage.atTempFolder));
				NodeProcess scProcess = new NodeProcess("msiexec.exe", arguments, true);
				// The deployed file is deleted only after the installer process has started, and
				// the result reflects that deletion.
				if (scProcess.Start()) { retValue = GearPath.FileDelete(parPackage.atFileDeploy); }
			}
			catch (Exception err) { ShowException(err, Name, nameof(ExecuteMsi)); }
			return retValue;
		}
		//----------
		internal static LandShopWindow CreateShopWindow()
		{	return ((LandShopWindow)fwShopWindowInfo.Invoke(null)); }
		//----------
		internal static LandWindow CreateMainWindow()
		{	return ((LandWindow)fwWindowInfo.Invoke(null)); }
		//----------
		internal static bool AsyncEnd()
		{
			bool retValue = false;
			try
			{
				// Called once the interop's background startup work has finished. If an update has
				// started, the launcher exits; otherwise the main window opens the file given on
				// the command line.
				if (atStateLoad == sollalix_AppState.UpdateStarted)
				{
					retValue = axWindow.ndMainWindow.LauncherExit();
				}
				else
				{
					// The state becomes Full only when the window's Init succeeds.
					if (retValue = axWindow.ndMainWindow.Init(atFileName))
					{
						atStateLoad = sollalix_AppState.Full;
					}
				}
			}
			catch (Exception err) { axModel.ShowException(err, Name, nameof(AsyncEnd)); }
			return retValue;
		}
		//----------
		private static async Task<bool> CreateInterop()
		{
			bool retValue = false;
			try
			{
				// Each Create step returns false once startup is LoadFail, which stops the chain in
				// Init.
				if (atStateLoad == sollalix_AppState.LoadFail) { return retValue; }
				// The interop's Init loads the interop XML and starts the background location
				// lookup that eventually leads to AsyncEnd.
				scInterop = await GearAsync.WaitT<CoreInterop>(new CoreInterop());
				retValue = scInterop.Init();
			}
			catch (Exception err) { axModel.ShowException(err, Name, nameof(CreateInterop)); }
			return retValue;
		}
		//----------
		private static bool CreateScenery()
		{
			bool retValue = false;
			try
			{
				if (atStateLoad == sollalix_AppState.LoadFail) { return retValue; }
				axScenery = new AxisScenery();
				// The HyperCube scene is initialised only after the scenery itself has
				// initialised.
				if (axScenery.Init())
				{ retValue = axScenery.InitHyperCube(); }
			}
			catch (Exception err) { axModel.ShowException(err, Name, nameof(CreateScenery)); }
			return retValue;
		}
		//----------
		private static bool CreateMarkup()
		{	return GearMarkupCore.Init(atMarkupModel); }
		//----------
		internal static bool CreateProject()
		{
			bool retValue = false;
			try
			{
				if (atStateLoad == sollalix_AppState.LoadFail) { return retValue; }
				axProject = new AxisProject();
				retValue = true;
			}
			catch (Exception err) { axModel.ShowException(err, Name, nameof(CreateProject)); }
			return retValue;
		}
		//-------
		public static bool ResetProject()
		{
			bool retValue = false;
			try
			{
				// Any existing project is closed before a fresh empty one replaces it.
				if (axProject != null) { axProject.Close(); }
				retValue = CreateProject();
			}
			catch (Exception err) { axModel.ShowException(err, Name, nameof(ResetProject)); }
			return retValue;
		}
		//----------
		/// <summary>
		/// Process a protocol Url in the form scheme://newscene=name/url=address
		/// </summary> 
		public static DiceCommand ProtocolUrl(string parFileName)
		{
			string[] arrItems, arrSplit;
			DiceCommand retValue;
			try
			{
				arrItems = GearAux.Split(parFileName, "://");
				if (arrItems.Length < 2) { return null; }
				//--------
				arrItems = GearAux.Split(arrItems[1], "/");
				RawKeyValue scLoad = new RawKeyValue();
				//----------
				foreach (string strItem in arrItems)
				{
					arrSplit = GearAux.Split(strItem, "=");
					// Values are unescaped after splitting, so "a%2Fb" becomes "a/b". A slash
					// inside a value must therefore arrive percent-encoded.
					scLoad.Add(arrSplit[0], Uri.UnescapeDataString(arrSplit[1]));
				}
				//----------
				retValue = new DiceCommand(scLoad.ValueStr("newscene")) { atSource="AreaProjectNew", atParamString = scLoad.ValueStr("url") };
				scLoad.Delete("newscene");
				scLoad.Delete("url");
				arrItems = scLoad.ArrayKey();
				foreach (string strItem in arrItems) { retValue.SetValue(strItem, scLoad.ValueStr(strItem)); }
			}
			catch (Exception err)
			{
				retValue = null;
				axModel.ShowException(err, Name, nameof(ProtocolUrl));
			}
			return retValue;
		}
		//----------
		public static bool ProjectOpen(string parFileName)
		{
			bool retValue = false;
			ZipFileProject scProject = null;
			try
			{
				// ## track shortcut
				parFileName = GearShell.ResolveLink(parFileName);
				// Opening stops before any state change if the current work scene cannot be reset.
				if (!axScenery.ResetWorkScene()) { return retValue; }
				//----
				atStateLoad = sollalix_AppState.ProjectOpen;
				//----
				scProject = new ZipFileProject(parFileName);
				axProject = new AxisProject(scProject);
				// When Init fails, the rack data is reset. When it succeeds, the result becomes
				// whether the window title was set to the project file name.
				if (!(retValue = axProject.Init(scProject))) { axProject.RackDataReset(); }
				else { retValue = axWindow.ndMainWindow.SetTitle(axProject.atFileName); }
			}
			catch (Exception err) { axModel.ShowException(err, Name, nameof(ProjectOpen)); }
			finally
			{
				// The state returns to Full only on success; on failure it stays ProjectOpen. The
				// zip file is closed in both cases.
				if (retValue) { atStateLoad = sollalix_AppState.Full; }
				if (scProject != null) { scProject.Close(); }
			}
			//-------
			return retValue;
		}
		//-------
		public static bool CreateMonitor(Type parMainWindow, Type parShopWindow)
		{
			bool retValue = false;
			try
			{
				// These types are what CreateMainWindow and CreateShopWindow instantiate later.
				fwMainWindow = parMainWindow;
				fwShopWindow = parShopWindow;
				atStateLoad = sollalix_AppState.Starting;
				axWindow = new AxisWindow();
				retValue = axWindow.Init();
			}
			catch (Exception err) { GearLauncher.StartException(err, Name, nameof(CreateMonitor), ""); }
			return retValue;
		}
		//----------
		public static bool LibModelInit(sollalix_MarkupLang parMarkupModel)
		{
			bool retValue = false;
			try
			{
				// StartingOS, like Starting, counts as a starting phase for atStarting.
				atStateLoad = sollalix_AppState.StartingOS;
				atMarkupModel = parMarkupModel;
				retValue = axModel.Init();
			}
			catch (Exception err) { axModel.ShowException(err, Name, nameof(LibModelInit)); }
			return retValue;
		}
		
		//------
		public static async Task<bool> Init()
		{
			bool retValue = false;
			try
			{
				//----------
				atFileName = GearLauncher.EvalLineArgs();
				//----------
				if (!CreateProject()) { return retValue; }
				// Markup is created after the project and before scenery. Unlike the other steps,
				// it is not gated on LoadFail.
				if (!CreateMarkup()) { return retValue; }
				if (!CreateScenery()) { return retValue; }
				// A true result means the interop was set up. The main window is initialised
				// later, in AsyncEnd.
				retValue = await CreateInterop();
			}
			catch (Exception err) { axModel.ShowException(err, Name, nameof(Init)); }
			return retValue;
		}
		//----------
		public static void SetLoad(sollalix_AppState parState)
		{
			// Lets other code force a phase, such as LoadFail, which makes the later Create steps
			// return false.
			atStateLoad = parState;
		}
		//----------
		public static void Close()
		{
			try
			{
				// Closing is set before the installer runs. If the state is already Closed
				// afterwards, the teardown below is skipped.
				atStateLoad = sollalix_AppState.Closing;
				// Any package stored by UpdateOnEnd is installed here and then cleared, so it runs
				// at most once per stored package.
				if (ndPackage != null) { ExecuteMsi(ndPackage); }
				ndPackage = null;
				if (atStateLoad == sollalix_AppState.Closed) { return; }
				//-----
				if (scInterop != null) { try { scInterop.Close(); } catch { } }
				if (axWindow != null) { try { axWindow.Close(); } catch { } }
				if (axScenery != null) { try { axScenery.Close(); } catch { } }
				if (axModel != null) { try { axModel.Close(); } catch { } }
				//-----
				scInterop = null;
				axWindow = null;
				axScenery = null;
				// Closed is set before GearModelCore.Close, so a second Close call returns early
				// after the installer step.
				atStateLoad = sollalix_AppState.Closed;
				GearModelCore.Close();
			}
			catch { }
		}
		//----------
		public static string atLastError { get; private set; }
		internal static Exception fwLastError { get; private set; }
		//----------
		public static void ErrorClear()
		{
			// CheckUpdate treats a null fwLastError as success.
			fwLastError = null;
			atLastError = null;
		}
		//----------
		internal static string ShowException(Exception parErr, string parClass, string parMethod)
		{
			return ShowException(parErr, parClass, parMethod, "");
		}
		//----------
		internal static string ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
		{
			// All exception reporting here is funnelled into the model's handler.
			return axModel.ShowException(parErr, parClass, parMethod, parExtraInfo);
		}
	}
}
