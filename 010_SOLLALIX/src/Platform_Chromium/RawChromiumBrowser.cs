using System;
using System.Threading.Tasks;
using CefSharp;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Browser;
using SOLLALIX.Platform_Core;

namespace SOLLALIX.Platform_Chromium
{
	/// <summary>
	/// Script and page input of a browser control.
	/// </summary>
	public interface IInterfaceInput
	{
		RawJavascript EvalScript(string parJavaScript);
		Task<RawJavascript> EvalScriptAsync(string parJavaScript);
		Task<RawJavascript> EvalScriptAsync(string parJavaScript, params object[] parArgs);
		bool LoadHtml(string parHtml, string parUrl);
	}

	/// <summary>
	/// Result of a script run by the Chromium engine.
	/// </summary>
	public class ChromiumJavaScript : RawJavascript
	{
		private const string Name = "ChromiumJavaScript";
		private JavascriptResponse ndResponse => ndObject as JavascriptResponse;

		/// <summary>
		/// The script's value as text, or the engine's message when the script failed.
		/// </summary>
		public override string ResultStr()
		{
			return ndResponse.Success ? Convert.ToString(ndResponse.Result) ?? "" : ndResponse.Message;
		}

		public ChromiumJavaScript(JavascriptResponse parResponse) : base(parResponse) { }
	}

	/// <summary>
	/// Pop-up and closing handler of the Chromium engine.
	/// </summary>
	internal class InteropLifeSpan : ILifeSpanHandler { }

	/// <summary>
	/// Request handler of the Chromium engine.
	/// </summary>
	internal class InteropRequest : IRequestHandler { }

	/// <summary>
	/// The platform's web browser on the Chromium engine.
	/// </summary>
	public class RawChromiumBrowser : RawWebBrowser
	{
		private const string Name = "RawChromiumBrowser";
		private InteropChromiumBrowser fwBrowser => (InteropChromiumBrowser)fwElement;

		public override Uri atUrl => fwBrowser.atUrl;
		public override Task<RawJavascript> EvalScriptAsync(string parJavaScript) { return fwBrowser.EvalScriptAsync(parJavaScript); }
		public override Task<RawJavascript> EvalScriptAsync(string parJavaScript, params object[] parArgs) { return fwBrowser.EvalScriptAsync(parJavaScript, parArgs); }
		public override bool BindTitle(RawLabel parLabel) { return fwBrowser.BindTitle(parLabel); }
		public override bool LoadHtml(string parHtml, string parUrl) { return fwBrowser.LoadHtml(parHtml, parUrl); }
		public override bool Navigate(string parUrl)
		{
			fwBrowser.Address = parUrl;
			return true;
		}
		public override bool Init(Delegate parActEvent, Delegate parKeyDown, double parMaxWidth, double parMaxHeight)
		{
			fwBrowser.MaxWidth = parMaxWidth;
			fwBrowser.MaxHeight = parMaxHeight;
			return fwBrowser.Init(parActEvent, parKeyDown);
		}
		/// <summary>
		/// The command's action on the engine's history: Back, Forward or Refresh.
		/// </summary>
		public override bool History(NodeCommand parCommand)
		{
			bool bDone = true;
			try
			{
				switch (parCommand.atAction)
				{
					case "Back": fwBrowser.Back(); break;
					case "Forward": fwBrowser.Forward(); break;
					case "Refresh": fwBrowser.Reload(); break;
					default: bDone = false; break;
				}
			}
			catch (Exception err) { bDone = false; GearPlatform.ShowException(err, Name, "History"); }
			return bDone;
		}
		/// <summary>
		/// Shows the camera: a page whose video fills the browser, asked of the engine at parWidth
		/// and the stage's aspect ("w" 16:9, else 4:3).
		/// </summary>
		public override bool InitWebCam(double parWidth, string parAspect)
		{
			string sAspect = parAspect == "w" ? "16 / 9" : "4 / 3";
			return LoadHtml("<html><body style=\"margin:0;overflow:hidden;background:black\">"
				+ "<video id=\"cam\" autoplay muted style=\"width:100%;height:100%;object-fit:cover\"></video><script>"
				+ $"navigator.mediaDevices.getUserMedia({{ video: {{ width: {(int)parWidth}, aspectRatio: {sAspect} }} }})"
				+ ".then(s => document.getElementById('cam').srcObject = s);</script></body></html>", "https://webcam.sollalix/");
		}

		public RawChromiumBrowser(PlatformWindow parWindow, string parName) : base(new InteropChromiumBrowser(parWindow), parName) { }
	}
}
