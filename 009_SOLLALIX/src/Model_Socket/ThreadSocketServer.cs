using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_Command;

namespace SOLLALIX.Model_Socket
{
    /// <summary>
    /// IPv4 server. One thread accepts connections and one thread per client reads. The callback's
    /// reply to each message is relayed to all clients, the sender included.
    /// </summary>
    public class ThreadSocketServer : ThreadSocket
    {
        private const string Name = "ThreadSocketServer";

        public bool atServerUp { get; private set; }

        private SectorRemoteClient scRemoteClient { get; set; }
        
        public bool BroadcastMessage(SocketCommand parCommand)
        {
            return scRemoteClient.BroadcastMessage(parCommand);
        }

        /// <summary>
        /// Runs on its own thread for each client. It ends when the client disconnects, a read
        /// fails, or atServerUp is cleared.
        /// </summary>
        private void HandleClient(object parObject)
        {
            try
            {
                int plReceived;
                string skCommand;
                SocketCommand socketCommand;
                NodeRemoteClient client = parObject as NodeRemoteClient;

                while (atServerUp)
                {
                    plReceived = client.Receive();
                    if (plReceived == 0)
                    {
                        // After Close (scRemoteClient is null) or Stop, the thread only exits.
                        if (scRemoteClient == null || !atServerUp) break;
                        scRemoteClient.UserLeft(client);
                        break;
                    }

                    socketCommand = new SocketCommand(sollalix_SocketStatus.Received) { atParamString = client.atMessage };
                    // What gets broadcast is the string the status callback returns, not the raw
                    // received text.
                    skCommand = ndStatus((socketCommand));

                    // The sender is included and receives the result through SelfSend.
                    scRemoteClient.BroadcastMessage(client, skCommand);
                }

                client.Close();
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "HandleClient");
            }
        }

        private void AcceptClient()
        {
            try
            {
                Socket skSocket;
                NodeRemoteClient remoteClient;
                Thread thClient;
                while (atServerUp)
                {
                    // Accept blocks. Closing fwSocket in Stop makes it throw SocketException,
                    // which ends the loop without any report.
                    skSocket = fwSocket.Accept();
                    if (skSocket != null)
                    {
                        // The client is registered before its thread starts, so broadcasts reach
                        // it at once.
                        remoteClient = scRemoteClient.Add(new ThreadSocket(skSocket));
                        thClient = new Thread(HandleClient);
                        thClient.Start(remoteClient);
                    }
                }
            }
            catch (SocketException) { }
            catch (ThreadAbortException) { }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "AcceptClient");
            }
        }

        /// <summary>
        /// Order matters here. Clearing the flag stops the loops, closing the clients unblocks
        /// their reads, and closing the listener unblocks Accept, so the listening thread ends.
        /// </summary>
        public bool Stop()
        {
            bool retValue = false;
            try
            {
                atServerUp = false;
                scRemoteClient?.Close();
                fwSocket?.Close();
                fwMainThread?.Join();

                // ndStatus is still set here because Stop does not call base Close.
                ndStatus((new SocketCommand(sollalix_SocketStatus.Log) { atParamString = "Server stopped" }));
                retValue = true;
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "Stop");
            }
            return retValue;
        }

        /// <summary>
        /// Binds an IPv4 socket only, with a backlog of 100 pending connections. Any exception
        /// leaves the result false.
        /// </summary>
        public bool Init(string parIpAddress, int parPort)
        {
            bool retValue = false;
            try
            {
                fwSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                fwIPAddress = new IPEndPoint(IPAddress.Parse(parIpAddress), parPort);

                fwSocket.Bind(fwIPAddress);
                fwSocket.Listen(100);
                
                // Up before the accepting thread starts, or its loop may end at once.
                retValue = atServerUp = true;
                fwMainThread = new Thread(AcceptClient);
                fwMainThread.Start();
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "Init");
            }
            return retValue;
        }

        public ThreadSocketServer(SocketStatus parStatus) : base(parStatus)
        {
            scRemoteClient = new SectorRemoteClient();
        }

        /// <summary>
        /// Closes and drops the client set first, so HandleClient threads see it as null, then
        /// closes the listening socket.
        /// </summary>
        public void Close()
        {
            scRemoteClient?.Close();
            scRemoteClient = null;
            base.Close();
        }
    }
}
