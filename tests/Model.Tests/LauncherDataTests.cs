using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Xml.Linq;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using Xunit;

namespace Model.Tests
{
    /// <summary>
    /// The names the start looks up in the launcher's data, read from the program's output as the
    /// start reads them: interfaces and their elements (each handler element named after a public
    /// method of the class that answers it in the built core), the string table,
    /// the viewport table, the tile styles and the images.
    /// </summary>
    [Collection("Program model")]
    public class LauncherDataTests
    {
        /// <summary>
        /// Public methods, or the member names of an enum, of a class of a built assembly (the
        /// core unless named).
        /// </summary>
        internal static string[] CoreMembers(string parClass, bool parFields, string parAssembly = "SOLLALIX.Core.dll")
        {
            using var peFile = new PEReader(File.OpenRead(Path.Combine(ProgramDataTests.ProgramFolder(), parAssembly)));
            MetadataReader mdReader = peFile.GetMetadataReader();
            TypeDefinition tdClass = mdReader.TypeDefinitions.Select(h => mdReader.GetTypeDefinition(h))
                .Single(t => mdReader.GetString(t.Namespace) + "." + mdReader.GetString(t.Name) == parClass);
            if (parFields) { return tdClass.GetFields().Select(h => mdReader.GetString(mdReader.GetFieldDefinition(h).Name)).Where(s => s != "value__").ToArray(); }
            return tdClass.GetMethods().Select(h => mdReader.GetMethodDefinition(h))
                .Where(m => (m.Attributes & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.Public)
                .Select(m => mdReader.GetString(m.Name)).ToArray();
        }

        internal static XElement Named(XElement parRoot, string parName)
        {
            XElement xElement = parRoot.DescendantsAndSelf().SingleOrDefault(e => (string)e.Attribute("Name") == parName);
            Assert.True(xElement != null, parName);
            return xElement;
        }

        /// <summary>
        /// A tab as FlatTabbed reads it: a Border named after its handler, holding a Grid whose
        /// first child is a Label, in a selector Grid.
        /// </summary>
        private static void AssertTab(XElement parSelector, string parTab)
        {
            Assert.Equal("Grid", parSelector.Name.LocalName);
            XElement xTab = Named(parSelector, parTab);
            Assert.Equal("Border", xTab.Name.LocalName);
            Assert.Equal("Label", xTab.Element("Grid").Elements().First(e => !e.Name.LocalName.Contains('.')).Name.LocalName);
        }

        [Fact]
        public void ShippedLauncher_HoldsEveryNameTheStartLooksUp()
        {
            ProgramDataTests.WithProgram((_, ndLauncher) =>
            {
                FileApplication ndApp = new FileApplication(ndLauncher.scPath["HyperCube"].FullPath(), true);
                XElement Interface(string parId) => XElement.Parse(ndApp.scInterface[parId].atContent.Trim());

                // FlatLauncher: its control and area, and the handlers of FlatLauncher.
                XElement xLauncher = Interface("FlatLauncher");
                Assert.Equal("ScrollViewer", Named(xLauncher, "LauncherArea").Name.LocalName);
                string[] arLauncher = CoreMembers("HyperCube.Scene.FlatLauncher", false);
                foreach (string sHandler in new[] { "hcLauncherLogo", "hcLauncherConfig", "hcLauncherExit" })
                {
                    Named(Named(xLauncher, "LauncherControl"), sHandler);
                    Assert.Contains(sHandler, arLauncher);
                }

                // LauncherTab: tabs named after the handlers of FlatLauncherTab.
                XElement xTab = Interface("LauncherTab");
                Assert.Equal("ScrollViewer", Named(xTab, "LauncherArea").Name.LocalName);
                string[] arTab = CoreMembers("HyperCube.Scene.FlatLauncherTab", false);
                foreach (string sTab in new[] { "hcLauncherTabNew", "hcLauncherTabOpen" })
                {
                    AssertTab(Named(xTab, "LauncherSelector"), sTab);
                    Assert.Contains(sTab, arTab);
                }

                // The dialogs the launcher opens, with the handlers that answer them.
                string[] arAction = CoreMembers("HyperCube.Scene.ActionLauncher", false);
                XElement xOpen = Interface("MainWindowOpen");
                Named(xOpen, "FlatFileArea");
                foreach (string sHandler in new[] { "LauncherOpenLocal", "LauncherOpenRemote", "RunIntegrity" }) { Named(xOpen, sHandler); Assert.Contains(sHandler, arAction); }
                XElement xExit = Interface("FlatLauncherExit");
                foreach (string sHandler in new[] { "hcLauncherExit", "hcFlatBack" }) { Named(xExit, sHandler); Assert.Contains(sHandler, arAction); }
                // The launcher menu's and the scene menus' Exit tabs show the same page, answered by
                // AxisScenery.ExecuteAction, which parses a launcher action (the back element is hidden there).
                string[] arLauncherAction = CoreMembers("SOLLALIX.Internal.EnumLauncherAction", true);
                foreach (XElement xNamed in xExit.Descendants().Where(e => e.Attribute("Name") != null && (string)e.Attribute("Name") != "hcFlatBack"))
                    Assert.Contains((string)xNamed.Attribute("Name"), arLauncherAction);
                // A click on an unnamed element goes to the page's name, which is none: they take no clicks.
                Assert.All(xExit.Descendants().Where(e => e.Attribute("Name") == null), e => Assert.Equal("False", (string)e.Attribute("IsHitTestVisible")));
                // DialogLogin's fields, read by name through RawPanelKeyValue.
                XElement xLogin = Interface("FlatUserPass");
                foreach (string sField in new[] { "txtUserName", "txtUserPass", "ExtraInfo" }) Named(xLogin, sField);
                string[] arLogin = CoreMembers("HyperCube.Scene.DialogLogin", false).Concat(CoreMembers("SOLLALIX.Axis_Flatland.FlatDialog", false, "SOLLALIX.View.dll")).ToArray();
                foreach (string sHandler in new[] { "SceneLoginOK", "hcFlatBack" }) { Named(xLogin, sHandler); Assert.Contains(sHandler, arLogin); }

                // Desktop: the parts AxisDesktop.Init finds by name and type, tab strip with a close element, toggles and toolbar.
                XElement xDesktop = Interface("DesktopBorder");
                // Closed as AxisDesktop starts (atIsOpen false) until ShowDesktop.
                Assert.Equal("Collapsed", (string)xDesktop.Attribute("Visibility"));
                Assert.Equal("Grid", Named(xDesktop, "RowMainMenu").Name.LocalName);
                Assert.Equal("Grid", Named(xDesktop, "DesktopGrid").Name.LocalName);
                Assert.Equal("ScrollViewer", Named(xDesktop, "DesktopViewer").Name.LocalName);
                // The Grid ndDesktopViewerGrid reads.
                Assert.Equal("Grid", Named(xDesktop, "DesktopViewer").Elements().Single().Name.LocalName);
                Named(xDesktop, "DesktopTabAdd");
                string[] arState = CoreMembers("SOLLALIX.Axis_Core.DesktopState", false);
                foreach (string sToggle in new[] { "DeskTogBarTop", "DeskTogHorizontal", "DeskTogVertical", "DeskTogScreen" })
                {
                    Assert.Equal("Image", Named(Named(xDesktop, "DesktopToggle"), sToggle).Name.LocalName);
                    Assert.Contains(sToggle, arState);
                }
                XElement xDeskTab = Named(Interface("DesktopTab"), "DesktopTab");
                AssertTab(xDeskTab, "desk_0");
                Assert.Contains(xDeskTab.Descendants(), e => (string)e.Attribute("Tag") == "TabClose");
                string[] arToolBar = CoreMembers("SOLLALIX.Cube_Const.hcMainToolBar", true);
                XElement xToolBar = Named(Interface("tbar0"), "tbar0");
                Assert.NotEmpty(xToolBar.Elements());
                foreach (XElement xButton in xToolBar.Elements()) { Assert.Contains((string)xButton.Attribute("Name"), arToolBar); }
                // The viewport's root group as SectorRoot reads it: child 0 the lights group, child 1 the empty faces group.
                XElement[] arRoot = Interface("ScreenViewPort").Element("ModelVisual3D").Element("ModelVisual3D.Content").Elements().Single().Elements().ToArray();
                Assert.Equal(new[] { "Model3DGroup", "Model3DGroup" }, arRoot.Select(e => e.Name.LocalName));
                Assert.EndsWith("Light", arRoot[0].Elements().First().Name.LocalName);
                Assert.Empty(arRoot[1].Elements());
                // The camera's rotation as RawCamera.atRotate3D reads it, at rest about the vertical axis.
                XElement xRotate = Interface("ScreenViewPort").Element("Viewport3D.Camera").Element("PerspectiveCamera")
                    .Element("PerspectiveCamera.Transform").Element("Transform3DGroup").Elements().First();
                Assert.Equal("RotateTransform3D", xRotate.Name.LocalName);
                XElement xAngle = xRotate.Element("RotateTransform3D.Rotation").Element("AxisAngleRotation3D");
                Assert.Equal(("0,1,0", "0"), ((string)xAngle.Attribute("Axis"), (string)xAngle.Attribute("Angle")));

                // Every text of the launcher's string table, and the viewport's table (F6; LandViewport.AddRow writes five columns).
                foreach (string sKey in CoreMembers("SOLLALIX.Cube_Const.hcStringTable", true)) { Assert.True(ndApp.scString.ValueStr(sKey).Length > 0, sKey); }
                Assert.Equal(5, ndApp.scTable["Space3DInfo"].scField.ArrayNode().Length);

                // The static resources of the tiles, the tabs, the screen's messages and the desktop tab's info grid.
                string[] arStyle = ndLauncher.RootUI()["SectorXamlStyle"].ArrayNode().Select(n => n.ValueStr("Key")).ToArray();
                Assert.Subset(arStyle.ToHashSet(), new[] { "border_tile_128", "tile_black_25", "hover_6_72", "font_bw_12", "TabNormal", "TabSelect",
                    "screen_subtitle", "screen_progress", "tile_black_50", "font_nw_12" }.ToHashSet());
                // One resource dictionary holds them: a key defined twice fails the page.
                Assert.Equal(arStyle.Length, arStyle.Distinct().Count());

                // The scene background the start draws (LandScreen.SceneBackGround), and the
                // images the launcher and the desktop read.
                string sBack = ndApp.scInterface.atBackImage;
                Assert.True(GearPath.FileExists(GearPath.FullPath(sBack.Replace("pack://siteoforigin:,,,/", ""))), sBack);
                foreach (string sImage in new[] { "images/Launcher/AddScene.png", "images/Desktop/maximize.png", "images/Desktop/restore.png",
                    "images/Common/Desktop/TogBarDown.png", "images/Common/Desktop/TogBarUp.png", "images/Common/Desktop/TogHorizontal0.png",
                    "images/Common/Desktop/TogHorizontal1.png", "images/Common/Desktop/TogVertical0.png", "images/Common/Desktop/TogVertical1.png" })
                    Assert.True(GearPath.FileExists(GearPath.FullPath(sImage)), sImage);
            });
        }
    }
}
