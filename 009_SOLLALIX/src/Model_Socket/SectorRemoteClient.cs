using System;

using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using static SOLLALIX.Model_Core.GearModelCore;

namespace SOLLALIX.Model_Socket
{
    /// <summary>
    /// Collection of connected clients, keyed by the sequential key given in Add.
    /// </summary>
    class SectorRemoteClient : RawKeyValue
    {
        private const string Name = "SectorRemoteClient";

        internal bool BroadcastMessage(SocketCommand parCommand)
        {
            return BroadcastMessage(null, parCommand.ParseJSon());
        }

        /// <summary>
        /// The client equal to parRemoteClient gets SelfSend, all others get Send; a null
        /// parRemoteClient sends to everyone with Send. If a send throws, the remaining clients are
        /// skipped and false is returned.
        /// </summary>
        internal bool BroadcastMessage(NodeRemoteClient parRemoteClient, string parMessage)
        {
            bool retValue = false;
            try
            {
                foreach (NodeRemoteClient remoteClient in ArrayNode())
                {
                    if (parRemoteClient != null && parRemoteClient.Equals(remoteClient))
                        remoteClient.SelfSend(parMessage);
                    else
                        remoteClient.Send(parMessage);
                }
                retValue = true;

            }
            catch(Exception err)
            {
                err.ShowException(Name, "BroadcastMessage");
            }
            return retValue;
        }

        internal NodeRemoteClient[] ArrayNode()
        {
            return ArrayOf<NodeRemoteClient>();
        }

        internal NodeRemoteClient Add(ThreadSocket parSocketClient)
        {
            // The same key is used as the collection key and as atId, so Delete(atId) in UserLeft
            // finds the entry.
            string plKey = SequentialKey();
                  NodeRemoteClient remoteClient = new NodeRemoteClient(parSocketClient) { atId = plKey };
            Add(plKey, remoteClient);
            return remoteClient;
        }

        internal void UserLeft(NodeRemoteClient parRemoteClient)
        {
            try
            {
                // While atIsClosing is set, nothing is closed, removed or announced here.
                if (atIsClosing) return;

                parRemoteClient.Close();

                // Removed before the broadcast, so the leaving client is not among the recipients.
                Delete(parRemoteClient.atId);
                BroadcastMessage(parRemoteClient, parRemoteClient.atUser + " Saiu");
            }
            catch (Exception err)
            {
                err.ShowException(Name, "UserLeft");
            }
        }

        public override void Close()
        {
            try
            {
                NodeRemoteClient[] arrRemoteClient = ArrayNode();
                if (arrRemoteClient == null) return;
                foreach (NodeRemoteClient remoteClient in arrRemoteClient)
                    remoteClient.Close();
            }
            catch { }
            base.Close();
        }
    }
}
