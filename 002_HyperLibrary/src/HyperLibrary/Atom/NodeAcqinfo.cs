/*
 * Wraps an "acqinfo" element in the same way as the access-restriction wrapper: the
 * "encodinganalog" attribute becomes a string property and the "p" child a NodeP, resolved once
 * when the object is built.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeAcqinfo : RawXml
    {
        #region StringConst

        const string Name = nameof(NodeAcqinfo);
        internal const string c_node = "acqinfo";

        const string c_atencodinganalog = "encodinganalog";
        const string c_ndp = "p";

        #endregion StringConst

        #region FieldProperty

        public string atEncodinganalog { get => ValueStr(c_atencodinganalog); set => SetValue(c_atencodinganalog, value); }

        /// <summary>
        /// Null after Close; the setter is private, so only the constructor and Close change it.
        /// </summary>
        public NodeP ndp { get; private set; }

        #endregion FieldProperty

        #region MethodOverrideable

        #endregion MethodOverrideable

        #region MethodPublic

        public void Close()
        {
            ndp?.Close();
            ndp = null;
        }
        #endregion MethodbPublic
        #region MethodPrivate

        #endregion MethodPrivate

        #region ClassConstructor

        public NodeAcqinfo(RawXml parXml) : base(parXml)
        { ndp = GetOrAdd<NodeP>(c_ndp); }
        #endregion ClassConstructor
    }
}
