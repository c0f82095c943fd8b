using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Model_Socket
{
    /// <summary>
    /// The socket section of the Interop XML; its server builds the replies sent to clients.
    /// </summary>
    public class SectorSocket : RawXml
    {
        private const string Name = "SectorSocket";

        public SocketServer ndServer { get; private set; }

        public SectorSocket(RawXml parXml) : base(parXml)
        {
            ndServer = new SocketServer(this);
        }

        public override void Close()
        {
            ndServer = null;
            base.Close();
        }
    }
}
