using System;
using System.IO;
using System.Threading.Tasks;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using Xunit;
using static TestSupport;

namespace Model.Tests
{
    [CollectionDefinition("Program model", DisableParallelization = true)]
    public class ProgramModelCollection { }

    /// <summary>
    /// The program's model as the HTTP edge reaches it: the launcher and its default user. In HTTP
    /// mode errors are thrown, as without a model.
    /// </summary>
    internal class HttpModel : VirtualAxisModel
    {
        public HttpModel(FileLauncher parLauncher) { scLauncher = parLauncher; atHttp = true; }
    }

    /// <summary>
    /// The remote server's jobs against the data server stand-in on a folder: a listed file's read
    /// (the launcher's "Open from the server", HyperBook's and HyperAnalyzer's lists) and the help
    /// interface, at the address the shipped config names.
    /// </summary>
    [Collection("Program model")]
    public class HttpEdgeTests
    {
        /// <summary>
        /// The path of the shipped config's edge URL parId (a loopback address), where the stand-in
        /// serves its folder's file of that path.
        /// </summary>
        private static string ShippedPath(string parId)
        {
            string sAddress = null;
            ProgramDataTests.WithProgram((_, ndLauncher) => sAddress = ndLauncher.scEdgeUrl[parId].atServerUrl);
            Assert.True(new Uri(sAddress).IsLoopback);
            return new Uri(sAddress).AbsolutePath.TrimStart('/');
        }

        [Fact]
        public async Task RemoteFolder_ReadsAFile_HelpByItsAddress()
        {
            string sDir = Directory.CreateTempSubdirectory().FullName, sUrl = $"http://127.0.0.1:{LocalHttp.FreePort()}/";
            File.WriteAllBytes(Path.Combine(sDir, "sales.xlsx"), new byte[] { 80, 75, 3, 4, 9 });
            using DataServer.DataServer srv = new DataServer.DataServer(sUrl, sDir, MySqlConn);
            EdgeHttp ndHttp = new EdgeHttp(sUrl, "en", User());

            Assert.Equal(new byte[] { 80, 75, 3, 4, 9 }, await ndHttp.ValueBinaryAsync("sales.xlsx"));
            // A file the server lacks (404) reads as nothing, and an upload it refuses fails.
            Assert.Null(await ndHttp.GetByteArrayAsync(sUrl + "missing.xlsx", 0));
            Assert.Null(ndHttp.ValueBinary("missing.xlsx"));
            Assert.False(await ndHttp.MultipartFormUpload(sUrl + "rest/en/upload", new RawKeyValue(), "File", Path.Combine(sDir, "sales.xlsx")));

            string sHelp = ShippedPath("Help");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(sDir, sHelp)));
            File.WriteAllText(Path.Combine(sDir, sHelp), "<NodeInterface id=\"Help\" FlatType=\"Content\"><![CDATA[<Grid Name=\"Help\"/>]]></NodeInterface>");
            Assert.Equal("Grid", (await ndHttp.GetXmlUrlAsync<NodeInterface>(sUrl + sHelp)).GetXaml<RawXml>().atNodeName);
        }
    }
}
