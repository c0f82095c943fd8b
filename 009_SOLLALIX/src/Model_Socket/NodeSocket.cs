using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;

namespace SOLLALIX.Model_Socket
{
    /// <summary>
    /// Socket node: the Xml that holds the commands a socket peer sends.
    /// </summary>
    public class NodeSocket : RawXml
    {
        private const string Name = "NodeSocket";
        /// <summary>
        /// Session id attribute Name
        /// </summary>
        public const string c_sessionid = "sessionid";
        /// <summary>
        /// Command node Name
        /// </summary>
        private const string c_node = "SocketCommand";

        /// <summary>
        /// Creates a new command node of this socket carrying the given action.
        /// </summary>
        public SocketCommand GetNodeContent(sollalix_SocketCommand parCommand)
        {
            SocketCommand retValue = NodeCreate<SocketCommand>(c_node);
            retValue.atAction = parCommand.ToString();
            return retValue;
        }

        public NodeSocket(RawXml parXml) : base(parXml)
        {
        }
    }
}
