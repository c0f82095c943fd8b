using System;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using Xunit;

namespace Model.Tests
{
    /// <summary>
    /// The data files the program and its plug-ins ship, read as the start reads them from the
    /// program's output, where the build lays them out.
    /// </summary>
    [Collection("Program model")]
    public class ProgramDataTests
    {
        internal static string ProgramFolder()
        {
            string sTests = AppContext.BaseDirectory;
            string sConfig = Path.GetFileName(Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(sTests)));
            return Path.GetFullPath(Path.Combine(sTests, "../../../../../003_HyperCubeProgram/bin", sConfig, "net10.0-windows"));
        }

        /// <summary>
        /// Runs a test on the launcher of the program's output (its folder and the launcher), with
        /// the model the start builds on it, closed after.
        /// </summary>
        internal static void WithProgram(Action<string, FileLauncher> parTest)
        {
            string sProgram = ProgramFolder();
            FileLauncher ndLauncher = new FileLauncher(Path.Combine(sProgram, "HyperCube.config.xml"));
            GearModelCore.Init(new HttpModel(ndLauncher), sProgram, "hctmp");
            try { parTest(sProgram, ndLauncher); }
            finally { GearModelCore.Close(); }
        }

        /// <summary>
        /// The launcher menu's links, every file of the menu folder loaded.
        /// </summary>
        private static SectorLauncherLink LauncherLinks(FileLauncher parLauncher, string parCulture)
        {
            SectorLauncherLink scLink = new SectorLauncherLink(parCulture);
            foreach (string sFile in Directory.GetFiles(parLauncher.scPath["LauncherMenu"].FullPath(), "*.json")) { Assert.True(scLink.LoadFile(sFile), sFile); }
            return scLink;
        }

        [Fact]
        public void ShippedStartFiles_NameOnlyShippedFiles()
        {
            WithProgram((_, ndLauncher) =>
            {
                Assert.False(ndLauncher.atInitError);
                // The user file is copied from its template on the first start.
                string sRoaming = Directory.CreateTempSubdirectory().FullName;
                Assert.True(ndLauncher.Init(sRoaming, "images/Themes/tesseract.gif"));
                Assert.True(File.Exists(Path.Combine(sRoaming, "LauncherUser.xml")));
                Assert.True(GearPath.FileExists(GearPath.FullPath(ndLauncher.atSplashScreen)));
                // Remote lists and downloads go to the edge URL the user file names: a loopback setting.
                Assert.True(new Uri(ndLauncher.scEdgeUrl[ndLauncher.ndDefaultUser.atEdgeUrlId].atServerUrl).IsLoopback);

                RawXml ndStyle = ndLauncher.RootUI();
                Assert.NotNull(ndStyle["SectorFlatTabbed"]);
                Assert.NotEmpty(ndStyle["SectorXamlStyle"].ArrayNode());
                RawXml ndInterop = ndLauncher.ndInterop.GetFileXml();
                // The engine switch (GearCefBrowser.Init) that gives the webcam page (RawChromiumBrowser.InitWebCam) the camera.
                Assert.Equal("1", ndInterop["ChromiumEngine"]["SectorCefLineArg"].ArrayNode().Single(n => n.ValueStr("Id") == "enable-media-stream").ValueStr("Value"));
                Assert.NotNull(ndInterop["SectorSocket"]);

                FileApplication ndApp = new FileApplication(ndLauncher.scPath["HyperCube"].PathByLangCode(ndLauncher.ndDefaultUser), true);
                Assert.EndsWith("SollaLixInteract", ndApp.atStartClass);

                SectorLauncherLink scLink = LauncherLinks(ndLauncher, ndLauncher.ndDefaultUser.atCultureId);
                Assert.Subset(scLink.ArrayKey().ToHashSet(), new[] { "HyperAnalyzer", "HyperRelational", "HyperBook", "HyperLibrary", "HyperStone" }.ToHashSet());
            });
        }

        private static bool AssemblyHoldsClass(string parAssembly, string parClass)
        {
            using var peFile = new PEReader(File.OpenRead(GearPath.FullPath(parAssembly)));
            MetadataReader mdReader = peFile.GetMetadataReader();
            return mdReader.TypeDefinitions.Select(h => mdReader.GetTypeDefinition(h))
                .Any(t => mdReader.GetString(t.Namespace) + "." + mdReader.GetString(t.Name) == parClass);
        }

