using System.IO;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using Xunit;

namespace Model.Tests
{
    [CollectionDefinition("Program model", DisableParallelization = true)]
    public class ProgramModelCollection { }

    /// <summary>
    /// The program's model as the HTTP edge reaches it: the launcher and its default user. In HTTP
    /// mode errors are thrown, as without a model.
    /// </summary>
    internal class HttpModel : VirtualAxisModel
    {
        public HttpModel(FileLauncher parLauncher) { scLauncher = parLauncher; atHttp = true; }
    }

    [Collection("Program model")]
    public class HttpEdgeTests
    {
        [Fact]
        public void HttpEdge_RunsOnTheDataServer()
        {
            string sDir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(sDir, "user.xml"), "<LauncherUser/>");
            File.WriteAllText(Path.Combine(sDir, "launcher.xml"), $"<HyperCubeConfig LauncherUser=\"default\"><SectorUser><NodeUser id=\"default\" FileName=\"{sDir}/user.xml\"/></SectorUser></HyperCubeConfig>");
            FileLauncher ndLauncher = new FileLauncher(Path.Combine(sDir, "launcher.xml"));
            Directory.CreateDirectory(Path.Combine(sDir, "roaming"));
            Assert.True(ndLauncher.Init(Path.Combine(sDir, "roaming"), ""));
            ndLauncher.ndDefaultUser.ProxySettings(new NodeLocation(new RawXml("<NodeLocation id=\"Home\"/>", sollalix_NodeType.XmlContent)));
            GearModelCore.Init(new HttpModel(ndLauncher), sDir, "hctmp");
            try
            {
                string sUrl = $"http://127.0.0.1:{LocalHttp.FreePort()}/";
                using DataServer.DataServer srv = new DataServer.DataServer(sUrl, TestSupport.MySqlConn);
                IEdgeSql ndEdge = GearReflection.CreateEdgeSql("SOLLALIX.Axis_Data.EdgeSqlHttp");
                Assert.True(ndEdge.Init(SqlEdgeTests.Node("SOLLALIX.Axis_Data.EdgeSqlMySql", ""), sUrl));
                Assert.NotNull(ndEdge.ndSqlSyntax);

                ndEdge.Execute("DROP TABLE IF EXISTS hc_http");
                ndEdge.Execute("CREATE TABLE hc_http (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(255), price DOUBLE)");
                Assert.Equal(1, ndEdge.Execute("INSERT INTO hc_http (name, price) VALUES ('Pen', 2.5)"));
                Assert.Equal(2.5, System.Convert.ToDouble(ndEdge.ExecuteScalar("SELECT price FROM hc_http WHERE name = 'Pen'")));

                RawTable qrTable = ndEdge.SelectCommand("*", "hc_http", "name = 'Pen'", "", -1, true);
                Assert.Equal("hc_http", qrTable.atName);
                Assert.Equal("Pen", qrTable[0].ValueStr("name"));
                Assert.Contains(ndEdge.DbSchema(sollalix_DbSchema.Table, null, null).scRow.ArrayNode(), r => r.ValueStr("TABLE_NAME") == "hc_http");

                Assert.Throws<SOLLALIX.Model_Exception.NodeException>(() => ndEdge.ExecuteSelect("SELECT * FROM hc_missing", false));
                ndEdge.Close();
            }
            finally { GearModelCore.Close(); }
        }
    }
}
