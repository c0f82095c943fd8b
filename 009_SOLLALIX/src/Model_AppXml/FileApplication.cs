using System;
using System.IO;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Exception;

namespace SOLLALIX.Model_AppXml
{
    /// <summary>
    /// Root Node of File Application Definition
    /// </summary>
    public class FileApplication : RawXml
    {
        private const string Name = "FileApplication";
        //Dynamic Load of modules
        public const string c_assemblypath  = "AssemblyPath";
        public const string c_startclass    = "StartClass"; //Forms Class target
        public const string c_startdata     = "StartData";
        public const string c_logintype     = "LoginType";
        public const string c_title         = "Title";   //Forms Tile
        public const string c_image         = "DisplayImage"; //Forms Image
        private const string c_name         = "Name";  
        protected const string c_starttype  = "StartType"; // sollalix_HyperStart
        public const string c_connectionid  = "ConnectionId"; // Connection Id 
        protected const string c_revision  = "Revision";
        internal const string c_nodekeyvalue  = "NodeKeyValue";
        private const string c_nodestring     = "NodeString";
        //Sector Names
        private const string c_sectorstring   = "SectorString";
        protected const string c_sectorrelation = "SectorRelation";
        protected const string c_sectortable    = "SectorTable";
        protected const string c_sectorplugin   = "SectorPlugIn";
        protected const string c_sectorlocale   = "SectorLocale";
        protected const string c_sectorinterface= "SectorInterface";
        protected const string c_sectormenu    = "SectorMenu";
        protected const string c_sectorcredential   = "SectorSecurity";
        protected const string c_sectorstartup  = "SectorStartUp";
        /// <summary>
        /// Forming exception with enum index
        /// </summary>
        /// <param name="parKey"></param>
        
        public void CreateException(Enum parKey)
        {
            string sMessage = GetString(parKey);
            if (sMessage.Length > 0) { throw new NodeException(sMessage); }
            throw new NodeException(parKey);
        }
        /// <summary>
        /// Forming exception with enum index and arguments
        /// </summary>
        /// <param name="parKey"></param>
        /// <param name="parArgs"></param>
        public void CreateException(Enum parKey, params object[] parArgs)
        {
            throw new NodeException((GetString(parKey)), parArgs);
        }
        /// <summary>
        /// Forming exception with message format and arguments
        /// </summary>
        /// <param name="parMessage"></param>
        /// <param name="parArgs"></param>
        public void CreateException(string parMessage, params object[] parArgs)
        {
            throw new NodeException(parMessage, parArgs);
        }
        /// <summary>
        /// Forming exception with simple message 
        /// </summary>
        /// <param name="parMessage"></param>
        public void CreateException(string parMessage)
        {
            throw new NodeException(parMessage);
        }
        /// <summary>
        /// Get message by enum index and arguments
        /// </summary>
        /// <param name="parKey"></param>
        /// <param name="parArgs"></param>
        /// <returns></returns>
        public string GetString(Enum parKey, params object[] parArgs)
        {
            return string.Format(GetString(parKey), parArgs);
        }
        /// <summary>
        /// Get Message by enum index
        /// </summary>
        /// <param name="parKey"></param>
        /// <returns></returns>
        public string GetString(Enum parKey)
        {
            return scString.ValueStr(parKey.ToString());
        }

