using System;
using System.Threading.Tasks;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Interop_Excel
{
    /// <summary>
    /// Reads every sheet of an .xlsx workbook into a table, through the Model's XLSX reader, for the
    /// dialog's import.
    /// </summary>
    internal class ExcelInterop
    {
        private const string Name = "ExcelInterop";
        private DialogNew ndDlgNew { get; set; }
        private RawProgressAsync ndProgress { get; set; }
        private RawTable[] arTable { get; set; }

        /// <summary>
        /// The sheets read by ReadXlsx, one table each.
        /// </summary>
        public RawTable[] ArrayNode() { return arTable; }

        /// <summary>
        /// False when the workbook gives no table; the reader shows its own errors.
        /// </summary>
        public async Task<bool> ReadXlsx(string parFileName)
        {
            ZipFileXlsx zpBook = new ZipFileXlsx(parFileName);
            try
            {
                arTable = await ndDlgNew.ndLandScene.axModel.ParseBookAsync<RawTable>(ndProgress.ActMessage, zpBook, true, true, ndDlgNew.ndHyperApp.scInterface.atMaxStrLen);
            }
            catch (Exception err)
            {
                ndDlgNew.ndScreen.ShowException(err, Name, "ReadXlsx");
            }
            zpBook.Close();
            return arTable != null && arTable.Length > 0;
        }

        public ExcelInterop(DialogNew parDlgNew, RawProgressAsync parProgress)
        {
            ndDlgNew = parDlgNew;
            ndProgress = parProgress;
        }
    }
}
