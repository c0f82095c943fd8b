/*
 * Builds and shows error text for exceptions. GetErrorMessage collects the message of an exception
 * and of each inner exception, outermost first. It then adds optional extra text, joins the parts
 * with newlines and, when asked, shows the result through ErrorMessageBox, which prefixes the
 * class and method of origin. ShowLaunchingError first sets the application load state to
 * SetLaunch, then builds and shows the message.
 */
namespace HyperCube.Program {
  using System;
  using System.Windows;                                          //MessageBox

  using SOLLALIX.Axis_Core;                                          //AxisMundi
  using SOLLALIX.Cube_AppXml;                                        //GearAppXml
  using SOLLALIX.Model_Collection;                                  //RawIndex
  using SOLLALIX.Model_Exception;                                    //ShowException 
  using SOLLALIX.Model_Platform;
  using SOLLALIX.Platform_Core;

  internal static class GearException {

    internal static void ErrorMessageBox(string parErrMsg, string parClass, string parMethod) {
      parErrMsg = string.Format("Origin: {0}.{1}\n Error: {2}", parClass, parMethod, parErrMsg);
      MessageBox.Show(parErrMsg, "Init Error", MessageBoxButton.OK, MessageBoxImage.Error);
    }

    
    internal static string GetErrorMessage(Exception parErr, string parClass, string parMethod, string parExtraInfo, bool parShow) {
        string          rsErrMsg = string.Empty;

      try {
        RawIndex ltIndex = new RawIndex();
        // Follows the InnerException chain to its end. Example: outer "A" wrapping inner "B", with
        // extra info "C", gives "A\nB\nC".
        for (; parErr != null; parErr = parErr.InnerException) {
          ltIndex.Add(parErr.Message);
        }
        if (!string.IsNullOrWhiteSpace(parExtraInfo)) {
          ltIndex.Add(parExtraInfo);
        }
        rsErrMsg = ltIndex.Join("\n");
        if (parShow) {
          ErrorMessageBox(rsErrMsg, parClass, parMethod);
        }
      } catch (Exception ex) {
        // If building the text throws during startup, the box still shows whatever rsErrMsg holds.
        // Later, the failure's own message is shown unless it is an InvalidOperationException.
        // Either way the result is empty.
        if (AxisMundi.atStarting) {
          if (parShow) {
            ErrorMessageBox(rsErrMsg, parClass, parMethod);
          }
        } else if (!(ex is InvalidOperationException)) {
          ErrorMessageBox(ex.Message, nameof(GearException), nameof(GetErrorMessage));
        }
        rsErrMsg = string.Empty;
      }
      return rsErrMsg;
    }
    internal static string ShowLaunchingError(Exception parErr, string parClass, string parMethod, string parExtraInfo) {
      AxisMundi.SetLoad(sollalix_AppState.SetLaunch);
      return GetErrorMessage(parErr, parClass, parMethod, parExtraInfo, true);
    }
  }
}
