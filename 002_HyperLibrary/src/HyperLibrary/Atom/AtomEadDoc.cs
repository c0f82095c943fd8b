/*
 * Typed wrappers over an EAD XML document. AtomEadDoc takes its header and archive description
 * from GetOrAdd when it is built. Each node class exposes attributes through ValueStr and SetValue
 * and obtains its child nodes in its constructor, so the whole typed tree is built eagerly. The
 * Close methods close their children and then clear the references. NodeEadId also turns its url
 * attribute into a base Uri, which ImageUrl uses to move a digital object's href onto that host.
 */
using System;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeEadId : RawXml
    {
        private const string Name = "NodeEadId";
        internal const string c_node = "eadid";

        private const string c_atidentifier = "identifier";
        private const string c_aturl = "url";
        private const string c_atencodinganalog = "encodinganalog";

        /// <summary>
        /// Each attribute property reads and writes the XML attribute on every access; nothing is
        /// cached.
        /// </summary>
        public string atIdentifier
        {
            get { return ValueStr(c_atidentifier); } set { SetValue(c_atidentifier, value); }
        }
        public string atUrl
        {
            get { return ValueStr(c_aturl); } set { SetValue(c_aturl, value); }
        }
        public string atEncodingAnalog
        {
            get { return ValueStr(c_atencodinganalog); } set { SetValue(c_atencodinganalog, value); }
        }

        /// <summary>
        /// Set only by the constructor, which either assigns it or throws, so atHost can rely on
        /// it.
        /// </summary>
        public Uri ndBaseUrl { get; private set; }
        private string atHost { get { return ndBaseUrl.Host; } }

        public bool ImageUrl(NodeDid parDid)
        {
            bool Result = false;
            try
            {
                NodeDao ndDao = parDid.ndDao;
                Uri daoUri = ndDao.ndHref;
                string daoHost = daoUri.Host;
                if (!GearAux.IsEqualStr(atHost, daoHost))
                {
                    // string.Replace substitutes every occurrence of the old host in the href, not
                    // only the one in the authority.
                    ndDao.atHref = ndDao.atHref.Replace(daoHost, atHost);
                }
                int ix = ndDao.atHref.IndexOf("//", 8);
                if (ix > -1)
                {
                    // Everything up to the first slash of the pair is dropped and replaced by the
                    // scheme and atHost; ix + 1 keeps exactly one slash.
                    ndDao.atHref = string.Format("{0}://{1}{2}",daoUri.Scheme, atHost, ndDao.atHref.Substring(ix + 1));
                }
                Result = true;
            }
            catch (Exception) { throw; }
            return Result;
        }

        public NodeEadId(RawXml parXml) : base(parXml)
        {
            // The part of the url before index.php becomes the base; new Uri throws
            // UriFormatException if that part is not an absolute URI.
            string[] url = GearAux.Split(atUrl, "index.php");
            ndBaseUrl = new Uri(url[0]);
        }
    }

    public class NodeFileDesc : RawXml
    {
        private const string Name = "NodeFileDesc";
        internal const string c_node = "filedesc";

        private const string c_ndtitlestmt = "titlestmt";

        public NodeTitleStmt ndTitleStmt { get; private set; }

        public NodeFileDesc(RawXml parXml) : base(parXml)
        {
            // The title statement child is obtained once, at construction.
            ndTitleStmt = GetOrAdd<NodeTitleStmt>(c_ndtitlestmt);
        }

        public void Close()
        {
            // Closes the child and then drops the reference, so a second call finds null and does
            // nothing.
            if (ndTitleStmt != null) { ndTitleStmt.Close(); }
            ndTitleStmt = null;
        }
    }

    public class NodeTitleStmt : RawXml
    {
        private const string Name = "NodeTitleStmt";
        public const string c_node = "titlestmt";

        private const string c_ndtitleproper = "titleproper";

        public NodeTitleProper ndTitleProper { get; private set; }

        public NodeTitleStmt(RawXml parXml) : base(parXml)
        {
            ndTitleProper = GetOrAdd<NodeTitleProper>(c_ndtitleproper);
        }

        public void Close()
        {
            if (ndTitleProper != null) { ndTitleProper.Close(); }
            ndTitleProper = null;
        }
    }

    public class NodeTitleProper : RawXml
    {
        private const string Name = "NodeTitleProper";
        internal const string c_node = "titleproper";

        private const string c_atencodinganalog = "encodinganalog";

        public string atEncodingAnalog
        {
            get { return ValueStr(c_atencodinganalog); } set { SetValue(c_atencodinganalog, value); }
        }
        public NodeTitleProper(RawXml parXml) : base(parXml) { }
    }

    public class NodeProfileDesc : RawXml
    {
        private const string Name = "NodeProfileDesc";
        internal const string c_node = "profiledesc";

        private const string c_ndcreation = "creation";
        private const string c_ndlangusage = "langusage";

        public NodeCreation ndCreation { get; private set; }
        public NodeLangusage ndLangusage { get; private set; }

        public NodeProfileDesc(RawXml parXml) : base(parXml)
        {
            // Both children are obtained at construction, and Close closes each of them that is
            // present.
            ndCreation = GetOrAdd<NodeCreation>(c_ndcreation);
            ndLangusage = GetOrAdd<NodeLangusage>(c_ndlangusage);
        }

        public void Close()
        {
            if (ndCreation != null) { ndCreation.Close(); }
            if (ndLangusage != null) { ndLangusage.Close(); }
            ndCreation = null;
            ndLangusage = null;
        }
    }

    public class NodeCreation : RawXml
    {
        private const string Name = "NodeCreation";
        internal const string c_node = "creation";

        private const string c_nddate = "date";

        public NodeDate ndDate { get; private set; }
        public NodeCreation(RawXml parXml) : base(parXml)
        {
            ndDate = GetOrAdd<NodeDate>(c_nddate);
        }

        public void Close()
        {
            if (ndDate != null) { ndDate.Close(); }
            ndDate = null;
        }
    }

    public class NodeDate : RawXml
    {
        private const string Name = "NodeDate";
        internal const string c_node = "date";

        private const string c_atnormal = "normal";

        public string atNormal
        {
            get { return ValueStr(c_atnormal); } set { SetValue(c_atnormal, value); }
        }
        public NodeDate(RawXml parXml) : base(parXml) { }
    }

    public class NodeLangusage : RawXml
    {
        private const string Name = "NodeLangusage";
        internal const string c_node = "langusage";

        private const string c_ndlanguage = "language";

        public NodeLanguage ndLanguage { get; private set; }

        public NodeLangusage(RawXml parXml) : base(parXml)
        {
            ndLanguage = GetOrAdd<NodeLanguage>(c_ndlanguage);
        }

        public void Close()
        {
            if (ndLanguage != null) { ndLanguage.Close(); }
            ndLanguage = null;
        }
    }

    public class NodeLanguage : RawXml
    {
        private const string Name = "NodeLanguage";
        internal const string c_node = "language";

        private const string c_atlangcode = "langcode";

        public string atLangcode
        {
            get { return ValueStr(c_atlangcode); } set { SetValue(c_atlangcode, value); }
        }
        public NodeLanguage(RawXml parXml) : base(parXml) { }
    }

    public class AtomEadDoc : RawXml
    {
        private const string Name = "AtomEadDoc";
        public const string c_sector = "ead";

        private const string c_ndheader = "eadheader";
        private const string c_ndarchdesc = "archdesc";

        public NodeEadHeader ndHeader { get; private set; }
        public NodeEadArchDesc ndArchDesc { get; private set; }

        /// <summary>
        /// Shared by both constructors, so documents from an XML node and from a file get the same
        /// typed children.
        /// </summary>
        private bool init()
        {
            ndHeader = GetOrAdd<NodeEadHeader>(c_ndheader);
            ndArchDesc = GetOrAdd<NodeEadArchDesc>(c_ndarchdesc);
            return true;
        }

        public AtomEadDoc(RawXml parXml) : base(parXml) { init(); }
        /// <summary>
        /// Loads the document from a file, opened as an XML file node.
        /// </summary>
        public AtomEadDoc(string parFileName) : base(parFileName, sollalix_NodeType.XmlFileOpen) { init(); }

        public void Close()
        {
            // Closes the header and archive description before the base document; unlike the node
            // classes, the references are not cleared.
            if (ndHeader != null) { ndHeader.Close(); }
            if (ndArchDesc != null) { ndArchDesc.Close(); }
            base.Close();
        }
    }
}
