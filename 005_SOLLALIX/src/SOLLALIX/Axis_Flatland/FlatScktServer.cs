/*
 * Runs the launcher panel for remote control over a socket. The panel shows a QR code built from
 * the hotspot settings, the firewall rules, joystick info, the app version and a language picker.
 * Init builds the element from "FlatLauncherConfig" and runs the setup steps in a short-circuit
 * chain; clicks are routed only if every step succeeds. Each incoming socket message passes
 * through ServerMessage, EvalCliMsg and EvalClientCommand, and the string they return is the
 * reply. hcLauncherControl stores ndScreen.atQRCodeUri, and AdapterInit later splits that value to
 * start the server, so it must run first.
 */
using System;
using System.Linq;

using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Cube_Const;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Interop_QRCode;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Platform;
using SOLLALIX.Model_Socket;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Enum;
using SOLLALIX.Platform_Render;
using SOLLALIX.View_Action;
using SOLLALIX.View_Const;
using SOLLALIX.View_Control;
using SOLLALIX.View_Task;

using HyperCube.Internal;
using HyperCube.Scene;
using System.Windows;
using SOLLALIX.Model_Const;
using SOLLALIX.Axis_Data;

namespace SOLLALIX.Axis_Flatland
{
  internal class FlatScktServer : DiceFlat
  {
    private const string Name = "FlatScktServer";

    public const string c_flatelement = "FlatLauncherConfig";
    private const string c_qrcodeimg = "QRCodeImg";

    /// <summary>
    /// Every property from here down resolves its object again through this chain on each access,
    /// and none of them caches a result; if the render root is not a HyperApplication, the "as"
    /// cast yields null and every dependent property throws.
    /// </summary>
    private HyperApplication ndHyperApp
    {
      get
      {
        return ndRender.ndRoot as HyperApplication;
      }
    }
    private LandScene ndLandScene
    {
      get
      {
        return ndHyperApp.ndLandScene;
      }
    }
    private LandScreen ndScreen
    {
      get
      {
        return ndLandScene.ndScreen;
      }
    }
    private MapKeyAction ndMapKeyAction
    {
      get
      {
        return ndScreen.ndMapKeyAction;
      }
    }
    private AxisModel axModel
    {
      get
      {
        return ndLandScene.axModel;
      }
    }
    private FileUser ndDefaultUser
    {
      get
      {
        return axModel.ndDefaultUser;
      }
    }
    private SollaLixInteract ndSollaLixInteract
    {
      get
      {
        return ndLandScene.ndSollaLixInteract;
      }
    }
    private CoreInterop scInterop
    {
      get
      {
        return AxisMundi.scInterop;
      }
    }
    private RawXml ndInterop
    {
      get
      {
        return scInterop.ndInterop;
      }
    }
    private AxisDesktop axDesktop
    {
      get
      {
        return ndScreen.axDesktop;
      }
    }
    /// <summary>
    /// Several methods treat a non-null server as already running: AdapterInit stops it, while
    /// hcLauncherControl and InitVersion keep the existing QR state.
    /// </summary>
    private ThreadSocketServer ndServer
    {
      get
      {
        return ndScreen.ndServer;
      }
    }
    private SectorSocket scSocket
    {
      get
      {
        return ndScreen.scSocket;
      }
    }
    private RawImage ndQRCodeImg
    {
      get
      {
        return ndElement.FindByName<RawImage>(c_qrcodeimg);
      }
    }

