// Stand-in for the CefSharp browser engine, which no registry here serves (not CefSharp). A browser
// engine is not rebuilt: these are the members the Platform calls, with no engine behind them.
// libcef.dll beside it is an empty placeholder laid out in the program folder; Cef starts no engine
// and answers started, so the browsers are empty panels; scripts answer unsuccessfully, downloads do
// not start, and with no pages loaded there is no history to go back, forward or reload.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace CefSharp
{
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsShutdown { get; private set; }

        /// <summary>
        /// There is no engine to start: answers true, and the browsers stay empty.
        /// </summary>
        public static bool Initialize(CefSettings settings) { return IsInitialized = true; }
        public static void Shutdown() { IsShutdown = true; }
    }

    /// <summary>
    /// Handle of the engine library: the file must exist.
    /// </summary>
    public sealed class CefLibraryHandle : IDisposable
    {
        public bool IsInvalid { get; }
        public CefLibraryHandle(string path) { IsInvalid = !System.IO.File.Exists(path); }
        public void Dispose() { }
    }

    public class CefSettings
    {
        public string BrowserSubprocessPath { get; set; }
        public string CachePath { get; set; }
        public string Locale { get; set; }
        public string LocalesDirPath { get; set; }
        public string ResourcesDirPath { get; set; }
        public bool PersistSessionCookies { get; set; }
        public string UserAgent { get; set; }
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
        public void EnablePrintPreview() { CefCommandLineArgs["enable-print-preview"] = "1"; }
    }

    public class ProxyOptions
    {
        public string IP { get; }
        public string Port { get; }
        public string Username { get; }
        public string Password { get; }
        public string BypassList { get; }
        public ProxyOptions(string ip, string port, string username, string password, string bypassList)
        {
            IP = ip; Port = port; Username = username; Password = password; BypassList = bypassList;
        }
    }

    public static class CefSharpSettings
    {
        public static ProxyOptions Proxy { get; set; }
    }

    public interface IBrowserSettings { string DefaultEncoding { get; set; } }
    public class BrowserSettings : IBrowserSettings { public string DefaultEncoding { get; set; } }

    public interface IFrame { string Url { get; } }
    public interface IBrowser { IFrame MainFrame { get; } }

    public interface IWebBrowser
    {
        string Address { get; }
        string Title { get; }
    }

    public interface IDisplayHandler { }
    public interface IDownloadHandler { }
    public interface ILifeSpanHandler { }
    public interface IRequestHandler { }

    public class DownloadItem
    {
        public bool IsValid { get; set; }
        public bool IsCancelled { get; set; }
        public bool IsComplete { get; set; }
        public int PercentComplete { get; set; }
        public string Url { get; set; }
        public string SuggestedFileName { get; set; }
        public string MimeType { get; set; }
    }

    public interface IBeforeDownloadCallback
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }
    public interface IDownloadItemCallback { }

    public class AddressChangedEventArgs : EventArgs { public string Address { get; set; } }
    public class TitleChangedEventArgs : EventArgs { public string Title { get; set; } }
    public class ConsoleMessageEventArgs : EventArgs { public string Message { get; set; } }
    public class StatusMessageEventArgs : EventArgs { public string Value { get; set; } }
    public class FrameLoadStartEventArgs : EventArgs { public string Url { get; set; } }
    public class FrameLoadEndEventArgs : EventArgs { public string Url { get; set; } }
    public class LoadingStateChangedEventArgs : EventArgs
    {
        public bool IsLoading { get; set; }
        public IBrowser Browser { get; set; }
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    public static class WebBrowserExtensions
    {
        /// <summary>
        /// No engine runs the script: the answer is unsuccessful.
        /// </summary>
        public static Task<JavascriptResponse> EvaluateScriptAsync(this IWebBrowser browser, string script, params object[] args)
        {
            return Task.FromResult(new JavascriptResponse { Success = false, Message = "No browser engine" });
        }
        public static void LoadHtml(this Wpf.ChromiumWebBrowser browser, string html, string url, Encoding encoding, bool oneTimeUse)
        {
            browser.Address = url;
        }
        public static void StartDownload(this IWebBrowser browser, string url) { }
        /// <summary>
        /// No engine loads pages, so there is no history: nothing to go back, forward or reload.
        /// </summary>
        public static void Back(this IWebBrowser browser) { }
        public static void Forward(this IWebBrowser browser) { }
        public static void Reload(this IWebBrowser browser) { }
    }
}

namespace CefSharp.Enums
{
    public enum CursorType { Pointer, Cross, Hand, IBeam, Wait, Help, Custom }
}

namespace CefSharp.Structs
{
    public struct Size { public int Width; public int Height; }
    public struct CursorInfo { public Size Size; }
}

namespace CefSharp.Wpf
{
    /// <summary>
    /// The browser control: an empty WPF control that keeps its address and title.
    /// </summary>
    public class ChromiumWebBrowser : System.Windows.Controls.Control, IWebBrowser
    {
        public static readonly System.Windows.DependencyProperty AddressProperty =
            System.Windows.DependencyProperty.Register(nameof(Address), typeof(string), typeof(ChromiumWebBrowser));
        public static readonly System.Windows.DependencyProperty TitleProperty =
            System.Windows.DependencyProperty.Register(nameof(Title), typeof(string), typeof(ChromiumWebBrowser));

        public string Address { get => (string)GetValue(AddressProperty); set => SetValue(AddressProperty, value); }
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public IBrowserSettings BrowserSettings { get; set; } = new BrowserSettings();
        public IDisplayHandler DisplayHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IRequestHandler RequestHandler { get; set; }

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
    }
}
