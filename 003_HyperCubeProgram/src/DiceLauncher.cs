using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;

using SOLLALIX.Axis_Core;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Platform;
using SOLLALIX.Model_Socket;
using SOLLALIX.Platform_Core;
using HyperCube.WinAPI;

namespace HyperCube.Program
{
	/// <summary>
	/// DiceLauncher
	/// </summary>
	public partial class DiceLauncher : System.Windows.Application
	{
		private const string Name = "DiceLauncher";
		private static System.Threading.Mutex fwMutex = null;
		private static ThreadSocketServer fwServer = null;
		private static ThreadSocketClient fwClient = null;
		private const string c_localip = "127.0.0.1";
		private const int c_localport = 4043;
		private const string c_sessionid = "hc4xinst";
		private string appGUID = "{0E55AF5E-AB0B-4C95-AB1E-68DC4B34D551}";

		#region init

		/// <summary>
		/// Create and run the class
		/// 
		/// DiceLauncher d = new DiceLauncher();
		/// d.Run();
		/// </summary>
		public DiceLauncher() 
		{
			System.AppDomain.CurrentDomain.AssemblyResolve += Program_AssemblyResolve;
		}

		private string atDomainPath => System.AppDomain.CurrentDomain.BaseDirectory;
		private string atInteropPath => System.IO.Path.Combine(atDomainPath, "Interop");

		private string ClientStatus(SocketCommand parCommand)
		{
			if (parCommand.ParseAction<sollalix_SocketStatus>() == sollalix_SocketStatus.Shutdown)
			{
				// A Shutdown reply from the main copy ends this copy with code 0, on the
				// application's thread (the reply arrives on the socket's).
				Dispatcher.BeginInvoke(new Action(() => Close(0)));
			}
			return "<cli:OK />";
		}
		private string ServerStatus(SocketCommand parCommand)
		{
			if (parCommand.ParseAction<sollalix_SocketStatus>() == sollalix_SocketStatus.Received)
			{
				string sParameters = parCommand.atParamString;
				// Only sollalix protocol strings reach the main window. Any other text is still
				// answered with OK.
				if (GearPath.IsSollaLixProtocol(sParameters))
				{
					AxisMundi.axWindow.ndMainWindow.InitProtocol(sParameters);
				}
				// The reply tells the second copy that its line was taken, so it ends.
				return "<srv Action=\"Shutdown\" />";
			}
			return "<srv:OK />";
		}
		/// <summary>
		/// Rendering event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="parArgs"></param>
		private void CompositionTarget_Rendering(object sender, EventArgs parArgs)
		{
		}

		private Assembly Program_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			Assembly aaInterop = null;
			try
			{
				string sAssemblyName = new AssemblyName(args.Name).Name;

				// Satellite resource lookups return null so the runtime falls back to neutral
				// resources instead of raising the not-found error box.
				if (sAssemblyName.EndsWith("resources"))
				{
					return null;
				}

				string sExtension = Path.GetExtension(sAssemblyName);
				// Extensions longer than four characters are treated as part of the name. For
				// example, "SOLLALIX.Model_Core" has the extension ".Model_Core" (11 characters), so
				// it becomes "SOLLALIX.Model_Core.dll", while "Tool.exe" keeps ".exe".
				if (sExtension.Length == 0 || sExtension.Length > 4)
				{
					// add extension
					sAssemblyName += ".dll";
				}

				string sLoadPath = System.IO.Path.Combine(atInteropPath, sAssemblyName);
				if (File.Exists(sLoadPath))
				{
					aaInterop = LoadAssembly(sLoadPath);
				}
				else
				{
					// now search child directories
					string[] aaDirList = System.IO.Directory.GetDirectories(atInteropPath);
					foreach (string sPath in aaDirList)
					{
						sLoadPath = System.IO.Path.Combine(sPath, sAssemblyName);
						if (File.Exists(sLoadPath))
						{
							aaInterop = LoadAssembly(sLoadPath);
							break;
						}
					}
				}

				if (aaInterop == null)
				{
					// Throwing routes the failure through StartException, which sets ErrorClose
					// and shows the box. The handler then returns null.
					throw new FileNotFoundException(Path.Combine(atInteropPath, sAssemblyName));
				}
			}
			catch (Exception err)
			{
				aaInterop = null;
				StartException(err, DiceLauncher.Name, "Program_AssemblyResolve");
			}
			return aaInterop;
		}

		private Assembly LoadAssembly(string parFileName)
		{
			return Assembly.Load(AssemblyName.GetAssemblyName(parFileName));
		}

		/// <summary>
		/// Route all errors to the error message box
		/// </summary>
		/// <param name="parErr">Exception</param>
		internal void StartException(Exception parErr, string parClass, string parMethod)
		{
			StartException(parErr, parClass, parMethod, "");
		}

		/// <summary>
		/// Route all errors to the error message box
		/// </summary>
		/// <param name="parErr">Exception</param>
		internal string StartException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
		{
			// The state is set to ErrorClose before the message is built, so it is set even if
			// showing fails.
			AxisMundi.SetLoad(sollalix_AppState.ErrorClose);
			return GetErrorMessage(parErr, parClass, parMethod, parExtraInfo, true);
		}

