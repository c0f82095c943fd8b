/*
 * Attaches a named context menu to an element and routes clicks on its items to a handler.
 * ContextMenuBinding stores the handler and calls SetContextMenu, which finds the menu, gives it
 * to the element and hooks the right button so the menu opens below the element. A mouse press on
 * the menu then finds the MenuItem under the pointer and sends a command named after it to the
 * stored handler. Each instance keeps one handler, so binding again replaces it.
 */
namespace z_SOLLALIX.Deprecated {
  using System;
  using System.Windows.Controls;
  using System.Windows;                                        //FrameworkElement
  using System.Windows.Input;

  using SOLLALIX.Axis_Core;                                        //AxisMundi
  using SOLLALIX.Cube_AppXml;
  using SOLLALIX.Axis_Flatland;                                    //
  using SOLLALIX.Model_Command;                                    //ActionEvent
  using SOLLALIX.Model_Exception;
  using SOLLALIX.Platform_2D;                                      //RawElement


  //##########################################################################
  //#  ContextMenu
  //##########################################################################
  internal class Deprecated_ContextMenu {

    /// <summary>
    /// Only the last handler given to ContextMenuBinding is kept, and every menu bound through this
    /// instance sends to it.
    /// </summary>
    private ActionEvent ndMenuClick { get; set; }

    private static AxisScenery                   axScenery     => AxisMundi.axScenery;
    private static SOLLALIX.Axis_Core.SOLLALIXLandScene           ndSollaLixScene   => axScenery.ndSollaLixScene;

    internal UIElement fwContextTarget { get; set; }

    //##########################################################################
    //#  ContextMenu
    //##########################################################################

    internal void ContextMenuBinding(RawElement parElement, string parMenuName, ActionEvent parMenuClick) {
      try {
        ndMenuClick = parMenuClick;
        var ltCM = SetContextMenu(parMenuName, parElement.fwElement);
        // Removing before adding keeps a single subscription when the same menu is bound more than
        // once. If the lookup failed, ltCM is null and these lines throw into the catch below.
        ltCM.PreviewMouseDown -= ContextMenu_MouseDown;
        ltCM.PreviewMouseDown += ContextMenu_MouseDown;
      } catch (Exception ex) { AxisMundi.ShowException(ex, nameof(Deprecated_ContextMenu), nameof(ContextMenuBinding)); }
    }

    /// <summary>
    /// A click on an item sends the item's name (its menu entry's Name) to the form's menu handler.
    /// </summary>
    internal void ContextMenu_MouseDown(object sender, MouseEventArgs parArgs) {
      try {
        // Presses that land outside any MenuItem container do nothing.
        if (ItemsControl.ContainerFromElement((ItemsControl)sender, (DependencyObject)parArgs.OriginalSource) is MenuItem ltItem) { ndMenuClick(new DiceCommand(ltItem.Name)); }
      } catch (Exception ex) { AxisMundi.ShowException(ex, nameof(Deprecated_ContextMenu), nameof(ContextMenu_MouseDown)); }
    }

    /// <summary>
    /// Looks the menu up in the current scene's application first and falls back to the SOLLALIX
    /// scene's application. Throws, and so shows the error and returns null, when neither has the
    /// menu.
    /// </summary>
    static ContextMenu SetContextMenu(string parMenuName, FrameworkElement parElement) {
        ContextMenu   rsObject;
        RawElement    ldElement;
        HyperApplication      ltApp = null;

      try {
        if (axScenery.ndCurrentScene != null) {
          ltApp = axScenery.ndCurrentScene.ndHyperApp;
        } else {
          ltApp = ndSollaLixScene.ndHyperApp;
        }
        ldElement = ltApp.rcMenu.GetContextMenu(parMenuName);
        if (ldElement == null) {
          ldElement = ndSollaLixScene.ndHyperApp.rcMenu.GetContextMenu(parMenuName);
        }
        if (ldElement == null) {
          throw new Error_Object_Found("Menu Name", parMenuName);
        }
        // The element gets the very ContextMenu object of the menu definition, so elements bound
        // with the same name share one menu.
        parElement.ContextMenu = rsObject = ldElement.fwElement.ContextMenu;

        // As with the menu, removing first keeps one right-button handler per element.
        parElement.PreviewMouseRightButtonDown -= ContextMenu_RightMouseClick;
        parElement.PreviewMouseRightButtonDown += ContextMenu_RightMouseClick;
      }catch (Exception ex) { 
          rsObject = null;
          AxisMundi.ShowException(ex, nameof(Deprecated_ContextMenu), nameof(SetContextMenu), parMenuName);
      }
      return rsObject;
    }



    internal static void ContextMenu_RightMouseClick(object sender, MouseEventArgs parArgs) {
      // The press is marked handled and the menu is opened here, below the clicked element. The
      // sender must be a FrameworkElement whose ContextMenu was set by SetContextMenu.
      parArgs.Handled = true;
      ContextMenu ltContextMenu = (sender as FrameworkElement).ContextMenu;
      ltContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
      ltContextMenu.PlacementTarget = sender as UIElement;
      ltContextMenu.IsOpen = true;
      ltContextMenu.StaysOpen = true;
    }

  }   //class Deprecated_ContextMenu
}
