using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Xml;

/// <summary>
/// What the test projects share: the live servers' connection strings, a user and a temp file.
/// </summary>
internal static class TestSupport
{
    /// <summary>
    /// The MariaDB and PostgreSQL databases of .ci/run (HC_MYSQL, HC_PGSQL), localhost by default.
    /// </summary>
    internal static string MySqlConn => Environment.GetEnvironmentVariable("HC_MYSQL") ?? "server=localhost;database=hctest;uid=hc;pwd=hcpass";
    internal static string PgSqlConn => Environment.GetEnvironmentVariable("HC_PGSQL") ?? "Host=localhost;Database=hctest;Username=hc;Password=hcpass";

    /// <summary>
    /// A launcher user at its Home location, which sets no proxy.
    /// </summary>
    internal static FileUser User()
    {
        FileUser ndUser = new FileUser(new RawXml("<LauncherUser/>", sollalix_NodeType.XmlContent));
        ndUser.ProxySettings(new NodeLocation(new RawXml("<NodeLocation id=\"Home\"/>", sollalix_NodeType.XmlContent)));
        return ndUser;
    }

    internal static string TempFile(string parExt, string parContent)
    {
        string sFile = Path.Combine(Path.GetTempPath(), "hc_" + Guid.NewGuid().ToString("N") + parExt);
        File.WriteAllText(sFile, parContent);
        return sFile;
    }
}

/// <summary>
/// A small HTTP server on 127.0.0.1 that answers by path (any other path with the path itself)
/// and keeps each request body.
/// </summary>
internal sealed class LocalHttp : IDisposable
{
    private readonly HttpListener fwListener = new HttpListener();
    public readonly ConcurrentDictionary<string, string> scBody = new ConcurrentDictionary<string, string>();
    public string atUrl { get; }

    public LocalHttp()
    {
        atUrl = $"http://127.0.0.1:{FreePort()}/";
        fwListener.Prefixes.Add(atUrl);
        fwListener.Start();
        Task.Run(Serve);
    }

    internal static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int iPort = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return iPort;
    }

    private async Task Serve()
    {
        while (fwListener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await fwListener.GetContextAsync(); } catch { return; }
            string sPath = ctx.Request.Url.AbsolutePath;
            scBody[sPath] = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            string sType = "text/xml", sAnswer;
            if (sPath == "/data.json") { sType = "application/json"; sAnswer = "{\"Title\":\"Remote\",\"Count\":3}"; }
            else if (sPath == "/data.xml") sAnswer = "<SectorFile><NodeFile id=\"a.xlsx\"/></SectorFile>";
            else if (sPath == "/file.bin") { sType = "application/octet-stream"; sAnswer = new string('x', 20000); }
            else if (sPath.StartsWith("/rest/")) sAnswer = $"<Answer path=\"{sPath}\"/>";
            else if (sPath == "/fail.xml") sAnswer = "<Err Message=\"refused\"/>";
            else sAnswer = sPath;
            byte[] b = Encoding.UTF8.GetBytes(sAnswer);
            ctx.Response.ContentType = sType;
            ctx.Response.ContentLength64 = b.Length;
            ctx.Response.OutputStream.Write(b, 0, b.Length);
            ctx.Response.Close();
        }
    }

    public void Dispose() { fwListener.Stop(); }
}