    /// <summary>
    /// The first "/" segment of atParam, compared case-insensitively, picks the action; for example
    /// "camera/X" calls MoveCamera("X") in the background. Mouse move and button run on the calling
    /// thread, while camera, scroll and the default case are queued with BackgroundAction. The
    /// default case needs a second segment; without one, the index throws and the reply is "". The
    /// reply is the server's OK for the command as JSON, or null when scSocket is null, because
    /// "?." skips the whole chain.
    /// </summary>
    private string EvalClientCommand(SocketCommand parCommand)
    {
      string vrResult;

      try
      {
        var arCommand = parCommand.atParam.Split("/");

        switch (arCommand[0].ToLower())
        {
          case "camera":
            GearAction.BackgroundAction(() => ndMapKeyAction.MoveCamera(arCommand[1]));
            break;
          case "m_move":
            ndMapKeyAction.MouseMove(parCommand);
            break;
          case "m_button":
            ndMapKeyAction.MouseButtonState(parCommand);
            break;
          case "m_scroll":
            GearAction.BackgroundAction(() => ndMapKeyAction.MouseScroll(parCommand));
            break;
          default:
            var objCommand = new DiceCommand(arCommand[1]);
            GearAction.BackgroundAction(() => axDesktop.DesktopCommand(objCommand));
            break;
        }
        vrResult = scSocket?.ndServer.GetOK(parCommand).ParseJSon();
      }
      catch (Exception ex)
      {
        vrResult = "";
        ndScreen.ShowException(ex, Name, "EvalClientCommand");
      }
      return vrResult;
    }
    /// <summary>
    /// Unwraps the command carried inside the message; no inner command gives an empty reply.
    /// ClientHello queues hcClose in the background and answers with SocketHello as JSON,
    /// ClientCommand is evaluated, and any other action gets an empty reply.
    /// </summary>
    private string EvalCliMsg(SocketCommand parCommand)
    {
      string vrResult = string.Empty;
      try
      {
        var objCommand = parCommand.InnerCmd();
        if (objCommand == null)
        {
          return vrResult;
        }

        var atAction = objCommand.TestAction<sollalix_SocketCommand>();
        switch (atAction)
        {
          case sollalix_SocketCommand.ClientHello:
            GearAction.CommandBackground(hcClose, new DiceCommand("hcClose"));
            vrResult = ndScreen.SocketHello().ParseJSon();
            break;
          case sollalix_SocketCommand.ClientCommand:
            vrResult = EvalClientCommand(objCommand);
            break;
          default:
            vrResult = string.Empty;
            break;
        }
      }
      catch (Exception ex)
      {
        ndScreen.ShowException(ex, Name, "EvalCliMsg");
      }
      return vrResult;
    }
    /// <summary>
    /// This method is the callback handed to InitSocket in AdapterInit. Only a Received status is
    /// evaluated into a reply, but every status reaches StatusLog unless evaluation throws first.
    /// </summary>
    private string ServerMessage(SocketCommand parCommand)
    {
      string vrResult = string.Empty;
      try
      {
        var atStatus = parCommand.TestAction<sollalix_SocketStatus>();
        switch (atStatus)
        {
          case sollalix_SocketStatus.Received:
            vrResult = EvalCliMsg(parCommand);
            break;
        }

        ndScreen.StatusLog(parCommand);
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "ServerMessage");
      }
      return vrResult;
    }

    /// <summary>
    /// Requires a server object; with none, ndServer is null and the call throws.
    /// </summary>
    internal bool Stop()
    {
      return ndServer.Stop();
    }

    /// <summary>
    /// The parameter is ignored, so Init can pass null.
    /// </summary>
    public bool hcFirewallRule(DiceCommand parCommand)
    {
      var vrResult = false;
      // The index starts at -1 and is pre-incremented, so the first rule lands in slot 0 and the
      // array stays exactly as long as the rule list.
      var index = -1;
      try
      {
        var lbFirewall = ndElement.FindByName<RawLabel>("FirewallContent");
        var arFW = new RawFirewall().ListRules(GearLauncher.atEntryLocation);
        var arString = new string[arFW.Length];
        foreach (var ndFW in arFW)
        {
          // Strips the "<NodeFirewall" text from each rule's node content; the rules are then
          // joined one per line into the label.
          arString[++index] = ndFW.atNodeContent.Replace("<NodeFirewall", "");
        }
        vrResult = lbFirewall.SetValue(string.Join("\n", arString));
      }
      catch (Exception ex)
      {
        ndScreen.ShowException(ex, Name, "hcFirewallRule");
      }
      return vrResult;
    }

