/*
 * Typed view of a File node in the deployment XML: each property reads or writes the value of the
 * same key, Id, Name, DiskId and Source. Source holds the full file path and is the key AddFile
 * uses so that a file is not added twice.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;

namespace LibPlugIn
{
    internal class NodeDeployFile : RawXml
    {
        private const string Name = "NodeDeployFile";
        internal const string c_node = "File";
        private const string c_id = "Id";
        private const string c_name = "Name";
        private const string c_diskid = "DiskId";
        internal const string c_source = "Source";

        internal string atId { get { return ValueStr(c_id); } set { SetValue(c_id, value); } }
        internal string atName { get { return ValueStr(c_name); } set { SetValue(c_name, value); } }
        internal string atDisk { get { return ValueStr(c_diskid); } set { SetValue(c_diskid, value); } }
        internal string atSource { get { return ValueStr(c_source); } set { SetValue(c_source, value); } }

        public NodeDeployFile(RawXml parXml) : base(parXml)
        {
        }
    }
}