        private static string[] ColumnConstants(string parAssembly, string parClass)
        {
            using var peFile = new PEReader(File.OpenRead(GearPath.FullPath(parAssembly)));
            MetadataReader mdReader = peFile.GetMetadataReader();
            TypeDefinition tdClass = mdReader.TypeDefinitions.Select(h => mdReader.GetTypeDefinition(h))
                .First(t => mdReader.GetString(t.Namespace) + "." + mdReader.GetString(t.Name) == parClass);
            return tdClass.GetFields().Select(h => mdReader.GetFieldDefinition(h))
                .Where(f => mdReader.GetString(f.Name).StartsWith("c_") && !f.GetDefaultValue().IsNil)
                .Select(f => mdReader.GetBlobReader(mdReader.GetConstant(f.GetDefaultValue()).Value))
                .Select(b => b.ReadUTF16(b.Length)).ToArray();
        }

        /// <summary>
        /// The project's file table (SollaLixInteract.ndTableFile makes a TableFile of it): the
        /// launcher's application XML ships it two levels under the application, where the table
        /// finds its application; it holds every column RowFile reads, and its key counts up, so
        /// the current row's key tells the files apart.
        /// </summary>
        [Fact]
        public void LauncherFileTable_HoldsRowFileColumns()
        {
            WithProgram((_, ndLauncher) =>
            {
                FileApplication ndApp = new FileApplication(ndLauncher.scPath["HyperCube"].FullPath(), true);
                NodeTable ndNode = ndApp.scTable["sollalix_File"];
                Assert.Same(ndApp, ndNode.ndRoot.ndRoot);
                RawTable ndTable = new RawTable(ndNode);
                Assert.Subset(ndTable.scField.ArrayKey().ToHashSet(), ColumnConstants("SOLLALIX.Core.dll", "SOLLALIX.Axis_Data.RowFile").ToHashSet());
                RawRow rwFirst = ndTable.scRow.Create();
                RawRow rwSecond = ndTable.scRow.Create();
                Assert.True(rwFirst.SaveRow() && rwSecond.SaveRow());
                Assert.NotEqual(rwFirst.ValueInt("pk_file"), rwSecond.ValueInt("pk_file"));
            });
        }

        /// <summary>
        /// The program's output as it is laid out: each launcher menu link's application XML names
        /// an assembly under the program that holds its start class and has an import template,
        /// and each plug-in item of the launcher's own application XML names one that holds its
        /// main class.
        /// </summary>
        [Fact]
        public void LauncherMenuLinks_StartClassInLaidOutAssembly()
        {
            WithProgram((_, ndLauncher) =>
            {
                SectorLauncherLink scLink = LauncherLinks(ndLauncher, "en-US");
                foreach (NodeLauncherLink ndLink in scLink.ArrayNode())
                {
                    FileApplication ndApp = new FileApplication(GearPath.FullPath(ndLink.atAppFile), true);
                    // ProjectStart compares a scene's name, its application's Name, with the link id; scene ids and temp folders are made of it.
                    Assert.Equal(ndLink.atId, ndApp.atName);
                    string sStartClass = ndLink.atStartClass.Length > 0 ? ndLink.atStartClass : ndApp.atStartClass;
                    Assert.True(AssemblyHoldsClass(ndApp.atAssemblyPath, sStartClass), sStartClass);
                    // A new project's origin is built from the application's import template.
                    JSonParser ndJson = new JSonParser();
                    Assert.True(ndJson.Init(ndApp.scInterface["SectorImport"].atContent), ndLink.atId);
                    Assert.NotNull(ndJson.ParseAttributes<SectorOrigin>()[0]);
                }
                FileApplication ndLauncherApp = new FileApplication(ndLauncher.scPath["HyperCube"].FullPath(), true);
                Assert.Contains("PlugInDeploy", ndLauncherApp.scPlugIn.ArrayNode().Select(n => n.atName));
                foreach (NodePlugIn ndPlugIn in ndLauncherApp.scPlugIn.ArrayNode())
                    Assert.True(AssemblyHoldsClass(ndPlugIn.atFileName, ndPlugIn.atMainClass), ndPlugIn.atMainClass);
            });
        }

