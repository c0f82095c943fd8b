/*
 * Checks a deployment described by a launcher file and collects every missing file or folder,
 * failed XAML load and failed render into one DocAppCheck report, which is attached to the command
 * at the end. PlugInCommand takes the launcher's folder as the base path held in atPath. It then
 * tests the splash screen and each path entry, evaluates the main application with its locale
 * files, and goes on to the launcher menu JSON files and the images folder tree. EvalHyperApp
 * opens a new report section for each application and language, and every later entry lands in
 * that section until the next one opens, so the call order shapes the report. TestFile resolves
 * names against atPath and records what is not on disk.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_AppXml;
using z_SOLLALIX.Deprecated;
using Markup = SOLLALIX.Markup_WPF;

namespace LibPlugIn
{
    public class CubeDeploy : IHyperPlugin
    {
        private const string Name = "CubeDeploy";
        private LandScreen ndScreen { get { return ndLandScene.ndScreen; } }
        /// <summary>
        /// Scene from Init; ndScreen reads through it.
        /// </summary>
        private LandScene ndLandScene;
        private RackData rcData;
        /// <summary>
        /// Created in the constructor and kept for the plugin's life, so one report accumulates
        /// across commands until Close.
        /// </summary>
        private DocAppCheck scAppCheck;
        /// <summary>
        /// Base folder for resolving relative names, set at the start of each command.
        /// </summary>
        private string atPath;
        /// <summary>
        /// Language tag used for the main application file and for launcher menu applications;
        /// locale files bring their own code.
        /// </summary>
        private const string c_neutral_lang = "en-US";

        public bool Init(LandScene parScene, RackData parRcData)
        {
            bool ret = false;

            try
            {
                ndLandScene = parScene;
                rcData = parRcData;
                // The report shows its own errors on the scene's screen.
                scAppCheck.ndScreen = ndScreen;
                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "Init");
            }

            return ret;
        }

        public bool PlugInCommand(DiceCommand parCommand)
        {
            bool ret = false;

            try
            {
                // atParamString is the launcher file's path, and its folder becomes the base for
                // every later check.
                atPath = GearPath.FolderPart(parCommand.atParamString);
                FileLauncher scLauncher;

                string fFolder;

                scLauncher = new FileLauncher(parCommand.atParamString);

                TestFile(atPath, scLauncher.atSplashScreen);
                foreach (NodePath scNode in scLauncher.scPath.ArrayNode())
                {
                    // Only "File" and "Relative" entries are checked; any other node type is
                    // passed over.
                    switch (scNode.atNodeType)
                    {
                        case "File":
                            TestFile(atPath, scNode.atValue);

                            // The HyperCube entry names the application file, and its child nodes
                            // list the locale files.
                            if (scNode.atId == "HyperCube")
                            {
                                EvalCubeApp(scNode);
                            }

                            break;
                        case "Relative":
                            fFolder = GearPath.Combine(atPath, scNode.atValue);
                            if (!GearPath.FolderExists(fFolder))
                            {
                                scAppCheck.Add("Missing", fFolder, "Folder not found");
                            }
                            break;
                    }
                }

                LauncherMenu();

                // The images folder and its subfolders are scanned whether or not anything refers
                // to them.
                ImageFolder(new string[] { GearPath.Combine(atPath, "images") });

                // Attached last, after every check has added its entries.
                parCommand.NodeAdd(scAppCheck);
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "PlugInCommand");
            }

            return ret;
        }

        private bool ImageFolder(string[] parPath)
        {
            bool ret = false;

            try
            {
                NodeFile node;

                foreach (string Path in parPath)
                {
                    // Subfolders are scanned before the files of the current folder, so the walk
                    // goes depth-first.
                    ImageFolder(GearPath.ArrayFolder(Path));
                    foreach (string FileName in GearPath.ArrayFile(Path, "*.*"))
                    {
                        // The comparison is exact, so only an extension returned as ".db" is
                        // passed over.
                        if (GearPath.FileExtension(FileName) == ".db")
                        {
                            continue;
                        }

                        node = new NodeFile(FileName);
                        // Files larger than 512000 bytes (500 KiB) are not tested.
                        if (node.atFileSize > 512000)
                        {
                            continue;
                        }

                        TestFile(Path, FileName);
                    }
                }

                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "ImageFolder");
            }

            return ret;
        }

        private bool LauncherMenu()
        {
            bool ret = false;

            try
            {
                SectorLauncherLink scLauncherLink = new SectorLauncherLink();

                string fFolder;
                string fFile;

                int last;

                fFolder = GearPath.Combine(atPath, "LauncherMenu");

                // Each JSON file is loaded into the same scLauncherLink collection, and the entry
                // at ndCount - 1 after the load is the one checked.
                foreach (string fName in GearPath.ArrayFile(fFolder, "*.json"))
                {
                    fFile = TestFile(fFolder, fName);
                    if (GearPath.FileExists(fFile))
                    {
                        scLauncherLink.LoadFile(fFile);
                    }

                    last = scLauncherLink.ndCount - 1;

                    TestFile(atPath, scLauncherLink[last].atImage);

                    fFile = TestFile(atPath, scLauncherLink[last].atAppFile);

                    // ret reflects only the last JSON file's application; with no JSON files it
                    // stays false.
                    ret = EvalHyperApp(fFile, c_neutral_lang);
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "LauncherMenu");
            }

            return ret;
        }

        private bool EvalCubeApp(NodePath parNode)
        {
            bool ret = false;

            try
            {
                string appPath;

                // The main application file is checked under the neutral language first, then each
                // locale file under its own LanguageCode; their results do not feed ret, which is
                // true unless an exception escapes.
                appPath = GearPath.Combine(atPath, parNode.atValue);
                EvalHyperApp(appPath, c_neutral_lang);

                foreach (RawXml node in parNode.ArrayNode())
                {
                    appPath = GearPath.Combine(atPath, node.ValueStr("LocaleFile"));
                    EvalHyperApp(appPath, node.ValueStr("LanguageCode"));
                }

                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "EvalCubeApp");
            }

            return ret;
        }

        private bool EvalHyperApp(string parHyperApp, string parLanguage)
        {
            bool ret = false;

            try
            {
                HyperApplication appXml;

                appXml = new HyperApplication(parHyperApp);
                // Opens the report section, e.g. name "Shop" with "en-US" gives "Shop_en-US"; the
                // Missing, Xaml and Render entries that follow go under it.
                scAppCheck.AddHyperApp(appXml.atName + "_" + parLanguage);

                TestFile(atPath, appXml.atImage);

                if (appXml.atAssemblyPath != "(executing)")
                {
                    TestFile(atPath, appXml.atAssemblyPath);
                }

                SectorMenu[] Menus;
                Menus = appXml.scMenu.ArrayNode();

                // Interfaces are tested only when TestMenu returns true, which it does unless an
                // exception reaches its catch.
                if (TestMenu(Menus))
                {
                    ret = TestInterface(appXml);
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "EvalHyperApp");
            }

            return ret;
        }

        private bool TestInterface(HyperApplication parHyperApp)
        {
            bool ret = false;

            try
            {
                SOLLALIX.Markup_Core.RawMarkup xamlXml;
                foreach (NodeInterface node in parHyperApp.scInterface.ArrayOf<NodeInterface>())
                {
                    // Comment nodes, style sheets and storyboards are not checked as interfaces.
                    if (node.atNodeName == "#comment")
                    {
                        continue;
                    }

                    if (node.atNodeType == "StyleSheet"
                        || node.atNodeType == "Storyboard")
                    {
                        continue;
                    }

                    xamlXml = node.GetXaml<SOLLALIX.Markup_Core.RawMarkup>();
                    // A XAML that fails to load is recorded with the last global error and gets no
                    // image or render check.
                    if (xamlXml.atInitError)
                    {
                        scAppCheck.Add("Xaml", node.atId, AxisMundi.atLastError);
                        continue;
                    }

                    // Image sources in the interface are tested before the render is tried.
                    TestXaml("NodeInterface", node.atId, xamlXml);

                    // A render that throws (WPF, where it does not load) is a Render fault too, and
                    // the check goes on to the next interface.
                    try
                    {
                        if (!TestRender(parHyperApp, xamlXml))
                        {
                            scAppCheck.Add("Render", node.atId, AxisMundi.atLastError);
                        }
                    }
                    catch (Exception ex)
                    {
                        scAppCheck.Add("Render", node.atId, ex.Message);
                    }
                    // Clears the global error so the next interface's Render entry does not carry
                    // this one's message.
                    AxisMundi.ErrorClear();
                }

                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "TestInterface");
            }


            return ret;
        }

        /// <summary>
        /// Whether the interface renders. The WPF render is called only from here, so the file
        /// checks run where WPF does not load.
        /// </summary>
        private bool TestRender(HyperApplication parHyperApp, SOLLALIX.Markup_Core.RawMarkup parXaml)
        {
            return parHyperApp.ndRender.Parse(parXaml) != null;
        }

        private bool TestMenu(SectorMenu[] parMenu)
        {
            bool ret = false;

            try
            {
                SectorMenu[] menus;

                // Submenus are tested before the menu's own image and content, recursing to any
                // depth; a submenu's result does not change ret.
                foreach (SectorMenu menu in parMenu)
                {
                    menus = menu.ArrayNode();
                    if (menus.Length > 0)
                    {
                        TestMenu(menus);
                    }

                    TestFile(atPath, menu.atImage);

                    // Content is tested only when the menu has XML content.
                    if (menu.atXmlContent.Length > 0)
                    {
                        TestXaml("SectorMenu_content", menu.atName, menu.atContent);
                    }
                }

                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "TestMenu");
            }


            return ret;
        }

        private bool TestXaml(string parTranslateType, string parTranslateId, string parXaml)
        {
            // Wraps the text as XML content so the markup overload can scan it.
            return TestXaml(parTranslateType, parTranslateId, new SOLLALIX.Markup_Core.RawMarkup(new RawXml(parXaml, sollalix_NodeType.XmlContent)));
        }

        private bool TestXaml(string parTranslateType, string parTranslateId, SOLLALIX.Markup_Core.RawMarkup parXaml)
        {
            bool ret = false;

            try
            {
                Markup.XamlImage Image;

                // Matches self-closing Image tags only; each tag's attributes are parsed and its
                // Source is tested against atPath.
                foreach (MatchRegExp key in GearRegExp.MultiLineIgnoreCase(parXaml.atNodeContent, "<Image([^>]+)/>").ArrayNode())
                {
                    Image = GearXml.ParseContent<Markup.XamlImage>(key.atContent);

                    TestFile(atPath, Image.atSource);
                }

                Markup.XamlSpan Span;

                foreach (MatchRegExp key in GearRegExp.MultiLineIgnoreCase(parXaml.atNodeContent, "<TextBlock([^>]+)/>").ArrayNode())
                {
                    Span = GearXml.ParseContent<Markup.XamlSpan>(key.atContent);
                }

                Markup.XamlLabel Label;

                // Labels match both as self-closing tags and as open and close pairs; TextBlock
                // and Label tags are parsed, but no file is tested for them.
                foreach (MatchRegExp key in GearRegExp.MultiLineIgnoreCase(parXaml.atNodeContent, "<Label([^>]+)/>|<Label(.*?)>(.*?)</Label>").ArrayNode())
                {
                    Label = GearXml.ParseContent<Markup.XamlLabel>(key.atContent);
                }

                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "TestXaml");
            }


            return ret;
        }

        /// <summary>
        /// Returns an empty string for an empty name or a URL. A site-of-origin address and a leading
        /// "/" (not a whole path, which a folder's listing gives) are read relative to parPath. A
        /// missing file is reported, but its path is still returned.
        /// </summary>
        private string TestFile(string parPath, string parFileName)
        {
            string ret;

            try
            {
                if (parFileName.Length == 0)
                {
                    return string.Empty;
                }

                if (GearPath.IsUrl(parFileName))
                {
                    return string.Empty;
                }

                parFileName = parFileName.Replace("pack://siteoforigin:,,,/", "");
                if (parFileName.StartsWith("/") && !System.IO.Path.IsPathFullyQualified(parFileName))
                {
                    parFileName = parFileName.Substring(1);
                }

                ret = GearPath.Combine(parPath, parFileName);

                if (!GearPath.FileExists(ret))
                {
                    scAppCheck.Add("Missing", ret, "File not Found");
                }
            }
            catch (Exception ex)
            {
                // On an exception the caller gets an empty string, the same as for an empty name
                // or a URL.
                ret = string.Empty;
                ndScreen.ShowException(ex, Name, "TestFile");
            }

            return ret;
        }

        public CubeDeploy()
        {
            // The report exists before Init, which hands it the screen.
            scAppCheck = new DocAppCheck();
        }

        public virtual void Close()
        {
            // Closes the report; a later command would have no report to fill.
            scAppCheck?.Close();
            scAppCheck = null;
        }
    }
}
