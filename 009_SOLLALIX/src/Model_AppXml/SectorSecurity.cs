using System;
//
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_AppXml
{
    /// <summary>
    /// Class Common for NodeProfile
    /// Same properties for any change you need create a new implicit from here
    /// </summary>
    public class NodeProfile : RawXml
    {
        private const string Name = "NodeProfile";
        internal const string c_id = "id";
        private const string c_group = "GroupId";
        private const string c_user = "UserId";
        ///<summary>
        /// Name of NodeProfile area definition (xml)
        ///</summary>
        public const string c_node = "NodeProfile";
        /// <summary>
        /// Id in NodeProfile
        /// Write With ID
        /// </summary>
        public string atId
        {
            get { return ValueStr(c_id); }
            set { SetValue(c_id, value); }
        }
        /// <summary>
        /// Id GroupId in NodeProfile
        /// </summary>
        public string atGroup
        {
            get { return ValueStr(c_group); }
            set { SetValue(c_group, value); }
        }
        /// <summary>
        /// Id User in NodeProfile
        /// </summary>
        public string atUser
        {
            get { return ValueStr(c_user); }
            set { SetValue(c_user, value); }
        }
        /// <summary>
        /// Create a new NodeProfile instance above Collection
        /// </summary>
        /// <param name="parRoot"></param>
        /// <returns></returns>
        public NodeProfile NodeCreateProfile(RawXml parRoot)
        {
            return parRoot.NodeCreate<NodeProfile>(c_node);
        }
        public NodeProfile(RawXml parRawXml) : base(parRawXml) { }
    }
    /// <summary>
    /// Class Common for NodeRole
    /// Same properties for any change you need create a new implicit from here
    /// </summary>
    public class NodeRole : RawXml
    {
        private const string Name = "NodeRole";
        internal const string c_name = "Name";
        private const string c_type = "RoleType";
        private const string c_userpass = "UserPass";
        private const string c_id = "id";
        /// <summary>
        /// Name of NodeRole area definition (xml)
        /// </summary>
        public const string c_node = "NodeRole";
        /// <summary>
        /// Id in NodeRole
        /// </summary>
        public string atId
        {
            get { return ValueStr(c_id); }
            set { SetValue(c_id, value); }
        }
        /// <summary>
        /// Name in NodeRole
        /// </summary>
        public string atName
        {
            get { return ValueStr(c_name); }
            set { SetValue(c_name, value); }
        }
        /// <summary>
        /// Type of User Role in NodeRole
        /// </summary>
        public string atType
        {
            get { return ValueStr(c_type); }
            set { SetValue(c_type, value); }
        }
        /// <summary>
        /// User Pass in NodeRole
        /// </summary>
        public string atUserPass
        {
            get
            {
                string sRet = ValueStr(c_userpass);
                if (sRet.EndsWith("=="))
                {
                    sRet = GearCrypto.DecryptUTF8(sRet, "");
                }
                return sRet;
            }
            set { SetValue(c_userpass, value); }
        }
        /// <summary>
        /// Create a new NodeRole instance above Collection
        /// </summary>
        /// <param name="parRoot"></param>
        /// <returns></returns>
        public NodeRole NodeCreateTable(RawXml parRoot)
        {
            return parRoot.NodeCreate<NodeRole>(c_node);
        }
        public NodeRole(RawXml parRawXml) : base(parRawXml) { }
    }
    /// <summary>
    /// Class Common for SectorSecurity
    /// Same properties for any change you need create a new implicit from here
    /// This class is a little complex because it's template too
    /// SectorSecurity is sintetized like this:
    /// 
    /// "SectorSecurity"        --> RawXml               --> Container
    /// "SectorProfile          --> SectorNode           --> Child of Sector
    /// "NodeProfile"           --> RawXml               --> Collection of Entries
    /// "SectorRole"            --> SectorNode           --> Child of Sector
    /// "NodeRole"              --> RawXml               --> Collection of Entries
    ///
    /// SectorSecurity say: "I have a mixed Nodes' but each one
    /// have the same sintax to NODENAME(Nodes), SECTORNAME(Sectors)
    /// And have parameters
    ///        - Node    : "NodeProfile" has Key "id"
    ///        - Node    : "NodeRole"    has Key "Name"
    /// 
    /// </summary>
    public class SectorSecurity : RawXml
    {
        private const string Name = "SectorSecurity";
        protected SectorNode scProfile;
        protected SectorNode scRole;
        private const string c_nodegroup = "CredentialGroupUser";
        private const string c_profileid = "id";
        private const string c_rolename = "Name";
        private const string c_nodeprofile = "NodeProfile";
        private const string c_noderole = "NodeRole";
        private const string c_sectorprofile = "SectorProfile";
        private const string c_sectorrole = "SectorRole";
        /// <summary>
        /// Name of own Sector so "SectorSecurity"(Xml)
        /// </summary>
        internal const string c_sector = "SectorSecurity";
        /// <summary>
        /// Nodes of MiddleNode NodeRole with index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public NodeRole this[int index]
        {
            get { return scRole.ValueAs<NodeRole>(index); }
        }
        /// <summary>
        /// Nodes of MiddleNode NodeRole by key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public NodeRole this[string key]
        {
            get { return scRole.ValueAs<NodeRole>(key); }
        }
        /// <summary>
        /// NodeProfile on MiddleNode NodeProfile
        /// It's Creates a NodeProfile on them
        /// </summary>
        /// <returns></returns>
        public NodeProfile NodeCreateProfile()
        {
            return NodeCreate<NodeProfile>(c_nodeprofile);
        }
        /// <summary>
        /// NodeRole on MiddleNode NodeRole
        /// It's Creates a NodeRole on them
        /// </summary>
        /// <returns></returns>
        public NodeRole NodeCreateTable()
        {
            return NodeCreate<NodeRole>(c_noderole);
        }

        protected void Init<T,U>() 
            where T : RawXml
            where U : RawXml
        {
            scProfile = GetOrAdd(c_sectorprofile).SectorOf<T>(c_nodeprofile, c_profileid);
            scRole = GetOrAdd(c_sectorrole).SectorOf<U>(c_noderole, c_rolename);
        }
       
        /// <summary>
        /// Sector Security class
        /// Create From RawXml and initialize base structure.
        /// </summary>
        /// <param name="parRawXml"></param>
        public SectorSecurity(RawXml parRawXml) : this(parRawXml, true)
        { }
        /// <summary>
        /// Sector Security class
        /// Create From RawXml, Depende of parInit initialize base structure.
        /// </summary>
        /// <param name="parRawXml">RawXml Parent</param>
        /// <param name="parInit">No initialize Collection</param>
        public SectorSecurity(RawXml parRawXml, bool parInit) : base(parRawXml)
        {
            if (parInit) { Init<NodeProfile, NodeRole>(); }
        }
    }
}
