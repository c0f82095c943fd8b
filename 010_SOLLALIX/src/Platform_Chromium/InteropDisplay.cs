/*
 * CefSharp display handler that turns address, favicon, loading-progress and title callbacks into
 * CefSharpCmmd objects. Each of these callbacks casts the browser to InteropChromiumBrowser and
 * reports any exception through it. The remaining callbacks do nothing or just return true.
 */
using CefSharp;
using CefSharp.Enums;
using CefSharp.Structs;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_Browser;
using System;
using System.Collections.Generic;

namespace SOLLALIX.Platform_Chromium
{
	internal class InteropDisplay : IDisplayHandler
	{
		private const string Name = "InteropDisplay";

		public void OnAddressChanged(IWebBrowser parChromium, AddressChangedEventArgs addressChangedArgs)
		{
			InteropChromiumBrowser inBrowser = GearCefBrowser.Parse(parChromium);
			try
			{
				// The static address is set first, so the command built next takes it as its
				// CefAddress default.
				CefSharpCmmd.atAddressChanged = addressChangedArgs.Address;
				CefSharpCmmd cmd = new CefSharpCmmd(sollalix_WebBrowser.OnAddressChanged);
				inBrowser.InvokeActEvent(cmd);
			}
			catch(Exception err) { GearCefBrowser.ShowException(inBrowser,err,Name, "OnAddressChanged"); }
		}

		public bool OnAutoResize(IWebBrowser chromiumWebBrowser, IBrowser browser, Size newSize)
		{
			return true;
		}

		public bool OnConsoleMessage(IWebBrowser chromiumWebBrowser,ConsoleMessageEventArgs consoleMessageArgs)
		{
			return true;
		}

		public bool OnCursorChange(IWebBrowser chromiumWebBrowser, IBrowser browser, IntPtr cursor, CursorType type, CursorInfo customCursorInfo)
		{
			return true;
		}
		
		public void OnFaviconUrlChange(IWebBrowser parChromium,IBrowser browser, IList<string> urls)
		{
			InteropChromiumBrowser inBrowser = GearCefBrowser.Parse(parChromium);
			try
			{
				CefSharpCmmd cmd = new CefSharpCmmd(sollalix_WebBrowser.IconUrlChange);
				// Only the first favicon URL is sent; an empty list throws here, and the catch
				// reports it.
				cmd.atParamString = urls[0];
				inBrowser.InvokeActEvent(cmd);
			}
			catch(Exception err) { GearCefBrowser.ShowException(inBrowser,err,Name, "OnFaviconUrlChange"); }
		}

		public void OnFullscreenModeChange(IWebBrowser chromiumWebBrowser, IBrowser browser, bool fullscreen)
		{

		}

		public void OnLoadingProgressChange(IWebBrowser parChromium, IBrowser browser, double progress)
		{
			InteropChromiumBrowser inBrowser = GearCefBrowser.Parse(parChromium);
			try
			{
				CefSharpCmmd cmd = new CefSharpCmmd(sollalix_WebBrowser.LoadingProgress);
				// The value is stored under the key "progress" exactly as CefSharp reports it, the
				// same key the download handler uses for its fraction.
				cmd.SetValue("progress",progress);
				inBrowser.InvokeActEvent(cmd);
			}
			catch(Exception err) { GearCefBrowser.ShowException(inBrowser,err,Name, "OnLoadingProgressChange"); }
		}

		public void OnStatusMessage(IWebBrowser chromiumWebBrowser, StatusMessageEventArgs statusMessageArgs)
		{

		}

		public void OnTitleChanged(IWebBrowser parChromium, TitleChangedEventArgs titleChangedArgs)
		{
			InteropChromiumBrowser inBrowser = GearCefBrowser.Parse(parChromium);
			try
			{
				// The new title goes into the command's string parameter.
				CefSharpCmmd cmd = new CefSharpCmmd(sollalix_WebBrowser.OnTitleChanged);
				cmd.atParamString = titleChangedArgs.Title;
			}
			catch(Exception err) { GearCefBrowser.ShowException(inBrowser,err,Name, "OnTitleChanged"); }
		}

		public bool OnTooltipChanged(IWebBrowser chromiumWebBrowser,ref string text)
		{
			return true;
		}

    }
}
