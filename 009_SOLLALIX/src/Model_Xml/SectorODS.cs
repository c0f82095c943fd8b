/*
 * Wraps the office:spreadsheet node of an ODS document and gathers its table:table children, keyed
 * by their table:name attribute, as SheetODS sheets.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Xml {
	public class SectorODS : RawXml {
		private const string Name = "SectorODS";
		SectorNode scSectorSheet;

		private const string c_id = "table:name";
		private const string c_node = "table:table";
		internal const string c_sector = "office:spreadsheet";

		public SectorODS(RawXml parRawXml) : base(parRawXml) {
			scSectorSheet = SectorOf<SheetODS>(c_node, c_id);
		}
	}
}
