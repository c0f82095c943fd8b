/*
 * Wraps a "unittitle" element, exposing the "encodinganalog" attribute as a read-write string that
 * goes straight through the base attribute accessors; it holds no children.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeUnittitle : RawXml
    {
        #region StringConst
        const string Name = nameof(NodeUnittitle);
        internal const string c_node = "unittitle";
        const string c_atencodinganalog = "encodinganalog";

        #endregion StringConst

        #region FieldProperty

        public string atEncodinganalog { get => ValueStr(c_atencodinganalog); set => SetValue(c_atencodinganalog, value); }

        #endregion FieldProperty

        #region ClassConstructor

        public NodeUnittitle(RawXml parXml) : base(parXml) { }
        #endregion ClassConstructor
    }
}
