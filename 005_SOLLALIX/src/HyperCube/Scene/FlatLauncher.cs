/*
 * Launcher area that hosts a tabbed launcher view inside a scroll area. FlatElement builds it in
 * order: the base element for the key, then the control panel and scroll area found by name, then
 * a FlatLauncherTab. That tab becomes the current flat and the content before clicks are routed.
 * The hc handlers forward to the tab, so FlatElement must succeed before they are used, and
 * ndFlatLauncherTab is null until then.
 */
namespace HyperCube.Scene {
  using System;

  using SOLLALIX.Axis_Core;                                        //AxisMundi
  using SOLLALIX.Axis_Flatland;                                    //
  using SOLLALIX.Model_Command;                                    //ActionEvent
  using SOLLALIX.Model_Exception;                                  //
  using SOLLALIX.Model_Xml;                                        //
  using SOLLALIX.Platform_2D;                                      //RawElement etc
  using SOLLALIX.View_Control;                                     //DiceRender

  //---------------------------------------------------------------------------
  //--  class FlatLauncher
  //- ele := <tbWebBrowser>
  //-   <Border><TextBox Selector_Name="LauncherSelector" Style="LauncherTextboxSelector"
  //-             Background="LightGray" Foreground="Gray" IsTabStop="False"
  //-                 IsReadOnly="True" IsUndoEnabled="False"/></Border>
  //-   <Border><ScrollViewer Name="LauncherArea" Style="LauncherScrollArea">
  //-       <DockPanel Name="LauncherControl"/></ScrollViewer></Border>
  //-   </tbWebBrowser>
  public class FlatLauncher : FlatControlArea {

    /// <summary>
    /// Set only by FlatElement, which replaces it with a new tab each time it runs.
    /// </summary>
    internal FlatLauncherTab ndFlatLauncherTab       { get; private set; }
    internal ActionLauncher  ndActionLauncher { get; private set; }
    internal SceneEvaluator  ndEvaluator      { get; private set; }

    public bool hcLauncherLogo(DiceCommand parCommand) {                    //ChildTab 1
        bool                        rsFlag = false;

      try {
        // When another tab is selected, the logo returns to tab 0. When tab 0 is already selected,
        // it starts a new project view instead. A failure is shown and yields false.
        if (ndFlatLauncherTab.atSelected != 0) {
          rsFlag = ndFlatLauncherTab.SelectTab(0);
        } else {
          rsFlag = ndFlatLauncherTab.hcLauncherTabNew(parCommand);
        }
      }catch (Exception ex) { ShowException(ex, nameof(FlatLauncher), nameof(hcLauncherLogo)); }
      return rsFlag;
    }
    public bool hcLauncherConfig(DiceCommand parCommand) {                  //ChildTab 0
      return ndFlatLauncherTab.hcLauncherConfig(parCommand);
    }
    public bool hcLauncherUser(DiceCommand parCommand) {                    //ChildTab 0
      return true;
    }
    public bool hcLauncherPll(DiceCommand parCommand) {                     //ChildTab 0
      return true;
    }
    public bool     hcLauncherExit(DiceCommand parCommand) {                //ChildTab 0
      return ndFlatLauncherTab.hcLauncherExit(parCommand);
    }
    /// <summary>
    /// Default action given to InitAction in the constructor: any command without its own handler
    /// is accepted and does nothing.
    /// </summary>
    public bool ExecuteAction(DiceCommand parCommand) => true;
    public bool FlatElement(string parKey) {
        bool        rsFlag = false;

      try {
        // Stops with false when the base element cannot be built for the flat type that ndRender
        // reports for this key.
        if (!FlatElement(parKey, ndRender[parKey].atFlatType)) { return rsFlag; }
        ndControl = ndElement.FindByName<RawElement>("LauncherControl");
        SetScrollElement(ndElement.FindByName<RawScrollArea>("LauncherArea"));
        ndFlatLauncherTab = new FlatLauncherTab(ndRender);
        if (!ndFlatLauncherTab.FlatElement("LauncherTab", "LauncherSelector", "LauncherArea")) {
          return rsFlag;
        }
        if (SetCurrentFlat(ndFlatLauncherTab)) {
          base.SetContent(ndFlatLauncherTab.ndElement);
        }
        rsFlag = RouteClick(true, true);
      } catch (Exception ex) { ShowException(ex, nameof(FlatLauncher), nameof(FlatElement)); }
      return rsFlag;
    }
    internal FlatLauncher(DiceRender parPage, SceneEvaluator parEvaluator) : base(parPage) {
      ndEvaluator = parEvaluator;
      // Created once per launcher; it is the content that FlatLauncherTab's handlers put on
      // screen.
      ndActionLauncher = new ActionLauncher(this, ndRender);
      InitAction(this, new ActionEvent(ExecuteAction));
    }
    public override void Close() {
      ndEvaluator = null;
      base.Close();
    }
  }
}
