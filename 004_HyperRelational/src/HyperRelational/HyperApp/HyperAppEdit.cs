/*
 * Edit form for the application editor tables; it adds nothing to RelationalEdit.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Axis_Data.Relational;

namespace HyperRelational.HyperApp
{
    public class HyperAppEdit : RelationalEdit
    {
        const string Name = "HyperAppEdit";
        public HyperAppEdit(SOLLALIX.Axis_Data.Relational.RelationalTable parTable)
          : base(parTable)
        {
        }
    }
}
