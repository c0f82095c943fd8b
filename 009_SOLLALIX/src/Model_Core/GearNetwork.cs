using System;
using System.Net;
using System.Net.NetworkInformation;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Core {
    /// <summary>
    /// class responsible for network manipulation
    /// </summary>
    public static class GearNetwork {

        private const string Name = "GearNetwork";

        /// <summary>
        /// parse ArraySegment
        /// </summary>
        /// <param name="parByte">array of byte</param>
        public static ArraySegment<byte> ParseSegByte(byte[] parByte) {
            return new ArraySegment<byte>(parByte);
        }

        /// <summary>
        /// Getting gateway and IP addresses of the active adapter
        /// </summary>
        public static RawKeyValue GetIPInfo() {
            string key;
            RawKeyValue result;

            try {
                result = new RawKeyValue();

                NetworkInterface activeadapter = GetActiveAdapter();
                // With no adapter that has a gateway, an empty collection is returned rather than
                // null.
                if (activeadapter == null) return result;

                foreach (var g in activeadapter.GetIPProperties().GatewayAddresses) {

                    // The key depends only on the address family, so several gateways of the same
                    // family share one key.
                    key = (
                        (g.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                        ? "Gateway_IPv6" : "Gateway_IPv4");
                    result.Add(key, g.Address.ToString());
                }
                foreach (var a in activeadapter.GetIPProperties().UnicastAddresses) {
                    // Addresses that are not DNS eligible, such as link-local ones, are skipped
                    // (only Windows tells).
                    if (OperatingSystem.IsWindows() && a.IsDnsEligible == false) continue;

                    key = (
                        (a.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                        ? "IPv6" : "IPv4");
                    result.Add(key, a.Address.ToString());
                }
            }
            catch (Exception ex) {
                result = null;
                GearModelCore.ShowException(ex, Name, "GetIPInfo");
            }

            return result;
        }

        /// <summary>
        /// parse MacAddress based on selected network interfact
        /// </summary>
        /// <returns>mac address</returns>
        public static string GetMacAddress() {
            string result;

            try {
                NetworkInterface iNetAdapter = GetActiveAdapter();

                if (iNetAdapter != null) {
                    // PhysicalAddress.ToString gives hex digits with no separators.
                    result = iNetAdapter.GetPhysicalAddress().ToString();
                }
                else {
                    // Without an active adapter a new random GUID is returned, so the value
                    // differs on each call and cannot identify the machine.
                    result = Guid.NewGuid().ToString();
                }
            }
            catch (Exception ex) {
                result = null;
                GearModelCore.ShowException(ex, Name, "GetMacAddress");
            }
            return result;
        }

        /// <summary>
        /// web server Lan name
        /// </summary>
        public static string GetHostName() {
            return Dns.GetHostName();
        }
        /// <summary>
        /// parse NetworkInterface based on specified type
        /// </summary>
        /// <returns>preferred NetworkInterface</returns>
        private static NetworkInterface GetActiveAdapter() {
            NetworkInterface result = null;

            try {
                NetworkInterface[] adapters = GetNetAdapter();

                // GetNetAdapter returns null on failure, so Length throws here; the catch reports
                // it and null is returned.
                if (adapters.Length == 0) return null;
                foreach (NetworkInterface ni in adapters) {
                    if (IsNetAdapterActive(ni) == false) continue;

                    // The first adapter with a gateway wins, so the pick depends on the order the
                    // system lists its adapters in.
                    result = ni;
                    break;
                }
            }
            catch (Exception ex) {
                GearModelCore.ShowException(ex, Name, "GetActiveAdapter");
            }
            return result;
        }
        /// <summary>
        /// evaluate status of network interface based on specified criteria
        /// </summary>
        /// <param name="parNetAdapter">checked netinterface</param>
        private static bool IsNetAdapterActive(NetworkInterface parNetAdapter) {
            // Having a gateway is the only test used; a connected adapter with no gateway counts
            // as inactive.
            return (parNetAdapter.GetIPProperties().GatewayAddresses.Count > 0);
        }
        /// <summary>
        /// get list of network interface
        /// </summary>
        /// <returns>array of network interface</returns>
        private static NetworkInterface[] GetNetAdapter() {
            RawIndex raw;
            NetworkInterface[] result;

            try {
                raw = new RawIndex();

                NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface na in adapters) {
                    // Only adapters that are up and are not loopback are kept.
                    if (na.OperationalStatus != OperationalStatus.Up) continue;
                    if (na.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;

                    raw.Add(na);
                }
                result = raw.ArrayOf<NetworkInterface>();
            }
            catch (Exception ex) {
                result = null;
                GearModelCore.ShowException(ex, Name, "GetNetAdapter");
            }
            return result;
        }

    }
}
