using System;
using System.IO;
using System.Linq;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using Xunit;

namespace Model.Tests
{
    /// <summary>
    /// The data files the program ships (003_HyperCubeProgram/data, copied beside the program), read
    /// as the start reads them.
    /// </summary>
    [Collection("Program model")]
    public class ProgramDataTests
    {
        [Fact]
        public void ShippedStartFiles_NameOnlyShippedFiles()
        {
            string sData = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../003_HyperCubeProgram/data"));
            FileLauncher ndLauncher = new FileLauncher(Path.Combine(sData, "HyperCube.config.xml"));
            Assert.False(ndLauncher.atInitError);
            GearModelCore.Init(new HttpModel(ndLauncher), sData, "hctmp");
            try
            {
                // The user file is copied from its template on the first start.
                string sRoaming = Directory.CreateTempSubdirectory().FullName;
                Assert.True(ndLauncher.Init(sRoaming, "images/Themes/tesseract.gif"));
                Assert.True(File.Exists(Path.Combine(sRoaming, "LauncherUser.xml")));
                Assert.True(GearPath.FileExists(GearPath.FullPath(ndLauncher.atSplashScreen)));

                // The menu folder holds the plug-ins' links; the launcher starts without it.
                foreach (NodePath ndPath in ndLauncher.scPath.ArrayNode().Where(p => p.atId != "LauncherMenu"))
                    Assert.True(ndPath.PathExists(), ndPath.atId);

                RawXml ndStyle = ndLauncher.RootUI();
                Assert.NotNull(ndStyle["SectorFlatTabbed"]);
                Assert.NotEmpty(ndStyle["SectorXamlStyle"].ArrayNode());
                RawXml ndInterop = ndLauncher.ndInterop.GetFileXml();
                Assert.NotNull(ndInterop["ChromiumEngine"]);
                Assert.NotNull(ndInterop["SectorSocket"]);

                FileApplication ndApp = new FileApplication(ndLauncher.scPath["HyperCube"].PathByLangCode(ndLauncher.ndDefaultUser), true);
                Assert.EndsWith("SollaLixInteract", ndApp.atStartClass);
                string[] arInterface = ndApp["SectorInterface"].ArrayNode().Select(n => n.ValueStr("id")).ToArray();
                Assert.Subset(arInterface.ToHashSet(), new[] { "ScreenViewPort", "FlatLauncher", "LauncherTab", "DesktopBorder", "DesktopTab" }.ToHashSet());

                SectorLauncherLink scLink = new SectorLauncherLink(ndLauncher.ndDefaultUser.atCultureId);
                string sMenu = ndLauncher.scPath["LauncherMenu"].FullPath();
                if (Directory.Exists(sMenu))
                    foreach (string sFile in Directory.GetFiles(sMenu, "*.json")) { Assert.True(scLink.LoadFile(sFile), sFile); }
                foreach (NodeLauncherLink ndLink in scLink.ArrayNode())
                {
                    Assert.True(GearPath.FileExists(GearPath.FullPath(ndLink.atAppFile)), ndLink.atAppFile);
                    Assert.True(GearPath.FileExists(GearPath.FullPath(ndLink.atImage)), ndLink.atImage);
                }
            }
            finally { GearModelCore.Close(); }
        }
    }
}
