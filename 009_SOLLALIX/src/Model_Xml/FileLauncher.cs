/*
 * Launcher configuration file read as XML. The constructor opens the file and, unless loading set
 * atInitError, builds five sector wrappers over child nodes obtained through GetOrAdd: paths, edge
 * URLs, edge SQL entries, system tables and users. Init then seeds the splash screen and loads the
 * launcher's default user through SectorUser. RootUI parses the XML file named by the Style path
 * entry. Close shuts the sectors before the base file.
 */
using System;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Xml
{
    public class FileLauncher : RawXml
    {
        #region declaration
        
        const string Name = "FileLauncher";

        // attribute
        const string c_backcolor = "BackColor";

        const string c_browsertype = "BrowserType";       // 3x
        const string c_webbrowserpath = "WebBrowserPath"; // 2x
        const string c_launcheruser = "LauncherUser";

        const string c_screenconfig = "ScreenConfig";     // 3x
        const string c_splashscreen = "SplashScreen";

        const string c_style = "Style";
        const string c_interop = "Interop";

        private const string c_sectoredgesql = "SectorEdgeSql";
        private const string c_sectoredgeurl = "SectorEdgeUrl";
        private const string c_sectorpath = "SectorPath";
        private const string c_sectortable = "SectorTable";
        private const string c_sectoruser = "SectorUser";
        private const string c_sector = "HyperCubeConfig";

        #endregion
        #region public property

        /// <summary>
        /// Path entries are looked up by id in scPath, so these lookups need a constructor run that
        /// got past the atInitError check; otherwise scPath is null.
        /// </summary>
        public NodePath ndWebBrowserPath
        {
            get { return scPath[c_webbrowserpath]; }
        }

        public NodePath ndInterop
        {
            get { return scPath[c_interop]; }
        }

        internal NodePath scStyle
        {
            get { return scPath[c_style]; }
        }

        public SectorEdgeSql scEdgeSql { get; private set; }
        public SectorEdgeUrl scEdgeUrl { get; private set; }
        public SectorPath scPath { get; private set; }
        public SystemTable scTable { get; private set; }

        public SectorUser scUser { get; private set; }
        public FileUser ndDefaultUser { get; private set; }

        public string atBackColor
        {
            get { return ValueStr(c_backcolor); }
            set { SetValue(c_backcolor, value); }
        }

        public string atBrowserType
        {
            get { return ValueStr(c_browsertype); }
            set { SetValue(c_browsertype, value); }
        }

        public string atLauncherUser
        {
            get { return ValueStr(c_launcheruser); }
            set { SetValue(c_launcheruser, value); }
        }

        public string atScreenConfig
        {
            get { return ValueStr(c_screenconfig); }
            set { SetValue(c_screenconfig, value); }
        }

        public string atSplashScreen
        {
            get { return ValueStr(c_splashscreen); }
            set { SetValue(c_splashscreen, value); }
        }

        #endregion
        #region override
        public RawXml RootUI()
        {
            RawXml scRet;

            try
            {
                // The result is null when the style file is missing or cannot be parsed, or when
                // the parsed XML reports an init error; failures are reported, not thrown.
                scRet = scStyle.GetFileXml();
                if (scRet.atInitError) { scRet = null; }
            }
            catch (Exception err)
            {
                scRet = null;
                GearModelCore.ShowException(err, Name, nameof(RootUI));
            }

            return scRet;
        }
        #endregion
        #region public

        public bool Init(string parPathRoaming, string parSplash)
        {
            bool bRet = false;

            try
            {
                // This is done first so the splash screen value is set even when no launcher user
                // is configured.
                SetDefault(c_splashscreen, parSplash);

                // An empty LauncherUser counts as success and leaves ndDefaultUser null.
                if (atLauncherUser.Length == 0) { return true; }

                // parPathRoaming is the folder the user file is placed in; SectorUser caches the
                // loaded file, so later calls for the same user reuse it.
                ndDefaultUser = scUser.Load(atLauncherUser, parPathRoaming);

                bRet = (ndDefaultUser != null);
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, nameof(Init));
            }

            return bRet;
        }

        // constructor
        public FileLauncher(string parFileName) : base(parFileName, sollalix_NodeType.XmlFileOpen) 
        {
            try
            {
                // On a load error every sector stays null, and Close skips them through its null
                // checks.
                if (atInitError) { return; }

                scPath = new SectorPath(GetOrAdd(c_sectorpath));
                scEdgeUrl = new SectorEdgeUrl(GetOrAdd(c_sectoredgeurl));
                scEdgeSql = new SectorEdgeSql(GetOrAdd(c_sectoredgesql));
                scTable = new SystemTable(GetOrAdd(c_sectortable));
                scUser = new SectorUser(GetOrAdd(c_sectoruser));
            }
            catch (Exception err)
            {
                // A failure midway leaves the sectors after it null; it is reported, not thrown.
                GearModelCore.ShowException(err, Name, "FileLauncher::Constructor");
            }
        }

        #endregion
        #region override

        public override void Close()
        {
            scEdgeUrl?.Close();
            scEdgeUrl = null;

            scEdgeSql?.Close();
            scEdgeSql = null;

            scPath?.Close();
            scPath = null;

            scTable?.Close();
            scTable = null;

            // The default user is only dropped here; it sits in SectorUser's loaded-file cache,
            // which is closed on the following lines.
            ndDefaultUser = null;
            scUser?.Close();
            scUser = null;

            base.Close();
        }

        #endregion
    }
}
