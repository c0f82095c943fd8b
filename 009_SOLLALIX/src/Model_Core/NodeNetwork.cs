using System;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Exception;

namespace SOLLALIX.Model_Core
{
  /// <summary>
  /// Active Network POCO.
  /// </summary>
  public class NodeNetwork : RawKeyValue
  {
    /// <summary>
    /// Local Network Class Name Identifier
    /// </summary>
    private const string Name         = "NodeNetwork";
    /// <summary>
    /// Node Key Id
    /// </summary>
    private const string c_id         = "id";
    /// <summary>
    /// Node Key Machine HostName.
    /// </summary>
    private const string c_name       = "HostName";
    /// <summary>
    /// Node Key Network Interface Mac Address.
    /// </summary>
    private const string c_macaddress = "MacAddress";

    /// <summary>
    /// Access Name
    /// </summary>
    public string atName
    {
      get { return ValueStr(c_name); }
      set { this[c_name] = value; }
    }

    /// <summary>
    /// Access MAC Address
    /// </summary>
    public string atMacAddress
    {
      get { return ValueStr(c_macaddress); }
      set { this[c_macaddress] = value; }
    }

    /// <summary>
    /// Parse Active Network POCO
    /// </summary>
    /// <returns>
    ///   POCO Network Class
    /// </returns>
    public static NodeNetwork ActiveNetworkInfo()
    {
      // Starts null so a failure anywhere below returns null rather than a half-filled node.
      NodeNetwork o_net = null;

      try
      {
        o_net = new NodeNetwork();

        // Host name and MAC are stored under fixed keys; the IP info is merged as a whole
        // collection without a key.
        o_net.Add(c_name, GearNetwork. GetHostName());
        o_net.Add(c_macaddress, GearNetwork.GetMacAddress());
        o_net.Add(GearNetwork.GetIPInfo());
      }
      catch (Exception e_rr)
      {
        // Exceptions are reported here and never rethrown; callers must check for a null result.
        GearModelCore.ShowException(e_rr, Name, "ActiveNetworkInfo");
        o_net = null;
      }

      return o_net;
    }
  }
}
