using System;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using Xunit;

namespace Model.Tests
{
    /// <summary>
    /// The SQL edges against live servers (.ci/run starts them). Connection strings come from
    /// HC_MYSQL and HC_PGSQL, with a localhost default.
    /// </summary>
    public class SqlEdgeTests
    {
        internal static string MySqlConn => Environment.GetEnvironmentVariable("HC_MYSQL") ?? "server=localhost;database=hctest;uid=hc;pwd=hcpass";
        internal static string PgSqlConn => Environment.GetEnvironmentVariable("HC_PGSQL") ?? "Host=localhost;Database=hctest;Username=hc;Password=hcpass";

        internal static NodeEdgeSql Node(string parClass, string parConn)
        {
            return new NodeEdgeSql(new RawXml($"<NodeEdgeSql id=\"db\" EdgeClass=\"{parClass}\" ConnString=\"{parConn}\"/>", sollalix_NodeType.XmlContent));
        }

        internal static SectorField Fields()
        {
            SectorField scField = new SectorField();
            NodeField ndId = scField.Add("id", "Id", sollalix_DataType.Integer);
            ndId.atIncSeed = 1; ndId.atIncStep = 1; ndId.SetValue("Required", true);
            scField.Add("name", "Name");
            scField.Add("price", "Price", sollalix_DataType.Double);
            scField.SetValue("PrimaryKey", "id");
            return scField;
        }

        private static void EdgeJob(NodeEdgeSql ndNode, string parTable)
        {
            IEdgeSql ndEdge = GearReflection.CreateEdgeSql(ndNode.atEdgeClass);
            Assert.True(ndEdge.InitAsync(ndNode, "").Result);
            ndEdge.Execute($"DROP TABLE IF EXISTS {parTable}; DROP SEQUENCE IF EXISTS {parTable}_seq");
            ndEdge.Execute(ndEdge.CreateTable(parTable, Fields()));

            int iFirst = ndEdge.Execute($"INSERT INTO {parTable} (name, price) VALUES ('Pen', 2.5)", true);
            int iSecond = ndEdge.ExecuteAsync($"INSERT INTO {parTable} (name, price) VALUES ('Ink', 4)", true).Result;
            Assert.Equal(iFirst + 1, iSecond);

            RawTable qrTable = ndEdge.SelectCommand("*", parTable, "name = 'Ink'", "", -1, true);
            Assert.Equal(1, qrTable.scRow.ndCount);
            Assert.Equal(4.0, qrTable[0].ValueDbl("price"));

            RawTable qrSchema = ndEdge.DbSchema(sollalix_DbSchema.Table, null, null);
            Assert.Contains(qrSchema.scRow.ArrayNode(), r => r.ValueStr("TABLE_NAME") == parTable);

            qrTable[0]["price"] = 5.5;
            Assert.True(ndEdge.Save(qrTable[0], qrTable.scPrimaryKey));
            Assert.Equal(5.5, Convert.ToDouble(ndEdge.ExecuteScalar($"SELECT price FROM {parTable} WHERE id = {iSecond}")));
            ndEdge.Close();
        }

        [Fact]
        public void MySql_TableInsertSelectSchemaSave() { EdgeJob(Node("SOLLALIX.Axis_Data.EdgeSqlMySql", MySqlConn), "hc_items"); }

        [Fact]
        public void PostgreSql_TableInsertSelectSchemaSave() { EdgeJob(Node("SOLLALIX.Axis_Data.RdmsPostGres", PgSqlConn), "hc_items"); }

        [Fact]
        public void WrongPasswordAndMissingTable_Fail()
        {
            IEdgeSql ndEdge = GearReflection.CreateEdgeSql("SOLLALIX.Axis_Data.EdgeSqlMySql");
            Assert.Throws<SOLLALIX.Model_Exception.NodeException>(() => ndEdge.Init(Node("x", MySqlConn.Replace("hcpass", "wrong")), ""));
            IEdgeSql ndPg = GearReflection.CreateEdgeSql("SOLLALIX.Axis_Data.RdmsPostGres");
            Assert.True(ndPg.Init(Node("x", PgSqlConn), ""));
            Assert.Throws<SOLLALIX.Model_Exception.NodeException>(() => ndPg.ExecuteSelect("SELECT * FROM hc_missing", false));
        }
    }
}
