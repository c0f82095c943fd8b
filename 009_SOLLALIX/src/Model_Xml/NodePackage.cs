/*
 * Describes deployment data in XML. NodePackage is one downloadable package with URL, temporary
 * folder, deploy file and description. SectorDeployInfo holds update-check settings (check mode,
 * server URL, status, date, version) and its packages indexed by id. Packages added through
 * SectorDeployInfo.NodeAdd become child nodes and index entries at once, and Close releases the
 * index before the base node.
 */
using System;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Xml
{
    public class NodePackage : RawXml
    {
        const string Name = "NodePackage";

        protected internal const string c_id = "id";
        protected internal const string c_node = "NodePackage";

        const string c_url		 = "Url";
        const string c_tmppath   = "TempFolder";
        const string c_fldploy   = "FileDeploy";
        const string c_desc      = "Description";

        public string atId
        {
            get { return ValueStr(c_id); }
            set { SetValue(c_id, value); }
        }
        public string atUrl
        {
            get { return ValueStr(c_url); }
            set { SetValue(c_url, value); }
        }
        public string atDescription
        {
            get { return ValueStr(c_desc); }
            set { SetValue(c_desc, value); }
        }
        public string atTempFolder
        {
            get { return ValueStr(c_tmppath); }
            set { SetValue(c_tmppath, value); }
        }
        public string atFileDeploy
        {
            get { return ValueStr(c_fldploy); }
            set { SetValue(c_fldploy, value); }
        }

        /// <summary>
        /// Local path for the download: the part of atUrl after the last "/" joined to parFolder. A
        /// URL ending in /setup.zip with folder Temp gives Temp joined with setup.zip.
        /// </summary>
        public string GetTmpFileName(string parFolder)
        {
            string strFileName = GearAux.SplitLast(atUrl, "/");
            strFileName        = GearPath.Combine(parFolder, strFileName);

            return strFileName;
        }

        public NodePackage(RawXml parRawXml) : base(parRawXml)
        {
        }
    }

    public class SectorDeployInfo : RawXml
    {
        const string Name     = "SectorDeployInfo";
        const string c_check  = "CheckUpdate";
        const string c_server = "ServerUrl";
        const string c_status = "Status";
        const string c_date   = "Date";
        const string c_version= "Version";

        const string c_id     = "id";
        const string c_node   = "NodePackage";

        internal const string c_sector = "SectorDeployInfo";

        SectorNode scPackage;

        public NodePackage this[int index]     { get { return scPackage.ValueAs<NodePackage>(index); } }
        public NodePackage this[string key]    { get { return scPackage.ValueAs<NodePackage>(key); } }

        public string atId
        {
            get    { return ValueStr(c_id); }
            set    { SetValue(c_id, value); }
        }
        public sollalix_Update atCheckUpdate
        {
            get    { return this.ValueEnum<sollalix_Update>(c_check); }
            set    { SetValue(c_check, value); }
        }
        public string atDate
        {
            get    { return ValueStr(c_date); }
            set    { SetValue(c_date, value); }
        }
        public string atStatus
        {
            get    { return ValueStr(c_status); }
            set    { SetValue(c_status, value); }
        }
        public string atServer
        {
            get    { return ValueStr(c_server); }
            set    { SetValue(c_server, value); }
        }     
        public string atVersion
        {
            get    { return ValueStr(c_version); }
            set    { SetValue(c_version, value); }
        }
        public NodePackage[] ArrayNode()
        {
           return scPackage.ArrayOf<NodePackage>();
        }

        /// <summary>
        /// Hides the base NodeAdd so that each package added here also enters the id index. Returns
        /// the same package.
        /// </summary>
        public NodePackage NodeAdd(NodePackage parPackage)
        {
            base.NodeAdd(parPackage);
            ((RawKeyValue)scPackage).Add(parPackage.atId, parPackage);

            return parPackage;
        }

        /// <summary>
        /// The index is built from existing NodePackage children, keyed by id.
        /// </summary>
        public SectorDeployInfo(RawXml parRawXml) : base(parRawXml)
        {
            scPackage = this.SectorOf<NodePackage>(c_node, c_id);
        }

        /// <summary>
        /// Closes the index first, then the base node.
        /// </summary>
        public override void Close()
        {
            scPackage?.Close();
            scPackage = null;

            base.Close();
        }
    }
}
