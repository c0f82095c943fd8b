/*
 * Tabbed launcher menu whose handlers load an interface element by name, hook its clicks to an
 * action and place it as content. Content goes to the FlatTabbed carried by the command when there
 * is one, otherwise to this menu. Several handlers first store this menu on the command so that
 * the FlatLauncherTab they call can find it there. ExecuteAction handles clicks from the web
 * prompt and webcam elements by source name, and every other source yields false.
 */
namespace HyperCube.Scene {
  using System;

  using SOLLALIX.Axis_Core;                                //AxisMundi
  using SOLLALIX.Axis_Flatland;                            //
  using SOLLALIX.Model_Command;                            //ActionEvent
  using SOLLALIX.Model_Exception;                          //
  using SOLLALIX.Platform_2D;                              //RawElement etc
  using SOLLALIX.View_Control;                             //DiceRender

  //---------------------------------------------------------------------------
  //--  class FlatLauncherMenu
  public class FlatLauncherMenu : FlatTabbed {
    const     string c_flatwebprompt = "FlatWebPrompt";
    const     string c_flatwebcam    = "FlatWebCam";

    /// <summary>
    /// These properties walk from AxisMundi.axScenery to the scene, its interaction, evaluator,
    /// launcher and screen on every access. Nothing is cached, so each one needs every link above
    /// it to be set.
    /// </summary>
    private AxisScenery     axScenery     => AxisMundi.axScenery;
    private SOLLALIX.Axis_Core.SOLLALIXLandScene     ndSollaLixScene   => axScenery.ndSollaLixScene;
    private SollaLixInteract    ndSollaLixInteract => ndSollaLixScene.ndInteract;
    private SOLLALIX.Cube_AppXml.HyperApplication     ndSollaLixApp     => ndSollaLixScene.ndHyperApp;
    private SceneEvaluator  ndEvaluator   => ndSollaLixInteract.ndEvaluator;
    private FlatLauncher    ndFlatLauncher => ndEvaluator.ndFlatLauncher;

    private LandScreen      ndScreen      => ndSollaLixScene.ndScreen;
    private AxisDesktop     axDesktop     => ndScreen.axDesktop;
    protected override SOLLALIX.View_Task.RawStateMessage  ndStateMessage => ndScreen.ndStateMessage;

    /// <summary>
    /// Created on the first webcam click in ExecuteAction and reused for later ones.
    /// </summary>
    private ActionStage ndInteropWebCam { get; set; } = null;

