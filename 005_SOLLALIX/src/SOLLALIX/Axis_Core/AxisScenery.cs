/*
 * Keeps the program's scenes as a keyed collection of LandScene nodes, each stored under its atId,
 * which is the scene's name and instance number. Init loads the launcher links from the JSON files
 * in the launcher folder, and InitHyperCube registers the SOLLALIX launcher scene that later
 * scenes draw their viewport interface from. A project then starts in two steps: ProjectStart
 * builds a pending ndNewScene through CreateWorkScene and binds its work scene, and InitViewPort
 * adds that scene to the collection, loads its faces and clears the pending slot. Each LandScene
 * reads its settings from a HyperApplication loaded in its constructor. Its CreateWorkScene picks
 * the interaction class and builds the AxisViewPort.
 */
using System;
using SOLLALIX.Axis_Flatland;   //--> DiceScreen
using SOLLALIX.Cube_3D;
using SOLLALIX.Cube_AppXml;     //--> HyperApplication
using SOLLALIX.Internal;
using SOLLALIX.Model_AppXml;    //--> FileApplication, NodeCamera, SectorFace
using SOLLALIX.Model_Command;   //--> DiceCommand
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;       //--> FileLauncher, GenusPath, NodeLauncherLink, SectorLauncherLink
using SOLLALIX.Platform_2D;     //--> RawPoint, RawStoryboard
using SOLLALIX.Platform_3D;     //--> RackFace
using SOLLALIX.Platform_Core;   //--> PlatformApp
using SOLLALIX.Platform_Enum;
using SOLLALIX.Platform_Render;
using SOLLALIX.View_Core;
using HyperCube.Scene;
using SOLLALIX.Cube_Const;

namespace SOLLALIX.Axis_Core
{
public class AxisScenery : SectorNode
{
#region Members
    const string Name = "AxisScenery";

    const string c_hc4xscene ="SollaLixInteract";
    internal const string c_flatlauncherExit = "FlatLauncherExit";
    const string c_launcherfolder = "LauncherMenu";
    const string c_HypercubeFile = "HyperCube";
#endregion
#region Indexor
    /// <summary>
    /// Looks up a scene by its atId key, which has the form name_instance.
    /// </summary>
    public LandScene this[string key] { get { return ValueAs<LandScene>(key, false); } }
#endregion
#region  Property
    AxisModel axModel               { get { return AxisMundi.axModel; } }
    AxisWindow axMonitor            { get { return AxisMundi.axWindow; } }
    LandWindow ndMainWindow         { get { return axMonitor.ndMainWindow; } }
    LandScreen ndMainScreen         { get { return axMonitor.ndMainScreen; } }
    AxisProject axProject           { get { return AxisMundi.axProject; } }

    FileLauncher scLauncher { get { return axModel.scLauncher; } }

