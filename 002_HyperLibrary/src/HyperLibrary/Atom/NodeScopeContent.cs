/*
 * Wraps a "scopecontent" element. It declares no attributes, children or methods, so all reading
 * and writing of its content goes through the base RawXml members.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeScopeContent : RawXml
    {
        #region StringConst

        const string Name = nameof(NodeScopeContent);
        internal const string c_node = "scopecontent";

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
        public NodeScopeContent(RawXml parXml) : base(parXml) { }
        #endregion ClassConstructor
    }
}
