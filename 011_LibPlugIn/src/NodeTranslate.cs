/*
 * Typed view of a NodeTranslate entry: its properties read and write the Id, SectorTarget,
 * TargetId, TargetProperty, Value and NeutralValue values of the node. Id is read as an integer
 * through ValueInt and holds the number DocTranslate.Add assigns within an application.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;

namespace LibPlugIn
{
    internal class NodeTranslate : RawXml
    {
        private const string Name = "NodeTranslate";
        internal const string c_node = "NodeTranslate";
        internal const string c_id = "Id";

        private const string c_target = "SectorTarget";
        private const string c_targetid = "TargetId";
        private const string c_targetkey = "TargetProperty";
        private const string c_targetvalue = "Value";
        private const string c_targetneutral = "NeutralValue";

        public int atId { get { return ValueInt(c_id); } set { SetValue(c_id, value); } }
        public string atSectorTarget { get { return ValueStr(c_target); } set { SetValue(c_target, value); } }
        public string atTargetId { get { return ValueStr(c_targetid); } set { SetValue(c_targetid, value); } }
        public string atTargetKey { get { return ValueStr(c_targetkey); } set { SetValue(c_targetkey, value); } }
        public string atTargetValue { get { return ValueStr(c_targetvalue); } set { SetValue(c_targetvalue, value); } }
        public string atTargetNeutral { get { return ValueStr(c_targetneutral); } set { SetValue(c_targetneutral, value); } }

        public NodeTranslate(RawXml parRawXml) : base(parRawXml)
        { 
        }
    }
}