    /// <summary>
    /// Incremented after each successful InitViewPort and ResetWorkScene, so it rises with every
    /// change to the set of live scenes.
    /// </summary>
    internal int atStateId                  { get; private set; }
    /// <summary>
    /// Holds the atId of the launcher scene registered by InitHyperCube; LandScene.CreateWorkScene
    /// compares against it.
    /// </summary>
    internal string atSOLLALIXScene      { get; private set; }
    string atCurScene     { get { return axProject.scWorkScene.atCurScene; } }
#endregion
#region InitScene
    /// <summary>
    /// Scene built by ProjectStart that is waiting for InitViewPort; InitViewPort clears it only
    /// when it succeeds.
    /// </summary>
    internal LandScene ndNewScene { get; private set; }
#endregion
#region Constructor
    internal SectorLauncherLink scLauncherLink { get; private set; }
#endregion
#region Current
    /// <summary>
    /// Any exception from the lookup, for example when no scene is current, yields null instead of
    /// propagating.
    /// </summary>
    internal LandScene ndCurrentScene { get { try { return this[atCurScene]; } catch { return null; } } }
    internal SOLLALIXLandScene ndSollaLixScene { get { return ValueAs<SOLLALIXLandScene>(atSOLLALIXScene); } }
#endregion
#region Method
    /// <summary>
    /// Only the reset and exit launcher actions do anything; any other parsed action, or an
    /// exception, returns false.
    /// </summary>
    public bool ExecuteAction(DiceCommand parCommand) //--> NavigateLauncherExit, AreaFlatReset, AreaFlatExit
    {
        bool bExecute = false;
        try
        {
            switch(parCommand.ParseAction<EnumLauncherAction>())
            {
                case EnumLauncherAction.hcLauncherReset: bExecute = ndMainWindow.LauncherReset(); break;       //--> AreaFlatReset->FlatReset
                case EnumLauncherAction.hcLauncherExit: bExecute = ndMainWindow.LauncherExit(); break;         //--> NavigateLauncherExit->NavigateExit, AreaFlatExit->FlatExit
            }
        }
        catch(Exception ex)
        {
            AxisMundi.ShowException(ex, Name, "ExecuteAction");
        }
        return bExecute;
    }
    /// <summary>
    /// Builds the flat exit interface from the launcher scene's render and shows or hides its
    /// "hcFlatBack" child to match parBack; returns null if anything throws.
    /// </summary>
    public RawElement FlatExit(bool parAltered, bool parBack)
    {
        RawElement oExit;
        try
        {
            oExit = ndSollaLixScene.ndHyperApp.ndRender.ParseInterface<RawElement>(c_flatlauncherExit);
            RawElement oBack = oExit.FindByName<RawElement>("hcFlatBack");
            if (oBack != null)
                oBack.atVisible = parBack;
        }
        catch(Exception ex)
        {
            oExit = null;
            AxisMundi.ShowException(ex, Name, "FlatExit");
        }
        return oExit; 
    }
    /// <summary>
    /// Counts scenes whose atName equals parLink, so several instances of one application all
    /// count: scenes "X_0" and "X_3" both named "X" give 2. A result of -1 means an error, not zero
    /// matches.
    /// </summary>
    public int SceneCount(string parLink)
    {
        int nCount = 0;
        try
        {
            foreach(LandScene ndScene in ArrayNode())
                if(ndScene.atName.Equals(parLink))
                    nCount++;
        }
        catch(Exception ex)
        {
            nCount = -1;
            AxisMundi.ShowException(ex, Name, "SceneCount");
        }
       return nCount;
    }
    internal LandScene[] ArrayNode()
    {
        return ArrayOf<LandScene>();   
    }
    /// <summary>
    /// When the project is unaltered, it starts a new file and resets the project only if NewFile
    /// fails, and it returns true in both cases. When the project is altered, the user is asked
    /// first; only a yes returns the result of ResetProject, and a no returns false.
    /// </summary>
    internal bool TestFileAltered()
    {
        bool bDone = false;
        if(!axProject.atAltered)
        {
            if(!axProject.NewFile())
                AxisMundi.ResetProject();
            bDone = true;
        }
        else
            if(GearMessageBox.QuestionBox(ndSollaLixScene.ndHyperApp, hcStringTable.UnsavedData, hcStringTable.UnsavedChanged))
                bDone = AxisMundi.ResetProject();   
        return bDone; 
    }
    internal bool SwitchScene(string parId)
    {       
        bool bDone = false;
        try
        {
            LandScene ndScene = this[parId];
            // The target's interaction must return no dialog for the Switch shift before the
            // current scene's screen is pointed at the target; an unknown id gives false.
            if (ndScene != null && ndScene.ndInteract.ShiftScene(new DiceCommand(sollalix_ShiftType.Switch)) == null)
                bDone = ndCurrentScene.ndScreen.SetScene(ndScene, true);
        }
        catch(Exception ex)
        {
            AxisMundi.ShowException(ex, Name, "SwitchScene");
        }
        return bDone; 
    }
    /// <summary>
    /// The launcher key is taken from atAction before SetAction overwrites the action with a shift
    /// type, so strAction still names the application to create.
    /// </summary>
    internal FlatDialog ProjectStart(DiceCommand parCommand)
    {
        string strAction, strId;
        int nInstance = -1;
        FlatDialog ndDialog = null;
        try
        {
            strAction = parCommand.atAction;            
            switch(parCommand.atSource)
            {
                // New projects and added scenes use the current node count as their instance. With
                // 3 scenes registered, the new one becomes instance 3, id "name_3". Open reads the
                // instance from the parameter string, and any other source leaves it at -1.
                case "AreaProjectNew" : nInstance = ndCount; parCommand.SetAction(sollalix_ShiftType.Start); break;
                case "AreaSceneAdd" : nInstance = ndCount; parCommand.ParamAdd(ndCurrentScene); parCommand.SetAction(sollalix_ShiftType.Add); break;
                case "ProjectOpen" : nInstance = parCommand.atParamString.ParseInt(); parCommand.SetAction(sollalix_ShiftType.Open); break;
            }
            // A pending scene of a different application is closed before the pending slot is
            // replaced.
            if (ndNewScene != null && !ndNewScene.atName.Equals(strAction))
                    ndNewScene.Close();
            ndNewScene = CreateWorkScene(strAction, nInstance);
            if (ndNewScene == null)
                return ndDialog;
            // Start data from the application file, when present, replaces the parameter string
            // that ShiftScene receives.
            strId = ndNewScene.atStartData;
            if (!string.IsNullOrWhiteSpace(strId))
                parCommand.atParamString = strId;
            // The shift type parsed here is the one SetAction stored above, so ProjectInit
            // creates, opens or adds the work scene to match the source.
            if(!ndNewScene.ProjectInit(parCommand.ParseAction<sollalix_ShiftType>(), strAction))
                return ndDialog;
            ndDialog = ndNewScene.ndInteract.ShiftScene(parCommand);
        }
        catch(Exception ex)
        {
           AxisMundi.ShowException(ex, Name, "ProjectStart");
        }
        return ndDialog; 
    }
    /// <summary>
    /// Builds a scene from the launcher link under parKey, which needs the link table filled by
    /// Init. The scene is attached to the main screen only when its own CreateWorkScene succeeds;
    /// otherwise, or on an exception, the result is null.
    /// </summary>
    internal LandScene CreateWorkScene(string parKey, int parInstance)
    {
        LandScene ndApplication;
        try
        {
            ndApplication = new LandScene(scLauncherLink[parKey], parInstance);
            if(ndApplication != null)
            {
                if(ndApplication.CreateWorkScene())
                    ndApplication.SetScreen(axMonitor.ndMainScreen); //--> DiceScreen AppDialog,Interact
                else
                    ndApplication = null;
            }
        }
        catch(Exception ex)
        {
            ndApplication = null;
            AxisMundi.ShowException(ex, Name, "CreateWorkScene", parKey);
        }
        return ndApplication; 
    }
    /// <summary>
    /// Switches the main screen to the viewport and resets the camera. An open launcher menu flat
    /// is cleared. The result comes from ShowDesktop when the desktop is shown, and from MoveCamera
    /// otherwise.
    /// </summary>
    internal bool SwitchViewPort(LandScene parScene, bool parShowDesktop)
    {
        bool bDone = false;
        try
        {
            ndMainScreen.SwitchScreen(sollalix_Launcher.Viewport); //--> StartShiftScene
            bDone = parScene.axViewPort.MoveCamera(hcCameraMove.ResetCamera);
            if (parScene.axDesktop.atIsOpen && parScene.axDesktop.ndCurrent is FlatLauncherMenu)
                parScene.axDesktop.SetFlat(null);
            // The desktop is shown only when requested and the desktop is not in browser mode.
            if(parShowDesktop)
            {
                AxisDesktop axDesk = parScene.axDesktop;
                if(!axDesk.atIsBrowser)
                    bDone = axDesk.ShowDesktop(); 
            }
        }
        catch(Exception ex)
        {
            AxisMundi.ShowException(ex, Name, "SwitchViewPort");
        }
        return bDone; 
    }
    /// <summary>
    /// Requires ndNewScene from ProjectStart. The scene is registered and made current, and its
    /// work scene is added to the project, before the viewport is loaded and faces are laid out.
    /// </summary>
    public bool InitViewPort(bool parProgress) //--> DiceWorkScene.SetScene()
    {
        bool bDone = false;
        bool bConvertFace = false;
        try
        {
            Add(ndNewScene.atId, ndNewScene);                   //--> AxisScenery.Add(ndNewScene)
            axMonitor.ndMainScreen.SetScene(this[ndNewScene.atId], true); //--> change ndScreen Scene!
            axProject.scWorkScene.Add(ndNewScene.ndDiceProject);//--> AxisProject.Create()
            AxisViewPort ndViewPort;
            DiceWorkScene ndWorkScene = ndNewScene.ndDiceProject;
            ndViewPort = ndNewScene.axViewPort;
            // Copies the camera stored in the work scene into the viewport camera before the
            // viewport resets.
            ndViewPort.ndCamera.ResetCamera(ndWorkScene.ndCamera);
            ndViewPort.Reset();
            // On this early return the finally block still runs with bDone false and resets the
            // rack data, while the scene stays in the collection.
            if(!ndNewScene.ndHyperApp.LoadViewport())
                return false;         
            // An empty face rack selects the plain organizer and later shows the desktop. For
            // example, a new project with 0 faces uses FaceOrganizer and opens the desktop. A
            // project with 12 faces and parProgress true uses the progress organizer without the
            // desktop.
            bConvertFace = ndWorkScene.rcFace.ndCount == 0;
            if(parProgress && !bConvertFace)
               ndViewPort.FaceOrganizerProgress(ndWorkScene.rcFace, false);
            else
               ndViewPort.FaceOrganizer(ndWorkScene.rcFace, false);

            bDone = SwitchViewPort(ndNewScene, bConvertFace);
        }
        catch(Exception ex)
        {
            AxisMundi.ShowException(ex, Name, "InitViewPort");
        }
        finally
        {
            // Success counts a state change, marks the project altered and empties the pending
            // slot; failure resets the rack data instead.
            if(bDone)   
            {
                atStateId++;
                axProject.atAltered = true;
                ndNewScene = null;
            }
            else
                axProject.RackDataReset();
        }
        return bDone; 
    }
    public bool ResetWorkScene()
    {
        bool bDone = false;
        try
        {
            // The launcher scene's interaction is reset and the launcher scene is made current
            // before other scenes are closed, so the screen never points at a closed scene.
            ndSollaLixScene.ndInteract.Reset();   //--> ResetHyperCube()
            axMonitor.ndMainScreen.SetScene(ndSollaLixScene, true); //--> DiceScreen
            // Starts at index 1 so the first node, the launcher scene added in InitHyperCube, is
            // kept; any other SollaLixInteract scene is kept as well.
            foreach(LandScene ndScene in ArrayOf<LandScene>(1, -1))
                if (!(ndScene.ndInteract is SollaLixInteract))
                {
                    ndScene.Close();
                    Delete(ndScene.atId);
                }
            // The result, and the state-id increment, depend only on the launcher desktop reset.
            bDone = ndSollaLixScene.axDesktop.Reset();
            if (bDone)
                atStateId++;
        }
        catch(Exception ex)
        {
            AxisMundi.ShowException(ex, Name, "ResetWorkScene");
        }
        return bDone; 
    }
    internal bool InitHyperCube()
    {
        bool bDone = false;
        try
        {
            LandScene ndSollaLix;
            // The launcher scene loads the HyperCube file for the default user's language with
            // instance 0, so its id is its name followed by "_0".
            ndSollaLix = new SOLLALIXLandScene(scLauncher.scPath[c_HypercubeFile].PathByLangCode(scLauncher.ndDefaultUser), 0);  //--> HyperCube
            // The SollaLixScene shift makes ProjectInit use scWorkScene.Add rather than Create.
            ndSollaLix.ProjectInit(sollalix_ShiftType.SollaLixScene, c_hc4xscene);
            // atSOLLALIXScene must be set before CreateWorkScene, which compares its atId against
            // it to pick SollaLixInteract over the start class.
            Add(atSOLLALIXScene = ndSollaLix.atId, ndSollaLix);
            ndSollaLix.CreateWorkScene();
            // The result reflects making the launcher scene current on the main screen.
            bDone = axMonitor.ndMainScreen.SetScene(ndSollaLix, true); //--> DiceScreen
        }
        catch(Exception ex)
        {
            AxisMundi.ShowException(ex, Name, "InitHyperCube");
        }
        return bDone; 
    }
    /// <summary>
    /// Creates the link table for the default user's culture and loads every JSON file in the
    /// launcher folder. A missing folder is not a failure and leaves the table empty.
    /// </summary>
    internal bool Init()
    {
        bool bDone = false;
        try
        {
            scLauncherLink = new SectorLauncherLink(scLauncher.ndDefaultUser.atCultureId);
            string strDir = scLauncher.scPath[c_launcherfolder].FullPath();
            if(GearPath.FolderExists(strDir))
            {
                foreach(string s in GearPath.ArrayFile(strDir, "*.json"))
                    scLauncherLink.LoadFile(s);
            }
            bDone = true;
        }
        catch(Exception ex)
        {
            AxisMundi.ShowException(ex, Name, "Init");
        }
        return bDone; 
    }
#endregion
#region Destructor
    internal AxisScenery() : base() {}
    /// <summary>
    /// The link table is closed and dropped before the base collection closes its scenes.
    /// </summary>
    public override void Close()
    {
        try
        {
            scLauncherLink?.Close();
            scLauncherLink = null;
            base.Close();
        }
        catch(Exception ex)
        {
            AxisMundi.ShowException(ex, Name, "Close");
        }
    }
#endregion
}
/// <summary>
/// Launcher scene type whose ndInteract is typed as SollaLixInteract; the as-cast gives null when
/// the interaction is another class.
/// </summary>
public class SOLLALIXLandScene : LandScene
{
#region Members
    const string Name = "SOLLALIXLandScene";
#endregion
#region Property
    /// <summary>
    /// Hides LandScene.ndInteract, so the typed access holds only through a SOLLALIXLandScene
    /// reference.
    /// </summary>
    public SollaLixInteract ndInteract { get { return base.ndInteract as SollaLixInteract; } }
#endregion
#region Constructor
    internal SOLLALIXLandScene(NodeLauncherLink parLink, int parInstance) : base(parLink, parInstance) {}
    internal SOLLALIXLandScene(string parFileName, int parInstance) : base(parFileName, parInstance) {}
#endregion
}
/// <summary>
/// Scene settings are kept as named values through SetValue and read back with the matching Value
/// accessor, under the constant keys listed below.
/// </summary>
public class LandScene : ViewScene
{
#region Members
    const string Name = "LandScene";

