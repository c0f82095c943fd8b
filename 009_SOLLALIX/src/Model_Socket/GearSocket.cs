using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Socket
{
    /// <summary>
    /// Helpers that list local IPv4 addresses and build connection links with random session codes.
    /// </summary>
    static public class GearSocket
    {
        private const string Name = "GearSocket";

        /// <summary>
        /// The address in c_hotspotip gets the fixed key "HotSpot"; any other address gets a
        /// sequential key built from "Adapter: " and the IP.
        /// </summary>
        private const string c_hotspotkey = "HotSpot";
        private const string c_hotspotip = "192.168.137.1";

        static public RawKeyValue GetHotSpotSettings()
        {
            string skKey;
            string[] arrIP = GetHotSpotAddress(GetHotSpotAdapter());
            RawKeyValue retValue = new RawKeyValue();
            foreach(string ip in arrIP)
            {
                if(ip.Equals(c_hotspotip))
                    skKey = c_hotspotkey;
                else
                    skKey = retValue.SequentialKey("Adapter: " + ip);
                retValue.Add(skKey, string.Format($"sollalix://{ip}/4044/{UniqueHash(8)}"));
            }
            return retValue;
        }

        /// <summary>
        /// Returns every IPv4 unicast address of the given adapters, in adapter order. IPv6
        /// addresses are skipped.
        /// </summary>
        static public string[] GetHotSpotAddress(NetworkInterface[] parAdapter)
        {
            RawIndex raw = new RawIndex();
            foreach (NetworkInterface Item in parAdapter)
            {
                IPInterfaceProperties props = Item.GetIPProperties();
                UnicastIPAddressInformationCollection addresses = props.UnicastAddresses;
                UnicastIPAddressInformation[] unicastIPAddressInformations = new UnicastIPAddressInformation[addresses.Count];
                addresses.CopyTo(unicastIPAddressInformations, 0);

                foreach (UnicastIPAddressInformation ip in unicastIPAddressInformations)
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        raw.Add(ip.Address.ToString());
            }
            return raw.ArrayOf<string>();
        }

        /// <summary>
        /// Keeps only Wi-Fi and Ethernet adapters that are up and have sent at least one byte. The
        /// BytesSent test drops adapters that are up but have never carried traffic.
        /// </summary>
        static public NetworkInterface[] GetHotSpotAdapter()
        {
            NetworkInterface[] arrAdapter;
            RawIndex raw;
            arrAdapter = NetworkInterface.GetAllNetworkInterfaces();
            raw = new RawIndex();
            foreach (NetworkInterface adapter in arrAdapter)
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    if (adapter.OperationalStatus == OperationalStatus.Up && adapter.GetIPStatistics().BytesSent > 0)
                        raw.Add(adapter);
            return raw.ArrayOf<NetworkInterface>();
        }

        /// <summary>
        /// parLength bytes from the cryptographic RNG, each written as two lowercase hex digits, so
        /// the result is 2 × parLength long: 8 gives 16 characters, 0 gives an empty string.
        /// </summary>
        static public string UniqueHash(int parLength)
        {
            byte[] data = new byte[parLength];
            using (RNGCryptoServiceProvider crypto = new RNGCryptoServiceProvider()) crypto.GetBytes(data);

            StringBuilder result = new StringBuilder();
            foreach (byte Item in data)
                result.AppendFormat("{0:x2}", Item);

            return (result).ToString();
        }
    }
}
