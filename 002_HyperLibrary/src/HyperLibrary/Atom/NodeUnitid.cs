/*
 * Wraps a "unitid" element. Its only member beyond the constructor is atEncodinganalog, which
 * forwards reads to ValueStr and writes to SetValue under the "encodinganalog" attribute name.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeUnitid : RawXml
    {
        #region StringConst

        const string Name = nameof(NodeUnitid);
        internal const string c_node = "unitid";

        const string c_atencodinganalog = "encodinganalog";

        #endregion StringConst

        #region FieldProperty

        public string atEncodinganalog
        {
            get => ValueStr(c_atencodinganalog);
            set => SetValue(c_atencodinganalog, value);
        }

        #endregion FieldProperty

        #region ClassConstructor

        public NodeUnitid(RawXml parXml) : base(parXml) { }

        #endregion ClassConstructor
    }
}
