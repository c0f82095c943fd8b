using System;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Model_AppXml
{
    // Property Definition
    // =========================================
    /// <summary>
    /// Sector set of node:PlugInItem which is based on plugins configuration.
    /// </summary>
    /// <example>
    /// &lt;>SectorPlugIn&lt;>
    ///   &lt;>PlugInItem Name="" FileName="" MainClass=""&lt;>
    ///     &lt;>Property key="" value=""&lt;>
    /// &lt;>/SectorPlugIn&lt;>
    /// </example>
    public class SectorPlugIn : RawXml
    {
        const string Name = "SectorPlugIn";
        /// <summary>
        /// Keyed list of PlugInItem nodes, keyed by their Name attribute.
        /// </summary>
        protected SectorNode scPlugIn;
        #region Atributes
        const string c_name = "Name";	//node key identifier
        const string c_node = "PlugInItem";	//plugin 
        internal const string c_sector = nameof(SectorPlugIn);
        public NodePlugIn this[int index]
        {
            get { return scPlugIn.ValueAs<NodePlugIn>(index); }
        }
        public NodePlugIn this[string key]
        {
            get { return scPlugIn.ValueAs<NodePlugIn>(key); }
        }
        protected SectorNode GetSector()
        {
            // Maps the plugin items as plain RawXml, with an empty third argument, and does not
            // touch scPlugIn.
            return SectorOf<RawXml>(c_node, c_name, "");
        }
        #endregion

        //**********
        //Public or other internal function
        //**********

        /// <summary>Array of Plugin node:PlugInItem</summary>
        /// <returns>(null) when some error was happen</returns>
        public NodePlugIn[] ArrayNode()
        {
            return scPlugIn.ArrayOf<NodePlugIn>();
        }
        /// <summary>Array with node:PlugInItem selected by its parKey. </summary>
        /// <param name="parKey"> String array of keys.</param>
        /// <returns> (null) when some error was happen. <br />
        /// (*) array of node:PlugInItem</returns>
        public NodePlugIn[] ArrayNode(string[] parKey)
        {
            return scPlugIn.ArrayOf<NodePlugIn>(parKey);
        }
        /// <summary>Include a new row node using  parPlugIn as Key.<br />
        /// Key = (RawKeyValue) parKeyValue.scRawKeyValue.atName</summary>
        /// <param name="parKeyValue">Preferably node:PlugInItem.</param>
        /// <returns> null When some error was happen.<br />
        /// node:PlugInItem when is ok.</returns>
        public NodePlugIn Add(IKeyValue parKeyValue)
        {
            // The node is added to the XML only; scPlugIn is not updated here, so indexers may not
            // find it until the sector is mapped again.
            return NodeAdd<NodePlugIn>(c_node, parKeyValue);
        }
        /// <summary>Create a new node node:PlugInItem.</summary>
        /// <returns>new node:PlugInItem</returns>
        public NodePlugIn NodeCreate()
        {
            return NodeCreate<NodePlugIn>(c_node);
        }

        // Creator
        //=========================================
        /// <remarks>Only used in Model <br />
        ///	The Raw class will be passes to a new Sector PlugIn child node. fcRootSct = PlugIn (sector PlugIn).</remarks>
        protected void Init<T>() where T : RawXml
        {
            // Plugin items are keyed by Name, so two items with the same name collide.
            scPlugIn = SectorOf<T>(c_node, c_name);
        }

        /// <summary>Create a new instance using parRawXml.</summary>
        /// <param name="parRawXml">Source of map model sector.</param>
        public SectorPlugIn(RawXml parRawXml) : this(parRawXml, true)
        { }

        /// <summary>Create a new instance using parRawXml.</summary>
        public SectorPlugIn(RawXml parRawXml, bool parInit) : base(parRawXml)
        {
            if (parInit)
            {
                Init<NodePlugIn>();
            }
        }
        //=========================================
        /// <summary>CleanUp objects document and class values</summary>
        public override void Close()
        {
            scPlugIn?.Close();
            scPlugIn = null;
            base.Close();
        }
    }
}
