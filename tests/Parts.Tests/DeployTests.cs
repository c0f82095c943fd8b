using System.IO;
using LibPlugIn;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using Xunit;

namespace Parts.Tests
{
    /// <summary>
    /// The application package check (the launcher's PlugInDeploy, CubeDeploy) on a small package
    /// the test lays out: the files and folders the package names and lacks are reported, the ones
    /// it has are not.
    /// </summary>
    [Collection("Program model")]
    public class DeployTests
    {
        private static string Write(string parFolder, string parFile, string parText)
        {
            string sFile = Path.Combine(parFolder, parFile);
            Directory.CreateDirectory(Path.GetDirectoryName(sFile));
            File.WriteAllText(sFile, parText);
            return sFile;
        }

        [Fact]
        public void PackageCheck_ReportsMissingFilesAndFolders()
        {
            string sPack = Directory.CreateTempSubdirectory().FullName;
            string sConfig = Write(sPack, "HyperCube.config.xml",
                "<HyperCubeConfig LauncherUser=\"Default\" SplashScreen=\"splash.gif\"><SectorPath PathName=\"\">" +
                "<NodePath id=\"HyperCube\" NodeType=\"File\" Value=\"Launcher/HyperCube.xml\" />" +
                "<NodePath id=\"LauncherMenu\" NodeType=\"Relative\" Value=\"LauncherMenu\" />" +
                "<NodePath id=\"Style\" NodeType=\"File\" Value=\"Style/Style.xml\" />" +
                "<NodePath id=\"Interop\" NodeType=\"File\" Value=\"Interop/Interop.xml\" />" +
                "<NodePath id=\"WebBrowserPath\" NodeType=\"Relative\" Value=\"Browser\" />" +
                "</SectorPath></HyperCubeConfig>");
            Write(sPack, "splash.gif", "GIF89a");
            Write(sPack, "Style/Style.xml", "<Style><SectorFlatTabbed /><SectorXamlStyle /></Style>");
            Write(sPack, "Launcher/HyperCube.xml",
                "<HyperApplication Title=\"HyperCube\" AssemblyPath=\"(executing)\" DisplayImage=\"images/launcher.png\"><SectorInterface /></HyperApplication>");
            Directory.CreateDirectory(Path.Combine(sPack, "LauncherMenu"));
            Directory.CreateDirectory(Path.Combine(sPack, "images"));

            FileLauncher ndLauncher = new FileLauncher(sConfig);
            GearModelCore.Init(new VirtualAxisModel(), sPack, "hctmp");
            try
            {
                // As the start does (AxisModel.InitStyle): the page template each application's
                // render is built on comes from the package's style.
                XamlUserControl ndStyle = new XamlUserControl();
                Assert.True(ndStyle.InitStyle(ndLauncher));
                XamlConstant.atPageTemplate = ndStyle.atXmlDocument;

                DiceCommand ndCommand = new DiceCommand("hcLauncherDeploy") { atParamString = sConfig };
                new CubeDeploy().PlugInCommand(ndCommand);
                string sReport = ndCommand.atXmlDocument;

                foreach (string sMissing in new[] { "images/launcher.png", "Interop/Interop.xml" })
                    Assert.Contains($"Target=\"{Path.Combine(sPack, sMissing)}\" Message=\"File not Found\"", sReport);
                Assert.Contains($"Target=\"{Path.Combine(sPack, "Browser")}\" Message=\"Folder not found\"", sReport);
                foreach (string sPresent in new[] { "splash.gif", "Style/Style.xml", "Launcher/HyperCube.xml", "LauncherMenu\"" })
                    Assert.DoesNotContain(Path.Combine(sPack, sPresent), sReport);
            }
            finally { GearModelCore.Close(); Directory.Delete(sPack, true); }
        }
    }
}
