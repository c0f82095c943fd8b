using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using Xunit;
using static TestSupport;

namespace Model.Tests
{
    /// <summary>
    /// The SQL edges' error paths and literals against the live servers (.ci/run starts them);
    /// their jobs run through the relational scene's tests (RelationalTests.DatabaseJob).
    /// Connection strings come from HC_MYSQL and HC_PGSQL, with a localhost default.
    /// </summary>
    public class SqlEdgeTests
    {
        internal static NodeEdgeSql Node(string parClass, string parConn)
        {
            return new NodeEdgeSql(new RawXml($"<NodeEdgeSql id=\"db\" EdgeClass=\"{parClass}\" ConnString=\"{parConn}\"/>", sollalix_NodeType.XmlContent));
        }

        [Fact]
        public void WrongPasswordAndMissingTable_Fail()
        {
            IEdgeSql ndEdge = GearReflection.CreateEdgeSql("SOLLALIX.Axis_Data.EdgeSqlMySql");
            Assert.Throws<SOLLALIX.Model_Exception.NodeException>(() => ndEdge.Init(Node("x", MySqlConn.Replace("hcpass", "wrong")), ""));
            IEdgeSql ndPg = GearReflection.CreateEdgeSql("SOLLALIX.Axis_Data.RdmsPostGres");
            Assert.True(ndPg.Init(Node("x", PgSqlConn), ""));
            Assert.Throws<SOLLALIX.Model_Exception.NodeException>(() => ndPg.ExecuteSelect("SELECT * FROM hc_missing", false));
        }

        [Fact]
        public void PostgreSql_BlobLiteralIsBytes()
        {
            IEdgeSql ndPg = GearReflection.CreateEdgeSql("SOLLALIX.Axis_Data.RdmsPostGres");
            Assert.True(ndPg.Init(Node("x", PgSqlConn), ""));
            Assert.Equal("4142", ndPg.ExecuteSelect($"SELECT encode({ndPg.ParseBlob("AB")}, 'hex') AS h", false)[0].ValueStr("h"));
        }
    }
}
