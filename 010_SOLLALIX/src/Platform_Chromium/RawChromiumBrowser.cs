using System;
using System.Threading.Tasks;
using CefSharp;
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
	public class ChromiunJavaScript : RawJavascript
	{
		private const string Name = "ChromiunJavaScript";
		private JavascriptResponse ndResponse => ndObject as JavascriptResponse;

		/// <summary>
		/// The script's value as text, or the engine's message when the script failed.
		/// </summary>
		public override string ResultStr()
		{
			return ndResponse.Success ? Convert.ToString(ndResponse.Result) ?? "" : ndResponse.Message;
		}

		public ChromiunJavaScript(JavascriptResponse parResponse) : base(parResponse) { }
	}

	/// <summary>
	/// Pop-up and closing handler of the Chromium engine.
	/// </summary>
	internal class InteropLifeSan : ILifeSpanHandler { }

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

		public RawChromiumBrowser(PlatformWindow parWindow, string parName) : base(new InteropChromiumBrowser(parWindow), parName) { }
	}
}
