/*
 * Wraps an "accessrestrict" element. Its "encodinganalog" attribute is read and written through
 * the base ValueStr and SetValue. Its one "p" child is held as a NodeP that the constructor
 * resolves with GetOrAdd.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeAccessRestrict : RawXml
    {
        #region StringConst

        const string Name = nameof(NodeAccessRestrict);
        internal const string c_node = "accessrestrict";

        const string c_atencodinganalog = "encodinganalog";
        const string c_ndp = "p";

        #endregion StringConst

        #region FieldProperty

        public string atEncodinganalog { get => ValueStr(c_atencodinganalog); set => SetValue(c_atencodinganalog, value); }

        public NodeP ndp { get; private set; }

        #endregion FieldProperty

        #region MethodOverrideable

        #endregion MethodOverrideable

        #region MethodPublic

        public void Close()
        {
            // The child is closed before the reference is cleared; with the order swapped, ?.
            // would see null and the child would never be closed.
            ndp?.Close();
            ndp = null;
        }
        #endregion MethodbPublic
        #region MethodPrivate

        #endregion MethodPrivate

        #region ClassConstructor

        public NodeAccessRestrict(RawXml parXml) : base(parXml)
        { ndp = GetOrAdd<NodeP>(c_ndp); }
        #endregion ClassConstructor
    }
}
