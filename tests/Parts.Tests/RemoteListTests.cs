using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using Xunit;
using static TestSupport;

namespace Parts.Tests
{
    /// <summary>
    /// Open remote (DialogScene.OpenRemote, the scenes' new-session dialogs): the server's file list
    /// in the launcher's page, each style it names keyed before it is used.
    /// </summary>
    [Collection("Program model")]
    public class RemoteListTests
    {
        /// <summary>
        /// This subclass exists only to call FileListAsync with the page's style and an empty last
        /// argument.
        /// </summary>
        private class ListDialog(FileLauncher parLauncher) : FlatDialog(null, parLauncher)
        {
            public Task<XamlTable> List(EdgeHttp parHttp, XamlUserControl parPage) => FileListAsync(parHttp, parPage.scStyle, "");
        }

        [Fact]
        public async Task RemoteFileList_ShowsInTheLauncherPage()
        {
            // A free port lets this server start even when another test holds a fixed one.
            string sDir = Directory.CreateTempSubdirectory().FullName, sUrl = $"http://127.0.0.1:{LocalHttp.FreePort()}/";
            string[] arFile = { "sales.xlsx", "book.json" };
            foreach (string sFile in arFile) File.WriteAllText(Path.Combine(sDir, sFile), sFile);
            using DataServer.DataServer srv = new DataServer.DataServer(sUrl, sDir, MySqlConn);
            string sConfig = RepoFile("003_HyperCubeProgram", "data", "HyperCube.config.xml");
            FileLauncher ndLauncher = new FileLauncher(sConfig);
            // The model must be initialised before any page is built, and it is closed in finally
            // so a failed assertion does not leave it open for the next test in the collection.
            GearModelCore.Init(new VirtualAxisModel(), Path.GetDirectoryName(sConfig), "hctmp");
            try
            {
                XamlUserControl ndTemplate = new XamlUserControl();
                Assert.True(ndTemplate.InitStyle(ndLauncher));
                XamlUserControl ndPage = new XamlUserControl(ndTemplate.atXmlDocument)
                    { scStyle = new FileApplication(ndLauncher.scPath["HyperCube"].FullPath(), true).scInterface.GetStyle<NodeStyle>("DefaultStyle") };
                // Styles are loaded before any content is set.
                Assert.True(ndPage.scResource.LoadAppStyle());

                XamlTable ndTable = await new ListDialog(ndLauncher).List(new EdgeHttp(sUrl, "en", User()), ndPage);
                Assert.True(ndPage.SetContent(ndTable.atNodeContent));
                string sPage = ndPage.atXmlDocument;
                // Each file name must appear as element text in the page.
                Assert.All(arFile, s => Assert.Contains($">{s}<", sPage));
                // XAML resolves a StaticResource only against a key defined earlier, so each
                // referenced key must come before its first use.
                foreach (Match mtStyle in Regex.Matches(sPage, "StaticResource ([^}]+)}"))
                    Assert.True(sPage.IndexOf($"x:Key=\"{mtStyle.Groups[1]}\"") is int iKey && iKey > -1 && iKey < mtStyle.Index, mtStyle.Groups[1].Value);
            }
            finally { GearModelCore.Close(); }
        }
    }
}
