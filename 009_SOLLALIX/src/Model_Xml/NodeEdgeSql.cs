/*
 * Typed view over one NodeEdgeSql XML element: each property reads or writes a single string
 * attribute (id, EdgeClass, Provider, ConnString) through ValueStr and SetValue, and the
 * constructor wraps an existing node without validating it.
 */
using SOLLALIX.Model_Core;
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Model_Xml
{
    public class NodeEdgeSql : RawXml
    {
        #region declaration

        const string Name = "NodeEdgeSql";

        // attribute
        protected internal const string c_node = "NodeEdgeSql";  // node class
        /// <summary>
        /// SectorEdgeSql selects and keys these elements with its own private constants holding the
        /// same values, so changing a name here alone breaks that lookup.
        /// </summary>
        protected internal const string c_id = "id";

        const string c_edgeclass = "EdgeClass";   // SERVER, DATA, LOG
        const string c_provider = "Provider";
        const string c_connstring = "ConnString";

        #endregion
        #region public

        public string atId
        {
            get { return ValueStr(c_id); }
            set { SetValue(c_id, value); }
        }

        public string atConnString
        {
            get { return ValueStr(c_connstring); }
            set { SetValue(c_connstring, value); }
        }

        public string atEdgeClass
        {
            get { return ValueStr(c_edgeclass); }
            set { SetValue(c_edgeclass, value); }
        }

        public string atProvider
        {
            get { return ValueStr(c_provider); }
            set { SetValue(c_provider, value); }
        }

        public NodeEdgeSql(RawXml parRawXml) : base(parRawXml) { }

        #endregion
    }
}
