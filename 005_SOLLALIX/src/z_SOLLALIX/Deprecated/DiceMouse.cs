/*
 * Mouse state helper that forwards the current action and click count to an owned NodeMouse. It
 * also keeps two points: an anchor for dragging a border and a start point for 3D movement.
 * SetDesktopPosition must record the anchor before DesktopPosition moves the border, and
 * ndPos3DStart must be set before DeltaCenter is used. After Close, the forwarding properties fail
 * because ndMouse is null.
 */
namespace z_SOLLALIX.Deprecated {
  using System;
  using System.Windows;                                //Point etc
  using System.Windows.Controls;                       //DockPanel

  using SOLLALIX.Axis_Core;                                //AxisMundi
  using SOLLALIX.Axis_Flatland;
  using SOLLALIX.Model_Command;
  using SOLLALIX.Model_Const;                              //sollalix_MouseAction
  using SOLLALIX.Model_Exception;
  using SOLLALIX.Model_Xml;
  using SOLLALIX.Platform_2D;                              //RawMargin
  using SOLLALIX.Platform_Core;                            //GearMouse
  using SOLLALIX.View_Control;
  using SOLLALIX.View_Task;



  //##########################################################################
  //#  DiceMouse
  //##########################################################################
  internal class DiceMouse {

    internal NodeMouse ndMouse { get; private set; }
    internal RawPoint    ndPos3DStart { get; set; }
    private RawPoint    ndMousePos { get; set; }

    internal sollalix_MouseAction atMouseAction {
        set => ndMouse.atMouseAction = value;
        get => ndMouse.atMouseAction;
    }
    internal int             atClickCount {
        set => ndMouse.atClickCount = value;
        get => ndMouse.atClickCount;
    }

    internal void SetDesktopPosition(RawElement parElement) {
      // The anchor is the cursor position relative to the given element, as GearMouse reports it.
      ndMousePos = GearMouse.GetPosition(parElement);
    }
    /// <summary>
    /// Moves the border so the grab point stays under the cursor. The new left and top margins are
    /// the position minus the stored anchor. Example: position (300, 200) with anchor (20, 10)
    /// gives left 280 and top 190.
    /// </summary>
    internal void DesktopPosition(RawBorder parDesktopBorder, RawPoint parPosition) {
      try {
        RawMargin ltMargin = ChangePosition(parDesktopBorder.GetMargin(), parPosition, ndMousePos);
        parDesktopBorder.SetMargin(ltMargin);
      } catch (Exception ex) { AxisMundi.ShowException(ex, nameof(DiceMouse), nameof(DesktopPosition)); }
    }

    /// <summary>
    /// Only left and top are replaced, so right and bottom of the margin keep their values. The
    /// subtraction runs first, so if it throws, the margin comes back unchanged.
    /// </summary>
    RawMargin ChangePosition(RawMargin parMargin, RawPoint parPoint1, RawPoint parPoint2) {
      try {
        RawPoint ltSubtract = RawPoint.Subtract(parPoint1, parPoint2);
        parMargin.atLeft = ltSubtract.X;
        parMargin.atTop = ltSubtract.Y;
      }catch (Exception ex) { AxisMundi.ShowException(ex, nameof(DiceMouse), nameof(ChangePosition)); }
      return parMargin;
    }
    internal RawPoint DeltaCenter(RawPoint parPoint, bool parRefresh) {
      // Offset of the point from the 3D start point; parRefresh is passed through to
      // RawPoint.Subtract.
      return parPoint.Subtract(ndPos3DStart, parRefresh);
    }
    internal bool LeftButtonUp() {
      bool rsFlag = false;

      try {
        // Releasing the left button resets the mouse action to None, which ends any drag in
        // progress.
        atMouseAction = sollalix_MouseAction.None;
        rsFlag = true;
      } catch (Exception ex) { AxisMundi.ShowException(ex, nameof(DiceMouse), nameof(LeftButtonUp)); }
      return rsFlag;
    }
    internal DiceMouse() {
      ndMouse = new NodeMouse();
    }

    internal virtual void Close() {
      ndMouse?.Close();
      ndMouse = null;
    }
    }
}
