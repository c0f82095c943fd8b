using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Socket;
using Xunit;
using static TestSupport;

namespace Model.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// An error answer of the server (an Err node, as help's fetch reads it) and a server that
        /// is not there reach the caller as a NodeException.
        /// </summary>
        [Fact]
        public async Task Http_ErrorAnswerAndRefusedServer()
        {
            // Each test server uses a port free at the time of the call. The using block disposes
            // the server when the test ends.
            string sDir = Directory.CreateTempSubdirectory().FullName, sUrl = $"http://127.0.0.1:{LocalHttp.FreePort()}/";
            File.WriteAllText(Path.Combine(sDir, "fail.xml"), "<Err Message=\"refused\"/>");
            using DataServer.DataServer srv = new DataServer.DataServer(sUrl, sDir, MySqlConn);
            EdgeHttp ndHttp = new EdgeHttp(sUrl, "en", User());
            // The file is served normally, but its Err root node makes the fetch throw.
            await Assert.ThrowsAsync<SOLLALIX.Model_Exception.NodeException>(() => ndHttp.GetXmlUrlAsync<RawXml>(sUrl + "fail.xml"));

            // Nothing listens on this second free port, so the connection is refused.
            EdgeHttp ndDown = new EdgeHttp($"http://127.0.0.1:{LocalHttp.FreePort()}/", "en", User());
            await Assert.ThrowsAsync<SOLLALIX.Model_Exception.NodeException>(() => ndDown.DownloadFile(ndDown.atBaseUrl + "x", Path.GetTempFileName()));
        }

        [Fact]
        public void Socket_MessageAnswerAndStop()
        {
            int iPort = LocalHttp.FreePort();
            // Only Received commands are answered, echoing the parsed param. Any other action gets
            // an empty answer.
            ThreadSocketServer ndServer = new ThreadSocketServer(cmd => 
                cmd.atAction == sollalix_SocketStatus.Received.ToString() ? "{\"Action\":\"ServerOK\",\"param\":\"" + SocketCommand.Parse(cmd.atParamString).atParam + "\"}" : "");
            Assert.True(ndServer.Init("127.0.0.1", iPort));

            BlockingCollection<SocketCommand> scGot = new BlockingCollection<SocketCommand>();
            ThreadSocketClient ndClient = new ThreadSocketClient(cmd => { scGot.Add(cmd); return ""; });
            Assert.True(ndClient.Init("127.0.0.1", iPort));
            ndClient.SendString("{\"Action\":\"ClientCommand\",\"param\":\"open sollalix://a\"}");

            // The 10 s timeout makes a lost answer fail the test instead of hanging it.
            Assert.True(scGot.TryTake(out SocketCommand ndAnswer, 10000));
            Assert.Equal("ServerOK", ndAnswer.atAction);
            Assert.Equal("open sollalix://a", ndAnswer.atParam);

            // A client its owner closes ends its thread without a report.
            ndClient.Close();
            // The pause gives the client thread time to end. An empty scGot then shows that
            // closing raised no report.
            Thread.Sleep(1500);
            Assert.Empty(scGot);
            Assert.True(ndServer.Stop());
            // After Stop nothing listens on the port, so the connect is refused.
            Assert.Throws<SocketException>(() => new TcpClient().Connect("127.0.0.1", iPort));
        }

        [Fact]
        public void Socket_PartialBufferKeepsWholeCommands()
        {
            // The third command is cut off. The first two are parsed, A at the root and B at index
            // 1.
            SocketCommand ndCmd = SocketCommand.Parse("{\"Action\":\"A\",\"param\":\"1\"}{\"Action\":\"B\",\"param\":\"2\"}{\"Action\":\"C\"");
            Assert.Equal("A", ndCmd.atAction);
            Assert.Equal("B", ndCmd.ArrayNode()[1].atAction);
        }

        [Fact]
        public async Task Async_FailedActionReportsError()
        {
            TaskCompletionSource<sollalix_StateAsync> tcsState = new TaskCompletionSource<sollalix_StateAsync>();
            // The action throws. The last callback receives the final state, which must be Error.
            RawProgressAsync.CreateProgressAsync(cmd => throw new IOException("lost"), new AsyncCommand("Fail"), null,
                cmd => { tcsState.TrySetResult(cmd.atStateAsync); return true; });
            Assert.Equal(sollalix_StateAsync.Error, await tcsState.Task.WaitAsync(System.TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void Crypto_RoundTripAndLogin()
        {
            // The non-ASCII character checks the UTF-8 round trip.
            string sSecret = GearCrypto.EncryptUTF8("pässword");

            FileApplication ndApp = new FileApplication(new RawXml("<HyperApplication><SectorSecurity><SectorRole>"
                + $"<NodeRole Name=\"anna\" RoleType=\"User\" UserPass=\"{sSecret}\"/><NodeRole Name=\"bob\" RoleType=\"User\" UserPass=\"plain\"/>"
                + "</SectorRole></SectorSecurity></HyperApplication>", sollalix_NodeType.XmlContent), true);
            Assert.Equal("pässword", ndApp.scSecurity["anna"].atUserPass);
            // An encrypted password reads back decrypted, and a plain one is kept as it is.
            Assert.Equal("plain", ndApp.scSecurity["bob"].atUserPass);
        }

        [Fact]
        public void Xml_ToJsonWithTextContent()
        {
            RawXml ndXml = new RawXml("<Book id=\"7\"><Title>Eco</Title><Tag n=\"a\"/><Tag n=\"b\"/></Book>", sollalix_NodeType.XmlContent);
            // Element text becomes "#text", repeated elements become an array, and attributes
            // become plain keys.
            Assert.Equal("{\"id\": \"7\", \"Title\": {\"#text\": \"Eco\"}, \"Tag\": [{\"n\": \"a\"}, {\"n\": \"b\"}]}", ndXml.ParseJSon());
        }
    }
}
