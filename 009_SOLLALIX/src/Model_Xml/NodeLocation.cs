/*
 * Stores network locations as XML nodes keyed by MAC address. A new NodeLocation fills MAC
 * address, host name, IPv4 address and gateway from GearNetwork as defaults. Of the network and
 * proxy values, only MAC address, title and proxy URL can be set from outside. SectorLocation
 * indexes locations by MAC address and ensures at least one exists, saving the owning user file
 * when it creates it.
 */
using System;

using SOLLALIX.Model_Xml;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Xml
{
    public class NodeLocation : RawXml
    {
        const string Name = "NodeLocation";
        const string c_proxyuser= "ProxyUser";
        const string c_proxypass = "ProxyPass";
        const string c_proxyurl = "ProxyUrl";
        const string c_ipaddr = "IpAddress";
        const string c_gateway = "Gateway";
        const string c_hstname = "HostName";
        const string c_macaddr = "MacAddress";
        const string c_title = "Title";

        internal const string c_id = "id";
        internal const string c_node = "NodeLocation";

        public string atId
        {
            get { return ValueStr(c_id); }
            private set { SetValue(c_id, value); }
        }
        public string atTitle
        {
            get { return ValueStr(c_title); }
            set { SetValue(c_title, value); }
        }
        public string atGateway
        {
            get { return ValueStr(c_gateway); }
        }
        public string atHostName
        {
            get { return ValueStr(c_hstname); }
        }
        public string atIpAddress
        {
            get { return ValueStr(c_ipaddr); }
        }
        public string atMacAddress
        {
            get { return ValueStr(c_macaddr); }
            set { SetValue(c_macaddr, value); }
        }
        public string atProxyUser
        {
            get { return ValueStr(c_proxyuser); }
        }
        public string atProxyPass
        {
            get { return ValueStr(c_proxypass); }
        }
        public string atProxyUrl
        {
            get { return ValueStr(c_proxyurl); }
            set { SetValue(c_proxyurl, value); }
        }
        /// <summary>
        /// Lets SectorLocation overwrite the otherwise private id.
        /// </summary>
        internal bool SetId(string parId)
        {
            atId = parId;
            return true;
        }
        /// <summary>
        /// Sets the MAC address only and always returns true.
        /// </summary>
        public bool GatewayMacAddress(string parMacAddress)
        {
            atMacAddress = parMacAddress;
            return true;
        }
        public NodeLocation(string parId) : base(c_node, sollalix_NodeType.XmlNodeName)
        {
            atId = parId;

            SetDefault(c_macaddr, GearNetwork.GetMacAddress() );
            SetDefault(c_hstname, GearNetwork.GetHostName());

            RawKeyValue objInfo = GearNetwork.GetIPInfo();
            SetDefault(c_gateway, objInfo.ValueStr("Gateway_IPv4"));
            SetDefault(c_ipaddr, objInfo.ValueStr("IPv4"));
        }

        public NodeLocation(RawXml parXml) : base(parXml)
        {
        }
    }

    public class SectorLocation : RawXml
    {
        const string Name = "SectorLocation";

        const string c_id = "id";
        const string c_node = "NodeLocation";
        internal const string c_sector = "SectorLocation";

        SectorNode scLocation { get; set; }
        FileUser   ndUser     { get { return ndRoot as FileUser; } }

        public NodeLocation this[int     index] { get { return scLocation.ValueAs<NodeLocation>(index); } }
        public NodeLocation this[string  key  ] { get { return scLocation.ValueAs<NodeLocation>(key  ); } }
        /// <summary>
        /// Sets the location's id to its MAC address before indexing, so the id and the index key
        /// agree. Returns the node from NodeAdd, or null after a reported exception.
        /// </summary>
        public NodeLocation Add(NodeLocation parLocation)
        {
            NodeLocation node;
            try
            {
                parLocation.SetId(parLocation.atMacAddress);
                ((RawKeyValue)scLocation).Add(parLocation.atMacAddress, parLocation);
                node = (NodeLocation)NodeAdd(parLocation);
            }
            catch (Exception objException)
            {
                node = null;
                GearModelCore.ShowException(objException, Name, "Add");
            }
            return node;
        }

	    public NodeLocation[] ArrayNode()
        { 
            return this.ArrayOf<NodeLocation>();
        }
 
        /// <summary>
        /// When the index is empty, creates a location with id "(default)" and returns the result
        /// of saving the owning FileUser. Otherwise returns true. If the root is not a FileUser,
        /// the save throws and false is returned.
        /// </summary>
        public bool Init()
        {
            bool blnReturn = false;

            try
            {
                if(scLocation.ndCount == 0)
                {
                    scLocation.Add((IKeyValue)new NodeLocation("(default)"));
                    blnReturn = ndUser.Save();
                }
                else
                { 
                    blnReturn = true;
                }
            }
            catch (Exception objException)
            {
                GearModelCore.ShowException(objException, Name, "Init");
            }

            return blnReturn;
        }

        /// <summary>
        /// The index covers NodeLocation children, keyed by their id attribute.
        /// </summary>
        public SectorLocation(RawXml parXml) : base(parXml)
        {
            scLocation = this.SectorOf<NodeLocation>(c_node, c_id);
        }
    }
}
