/*
 * Holds one application's interface settings as XML attributes: display limits, background image,
 * opacity and lens colour, plus the location of an optional external definition file. Its Init
 * fills a collection of NodeInterface entries keyed by their "id" attribute. FileApplication.Init
 * calls Init right after getting or adding this sector, and an Init that returns false makes that
 * call fail too. The indexers and GetStyle read that collection, so they depend on Init having run
 * first. GetStyle turns one entry's text content into a second keyed collection of style nodes,
 * and Close releases the entry collection before the base node.
 */
using System;
using System.IO;
//
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_AppXml
{
    /// <summary>
    /// CLass Sector Interface
    /// </summary>
    public class SectorInterface : RawXml
    {
        private const string Name = "SectorInterface";
        //File Native load options
        private const string c_pathnm = "PathName";             // Path Container
        private const string c_flnm = "FileName";               // File NameContainer
        //---
        private const string c_areapath = "AreaPath";
        private const string c_node = "NodeInterface";
        private const string c_nodestyle = "NodeStyle";
        private const string c_id = "id";
        private const string c_maxfaces = "MaxFaces";
        private const string c_maxdatarow = "MaxDataRows";
        private const string c_maxdatacol = "MaxDataCols";
        private const string c_maxstrlen = "MaxStrLen";
        internal const string c_backimage = "BackImage";
        internal const string c_backopacity = "BackOpacity";
        internal const string c_opacitycolor = "OpacityColor";
        public const string c_sector = "SectorInterface";
        /// <summary>
        /// NodeInterface with index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public NodeInterface this[int index]
        {
            // Reads from the collection built by Init; before Init runs, scInterface is still
            // unset.
            get { return scInterface.ValueAs<NodeInterface>(index); }
        }
        /// <summary>
        /// NodeInterface with key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public NodeInterface this[string key]
        {
            get { return scInterface.ValueAs<NodeInterface>(key); }
        }
        // ---
        protected SectorNode scInterface { get; set; }
        public int atMaxFaces
        {
            get { return ValueInt(c_maxfaces); }
            set { SetValue(c_maxfaces, value); }
        }
        public int atMaxDataRows
        {
            get { return ValueInt(c_maxdatarow); }
            set { SetValue(c_maxdatarow, value); }
        }
        public int atMaxDataCols
        {
            get { return ValueInt(c_maxdatacol); }
            set { SetValue(c_maxdatacol, value); }
        }
        public int atMaxStrLen
        {
            get { return ValueInt(c_maxstrlen); }
            set { SetValue(c_maxstrlen, value); }
        }

        public string atBackImage
        {
            get { return ValueStr(c_backimage); }
            set { SetValue(c_backimage, value); }
        }

        public double atBackOpacity
        {
            get { return NeutralDbl(c_backopacity); }
            set { SetValue(c_backopacity, value); }
        }
        public string atBackLensColor
        {
            get { return ValueStr(c_opacitycolor); }
            set { SetValue(c_opacitycolor, value); }
        }

        public string atFileName
        {
            get { return ValueStr(c_flnm); }
            set { SetValue(c_flnm, value); }
        }

        public string atPathName
        {
            get { return ValueStr(c_pathnm); }
            set { SetValue(c_pathnm, value); }
        }

        public string atAreaPath
        {
            // Read-only here: the value can only come from the XML itself, since this class
            // defines no setter.
            get { return ValueStr(c_areapath); }
        }
        /// <summary>
        /// Get Style from a specific NodeInterface
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parKey"></param>
        /// <returns></returns>
        public SectorNode GetStyle<T>(string parKey) where T : RawXml
        {
            string sStyle = "";
            SectorNode ret;
            try
            {
                // A key that is not in the collection leaves sStyle empty, so the else branch
                // returns an empty SectorNode rather than null.
                if (scInterface.ExistKey(parKey)) { sStyle = this[parKey].atContent; }
              
                if (sStyle.Length > 0)
                {
                    // The node's content is parsed as an XML fragment, and its NodeStyle children
                    // become a sector of T keyed by their id attribute.
                    ret = GearXml.ParseContent<RawXml>(sStyle).SectorOf<T>(c_nodestyle, c_id);
                }
                else {
                    ret = new SectorNode();
                }
            }
            catch (Exception ex)
            {
                // Null is returned only when something throws, for example when Init has not built
                // scInterface or the content is not well-formed XML; callers must check for it.
                ret = null;
                GearModelCore.ShowException(ex, Name, "GetStyle");
            }
            return ret;
        }
        internal bool Init()
        {
            bool ret = false;
            try
            {
                // A non-empty FileName means the NodeInterface entries live in a separate file
                // instead of under this node. For example, PathName "ui" and FileName "faces.xml"
                // are combined and then expanded to a full path before parsing.
                if (atFileName.Length > 0)
                {
                    RawXml rDoc = GearXml.ParseFile(GearPath.FullPath(GearPath.Combine(atPathName, atFileName)));
                    scInterface = rDoc.SectorOf<NodeInterface>(c_node, c_id, "");
                }
                else {
                    // With no FileName, the entries are read from this sector's own NodeInterface
                    // children, keyed the same way.
                    scInterface = this.SectorOf<NodeInterface>(c_node, c_id, "");
                }
                ret = true;
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "GetStyle");
            }
            // Stays false if parsing or building the collection throws, and scInterface then keeps
            // its previous value.
            return ret;
        }
        /// <summary>
        /// Sector Interface Class
        /// Create ande Empty one
        /// </summary>
        public SectorInterface() : base("SectorInterface", sollalix_NodeType.XmlNodeName)
        { }
        /// <summary>
        /// Sector Interface class
        /// Create From RawXml - Common For all class
        /// </summary>
        /// <param name="parRawXml"></param>
        public SectorInterface(RawXml parRawXml) : base(parRawXml)
        {
            // Defaults are registered only in this constructor; the parameterless constructor sets
            // none, so its numeric limits and background values depend on the base node alone.
            SetDefault(c_backopacity, 0);
            SetDefault(c_maxfaces, 0);
            SetDefault(c_maxdatarow, 0);
            SetDefault(c_maxdatacol, 0);
            SetDefault(c_maxstrlen, 0);
            SetDefault(c_backimage, string.Empty);
            SetDefault(c_opacitycolor, string.Empty);

        }
        public override void Close()
        {
            // The entry collection is closed and cleared before the base node, so later indexer
            // calls will not reach a closed collection.
            scInterface?.Close();
            scInterface = null;
            base.Close();
        }
    }
}
