/*
 * XML-backed variants of the relational table, edit form and grid. Each passes its table to its
 * base and adds no behavior of its own.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;

namespace SOLLALIX.Axis_Data.Relational
{
    public class XmlDiceEdit : RelationalEdit
    {
        const string Name = "XmlDiceEdit";
        public XmlDiceEdit(XmlDataTable parTable)
          : base(parTable)
        {
        }
    }

    public class XmlDataGrid : RelationalDiceGrid
    {
        const string Name = "XmlDataGrid";
        public XmlDataGrid(XmlDataTable parTable)
          : base(parTable)
        {
        }
    }

    public class XmlDataTable : RelationalTable
    {
        const string Name = "XmlDataTable";

        public XmlDataTable(NodeTable parTable) : base(parTable)
        {
        }
    }
}