		private string GetErrorMessage(Exception parErr, string parClass, string parMethod, string parExtraInfo, bool parShow)
		{
			string sError = string.Empty;
			try
			{
				StringBuilder sb = new StringBuilder();
				while (parErr != null)
				{
					if (parErr is FileNotFoundException fileErr)
					{
						sb.AppendLine("File Not Found: " + fileErr.Message);
					}
					else
					{
						sb.AppendLine(parErr.Message);
					}
					parErr = parErr.InnerException;
				}

				if (!String.IsNullOrWhiteSpace(parExtraInfo))
				{
					sb.AppendLine(parExtraInfo);
				}

				sError = sb.ToString();
				if (parShow)
				{
					ErrorMessageBox(sError, parClass, parMethod);
				}
			}
			catch (Exception gemErr)
			{
				// If building the message fails during start-up, the partial text is still shown.
				// Otherwise an InvalidOperationException is dropped silently.
				if (AxisMundi.atStarting)
				{
					if (parShow)
					{
						ErrorMessageBox(sError, parClass, parMethod);
					}
				}
				else if(!(gemErr is InvalidOperationException))
				{
					ErrorMessageBox(gemErr.Message, DiceLauncher.Name, "GetErrorMessage");
				}
				sError = string.Empty;
			}
			return sError;
		}

		/// <summary>
		/// Display message
		/// </summary>
		/// <param name="parErrMsg">Error message</param>
		/// <param name="parClass">Name where error occurred</param>
		/// <param name="parMethod">Method where error occurred</param>
		private void ErrorMessageBox(string parErrMsg, string parClass, string parMethod)
		{
			parErrMsg = string.Format("Origin: {0}.{1}\n Error: {2}", parClass, parMethod, parErrMsg);
			MessageBox.Show(parErrMsg, "Init Error", MessageBoxButton.OK, MessageBoxImage.Error);
		}

		/// <summary>
		/// Program.Exit()
		/// The program is being shut down
		/// </summary>
		internal static void LauncherExit(int parExitCode)
		{
			Close(parExitCode);
		}

		/// <summary>
		/// Setup the environment to launch the SOLLALIX program
		/// <para>protected override void OnStartup(StartupEventArgs e)</para>
		/// </summary>
		/// <param name="e">Startup Event Args</param>
		protected override void OnStartup(StartupEventArgs e)
		{
			try
			{
				// This call must occur before any other call to a user32.dll method
				if (!(WinDPI.SetDpiAwareness()))
				{
					// Exit codes 4001 to 4004 identify which start step failed. 4444 covers
					// monitor creation and unexpected exceptions.
					LauncherExit(4001);
				}

				// hook the routed event
				if (!(GearLauncher.Init(StartException)))
				{
					LauncherExit(4002);
				}

				if (!(AxisMundi.LibModelInit(sollalix_MarkupLang.WPF)))
				{
					LauncherExit(4003);
				}

				// This reads the default user from the model, so it must follow LibModelInit.
				if (!(GearLauncher.SetCulture(AxisMundi.axModel.scLauncher.ndDefaultUser)))
				{
					LauncherExit(4004);
				}

				bool bCreateNew = false;
				// The named mutex is created already owned. bCreateNew is false when another
				// running copy holds it. The static field keeps it referenced for the life of the
				// process.
				fwMutex = new Mutex(true, appGUID, out bCreateNew);
				if (bCreateNew == false)
				{
					if (e.Args.Length == 0)
					{
						// A second copy with no arguments has nothing to forward, so it ends with
						// exit code 0.
						Close(0);
					}
					else
					{
						// This is not the main instance
						// Send command line to this instance and end execution
						fwClient = new ThreadSocketClient(ClientStatus);
						fwClient.Init(c_localip, c_localport);
						// Route the request to the server
						fwClient.SendString(String.Join(" ", e.Args));
					}
				}
				else
				{
					// Main Instance
					// Init the server, for future command lines 
					fwServer = new ThreadSocketServer(ServerStatus);
					// This listens on the same loopback address and port that a second copy sends
					// to; it is stopped on exit (OnExit).
					fwServer.Init(c_localip, c_localport);

					// load the main launcher monitors
					if (!(AxisMundi.CreateMonitor(typeof(AxisMainWindow), typeof(AxisShopWindow))))
					{
						AxisMundi.Close();
						LauncherExit(4444);
					}
				}
			}
			catch (Exception err)
			{
				StartException(err, DiceLauncher.Name, "OnStartup");
				LauncherExit(4444);
			}
			finally
			{
				base.OnStartup(e);
			}
		}

		/// <summary>
		/// The server of the main copy stops and the client of a second copy closes, so their
		/// threads end with the program.
		/// </summary>
		protected override void OnExit(ExitEventArgs e)
		{
			fwServer?.Stop();
			fwServer?.Close();
			fwServer = null;
			fwClient?.Close();
			fwClient = null;
			base.OnExit(e);
		}

		private static void Close(int parExitCode)
		{
			AxisMundi.Close();
			// A positive code ends the process at once. Zero or less asks WPF to shut down and
			// does not pass the code on.
			if (parExitCode > 0)
			{
				Environment.Exit(parExitCode);
			}
			else
			{
				System.Windows.Application.Current.Shutdown();
			}
		}

		#endregion
	}
}
