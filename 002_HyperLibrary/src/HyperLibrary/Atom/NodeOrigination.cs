/*
 * Wraps an "origination" element, exposing "encodinganalog" as a string property and its "name"
 * child as a NodeName. The child's "id" and "role" attributes are reached through ndName.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeOrigination : RawXml
    {
        #region StringConst

        private const string Name = nameof(NodeOrigination);
        internal const string c_node = "origination";

        private const string c_atencodinganalog = "encodinganalog";
        private const string c_ndname = "name";
        #endregion StringConst

        #region FieldProperty

        public string atEncodinganalog { get => ValueStr(c_atencodinganalog); set => SetValue(c_atencodinganalog, value); }

        public NodeName ndName { get; private set; }

        #endregion FieldProperty

        #region MethodOverrideable

        #endregion MethodOverrideable

        #region MethodPublic

        public void Close()
        {
            ndName?.Close();
            ndName = null;
        }
        #endregion MethodbPublic

        #region MethodPrivate

        #endregion MethodPrivate

        #region ClassConstructor
        /// <summary>
        /// ndName is filled here, before any caller can see the object, and afterwards changes only
        /// when Close sets it to null.
        /// </summary>
        public NodeOrigination(RawXml parXml) : base(parXml)
        { ndName = GetOrAdd<NodeName>(c_ndname); }
        #endregion ClassConstructor
    }
}
