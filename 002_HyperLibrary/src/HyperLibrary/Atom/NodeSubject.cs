/*
 * Wraps a "subject" element with nothing beyond the RawXml base and its element name;
 * NodeControlAccess resolves one as ndSubject and closes it through the inherited Close.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeSubject : RawXml
    {
        #region StringConst

        const string Name = nameof(NodeSubject);
        internal const string c_node = "subject";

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

        public NodeSubject(RawXml parXml) : base(parXml) { }
        #endregion ClassConstructor
    }
}
