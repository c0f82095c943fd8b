/*
 * Sets up the process at startup and holds the helpers around it. Init must run first: it stores
 * the exception callback that StartException calls, records the executable and assembly locations,
 * and starts the model core. It then makes sure the temp, roaming and documents folders named
 * "HyperCube4x" exist. The other methods build paths from those folders, read a .sollalix path or
 * protocol link from the command line or clipboard, compare version strings, and find the
 * gateway's MAC address through "arp".
 */
using System;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Xml;
using SOLLALIX.Internal;
using SOLLALIX.Platform_Core;
using SOLLALIX.View_Task;

namespace SOLLALIX.Axis_Core {
	public delegate string ActStartException(Exception parErr, string parClass, string parMethod, string parExtraInfo);

	public static class GearLauncher {
		private const string Name = "GearLauncher";
		private const string c_appfolder = "HyperCube4x";
		/// <summary>
		/// Captured from CurrentCulture in Init, before SetCulture changes the UI culture.
		/// </summary>
		internal static string atControlPanelCulture { get; set; }
		private static string atAssemblyLocation    { get; set; }
		internal static string atAssemblyFolder { get { return GearPath.FolderName(atAssemblyLocation); } }
		internal static string atEntryLocation      { get; private set; }
		private static string atPathMyDocs { get; set; }
		private static string atPathRoaming { get; set; }
		private static string atPathTmp { get { return GearPath.atPathTmp; } }

		/// <summary>
		/// Evaluate the command-line argument.
		/// </summary>
		internal static string EvalLineArgs() {
			bool vrFromClipboard = false;
			string vrAnswer = "";
			try {
				string[] vrLines = Environment.GetCommandLineArgs();
				if (vrLines.Length == 1) {
					vrAnswer = GearClipboard.GetPlainText();
					if (String.IsNullOrWhiteSpace(vrAnswer)) { return vrAnswer; }
					vrFromClipboard = true;
				} else { vrAnswer = vrLines[1]; }

				if (GearPath.IsRooted(vrAnswer) && vrAnswer.EndsWith(".sollalix")) {
					vrAnswer = "file://" + vrAnswer;
					if (vrFromClipboard) { GearClipboard.SetCleanText(String.Empty); }
				} else if (GearPath.IsSollaLixProtocol(vrAnswer)) {
					if (vrFromClipboard) { GearClipboard.SetCleanText(String.Empty); }
				} else { vrAnswer = ""; }
			} catch (Exception vrErr) { AxisMundi.ShowException(vrErr, Name, "EvalLineArgs"); }
			return vrAnswer;
		}

		public static bool SetCulture(FileUser parUser) {
			// Only the UI culture changes; an unknown culture id makes the CultureInfo constructor
			// throw.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(parUser.atCultureId);
			return true;
		}
		public static string PathTmpFileMime(string parMime) {
			string vrPath;
			try {
				// "image/png" gives the last part, "png", which TmpFileName uses; the result is
				// then reduced to its file name and placed in the temp folder.
				string[] vrComponent = GearAux.Split(parMime, "/");
				vrPath = GearPath.TmpFileName(vrComponent[vrComponent.Length - 1]);
				vrPath = GearPath.PathTmp(GearPath.FileName(vrPath));
			}
			catch (Exception vrErr) {
				vrPath = String.Empty;
				AxisMundi.ShowException(vrErr, Name, "PathTmpFileMime");
			}
			return vrPath;
		}
		/// <summary>
		/// An empty extension is turned into null because Path.ChangeExtension removes the
		/// extension for null but leaves a trailing "." for "".
		/// </summary>
		internal static string PathTmpGuid(string parExtension) { return SOLLALIX.Model_Core.GearPath.PathTmp(System.IO.Path.ChangeExtension(SOLLALIX.Model_Core.GearAux.CreateGuid().ToString(), String.IsNullOrEmpty(parExtension) ? null : parExtension)); }
		public static string PathRoaming(string parRelative) { return SOLLALIX.Model_Core.GearPath.Combine(atPathRoaming, parRelative); }
		public static string PathMyDocs(string parRelative) { return SOLLALIX.Model_Core.GearPath.Combine(atPathMyDocs, parRelative); }
		public static string MyDocuments(string parRelative) { return SOLLALIX.Model_Core.GearPath.Combine(SOLLALIX.Axis_Core.GearLauncher.SOFolder(System.Environment.SpecialFolder.Personal), parRelative); }
		private static string SOAppData(string parRelative) { return SOLLALIX.Model_Core.GearPath.Combine(SOLLALIX.Axis_Core.GearLauncher.SOFolder(System.Environment.SpecialFolder.ApplicationData), parRelative); }
		private static string SOFolder(Environment.SpecialFolder parFolder) { return Environment.GetFolderPath(parFolder); }

		/// <summary>
		/// The arp lookup runs when the argument is evaluated, before WaitBool receives its bool.
		/// </summary>
		internal async static Task<bool> GatewayMacAsync(NodeLocation parLocation) { return await GearAsync.WaitBool(GatewayMacAddress(parLocation)); }