    internal const string c_instance = "Instance"; 
    internal const string c_direction4d = "Direction4D";
    const string c_hyperapppath = "HyperAppPath";
    const string c_name = "Name";
    const string c_assembly = "Assembly";
    const string c_title = "Title";
    const string c_image = "DisplayImage";
    const string c_assemblypath = "AssemblyPath";
    const string c_logintype = "LoginType";
    const string c_startdata = "StartData";
    const string c_startclass = "StartClass";
#endregion
#region Property
    public int atInstance
    {
        get { return ValueInt(c_instance); }
        private set { SetValue(c_instance, value); }
    }
    public string atId
    {
        // Built on each read from name and instance, for example name "A" with instance 2 gives
        // "A_2". This is the key AxisScenery stores the scene under.
        get{ return string.Format("{0}_{1}", atName, atInstance); }
    }
    /// <summary>
    /// Path of config file. 
    /// </summary>
    public string atHyperAppPath
    {
        get { return ValueStr(c_hyperapppath); }
        private set { SetValue(c_hyperapppath, value); }
    }
    /// Path of assembly of startclass.
    internal string atAssemblyPath
    {
        get { return ValueStr(c_assemblypath); }
        private set { SetValue(c_assemblypath, value); }
    }
    internal string atTitle
    {
        get { return ValueStr(c_title); }
        private set { SetValue(c_title, value); }
    }
    internal string atImage
    {
        get { return ValueStr(c_image); }
        set { SetValue(c_image, value); }
    }
    public string atName 
    {
        get { return  ValueStr(c_name); }
        private set { SetValue(c_name, value); }
    }
    internal string atStartClass
    {
        get { return  ValueStr(c_startclass); }
        private set { SetValue(c_startclass, value); }
    }
    internal string atStartData 
    {
        get { return  ValueStr(c_startdata); }
        private set { SetValue(c_startdata, value); }
    }
    internal sollalix_LoginType atLoginType    
    {
        get { return  ValueEnum<sollalix_LoginType>(c_logintype); }
        private set { SetValue(c_logintype, value); }
    }
    public bool atProjectAltered
    {
        get { return axProject.atAltered; }
        set { axProject.atAltered = value; }
    }
    internal string atCurScene { get { return axProject.scWorkScene.atCurScene; } }

