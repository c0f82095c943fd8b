/*
 * Wraps a system process. It either attaches to an existing process (the constructor taking a
 * Process, and ProcessByName) or is built from start settings and then launched by Start. When the
 * shell is not used, all three standard streams are redirected. GetOutputStr can then collect the
 * output after the process runs. Failures are reported through GearViewCore.ShowException and
 * return false or an empty value.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using SOLLALIX.Model_Core;
using SOLLALIX.View_Core;

namespace SOLLALIX.View_Task
{
	public class NodeProcess
	{
		const string Name = "NodeProcess";
		Process fwProcess;
		ProcessStartInfo fwStartInfo;
		internal string FileName() { return fwProcess.MainModule.FileName; }
		internal FileVersionInfo FileVersion()
		{ return fwProcess.MainModule.FileVersionInfo; }
		//
		internal bool Kill()
		{
			bool vrOK = false;
			// Success means the process has exited, whether Kill stopped it or it had already
			// ended.
			try { if (!fwProcess.HasExited) fwProcess.Kill(); vrOK = fwProcess.HasExited; }
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "Kill" ); }
			return vrOK;
		}
		//
		public	string	GetOutputStr()
		{
			string vrstText = string.Empty;
			try { if (fwStartInfo.RedirectStandardOutput)
				{
					// Standard error is drained asynchronously while standard output is read to
					// the end. If only one pipe were read, the child could block once the other
					// pipe's buffer filled.
					Task<string> vrErrorTask = fwStartInfo.RedirectStandardError
						? fwProcess.StandardError.ReadToEndAsync() : null;
					vrstText = fwProcess.StandardOutput.ReadToEnd();
					if (vrErrorTask != null) vrErrorTask.Wait();
				} }
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "GetOutputStr" ); }
			return vrstText;
		}
		//
		public bool Start()
		{
			bool vrOK = false;
			try { fwProcess = Process.Start( fwStartInfo ); vrOK = true; }
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "Start" ); }
			return vrOK;
		}
		//
		internal NodeProcess( Process parProcess )
		{ fwProcess = parProcess; }
		/// <summary>
		/// Arguments are set after the shared constructor has built the start settings.
		/// </summary>
		public NodeProcess( string parCommand, string parArgs, bool parUseShell ) : this( parCommand, parUseShell )
		{ fwStartInfo.Arguments = parArgs; }
		internal NodeProcess( string parCommand, bool parUseShell )
		{
			// The working directory is the folder of the command path.
			string vrTargetPath = GearPath.FolderName( parCommand );
			fwStartInfo = new ProcessStartInfo( parCommand)
				{
					UseShellExecute = parUseShell,
					RedirectStandardInput = !parUseShell,
					RedirectStandardOutput = !parUseShell,
					RedirectStandardError = !parUseShell,
					WorkingDirectory = vrTargetPath,
					CreateNoWindow = false,
					WindowStyle = ProcessWindowStyle.Maximized,
				};
		}
		//
		internal virtual void Close() { fwProcess = null; }
		//
		public static NodeProcess ProcessByName( string parName )
		{
			NodeProcess vrProcess = null;
			try
			{
				Process[] vrProcessArray = Process.GetProcessesByName( parName );
				// Only the first matching process is wrapped; the result is null when no process
				// has that name.
				if (vrProcessArray.Length != 0)
					vrProcess = new NodeProcess( vrProcessArray[0] );
			}
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "ProcessByName" ); }
			return vrProcess;
		}
	} //NodeProcess
} //SOLLALIX.View_Task
