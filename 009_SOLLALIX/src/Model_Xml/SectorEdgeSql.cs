/*
 * Collection over the NodeEdgeSql children of a sector element, keyed by their id attribute. The
 * constructor builds the keyed SectorNode once. The indexers and ArrayNode read from it by
 * position or by id, and Close closes it before the base element.
 */
using SOLLALIX.Model_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Xml
{
    public class SectorEdgeSql : RawXml
    {
        #region declaration

        const string Name = "SectorEdgeSql";
        private SectorNode scEdgeSql;

        // attribute
        private const string c_node = "NodeEdgeSql";
        private const string c_id = "id";
        /// <summary>
        /// Same value FileLauncher passes to GetOrAdd when it fetches this sector.
        /// </summary>
        internal const string c_sector = "SectorEdgeSql";

        #endregion
        #region public

        public NodeEdgeSql this[int index] { get { return scEdgeSql.ValueAs<NodeEdgeSql>(index); } }
        public NodeEdgeSql this[string key] { get { return scEdgeSql.ValueAs<NodeEdgeSql>(key); } }
        public NodeEdgeSql[] ArrayNode()  { return scEdgeSql.ArrayOf<NodeEdgeSql>(); }

        public SectorEdgeSql(RawXml parRawXml) : base(parRawXml)
        {
            scEdgeSql = this.SectorOf<NodeEdgeSql>(c_node, c_id);
        }

        public override void Close()
        {
            scEdgeSql?.Close();
            scEdgeSql = null;

            base.Close();
        }

        #endregion
    }
}
