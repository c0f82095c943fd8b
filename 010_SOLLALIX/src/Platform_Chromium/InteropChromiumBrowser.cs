/*
 * WPF Chromium browser control that forwards its events to the application through the owning
 * PlatformWindow. Init installs the display, download, life-span and request handlers and hooks
 * key and loading events. Those handlers turn CefSharp callbacks into CefSharpCmmd objects, which
 * InvokeActEvent sends. DownloadQueue remembers each download by URL so the download handler can
 * find and update the same command. Close cuts the link to the window, after which no command is
 * delivered.
 */
using CefSharp;
using CefSharp.Wpf;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_Browser;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_2D;
using System;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
#pragma warning disable ENC0018


/* SOLLALIX NOTE:
 * 
 *  https://github.com/cefsharp/CefSharp/issues/2691
 */
#pragma warning disable ENC0295

namespace SOLLALIX.Platform_Chromium
{
	internal class InteropChromiumBrowser : ChromiumWebBrowser, IInterfaceInput
	{
		private const string c_name = "InteropChromiumBrowser";

		/// <summary>
		/// Built from the current Address on each read; a null, empty or relative address makes the
		/// Uri constructor throw.
		/// </summary>
		internal Uri     atUrl       => new Uri(this.Address);
		internal Delegate ndActionEvent { get; private set; }
		internal Delegate ndKeyDown { get; private set; }
		internal PlatformWindow ndWindow { get; private set; }

		/// <summary>
		/// Download commands keyed by URL; the first DownloadQueue call creates the collection, and
		/// InteropDownload reads it.
		/// </summary>
		internal SectorNode scDownQueue { get; private set; }

		/// <summary>
		/// Bind the Title property. exple Label.Content shows Title property
		/// </summary>
		internal bool BindTitle(RawLabel parLabel)
		{
			// The label's element is cast with as, so an element that is not a WPF Label reaches
			// the binding as null.
			return GearBinding.BindLabel(this, "Title", parLabel.fwElement as Label);
        }

		internal bool BindSize(RawElement parElement)
        {
			return GearBinding.BindSize(this, parElement.fwElement);
        }

		private void ev_FrameLoadStart(object sender, FrameLoadStartEventArgs parArgs)
		{

		}

		private void ev_FrameLoadEnd(object sender, FrameLoadEndEventArgs parArgs)
		{

		}

		private void ev_ContextMenuOpening(object sender,System.Windows.Controls.ContextMenuEventArgs parArgs)
		{

		}
		private void ev_LoadingStateChanged(object sender,LoadingStateChangedEventArgs parArgs)
		{
			CefSharpCmmd atCmmd;
			// Only the end of a load (IsLoading false) is reported, as DocumentComplete carrying
			// the main frame URL.
			if(parArgs.IsLoading) return;
			if(ndActionEvent == null) return;
			atCmmd = new CefSharpCmmd(sollalix_WebBrowser.DocumentComplete);
			atCmmd.atParamString = parArgs.Browser.MainFrame.Url;
			InvokeActEvent(atCmmd);
		}
		private void ev_KeyDown(object sender, KeyEventArgs parArgs)
		{
			if(ndKeyDown == null) return;
			NodeCommand atCommand = new NodeCommand("");
			atCommand.atKey = GearKeyboard.ParseKey(parArgs.Key);
			// The key delegate's result decides whether WPF treats the key as handled and stops
			// routing it.
			parArgs.Handled = ndWindow.InvokeActEvent(ndKeyDown, atCommand);
		}

		public SOLLALIX.Platform_Browser.RawJavascript EvalScript(string parJavaScript)
		{
			// Waits on Result, so the calling thread blocks until the script returns.
			return new ChromiumJavaScript(this.EvaluateScriptAsync(parJavaScript).Result);
		}

		public async System.Threading.Tasks.Task<SOLLALIX.Platform_Browser.RawJavascript> EvalScriptAsync(string parJavaScript)
		{
			return new ChromiumJavaScript(await this.EvaluateScriptAsync(parJavaScript));
		}

		public async System.Threading.Tasks.Task<SOLLALIX.Platform_Browser.RawJavascript> EvalScriptAsync(string parJavaScript, params object[] parArgs)
		{
			return new ChromiumJavaScript(await this.EvaluateScriptAsync(parJavaScript,parArgs));
		}


		/// <summary>
		/// After Close ndWindow is null, and nothing is sent.
		/// </summary>
		internal bool InvokeActEvent(CefSharpCmmd parCommand)
		{
			// Short-circuits to false once Close has cleared ndWindow, so late engine callbacks
			// are dropped.
			return ndWindow != null && ndWindow.InvokeActEvent(ndActionEvent, parCommand);
		}
		public bool LoadHtml(string parHtml,string parUrl)
		{
			// Loads the markup as UTF-8 under the given URL without base64 encoding, and always
			// reports true.
			this.LoadHtml(parHtml, parUrl, Encoding.UTF8, false);
			return true;
		}

		internal CefSharpCmmd GetDownQueue(string parUrl)
		{
			return scDownQueue.ValueAs<CefSharpCmmd>(parUrl);
		}

		internal bool DownloadQueue(CefSharpCmmd parCommand)
		{
			bool ouResult = false;
			try
			{
				// The queue is created lazily, and the command is stored under its URL before the
				// download starts so the handler's lookup by downloadItem.Url can find it.
				if(scDownQueue == null) scDownQueue = new SectorNode();
				scDownQueue.Add(parCommand.atParamString, parCommand);
				this.StartDownload(parCommand.atParamString);
				ouResult = true;
			}
			catch(Exception err) { GearCefBrowser.ShowException(this,err,c_name, "DownloadQueue"); }
			return ouResult;
		}

		/// <summary> 
		/// Init the InteropChromiumBrowser before load Navigate()
		/// </summary>
		/// <param name="parActEvent">The Action raise when user interaction</param>
		/// <param name="parKeyDown"> The delegate call when user press any key in the keyboard</param>
		internal bool Init(Delegate parActEvent,Delegate parKeyDown)
		{
			bool ouResult= false; 
			try
			{
				// Call once before navigating: each call adds the event handlers again with +=.
				if(BrowserSettings != null) BrowserSettings.DefaultEncoding = "UTF-8";
				this.DisplayHandler      = new InteropDisplay();
				this.DownloadHandler     = new InteropDownload();
				this.LifeSpanHandler     = new InteropLifeSpan();
				this.RequestHandler      = new InteropRequest();
				this.PreviewKeyDown      += ev_KeyDown;
				this.ContextMenuOpening  += ev_ContextMenuOpening;
				this.FrameLoadStart      += ev_FrameLoadStart;
				this.FrameLoadEnd        += ev_FrameLoadEnd;
				this.LoadingStateChanged += ev_LoadingStateChanged;
				ndActionEvent    = parActEvent;
				ndKeyDown        = parKeyDown;
				ouResult = true;
			}
			catch(Exception err) { ndWindow.ShowException(err, c_name, "Init"); }

			return ouResult;
		}

		public InteropChromiumBrowser(PlatformWindow parWindow)
		{
			ndWindow = parWindow;
		}
		public virtual void Close()
		{
			// Clearing ndWindow makes InvokeActEvent return false from now on, and the download
			// handler is detached.
			ndWindow = null;
			this.DownloadHandler = null;
		}
    }
}
