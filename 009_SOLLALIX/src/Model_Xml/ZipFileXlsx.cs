/*
 * Reader for an xlsx workbook opened as a zip archive. Initialize must run first: it parses
 * workbook.xml, sharedStrings.xml, styles.xml and the workbook relationships. It keys sheets by
 * r:id and worksheet relationships by Id, and adds the file's custom number formats to ndFmt.
 * ArraySheet then builds one SheetXlsx per worksheet relationship in numeric rId order, passing
 * each one the shared strings, styles and format list.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Xml
{
    public class ZipFileXlsx : RawZipFile
    {
        #region declaration

        const string Name = "ZipFileXlsx";
        private RawXml ndWorkbook;
        private RawXml ndSST;
        private RawXml ndStyle;
        private SectorNode scRelSheet;
        /// <summary>
        /// Number formats keyed by numFmtId, starting from the caller's NodeNumFmt list and
        /// extended by CustomFmt.
        /// </summary>
        private RawKeyValue ndFmt;
        private SectorNode scSheet;

        #endregion
        #region private

        public SheetXlsx[] ArraySheet()
        {
            int count = -1;
            int[] ar;
            string tg, name;

            string[] ndId;
            SheetXlsx[] arRet;

            try
            {
                // it's sort by id  > rId=1/2/3...
                ndId = scRelSheet.ArrayKey();          // rId1   rId2
                // Key order is not relied on, so the ids are reduced to their numbers:
                // rId1;rId10;rId2 becomes 1;10;2.
                ndId = GearAux.SyntaxSplit(string.Join(";", ndId).Replace("rId", ""), true);    // 1  2

                ar = new int[ndId.Length];             // sort for match index
                foreach (string sVal in ndId) { ar[++count] = GearBase.ParseInt(sVal); }
                // The sort is numeric, so 1, 10, 2 ends up as 1, 2, 10 and sheet 10 follows sheet
                // 2, unlike in a string sort.
                Array.Sort(ar);

                count = -1;
                foreach (int val in ar) { ndId[++count] = "rId" + val.ToString(); }  // 1 2 3 

                count = -1;
                arRet = new SheetXlsx[ndId.Length];
                foreach (string iditem in ndId)
                {
                    tg = SheetTarget(iditem);
                    name = SheetName(iditem);
                    // Target is relative to the xl folder, e.g. worksheets/sheet1.xml becomes
                    // xl/worksheets/sheet1.xml; the name comes from the workbook sheet that shares
                    // this rId.
                    arRet[++count] = new SheetXlsx(ValueXml("xl/" + tg), name, ndSST, ndStyle, ndFmt);
                }
            }
            catch (Exception ex)
            {
                // Any failure discards the whole array, so one bad sheet gives null for all of
                // them.
                arRet = null;
                Model_Core.GearModelCore.ShowException(ex, Name, nameof(ArraySheet));
            }

            return arRet;
        }

        private string SheetName(int index)
        {
            return scSheet.ValueAs<RawXml>(index).ValueStr("name");
        }

        private string SheetName(string parName)
        {
            return scSheet.ValueAs<RawXml>(parName).ValueStr("name");
        }

        private string SheetTarget(int index)
        {
            return scRelSheet.ValueAs<RawXml>(index).ValueStr("Target");
        }

        private string SheetTarget(string parName)
        {
            return scRelSheet.ValueAs<RawXml>(parName).ValueStr("Target");
        }

        // insert: custom formats
        private bool CustomFmt()
        {
            bool bRet = false;

            try
            {
                // A file with no numFmts element uses only the caller's formats, and that counts
                // as success.
                if (ndStyle["numFmts"] == null) { return true; }

                SectorNode sct = ndStyle["numFmts"].SectorOf<RawXml>("numFmt", "numFmtId");
                foreach (string key in sct.ArrayKey()) { ndFmt.Add(key, sct.Value(key)); }

                bRet = true;
            }
            catch (Exception err)
            {
                Model_Core.GearModelCore.ShowException(err, Name, nameof(CustomFmt));
            }

            return bRet;
        }

        #endregion
        #region public

        public bool Initialize(RawXml parFmtList)
        {
            bool bRet = false;

            try
            {
                // This must come before CustomFmt, which adds to this collection.
                ndFmt = parFmtList.SectorOf<RawXml>("NodeNumFmt", "numFmtId", "");
                ndWorkbook = ValueXml("xl/workbook.xml");
                ndSST = ValueXml("xl/sharedStrings.xml");
                ndStyle = ValueXml("xl/styles.xml");

                scSheet = ndWorkbook["sheets"].SectorOf<RawXml>("sheet", "r:id", "");

                RawXml nd = ValueXml(@"xl/_rels/workbook.xml.rels");
                // The Type condition restricts the relationships to worksheets, leaving out
                // styles, shared strings and other relationship kinds.
                scRelSheet = nd.SectorOf<RawXml>("Relationship", "Id", "Type='http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet'");

                // The return value is CustomFmt's result; a failure before that point returns
                // false.
                bRet = CustomFmt();
            }
            catch (Exception err)
            {
                Model_Core.GearModelCore.ShowException(err, Name, nameof(Initialize));
            }

            return bRet;
        }

        public ZipFileXlsx(System.IO.Stream parExcelStream) : base(parExcelStream) { }
        public ZipFileXlsx(string parExcelFile) : base(parExcelFile) { }

        public override void Close()
        {
            ndSST?.Close();
            ndSST = null;

            ndFmt = null;

            base.Close();
        }

        #endregion
    }
}
