/*
 * Holds launcher entries as XML nodes and loads them from JSON files. NodeLauncherLink exposes an
 * entry's id, app file, start class, description, image, title and login type as named values of
 * its node, and login type defaults to None. SectorLauncherLink parses one entry per JSON file and
 * may localise it by language code. It then adds each entry as a child node and indexes it by id.
 */
using System;

using SOLLALIX.Model_Xml;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Xml
{
    public class NodeLauncherLink : RawXml
    {
        const string Name = "NodeLauncherLink";

        protected internal const string c_id = "id";
        protected internal const string c_node = "NodeLauncherLink";

        const string c_startclass = "startclass";
        const string c_logintype = "logintype";
        const string c_image = "image";
        const string c_appfile = "appfile";
        const string c_description = "description";
        const string c_title = "title";

        public string atId
        {
            get { return ValueStr(c_id); }
            set { SetValue(c_id, value); }
        }
        public string atAppFile
        {
            get { return ValueStr(c_appfile); }
            set { SetValue(c_appfile, value); }
        }
        public string atStartClass
        {
            get { return ValueStr(c_startclass); }
            set { SetValue(c_startclass, value); }
        }
        public string atDescription
        {
            get { return ValueStr(c_description); }
            set { SetValue(c_description, value); }
        }
        public string atImage
        {
            get { return ValueStr(c_image); }
            set { SetValue(c_image, value); }
        }
        public sollalix_LoginType atLoginType
        {
            get { return this.ValueEnum<sollalix_LoginType>(c_logintype); }
            set { SetValue(c_logintype, value); }
        }
        public string atTitle
        {
            get { return ValueStr(c_title); }
            set { SetValue(c_title, value); }
        }
        /// <summary>
        /// Application tied to this link. It is not stored among the XML values and must be set
        /// before IsSessionData is called.
        /// </summary>
        public FileApplication ndHyperApp { get; set; }
        
        /// <summary>
        /// True when the linked application's start data has the ".sollalix" extension, compared
        /// through GearAux.IsEqualStr. ndHyperApp must be set first.
        /// </summary>
        public bool IsSessionData()
        {
            return GearAux.IsEqualStr(GearPath.FileExtension(ndHyperApp.atStartData), FileProject.c_hc4xext);
        }

        /// <summary>
        /// Creates a new entry under a "root" node with the given id.
        /// </summary>
        public NodeLauncherLink(string parId) : base("root", sollalix_NodeType.XmlNodeName)
        {
            atId = parId;
            SetDefault(c_logintype, "None");
        }

        public NodeLauncherLink(RawXml parRawXml) : base(parRawXml)
        {
            SetDefault(c_logintype, "None");
        }
    }

    public class SectorLauncherLink : RawXml
    {
        const string Name     = "SectorLauncherLink";
        const string c_sector = "SectorLauncherLink";

        SectorNode scLauncherLink;

        string atLangCode { get; set; }

        /// <summary>
        /// Indexers read entries by position or by id from the key index that Add fills.
        /// </summary>
        public NodeLauncherLink this[int index]      { get { return scLauncherLink.ValueAs<NodeLauncherLink>(index); } }
        public NodeLauncherLink this[string key]     { get { return scLauncherLink.ValueAs<NodeLauncherLink>(key  ); } }

        /// <summary>
        /// Reads one entry from a JSON file. Returns false when the parser cannot open the file or
        /// an exception occurs, and true once the entry is added. Localization runs only when a
        /// language code was given.
        /// </summary>
        public bool LoadFile(string parFileName)
        {
            bool blnReturn = false;
            try
            {
                JSonParser objParser = new JSonParser();

                if (!objParser.InitFile(parFileName))
                {
                    return blnReturn;
                }

                NodeLauncherLink objLink = objParser.ParseAttributes<NodeLauncherLink>(); 
                if(atLangCode.Length > 0)
                {
                    SetLangCode(objLink);
                }
                blnReturn = Add(objLink);
            }
            catch (Exception objException)
            {
                GearModelCore.ShowException(objException, Name, "LoadFile");
            }
            return blnReturn;
        }

        /// <summary>
        /// Applies the locale matching atLangCode, and leaves the link unchanged when none exists.
        /// Otherwise the description is replaced by the locale's Description value. The app file is
        /// replaced by the locale file only when that file exists on disk. LoadFile does not use
        /// the returned value.
        /// </summary>
        bool SetLangCode(NodeLauncherLink parLauncherLink)
        {
            bool blnReturn = false;
            try
            {
                SectorLocale objLocale = new SectorLocale(parLauncherLink);
                NodeLocale objLang = objLocale[atLangCode];
                if(objLang == null) 
                {
                    return true;
                }
                parLauncherLink.atDescription = objLang.ValueStr("Description");

                if(GearPath.FileExists(objLang.atLocaleFile))
                {
                    parLauncherLink.atAppFile = objLang.atLocaleFile;
                }
            }
            catch (Exception objException)
            {
                GearModelCore.ShowException(objException, Name, "SetLangCode");
            }
            return blnReturn;
        }

        /// <summary>
        /// Adds the link as a child node and under its id in the key index, and always returns
        /// true.
        /// </summary>
        public bool Add(NodeLauncherLink parLink)
        {
            NodeAdd(parLink);
            ((RawKeyValue)scLauncherLink).Add(parLink.atId, parLink);

            return true;
        }

        public string[] ArrayKey()
        {
            return scLauncherLink.ArrayKey();
        }

        public NodeLauncherLink[] ArrayNode()
        {
           return scLauncherLink.ArrayOf<NodeLauncherLink>();
        }

        public SectorLauncherLink(string parLangCode) : this()
        {
            atLangCode = parLangCode;
        }

        /// <summary>
        /// An empty language code makes LoadFile skip localization.
        /// </summary>
        public SectorLauncherLink() : base(c_sector, sollalix_NodeType.XmlNodeName)
        {
            scLauncherLink = new SectorNode();
            atLangCode     = String.Empty;
        }
    }
}
