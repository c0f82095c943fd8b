/*
 * Keeps a named raw table as the data source for a flat view and reaches the shared render and
 * application through GearViewCore. One constructor leaves the base built by default and relies on
 * the protected Init to set ndRender later, while the other passes the render to the base. Close
 * drops the table reference before the base closes.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Collection;
using SOLLALIX.View_AppXml;
using SOLLALIX.View_Control;
using SOLLALIX.View_Core;

namespace SOLLALIX.Axis_Flatland
{
    public class FlatData : DiceFlat
    {
        private const string Name = "FlatData";

        protected DiceRender        ndCubeRender => GearViewCore.ndSollaLixRender;
        public LandApplication      ndSollaLixApp => GearViewCore.ndSollaLixApp;

        public string               atBaseName { get; private set; }
        public RawTable             ndRawTable { get; private set; }

        /// <summary>
        /// Reads through the current table, so it throws once Close has set ndRawTable to null.
        /// </summary>
        public RawKeyValue          ndKeyValue => ndRawTable.ndKeyValue;

        protected bool              Init(DiceRender parRender)
        {
            ndRender = parRender;
            return true;
        }

        public FlatData(string parBaseName, RawTable parTable)
        {
            atBaseName = parBaseName;
            ndRawTable = parTable;
        }

        public FlatData(DiceRender parRender, string parBaseName, RawTable parTable) : base(parRender)
        {
            atBaseName = parBaseName;
            ndRawTable = parTable;
        }

        public override void Close()
        {
            ndRawTable = null;

            base.Close();
        }
    }
}
