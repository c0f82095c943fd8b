using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    /// <summary>
    /// Wraps an EAD c component: its did, its scope note and the c components nested in it.
    /// </summary>
    public class NodeC : RawXml
    {
        const string Name = nameof(NodeC);
        internal const string c_node = "c";

        public NodeDid ndDid { get; private set; }
        public NodeScopeContent ndScopeContent { get; private set; }

        /// <summary>
        /// The c children of this component.
        /// </summary>
        public NodeC[] ArrayNode() { return SectorOf<NodeC>(c_node, "").ArrayOf<NodeC>(); }

        public NodeC(RawXml parXml) : base(parXml)
        {
            ndDid = GetOrAdd<NodeDid>(NodeDid.c_node);
            ndScopeContent = GetOrAdd<NodeScopeContent>(NodeScopeContent.c_node);
        }
    }
}
