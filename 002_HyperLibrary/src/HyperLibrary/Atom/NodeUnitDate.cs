/*
 * Wraps a "unitdate" element and maps only its "encodinganalog" attribute to a string property.
 * The property forwards to ValueStr and SetValue, so the wrapper keeps no copy of the value.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeUnitDate : RawXml
    {
        #region StringConst

        private const string Name = nameof(NodeUnitDate);
        internal const string c_node = "unitdate";

        private const string c_atencodinganalog = "encodinganalog";

        #endregion StringConst

        #region FieldProperty
        public string atEncodinganalog {get => ValueStr(c_atencodinganalog);set => SetValue(c_atencodinganalog, value); }

        #endregion FieldProperty

        #region ClassConstructor

        public NodeUnitDate(RawXml parXml) : base(parXml) { }
        #endregion ClassConstructor
    }
}
