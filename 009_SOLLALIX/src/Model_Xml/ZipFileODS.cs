/*
 * Opens an ODS archive from a stream or a path, loads its content.xml and wraps the
 * office:body/office:spreadsheet node in a SectorODS. Each constructor calls InitZip after the
 * base class has opened the archive.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using System.IO;

namespace SOLLALIX.Model_Xml {
	public class ZipFileODS : RawZipFile {
		private const string Name = "ZipFileODS";
		private RawXml ndWorkbook;
		public SectorODS scSectorSheet { get; private set; }
		private const string c_sector = "office:spreadsheet";
		private const string c_content = "content.xml";

		protected void InitZip() {
			ndWorkbook = ValueXml(c_content);
			scSectorSheet = new SectorODS(ndWorkbook["office:body"][c_sector]);
		}

		public ZipFileODS(Stream parExcelStream) : base(parExcelStream) {
			InitZip();
		}

		public ZipFileODS(string parExcelFile) : base(parExcelFile) {
			InitZip();
		}
	}
}
