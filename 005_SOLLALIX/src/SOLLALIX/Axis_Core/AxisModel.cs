/*
 * Gives the application model spreadsheet import, SQL edge provider creation, error reporting,
 * string-table lookup and screen, style and location setup. Init must run first: it builds
 * scLauncher from the config file, and the parsers, scEdgeSql, ndDefaultUser and the location and
 * orientation methods all read through it. Nearly every operation catches its own exceptions,
 * reports them through ShowException and returns null, false or None instead of throwing.
 * ShowException sends reports to the launcher's start handler while AxisMundi.atStarting is set,
 * and to the window afterwards. atResolution is shared state that only SetOrientation writes.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Enum;
using System;
using System.Threading.Tasks;
using SOLLALIX.Platform_2D;
using System.Windows;
using SOLLALIX.Cube_Const;


namespace SOLLALIX.Axis_Core
{ 
    public class AxisModel : VirtualAxisModel
    {
        /// <summary>
        /// Passed as the class name in every exception report raised here.
        /// </summary>
        const string Name = "AxisModel";

        /// <summary>
        /// These properties re-read AxisMundi on each access rather than caching, so they reflect
        /// whatever window and scenery are current; GetStringTable fails if the scenery chain is
        /// not set yet.
        /// </summary>
        AxisWindow axWindow => AxisMundi.axWindow;
        AxisScenery axScenery => AxisMundi.axScenery;
        SOLLALIXLandScene ndSollaLixScene => axScenery.ndSollaLixScene;
        HyperCube.Scene.SollaLixInteract ndInteractCube => ndSollaLixScene.ndSollaLixInteract;

        #region Action

        /// <summary>
        /// Reads through scLauncher, so it is only usable after Init has assigned the launcher.
        /// </summary>
        SectorEdgeSql scEdgeSql => scLauncher.scEdgeSql;

        internal FileUser ndDefaultUser => scLauncher.ndDefaultUser;
        SectorLocation scLocation => ndDefaultUser.scLocation;
               
        #endregion Action

        #region Table Parser


        /// <summary>
        /// A new TableImport is built per call; any exception is reported and turns into a null
        /// result, so callers must check for null rather than catch.
        /// </summary>
        public T ParseSheet<T>(ZipFileXlsx parFileXlsx, bool parGetTitle, bool parGetType, int parMaxStrLen) where T : RawTable
        {
            T retValue;
            try
            {
                retValue = new TableImport(scLauncher, parFileXlsx).ExcelSheet<T>(parGetTitle, parGetType, parMaxStrLen);
            }
            catch (Exception err)
            {
                retValue = null;
                ShowException(err, Name, "ParseSheet");
            }
            return retValue;
        }


        /// <summary>
        /// Same as the archive overload, but TableImport opens the sheet from a file path.
        /// </summary>
        public T ParseSheet<T>(string parFileName, bool parGetTitle, bool parGetType, int parMaxStrLen) where T : RawTable
        {
            T retValue;
            try
            {
                retValue = new TableImport(scLauncher, parFileName).ExcelSheet<T>(parGetTitle, parGetType, parMaxStrLen);
            }
            catch (Exception err)
            {
                retValue = null;
                ShowException(err, Name, "ParseSheet");
            }
            return retValue;
        }

        /// <summary>
        /// ndActProgress is stored on the model before the import starts and is not reset
        /// afterwards, so a later import without a progress argument still sees this one.
        /// </summary>
        public async Task<T[]> ParseBookAsync<T>(ActProgressMessage parActProgress, ZipFileXlsx parFileXlsx, bool parGetTitle, bool parGetType, int parMaxStrLen) where T : RawTable
        {
            T[] retValue;
            try
            {
                ndActProgress = parActProgress;
                retValue = await new TableImport(scLauncher, parFileXlsx).ExcelBookAsync<T>(parGetTitle, parGetType, parMaxStrLen);
            }
            catch (Exception err)
            {
                retValue = null;
                ShowException(err, Name, "ParseBookAsync");
            }
            return retValue;
        }

        public T[] ParseBook<T>(ZipFileXlsx parFileXlsx, bool parGetTitle, bool parGetType, int parMaxStrLen) where T : RawTable
        {
            T[] retValue;
            try
            {
                retValue = new TableImport(scLauncher, parFileXlsx).ExcelBook<T>(parGetTitle, parGetType, parMaxStrLen);
            }
            catch (Exception err)
            {
                retValue = null;
                ShowException(err, Name, "ParseBook");
            }
            return retValue;
        }

        /// <summary>
        /// Parsing runs synchronously on the caller's thread before the first await; the await only
        /// yields afterwards, and a parse failure gives a null array rather than a faulted task.
        /// </summary>
        public async Task<T[]> ParseBookAsync<T>(string parFileName, bool parGetTitle, bool parGetType, int parMaxStrLen) where T : RawTable
        {
            T[] retValue = ParseBook<T>(parFileName, parGetTitle, parGetType, parMaxStrLen);
            await GearAsync.WaitBool(true);
            return retValue;
        }

        public T[] ParseBook<T>(string parFileName, bool parGetTitle, bool parGetType, int parMaxStrLen) where T : RawTable
        {
            T[] retValue;
            try
            {
                retValue = new TableImport(scLauncher, parFileName).ExcelBook<T>(parGetTitle, parGetType, parMaxStrLen);
            }
            catch (Exception err)
            {
                retValue = null;
                ShowException(err, Name, "ParseBook");
            }
            return retValue;
        }

        #endregion Table Parser

        /// <summary>
        /// Blocking wrapper: runs the async version on the thread pool and waits on Result for the
        /// provider or null.
        /// </summary>
        public override IEdgeSql CreateEdgeSql(string parConnId, string parFileName, string parRemoteConnId)
        {
            return Task.Run(async () => 
            { return await CreateEdgeSqlAsync(parConnId, parFileName, parRemoteConnId); }).Result;
        }

        public override async Task<IEdgeSql> CreateEdgeSqlAsync(string parConnId, string parFileName, string parRemoteConnId)
        {
            IEdgeSql retValue;
            try
            {
                // A connection id with no entry throws here, which the catch below reports and
                // turns into a null result.
                NodeEdgeSql node = scEdgeSql[parConnId];
                #region ThrowErrors
                if (node == null) { throw new Exception("Provider Not Found: " + parConnId); }
                #endregion ThrowErrors
                // The provider class always comes from parConnId's node, but when parRemoteConnId
                // is non-empty that remote node is what InitAsync receives; for example ids "A"
                // and "B" give an instance of A's class initialised with B's settings.
                retValue = GearReflection.CreateEdgeSql(node.atEdgeClass);
                if (GearAux.Length(parRemoteConnId) > 0)
                    node = scEdgeSql[parRemoteConnId];
                // A provider that fails to initialise is discarded, so callers see only null or a
                // ready provider.
                if (!await retValue.InitAsync(node, parFileName))
                    retValue = null;
            }
            catch (Exception err)
            {
                retValue = null;
                ShowException(err, Name, "CreateEdgeSqlAsync");
            }
            return retValue;
        }

        public string ShowException(Exception parErr, string parClass, string parMethod)
        {
            return ShowException(parErr, parClass, parMethod, "");
        }

        /// <summary>
        /// Returns whatever string the chosen handler returns; the window's handler always returns
        /// an empty string.
        /// </summary>
        public override string ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
        {
            if (AxisMundi.atStarting)
                return GearLauncher.StartException(parErr, parClass, parMethod, parExtraInfo);
            return axWindow.ShowException(parErr, parClass, parMethod, parExtraInfo);
        }

        /// <summary>
        /// The table name must match a hcStringTable member; the lookup itself goes through the
        /// interact cube of the current scene.
        /// </summary>
        public override string GetStringTable(string parStringTable, params object[] parArgs)
        {
            hcStringTable sttTable = GearBase.ParseEnum<hcStringTable>(parStringTable);
            return ndInteractCube.GetStringTable(sttTable, parArgs);
        }

        #region Screen Management
        /// <summary>
        /// Width and height in X and Y, already swapped for portrait by SetOrientation.
        /// </summary>
        internal RawPoint atResolution { get; private set; }

        internal async Task<bool> SetLocationAsync(NodeLocation parLocation)
        {
            return await GearAsync.WaitBool(SetLocation(parLocation));
        }

        internal bool SetLocation(NodeLocation parLocation)
        {
            var retValue = false;
            try
            {
                // Saved locations are keyed by MAC address; a known location skips straight to
                // applying its proxy settings.
                var node = scLocation[parLocation.atMacAddress];

                if (node == null)
                {
                    // The default proxy is probed with a fixed address: a returned host that
                    // differs means a proxy is configured, and its authority is used for this call
                    // without storing the location.
                    var uri = EdgeHttp.DefaultProxySettings("https://portal.example");
                    if (uri.Host != "portal.example")
                    {
                        parLocation.atProxyUrl = uri.Authority;
                        node = parLocation;
                    }
                    else
                    {
                        // With no proxy the location is titled from its gateway and the current
                        // date, added and persisted; a failed save returns false before any proxy
                        // settings are applied.
                        parLocation.atProxyUrl = "(none)";
                        parLocation.atTitle = $"{parLocation.atGateway}, Date {GearBase.GetDateStr()}";
                        node = scLocation.Add(parLocation);
                        if (!ndDefaultUser.Save())
                            return retValue;
                    }
                }
                // The result comes from applying the found or newly built location's settings to
                // the default user.
                retValue = ndDefaultUser.ProxySettings(node);
            }
            catch (Exception err)
            {
                ShowException(err, Name, "SetLocation");
            }
            return retValue;
        }


        /// <summary>
        /// Returns the requested orientation, or None if reading the resolution failed. Example: a
        /// 1920x1080 face resolution in Portrait becomes X=1080, Y=1920.
        /// </summary>
        internal sollalix_Orientation SetOrientation(sollalix_Orientation parOrientation)
        {
            sollalix_Orientation retValue;
            try
            {
                retValue = parOrientation;
                atResolution = GearDevice.GetResolution(ndDefaultUser.atFaceResolution);
                if (parOrientation == sollalix_Orientation.Portrait)
                    atResolution = new RawPoint(atResolution.Y, atResolution.X);
            }
            catch (Exception err)
            {
                retValue = sollalix_Orientation.None;
                ShowException(err, Name, "SetOrientation", "");
            }
            return retValue;
        }

        /// <summary>
        /// The combo item template is a static on XamlComboColor, so it applies to every color
        /// combo; success means only that system colors were read.
        /// </summary>
        internal bool InitSystemColor(SectorInterface parInterface)
        {
            bool retValue = false;
            try
            {
                scSystemColor = GearWpfColor.GetSystemColor();
                XamlComboColor.ndItemTemplate = parInterface["ComboColorItem"].GetXaml<XamlGrid>();
                retValue = scSystemColor != null;
            }
            catch (Exception err)
            {
                ShowException(err, Name, "InitSystemColor");
            }
            return retValue;
        }


        /// <summary>
        /// The shared page template is replaced only when style initialisation succeeds, so a
        /// failure keeps the previous one.
        /// </summary>
        internal bool InitStyle()
        {
            var retValue = false;
            try
            {
                XamlUserControl xaml = new XamlUserControl();
                retValue = xaml.InitStyle(scLauncher);
                if (retValue)
                    XamlConstant.atPageTemplate = xaml.atXmlDocument;
            }
            catch (Exception err)
            {
                ShowException(err, Name, "InitStyle", "");
            }
            return retValue;
        }


        #endregion Screen Management

        /// <summary>
        /// The steps depend on order: the keyboard is set first, then the launcher is created and
        /// initialised, and only then SetOrientation, which reads the default user through the
        /// launcher, and InitStyle.
        /// </summary>
        public override bool Init()
        {
            var retValue = false;
            try
            {
                atHttp = false;
                // The commands read the modifier keys through the model's keyboard.
                SetKeyboard(GearPlatform.ndKeyboard);
                scLauncher = new FileLauncher(GearPath.FullPath("HyperCube.config.xml"));
#region ThrowErrors
                // A launcher that failed while loading its config ends Init with false and no
                // exception report.
                if(scLauncher.atInitError)
                    return retValue;
#endregion
                if(!scLauncher.Init(GearLauncher.PathRoaming(""), "images/Themes/tesseract.gif"))
                    return retValue;
                // The orientation result is ignored; a failure is reported inside SetOrientation
                // but does not stop Init.
                SetOrientation(sollalix_Orientation.LandScape);                
                retValue = InitStyle();
            }
            catch (Exception err)
            {
                ShowException(err, Name, "Init", string.Empty);
            }
            return retValue;
        }
    }
}
