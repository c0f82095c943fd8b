using System.Data;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Text;
using SOLLALIX.Axis_Data;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using Xunit;
using static TestSupport;

namespace Model.Tests
{
    [Collection("Program model")]
    public class DataTests
    {
        internal static string TempZip(string parExt, params string[] parNameContent)
        {
            string sFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + parExt);
            using (ZipArchive zip = ZipFile.Open(sFile, ZipArchiveMode.Create))
                for (int i = 0; i < parNameContent.Length; i += 2)
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry(parNameContent[i]).Open(), new UTF8Encoding(false)))
                        w.Write(parNameContent[i + 1]);
            return sFile;
        }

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
            ndZip.Add(FileProject.c_hc4xfile, "<Project Title=\"Zip\"/>");
            ndZip.Add("images/a.txt", "abc");
            string sFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zip");
            Assert.True(ndZip.CreateZip(sFile));

            ZipFileProject ndBack = new ZipFileProject(sFile);
            Assert.Equal("Zip", ndBack.ndProject.ValueStr("Title"));
            Assert.Equal("abc", Encoding.UTF8.GetString(ndBack.ValueBinary("images/a.txt")));

            string sFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            GearZip.Extract(sFile, sFolder);
            Assert.True(File.Exists(Path.Combine(sFolder, "images", "a.txt")));
        }

        [Fact]
        public void Table_SelectAndCalculate()
        {
            RawTable qrTable = Csv("Name,Price,Qty\nA,2,3\nB,4,5\nC,1,1\n");
            RawTable qrSel = qrTable.Select(false, "Name", "Name <> 'C'", "Name DESC");
            Assert.Equal(2, qrSel.scRow.ndCount);
            Assert.Equal("B", qrSel[0].ValueStr("Name"));

            NodeField ndTotal = qrTable.scField.Add("Total", "Total", sollalix_DataType.Double);
            ndTotal.atExpression = "Convert(Price, 'System.Double') * Convert(Qty, 'System.Double')";
            RawTable qrCalc = qrTable.Calculate(true);
            Assert.Equal(20.0, qrCalc[1].ValueDbl("Total"));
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
            dtOrder.Rows.Add(1, "Pen"); dtOrder.Rows.Add(1, "Ink");

            EdgeSqlLake ndLake = new EdgeSqlLake(SectorRawTable.Create(ds));
            Assert.True(ndLake.AddRelation("Customer", new[] { "Id" }, "Orders", new[] { "CustId" }));
            RawRelation ndRel = ndLake.GetRelation("Customer", "Orders");

            Assert.Equal(2, new DataJoin().JoinTable(ndRel, sollalix_JoinType.Inner).scRow.ndCount);
            Assert.Equal(3, new DataJoin().JoinTable(ndRel, sollalix_JoinType.Left).scRow.ndCount);
        }

        [Fact]
        public void Json_ObjectBecomesXml()
        {
            JSonParser ndJson = new JSonParser();
            Assert.True(ndJson.Init("{\"Title\":\"Book\",\"Pages\":12,\"Author\":{\"Name\":\"Eco\"}}"));
            RawXml ndXml = ndJson.ParseAttributes();
            Assert.Equal("Book", ndXml.ValueStr("Title"));
            Assert.Equal(12, ndXml.ValueInt("Pages"));
            Assert.Equal("Eco", ndXml["Author"].ValueStr("Name"));
        }

        /// <summary>
        /// A two-sheet workbook read as the dialogs read it (AxisModel.ParseBookAsync: TableImport,
        /// with the number formats of the Interop.xml the program ships), each sheet then calculated
        /// and laid out as a face's grid page is (PlatformRender.ParseTable, with the scene's
        /// DefaultStyle).
        /// </summary>
        [Fact]
        public void Xlsx_BookThroughShippedFormats()
        {
            const string c_main = "xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"";
            string Rel(int parId) => $"<Relationship Id=\"rId{parId}\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet{parId}.xml\"/>";
            string sFile = TempZip(".xlsx",
                "xl/workbook.xml", $"<workbook {c_main} xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Prices\" sheetId=\"1\" r:id=\"rId1\"/><sheet name=\"Dates\" sheetId=\"2\" r:id=\"rId2\"/></sheets></workbook>",
                "xl/_rels/workbook.xml.rels", $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">{Rel(1)}{Rel(2)}</Relationships>",
                "xl/sharedStrings.xml", $"<sst {c_main}><si><t>Item</t></si><si><t>Price</t></si><si><t>Pen</t></si><si><t>Day</t></si></sst>",
                "xl/styles.xml", $"<styleSheet {c_main}><cellXfs><xf numFmtId=\"0\"/><xf numFmtId=\"14\"/><xf numFmtId=\"4\"/></cellXfs></styleSheet>",
                "xl/worksheets/sheet1.xml", $"<worksheet {c_main}><sheetData><row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c><c r=\"B1\" t=\"s\"><v>1</v></c></row><row r=\"2\"><c r=\"A2\" t=\"s\" s=\"0\"><v>2</v></c><c r=\"B2\" s=\"2\"><v>1234.5</v></c></row></sheetData></worksheet>",
                "xl/worksheets/sheet2.xml", $"<worksheet {c_main}><sheetData><row r=\"1\"><c r=\"A1\" t=\"s\"><v>3</v></c></row><row r=\"2\"><c r=\"A2\" s=\"1\"><v>45293</v></c></row></sheetData></worksheet>");
            ProgramDataTests.WithProgram((sProgram, ndLauncher) =>
            {
                RawTable[] arTable = new TableImport(ndLauncher, sFile).ExcelBookAsync<RawTable>(true, true, 255).Result;
                Assert.Equal(new[] { "Prices", "Dates" }, arTable.Select(t => t.atName));
                Assert.Equal("Item", arTable[0].scField["A"].atLabel);
                Assert.Equal("Pen", arTable[0][0].ValueStr("A"));
                Assert.Equal(1234.5, arTable[0][0].ValueDbl("B"));
                Assert.Equal(new System.DateTime(2024, 1, 2), arTable[1][0].Value("A"));

                // Each sheet takes the page in turn, as each face's grid takes the scene's render.
                FileApplication ndApp = new FileApplication(Path.Combine(sProgram, "Relational", "HyperRelational.xml"), true);
                string[] arGrid = arTable.Select(t =>
                {
                    XamlUserControl ndPage = new XamlUserControl { scStyle = ndApp.scInterface.GetStyle<NodeStyle>("DefaultStyle") };
                    Assert.True(ndPage.SetTable(t.atName).TableData(t.Calculate(true), 0, t.scRow.ndCount));
                    return ndPage.atXmlDocument;
                }).ToArray();
                Assert.Contains("<Span>1,234.50</Span>", arGrid[0]);
                Assert.Contains("<Span>010224</Span>", arGrid[1]);
            });
        }

        [Fact]
        public void Ods_SheetToTable()
        {
            string sFile = TempZip(".ods", "content.xml",
                "<office:document-content xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\" xmlns:table=\"urn:oasis:names:tc:opendocument:xmlns:table:1.0\" xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\"><office:body><office:spreadsheet><table:table table:name=\"Prices\">"
                + "<table:table-row><table:table-cell office:value-type=\"string\"><text:p>Item</text:p></table:table-cell><table:table-cell office:value-type=\"string\"><text:p>Price</text:p></table:table-cell><table:table-cell table:number-columns-repeated=\"1020\"/></table:table-row>"
                + "<table:table-row><table:table-cell office:value-type=\"string\"><text:p>Pen</text:p></table:table-cell><table:table-cell office:value-type=\"float\" office:value=\"2.5\"><text:p>2.5</text:p></table:table-cell><table:table-cell table:number-columns-repeated=\"1020\"/></table:table-row>"
                + "</table:table></office:spreadsheet></office:body></office:document-content>");
            ZipFileODS ndOds = new ZipFileODS(sFile);
            SheetODS ndSheet = ndOds.scSectorSheet.ArraySheet()[0];
            Assert.Equal("Prices", ndSheet.atSheetName);
            RawTable qrTable = ndSheet.ParseDataTable(true, 255);
            Assert.Equal("Pen", qrTable[0].ValueStr("Item"));
            Assert.Equal(2.5, qrTable[0].ValueDbl("Price"));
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
            Assert.Throws<SOLLALIX.Model_Exception.NodeException>(() => new FileApplication(sMissing, true));

            RawZipFile ndZip = new RawZipFile();
            ndZip.Add("a.txt", "a");
            string sZip = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zip");
            ndZip.CreateZip(sZip);
            Assert.Throws<SOLLALIX.Model_Exception.NodeException>(() => new ZipFileProject(sZip).ndProject);
        }

        [Fact]
        public void Csv_EmptyFieldKeepsColumns()
        {
            ImportCSV ndCsv = new ImportCSV();
            ndCsv.InitFile(TempFile(".csv", "Name,City,Qty\r\nRossi,,3\r\n"));
            RawTable qrTable = ndCsv.ParseTable("Items");
            Assert.Equal("", qrTable[0].ValueStr("City"));
            Assert.Equal("3", qrTable[0].ValueStr("Qty"));
        }
    }
}
