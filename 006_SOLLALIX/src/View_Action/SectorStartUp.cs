/*
 * NodeStartUp is a DiceCommand node whose id attribute is read and written through the base
 * ValueStr and SetValue. SectorStartUp wraps raw XML and, on construction, builds a sector of
 * NodeStartUp nodes keyed by their id attribute. The indexers and ArrayNode read that sector,
 * while Add and NodeCreate make new NodeStartUp nodes.
 */
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Exception;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.View_Action
{
    public class NodeStartUp : DiceCommand
    {
        const string Name = "NodeStartUp";
        const string c_command = "Command";
        protected internal const string c_id = "id";
        protected internal const string c_node = "NodeStartUp";
        
        public string atId { get { return ValueStr(c_id); } set { SetValue(c_id, value); } }
                
        /// <summary>
        /// Creates the node under parRoot rather than under this node, the same as the static
        /// SectorStartUp.NodeCreate.
        /// </summary>
        public NodeStartUp NodeCreate(RawXml parRoot)
        {
            return parRoot.NodeCreate<NodeStartUp>(c_node);
        }

        public NodeStartUp(RawXml parRawXml) : base(parRawXml) { }
    }

    public class SectorStartUp : RawXml
    {
        private const string Name = "SectorStartUp";
        SectorNode scStartUp;

        const string c_name = "id";
        const string c_node = "NodeStartUp";
        internal const string c_sector = "SectorStartUp";

        public NodeStartUp this[int index] { get { return scStartUp.ValueAs<NodeStartUp>(index); } }
        public NodeStartUp this[string key] { get { return scStartUp.ValueAs<NodeStartUp>(key); } }

        public NodeStartUp[] ArrayNode(string[] parKey) { return scStartUp.ArrayOf<NodeStartUp>(parKey); }
        public NodeStartUp[] ArrayNode() { return scStartUp.ArrayOf<NodeStartUp>(); }

        /// <summary>
        /// Adds a NodeStartUp node built from the given key/value pairs through the base NodeAdd.
        /// </summary>
        public NodeStartUp Add(IKeyValue parKeyValue)
        {
            return NodeAdd<NodeStartUp>(c_node, parKeyValue);
        }
        
        /// <summary>
        /// Creates the node on this sector's own XML, whereas the static overload takes any root.
        /// </summary>
        public NodeStartUp NodeCreate()
        {
            return NodeCreate<NodeStartUp>(c_node);
        }

        public static NodeStartUp NodeCreate(RawXml parRoot)
        {
            return parRoot.NodeCreate<NodeStartUp>(c_node);
        }

        public SectorStartUp(RawXml parRawXml) : base(parRawXml) 
        {
            // Every indexer and ArrayNode call reads scStartUp, so the sector is built here before
            // any of them can run.
            scStartUp = SectorOf<NodeStartUp>(c_node, c_name);
        }
    }
}
