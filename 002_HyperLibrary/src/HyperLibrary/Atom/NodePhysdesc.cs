/*
 * Wraps a "physdesc" element and exposes only its "encodinganalog" attribute, read through
 * ValueStr and written through SetValue. It holds no child wrappers and declares no Close.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodePhysdesc : RawXml
    {
        private const string Name = nameof(NodePhysdesc);
        internal const string c_node = "physdesc";

        const string c_atencodinganalog = "encodinganalog";

        #region FieldProperty

        public string atEncodinganalog
        { get => ValueStr(c_atencodinganalog); set => SetValue(c_atencodinganalog, value); }

        #endregion FieldProperty

        #region ClassConstructor

        public NodePhysdesc(RawXml parXml) : base(parXml) {}
        #endregion ClassConstructor
    }
}
