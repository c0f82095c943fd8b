using System;
using System.Linq;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Axis_Core
{
    /// <summary>
    /// The Windows firewall rules of a program, read through the HNetCfg.FwPolicy2 COM object.
    /// </summary>
    public class RawFirewall
    {
        private const string Name = "RawFirewall";

        #region Rules
        /// <summary>
        /// One NodeFirewall node (Name, Direction, Action, Enabled, Protocol, LocalPorts) for
        /// each rule whose program is parApplication.
        /// </summary>
        public RawXml[] ListRules(string parApplication)
        {
            RawXml[] retValue = new RawXml[0];
            try
            {
                // Late-bound COM on Windows only. Any failure, including a missing ProgID, is
                // reported and leaves the empty array.
                dynamic fwPolicy = Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
                RawXml ndList = new RawXml("SectorFirewall", sollalix_NodeType.XmlNodeName);
                foreach (dynamic fwRule in fwPolicy.Rules)
                {
                    // Program paths are compared without regard to case, so "C:\App\X.exe" matches
                    // "c:\app\x.exe".
                    if (!string.Equals((string)fwRule.ApplicationName, parApplication, StringComparison.OrdinalIgnoreCase)) { continue; }
                    RawXml ndRule = ndList.NodeAdd("NodeFirewall");
                    ndRule.SetValue("Name", (string)fwRule.Name);
                    // Direction 1 maps to In and Action 1 to Allow. Any other value maps to Out
                    // and Block.
                    ndRule.SetValue("Direction", (int)fwRule.Direction == 1 ? "In" : "Out");
                    ndRule.SetValue("Action", (int)fwRule.Action == 1 ? "Allow" : "Block");
                    ndRule.SetValue("Enabled", (bool)fwRule.Enabled);
                    ndRule.SetValue("Protocol", (int)fwRule.Protocol);
                    // A rule with no ports gets an empty LocalPorts instead of null.
                    ndRule.SetValue("LocalPorts", (string)fwRule.LocalPorts ?? "");
                }
                retValue = ndList.ArrayNode().ToArray();
            }
            catch (Exception err) { AxisMundi.ShowException(err, Name, "ListRules"); }
            return retValue;
        }
        #endregion
    }
}
