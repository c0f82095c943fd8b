/*
 * Screen rack that resizes and closes its child screens, treating each node as a LandScreen.
 */
namespace z_SOLLALIX.Deprecated {
  using SOLLALIX.Axis_Core;
  using SOLLALIX.Axis_Flatland;
  using SOLLALIX.Cube_AppXml;
  using SOLLALIX.Model_Command;
  using SOLLALIX.Model_Exception;
  using SOLLALIX.Model_Xml;
  using SOLLALIX.Platform_2D;                              //RawPoint

  //##########################################################################
  //#  class RackScreen
  //##########################################################################
  public class RackScreen : SectorScreen {

    public override bool ScreenResize(RawPoint parPoint) {
      bool              rsFlag = false;

      try {
        DiceScreen[] arScreen = ArrayNode();
        // One command with the new maximum width and height is shared by all active screens. The
        // first screen that fails stops the loop with false, and with no active screen the result
        // also stays false.
        ResizeCommand ltResize = new ResizeCommand();
        ltResize.atMaxWidth = parPoint.X;
        ltResize.atMaxHeight = parPoint.Y;
        foreach (LandScreen screen in arScreen) {
          if (screen.atActive) {
            rsFlag = screen.Resize(ltResize);
            if (!rsFlag) {
              return rsFlag;
            }
          }
        }
      } catch (System.Exception ex) {
        AxisMundi.ShowException(ex, nameof(RackScreen), nameof(ScreenResize));
      }
      return rsFlag;
    }
    public override void Close() {
      DiceScreen[] arScreen = ArrayNode();
      // Every child screen is closed before the rack itself. A node that is not a LandScreen makes
      // the loop's cast throw.
      foreach (LandScreen screen in arScreen) {
        screen.Close();
      }
      base.Close();
    }


  }   //class RackScreen
}