    public AxisModel axModel { get { return AxisMundi.axModel; } }
    internal AxisWindow axMonitor   { get { return AxisMundi.axWindow; } }
    public AxisScenery axScenery    { get { return AxisMundi.axScenery; } }
    public AxisProject axProject    { get { return AxisMundi.axProject; } }
    public CoreInterop scInterop    { get { return AxisMundi.scInterop; } }

    public SOLLALIXLandScene ndSollaLixScene
    {
        get { return axScenery.ndSollaLixScene; }
    }
    public SollaLixInteract ndSollaLixInteract
    {
        get { return ndSollaLixScene.ndInteract; }
    }
    /// <summary>
    /// Explicit cast, so a base screen that is not a LandScreen throws InvalidCastException.
    /// </summary>
    public new LandScreen ndScreen { get { return (LandScreen)base.ndScreen; } }
    public AxisDesktop axDesktop { get { return ndScreen.axDesktop; } }
    public DiceWorkScene ndDiceProject { get; private set; }
    public RackFace rcFace { get { return ndDiceProject.rcFace; } }
    public AxisViewPort axViewPort { get; internal set; }
    
    public HyperApplication ndHyperApp { get; private set; }
    public InteractWorkScene ndInteract { get; private set; }
    internal RawStoryboard ndAnimate { get; set; }
    internal byte[] ndSnapShoot { get; private set; }
    NodeCamera ndCamera { get { return ndDiceProject.ndCamera; } }
#endregion
#region Method
    /// <summary>
    /// Resolution comes from the camera stored in the work scene, not from the viewport camera.
    /// </summary>
    public RawPoint CameraResolution() { return new RawPoint(ndCamera.atResolutionX, ndCamera.atResolutionY); }
    internal bool ResetCamera() { return axViewPort.ndCamera.ResetCamera(ndDiceProject.ndCamera); }
    internal bool MoveFace(int parInc)
    {
        bool bDone = false;
        bool bShift = false; 
        try
        {
            // The viewport moves its face only when the interaction succeeded and did not report a
            // shift through bShift.
            if((bDone = ndInteract.MoveFace(parInc, ref bShift)) && !bShift)
                bDone = axViewPort.ChangeFacePosition(parInc);
        }
        catch(Exception ex)
        {
            axMonitor.ShowException(ex, Name, "MoveFace");
        }
        return bDone;
    }
    /// <summary>
    /// Add and Start create a new work scene, Open fetches the existing one from the project by
    /// atId, and SollaLixScene adds one. Any other shift leaves ndDiceProject unchanged but still
    /// returns true.
    /// </summary>
    internal bool ProjectInit(sollalix_ShiftType parShift, string parLink)
    {
        bool bDone = false;
        try
        {
            switch(parShift)
            {
                case sollalix_ShiftType.Add:
                case sollalix_ShiftType.Start: ndDiceProject = axProject.scWorkScene.Create(atId, parLink, atInstance); break;
                case sollalix_ShiftType.Open: ndDiceProject = axProject[atId]; break;              
                case sollalix_ShiftType.SollaLixScene: ndDiceProject = axProject.scWorkScene.Add(atId, parLink, atInstance); break;
            }
            bDone = true;
        }
        catch(Exception ex)
        {
            axMonitor.ShowException(ex, Name, "ProjectInit");
        }
        return bDone;
    }
    internal new bool SetScreen(LandScreen parScreen) { return base.SetScreen(parScreen); }
   
