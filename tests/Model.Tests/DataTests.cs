/*
 * Exercises the model's data layer on small inputs: project zip files, CSV import into tables,
 * select, calculate, transpose and row ranges, row functions, XML output of a DataSet,
 * master/detail relations, joins, and JSON parsing. Most inputs are written to temporary files
 * through TestSupport's TempFile, and the Csv helper turns one into a table for several tests.
 * DataTests joins the "Program model" collection, whose definition disables parallel runs.
 * DataErrorTests stays outside it and checks that, with no model running, bad input surfaces as
 * NodeException.
 */
using System.Data;
using System.IO;
using System.Linq;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using Xunit;
using static TestSupport;

namespace Model.Tests
{
    /// <summary>
    /// This collection keeps these tests from overlapping with tests whose WithProgram calls
    /// initialise and close the shared GearModelCore.
    /// </summary>
    [Collection("Program model")]
    public class DataTests
    {
        /// <summary>
        /// Fails the test if the file cannot be opened. Otherwise it returns the parsed table named
        /// "Items", with its fields taken from the header line.
        /// </summary>
        private static RawTable Csv(string parContent)
        {
            ImportCSV ndCsv = new ImportCSV();
            Assert.True(ndCsv.InitFile(TempFile(".csv", parContent)));
            return ndCsv.ParseTable("Items");
        }

        [Fact]
        public void ProjectZip_CreateAndReadBack()
        {
            RawZipFile ndZip = new RawZipFile();
            // The entry is added under the project file name constant, which ZipFileProject looks
            // for when it reads the project.
            ndZip.Add(FileProject.c_hc4xfile, "<Project Title=\"Zip\"/>");
            string sFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zip");
            Assert.True(ndZip.CreateZip(sFile));

            ZipFileProject ndBack = new ZipFileProject(sFile);
            Assert.Equal("Zip", ndBack.ndProject.ValueStr("Title"));

            // A project whose entry is stored without compression reads back the same.
            string sStored = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zip");
            // The archive is built directly with System.IO.Compression to force a stored entry.
            // The using blocks dispose the writer and the archive before the read, so the file is
            // complete on disk.
            using (System.IO.Compression.ZipArchive zaStored = System.IO.Compression.ZipFile.Open(sStored, System.IO.Compression.ZipArchiveMode.Create))
            using (StreamWriter swEntry = new StreamWriter(zaStored.CreateEntry(FileProject.c_hc4xfile, System.IO.Compression.CompressionLevel.NoCompression).Open()))
                swEntry.Write("<Project Title=\"Stored\"/>");
            Assert.Equal("Stored", new ZipFileProject(sStored).ndProject.ValueStr("Title"));
        }

        [Fact]
        public void Table_SelectCalculateAndTranspose()
        {
            // Three rows: A (2, 3), B (4, 5) and C (1, 1).
            RawTable qrTable = Csv("Name,Price,Qty\nA,2,3\nB,4,5\nC,1,1\n");
            // The filter drops C and the descending sort puts B before A, so two rows remain and
            // row 0 is B.
            RawTable qrSel = qrTable.Select(false, "Name", "Name <> 'C'", "Name DESC");
            Assert.Equal(2, qrSel.scRow.ndCount);
            Assert.Equal("B", qrSel[0].ValueStr("Name"));

            NodeField ndTotal = qrTable.scField.Add("Total", "Total", sollalix_DataType.Double);
            // The expression converts each CSV value to Double before multiplying. Row 1 is B, so
            // its Total is 4 * 5 = 20.
            ndTotal.atExpression = "Convert(Price, 'System.Double') * Convert(Qty, 'System.Double')";
            RawTable qrCalc = qrTable.Calculate(true);
            Assert.Equal(20.0, qrCalc[1].ValueDbl("Total"));

            // A hidden field (the analyzer cube's total-row marker) stays out of a transpose.
            qrCalc.scField["Qty"].atInputType = sollalix_Input.Hidden;
            // With Qty hidden, the transposed rows keep only Price and Total, each field name in
            // column 0.
            Assert.Equal(new[] { "Price", "Total" }, qrCalc.Transpose(sollalix_DataType.String).scRow.ArrayNode().Select(r => r.ValueStr(0)));

            // A range past the last row keeps the rows up to the end.
            Assert.Equal(new[] { "B", "C" }, qrTable.scRow.ArrayNode(1, 5).Select(r => r.ValueStr("Name")));
            Assert.Equal(new[] { "B", "C" }, qrTable.ndViewer.ArrayNode(1, 5).Select(r => r.ValueStr("Name")));

            // A shared (lake) table selects a comma-and-space field list in memory.
            qrTable.SetDataEdge(new EdgeSqlLake(new SectorRawTable("Shop")));
            // The optional arguments passed here read the lake table in memory.
            Assert.Equal(new[] { "Name", "Qty" }, qrTable.Select(false, "Name, Qty", "", "", -1, false).scColumn.ArrayKey());
        }

