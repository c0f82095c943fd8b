using System;
using System.Diagnostics;
using SOLLALIX.Model_Collection;
using SOLLALIX.View_Core;

namespace SOLLALIX.View_Task
{
	/// <summary> Collection of running Processes with the same name. </summary>
	internal class	SectorProcess : SectorNode
	{
		const string	Name = "SectorProcess";
		internal	NodeProcess this[int index] => base[ index ] as NodeProcess;
		string		atProcessName{ get; set; }
		internal NodeProcess[] ArrayNode() { return ArrayOf<NodeProcess>(); }
		//
		internal NodeProcess Add( string parFileName, bool parUseShell )
		{ NodeProcess vrProcess; Add( vrProcess = new NodeProcess( parFileName, parUseShell ) ); return vrProcess; }
		//
		internal void Add( NodeProcess parProcess ) { Add( SequentialKey(), parProcess ); }
		//
		internal bool KillProcess()
		{
			bool vrOK = false;
			try
			{
				// An empty collection counts as success, which also ends the recursion below.
				if (ndCount == 0) return true;
				// Stops at the first process that does not report exit.
				foreach (NodeProcess erNode in ArrayNode())
				{ if (!(vrOK = erNode.Kill())) break; }
				// Re-reads the processes by name to catch any that are still alive or were started
				// since, into a new collection so the entries already handled are not repeated.
				SectorProcess vrFresh = new SectorProcess();
				vrOK = vrFresh.Init( atProcessName );
				// Repeats until no process of that name is left, so a process that never exits
				// keeps the recursion going.
				if (vrFresh.ndCount > 0) vrFresh.KillProcess();
			}
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "KillProcess" ); }
			return vrOK;
		}
		//
		/// <summary>Initialize a collection of Processes</summary>
		internal bool Init( string parKey )
		{
			bool vrOK = false;
			try
			{
				// The name is kept so that KillProcess can reload the list.
				atProcessName = parKey;
				foreach (Process erProcess in Process.GetProcessesByName( parKey ))
					Add( SequentialKey(), new NodeProcess( erProcess ) );
				vrOK = true;
			}
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "Init" ); }
			return vrOK;
		}
		//
		internal SectorProcess( string parKey ) { Init( parKey ); }
		internal SectorProcess() { }
	} //SectorProcess
} //SOLLALIX.View_Task
