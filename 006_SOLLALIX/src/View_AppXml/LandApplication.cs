/*
 * Wraps a file-backed application, adding a menu sector, a startup sector and a renderer. Init
 * registers both sectors by name and then runs the base initialization. It creates the renderer
 * only if that succeeds. The class also provides a temporary folder that is created on first
 * request. It builds an HTTP edge client from a launcher's URL table and a user's settings. Close
 * shuts down the startup sector and the renderer before the base.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Xml;
using SOLLALIX.View_Core;
using SOLLALIX.View_Action;
using SOLLALIX.View_Control;

namespace SOLLALIX.View_AppXml {
  public class LandApplication : FileApplication {
    private new const string Name = nameof(LandApplication);

    public new RackMenu rcMenu { 
      // The cast throws if scMenu holds anything other than a RackMenu; Init stores one through
      // GetOrAdd<RackMenu>.
      get => (RackMenu)scMenu; 
    }
    public DiceRender ndRender { get; protected set; }

    public new SectorStartUp scStartUp
      => (SectorStartUp)base.scStartUp;

    /// <summary>
    /// Returns null here, so callers get no client unless a derived class overrides this.
    /// </summary>
    public virtual EdgeHttp OpenEdgeHttp(AsyncCommand parCommand) {
      return null;
    }

    public string TmpPath() {
      string lsDir = GearPath.PathTmp(atName);
      if (!GearPath.FolderExists(lsDir))
        GearPath.FolderCreate(lsDir);
      return lsDir;
    } //public string TmpPath() {

    protected EdgeHttp OpenEdgeHttp(FileLauncher parScLauncher ,
                                    FileUser     parDefaultUser,
                               AsyncCommand parCommand) {
      EdgeHttp ldResult;
      try {
        NodeEdgeUrl ldEdge = parScLauncher.scEdgeUrl[parDefaultUser.atEdgeUrlId];
        // Takes the first two characters, for example "fr-FR" gives "fr"; an id shorter than two
        // characters throws and the method returns null.
        string      lsLang = parDefaultUser.atCultureId.Substring(0,2);
        ldResult = new EdgeHttp(ldEdge.atServerUrl, lsLang, parDefaultUser);
        ldResult.SetProgress(parCommand);
      } catch (Exception e) {
        ldResult = null;
        GearViewCore.ShowException(e, Name, $"OpenEdgeHttp");
      } //catch (Exception e) {
      return ldResult;
    } //protected EdgeHttp OpenEdgeHttp(ScFileLauncher parScLauncher,

    protected bool Init() {
      bool Result = false;
      try {
        scMenu = GetOrAdd<RackMenu>(nameof(SectorMenu));
        base.scStartUp = GetOrAdd<SectorStartUp>(nameof(SectorStartUp));
        // If base.Init fails or throws, ndRender stays unset and Init returns false.
        if (base.Init()) {
          ndRender = new DiceRender(scInterface);
          Result = true;
        } //if( base.Init()) {
      } catch (Exception e) {
        GearViewCore.ShowException(e, Name, $"Init");
      } //catch (Exception e) {
      return Result;
    } //protected bool Init() {

    public LandApplication(string parFileName,
                           bool   parInit) :
      base(parFileName, parInit){
    }

    public LandApplication(RawXml parRawXml,
                           bool   parInit) :
      base(parRawXml, parInit) {
    }

    public override void Close() {
      scStartUp?.Close();
      // Clearing the field after closing means a second Close call skips the startup sector.
      base.scStartUp = null;
      ndRender?.Close();
      ndRender = null;
      base.Close();
    } //public override void Close() {
  } //public class LandApplication : FileApplication {
} //namespace SOLLALIX.View_AppXml {