		/// <summary>
		/// Returns false for a gateway that is not a valid IP or when arp fails to start. Otherwise
		/// the first output line containing the gateway is split on spaces, and its second token
		/// goes to the location. Unlike the other methods, exceptions reach the caller.
		/// </summary>
		internal static bool GatewayMacAddress(SOLLALIX.Model_Xml.NodeLocation parLocation) {
			bool vrAnswer = false;
			try {
				string vrReturn;
				string[] vrLines;
				if (!IPAddress.TryParse(parLocation.atGateway, out IPAddress vrGateway)) { return vrAnswer; }
				NodeProcess vrProcess = new NodeProcess("arp", "-a " + vrGateway.ToString(), false);
				if (!vrProcess.Start()) { return vrAnswer; }
				vrReturn = vrProcess.GetOutputStr();
				vrLines = GearAux.Split(vrReturn, "\r\n");
				foreach (string vrLine in vrLines) {
					if (vrLine.IndexOf(parLocation.atGateway) > -1) { vrReturn = vrLine; break; }
				}
				vrLines = GearAux.Split(vrReturn, " ");
				vrAnswer = parLocation.GatewayMacAddress(vrLines[1]);
			} catch (Exception) { throw; }
			return vrAnswer;
		}
		/// <summary>
		/// Uses the entry assembly, while Version uses the executing one.
		/// </summary>
		internal static string Architecture() { return GearReflection.AssemblyArchitecture(Assembly.GetEntryAssembly()); }
		internal static EnumVersion NewerVersion(string parNewVer) {
			// Parts are compared one by one as far as the argument reaches, and the first
			// difference decides. For example, running "2.3.1" against "2.4" finds 2=2 (Same),
			// then 3<4, and returns Older. If every part is equal the result is Same, and None
			// means no part was compared.
			EnumVersion vrAnswer = EnumVersion.None;
			try {
				int vrT;
				string[] vrRun = GearAux.Split(Version(), ".");
				string[] vrArg = GearAux.Split(parNewVer, ".");
				for (vrT = 0; vrT < vrArg.Length; vrT++) {
					int vrArgNum = GearBase.ParseInt(vrArg[vrT]);
					int vrRunNum = GearBase.ParseInt(vrRun[vrT]);
					if (vrRunNum > vrArgNum) { vrAnswer = EnumVersion.Newer; break; } else if (vrArgNum > vrRunNum) { vrAnswer = EnumVersion.Older; break; } else { vrAnswer = EnumVersion.Same; }
				}
			} catch (Exception vrErr) { AxisMundi.ShowException(vrErr, Name, "NewerVersion"); }
			return vrAnswer;
		}
		internal static string Version() { return GearReflection.AssemblyVersion(Assembly.GetExecutingAssembly()); }

		internal static string StartException(Exception parErr, string parClass, string parMethod) { return StartException(parErr, parClass, parMethod, ""); }
		internal static string StartException(Exception parErr, string parClass, string parMethod, string parExtraInfo) { return ndStartException(parErr, parClass, parMethod, parExtraInfo); }
		private static ActStartException ndStartException { get; set; }

		public static bool Init(ActStartException parActException) {
			bool vrAnswer = false;
			try {
				// Assigned first so that StartException works for any failure that follows.
				ndStartException = parActException;
				// The program's executable (under .NET the entry assembly is HyperCube.dll beside it).
				atEntryLocation = Environment.ProcessPath;
				atAssemblyLocation = Assembly.GetExecutingAssembly().Location;
				atControlPanelCulture = Thread.CurrentThread.CurrentCulture.Name;
				GearModelCore.Init(new AxisModel(), atAssemblyFolder, GearLauncher.c_appfolder);
				// If the temp folder cannot be created, Init returns false before the roaming and
				// documents paths are set.
				if (!SOLLALIX.Model_Core.GearPath.FolderExists(atPathTmp)) {
					if (!SOLLALIX.Model_Core.GearPath.FolderCreate(atPathTmp)) { return vrAnswer; }
				}
				atPathRoaming = SOLLALIX.Axis_Core.GearLauncher.SOAppData(SOLLALIX.Axis_Core.GearLauncher.c_appfolder);
				vrAnswer = SOLLALIX.Model_Core.GearPath.FolderExists(atPathRoaming);
				if (!vrAnswer) { vrAnswer = SOLLALIX.Model_Core.GearPath.FolderCreate(atPathRoaming); }
				atPathMyDocs = SOLLALIX.Axis_Core.GearLauncher.MyDocuments(SOLLALIX.Axis_Core.GearLauncher.c_appfolder);
				// vrAnswer is assigned again here, so the returned value is the documents-folder
				// result.
				vrAnswer = SOLLALIX.Model_Core.GearPath.FolderExists(atPathMyDocs);
				if (!vrAnswer) { vrAnswer = SOLLALIX.Model_Core.GearPath.FolderCreate(atPathMyDocs); }
			} catch (Exception vrErr) { StartException(vrErr, Name, "Init"); }
			return vrAnswer;
		}
	}
}
