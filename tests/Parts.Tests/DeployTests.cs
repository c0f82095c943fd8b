using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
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
    /// the test lays out, whose missing files and folders are reported, and on the program's own.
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

        /// <summary>
        /// The check as the launcher runs it on a package's HyperCube.config.xml, with the model
        /// and the page template the start builds on the package.
        /// </summary>
        private static string PackageCheck(string parConfig)
        {
            FileLauncher ndLauncher = new FileLauncher(parConfig);
            GearModelCore.Init(new VirtualAxisModel(), Path.GetDirectoryName(parConfig), "hctmp");
            try
            {
                // As the start does (AxisModel.InitStyle): the page template each application's
                // render is built on comes from the package's style.
                XamlUserControl ndStyle = new XamlUserControl();
                Assert.True(ndStyle.InitStyle(ndLauncher));
                XamlConstant.atPageTemplate = ndStyle.atXmlDocument;

                DiceCommand ndCommand = new DiceCommand("hcLauncherDeploy") { atParamString = parConfig };
                new CubeDeploy().PlugInCommand(ndCommand);
                return ndCommand.atXmlDocument;
            }
            finally { GearModelCore.Close(); }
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

            try
            {
                string sReport = PackageCheck(sConfig);
                foreach (string sMissing in new[] { "images/launcher.png", "Interop/Interop.xml" })
                    Assert.Contains($"Target=\"{Path.Combine(sPack, sMissing)}\" Message=\"File not Found\"", sReport);
                Assert.Contains($"Target=\"{Path.Combine(sPack, "Browser")}\" Message=\"Folder not found\"", sReport);
            }
            finally { Directory.Delete(sPack, true); }
        }

        /// <summary>
        /// The check on the program's own output (SceneEvaluator.CreateDeploy): every file, folder,
        /// menu and view its launcher menu links and applications name is there and reads, and no
        /// style sheet or import template is rendered. WPF does not load here, so each view's render
        /// fails on that, the only fault left.
        /// </summary>
        [Fact]
        public void PackageCheck_FindsNoFaultInTheProgram()
        {
            string sProgram = AppContext.BaseDirectory.Replace(Path.Combine("tests", "Parts.Tests"), "003_HyperCubeProgram");
            XElement[] arApp = XElement.Parse(PackageCheck(Path.Combine(sProgram, "HyperCube.config.xml"))).Descendants("HyperApplication").ToArray();
            Assert.Equal(6, arApp.Length);
            foreach (XElement xFault in arApp.Descendants("NodeAppCheck"))
                Assert.True((string)xFault.Parent.Attribute("Type") == "Render" && ((string)xFault.Attribute("Message")).Contains("PresentationFramework")
                    && !new[] { "DefaultStyle", "SectorImport" }.Contains((string)xFault.Attribute("Target")), xFault.ToString());
        }
    }
}
