/*
 * One path entry of a path sector, holding a Value plus an optional NodeType and PathName.
 * FullPath resolves Value against the PathName of the enclosing SectorPath when ndRoot is one, and
 * GetFileXml and PathByLangCode build on it. PathByLangCode first tries a localized entry from the
 * SectorLocale created in the constructor. Every method reports exceptions through
 * GearModelCore.ShowException and returns a fallback instead of throwing.
 */
using System;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Model_Xml
{
    public class NodePath : RawXml
    {
        #region declaration

        const string Name = "NodePath";

        // attribute
        internal const string c_pathnm = "PathName";
        const string c_value = "Value";
        const string c_nodetype = "NodeType";  // file / folder / etc

        // inline node      
        protected internal const string c_id = "id";
        protected internal const string c_node = "NodePath";

        #endregion 
        #region property

        public string atId
        {
            get { return ValueStr(c_id); }
            set { SetValue(c_id, value); }
        }

        public string atNodeType
        {
            get { return ValueStr(c_nodetype); }
            set { SetValue(c_nodetype, value); }
        }

        public string atPathName
        {
            get { return ValueStr(c_pathnm); }
            set { SetValue(c_pathnm, value); }
        }

        public string atValue
        {
            get { return ValueStr(c_value); }
            set { SetValue(c_value, value); }
        }

        private SectorLocale scLocale { get; set; }

        #endregion
        #region public
        
        public bool PathExists()
        {
            bool bRet = false;

            try
            {
                // Only NodeType "file" tests for a file; any other value, empty included, tests
                // for a folder. Value is resolved alone here, without the SectorPath base folder
                // that FullPath() adds.
                if (GearAux.IsEqualStr(atNodeType, "file"))  
                { bRet = GearPath.FileExists(GearPath.FullPath(atValue)); }
                else
                { bRet = GearPath.FolderExists(GearPath.FullPath(atValue)); }
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, nameof(PathExists));
            }

            return bRet;
        }

        public string PathByLangCode(FileUser parUser)
        {
            // parUser is dereferenced outside any try, so a null user throws.
            return PathByLangCode(parUser.atCultureId);
        }

        public string PathByLangCode(string parLangCode)
        {
            string sRet = string.Empty;

            try
            {
                NodeLocale nd = scLocale[parLangCode];

                if (nd != null)
                {
                    sRet = nd.FullPath();
                    // A localized entry whose file does not exist is ignored, e.g. a code "fr"
                    // pointing at a missing file falls back to FullPath().
                    if (!GearPath.FileExists(sRet)) { sRet = string.Empty; }
                }

                if (sRet.Length == 0) { sRet = FullPath(); }
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, nameof(PathByLangCode));
            }

            return sRet;
        }

        public string FullPath()
        {
            string sRet;

            try
            {
                sRet = atValue;
                // Example: a sector PathName "config" and a Value "style.xml" combine to
                // config/style.xml before being made absolute.
                if (ndRoot is SectorPath sct)
                { sRet = GearPath.Combine(sct.atPathName, sRet); }
                
                sRet = GearPath.FullPath(sRet);
            }
            catch (Exception err)
            {
                // This returns null on failure, whereas PathByLangCode falls back to an empty
                // string.
                sRet = null;
                GearModelCore.ShowException(err, Name, nameof(FullPath));
            }

            return sRet;
        }

        public RawXml GetFileXml()   // parse the file
        {
            RawXml xmlRet;

            try
            {
                string pt = FullPath();
                // Thrown so that a missing file takes the same report-and-return-null path as a
                // parse error.
                if (!GearPath.FileExists(pt)) { throw new System.IO.FileNotFoundException(pt); }

                xmlRet = GearXml.ParseFile(pt);
            }
            catch (Exception err)
            {
                xmlRet = null;
                GearModelCore.ShowException(err, Name, nameof(GetFileXml));
            }

            return xmlRet;
        }

        public NodePath(RawXml parRawXml) : base(parRawXml)
        {
            scLocale = new SectorLocale(this);
        }

        #endregion
    }
}
