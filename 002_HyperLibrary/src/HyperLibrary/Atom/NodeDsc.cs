/*
 * Wraps a "dsc" element, exposing its "type" attribute and returning its "c" children as NodeC
 * wrappers on request rather than holding them in fields.
 */
using SOLLALIX.Model_AppXml; using SOLLALIX.Model_Collection;

namespace HyperLibrary.Atom
{
    public class NodeDsc : RawXml
    {
        #region StringConst

        const string Name = nameof(NodeDsc);

        internal const string c_node = "dsc";

        private const string c_ndc = "c";

        private const string c_attype = "type";
        #endregion StringConst

        #region FieldProperty

        public string atType {get => ValueStr(c_attype);set => SetValue(c_attype, value); }

        #endregion FieldProperty

        #region MethodOverrideable

        #endregion MethodOverrideable

        #region MethodPublic

        /// <summary>
        /// No field keeps the array; every call goes through SectorOf and ArrayOf again, so a
        /// caller that loops over it should keep the result.
        /// </summary>
        public NodeC[] ArrayNode() { return SectorOf<NodeC>(c_ndc, "").ArrayOf<NodeC>(); }

        #endregion MethodbPublic
        #region MethodPrivate

        #endregion MethodPrivate

        #region ClassConstructor
        public NodeDsc (RawXml parXml):base(parXml) { }
        #endregion ClassConstructor
    }
}
