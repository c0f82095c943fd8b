/*
 * Builds WebClient instances rooted at a sub-folder of a base URL and records download progress
 * and completion in public fields that callers can poll. The constructor parses the base URL and
 * applies proxy settings from the user file to the process-wide WebRequest.DefaultWebProxy, which
 * affects every later request in the process. CreateWebClient resets both fields and wires the
 * client's events to handlers that update them. Every client created from one instance shares the
 * same fields.
 */
using SOLLALIX.Model_Xml;
using System;
using System.ComponentModel;
using System.Net;

namespace SOLLALIX.Model_Core
{
  public class EdgeHttpAsync
  {
    private const string Name = nameof(EdgeHttpAsync);

    #region Properties

    private string atUserName { get; set; }

    private string atUserPass { get; set; }

    #endregion Properties

    #region Methods

    private Uri fwUrl;

    public WebClient CreateWebClient(String parFolder)
    {
      WebClient web;
      try
      {
        web = new WebClient
        {
          BaseAddress = fwUrl.AbsoluteUri + parFolder + "/",
          Proxy = WebRequest.DefaultWebProxy
        };

        web.DownloadFileCompleted += http_FileCompleted;
        web.DownloadProgressChanged += http_DownloadProgressChanged;
        web.DownloadDataCompleted += http_DownloadCompleted;
        atLastProgress = 0;

        atDownloadFinished = false;
      }
      catch (Exception e)
      {
        web = null;
        GearModelCore.ShowException(e, Name, "CreateWebClient");
      }

      return web;
    }

    private void http_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs parArgs)
    {
      atLastProgress = parArgs.ProgressPercentage;
    }

    public bool atDownloadFinished;
    public double atLastProgress;

    private void http_DownloadCompleted(object sender, DownloadDataCompletedEventArgs parArgs)
    {
      atDownloadFinished = true;
    }

    private void http_FileCompleted(object sender, AsyncCompletedEventArgs parArgs)
    {
      atDownloadFinished = true;
    }

    /// <summary>
    /// An empty parBaseUrl leaves fwUrl null; a non-empty value that isn't an absolute URI makes
    /// the Uri constructor throw here, outside any catch.
    /// </summary>
    public EdgeHttpAsync(String parBaseUrl, FileUser parUser)
    {
      if (parBaseUrl.Length > 0)
        fwUrl = new Uri(parBaseUrl);

      InitProxy(parUser);
    }

    /// <summary>
    /// Proxy Definitions
    /// </summary>
    private Boolean InitProxy(FileUser parUser)
    {
      bool bRet = false;

      try
      {
        String strValue = parUser.atProxyServer;
        // An empty value or "(none)" leaves the default proxy untouched; "(defaultproxy)" keeps
        // the system proxy but still attaches credentials; any other value becomes the proxy
        // address.
        if (strValue.Length == 0 || GearAux.IsEqualStr(strValue, "(none)"))
          return true;

        if (!GearAux.IsEqualStr(strValue, "(defaultproxy)"))
          WebRequest.DefaultWebProxy = new WebProxy(strValue);

        // ProxyCredentials answers true for every URI, so the user file's proxy credentials are
        // offered to any host that challenges.
        AuthenticationManager.CredentialPolicy = new ProxyCredentials();
        WebRequest.DefaultWebProxy.Credentials = new NetworkCredential(parUser.atProxyUser, parUser.atProxyPass);
      }
      catch (Exception e)
      {
        GearModelCore.ShowException(e, Name, "InitProxy");
      }

      return bRet;
    }

    public virtual void Close()
    {
      fwUrl = null;
    }

    #endregion Methods

    #region netCredits

    private class ProxyCredentials : ICredentialPolicy
    {
      bool ICredentialPolicy.ShouldSendCredential(Uri challengeUri, WebRequest request, NetworkCredential credential,
        IAuthenticationModule authenticationModule)
      {
        return true;
      }
    }

    #endregion netCredits
  } // Class
} // Namespace
