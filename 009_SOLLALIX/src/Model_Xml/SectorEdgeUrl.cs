/*
 * Keyed list of the NodeEdgeUrl elements under one sector node, indexed by id or by position. The
 * SectorNode is built once in the constructor and serves the indexers and ArrayNode; Close shuts
 * it before the element itself.
 */
using SOLLALIX.Model_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Xml
{
    public class SectorEdgeUrl : RawXml
    {
        #region declaration

        const string Name = "SectorEdgeUrl";
        private SectorNode scEdgeUrl;

        // attribute
        private const string c_node = "NodeEdgeUrl";
        private const string c_id = "id";
        /// <summary>
        /// Holds the same value FileLauncher uses to get or add this sector under the launcher
        /// root.
        /// </summary>
        internal const string c_sector = "SectorEdgeUrl";

        #endregion
        #region public

        public NodeEdgeUrl this[int index] { get { return scEdgeUrl.ValueAs<NodeEdgeUrl>(index); } }
        public NodeEdgeUrl this[string key] { get { return scEdgeUrl.ValueAs<NodeEdgeUrl>(key); } }
        public NodeEdgeUrl[] ArrayNode()  { return scEdgeUrl.ArrayOf<NodeEdgeUrl>(); }

        public SectorEdgeUrl(RawXml parRawXml) : base(parRawXml)
        {
            scEdgeUrl = this.SectorOf<NodeEdgeUrl>(c_node, c_id);
        }

        public override void Close()
        {
            scEdgeUrl?.Close();
            scEdgeUrl = null;

            base.Close();
        }

        #endregion
    }
}