        [Fact]
        public void Table_RowFunctionsReadThePreviousRow()
        {
            RawTable qrTable = Csv("Name,Price,Qty\nA,2,3\nB,4,5\nC,1,1\n");
            // A leading "=" marks an expression that may use row functions. For row 1 (B), the
            // previous row is A, so "A" + "3" gives "A3" as a string.
            qrTable.scField.Add("Prev", "Prev", sollalix_DataType.String).atExpression = "=RowPrevious(Name) + RowPrevious(Qty)";
            Assert.Equal("A3", qrTable.Calculate(true)[1].ValueStr("Prev"));
        }

        [Fact]
        public void Table_WrittenToXmlKeepsWideIntegers()
        {
            DataSet ds = new DataSet("Stats");
            DataTable dtHits = ds.Tables.Add("Hits");
            dtHits.Columns.Add("Total", typeof(long));
            // 5000000000 is above the Int32 maximum of 2147483647, so the digits survive only if
            // the long type is kept.
            dtHits.Rows.Add(5000000000L);
            Assert.Contains(">5000000000<", SectorRawTable.Create(ds)["Hits"].ParseXml().atNodeContent);
        }

        [Fact]
        public void Relation_DetailGetsItsHiddenForeignKey()
        {
            NodeTable ndMaster = new NodeTable(true) { atName = "Customer", atPrimaryKey = "Id" };
            ndMaster.scField.Add("Id", "Id", sollalix_DataType.Integer);
            // The relation links Customer.Id (primary key) to Orders.CustId (foreign key).
            NodeRelation ndRelation = new NodeRelation(new RawXml("<NodeRelation RelationId=\"1\" TabName1=\"Customer\" PKey=\"Id\" TabName2=\"Orders\" FKey=\"CustId\"/>", sollalix_NodeType.XmlContent));
            NodeTable ndDetail = new NodeTable(true);
            // CreateDetail fills the empty detail table from the master and the relation. It adds
            // CustId, which defaults to the master's key.
            Assert.True(ndRelation.CreateDetail(new RawTable(ndMaster), ndDetail));
            Assert.Equal("=ForeignKey()", ndDetail.scField["CustId"].atDefault);
        }

        [Fact]
        public void Join_RelatedRowsOfTwoTables()
        {
            DataSet ds = new DataSet("Shop");
            DataTable dtCust = ds.Tables.Add("Customer");
            dtCust.Columns.Add("Id", typeof(int)); dtCust.Columns.Add("Name");
            dtCust.Rows.Add(1, "Rossi"); dtCust.Rows.Add(2, "Bianchi");
            DataTable dtOrder = ds.Tables.Add("Orders");
            dtOrder.Columns.Add("CustId", typeof(int)); dtOrder.Columns.Add("Item");
            // Customer 1 has both orders and customer 2 has none, which sets the join counts
            // below.
            dtOrder.Rows.Add(1, "Pen"); dtOrder.Rows.Add(1, "Ink");

            EdgeSqlLake ndLake = new EdgeSqlLake(SectorRawTable.Create(ds));
            Assert.True(ndLake.AddRelation("Customer", new[] { "Id" }, "Orders", new[] { "CustId" }));
            RawRelation ndRel = ndLake.GetRelation("Customer", "Orders");

            Assert.Equal(2, new DataJoin().JoinTable(ndRel, sollalix_JoinType.Inner).scRow.ndCount);
            // Left keeps the two matched rows plus Bianchi without an order: 3. Full also gives 3,
            // because every order has a customer.
            Assert.Equal(3, new DataJoin().JoinTable(ndRel, sollalix_JoinType.Left).scRow.ndCount);
            Assert.Equal(3, new DataJoin().JoinTable(ndRel, sollalix_JoinType.Full).scRow.ndCount);

            // A related column whose name holds a space.
            dtOrder.Columns["CustId"].ColumnName = "Cust Id";
            // The rename happens after the relation was registered, and the inner join still
            // matches both orders.
            Assert.Equal(2, new DataJoin().JoinTable(ndRel, sollalix_JoinType.Inner).scRow.ndCount);
        }

