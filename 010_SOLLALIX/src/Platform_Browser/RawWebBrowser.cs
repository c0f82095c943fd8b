using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace SOLLALIX.Platform_Browser
{
	/// <summary>
	/// Represents the state of the WebBrowser NType.
	/// </summary>
	public enum sollalix_WebBrowser
	{
		/// <summary>
		/// Default enum.
		/// </summary>
		None = 0, 
		/// <summary>
		/// Get Icon Url change.
		/// </summary>
		IconUrlChange = 1, 
		/// <summary>
		/// Loading Progress Bar.
		/// </summary>
		LoadingProgress = 2, 
		/// <summary>
		/// Chromium address changed.
		/// </summary>
		OnAddressChanged = 3, 
		/// <summary>
		/// Chromium on before browse.
		/// </summary>
		OnBeforeBrowse = 4, 
		/// <summary>
		/// Usually used to trigger clicking disposition on.
		/// </summary>
		OnBeforeBrowse4x = 5, 
		/// <summary>
		/// Chromium on before popup.
		/// </summary>
		OnBeforePopup = 6, 
		/// <summary>
		/// Document title changed.
		/// </summary>
		OnTitleChanged = 7, 
		/// <summary>
		/// Chromium download init.
		/// </summary>
		DownloadInit = 8,
		/// <summary>
		/// Chromium download update.
		/// </summary>
		DownloadUpdate = 9,
		/// <summary>
		/// Chromium download cancel.
		/// </summary>
		DownloadCancel = 10,
		/// <summary>
		/// Chromium download invalid.
		/// </summary>
		DownloadInvalid = 11, 
		/// <summary>
		/// Document complete.
		/// </summary>
		DocumentComplete = 12, 
		/// <summary>
		/// Chromium window new.
		/// </summary>
		WindowNew = 13,
		LandBrowser,
	}

	/// <summary>
	/// The base class returns an empty result, and derived classes read ndObject.
	/// </summary>
	public class RawJavascript
	{
		private const string Name = "RawJavascript";

		protected object ndObject { get; private set; }

		public virtual string ResultStr()
		{
			return "";
		}
        
		public RawJavascript(object parObject)
		{
			ndObject = parObject;
		}
	}
	/// <summary>
	/// A browser element with no engine behind it. Its methods report success and do nothing, and
	/// script evaluation returns the default value.
	/// </summary>
	public class RawWebBrowser : RawElement
	{
		private const string Name = "RawWebBrowser";
	
		public virtual async Task<RawJavascript> EvalScriptAsync(string parJavaScript)
		{
			return await GearAsync.WaitDefault<RawJavascript>();
		}
		public virtual async Task<RawJavascript> EvalScriptAsync(string parJavaScript, params object[] parArgs)
		{
			return await GearAsync.WaitDefault<RawJavascript>();
		}
		/// <summary>
		/// Always null in the base class.
		/// </summary>
		public virtual Uri atUrl { get => null; }
		public virtual bool InitWebCam(double parWidth,string parAspect) { return true; }
		public virtual bool BindTitle(RawLabel parLabel) { return true; }
		public virtual byte[] RenderPage() { return null; }
		public virtual bool SavePdf(string parFileName) { return true; }
		public virtual bool SavePage(string parFileName) { return true; }
		public virtual bool SavePreferences(string parFileName) { return true; }
		public virtual bool History(NodeCommand parCommand) { return true; }
		public virtual bool Navigate(string parUrl) { return true; }
		public virtual bool LoadHtml(string parHtml,string parUrl) { return true; }
		public virtual bool Init(Delegate parActEvent,Delegate parKeyDown,double parMaxWidth,double parMaxHeight) { return true; }

		internal RawWebBrowser(FrameworkElement parElement, string parName) : base(parElement, parName)
		{
		}
	}
}