    internal bool CreateWorkScene()
    {
        bool bDone = false;
        try
        {
            // The launcher scene, matched by id, always gets a new SollaLixInteract; every other
            // scene gets its start class by reflection.
            if (GearAux.IsEqualStr(atId, axScenery.atSOLLALIXScene))
                ndInteract = new SollaLixInteract();     //reset if ever SollaLixScene inited.
            else
                ndInteract = CreateStartClass();
            // Both Init overloads must succeed before a viewport is built. The viewport takes the
            // "ScreenViewPort" interface from the launcher scene's application and the face limit
            // from this scene's application, so the launcher scene must already be registered.
            if (ndInteract != null && ndInteract.Init(this) && ndInteract.Init())
            {
                axViewPort = new AxisViewPort(this, ndSollaLixScene.ndHyperApp.scInterface["ScreenViewPort"], ndHyperApp.scInterface.atMaxFaces);
                bDone = (axViewPort != null); 
            }
        }
        catch(Exception ex)
        {
            axMonitor.ShowException(ex, Name, "CreateWorkScene");
        }
        return bDone;
    }
    internal bool TakeSnapShot()
    {
        bool bDone = false;
        try
        {
            // Renders the viewport to an image and stores its bytes; success means the byte array
            // is non-null.
            ndSnapShoot = axViewPort.RenderImage().ParseByte();
            bDone = ndSnapShoot != null;
        }
        catch(Exception ex)
        {
            axMonitor.ShowException(ex, Name, "TakeSnapShot");
        }
        return bDone;       
    }