        [Fact]
        public void Json_ObjectBecomesXml()
        {
            JSonParser ndJson = new JSonParser();
            // The nested Author object becomes a child node, read through the indexer.
            Assert.True(ndJson.Init("{\"Title\":\"Book\",\"Pages\":12,\"Author\":{\"Name\":\"Eco\"}}"));
            RawXml ndXml = ndJson.ParseAttributes();
            Assert.Equal("Book", ndXml.ValueStr("Title"));
            Assert.Equal(12, ndXml.ValueInt("Pages"));
            Assert.Equal("Eco", ndXml["Author"].ValueStr("Name"));
        }

        [Fact]
        public void Json_ArrayItemsWithInnerArrays()
        {
            JSonParser ndJson = new JSonParser();
            Assert.True(ndJson.Init("{\"Books\":[{\"Title\":\"A\",\"Tags\":[\"x\",\"y\"]},{\"Title\":\"B\",\"Tags\":[\"z\",\"w\"]}]}"));
            Assert.Equal(new[] { "A", "B" }, ndJson.ParseAttributes().ArrayNode().Select(n => n.ValueStr("Title")));

            // Plain numbers and strings in an array are kept as values, read from a file whose
            // two-byte character crosses the first 4096-byte read.
            ndJson = new JSonParser();
            // The prefix is 39 characters, so 4056 'a' characters fill bytes 0 to 4094 in UTF-8
            // without a byte-order mark. The two bytes of é then sit at 4095 and 4096.
            string sFile = TempFile(".json", "{\"Nums\":[1,2],\"Tags\":[\"x\",\"y\"],\"Note\":\"" + new string('a', 4056) + "\u00e9\"}");
            Assert.True(ndJson.InitFileAsync(sFile).Result);
            RawXml[] arNode = ndJson.ParseNodes().ArrayNode();
            // The array values come first, in file order, as node contents: 1, 2, x, y.
            Assert.Equal(new[] { "1", "2", "x", "y" }, arNode.Take(4).Select(n => n.atContent));
            // The Note value ends with an intact é only if the split character was decoded across
            // the two reads.
            Assert.EndsWith("a\u00e9", arNode[4].atContent);
        }
    }
}

namespace Model.Tests
{
    /// <summary>
    /// Without a running program model every reported error reaches the caller as a NodeException.
    /// </summary>
    public class DataErrorTests
    {
        [Fact]
        public void MissingFiles_Throw()
        {
            string sMissing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // With no model running, a missing application file throws from the constructor.
            Assert.Throws<SOLLALIX.Model_Exception.NodeException>(() => new FileApplication(sMissing, true));

            RawZipFile ndZip = new RawZipFile();
            ndZip.Add("a.txt", "a");
            string sZip = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zip");
            ndZip.CreateZip(sZip);
            // The zip holds no project entry, so reading the project throws. The lambda covers a
            // throw from either the constructor or ndProject.
            Assert.Throws<SOLLALIX.Model_Exception.NodeException>(() => new ZipFileProject(sZip).ndProject);
        }

        [Fact]
        public void Csv_EmptyFieldKeepsColumns()
        {
            ImportCSV ndCsv = new ImportCSV();
            // CRLF line ends and an empty middle field must still give three columns, with City
            // read as an empty string.
            ndCsv.InitFile(TempFile(".csv", "Name,City,Qty\r\nRossi,,3\r\n"));
            RawTable qrTable = ndCsv.ParseTable("Items");
            Assert.Equal("", qrTable[0].ValueStr("City"));
            Assert.Equal("3", qrTable[0].ValueStr("Qty"));
        }

        [Fact]
        public void Csv_DoubledQuoteReadsAsOne()
        {
            ImportCSV ndCsv = new ImportCSV();
            // Inside a quoted field, each doubled quote reads as one quote character.
            ndCsv.InitFile(TempFile(".csv", "Name,Note\nRossi,\"say \"\"hi\"\"\"\n"));
            Assert.Equal("say \"hi\"", ndCsv.ParseTable("Items")[0].ValueStr("Note"));
        }
    }
}
