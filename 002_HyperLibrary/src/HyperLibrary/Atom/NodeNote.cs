/*
 * Wraps a "note" element whose single "p" child is held as a NodeP. NodeBioghist reaches paragraph
 * text through it, and Close closes the paragraph before clearing the reference.
 */
using SOLLALIX.Model_AppXml;


namespace HyperLibrary.Atom
{
    public class NodeNote : RawXml
    {
        #region StringConst

        const string Name = nameof(NodeNote);
        internal const string c_node = "note";

        private const string c_ndp = "p";
        #endregion StringConst

        #region FieldProperty

        /// <summary>
        /// Named ndP here but ndp in some sibling wrappers; both hold the NodeP for "p".
        /// </summary>
        public NodeP ndP { get; private set; }

        #endregion FieldProperty

        #region MethodOverrideable

        #endregion MethodOverrideable

        #region MethodPublic

        public void Close()
        {
            ndP?.Close();
            ndP = null;
        }
        #endregion MethodbPublic
        #region MethodPrivate

        #endregion MethodPrivate

        #region ClassConstructor
        public NodeNote (RawXml parXml):base(parXml)
        { ndP = GetOrAdd<NodeP>(c_ndp); }
        #endregion ClassConstructor
    }
}
