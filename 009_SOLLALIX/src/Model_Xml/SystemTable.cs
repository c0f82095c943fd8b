/*
 * Table sector of the launcher file, built through SectorTable with its boolean flag set to true;
 * scFile returns its SectorFile table entry.
 */
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Model_Xml
{
    public class SystemTable : SectorTable
    {
        #region declaration

        const string Name = "SystemTable";

        // node
        const string c_sectorfile = "SectorFile";


        #endregion
        #region public
        public NodeTable scFile { get {
            return this[c_sectorfile]; }
        }

        public SystemTable(RawXml parRawXml) : base(parRawXml, true) { }

        #endregion
    }
}
