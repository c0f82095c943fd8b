/*
 * CefSharp download handler that ties each download back to the command that
 * InteropChromiumBrowser.DownloadQueue stored under its URL. Before a download starts it picks the
 * target path. On each update it sets the command's action to invalid, cancelled or complete, or
 * else stores the progress, and then sends the command.
 */
using CefSharp;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Browser;
using SOLLALIX.Platform_Core;
using System;
#pragma warning disable ENC0018

namespace SOLLALIX.Platform_Chromium
{
	internal class InteropDownload : IDownloadHandler
	{
		private const string Name = "InteropDownload";

		public bool CanDownload(IWebBrowser chromiumWebBrowser, IBrowser browser,string url,string requestMethod)
		{
			return true;
		}
		public bool OnBeforeDownload(IWebBrowser parChromium,IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
		{
			bool ouResult = false;
			string inFileName;
			CefSharpCmmd inCmmd;
			InteropChromiumBrowser inBrowser = GearCefBrowser.Parse(parChromium);
			try
			{
				if(!downloadItem.IsValid) return ouResult;
				inCmmd = inBrowser.GetDownQueue(downloadItem.Url);
				// A command whose action is still "UserDownload" gets the item's file name and
				// MIME type and is switched to DownloadUpdate.
				if(inCmmd.atAction == "UserDownload")
				{
					inCmmd.ParseDownItem(downloadItem);
					inCmmd.SetAction(sollalix_WebBrowser.DownloadUpdate);
				}
				if(callback.IsDisposed) return ouResult;
				inFileName = inCmmd.ValueStr("DownloadTo");
				// With a DownloadTo folder the file is saved there under its suggested name
				// without a dialog; otherwise the suggested name is offered in a save dialog.
				if(!string.IsNullOrWhiteSpace(inFileName))
				{
					inFileName = GearPath.Combine(inFileName, downloadItem.SuggestedFileName);
					callback.Continue(inFileName,false);
				}
				else
				{
					callback.Continue(downloadItem.SuggestedFileName,true);
				}
			}
			catch(Exception err) { GearCefBrowser.ShowException(inBrowser,err,Name, "OnBeforeDownload"); }
			return ouResult;
		}

		// ---------- Manage Events ---------- //
		public void OnDownloadUpdated(IWebBrowser parChromium, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback) 
		{
			InteropChromiumBrowser inBrowser = GearCefBrowser.Parse(parChromium);
			try
			{
				CefSharpCmmd outCmmd  = inBrowser.GetDownQueue(downloadItem.Url);
				// Commands still marked UserDownload are left unchanged and are not sent.
				if(outCmmd.atAction == "UserDownload") return; // don't change 
				if(!downloadItem.IsValid)
				{ 
					outCmmd.SetAction(sollalix_WebBrowser.DownloadInvalid); 
				}
				else
				if(downloadItem.IsCancelled)
				{ 
					outCmmd.SetAction(sollalix_WebBrowser.DownloadCancel); 
				}
				else
				if(downloadItem.IsComplete)
				{ 
					outCmmd.SetAction(sollalix_WebBrowser.DocumentComplete); 
				}
				else 
				{ 
					// PercentComplete is an integer percent, so 45 becomes 0.45, stored under the
					// same "progress" key as page loading.
					outCmmd.SetValue("progress",downloadItem.PercentComplete/100d); 
				}
				inBrowser.InvokeActEvent(outCmmd);
			}
			catch(Exception err) { GearCefBrowser.ShowException(inBrowser,err,Name, "OnDownloadUpdated"); }
		}
 
	}
}
