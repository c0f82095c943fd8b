using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    /// <summary>
    /// Wraps the EAD archdesc element: the described unit (did), its scope note and the dsc that
    /// holds its c components.
    /// </summary>
    public class NodeEadArchDesc : RawXml
    {
        const string Name = nameof(NodeEadArchDesc);
        internal const string c_node = "archdesc";

        public NodeDid ndDid { get; private set; }
        public NodeDsc ndDsc { get; private set; }
        public NodeScopeContent ndScopeContent { get; private set; }

        public NodeEadArchDesc(RawXml parXml) : base(parXml)
        {
            ndDid = GetOrAdd<NodeDid>(NodeDid.c_node);
            ndDsc = GetOrAdd<NodeDsc>(NodeDsc.c_node);
            ndScopeContent = GetOrAdd<NodeScopeContent>(NodeScopeContent.c_node);
        }

        public override void Close()
        {
            ndDid = null;
            ndDsc = null;
            ndScopeContent = null;
            base.Close();
        }
    }
}
