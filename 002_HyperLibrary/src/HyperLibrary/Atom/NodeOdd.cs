/*
 * Wraps an "odd" element, exposing its "type" attribute as atType and holding one "p" child as a
 * NodeP that the constructor resolves through GetOrAdd.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeOdd : RawXml
    {
        #region StringConst

        private const string Name = nameof(NodeOdd);
        internal const string c_node = "odd";

        private const string c_attype = "type";
        private const string c_ndp = "p";
        #endregion StringConst

        #region FieldProperty

        public string atType {get => ValueStr(c_attype);set => SetValue(c_attype, value); }

        public NodeP ndP { get; private set; }
        #endregion FieldProperty

        #region MethodOverrideable

        #endregion MethodOverrideable

        #region MethodPublic

        /// <summary>
        /// A second call finds ndP already null, so ?. skips it and nothing is closed twice.
        /// </summary>
        public void Close()
        {
            ndP?.Close();
            ndP = null;
        }
        #endregion MethodbPublic
        #region MethodPrivate

        #endregion MethodPrivate

        #region ClassConstructor
        public NodeOdd(RawXml parXml) : base(parXml)
        { ndP = GetOrAdd<NodeP>(c_ndp); }
        #endregion ClassConstructor
    }
}
