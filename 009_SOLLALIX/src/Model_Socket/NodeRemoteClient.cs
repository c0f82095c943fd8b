namespace SOLLALIX.Model_Socket
{
    /// <summary>
    /// Wraps one accepted client socket. atId is the key the owning SectorRemoteClient stores it
    /// under, and UserLeft deletes it by that key.
    /// </summary>
    public class NodeRemoteClient
    {
        private const string Name = "NodeRemoteClient";
        internal string    atId;
        private ThreadSocket ndSocket { get; set; }

        public bool   atIsConnected { get { return ndSocket.atIsConnected; } }
        public string atMessage     { get { return ndSocket.atMessage; } }
        public string atUser        { get; private set; }

        internal void SelfSend(string parMessage)
        {
            ndSocket.SendString(parMessage);
        }

        internal void Send(string parMessage)
        {
            ndSocket.SendString(parMessage);
        }

        internal int Receive()
        {
            return ndSocket.Receive();
        }

        internal NodeRemoteClient(ThreadSocket parSocket)
        {
            ndSocket = parSocket;
        }

        /// <summary>
        /// Null-conditional close plus clearing the socket lets Close run more than once without
        /// error.
        /// </summary>
        internal void Close()
        {
            ndSocket?.Close();
            ndSocket = null;
        }
    }
}
