/*
 * Turns an .xlsx workbook into RawTable-derived tables, one per sheet. Both constructors end in
 * InitExcel, which initialises the workbook's number formats from the SectorNumFmt node of the
 * launcher's interop XML before any parse call. The title, type and maximum-string-length
 * arguments pass straight to each sheet's parser. Every method reports an exception and then
 * returns null.
 */
using System;
using System.Threading.Tasks;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Xml;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Axis_Data
{
    public class TableImport
    {
        const string Name = "TableImport";

        ZipFileXlsx   ndFileXlsx { get; set; }

        string atFileType;

        /// <summary>
        /// Parses sheets one after another, awaiting each. Only non-null tables are kept, in sheet
        /// order, so the array may be shorter than the sheet count.
        /// </summary>
        public async Task<T[]> ExcelBookAsync<T>(bool parGetTitle, bool parGetType, int parMaxStrLen) where T : RawTable
        {
            RawIndex objIndex;
            T[] arrReturn;

            try
            {
                T objRawTable;
                SheetXlsx[] arrSheet = ndFileXlsx.ArraySheet();

                objIndex = new RawIndex();
 
                foreach (SheetXlsx objSheet in arrSheet)
                {
                    objRawTable = await objSheet.ParseAsync<T>(parGetTitle, parGetType, parMaxStrLen);

                    if (objRawTable != null)
                    {
                        objIndex.Add(objRawTable);
                    }
                }
                arrReturn = objIndex.ArrayOf<T>();
            }
            catch (Exception objException)
            {
                arrReturn = null;
                GearModelCore.ShowException(objException, Name, "ExcelBook");
            }

            return arrReturn;
        }

        /// <summary>
        /// Parses only the first sheet. A workbook with no sheets is reported and gives null.
        /// </summary>
        public T ExcelSheet<T>(bool parGetTitle, bool parGetType, int parMaxStrLen) where T : RawTable
        {
            T objRawTable;
            try
            {
                objRawTable = ndFileXlsx.ArraySheet()[0].Parse<T>(parGetTitle, parGetType, parMaxStrLen);
            }
            catch (Exception objException)
            {
                objRawTable = null;
                GearModelCore.ShowException(objException, Name, "ExcelSheet");
            }

            return objRawTable;
        }

        /// <summary>
        /// Synchronous form that keeps one slot per sheet, so a sheet that parses to null leaves
        /// null at its position.
        /// </summary>
        public T[] ExcelBook<T>(bool parGetTitle, bool parGetType, int parMaxStrLen) where T : RawTable
        {
            int intIndex = -1;
            T[] arrRawTable;

            try
            {
                SheetXlsx[] arrSheet = ndFileXlsx.ArraySheet();

                arrRawTable = new T[arrSheet.Length];

                foreach (SheetXlsx objSheet in arrSheet)
                {
                    arrRawTable[++intIndex] = objSheet.Parse<T>(parGetTitle, parGetType, parMaxStrLen);
                }
            }
            catch (Exception objException)
            {
                arrRawTable = null;
                GearModelCore.ShowException(objException, Name, "ExcelBook");
            }

            return arrRawTable;
        }

        void InitExcel(FileLauncher parLauncher)
        {
            RawXml objRawXml = parLauncher.ndInterop.GetFileXml();

            ndFileXlsx.Initialize(objRawXml["SectorNumFmt"]);
        }

        public TableImport(FileLauncher parLauncher, ZipFileXlsx parFileExcel)
        {
            ndFileXlsx = parFileExcel;
            InitExcel(parLauncher);
        }

        public TableImport(FileLauncher parLauncher, string parFileName)
        {
            // The extension is stored lowercased, and the zip reader opens the same file name.
            atFileType = GearPath.FileExtension(parFileName).ToLower();
            ndFileXlsx = new ZipFileXlsx(parFileName);

            InitExcel(parLauncher);
        }
    }
}
