/*
 * Wraps a "bioghist" element, mapping its "id" and "encodinganalog" attributes to string
 * properties and holding its "note" child as a NodeNote. Closing it cascades, since NodeNote.Close
 * in turn closes its own NodeP.
 */
using SOLLALIX.Model_AppXml;


namespace HyperLibrary.Atom
{
    public class NodeBioghist  : RawXml
    {
        #region StringConst

        private const string Name = nameof(NodeBioghist);
        internal const string c_node = "bioghist";
        private const string c_atid = "id";
        private const string c_atencodinganalog = "encodinganalog";
        private const string c_ndnote = "note";
        #endregion StringConst

        #region FieldProperty
        public string atId {get => ValueStr(c_atid);set => SetValue(c_atid, value); }

        public string atEncodinganalog {get => ValueStr(c_atencodinganalog);set => SetValue(c_atencodinganalog, value); }

        public NodeNote ndNote { get; private set; }
        #endregion FieldProperty

        #region MethodOverrideable

        #endregion MethodOverrideable

        #region MethodPublic

        public void Close()
        {
            ndNote?.Close();
            ndNote = null;
        }
        #endregion MethodbPublic

        #region MethodPrivate

        #endregion MethodPrivate

        #region ClassConstructor

        /// <summary>
        /// ndNote is set here once, from GetOrAdd with the "note" name, and changes again only in
        /// Close.
        /// </summary>
        public NodeBioghist (RawXml parXml) : base(parXml)
        { ndNote = GetOrAdd<NodeNote>(c_ndnote); }

        #endregion ClassConstructor
    }
}
