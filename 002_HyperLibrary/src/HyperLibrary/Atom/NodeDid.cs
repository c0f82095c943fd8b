using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    /// <summary>
    /// Wraps the EAD did element of a unit; its dao is the unit's digital object (image link).
    /// </summary>
    public class NodeDid : RawXml
    {
        const string Name = nameof(NodeDid);
        internal const string c_node = "did";

        public NodeDao ndDao { get; private set; }

        public NodeDid(RawXml parXml) : base(parXml)
        {
            ndDao = GetOrAdd<NodeDao>(NodeDao.c_node);
        }
    }
}
