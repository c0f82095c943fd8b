using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Xml;
using System;

namespace SOLLALIX.Model_AppXml
{
    // Property Definition
    // =========================================
    /// <summary>
    /// Sector set of node:Locale which is based on language configuration.
    /// </summary>
    /// <example>
    /// &lt;SectorLocale PathName="lang"&gt;
    ///   &lt;NodeLocale LanguageCode="pt-BR" id="1" /&gt;
    ///   &lt;NodeLocale LanguageCode="en-US" id="2" /&gt;
    /// &lt;/SectorLocale&gt;
    /// </example>
    public class SectorLocale : RawXml
    {
        const string Name = nameof(SectorLocale);
        #region Atributes
        /// <summary>
        /// Folder for the locale files; NodeLocale.FullPath combines it with each file name.
        /// </summary>
        const string c_pathnm = "PathName";	//path of localization 
        const string c_id = "id";	//locale id
        const string c_langcode = "LanguageCode";	//language 
        const string c_node = "NodeLocale";	//language 
        internal const string c_sector = nameof(SectorLocale);
        public NodeLocale this[int index]
        {
            get { return scLocale.ValueAs<NodeLocale>(index); }
        }
        public NodeLocale this[string key]
        {
            get { return scLocale.ValueAs<NodeLocale>(key); }
        }
        /// <summary>PathName locale attribute</summary>
        public string atPathName
        {
            get { return ValueStr(c_pathnm); }
            set { SetValue(c_pathnm, value); }
        }
        /// <summary>
        /// Locale nodes are keyed by their id attribute, not by LanguageCode, so the string indexer
        /// expects an id.
        /// </summary>
        SectorNode scLocale { get; set; }
        #endregion

        //**********
        //Public or other internal function
        //**********

        /// <summary>Array of Locale node:Locale</summary>
        /// <returns>(null) when some error was happen</returns>
        public NodeLocale[] ArrayNode()
        {
            return scLocale.ArrayOf<NodeLocale>();
        }
        /// <summary>Array with node:Locale selected by its parKey. </summary>
        /// <param name="parKey"> String array of keys.</param>
        /// <returns> (null) when some error was happen. <br />
        /// (*) array of node:Locale</returns>
        public NodeLocale[] ArrayNode(string[] parKey)
        {
            return scLocale.ArrayOf<NodeLocale>(parKey);
        }
        /// <summary>Include a new row node using  parLocale as Key.<br />
        /// Key = (RawKeyValue) parKeyValue.scRawKeyValue.atName</summary>
        /// <param name="parKeyValue">Preferably node:Locale.</param>
        /// <returns> null When some error was happen.<br />
        /// node:Locale when is ok.</returns>
        public NodeLocale Add(IKeyValue parKeyValue)
        {
            // Only the XML gets the new locale node; scLocale is not refreshed here.
            return NodeAdd<NodeLocale>(c_node, parKeyValue);
        }
        /// <summary>Create a new node:Locale.</summary>
        /// <returns>new node:Locale</returns>
        public NodeLocale NodeCreate()
        {
            return NodeCreate<NodeLocale>(c_node);
        }
        // Creator
        //=========================================
        /// <summary>Create a new instance using parRawXml.</summary>
        /// <param name="parRawXml">Source of map model sector.</param>
        public SectorLocale(RawXml parRawXml) : base(parRawXml)
        {
            // Unlike the other sectors, mapping always happens in the constructor, so scLocale is
            // never null before Close.
            scLocale = this.SectorOf<NodeLocale>(c_node, c_id);
        }
        //=========================================
        /// <summary>CleanUp objects document and class values</summary>
        public override void Close()
        {
            scLocale?.Close();
            scLocale = null;
            base.Close();
        }
    }
}
