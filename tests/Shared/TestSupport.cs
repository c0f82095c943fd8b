using System;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Xml;

/// <summary>
/// What the test projects share: the live servers' connection strings, a user and temp files.
/// </summary>
internal static class TestSupport
{
    /// <summary>
    /// The MariaDB and PostgreSQL databases of .ci/run (HC_MYSQL, HC_PGSQL), localhost by default.
    /// </summary>
    internal static string MySqlConn => Environment.GetEnvironmentVariable("HC_MYSQL") ?? "server=localhost;database=hctest;uid=hc;pwd=hcpass";
    internal static string PgSqlConn => Environment.GetEnvironmentVariable("HC_PGSQL") ?? "Host=localhost;Database=hctest;Username=hc;Password=hcpass";

    /// <summary>
    /// A launcher user whose location is not known, as on a machine without a gateway: no proxy.
    /// </summary>
    internal static FileUser User()
    {
        return new FileUser(new RawXml("<LauncherUser/>", sollalix_NodeType.XmlContent));
    }

    /// <summary>
    /// A zip file of the entries given as name, content pairs (a workbook, a spreadsheet).
    /// </summary>
    internal static string TempZip(string parExt, params string[] parNameContent)
    {
        string sFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + parExt);
        using (ZipArchive zip = ZipFile.Open(sFile, ZipArchiveMode.Create))
            for (int i = 0; i < parNameContent.Length; i += 2)
                using (StreamWriter w = new StreamWriter(zip.CreateEntry(parNameContent[i]).Open(), new UTF8Encoding(false)))
                    w.Write(parNameContent[i + 1]);
        return sFile;
    }

    /// <summary>
    /// A path under the repository's root (the folder of HyperCube.sln).
    /// </summary>
    internal static string RepoFile(params string[] parPath)
    {
        string sDir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(sDir, "HyperCube.sln"))) sDir = Path.GetDirectoryName(sDir);
        return Path.Combine(new[] { sDir }.Concat(parPath).ToArray());
    }

    internal static string TempFile(string parExt, string parContent)
    {
        string sFile = Path.Combine(Path.GetTempPath(), "hc_" + Guid.NewGuid().ToString("N") + parExt);
        File.WriteAllText(sFile, parContent);
        return sFile;
    }
}

/// <summary>
/// The loopback servers' ports.
/// </summary>
internal static class LocalHttp
{
    internal static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int iPort = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return iPort;
    }
}