        /// <summary>
        /// Remote Filter Format only filter extension like *.*|*.cs|*.cpp
        /// </summary>
        /// <param name="parKey"></param>
        /// <returns></returns>
        public string RemoteFilter(Enum parKey)
        {
            string sRet;
            try
            {
                string[] sLst = GetString(parKey).Split('|', ';');
                string sKey;
                RawKeyValue ndFilter = new RawKeyValue();
                foreach (string sVal in sLst)
                {
                    sKey = sVal.Trim();
                    if ((sVal.Trim().StartsWith("*.")) && (!ndFilter.ExistKey(sKey)))
                    {
                        ndFilter.Add(sKey, sKey);
                    }
                }
                sRet = string.Join(";", ndFilter.ArrayKey());
            }
            catch (Exception ex)
            {
                sRet = "";
                GearModelCore.ShowException(ex, Name, "RemoteFilter");
            }

            return sRet;
        }
        /// <summary>
        /// Get or Set Name of File Application
        /// </summary>
        public string atName
        {
            get { return ValueStr(c_name); }
            set { SetValue(c_name, value); }
        }
        /// <summary>
        /// Get/Set the Title of Html or will be showed in Browser Bar Forms
        /// </summary>
        public string atTitle
        {
            get { return ValueStr(c_title); }
            set { SetValue(c_title, value); }
        }
        /// <summary>
        /// Get/Set the Html image
        /// </summary>
        public string atImage
        {
            get { return ValueStr(c_image); }
            set { SetValue(c_image, value); }
        }
        /// <summary>
        /// Get/Set the assembly path
        /// </summary>
        public string atAssemblyPath
        {
            get { return ValueStr(c_assemblypath); }
            set { SetValue(c_assemblypath, value); }
        }
        /// <summary>
        ///   Get/Set the class that will be execute when app open 
        /// </summary>
        public string atStartClass
        {
            get { return ValueStr(c_startclass); }
            set { SetValue(c_startclass, value); }
        }
        /// <summary>
        ///   Get/Set the middle windows class that will be execute when app open 
        /// </summary>
        public sollalix_HyperStart atStartType
        {
            get { return ValueEnum<sollalix_HyperStart>(c_starttype); }
            set { SetValue(c_starttype, value); }
        }
        /// <summary>
        ///   Get/Set the default data will be used to run in app 
        /// </summary>
        public string atStartData
        {
            get { return ValueStr(c_startdata); }
            set { SetValue(c_startdata, value); }
        }
        /// <summary>
        /// Connection Id that will be used by setting default connection
        /// </summary>
        public string atConnectionId
        {
            get { return ValueStr(c_connectionid); }
            set { SetValue(c_connectionid, value); }
        }
        /// <summary>
        /// Type of Login in SOLLALIX
        /// </summary>
        public sollalix_LoginType atLoginType
        {
            get { return ValueEnum<sollalix_LoginType>(c_logintype); }
            set { SetValue(c_logintype, value); }
        }
        public string atRevision
        {
            get { return ValueStr(c_revision); }
            set { SetValue(c_revision, value); }
        }
        /// <summary>
        /// Access of Key/Value in Collectio RawKeyValue
        /// </summary>
        /// 
        public RawKeyValue ndKeyValue { get; private set; }
        /// <summary>
        /// Sector StartUp of File Application
        /// </summary>
        public RawXml scStartUp { get; protected set; }
        /// <summary>
        /// Sector Security of File Application
        /// </summary>
        public SectorSecurity scSecurity { get; protected set; }
        /// <summary>
        /// Sector Contextual Menu of File Application
        /// </summary>
        public SectorMenu scMenu { get; protected set; }
        /// <summary>
        /// Sector Table of File Application
        /// </summary>
        public SectorTable scTable { get; protected set; }
        /// <summary>
        /// Sector Relation of File Application
        /// </summary>
        public SectorRelation scRelation { get; private set; }
        /// <summary>
        /// Sector PlugIn of File Application
        /// </summary>
        public SectorPlugIn scPlugIn { get; protected set; }
        /// <summary>
        /// Sector Locale of File Application
        /// </summary>
        public SectorLocale scLocale { get; private set; }
        /// <summary>
        /// Access of Strings RawKeyValue
        /// </summary>
        /// 
        public RawKeyValue scString;
        /// <summary>
        /// Sector Interface of File Application Keys
        /// </summary>
        public SectorInterface scInterface { get; protected set; }
        protected bool InitInterface<T>() where T: SectorInterface
        {
            scInterface = GetOrAdd<T>(c_sectorinterface);
            return true;
        }
        protected bool Init()
        {
            bool ret = false;
            try
            {
                ndKeyValue = GetscKeyValue(GetOrAdd(c_sectorkeyvalue), c_nodekeyvalue);
                if (scPlugIn == null) { scPlugIn = this.GetOrAdd<SectorPlugIn>(c_sectorplugin); }
                if (scMenu == null) { scMenu = this.GetOrAdd<SectorMenu>(c_sectormenu); }
                if (scTable == null) { scTable = this.GetOrAdd<SectorTable>(c_sectortable); }
                scRelation = this.GetOrAdd<SectorRelation>(c_sectorrelation);
                scLocale = this.GetOrAdd<SectorLocale>(c_sectorlocale);
                scString = GetscKeyValue(GetOrAdd(c_sectorstring), c_nodestring);

                if (scInterface == null)
                {
                    scInterface = this.GetOrAdd<SectorInterface>(c_sectorinterface);
                    if (!scInterface.Init()) { return ret; }
                }
                if (scSecurity == null) { scSecurity = this.GetOrAdd<SectorSecurity>(c_sectorcredential); }
                ret = true;
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "Init");
            }
            return ret;
        }
        /// <summary>
        /// Set default Application LoginType
        /// </summary>
        private void SetDefault()
        {
            SetDefault(c_logintype, sollalix_LoginType.None);
        }
        public FileApplication(RawXml parRawXml, bool parInit) : base(parRawXml.atXmlDocument, sollalix_NodeType.XmlContent)
        {
            SetDefault(); 
            if (parInit) { Init(); }
        }
        public FileApplication(string parFileName, bool parInit) : base(parFileName, sollalix_NodeType.XmlFileOpen)
        {
            SetDefault(); 
            if (parInit) { Init(); }
        }
        public override void Close()
        {
            ndKeyValue?.Close();
            ndKeyValue = null;
            scMenu?.Close();
            scMenu = null;
            scTable?.Close();
            scTable = null;
            scInterface?.Close();
            scInterface = null;
            scSecurity?.Close();
            scSecurity = null;
            scPlugIn?.Close();
            scPlugIn = null;
            scStartUp?.Close();
            scStartUp = null;
            base.Close();
        }
    }
    
}
