using System.IO;
using System.Linq;
using System.Xml.Linq;
using SOLLALIX.Model_AppXml;
using Xunit;

namespace Model.Tests
{
    /// <summary>
    /// The launcher menu's and the config page's interfaces as the program ships them, read from
    /// its output: each clickable element is named after a public method of the class that answers
    /// it in the built core, and the elements the pages find by name are there with the type they
    /// are cast to.
    /// </summary>
    [Collection("Program model")]
    public class LauncherMenuDataTests
    {
        private static void AssertNamed(XElement parRoot, string parName, string parType)
        {
            Assert.Equal(parType, LauncherDataTests.Named(parRoot, parName).Name.LocalName);
        }

        [Fact]
        public void ShippedLauncherMenuAndConfig_HoldTheNamesTheyAreReadBy()
        {
            ProgramDataTests.WithProgram((sProgram, ndLauncher) =>
            {
                FileApplication ndApp = new FileApplication(ndLauncher.scPath["HyperCube"].FullPath(), true);
                XElement Interface(string parId) => XElement.Parse(ndApp.scInterface[parId].atContent.Trim());
                string[] arMenu = LauncherDataTests.CoreMembers("HyperCube.Scene.FlatLauncherMenu", false);

                // The menu: a selector Grid whose tabs (Border, Grid, Label) are menu handlers; the
                // desktop help keys open tab 2, the help page.
                XElement xMenu = Interface("FlatLauncherMenu");
                AssertNamed(xMenu, "FlatMenuLeft", "Grid");
                AssertNamed(xMenu, "FlatMenuArea", "ScrollViewer");
                XElement[] arTab = xMenu.Descendants().Single(e => (string)e.Attribute("Name") == "FlatMenuLeft").Elements("Border").ToArray();
                Assert.Equal("hctbHelp", (string)arTab[2].Attribute("Name"));
                foreach (XElement xTab in arTab)
                {
                    Assert.Contains((string)xTab.Attribute("Name"), arMenu);
                    Assert.Equal("Label", xTab.Element("Grid").Elements().First().Name.LocalName);
                }
                foreach (string sSave in new[] { "LauncherSaveSession", "LauncherSaveAsSession", "LauncherSaveAsPack" })
                {
                    Assert.Contains(sSave, arMenu);
                    LauncherDataTests.Named(Interface("FlatLauncherSave"), sSave);
                }

                // Web and webcam pages: their clicks come from the sources FlatLauncherMenu answers.
                XElement xWeb = Interface("FlatWebSplash");
                Assert.Equal("FlatWebPrompt", (string)xWeb.Attribute("Name"));
                AssertNamed(xWeb, "txtUrl", "TextBox");
                LauncherDataTests.Named(xWeb, "lblGO");
                XElement xCam = Interface("FlatWebCam");
                Assert.Equal("FlatWebCam", (string)xCam.Attribute("Name"));
                AssertNamed(xCam, "FlatCaption", "TextBox");
                XElement xBrowser = Interface("BrowserPanel");
                AssertNamed(xBrowser, "NavigationBar", "Grid");
                AssertNamed(xBrowser, "txtUrl", "TextBox");
                AssertNamed(xBrowser, "lblProgress", "Label");

                // The config page: its handlers are FlatScktServer's, and the elements it fills.
                XElement xConfig = Interface("FlatLauncherConfig");
                string[] arSckt = LauncherDataTests.CoreMembers("SOLLALIX.Axis_Flatland.FlatScktServer", false);
                foreach (string sHandler in new[] { "RunUpdate", "AdapterInit", "hcClose", "sollalixSpot", "hcLauncherJoyStick", "hcFirewallRule" })
                {
                    Assert.Contains(sHandler, arSckt);
                    LauncherDataTests.Named(xConfig, sHandler);
                }
                foreach (string sLabel in new[] { "AdapterInit", "AppVersion", "AdapterTitle", "JoyStickInfo", "FirewallContent" })
                    AssertNamed(xConfig, sLabel, "Label");
                AssertNamed(xConfig, "QRCodeImg", "Image");
                AssertNamed(xConfig, "hcQRCodeGrid", "Grid");
                AssertNamed(xConfig, "cmbLanguage", "ComboBox");
                XElement xLanguage = xConfig.Descendants("ComboBox").Single();
                Assert.Equal("Tag", (string)xLanguage.Attribute("SelectedValuePath"));
                // The shipped user's culture is one of the languages offered.
                string sCulture = (string)XDocument.Load(Path.Combine(sProgram, "User/LauncherUser.xml")).Root.Attribute("CultureId");
                Assert.Contains(sCulture, xLanguage.Elements("ComboBoxItem").Select(e => (string)e.Attribute("Tag")));
            });
        }
    }
}
