using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Socket
{
    /// <summary>
    /// Client side. Connects to one server, then a background thread passes each received message
    /// and a final ServerDown to the status callback.
    /// </summary>
    public class ThreadSocketClient : ThreadSocket
    {
        private const string Name = "ThreadSocketClient";

        private string atIP { get; set; }
        private int atPort { get; set; }
        private string atSessionId { get; set; }

        private void StartReceiving()
        {
            int plReceived = 0;
            try
            {
                SocketCommand socketCommand;
                while (atIsConnected)
                {
                    // Waits 500 ms before each read, then rechecks the connection, so a Close
                    // during the wait ends the loop without reading.
                    Thread.Sleep(500);
                    if (!atIsConnected) break;

                    plReceived = Receive();
                    // Receive returns 0 both when the server closes and when the read failed, so
                    // either case ends the loop.
                    if (plReceived == 0) break;

                    socketCommand = SocketCommand.Parse(atMessage);
                    ndStatus((socketCommand));
                }

                // ServerDown is sent before Close, because Close clears ndStatus and nothing could
                // be reported after it; a client its owner closed reports nothing.
                socketCommand = new SocketCommand(sollalix_SocketStatus.ServerDown);
                ndStatus?.Invoke(socketCommand);

                Close();
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "StartReceiving");
            }
        }

        protected bool ConnectServer(string parIPServer, int parPort)
        {
            bool retValue = false;
            try
            {
                fwIPAddress = new IPEndPoint(IPAddress.Parse(parIPServer), parPort);
                // The socket family comes from the parsed address, so IPv4 and IPv6 servers both
                // work.
                fwSocket = Load(fwIPAddress.AddressFamily);
                fwSocket.Connect(fwIPAddress);

                // Reports the actual connected state rather than assuming success after Connect.
                retValue = atIsConnected; 
            }
            catch (SocketException err)
            {
                TreatSocketException(err, "ConnectServer", string.Format("Server:{0}:{1}", parIPServer, parPort));
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "ConnectServer");
            }
            return retValue;
        }

        protected override void TreatSocketException(SocketException parErr, string parMethod, string parExtraInfo)
        {
            Exception error;
            switch (parErr.SocketErrorCode)
            {
                case SocketError.TimedOut:
                    error = new Exception($"tempo excedido tentando conectar: {parExtraInfo}");
                    ShowException(error, Name, parMethod);
                    break;

                case SocketError.NetworkUnreachable:
                    error = new Exception($"Aparelho não conectado ao HotSpot: {parExtraInfo}");
                    ShowException(error, Name, parMethod);
                    break;

                case SocketError.ConnectionRefused:
                    error = new Exception($"Servidor desligado ou não conectado no IP/Porta:{parExtraInfo}");
                    ShowException(error, Name, parMethod);
                    break;

                // Shutdown is ignored and not reported.
                case SocketError.Shutdown:
                    break;

                // Other codes go to the base handler, which stays silent while closing.
                default:
                    base.TreatSocketException(parErr, parMethod, parExtraInfo);
                    break;
            }
        }

        /// <summary>
        /// The receiving thread is started only after a successful connect. On failure it returns
        /// false and no thread is created.
        /// </summary>
        public bool Init(string parIPServer, int parPort)
        {
            bool retValue = false;
            try
            {
                atIP = parIPServer;
                atPort = parPort;

                if (ConnectServer(atIP, atPort))
                {
                    fwMainThread = new Thread(StartReceiving);
                    fwMainThread.Start();
                    retValue = atIsConnected; 
                }
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "Init");
            }
            return retValue;
        }

        public ThreadSocketClient(SocketStatus parStatus) : base(parStatus)
        {
        }
    }
}
