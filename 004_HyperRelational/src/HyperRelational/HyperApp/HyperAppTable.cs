/*
 * Base for the application editor tables. It stores a started flag among the table's key values
 * and sets no data source on construction.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Axis_Data.Relational;

namespace HyperRelational.HyperApp
{
    public class HyperAppTable : SOLLALIX.Axis_Data.Relational.RelationalTable
    {
        const string Name = "HyperAppTable";
        /// <summary>
        /// Stored in ndKeyValue under the Started key. The LoadData methods use it so that their
        /// setup runs only once.
        /// </summary>
        public bool atStarted
        {
            get { return ndKeyValue.ValueBool("Started"); }
            set { ndKeyValue.SetValue("Started", value); }
        }
        /// <summary>
        /// Hides the base ParseSender. A RelationalTable sender is returned as is. Any other sender
        /// must be a FlatForm, and its ndRawTable is returned, or null if that table is not a
        /// RelationalTable.
        /// </summary>
        public new SOLLALIX.Axis_Data.Relational.RelationalTable ParseSender(object parSender)
        {
            SOLLALIX.Axis_Data.Relational.RelationalTable sender = parSender as SOLLALIX.Axis_Data.Relational.RelationalTable;
            if (sender == null)
                return (parSender as SOLLALIX.Axis_Flatland.FlatForm).ndRawTable as SOLLALIX.Axis_Data.Relational.RelationalTable;
            else
                return sender;
        }

        public HyperAppTable(NodeTable parTable)
          : base(parTable)
        {
            this.SetDataEdge(sollalix_TableSource.None);
        }
    }
}
