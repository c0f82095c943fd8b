using System;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using static SOLLALIX.Model_Core.GearModelCore;

namespace SOLLALIX.Model_Socket
{
    public class SocketServer : NodeSocket
    {
        private const string Name = "SocketServer";

        /// <summary>
        /// Builds a ServerOK reply that carries the client command's atParam unchanged.
        /// </summary>
        public SocketCommand GetOK(SocketCommand parCliCmd)
        {
            SocketCommand retValue = GetNodeContent(sollalix_SocketCommand.ServerOK);
            retValue.atParam = parCliCmd.atParam;
            return retValue;
        }

        /// <summary>
        /// ServerHello with the given mode and a new session id of 16 hex characters (8 random
        /// bytes). Returns null if building it throws.
        /// </summary>
        public SocketCommand GetHello(string parMode)
        {
            SocketCommand retValue;
            try
            {
                retValue = GetNodeContent(sollalix_SocketCommand.ServerHello);
                retValue.SetValue("mode", parMode);
                retValue.SetValue(c_sessionid, GearSocket.UniqueHash(8));
            }
            catch (Exception err)
            {
                retValue = null;
                err.ShowException(Name, "GetHello");
            }
            return retValue;
        }

        public SocketServer(RawXml parXml) : base(parXml)
        {
        }
    }
}
