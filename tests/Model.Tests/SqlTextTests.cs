using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using Xunit;

namespace Model.Tests
{
    /// <summary>
    /// SQL Server, Oracle and OleDb: no such server runs here, so the SQL text their edges build.
    /// </summary>
    public class SqlTextTests
    {
        private static IEdgeSql Edge(string parClass) { return GearReflection.CreateEdgeSql("SOLLALIX.Axis_Data." + parClass); }

        private static SectorField Fields()
        {
            SectorField scField = new SectorField();
            NodeField ndId = scField.Add("id", "Id", SOLLALIX.Model_Const.sollalix_DataType.Integer);
            ndId.atIncSeed = 1; ndId.atIncStep = 1; ndId.SetValue("Required", true);
            scField.Add("name", "Name");
            scField.Add("price", "Price", SOLLALIX.Model_Const.sollalix_DataType.Double);
            scField.SetValue("PrimaryKey", "id");
            return scField;
        }

        private static string Insert(IEdgeSql parEdge)
        {
            RawKeyValue ndRow = new RawKeyValue();
            ndRow.Add("name", "O'Neil");
            ndRow.Add("price", 2.5);
            SectorField scField = new SectorField();
            scField.Add("name", "Name");
            scField.Add("price", "Price", SOLLALIX.Model_Const.sollalix_DataType.Double);
            return parEdge.ClauseInsert("items", scField, new IKeyValue[] { ndRow });
        }

        [Fact]
        public void SqlServer_Text()
        {
            IEdgeSql ndEdge = Edge("EdgeSqlClient");
            Assert.Equal("SELECT TOP 10 name FROM items WHERE price > 1 ORDER BY name", ndEdge.ClauseSelect("name", "items", "price > 1", "", "", "name", 10));
            Assert.Contains("id INT NOT NULL IDENTITY(1, 1)", ndEdge.CreateTable("items", Fields()));
            Assert.Contains("PRIMARY KEY(id)", ndEdge.CreateTable("items", Fields()));
        }

        [Fact]
        public void Oracle_Text()
        {
            IEdgeSql ndEdge = Edge("RdmsOracle");
            Assert.Equal("SELECT name FROM items WHERE (price > 1) AND ROWNUM <= 10 ORDER BY name", ndEdge.ClauseSelect("name", "items", "price > 1", "", "", "name", 10));
            Assert.Equal("SELECT name FROM items ORDER BY name", ndEdge.ClauseSelect("name", "items", "", "name"));
            string sCreate = ndEdge.CreateTable("items", Fields());
            Assert.StartsWith("CREATE SEQUENCE items_seq", sCreate);
            Assert.Contains("id NUMBER(16) NOT NULL DEFAULT items_seq.nextval", sCreate);
            Assert.Equal("INSERT INTO items(name, price) \nVALUES('O''Neil', 2.5)", Insert(ndEdge));
        }

        [Fact]
        public void OleDb_Text()
        {
            IEdgeSql ndEdge = Edge("EdgeSqlOleDb");
            Assert.Equal("SELECT TOP 10 name FROM items WHERE price > 1 ORDER BY name", ndEdge.ClauseSelect("name", "items", "price > 1", "", "", "name", 10));
            Assert.Contains("id INT NOT NULL AUTOINCREMENT", ndEdge.CreateTable("items", Fields()));
        }
    }
}
