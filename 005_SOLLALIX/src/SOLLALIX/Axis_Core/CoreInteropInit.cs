/*
 * Sets up the interop part of CoreInterop. The parameterless Init reads the interop XML from the
 * launcher and hands it to Init(RawXml). That method stores the XML, which the browser engine
 * start reads later, and registers this instance with InteropRoot. Only if that succeeds is the
 * background location lookup queued, and that lookup starts the rest of the asynchronous startup.
 * Close releases InteropRoot.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_Const;
using SOLLALIX.Interop_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Platform;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_Browser;
using SOLLALIX.Platform_Chromium;
using SOLLALIX.Platform_Core;
using SOLLALIX.View_Core;
using HyperCube.Scene;
//--------------------
namespace SOLLALIX.Axis_Core
{
	public partial class CoreInterop : ICoreInterop
	{	// CoreInterop
		private const string Name = nameof(CoreInterop);
		//-------
		private AxisModel axModel { get { return AxisMundi.axModel; } }
		private FileLauncher scLauncher { get { return axModel.scLauncher; } }
		private FileUser ndDefaultUser { get { return scLauncher.ndDefaultUser; } }
		/// <summary>
		/// Pending flags for the browser engine start and the update check, cleared by the
		/// completion callback.
		/// </summary>
		private bool atBrowserAsync { get; set; }
		private bool atUpdateAsync { get; set; }
		//-------
		#region ICoreInterop Members
		public RawXml ndInterop { get; private set; }

		public bool Init(RawXml parInterop)
		{
			ndInterop = parInterop;
			return InteropRoot.Init(this);
		}
		#endregion "ICoreInterop Members"
		//--------
		public void ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
		{
			AxisMundi.ShowException(parErr, parClass, parMethod, parExtraInfo);
		}
		//--------
		internal CoreInterop()
		{
		}
		//--------
		internal bool Init()
		{
			bool retValue = false;
			if (Init(scLauncher.ndInterop.GetFileXml())) { retValue = GetLocation(); }
			return retValue;
		}
		//--------
		internal virtual void Close()
		{
			InteropRoot.Close();
		}
	}
}
