/*
 * Wraps a "genreform" element that has no attributes or children of its own; it adds only the
 * element name to RawXml and is resolved as the ndGenreForm child of NodeControlAccess.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeGenreform : RawXml
    {
        #region StringConst

        const string Name = nameof(NodeGenreform);
        internal const string c_node = "genreform";

        #endregion StringConst

        #region FieldProperty
        #endregion FieldProperty

        #region MethodOverrideable

        #endregion MethodOverrideable

        #region MethodPublic

        #endregion MethodbPublic
        #region MethodPrivate

        #endregion MethodPrivate

        #region ClassConstructor
        public NodeGenreform(RawXml parXml) : base(parXml) { }
        #endregion ClassConstructor
    }
}