    /// <summary>
    /// Acts as a toggle. With a server present, it closes the socket, relabels the button "Init
    /// Server" and rebuilds the QR state. With no server, it opens the socket from the
    /// "SectorSocket" interop config and then starts the server.
    /// </summary>
    public bool AdapterInit(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        var lbControl = ndElement.FindByName<RawLabel>("AdapterInit");

        if (ndServer != null)
        {
          ndScreen.CloseSocket();
          lbControl.SetValue("Init Server");
          vrResult = hcLauncherControl(parCommand);
          return vrResult;
        }

        vrResult = ndScreen.InitSocket(ndInterop["SectorSocket"], ServerMessage);
        if (!vrResult)
        {
          return vrResult;
        }

        var arKeys = ndScreen.atQRCodeUri.Replace("sollalix://", "").Split("/");
        vrResult = ndElement.FindByName<RawLabel>("AdapterInit").SetValue("Stop");
        // The QR code becomes visible only when the button relabel succeeds.
        ndQRCodeImg.atVisible = vrResult;
        ndServer.Init(arKeys[0], arKeys[1].ParseInt());
      }
      catch (Exception ex)
      {
        ndScreen.ShowException(ex, Name, "AdapterInit");
      }
      return vrResult;
    }
    public bool RunUpdate(DiceCommand parCommand)
    {
      return scInterop.CheckUpdate(true);
    }
    /// <summary>
    /// Registered in the constructor as the panel's action handler; it accepts any command and
    /// reports success.
    /// </summary>
    private bool ExecuteAction(DiceCommand parCommand)
    {
      return true;
    }
    /// <summary>
    /// Also queued on every ClientHello. Outside the Viewport launcher it asks a parent
    /// FlatLauncherTab to run hcLauncherLogo, and with any other parent it does nothing; it always
    /// returns true.
    /// </summary>
    public bool hcClose(DiceCommand parCommand)
    {
      if (ndScreen.atLauncher != sollalix_Launcher.Viewport)
      {
        (ndParent as FlatLauncherTab)?.hcLauncherLogo(parCommand);
      }
      return true;
    }
    /// <summary>
    /// Refreshes the hotspot QR state, ignoring the result, and then opens the Windows mobile
    /// hotspot settings page through the ms-settings URI scheme.
    /// </summary>
    public bool sollalixSpot(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        hcLauncherControl(parCommand);
        vrResult = new NodeProcess("ms-settings:network-mobilehotspot", "", true).Start();
      }
      catch (Exception ex)
      {
        ndScreen.ShowException(ex, Name, "sollalixSpot");
      }
      return vrResult;
    }
    /// <summary>
    /// Always returns true, even when JoystickInit fails, so a missing joystick does not stop the
    /// Init chain; the label is set only when init succeeds.
    /// </summary>
    public bool hcLauncherJoyStick(DiceCommand parCommand)
    {
      try
      {
        var lbJoyStick = ndElement.FindByName<RawLabel>("JoyStickInfo");
        if (ndScreen.JoystickInit())
        {
          lbJoyStick.SetValue(ndScreen.atJoyStick);
        }
      }
      catch (Exception ex)
      {
        ndScreen.ShowException(ex, Name, "hcLauncherJoyStick");
      }
      return true;
    }
    /// <summary>
    /// Returns true without changes while a server exists, so the URI that server was started with
    /// is not overwritten.
    /// </summary>
    private bool hcLauncherControl(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        if (ndServer != null)
        {
          return true;
        }

        RawKeyValue kvHotSpot = GearSocket.GetHotSpotSettings();

        string adHotSpot;
        string atHotSpot;
        // Prefers a "HotSpot" entry and titles it "Windows HotSpot"; otherwise the first entry's
        // key becomes the title and its value the URI.
        if (kvHotSpot.ExistKey("HotSpot"))
        {
          adHotSpot = "Windows HotSpot";
          atHotSpot = kvHotSpot.ValueStr("HotSpot");
        }
        else
        {
          adHotSpot = kvHotSpot.GetKey(0);
          atHotSpot = kvHotSpot.ValueStr(0);
        }

        var lbTitle = ndElement.FindByName<RawLabel>("AdapterTitle");
        lbTitle.SetValue(adHotSpot);

        ndQRCodeImg.SetImage(GearQRCode.GenerateByte(atHotSpot));
        // The QR code stays hidden until AdapterInit starts the server.
        ndQRCodeImg.atVisible = false;

        ndScreen.atQRCodeUri = atHotSpot; 
        vrResult = true;
      }
      catch (Exception ex)
      {
        ndScreen.ShowException(ex, Name, "hcLauncherControl");
      }
      return vrResult;
    }
    /// <summary>
    /// Selecting "(none)" shows a message, resets the combo to the saved culture and returns false.
    /// A different culture shows the restart notice, and the choice is saved in both the changed
    /// and unchanged case.
    /// </summary>
    private bool ChangeLanguage(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        var cmbLanguage = ndElement.FindByName<RawComboBox>("cmbLanguage");
        var atValue = cmbLanguage.atKey;
        if (atValue.sollalixEquals("(none)"))
        {
          GearMessageBox.InformationBox("Escolha uma opção válida");
          cmbLanguage.SetValue(ndDefaultUser.atCultureId);
          return vrResult;
        }

        if (atValue != ndDefaultUser.atCultureId)
        {
          GearMessageBox.InformationBox(ndSollaLixInteract.GetStringTable(hcStringTable.LanguageTitle), ndSollaLixInteract.GetStringTable(hcStringTable.NeedRestart));
        }
        ndDefaultUser.atCultureId = atValue;
        vrResult = ndDefaultUser.Save();
      }
      catch (Exception ex)
      {
        ndScreen.ShowException(ex, Name, "ChangeLanguage");
      }
      return vrResult;
    }
    private bool InitLanguage()
    {
      var vrResult = false;
      try
      {
        var cmbLanguage = ndElement.FindByName<RawComboBox>("cmbLanguage");
        // The saved culture is put in place before ChangeLanguage is attached as the change
        // handler.
        cmbLanguage.SetValue(ndDefaultUser.atCultureId);

        vrResult = cmbLanguage.RouteChange(new ActionEvent(ChangeLanguage));
      }
      catch (Exception ex)
      {
        ndScreen.ShowException(ex, Name, "InitLanguage");
      }
      return vrResult;
    }
    /// <summary>
    /// The result depends only on writing the "version (architecture)" label. The close label is
    /// shown only in the lcEditor launcher.
    /// </summary>
    private bool InitVersion()
    {
      var vrResult = false;
      try
      {
        var atVersion = $"{GearLauncher.Version()} ({GearLauncher.Architecture()})";
        vrResult = ndElement.FindByName<RawLabel>("AppVersion").SetValue(atVersion);
        ndElement.FindByName<RawLabel>("hcClose").atVisible = ndScreen.atLauncher == sollalix_Launcher.lcEditor;
        // When the panel is rebuilt while a server is running, the "Stop" label and a visible QR
        // code are restored from the stored URI.
        if (ndServer != null)
        {
          ndElement.FindByName<RawLabel>("AdapterInit").SetValue("Stop");
          ndQRCodeImg.SetImage(GearQRCode.GenerateByte(ndScreen.atQRCodeUri));
          ndQRCodeImg.atVisible = true;
        }
      }
      catch (Exception ex)
      {
        ndScreen.ShowException(ex, Name, "InitVersion");
      }
      return vrResult;
    }
    internal bool Init()
    {
      var vrResult = false;

      try
      {
        FlatElement(c_flatelement, sollalix_Flat.New);
        var gdQRCode = ndElement.FindByName<RawGrid>("hcQRCodeGrid");

        // The && chain stops at the first step that returns false, and the remaining steps are
        // skipped.
        if (InitVersion() && InitLanguage() && hcLauncherControl(null) && hcLauncherJoyStick(null) && hcFirewallRule(null))
        {
          vrResult = RouteClick(true, true);
        }
      }
      catch (Exception ex)
      {
        ndScreen.ShowException(ex, Name, "Init");
      }
      return vrResult;
    }

    internal FlatScktServer(DiceRender parRender) : base(parRender)
    {
      InitAction(this, ExecuteAction);
    }

    /// <summary>
    /// Closes the socket before the base close, so closing the panel also shuts down the server.
    /// </summary>
    public override void Close()
    {
      ndScreen.CloseSocket();
      base.Close();
    }
  }
}
