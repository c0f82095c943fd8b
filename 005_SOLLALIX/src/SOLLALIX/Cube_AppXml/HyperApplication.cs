/*
 * An application read from XML and bound to a scene through Init(LandScene); most of its
 * properties are read through that scene. Construction resolves the start-data link, attaches the
 * plug-in rack and creates an empty per-application data rack. The application builds data tables
 * from its table section, opens or accepts a SQL connection, fetches bytes over HTTP for async
 * commands, checks logins against its security roles and runs start-up commands when the viewport
 * loads. Close releases the data rack, and closes the SQL connection only when this object opened
 * it.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_Exception;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Platform;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_Core;
using SOLLALIX.View_AppXml;
using System.Threading.Tasks;

namespace SOLLALIX.Cube_AppXml
{
    public class HyperApplication : LandApplication
    {
        const string Name = "HyperApplication";
        public const string c_file = "HyperApplication";

        /// <summary>
        /// Set only by Init(LandScene), so the scene-based properties below throw
        /// NullReferenceException before that call and after Close.
        /// </summary>
        public LandScene ndLandScene { get; private set; }
        public InteractWorkScene ndInteract => ndLandScene.ndInteract;
        internal DiceWorkScene ndDiceProject => ndLandScene.ndDiceProject;
        internal AxisDesktop axDesktop => ndLandScene.axDesktop;
        AxisProject axProject => AxisMundi.axProject;
        RackData ndSharedData => axProject.rcData;
        static AxisModel axModel => AxisMundi.axModel;
        FileUser ndDefaultUser => axModel.ndDefaultUser;
        HyperCube.Scene.SollaLixInteract ndSollaLixInteract => ndLandScene.ndSollaLixInteract;
        LandScreen ndScreen => ndLandScene.ndScreen;
        /// <summary>
        /// True only when OpenEdgeSql created the connection; SetEdgeSql clears it, so Close leaves
        /// a connection passed in from outside open.
        /// </summary>
        bool atEdgeSqlNew { get; set; }

        public new RackPlugIn rcPlugIn => (RackPlugIn)base.scPlugIn;
        public IEdgeSql ndEdgeSql { get; private set; }
        internal bool atAppContent { get; private set; }
        public RackData ndAppData { get; private set; }

        public LandDataTable CreateTable(string parTable) { return CreateTable<LandDataTable>(parTable); }

        public T CreateTable<T>(string parTable) where T : LandDataTable
        {
            T retTable;
            // A name listed in the table section is built from its node definition, and an
            // unlisted name is built from the bare name. On an error the error is shown and null
            // is returned.
            try { NodeTable node = this.scTable[parTable]; if (node == null) retTable = GearReflection.CreateTypeT<T>(parTable); else retTable = GearReflection.CreateTypeT<T>(node); }
            catch (Exception err) { retTable = null; ndScreen.ShowException(err, Name, "CreateTable"); }
            return retTable;
        }

        public LandDataTable AddData(LandDataTable parTable) { return ndAppData.Add(parTable); }

        public bool SetEdgeSql(IEdgeSql parEdgeSql)
        {
            ndEdgeSql = parEdgeSql;
            atEdgeSqlNew = false;
            return true;
        }

        public async Task<bool> OpenEdgeSql(string parFileName, string parRemoteConnId, ActProgressMessage parActProgress)
        {
            bool retValue = false;
            try
            {
                ndEdgeSql = await axModel.CreateEdgeSqlAsync(atConnectionId, parFileName, parRemoteConnId);
                // If the connection refuses the progress handler, it still replaces ndEdgeSql, but
                // the method returns false and Close will not close it.
                if (ndEdgeSql != null && ndEdgeSql.SetActMessage(parActProgress)) retValue = atEdgeSqlNew = true;
            }
            catch (Exception err) { ndScreen.ShowException(err, Name, "OpenEdgeSql"); }
            return retValue;
        }

        /// <summary>
        /// The bytes at parUrl, or at the command's parameter when parUrl is null; they are also
        /// added to the command's parameters for its completion.
        /// </summary>
        public async Task<byte[]> HttpRequestAsync(AsyncCommand parCommand, string parUrl)
        {
            byte[] arBytes = await OpenEdgeHttp(parCommand).GetByteArrayAsync(parUrl ?? parCommand.atParamString, 0d);
            parCommand.ParamAdd(arBytes);
            return arBytes;
        }

        public override EdgeHttp OpenEdgeHttp(AsyncCommand parCommand)
        {
            return base.OpenEdgeHttp(scLauncher, ndDefaultUser, parCommand);
        }

        internal bool ValidateLogin(string parUserName, string parUserPass)
        {
            bool retValue = false;
            try
            {
                // An empty name raises the input-required message. A role that is missing, is not
                // of type User, or has a different password raises the invalid-login message. Both
                // are caught below, shown, and returned as false.
                if (parUserName.Length == 0) throw new CubeException(ndSollaLixInteract, Cube_Const.hcStringTable.throw_input_required, "User Name");
                NodeRole roleUser = scSecurity[parUserName];
                // string.Equals is an ordinal, case-sensitive comparison, so the password must
                // match exactly.
                if (roleUser != null && roleUser.atType == "User") retValue = roleUser.atUserPass.Equals(parUserPass);
                if (!retValue) throw new CubeException(ndSollaLixInteract, Cube_Const.hcStringTable.throw_invalid_user_pass);
            }
            catch (Exception err) { ndScreen.ShowException(err, Name, "ValidateLogin"); }
            return retValue;
        }

        internal bool LoadViewport()
        {
            bool retValue = false;
            try
            {
                // If the viewport fails, nothing else runs. When a project is being opened, the
                // start-up commands are skipped and the result is still true.
                if (!ndInteract.LoadViewport()) return retValue;
                if (AxisMundi.atStateLoad == sollalix_AppState.ProjectOpen) return true;
                // Start-up nodes run in order and stop at the first one the interaction scene
                // rejects; the load is still reported as true.
                foreach (View_Action.NodeStartUp node in scStartUp.ArrayNode())
                {
                    if (!ndInteract.SceneCommand(node)) break;
                }
                retValue = true;
            }
            catch (Exception err) { ndScreen.ShowException(err, Name, "LoadViewport"); }
            return retValue;
        }

        public HyperApplication Duplicate()
        { return new HyperApplication(GearXml.ParseContent(base.atXmlDocument)); }

        public HyperApplication(string parFileName) : base(parFileName, false) { Init(); }

        public HyperApplication(RawXml parRawXml) : base(parRawXml, false) { Init(); }

        public bool Init(LandScene parScene)
        {
            ndLandScene = parScene;
            // When this application's renderer differs from the renderer of the scene's main
            // application, its interface set is updated from the main one. When the two renderers
            // are equal, nothing changes.
            var ndParentRender = ndLandScene.ndHyperApp.ndRender;
            if (!ndParentRender.Equals(base.ndRender))
                base.ndRender.scInterface.Update(ndParentRender.scInterface, null);
            return true;
        }

        void Init()
        {
            // Only a non-empty start-data value is resolved as a shell link.
            if (GearAux.Length(atStartData) > 0) atStartData = GearShell.ResolveLink(atStartData);
            scPlugIn = GetOrAdd<RackPlugIn>("SectorPlugIn");
            ndAppData = new RackData();
            base.Init();
        }

        public override void Close()
        {
            ndAppData?.Close();
            ndAppData = null;
            // Only a connection that OpenEdgeSql opened is closed; the reference is dropped either
            // way.
            if (atEdgeSqlNew) ndEdgeSql?.Close();
            ndEdgeSql = null;
            ndLandScene = null;
            base.Close();
        }

        static FileLauncher scLauncher { get { return axModel.scLauncher; } }

        /// <summary>
        /// For any culture other than en-US, this loads the file once to read its locale section
        /// and returns that culture's locale file. If the culture has no entry, or the named file
        /// is empty or missing on disk, it returns the given name. For example, a user with fr-FR
        /// whose locale entry names an existing file gets that file.
        /// </summary>
        static string LocalizedHyperApp(string parFileName)
        {
            string retFile = "";
            try
            {
                retFile = parFileName;
                string cultureId = scLauncher.ndDefaultUser.atCultureId;
                if (!cultureId.Equals("en-US"))
                {
                    HyperApplication ndApp = LoadApp(parFileName);
                    var ndLocale = ndApp.scLocale;
                    if (ndLocale[cultureId] != null) retFile = ndLocale[cultureId].atLocaleFile;
                    if (retFile.Length == 0 || !GearPath.FileExists(GearPath.FullPath(retFile))) retFile = parFileName;
                }
            }
            catch (Exception err) { AxisMundi.ShowException(err, Name, "LocalizedHyperApp"); }
            return retFile;
        }

        /// <summary>
        /// With parLocalized the file name is first swapped for the user's locale file; on an
        /// exception the error is shown and null is returned.
        /// </summary>
        internal static HyperApplication LoadApp(string parFileName, bool parLocalized)
        {
            HyperApplication retApp;
            try
            {
                if (parLocalized) parFileName = LocalizedHyperApp(parFileName);
                retApp = LoadApp(parFileName);
            }
            catch (Exception err) { retApp = null; AxisMundi.ShowException(err, Name, "LoadApp"); }
            return retApp;
        }

        static HyperApplication LoadApp(string parFileName)
        { return new HyperApplication(GearPath.FullPath(parFileName)); }

        /// <summary>
        /// Builds a fresh application from the XML that GearXml.CreateFile makes for the name in
        /// c_file.
        /// </summary>
        public static HyperApplication CreateApplication() { return new HyperApplication(GearXml.CreateFile(c_file)); }
    }
}
