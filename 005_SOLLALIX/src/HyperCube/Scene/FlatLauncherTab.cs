/*
 * Tab view of the launcher that asks the shared ActionLauncher to prepare a view for new, open,
 * switch and exit, and on success puts that ActionLauncher on screen. It reaches the
 * ActionLauncher through its parent, so the parent must be a FlatLauncher. Where the command
 * carries a tabbed flat, the view goes there instead of this tab. hcLauncherConfig shows a socket
 * server view instead of the launcher.
 */
namespace HyperCube.Scene {
  using System;

  using SOLLALIX.Axis_Core;                                //AxisMundi
  using SOLLALIX.Axis_Flatland;
  using SOLLALIX.Model_Command;
  using SOLLALIX.Model_Exception;
  using SOLLALIX.Platform_2D;                              //RawElement
  using SOLLALIX.View_Control;

  internal class FlatLauncherTab : FlatTabbed {
    /// <summary>
    /// Null when the parent is not a FlatLauncher; ndActionLauncher and hcLauncherLogo then throw.
    /// </summary>
    internal FlatLauncher ndFlatLauncher => ndParent as FlatLauncher;
    internal ActionLauncher ndActionLauncher => ndFlatLauncher.ndActionLauncher;
    internal void hcLauncherLogo(DiceCommand parCommand) => (ndParent as FlatLauncher).hcLauncherLogo(parCommand);
    public bool hcLauncherTabNew(DiceCommand parCommand) {
        bool        rsFlag = false;

      try {
        if (!ndActionLauncher.ElementProjectNew(parCommand)) { return rsFlag; }
        // No flat on the command, or a flat that is not a FlatTabbed, falls back to this tab.
        FlatTabbed  ltTabbed = parCommand.GetFlat<DiceFlat>() as FlatTabbed;
        if (ltTabbed != null) {
          rsFlag = ltTabbed.SetContent(ndActionLauncher);
        } else {
          rsFlag = SetContent(ndActionLauncher);
        }
      }catch (Exception ex) { ShowException(ex, nameof(FlatLauncherTab), nameof(hcLauncherTabNew)); }
      return rsFlag;
    }
    public bool hcLauncherTabOpen(DiceCommand parCommand) {
        bool        rsFlag = false;

      try {
        if (ndActionLauncher.ElementSceneOpen()) { rsFlag = SetContent(ndActionLauncher); } //if Open None, Don't SetContent, Will Cycle
      }catch (Exception ex) { ShowException(ex, nameof(FlatLauncherTab), nameof(hcLauncherTabOpen)); }
      return rsFlag;
    }
    internal bool hcLauncherConfig(DiceCommand parCommand) {
        bool              rsFlag = false;

      try {
        FlatScktServer  ltSckt = new FlatScktServer(ndRender);
        if (ltSckt.Init()) {
          // Present when FlatLauncherMenu.hcLauncherConfig stored itself on the command. Otherwise
          // the server view becomes this tab's current flat before it is shown.
          FlatLauncherMenu ltMenu = parCommand.GetFlat<FlatLauncherMenu>();
          if (ltMenu != null) {
            rsFlag = ltMenu.SetContent(ltSckt);
          } else if (this.SetCurrentFlat(ltSckt)) {
            rsFlag = this.SetContent(ltSckt);
          }
        }
      } catch (Exception ex) { ShowException(ex, nameof(FlatLauncherTab), nameof(hcLauncherConfig));
      }
      return rsFlag;
    }
    internal bool hcLauncherExit(DiceCommand parCommand) {
        bool          rsFlag = false;

      try {
        // Passes whether the project is marked altered, and shows the launcher view only when
        // ElementExit accepts.
        if (ndActionLauncher.ElementExit(AxisMundi.axProject.atAltered)) {
          rsFlag = SetContent(ndActionLauncher);
        }
      } catch (Exception ex) { ShowException(ex, nameof(FlatLauncherTab), nameof(hcLauncherExit)); }
      return rsFlag;
    }
    internal bool hcSwitchScene(DiceCommand parCommand) {
        bool              rsFlag = false;

      try {
        // Called from FlatLauncherMenu.hctbSwitchTo, which puts the menu on the command, so the
        // view normally lands in that menu.
        if (!ndActionLauncher.ElementSwitchTo(parCommand)) { return rsFlag; }
        FlatTabbed      ltBaseTabbed = parCommand.GetFlat<FlatTabbed>();
        if (ltBaseTabbed != null) {
          rsFlag = ltBaseTabbed.SetContent(ndActionLauncher);
        } else {
          rsFlag = SetContent(ndActionLauncher);
        }
      } catch (Exception ex) { ShowException(ex, nameof(FlatLauncherTab), nameof(hcSwitchScene)); }
      return rsFlag;
    }

    public bool ExecuteAction(DiceCommand parCommand) => true;
    internal FlatLauncherTab(DiceRender parRender) : base(parRender) {
      InitAction(this, new ActionEvent(ExecuteAction));
    }
    public override void Close() {
      base.Close();
    }
    }
}