    //  <MenuButton Content="Switch To" Style="FlatMenuButtonRight"
    //    ContextMenu="mnuLauncherSwitchTo" Cursor="ArrowCursor"/>
    public bool hctbSwitchTo(DiceCommand parCommand) {
        bool                            rsFlag = false;

      try {
        // Storing this menu on the command lets hcSwitchScene put the launcher view here. Only
        // when that succeeds is the click of the new scroll content hooked to ExecuteAction.
        parCommand.SetFlat(this);
        if (ndEvaluator.ndFlatLauncher.ndFlatLauncherTab.hcSwitchScene(parCommand)) {             //Change contents
          rsFlag = ndScrollArea.GetContent().MouseClick(new ActionEvent(ExecuteAction), null);
        }
      } catch (Exception ex) { ndScreen.ShowException(ex, nameof(FlatLauncherMenu), nameof(hctbSwitchTo)); }
      return rsFlag;
    }
    //  <MenuButton Content="Web Browser" Style="FlatMenuButtonRight"
    //      Command="{Binding Path=FlatWebBrowserCommand}" Cursor="ArrowCursor"/>
    public bool hctbWebBrowser(DiceCommand parCommand) {
      bool              rsFlag = false;

      try {
        RawElement      ltElement = ndRender.ParseInterface("FlatWebSplash");
        ActionEvent     ltActionEvent;        //Hook <lblGO> Execute on startup

        ltActionEvent = new ActionEvent(ExecuteAction);
        // The same action is passed as both arguments to MouseClick; the element becomes content
        // only when hooking succeeds.
        if (ltElement.MouseClick(ltActionEvent, ltActionEvent)) {
          rsFlag = SetContent(ltElement);
        }
      }catch (Exception ex) { ndScreen.ShowException(ex, nameof(FlatLauncherMenu), nameof(hctbWebBrowser));
      }
      return rsFlag;
    }
    public bool hctbHelp(DiceCommand parCommand) {
      bool                  rsFlag = false;

      try {
        FlatInteractCenter  ltHelp = new FlatInteractCenter(ndRender);
        // A new help center is built on every call and initialised with this menu; its Init result
        // is returned.
        rsFlag = ltHelp.Init(this);
      } catch (Exception ex) { ndScreen.ShowException(ex, nameof(FlatLauncherMenu), nameof(hctbHelp)); }
      return rsFlag;
    }
    public bool hcWebCam(DiceCommand parCommand, ActionEvent parEvent) {
        bool                    rsFlag = false;
        RawElement    ltElement;
        FlatTabbed              ltTabbed = null;

      try {
        ltElement = ndRender.ParseInterface(c_flatwebcam);
        // A null event falls back to this menu's ExecuteAction, whose webcam case forwards to the
        // lazily created ActionStage.
        if (parEvent == null) {
          parEvent = ExecuteAction;
        }
        if (!ltElement.MouseClick(parEvent, parEvent)) { return rsFlag; }
        // The command's own tabbed flat wins over this menu as the place for the webcam element.
        ltTabbed = parCommand.GetFlat<FlatTabbed>();
        if (ltTabbed != null) {
          rsFlag = ltTabbed.SetContent(ltElement);
        } else {
          rsFlag = SetContent(ltElement);
        }
      } catch (Exception ex) { ndScreen.ShowException(ex, nameof(FlatLauncherMenu), nameof(hcWebCam));
      }
      return rsFlag;
    }
    public bool hcLauncherConfig(DiceCommand parCommand) {
        bool                  rsFlag = false;

      try {
        // FlatLauncherTab.hcLauncherConfig looks for a FlatLauncherMenu on the command, so this
        // call makes the socket server view open in this menu.
        parCommand.SetFlat(this);
        rsFlag = ndFlatLauncher.hcLauncherConfig(parCommand);
      } catch (Exception ex) { 
          ndScreen.ShowException(ex, nameof(FlatLauncherMenu), nameof(hcLauncherConfig));
      }
      return rsFlag;
    }
    public bool hctbExit(DiceCommand parCommand) {
        bool              rsFlag = false;

      try {
        ActionEvent     ltActionEvent;
        // The exit element is placed before its clicks are hooked, and those clicks go to the
        // scenery's ExecuteAction rather than this menu's. The result is that of MouseClick; the
        // SetContent result is not used.
        RawElement      ltExit = axScenery.FlatExit(false, false);

        SetContent(ltExit);
        ltActionEvent = new ActionEvent(axScenery.ExecuteAction);
        rsFlag = ltExit.MouseClick(ltActionEvent, ltActionEvent);
      }catch (Exception ex) { ndScreen.ShowException(ex, nameof(FlatLauncherMenu), nameof(hctbExit)); }
      return rsFlag;
    }
    public bool    LauncherSaveSession(DiceCommand parCommand) {
      return ndEvaluator.DialogSaveSession();
    }
    public bool    LauncherSaveAsSession(DiceCommand parCommand) {
      return ndEvaluator.DialogSaveAsSession();
    }
    public bool    LauncherSaveAsPack(DiceCommand parCommand) {
      return ndEvaluator.DialogSaveAsPack();
    }
    //  <MenuButton Content="Save" Style="FlatMenuButtonRight"
    //      Command="{Binding Path=FlatSaveCommand}" Cursor="ArrowCursor"/>
    public bool    hctbSave(DiceCommand parCommand) {
        bool              rsFlag = false;

      try {
        ActionEvent     ltSAction, ltVAction;
        RawElement      ltSave = ndRender.ParseInterface("FlatLauncherSave");
        // ltFlat is the nearest FlatTabbed ancestor of the clicked element. The result is that of
        // SetContent, not of MouseClick.
        FlatTabbed      ltFlat = parCommand.GetElement<RawElement>().ParentOfTypeName<FlatTabbed>();

        // The menu's own handlers (LauncherSaveSession, LauncherSaveAsSession, LauncherSaveAsPack)
        // are found by DiceFlat.Execute; FlatTabbed.Execute only selects tabs.
        ltSAction = new ActionEvent(((DiceFlat)this).Execute);
        ltVAction = new ActionEvent(((DiceFlat)ltFlat).Execute);
        ltSave.MouseClick(ltSAction, ltVAction);
        rsFlag = SetContent(ltSave);
      } catch (Exception ex) { ndScreen.ShowException(ex, nameof(FlatLauncherMenu), nameof(hctbSave));
      }
      return rsFlag;
    }
    public bool ExecuteAction(DiceCommand parCommand) {
        bool rsFlag = false;

      try {
        switch (parCommand.atSource) {
          case c_flatwebprompt:
            if (parCommand.atAction == "lblGO") {
              // The URL is read from the txtUrl field of the panel that holds the clicked lblGO,
              // and an empty field opens about:blank. Other actions from the prompt return false.
              string prUrl = new RawPanelKeyValue(parCommand.GetElement<RawElement>().Parent()).ValueStr("txtUrl");
              if (prUrl.Length == 0) { 
                prUrl = "about:blank";
              }
              rsFlag = axDesktop.SetWebBrowser(prUrl);
            }
            break;
          case c_flatwebcam:
            if (ndInteropWebCam == null) {
              ndInteropWebCam = new ActionStage(ndScreen);
            }
            rsFlag = ndInteropWebCam.EvalWebCam(parCommand);
            break;
        }
      } catch (Exception ex) { ndScreen.ShowException(ex, nameof(FlatLauncherMenu), nameof(ExecuteAction)); }
      return rsFlag;
    }
    internal bool FlatElement(int parTabIndex) {
        bool      rsFlag = false;

      // Builds the menu from its named elements and selects the given tab only when that succeeds.
      if (FlatElement(nameof(FlatLauncherMenu), "FlatMenuLeft", "FlatMenuArea")) {
        rsFlag = this.SelectTab(parTabIndex);
      }
      return rsFlag;
    }
    internal FlatLauncherMenu(DiceRender parRender) : base(parRender) {
      InitAction(this, new ActionEvent(ExecuteAction));
    }
    }
}
