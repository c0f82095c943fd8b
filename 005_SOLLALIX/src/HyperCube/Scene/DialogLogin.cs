/*
 * Login dialog whose user name, password and extra-info fields are read and written by key through
 * a key-value panel over the dialog element. LoginInfo must run before the properties are used,
 * since it creates that panel. ValidTo stores the handler that SceneLoginOK forwards each command
 * to, and routes clicks.
 */
namespace HyperCube.Scene {
  using System;
  using System.Windows.Controls;                       //DockPanel

  using SOLLALIX.Axis_Core;                                //LandScreen
  using SOLLALIX.Axis_Flatland;                            //FlatDialog
  using SOLLALIX.Cube_AppXml;                              //HyperApplication
  using SOLLALIX.Model_Command;                            //ActionEvent
  using SOLLALIX.Model_Exception;                          //Error etc
  using SOLLALIX.Model_Xml;                                //FileLauncher
  using SOLLALIX.Platform_2D;                              //RawElement
  using SOLLALIX.View_Control;                             //DiceRender

  internal class DialogLogin : FlatDialog {
    private RawPanelKeyValue      ndPanelKeyValue;
    private ActionEvent ndValid;

    private const string      c_user = "txtUserName";
    private const string      c_pass = "txtUserPass";
    private const string      c_info = "ExtraInfo";
    /// <summary>
    /// Each property reads or writes the panel value under its key constant. They dereference
    /// ndPanelKeyValue, which is null until LoginInfo creates it.
    /// </summary>
    internal string atUserName {
      get => ndPanelKeyValue.ValueStr(c_user);
      set => ndPanelKeyValue.SetValue(c_user, value);
    }
    internal string atUserPass {
      get => ndPanelKeyValue.ValueStr(c_pass);
      set => ndPanelKeyValue.SetValue(c_pass, value);
    }
    internal string atExtraInfo {
      get => ndPanelKeyValue.ValueStr(c_info);
      set => ndPanelKeyValue.SetValue(c_info, value);
    }

    /// <summary>
    /// Calls the handler given to ValidTo; before ValidTo runs, ndValid is null.
    /// </summary>
    public bool SceneLoginOK(DiceCommand parCommand) => ndValid(parCommand);
    public bool LoginInfo(string parUserName, string parUserPass, string parExtraInfo) {
        bool      rsFlag = false;

      try {
        // The panel is built once and reused, so a second LoginInfo call only overwrites the three
        // values. Returns false only when setting them throws.
        if (ndPanelKeyValue == null) {
          ndPanelKeyValue = new RawPanelKeyValue(ndElement);
        }
        atUserName = parUserName;
        atUserPass = parUserPass;
        atExtraInfo = parExtraInfo;
        rsFlag = true;
      }catch (Exception ex) { ShowException(ex, nameof(DialogLogin), nameof(LoginInfo));
      }
      return rsFlag;
    }

    internal void ValidTo(ActionEvent parActEvent) {
      ndValid = parActEvent;
      RouteClick(true, true);
    }
    internal DialogLogin(DiceRender parRender) : base(parRender, (FileLauncher)null) {
      // No default action: a click on an element without a handler (a field) does nothing, where
      // Execute as its own default would call itself without end.
      InitAction(this, null);
    }
  }
}
