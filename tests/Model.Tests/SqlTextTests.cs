/*
 * Checks the SQL text that the SQL Server, Oracle and OleDb edges build, with no server needed:
 * each test creates an edge by class name and compares the string that ClauseSelect or ParseBlob
 * returns.
 */
using SOLLALIX.Model_Core;
using Xunit;

namespace Model.Tests
{
    /// <summary>
    /// SQL Server, Oracle and OleDb: no such server runs here, so the SQL text their edges build.
    /// </summary>
    public class SqlTextTests
    {
        /// <summary>
        /// The class name gets the SOLLALIX.Axis_Data prefix, so "RdmsOracle" becomes
        /// "SOLLALIX.Axis_Data.RdmsOracle".
        /// </summary>
        private static IEdgeSql Edge(string parClass) { return GearReflection.CreateEdgeSql("SOLLALIX.Axis_Data." + parClass); }

        [Fact]
        public void SqlServer_Text()
        {
            IEdgeSql ndEdge = Edge("EdgeSqlClient");
            Assert.Equal("SELECT TOP 10 name FROM items WHERE price > 1 ORDER BY name", ndEdge.ClauseSelect("name", "items", "price > 1", "", "", "name", 10));
        }

        [Fact]
        public void Oracle_Text()
        {
            IEdgeSql ndEdge = Edge("RdmsOracle");
            // Oracle gets no TOP: the limit of 10 becomes ROWNUM <= 10 in the WHERE clause, with
            // the given condition in parentheses.
            Assert.Equal("SELECT name FROM items WHERE (price > 1) AND ROWNUM <= 10 ORDER BY name", ndEdge.ClauseSelect("name", "items", "price > 1", "", "", "name", 10));
            // With an empty condition and no limit, no WHERE clause is written.
            Assert.Equal("SELECT name FROM items ORDER BY name", ndEdge.ClauseSelect("name", "items", "", "name"));
            // "4142" is the hex of the ASCII bytes of "AB".
            Assert.Equal("HEXTORAW('4142')", ndEdge.ParseBlob("AB"));
        }

        [Fact]
        public void OleDb_Text()
        {
            IEdgeSql ndEdge = Edge("EdgeSqlOleDb");
            Assert.Equal("SELECT TOP 10 name FROM items WHERE price > 1 ORDER BY name", ndEdge.ClauseSelect("name", "items", "price > 1", "", "", "name", 10));
        }

        [Fact]
        public void DoubleLiteral_KeepsEveryDecimal()
        {
            Assert.Equal("0.123456", GearBase.ParseSql(SOLLALIX.Model_Const.sollalix_DataType.Double, 0.123456));
        }
    }
}
