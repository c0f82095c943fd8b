/*
 * Wraps a DataView over a RawTable's DataTable so its rows can be filtered and sorted with
 * DataView expressions. The rows can be read as RawRow objects or typed objects, or copied into
 * new RawTables. The public ParseTable overloads end in the private ParseTable(DataTable,
 * SectorField), which carries the source's root sector, key values, primary key columns and edge
 * SQL link over to the copy. The public overloads other than ParseTable() build a fresh view over
 * the whole table. The view's own filter and sort therefore reach only ParseTable(), the internal
 * overloads, the indexer and ArrayNode.
 */
using System ;
using System.Data ;

using SOLLALIX.Model_Core ;
using SOLLALIX.Model_AppXml ;
using SOLLALIX.Model_Command ;
using SOLLALIX.Model_Collection ;
using SOLLALIX.Model_Const ;

namespace SOLLALIX.Axis_Data
{
    public class RawDataView
    {
        private const String Name = "RawDataView" ;
        //
        private RawTable ndRawTable = null ;
        private DataView fwDataView ;
        //
        //External Set/Get
        public RawRow this[Int32 index]
        {
            // The index counts rows in the view's current filter and sort order. Each access wraps
            // the row in a new RawRow.
            get
            {
                return new RawRow(fwDataView[index].Row, false) ;
            }
        }
        //Internal Set/Get
        private DataTable fwDataTable { get { return fwDataView.Table ; } }
        //Atribut
        public Int32 atWhereOrderByLength { get { return atWhere.Length + atOrderBy.Length ; } }
        /// <summary>
        /// A DataView RowFilter expression; setting it re-filters the view at once, which
        /// ArrayNode(String) relies on when it swaps the filter for one call.
        /// </summary>
        public String atWhere
        {
            get { return fwDataView.RowFilter ; }
            set { fwDataView.RowFilter = value ; }
        }
        public String atOrderBy
        {
            get { return fwDataView.Sort ; }
            set { fwDataView.Sort = value ; }
        }
        /// <summary>
        /// -1 when the view has no rows.
        /// </summary>
        public Int32 atLastRowIndex { get { return fwDataView.Count - 1 ; } }
        public Int32 ndCount { get { return fwDataView.Count ; } }
        //Internal Function
        internal RawTable ParseTable(String parTableName, Boolean parDistinct, String[] parKey)
        {
            return new RawTable(fwDataView.ToTable(parTableName, parDistinct, parKey)) ;
        }
        internal RawTable ParseTable(String parTableName, Boolean parDistinct, String parKeyList)
        {
            // The whole key list is passed as a single column name, without splitting.
            return new RawTable(fwDataView.ToTable(parTableName, parDistinct, new String[] { parKeyList })) ;
        }
        internal RawTable ParseTable(String parTableName, Boolean parDistinct)
        {
            // An empty column array makes ToTable copy every column.
            return new RawTable(fwDataView.ToTable(parTableName, parDistinct, new String[] { })) ;
        }
        /// <summary>
        /// The columns are the field sector's keys, chosen by visibility. Returns null on failure.
        /// </summary>
        public RawTable ParseTable(sollalix_Visible parVisible, String parWhere, String parOrderBy)
        {
            RawTable retValue ;
            try
            {
                String[] vlKey = ndRawTable.scField.ArrayKey(parVisible) ;
                retValue = ParseTable(vlKey, parWhere, parOrderBy) ;
            }
            catch (Exception ex)
            {
                retValue = null ;
                GearModelCore.ShowException(ex, Name, "ParseTable") ;
            }
            return retValue ;
        }
        public RawTable ParseTable()
        {
            // Copies every column and the rows the view currently shows. A null field sector on
            // the source is passed on as null.
            return ParseTable(fwDataView.ToTable(), ndRawTable.scField?.Duplicate()) ;
        }
        public RawTable ParseTable(Boolean parDistinct, String parKeyList)
        {
            // Splits the comma list into column names and copies those columns from the
            // unfiltered, unsorted table.
            return ParseTable(parDistinct, GearAux.CommaSplit(parKeyList, true), "", "") ;
        }
        /// <summary>
        /// A list that is "*" once trimmed copies every column of the filtered, sorted rows with a
        /// duplicate of the full field sector. Any other list is split and passed to the String[]
        /// overload.
        /// </summary>
        public RawTable ParseTable(String parKeyList, String parWhere, String parOrderBy)
        {
            RawTable retValue ;
            try
            {
                DataView vlView = CreateView(fwDataTable, parWhere, parOrderBy) ;
                if (parKeyList.Trim().Equals("*"))
                {
                    DataTable vlTable = vlView.ToTable(ndRawTable.atName) ;
                    SectorField vlScField = ndRawTable.scField.Duplicate() ;
                    retValue = ParseTable(vlTable, vlScField) ;
                }
                else
                {
                    retValue = ParseTable(GearAux.SyntaxSplit(parKeyList, true), parWhere, parOrderBy) ;
                }
            }
            catch (Exception ex)
            {
                retValue = null ;
                GearModelCore.ShowException(ex, Name, "ParseTable") ;
            }
            return retValue ;
        }
        public RawTable ParseTable(String[] parKey, String parWhere, String parOrderBy)
        {
            return ParseTable(false, parKey, parWhere, parOrderBy) ;
        }
        /// <summary>
        /// The field nodes are narrowed to the same parKey columns, so the new table's metadata
        /// matches its columns. With parDistinct true, rows that repeat the same values in those
        /// columns appear once.
        /// </summary>
        public RawTable ParseTable(Boolean parDistinct, String[] parKey, String parWhere, String parOrderBy)
        {
            RawTable retValue ;
            try
            {
                DataTable vlTable = CreateView(fwDataTable, parWhere, parOrderBy).ToTable(ndRawTable.atName, parDistinct, parKey) ;
                SectorField vlScField = new SectorField(ndRawTable.scField.Duplicate().ArrayNode(parKey)) ;
                retValue = ParseTable(vlTable, vlScField) ;
            }
            catch (Exception ex)
            {
                retValue = null ;
                GearModelCore.ShowException(ex, Name, "ParseTable") ;
            }
            return retValue ;
        }
        /// <summary>
        /// Primary key names are copied even when the projection dropped those columns. Key values
        /// are duplicated, scRoot is assigned directly, and the edge link is set only when the
        /// source has one.
        /// </summary>
        private RawTable ParseTable(DataTable parTable, SectorField parScField)
        {
            RawTable retValue ;
            try
            {
                retValue = new RawTable(parTable) ;
                retValue.SetField(parScField) ;
                retValue.scRoot = ndRawTable.scRoot ;
                retValue.ndKeyValue = ndRawTable.ndKeyValue.Duplicate() ;
                retValue.scPrimaryKey.Add(ndRawTable.scPrimaryKey.ArrayKey()) ;
                //
                if (ndRawTable.ndEdgeSql != null) { retValue.SetDataEdge(ndRawTable.ndEdgeSql) ; }
            }
            catch (Exception ex)
            {
                retValue = null ;
                GearModelCore.ShowException(ex, Name, "ParseTable") ;
            }
            return retValue ;
        }
        public T[] ArrayNode<T>()
        {
            return ArrayNode<T>(null) ;
        }
        /// <summary>
        /// A null filter reads rows under the current filter; any other value replaces it for this
        /// call only. Each row is converted through GearReflection.CreateRawRow&lt;T&gt;. Returns
        /// null on failure.
        /// </summary>
        public T[] ArrayNode<T>(String parWhere)
        {
            Int32 vlCounter = -1 ;
            T[] retValue ;
            try
            {
                RawRow[] vlRow = (parWhere == null ? ArrayNode() : ArrayNode(parWhere)) ;
                retValue = new T[vlRow.Length] ;
                foreach (RawRow item in vlRow)
                {
                    retValue[++vlCounter] = GearReflection.CreateRawRow<T>(item) ;
                }
            }
            catch (Exception ex)
            {
                retValue = null ;
                GearModelCore.ShowException(ex, Name, "ArrayNode") ;
            }
            return retValue ;
        }
        /// <summary>
        /// The earlier filter is restored in finally, so the view keeps its own filter even when
        /// reading fails.
        /// </summary>
        public RawRow[] ArrayNode(String parWhere)
        {
            RawRow[] retValue ;
            String vlWhere = String.Empty ;
            try
            {
                vlWhere = atWhere ;
                atWhere = parWhere ;
                retValue = ArrayNode() ;
            }
            catch (Exception ex)
            {
                retValue = null ;
                GearModelCore.ShowException(ex, Name, "ArrayNode") ;
            }
            finally
            {
                atWhere = vlWhere ;
            }
            return retValue ;
        }
        public RawRow[] ArrayNode(Int32 parStart, Int32 parLength)
        {
            RawIndex vlIndex = new RawIndex() ;
            // A start of -1 means the last row.
            if (parStart == -1) { parStart = atLastRowIndex ; }
            // A negative length counts back from the end. With 10 rows and start 2, a length of -1
            // becomes 8 and reads rows 2 to 9, while -2 becomes 7 and stops before row 9.
            if (parLength < 0) { parLength = parLength + ndCount - parStart + 1 ; }
            // The end is clamped to ndCount. With 10 rows, start 8 and length 5 the end becomes 10,
            // so the loop runs rows 8 and 9. Otherwise the end is start + length.
            if (parStart + parLength > ndCount) { parLength = ndCount ; } else { parLength = parStart + parLength ; }
            for (Int32 i = parStart; i < parLength; i = i + 1) { vlIndex.Add(this[i]) ; }
            return vlIndex.ArrayOf<RawRow>() ;
        }
        public RawRow[] ArrayNode()
        {
            Int32 vlCounter = -1 ;
            RawRow[] retValue ;
            try
            {
                retValue = new RawRow[fwDataView.Count] ;
                foreach (DataRowView item in fwDataView)
                {
                    retValue[++vlCounter] = new RawRow(item.Row) ;
                }
            }
            catch (Exception ex)
            {
                retValue = null ;
                GearModelCore.ShowException(ex, Name, "ArrayNode") ;
            }
            return retValue ;
        }
        /// <summary>
        /// DataView.Find searches the sort key columns, so atOrderBy must be set. It returns the
        /// view index, or -1 when no row matches.
        /// </summary>
        public Int32 Find(Object parValue) { return fwDataView.Find(parValue) ; }
        /// <summary>
        /// Unlike the indexer, this indexes the table's own rows and ignores the view's filter and
        /// sort.
        /// </summary>
        internal RawRow ByRowIndex(Int32 parRowIndex)
        {
            return new RawRow(fwDataView.Table.Rows[parRowIndex], false) ;
        }
        private DataView CreateView(DataTable parTable, String parWhere, String parOrderBy)
        {
            // CurrentRows leaves out deleted rows and shows the current values of modified ones.
            return new DataView(parTable, parWhere, parOrderBy, DataViewRowState.CurrentRows) ;
        }
        /// <summary>
        /// Chains to the full constructor with no filter and no sort.
        /// </summary>
        public RawDataView(RawTable parRawTable) : this(parRawTable, "", "")
        {
            ndRawTable = parRawTable ;
        }
        public RawDataView(RawTable parRawTable, String parWhere, String parOrderBy)
        {
            ndRawTable = parRawTable ;
            fwDataView = CreateView(ndRawTable.fwDataTable, parWhere, parOrderBy) ;
        }
        /// <summary>
        /// Drops references only and does not close the RawTable. Members that read the view throw
        /// NullReferenceException afterwards.
        /// </summary>
        internal virtual void Close()
        {
            ndRawTable = null ;
            fwDataView = null ;
        }
    }
}
