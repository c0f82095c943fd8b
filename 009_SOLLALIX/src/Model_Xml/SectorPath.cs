/*
 * Keyed set of NodePath children, looked up by id or by position, with a PathName attribute on the
 * sector itself. NodePath.FullPath combines that PathName with each entry's Value whenever the
 * entry's ndRoot is this sector.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Xml
{
    public class SectorPath : RawXml
    {
        #region declaration

        const string Name = "SectorPath";
        private SectorNode scPath;

        // attribute
        private const string c_node = "NodePath";
        private const string c_pathnm = "PathName";
        private const string c_id = "id";

        // inline node    
        internal const string c_sector = "SectorPath";

        #endregion
        #region public

        public NodePath this[int index]  { get { return scPath.ValueAs<NodePath>(index); } }
        public NodePath this[string key] { get { return scPath.ValueAs<NodePath>(key); } }

        /// <summary>
        /// Base folder for the entries; e.g. "data" here and an entry Value "a.xml" resolve to
        /// data/a.xml.
        /// </summary>
        public string atPathName
        {
            get { return ValueStr(c_pathnm); }
            set { SetValue(c_pathnm, value); }
        }

        public NodePath[] ArrayNode()
        {
            return scPath.ArrayOf<NodePath>();
        }

        public SectorPath(RawXml parRawXml) : base(parRawXml) 
        {
            scPath = this.SectorOf<NodePath>(c_node, c_id);
        }

        #endregion
    }
}
