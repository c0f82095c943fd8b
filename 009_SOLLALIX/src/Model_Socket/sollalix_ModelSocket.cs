using SOLLALIX.Model_Command;

namespace SOLLALIX.Model_Socket
{
    /// <summary>
    /// Callback that receives a socket command and returns its status text.
    /// </summary>
    public delegate string SocketStatus(SocketCommand parCommand);

    /// <summary>
    /// Handshake order: ClientHello first, answered by ServerHello; ClientOK and ServerOK close the
    /// exchange.
    /// </summary>
    public enum sollalix_SocketCommand
    { 
        None,
        ClientHello, // client send first 
        ServerHello, // server answer this command with a ServerHello
        ClientCommand,
        ServerCommand,
        ClientFileAsk,
        ServerFileAsk,
        ClientFileAnswer,
        ServerFileAnswer,
        ClientOK, // confirm end of communication between server and client
        ServerOK
    }

    public enum sollalix_SocketStatus
    {
        None,
        Err,
        Group,
        Log,
        Received,
        Sent,
        ServerDown,
        Shutdown,
    }
}
