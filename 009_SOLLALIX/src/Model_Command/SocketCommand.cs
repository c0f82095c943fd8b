/*
 * Builds socket commands from received text: text starting with "{" is parsed as JSON into
 * attributes, text starting with "<" is parsed as XML and wrapped, and anything else gives null.
 * Several JSON objects sent back to back are wrapped into one SocketGroup array, and the group's
 * first entry supplies the command's action and param.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;

using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Socket;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Model_Command
{
#region SocketCommand Class

  /// <summary>
  /// Socket Command
  /// </summary>
  public class SocketCommand : DiceCommand
  {
    /// <summary>
    /// Param Variable to Set on Client Command
    /// </summary>
    public string atParam
    {
      get { return ValueStr("param"); }
      set { SetValue("param", value); }
    }
    
    private SectorNode scCommand { get { return GetObject<SectorNode>("CmdGroup"); } }

    /// <summary>
    /// Null until InitGroup has stored a group under "CmdGroup".
    /// </summary>
    public SocketCommand[] ArrayNode() { return scCommand?.ArrayOf<SocketCommand>(); }

    /// <summary>
    /// Create Instance for Inner RawXmlfile.
    /// </summary>
    /// <param name="parXml"></param>
    public SocketCommand(RawXml parXml) : base(parXml)
    {
    }

    public SocketCommand(sollalix_SocketStatus parAction) : base(parAction)
    {
    }

    public SocketCommand InnerCmd()
    {
      // The param string carries a nested command in JSON or XML text, so it goes through the same
      // Parse as a received message.
      return Parse(atParamString);
    }

    private void InitGroup()
    {
      SetObject("CmdGroup", SectorOf<SocketCommand>("SocketGroup", ""));
      // The first group entry becomes the command's own action and param, so a group reads as its
      // first command.
      var o_cmd = scCommand.ValueAs<SocketCommand>(0);

      atAction = o_cmd.atAction;
      atParam  = o_cmd.atParam;
    }

    public static SocketCommand Parse(string parContent)
    {
      bool b_group = false;
      SocketCommand o_cmd;
      try
      {
        if (parContent.StartsWith("{"))
        {
          JSonParser po_json = new JSonParser();
          if (parContent.IndexOf("}{") > -1)
          {
            // Example: "{a}{b}" becomes "{\"SocketGroup\":[{a},{b}" once a comma is put between
            // objects.
            parContent = "{\"SocketGroup\":[" + parContent.Replace("}{", "},{");
            if (!parContent.EndsWith("}"))
            {
              // A trailing object cut off without its closing brace is dropped: "...{a},{b" keeps
              // only "...{a}" before "]}" is appended.
              parContent = parContent.Substring(0, parContent.LastIndexOf(",{"));
            }

            parContent += "]}";
            b_group     = true;
          }
          
          po_json.Init(parContent);
          
          o_cmd = po_json.ParseAttributes<SocketCommand>(false);
          if (o_cmd == null)
          {
            o_cmd = null;
          }
          else if (b_group)
          {
            o_cmd.InitGroup();
          }
        }
        else if (parContent.StartsWith("<"))
        {
          o_cmd = new SocketCommand(GearXml.ParseContent(parContent));
        }
        else
        {
          o_cmd = null;
        }
      }
      catch (Exception)
      {
        throw;
      }

      return o_cmd;
    }
  }
#endregion
}