        /// <summary>
        /// The data grids (DiceDataGrid on DesktopResult and FlatForm, its page a FlatDataSheet) read
        /// from the application whose render builds them: the launcher's for its viewport grid (F6,
        /// GridViewport on Space3DInfo), each scene's for the grids its desktop toolbar (bar01) opens.
        /// There the page holds MaxDataRows rows; the result buttons (FilterResultButtons) and their
        /// context menu (cmDynFilterResult) come from the application, else from the launcher, as do
        /// the edit form's and the criteria prompt's. Every entry a menu draws under a toolbar, tree
        /// or context menu (RackMenu) is enabled.
        /// </summary>
        [Fact]
        public void ApplicationGrids_ShipWhatTheyRead()
        {
            WithProgram((_, ndLauncher) =>
            {
                string[] arFormButton = LauncherDataTests.CoreMembers("SOLLALIX.Axis_Flatland.hcFormButton", true, "SOLLALIX.View.dll");
                FileApplication ndLauncherApp = new FileApplication(ndLauncher.scPath["HyperCube"].FullPath(), true);
                SectorLauncherLink scLink = LauncherLinks(ndLauncher, "en-US");
                Assert.True(GearPath.FileExists(GearPath.FullPath("images/Common/Form/FormToggle.png")));
                FileApplication[] arApp = new[] { ndLauncherApp }.Concat(scLink.ArrayNode().Select(n => new FileApplication(GearPath.FullPath(n.atAppFile), true))).ToArray();
                foreach (FileApplication ndApp in arApp)
                {
                    foreach (SectorMenu ndRoot in ndApp.scMenu.ArrayNode().Where(n => n.ValueStr(SectorMenu.c_parentid).Length == 0 && !n.atName.EndsWith("Buttons")))
                        Assert.All(ndApp.scMenu.GetMenuOptions(ndRoot.atName), n => Assert.True(n.atEnabled, ndApp.atName + ":" + n.atName));
                    if (ndApp != ndLauncherApp && ndApp.scMenu.GetMenuOptions("bar01") == null) continue;

                    Assert.True(ndApp.scInterface.atMaxDataRows > 0, ndApp.atName);
                    SectorMenu[] arButton = ndApp.scMenu.GetMenuOptions("FilterResultButtons") ?? ndLauncherApp.scMenu.GetMenuOptions("FilterResultButtons");
                    Assert.NotEmpty(arButton);
                    FileApplication ndMenuApp = ndApp.scMenu.GetMenuOption("cmDynFilterResult") != null ? ndApp : ndLauncherApp;
                    Assert.NotEmpty(ndMenuApp.scMenu.GetMenuOptions("cmDynFilterResult"));

                    // A row opens its edit form (DeprecatedDesktopEdit.CreateFormPanel), the result's
                    // filter its criteria prompt (DesktopCriteria.CreatePanelInput): their buttons and
                    // context menus come the same way, each entry a form button their handlers parse;
                    // the prompt finds its FilterSort and SortOnly buttons by name.
                    foreach (string sMenu in new[] { "FormEditButtons", "cmDynFormEdit", "FilterCriteriaButtons", "cmDynFilterCriteria" })
                    {
                        SectorMenu[] arEntry = (ndApp.scMenu.GetMenuOption(sMenu) != null ? ndApp : ndLauncherApp).scMenu.GetMenuOptions(sMenu);
                        Assert.True(arEntry != null, ndApp.atName + ":" + sMenu);
                        foreach (SectorMenu ndEntry in arEntry)
                            Assert.True(arFormButton.Contains(ndEntry.atName), ndApp.atName + ":" + sMenu + ":" + ndEntry.atName);
                        if (sMenu == "FilterCriteriaButtons") Assert.Subset(arEntry.Select(n => n.atName).ToHashSet(), new[] { "FilterSort", "SortOnly" }.ToHashSet());
                    }
                }
            });
        }
    }
}
