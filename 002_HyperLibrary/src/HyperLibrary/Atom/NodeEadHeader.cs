using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    /// <summary>
    /// Wraps the EAD eadheader element; its eadid gives the host of the image links.
    /// </summary>
    public class NodeEadHeader : RawXml
    {
        const string Name = nameof(NodeEadHeader);
        internal const string c_node = "eadheader";

        public NodeEadId ndEadId { get; private set; }

        public NodeEadHeader(RawXml parXml) : base(parXml)
        {
            ndEadId = GetOrAdd<NodeEadId>(NodeEadId.c_node);
        }

        public override void Close()
        {
            ndEadId = null;
            base.Close();
        }
    }
}
