/*
 * Wraps a "p" element with no attributes or children of its own; several wrappers hold one as
 * their paragraph child.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeP : RawXml
    {
        #region StringConst

        const string Name = nameof(NodeP);

        internal const string c_node = "p";

        #endregion StringConst

        #region FieldProperty

        #endregion FieldProperty

        #region ClassConstructor

        public NodeP(RawXml parXml) : base(parXml) { }

        #endregion ClassConstructor
    }
}
