/*
 * Wraps a "name" element, mapping its "id" and "role" attributes to string properties. It holds no
 * children and declares no Close, and it is the child type of both NodeControlAccess and
 * NodeOrigination.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeName : RawXml
    {
        #region StringConst

        const string Name = nameof(NodeName);
        internal const string c_node = "name";

        private const string c_atid = "id";
        private const string c_atrole = "role";
        #endregion StringConst

        #region FieldProperty

        public string atId {get => ValueStr(c_atid);set => SetValue(c_atid, value); }

        public string atRole {get => ValueStr(c_atrole);set => SetValue(c_atrole, value); }
        #endregion FieldProperty

        #region ClassConstructor

        public NodeName(RawXml parXml) : base(parXml) { }
        #endregion ClassConstructor
    }
}
