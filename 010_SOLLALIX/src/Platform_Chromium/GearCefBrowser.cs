/*
 * Starts and stops the process-wide CefSharp engine and helps handlers reach the owning browser
 * wrapper. Init resolves the engine folder from the XML settings and checks that libcef.dll exists
 * and loads. It then builds CefSettings with locale, user agent, cache, extra command-line
 * switches and an optional proxy, and initializes Cef once. Parse, GetWindow and ShowException
 * cast a CefSharp browser back to InteropChromiumBrowser so errors reach its window.
 */
using CefSharp;
using CefSharp.Wpf;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_Core;
using System;
using System.IO;

namespace SOLLALIX.Platform_Chromium
{
	/// <summary>
	/// SOLLALIX massive use of parWindow because the Dispatch between Dll Application modules
	/// </summary>
	public static class GearCefBrowser
	{
		private const string Name = "GearCefBrowser";

		internal static string atCefBin { get; private set; }

		/// <summary>
		/// True only after Init has set the engine folder and Cef reports itself initialized;
		/// before Init it stays false without touching Cef.
		/// </summary>
		public static bool atIsStarted
		{
			get
			{
				bool ouResult = false;
				if(atCefBin != null) ouResult = Cef.IsInitialized;
				return ouResult;
			}
		}
		internal static string ShowException(IWebBrowser parChromium, Exception parErr,string parClass,string parMethod)
		{
			return ShowException(Parse(parChromium), parErr, parClass, parMethod);
		}
		internal static string ShowException(InteropChromiumBrowser parChromium, Exception parErr,string parClass,string parMethod)
		{
			return parChromium.ndWindow.ShowException(parErr, parClass, parMethod);
		}
		internal static PlatformWindow GetWindow(IWebBrowser parChromium)
		{
			return Parse(parChromium).ndWindow;
		}

		/// <summary>
		/// Hard cast: any IWebBrowser that is not an InteropChromiumBrowser throws
		/// InvalidCastException here.
		/// </summary>
		internal static InteropChromiumBrowser Parse(IWebBrowser parChromium)
		{
			return (InteropChromiumBrowser)parChromium;
		}

		public static bool Init(FileUser parDefaultUser,XmlChromiumEngine parXmlChromium)
		{
			bool ouResult = false;
			string inPathCef;
			string inCultureId = "en-US";   // default English 
			FileUser inRefUser;
			CefLibraryHandle inLibrary = null;
			try
			{
				string inPath = GearPath.FullPath(parXmlChromium.atRelativePath);
				inPathCef = GearPath.Combine(inPath,"libcef.dll");
				// A missing libcef.dll throws; the catch below reports it and Init returns false.
				if(!GearPath.FileExists(inPathCef))
				{ 
					throw new FileNotFoundException(inPathCef);
				}
				if(parDefaultUser != null) { inCultureId = parDefaultUser.atCultureId; }
				atCefBin = inPath;
				// Loading the library tests that the DLL is usable; the finally block disposes the
				// handle whatever the outcome.
				inLibrary = new CefLibraryHandle(inPathCef);
				if(inLibrary.IsInvalid)
				{
					return ouResult;
				}
				CefSettings atSettings = new CefSettings
				{
					BrowserSubprocessPath = GearPath.Combine(atCefBin,"CefSharp.BrowserSubprocess.exe"),
					CachePath             = parXmlChromium.atCache,
					Locale                = inCultureId,
					LocalesDirPath        = GearPath.Combine(atCefBin,@"locales\"),
					ResourcesDirPath      = atCefBin,   
					PersistSessionCookies = true,
					UserAgent             = parXmlChromium.atUserAgent
				};
				atSettings.EnablePrintPreview();
				var inCommandLine = atSettings.CefCommandLineArgs;
				// Each NodeCefLineArg adds one switch named by its Id, carrying its Value.
				foreach(NodeCefLineArg inCefArg in parXmlChromium.ArrayNode())
				{
					inCommandLine.Add(inCefArg.atId,inCefArg.atValue);
				}
				if(parDefaultUser != null)
				{
					inRefUser = parDefaultUser;
					if(!string.IsNullOrWhiteSpace(inRefUser.atProxyUser))
					{
						CefSharpSettings.Proxy = new ProxyOptions(inRefUser.atProxyIp, inRefUser.atProxyPort, inRefUser.atProxyUser, inRefUser.atProxyPass, "");
					}
				}
				// An engine that is already running counts as success, and Initialize is skipped.
				if(!(ouResult = Cef.IsInitialized))
				{
					ouResult = Cef.Initialize(atSettings);
				}
			}
			catch(Exception err) { GearPlatform.ShowException(err, Name, "Init"); }
			finally
			{
				if(inLibrary != null) inLibrary.Dispose();
			}
			return ouResult;
		}
		public static void Close()
		{
			// Shutdown runs only if it has not already happened, and any exception it throws is
			// ignored.
			if(!Cef.IsShutdown ) 
			{ 
				try{ Cef.Shutdown(); }catch {}
			}
		}

    }
}
