/*
 * Describes one language entry as an XML node. Each property reads or writes one attribute through
 * ValueStr, ValueInt or SetValue, so there is no cached state. FullPath builds the locale file
 * path from ndRoot when it is a SectorLocale, and from that sector's ndRoot when it is a
 * SectorPath. NodeCreate hands creation to the given root node.
 */
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using System;

namespace SOLLALIX.Model_AppXml
{
    // Property Definition
    // =========================================
    /// <summary>Node with languages used by app.<br />
    /// It is referenced of :<see cref="SectorLocale">SectorLocale</see></summary>
    public class NodeLocale : RawXml
    {
        const string Name = nameof(NodeLocale);
        #region "Attributes"
        public const string c_id = "id";
        public const string c_langcode = "LanguageCode";	//accord RFC3066 (<a href="http://rfc.net/rfc3066.html">Click Here</a>)
        public const string c_node = "NodeLocale";
        const string c_dictionaryfile = "DictionaryFile";
        const string c_localepath = "LanguagePath";
        const string c_localefile = "LocaleFile";
        const string c_version = "DicVersion";
        const string c_name = "LanguageName";
        /// <summary>
        /// The id is read and written as an int, unlike the string ids of NodeInterface and
        /// NodeTable.
        /// </summary>
        public int atId
        {
            get { return ValueInt(c_id); }
            set { SetValue(c_id, value); }
        }

        public string atName
        {
            get { return ValueStr(c_name); }
            set { SetValue(c_name, value); }
        }

        /// <summary>language and region code</summary >
        public string atLanguageCode
        {
            get { return ValueStr(c_langcode); }
            set { SetValue(c_langcode, value); }
        }
        /// <summary>Web link</summary>
        public string atDictionaryFile
        {
            get { return ValueStr(c_dictionaryfile); }
            set { SetValue(c_dictionaryfile, value); }
        }

        /// <summary>Link path</summary>
        public string atLanguagePath
        {
            get { return ValueStr(c_localepath); }
            set { SetValue(c_localepath, value); }
        }
        /// <summary>File name of locale.</summary>
        public string atLocaleFile
        {
            get { return ValueStr(c_localefile); }
            set { SetValue(c_localefile, value); }
        }
        /// <summary>version of file locale.xml.</summary>
        public string atVersion
        {
            get { return ValueStr(c_version); }
            set { SetValue(c_version, value); }
        }
        /// <summary>Return full path locale.xml.</summary>
        /// <returns><see cref="string"/> path locale.</returns>
        public string FullPath()
        {
            string atPathLocale;
            try
            {

                // The bare LocaleFile is the starting value and stays as the relative path when
                // ndRoot is not a SectorLocale.
                atPathLocale = atLocaleFile;
                if (ndRoot is SectorLocale scLocale)
                {
                    // The sector's PathName goes in front of the file, e.g. PathName "lang" with
                    // LocaleFile "pt-BR.xml" joins to lang plus pt-BR.xml.
                    atPathLocale = GearPath.Combine(scLocale.atPathName, atLocaleFile);

                    if (scLocale.ndRoot is SectorPath scPath)
                    {
                        // The SectorPath PathName is added last so it ends up outermost:
                        // SectorPath path, then SectorLocale path, then file.
                        atPathLocale = GearPath.Combine(scPath.atPathName, atPathLocale);
                    }
                }
                // The combined relative path is resolved to a full path only after every prefix
                // has been joined.
                atPathLocale = GearPath.FullPath(atPathLocale);
            }
            catch (Exception ex)
            {
                // Any failure yields an empty string after the exception is reported, so callers
                // must check for an empty result rather than catch.
                atPathLocale = "";
                GearModelCore.ShowException(ex, Name, "FullPath");

            }
            return atPathLocale;
        }
        #endregion

        //**********
        //Public or other internal function
        //**********
        /// <summary>Create node</summary>
        /// <param name="parRoot">Node root to use when creating a new node.</param>
        public NodeLocale NodeCreate(RawXml parRoot)
        {
            // The new node is created under parRoot with the NodeLocale element name; the current
            // instance is not used.
            return parRoot.NodeCreate<NodeLocale>(c_node);
        }
        // Creator
        //=========================================
        /// <summary>Create a new instance using parRawXml.</summary>
        public NodeLocale(RawXml parRawXml) : base(parRawXml) { }
    }
}
