/*
 * Runs paged web searches through the Google Custom Search JSON API and returns the hits as an
 * in-memory table of Title, Link and Snippet rows. Progress of each named search is kept in a
 * private bookkeeping table, one row per search, so repeated calls with the same name resume where
 * the last call stopped. The public GoogleSearch first loads or creates that row through
 * LoadSearchFields, which must run before the atSearchName, atStart and atTotalResults properties
 * are touched. It then fetches pages with the private GoogleSearch overload until the requested
 * row count or the reported total is reached, and finally writes the new start offset back.
 */
using System;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Axis_Data
{
    // Biblioteca para Google Search

    public class EdgeGoogleSearch : EdgeHttp
    {
        private const string Name = "EdgeGoogleSearch";
        /// <summary>
        /// One row per search holding SearchName, Start and TotalResults, built by Init and ordered
        /// by SearchName so LoadSearchFields can find a search by name.
        /// </summary>
        private RawTable ndRawTable;
        /// <summary>
        /// Row of the search currently being run; chosen by LoadSearchFields and read and written
        /// through the three properties below, which throw while it is null.
        /// </summary>
        private RawRow ndSearchRow;

        // Constants
        internal const string c_id = "EdgeSqlGoogle";
        private const string cnstApiKey = "YOUR_API_KEY";
        private const string cnstSearchEngineId = "YOUR_SEARCH_ENGINE_ID";
        /// <summary>
        /// Filled by string.Format in the private GoogleSearch: {0} key, {1} engine id, {2}
        /// one-based index of the first result, {3} the escaped query text.
        /// </summary>
        private const string cnstGoogleUrl = "https://www.googleapis.com/customsearch/v1?" +
                                              "key={0}&cx={1}&start={2}&q={3}";

        private string atSearchName
        {
            get {return ndSearchRow.ValueStr("SearchName"); }
            set { ndSearchRow["SearchName"] = value; }
        }

        private int atStart
        {
            get { return ndSearchRow.ValueInt("Start"); }
            set { ndSearchRow["Start"] = value; }
        }

        private int atTotalResults
        {
            get { return ndSearchRow.ValueInt("TotalResults"); }
            set { ndSearchRow["TotalResults"] = value; }
        }

        // Métodos
        public RawTable GoogleSearch(string parTable, string parSearchText, int parMaxDataRows)
        {
            int ptResultNumber = 1;
            try 
            {
                if (LoadSearchFields(parTable) == false)
                    return null;

                // Start counts results already returned, so the next one-based index is Start + 1;
                // for example Start 20 resumes at result 21.
                ptResultNumber += atStart;
                // Once a total is known, a search whose next index is past it is exhausted: with
                // 20 total results and Start 20, index 21 makes the call return null without a
                // request.
                if (atTotalResults > 0)
                    if (atTotalResults < ptResultNumber)
                        return null;

                // If this request fails the helper returns null, the indexer below then throws,
                // and the outer catch returns null.
                RawXml qrSearch = GoogleSearch(parSearchText, ptResultNumber);
                RawXml qrSearchInfo = qrSearch["searchInformation"];
                atTotalResults = qrSearchInfo.ValueInt("totalResults");
                // Exclusive upper bound for ptResultNumber: starting at 1 with 25 rows asked and
                // 100 total gives 26; with 18 total it gives 19, so the loop stops after the last
                // result.
                int ptMaxResults = (ptResultNumber + parMaxDataRows <= atTotalResults) 
                                    ? ptResultNumber + parMaxDataRows : atTotalResults + 1;

                RawTable rtSearch = CreateSearchTable(atSearchName);
                // The bound is checked only between pages, so every item of a fetched page is
                // added; an empty items list also ends the loop.
                while (ptResultNumber < ptMaxResults)
                {
                    RawXml[] rtItens = qrSearch.SectorOf<RawXml>("items", "").ArrayOf<RawXml>();
                    if (rtItens.Length == 0)
                        break;
                    foreach (RawXml argItem in rtItens)
                    {
                        RawRow qrData  = rtSearch.scRow.Create();
                        qrData["Title"]   = argItem.ValueStr("title");
                        qrData["Link"]    = argItem.ValueStr("link");
                        qrData["Snippet"] = argItem.ValueStr("snippet");
                        qrData.SaveRow();
                        // Counts items so the next request starts right after the last one added.
                        ptResultNumber ++;
                    }

                    if (ptResultNumber < ptMaxResults)
                        qrSearch = GoogleSearch(parSearchText, ptResultNumber);
                }

                // Stores how many results have been consumed: after results 1 to 30 Start becomes
                // 30 and the next call begins at 31.
                atStart = ptResultNumber - 1;
                return rtSearch;
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "GoogleSearch");
                return null;
            }
        }

        private RawXml GoogleSearch(string parSearchText, int parStart)
        {
            try 
            {
                // Query text is percent-escaped for the URL; a null text becomes an empty query.
                string cnstGoogleUrlComplete = string.Format(cnstGoogleUrl, cnstApiKey,
                                                             cnstSearchEngineId, parStart,
                                                             Uri.EscapeDataString(parSearchText ?? ""));
                // GetJSon comes from the EdgeHttp base and returns the reply as a RawXml tree.
                RawXml qrJSon = GetJSon(cnstGoogleUrlComplete);
                return qrJSon;
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "GoogleSearch");
                return null;
            }
        }

        private RawTable CreateSearchTable(string parSearchName)
        {
            try 
            {
                SectorField scSearch = new SectorField();
                scSearch.Add("Title");
                scSearch.Add("Link");
                scSearch.Add("Snippet");
                return new RawTable(parSearchName, scSearch);
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "CreateSearchTable");
                return null;
            }
        }

        private bool LoadSearchFields(string parSearchName)
        {
            bool retValue = false;
            try 
            {
                // "(new)" creates a fresh search row named from the table's row count formatted to
                // four digits, such as Search_0003 for a count of 3, with Start and TotalResults
                // at zero.
                if (parSearchName == "(new)") {
                    ndSearchRow = ndRawTable.scRow.Create();
                    atSearchName = "Search_" + ndRawTable.scRow.ndCount.ToString("0000");
                    atStart = 0;
                    atTotalResults = 0;
                    ndSearchRow.SaveRow();
                } else {
                    // Otherwise the name is looked up in the viewer, which Init orders by
                    // SearchName, and the found index selects the row.
                    int ptIndex = ndRawTable.ndViewer.Find(parSearchName);
                    ndSearchRow = ndRawTable[ptIndex];
                }

                // False only when an exception was raised and shown.
                retValue = true;
            }
            catch (Exception fnEx)
            {
                GearModelCore.ShowException(fnEx, Name, "LoadSearchFields");
            }

            return retValue;
        }

        // Zona de "Construtor e Destrutor"
        private void Init()
        {
            ndRawTable = new RawTable("GoogleSearchTable");
            ndRawTable.scColumn.Add("SearchName");
            ndRawTable.scColumn.Add("Start", sollalix_DataType.Integer);
            ndRawTable.scColumn.Add("TotalResults", sollalix_DataType.Integer);
            // Sorting by SearchName backs the Find used in LoadSearchFields.
            ndRawTable.ndViewer.atOrderBy = "SearchName";
          }

        public EdgeGoogleSearch(FileUser parUser): base("", "en", parUser) { Init(); }

        public override void Close()
        {
            ndRawTable?.Close();
            ndRawTable = null;

            base.Close();
        }
    }
}
