using SOLLALIX.Axis_Data;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using Xunit;

namespace Markup.Tests
{
    public class MarkupTests
    {
        private const string c_styles = "<SectorStyle>"
            + "<NodeStyle id=\"ColHeader\" Active=\"True\" BackColor1=\"Gray\" FontColor=\"White\" FontFamily=\"Arial\" FontSize=\"12\"/>"
            + "<NodeStyle id=\"ColTotal\" Active=\"False\" BackColor1=\"Gray\"/>"
            + "<NodeStyle id=\"Detail\" Active=\"True\" BackColor1=\"White\" BackColor2=\"Ivory\" FontFamily=\"Arial\" FontSize=\"11\"/>"
            + "<NodeStyle id=\"RowHeader\" Active=\"True\" BackColor1=\"Silver\"/>"
            + "<NodeStyle id=\"RowTotal\" Active=\"False\" BackColor1=\"Silver\"/>"
            + "<NodeStyle id=\"HighLight\" Active=\"True\" BackColor1=\"Yellow\"/>"
            + "</SectorStyle>";

        private static XamlUserControl Page()
        {
            XamlUserControl ndPage = new XamlUserControl();
            // Styles are keyed by their id, which the grid's style names below are built from.
            ndPage.scStyle = new RawXml(c_styles, sollalix_NodeType.XmlContent).SectorOf<NodeStyle>("NodeStyle", "id");
            return ndPage;
        }

        [Fact]
        public void Table_BecomesStyledGrid()
        {
            SectorField scField = new SectorField();
            scField.Add("Item", "Item");
            scField.Add("Price", "Price", sollalix_DataType.Double);
            RawTable qrTable = new RawTable("Prices", scField);
            qrTable.scRow.Add(new object[] { "Pen", 2.5 });
            qrTable.scRow.Add(new object[] { "Ink", 4.0 });

            XamlUserControl ndPage = Page();
            Assert.True(ndPage.scResource.LoadAppStyle());
            XamlTable ndGrid = ndPage.SetTable("PriceGrid");
            Assert.True(ndGrid.TableData(qrTable));

            string sXaml = ndPage.atXmlDocument;
            Assert.Contains("<Grid Name=\"PriceGrid\"", sXaml);
            // Row 0 holds the column headers, so data starts at row 1. Item is the first field, so
            // it forms the row header column.
            Assert.Contains("Grid.Row=\"1\" Grid.Column=\"0\" Style=\"{StaticResource RowHeader_1}\"><Span>Pen</Span>", sXaml);
            // A Double field is right-aligned and shown with two decimals, so 2.5 is written as
            // 2.50.
            Assert.Contains("HorizontalContentAlignment=\"Right\" Grid.Row=\"1\" Grid.Column=\"1\" Style=\"{StaticResource Detail_1}\"><Span>2.50</Span>", sXaml);
            // With no column total, the last row's data cells are detail cells too.
            Assert.Contains("HorizontalContentAlignment=\"Right\" Grid.Row=\"2\" Grid.Column=\"1\" Style=\"{StaticResource Detail_2}\"><Span>4.00</Span>", sXaml);
            // Detail has two back colours. Rows 1 and 2 take Detail_1 and Detail_2, and both
            // styles are emitted.
            Assert.Contains("<Style x:Key=\"Detail_2\" TargetType=\"Control\"", sXaml);
            // There are three rows: one header row and two data rows. ColTotal is inactive, so no
            // total row is added.
            Assert.Contains("<Grid.RowDefinitions><RowDefinition Height=\"Auto\" /><RowDefinition Height=\"Auto\" /><RowDefinition Height=\"Auto\" /></Grid.RowDefinitions>", sXaml);
        }

        [Fact]
        public void FieldInput_ByMarkupFactory()
        {
            // Init must run before axMarkup is used, and it chooses the WPF factory.
            Assert.True(GearMarkupCore.Init(sollalix_MarkupLang.WPF));
            NodeField ndField = new SectorField().Add("City", "City of birth");
            // "24" becomes MinHeight and true makes the box read-only, as the asserts below check.
            XamlTextBox ndText = GearMarkupCore.axMarkup.CreateTextBox(ndField, null, "24", true);
            XamlLabel ndLabel = GearMarkupCore.axMarkup.GetLabel(ndField, "lblCity", null, sollalix_Alignment.Right);

            Assert.Equal("TextBox", ndText.atNodeName);
            Assert.Contains("IsReadOnly=\"True\"", ndText.atNodeContent);
            Assert.Contains("MinHeight=\"24\"", ndText.atNodeContent);
            // The label text is the field's title followed by ": ".
            Assert.EndsWith(">City of birth: </Label>", ndLabel.atNodeContent);
            Assert.Contains("HorizontalAlignment=\"Right\"", ndLabel.atNodeContent);
        }
    }
}
