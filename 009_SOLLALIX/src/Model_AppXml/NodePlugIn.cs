namespace SOLLALIX.Model_AppXml
{

    // Property Definition
    // =========================================
    /// <summary>Node that has the settings of a plugin</summary>
    public class NodePlugIn : RawXml
    {
        const string Name = "NodePlugIn";

        /// <summary> (true) if plugin is load.</summary>
        public bool Loaded;

        #region Attributes
        const string c_name = "Name";
        const string c_filename = "FileName";
        const string c_mainclass = "MainClass";
        protected internal const string c_node = "PlugInItem";

        /// <summary>plugin name</summary>
        public string atName
        {
            get { return ValueStr(c_name); }
            set { SetValue(c_name, value); }
        }

        /// <summary>plugin main dll filename</summary>
        public string atFileName
        {
            get { return ValueStr(c_filename); }
            set { SetValue(c_filename, value); }
        }

        /// <summary>plugin main namespace object to create</summary>
        public string atMainClass
        {
            get { return ValueStr(c_mainclass); }
            set { SetValue(c_mainclass, value); }
        }
        #endregion

        //**********
        //Public or other internal function
        //**********
        /// <summary>Create a node:PlugInItem.</summary>
        /// <param name="parRoot">Parent node to include</param>
        public NodePlugIn NodeCreate(RawXml parRoot)
        {
            // Creates the node under parRoot, not under this node; parRoot decides where the
            // plugin item goes.
            return parRoot.NodeCreate<NodePlugIn>(c_node);
        }

        // Creator
        //=========================================
        /// <summary>Create a new instance using parRawXml.</summary>
        /// <param name="parRawXml">Source of map model.</param>
        public NodePlugIn(RawXml parRawXml) : base(parRawXml)
        { }
    }
}