    internal InteractWorkScene CreateStartClass()
    {
        InteractWorkScene ndScene;
        try
        {
            // Loads atStartClass from the assembly at atAssemblyPath. A failure returns null,
            // which makes CreateWorkScene return false.
            ndScene = GearReflection.CreateInstance<InteractWorkScene>(atAssemblyPath, atStartClass);
        }
        catch(Exception ex)
        {
            ndScene = null;
            axMonitor.ShowException(ex, Name, "CreateStartClass");
        }
        return ndScene;       
    }
#endregion
#region Constructor
    /// <summary>
    /// The delegated constructor runs first. A non-blank start class on the link then replaces the
    /// one read from the application file.
    /// </summary>
    internal LandScene(NodeLauncherLink parLink, int parInstance) : this(parLink.atAppFile, parInstance)
    {
        if (!string.IsNullOrWhiteSpace(parLink.atStartClass))
            atStartClass = parLink.atStartClass;
    }
    internal LandScene(string parFileName, int parInstance)
    {
        try
        {
            atInstance = parInstance;
            atHyperAppPath = parFileName;
            // Every setting below comes from the loaded application. An exception is reported and
            // leaves the later settings unset.
            ndHyperApp = HyperApplication.LoadApp(atHyperAppPath, true);
            ndHyperApp.Init(this);
            atName  = ndHyperApp.atName;
            atAssemblyPath = ndHyperApp.atAssemblyPath;
            atStartClass = ndHyperApp.atStartClass;
            atStartData = ndHyperApp.atStartData;
            atLoginType = ndHyperApp.atLoginType;
            atTitle = ndHyperApp.atTitle;
            atImage = ndHyperApp.atImage;
        }
        catch(Exception ex)
        {
            axMonitor.ShowException(ex, Name, "LandScene::Constructor");
        }
    }
#endregion
#region Destructor
    public override void Close()
    {
        // Application, interaction and viewport are closed and released before the base node
        // closes.
        ndHyperApp?.Close();
        ndHyperApp = null;
        ndInteract?.Close();
        ndInteract = null;
        axViewPort?.Close();
        axViewPort = null;
        ndAnimate = null;
        ndSnapShoot = null;
        base.Close();
    }
#endregion
}
}
