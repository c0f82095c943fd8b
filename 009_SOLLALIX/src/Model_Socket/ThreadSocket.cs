using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using SOLLALIX.Model_Command;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using static SOLLALIX.Model_Core.GearAux;
using static SOLLALIX.Model_Core.GearModelCore;

namespace SOLLALIX.Model_Socket
{
    /// <summary>
    /// Wraps one TCP socket with UTF-8 send and receive and keeps the last received text in
    /// atMessage. Errors are not thrown but reported as Err commands through the ndStatus callback.
    /// </summary>
    public class ThreadSocket
    {
        private const string Name = "ThreadSocket";

        protected Thread       fwMainThread { get; set; }
        protected Socket       fwSocket     { get; set; }
        protected IPEndPoint   fwIPAddress  { get; set; }

        /// <summary>
        /// Also false after Close, because fwSocket is then null.
        /// </summary>
        internal bool atIsConnected { get { return fwSocket != null && fwSocket.Connected; } }
        
        public string atMessage { get; private set; }

        protected SocketStatus ndStatus { get; private set; }

        // Send Async
        public async Task<int> SendStringAsync(string parMessage)
        {
            // Returns the number of bytes sent, or 0 when sending threw.
            int retValue = 0;
            try
            {
                List<ArraySegment<byte>> arrBytes = new List<ArraySegment<byte>> { ParseSegByte(parMessage) };
                retValue = await fwSocket.SendAsync(arrBytes, SocketFlags.None);
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "SendStringAsync");
            }
            return retValue;
        }

        // Send
        public void SendString(string parMessage)
        {
            try
            {
                byte[] buffer = parMessage.UTF8Bytes();
                fwSocket.Send(buffer);
            }
            catch (SocketException err)
            {
                TreatSocketException(err, Name, "SendString");
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "SendString");
            }
        }

        // Receive
        internal int Receive()
        {
            int retValue = 0;
            try
            {
                List<ArraySegment<byte>> arrBytes = new List<ArraySegment<byte>> { ParseSegByte(1024), ParseSegByte(1024), ParseSegByte(1024), ParseSegByte(1024) };
                RawIndex raw = new RawIndex();
                Decoder decoder = Encoding.UTF8.GetDecoder();
                int plReceived = fwSocket.Receive(arrBytes);
                if (plReceived == 0) return retValue;
                foreach (ArraySegment<byte> array in arrBytes)
                {
                    byte[] arrBuffer = array.Array;

                    // The value returned is the count in the last filled segment. For example,
                    // 1500 bytes give 1024, then 476, and 476 is returned. Callers shown only
                    // compare it with 0.
                    retValue = arrBuffer.Length;
                    if (plReceived < retValue) retValue = plReceived;

                    char[] arrChars = new char[decoder.GetCharCount(arrBuffer, 0, retValue)];
                    decoder.GetChars(arrBuffer, 0, retValue, arrChars, 0);
                    raw.Add(new string(arrChars));

                    plReceived -= retValue;

                    if (plReceived == 0) break;
                }
                atMessage = (raw.Join(""));
            }
            catch (SocketException err)
            {
                TreatSocketException(err, Name, "Receive");
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, "Receive");
            }
            return retValue;
        }

        protected Socket Load(AddressFamily parAddrFamily)
        {
            return new Socket(parAddrFamily, SocketType.Stream, ProtocolType.Tcp);
        }

        protected ArraySegment<byte> ParseSegByte(string parMessage)
        {
            return new ArraySegment<byte>(parMessage.UTF8Bytes());
        }

        protected ArraySegment<byte> ParseSegByte(int parLength)
        {
            return new ArraySegment<byte>(new byte[parLength]);
        }

        protected void ShowException(Exception parErr, string parClass, string parMethod)
        {
            // Builds an Err command with the message, class and method. It is sent only when a
            // callback is set.
            string raw = "{" + string.Format("\"Action\":\"{0}\", \"Message\":\"{1}\", \"Class\":\"{2}\", \"Function\":\"{3}\"", sollalix_SocketStatus.Err, parErr.Message, parClass, parMethod) + "}";
            if (ndStatus != null)
            {
                SocketCommand socketCommand = SocketCommand.Parse(raw);
                ndStatus(socketCommand);
            }
        }

        /// <summary>
        /// ConnectionAborted and all other codes are handled alike. Nothing is reported while
        /// atIsClosing is set.
        /// </summary>
        protected virtual void TreatSocketException(SocketException parErr, string parMethod, string parExtraInfo)
        {
            switch (parErr.SocketErrorCode)
            {
                case SocketError.ConnectionAborted: 
                    if (!atIsClosing) ShowException(parErr, parMethod, parExtraInfo);
                    break;
                default:
                    if (!atIsClosing) ShowException(parErr, parMethod, parExtraInfo);
                    break;
            }
        }

        /// <summary>
        /// Used for accepted client sockets. With no callback set, their errors are not reported.
        /// </summary>
        internal ThreadSocket(Socket parSocket)
        {
            fwSocket = parSocket;
        }

        internal ThreadSocket(SocketStatus parStatus)
        {
            ndStatus = parStatus;
        }

        public void Close()
        {
            // The callback is cleared first, so errors raised while closing are not reported.
            ndStatus = null;

            fwSocket?.Close();
            fwSocket?.Dispose();
            fwSocket = null;
        }
    }
}
