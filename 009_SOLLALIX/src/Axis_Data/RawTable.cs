/*
 * Holds one table of data as a System.Data.DataTable plus sectors for columns, rows, fields and
 * primary keys, two or three filtered views, and a key-value bag that holds the table's settings.
 * Data arrives from an IEdgeSql source: a lake edge is read in memory through views, and any other
 * edge runs a select command. ReloadData, RefreshAsync and Calculate build a new table and then
 * pass it to Init. Init swaps in the new DataTable and rebuilds the sectors and views over it. The
 * row cursor and the state stamps live in the DataTable's ExtendedProperties, so they follow
 * whichever DataTable Init last installed. Settings such as the lock scenes and CanFilter are read
 * from ndKeyValue, so that bag must exist before they are touched.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Axis_Data
{
    /// <summary>
    /// Construction always ends in one of the Init overloads, and Close releases what they built.
    /// </summary>
    public class RawTable
    {
        /// <summary>
        /// Class label passed to GearModelCore.ShowException so reported errors name this type.
        /// </summary>
        private const string Name = "RawTable";
        /// <summary>
        /// Backing data; atName, atStateStruct, atStateData and atCurRowIndex all read it directly,
        /// so it must be set before any of them is used.
        /// </summary>
        protected internal DataTable fwDataTable;

        /// <summary>
        /// Keys into fwDataTable.ExtendedProperties; they are replaced along with the DataTable
        /// whenever Init installs another one.
        /// </summary>
        internal const string c_state_data = "state_data";
        internal const string c_state_struct = "state_struct";
        internal const string c_cur_row = "current_row";

        /// <summary>
        /// Indexes the row sector directly, bypassing the filtered views that ndCurRow goes
        /// through.
        /// </summary>
        public RawRow this[int index]
        {
            get { return scRow[index]; }
        }

        /// <summary>
        /// Resolves the master table by looking up the relation's first table name in scRoot; a
        /// table with no relation has no master and yields null.
        /// </summary>
        public RawTable ndMaster
        {
            get
            {
                RawTable retValue = null;

                if (ndRelation != null)
                {
                    retValue = scRoot[ndRelation.atTabName1];
                }

                return retValue;
            }
        }

        public SectorColumn scColumn
        {
            get;
            private set;
        }
        public RawKeyValue ndKeyValue
        {
            get;
            set;
        }
        public IEdgeSql ndEdgeSql
        {
            get;
            protected set;
        }
        protected NodeRelation ndRelation
        {
            get;
            set;
        }
        protected NodeTable ndTable
        {
            get;
            set;
        }
        public SectorRawTable scRoot
        {
            get;
            set;
        }
        public SectorPrimaryKey scPrimaryKey
        {
            get;
            private set;
        }
        public SectorDetail scDetail
        {
            get;
            protected set;
        }
        public SectorField scFilterQuery
        {
            get;
            set;
        }
        public SectorField scFilterData
        {
            get;
            set;
        }
        public SectorField scEdit
        {
            get;
            set;
        }
        public SectorField scField
        {
            get;
            private set;
        }
        public FileApplication ndFileApp
        {
            get;
            protected set;
        }
        //
        public string atName
        {
            get { return fwDataTable.TableName; }
            set { fwDataTable.TableName = value; }
        }
        /// <summary>
        /// Kept in the key-value bag; ndViewerCur consults it to decide whether the user view
        /// replaces the full view.
        /// </summary>
        public bool atCanFilter
        {
            get { return ndKeyValue.ValueBool("CanFilter"); }
            set { ndKeyValue["CanFilter"] = value; }
        }
        public sollalix_LockScene atSceneINS
        {
            get { return ndKeyValue.ValueEnum<sollalix_LockScene>("SceneINS"); }
            set { ndKeyValue["SceneINS"] = value; }
        }
        public sollalix_LockScene atSceneUPD
        {
            get { return ndKeyValue.ValueEnum<sollalix_LockScene>("SceneUPD"); }
            set { ndKeyValue["SceneUPD"] = value; }
        }
        public sollalix_LockScene atSceneDEL
        {
            get { return ndKeyValue.ValueEnum<sollalix_LockScene>("SceneDEL"); }
            set { ndKeyValue["SceneDEL"] = value; }
        }
        /// <summary>
        /// Written only by SetDataEdge, which derives it from the edge type.
        /// </summary>
        public sollalix_TableSource atContentType
        {
            get { return ndKeyValue.ValueEnum<sollalix_TableSource>("ContentType"); }
            private set { ndKeyValue["ContentType"] = value; }
        }
        /// <summary>
        /// Select list and source used by ReloadData and RefreshAsync; the adapter constructor
        /// fills dbFieldList when schema loading is requested.
        /// </summary>
        public string dbFieldList
        {
            get { return ndKeyValue.ValueStr("dbFieldList"); }
            set { ndKeyValue.SetValue("dbFieldList", value); }
        }
        public string dbTable
        {
            get { return ndKeyValue.ValueStr("dbTable"); }
            set { ndKeyValue.SetValue("dbTable", value); }
        }
        //
        public int atStateStruct
        {
            get { return (int)fwDataTable.ExtendedProperties[c_state_struct]; }
            set { fwDataTable.ExtendedProperties[c_state_struct] = value; }
        }
        /// <summary>
        /// Timestamp of the last data change, written through IncStateData by Init, ReloadData and
        /// RefreshAsync, and by ColumnRemove on the master table.
        /// </summary>
        public DateTime atStateData
        {
            get { return (DateTime)fwDataTable.ExtendedProperties[c_state_data]; }
            private set { fwDataTable.ExtendedProperties[c_state_data] = value; }
        }
        public string atOwnerScene
        {
            get { return ndKeyValue.ValueStr("OwnerScene"); }
            protected set { ndKeyValue["OwnerScene"] = value; }
        }
        /// <summary>
        /// True only for an exact, case-sensitive "Detail" value in the TableType key.
        /// </summary>
        public bool atIsDetail
        {
            get { return ndKeyValue.ValueStr("TableType") == "Detail"; }
        }
        public int atCurRowIndex
        {
            get { return (int)fwDataTable.ExtendedProperties[c_cur_row]; }
            set { fwDataTable.ExtendedProperties[c_cur_row] = value; }
        }
        /// <summary>
        /// Goes through CurViewerRow, so a stored index beyond the current view is clamped and an
        /// empty view yields a blank row.
        /// </summary>
        public virtual RawRow ndCurRow
        {
            get { return CurViewerRow(atCurRowIndex); }
        }
        public SectorRow scRow
        {
            get;
            private set;
        }
        /// <summary>
        /// Reads the row sector by its last index and does not consult any view.
        /// </summary>
        public RawRow ndLastRow
        {
            get { return this[scRow.atLastRowIndex]; }
        }
        //
        private RawRow ndRowNew
        {
            get;
            set;
        }
        //
        public RawRow ByRowIndex(int parRowIndex)
        {
            RawRow retValue = null;

            if (parRowIndex > scRow.atLastRowIndex)
            {
                retValue = scRow.Create(scField);
            }
            else
            {
                retValue = ndViewer.ByRowIndex(parRowIndex);
            }

            return retValue;
        }
        /// <summary>
        /// Clamps the requested row to the current view. With 3 rows, a request for 7 returns row
        /// 2. With 0 rows, the request becomes -2, which selects the cached blank row; a caller
        /// passing -2 directly gets the same blank row.
        /// </summary>
        public RawRow CurViewerRow(int parRow)
        {
            RawRow retValue;

            try
            {
                // Counts rows in the current view, which may be the user-filtered one, not in the
                // whole table.
                int theCount = ndViewerCur.ndCount;

                if (theCount == 0)
                {
                    parRow = -2;
                }
                else if (parRow > theCount - 1)
                {
                    parRow = theCount - 1;
                }

                if (parRow == -2)
                {
                    if (ndRowNew == null)
                    {
                        ndRowNew = scRow.Create(scField);
                    }
                    else
                    {
                        // A cached row that no longer reports atNewRow is replaced, so a row
                        // already in use is not handed out again as blank.
                        if (!ndRowNew.atNewRow)
                        {
                            ndRowNew = scRow.Create(scField);
                        }
                    }

                    retValue = ndRowNew;
                }
                else
                {
                    retValue = ndViewerCur[parRow];
                }
            }
            catch (Exception e)
            {
                // Errors are reported and turned into a null row, so callers must check the
                // result.
                retValue = null;
                GearModelCore.ShowException(e, Name, "CurViewerRow");
            }
            return retValue;
        }
        /// <summary>
        /// Returns the stamp it stored so callers can compare it with a stamp taken earlier.
        /// </summary>
        public DateTime IncStateData()
        {
            return atStateData = DateTime.Now;
        }
        //
        public RawDataView ndViewer
        {
            get;
            private set;
        }
        /// <summary>
        /// Rebuilt by Init, which also gives it the where and order-by passed in, so after a
        /// filtered reload it reflects that filter.
        /// </summary>
        protected RawDataView ndViewerFull
        {
            get;
            private set;
        }
        /// <summary>
        /// Not created by Init, so it survives a DataTable swap and stays null until a caller sets
        /// it.
        /// </summary>
        protected RawDataView ndViewerUser
        {
            get;
            set;
        }
        /// <summary>
        /// Uses the user view only when one is set and CanFilter is true; every other case falls
        /// back to the full view.
        /// </summary>
        public RawDataView ndViewerCur
        {
            get
            {
                RawDataView retValue;

                if (ndViewerUser == null)
                {
                    retValue = ndViewerFull;
                }
                else
                {
                    if (atCanFilter)
                    {
                        retValue = ndViewerUser;
                    }
                    else
                    {
                        retValue = ndViewerFull;
                    }
                }

                return retValue;
            }
        }
        //
        public bool ColumnRename(int parIndex, string parNewName)
        {
            bool retValue = false;

            try
            {
                scColumn[parIndex].atName = parNewName;
                scField.AlterName(parIndex, parNewName);
                retValue = true;
            }
            catch (Exception e)
            {
                GearModelCore.ShowException(e, Name, "ColumnRename");
            }
            return retValue;
        }
        /// <summary>
        /// The field is deleted even when no column carries the key. The master's stamp is then
        /// bumped so the master can see that the detail's structure changed.
        /// </summary>
        public bool ColumnRemove(string parKey)
        {
            bool retValue = false;

            try
            {
                if (scColumn.ExistKey(parKey))
                {
                    scColumn.Delete(parKey);
                }
                // Runs whether or not a matching column was found.
                scField.Delete(parKey);

                ndMaster?.IncStateData();
                retValue = true;
            }
            catch (Exception e)
            {
                GearModelCore.ShowException(e, Name, "ColumnRemove");
            }

            return retValue;
        }

        /// <summary>
        /// On a connected edge the query runs through SQL with the row limit and schema flag.
        /// Distinct is done by prefixing the list, so "A, B" becomes "DISTINCT A, B".
        /// </summary>
        public RawTable Select(bool parDistinct, string parFieldList, string parWhere, string parOrderBy, int parMaxRows, bool parSetSchema)
        {
            RawTable retValue;

            try
            {
                // Shared (lake) sources are filtered in memory through the field-list string
                // overload. parMaxRows and parSetSchema do not apply on this path.
                if (ndEdgeSql is EdgeSqlLake)
                {
                    retValue = Select(parDistinct, parFieldList, parWhere, parOrderBy);
                }
                else
                {
                    if (parDistinct)
                    {
                        parFieldList = "DISTINCT " + parFieldList;
                    }
                    retValue = ndEdgeSql.SelectCommand(parFieldList, atName, parWhere, parOrderBy, parMaxRows, parSetSchema);
                }
            }
            catch (Exception e)
            {
                retValue = null;
                GearModelCore.ShowException(e, Name, "Select");
            }

            return retValue;
        }
        /// <summary>
        /// Shorthand for a non-distinct, all-column, in-memory select over this table.
        /// </summary>
        public RawTable Select(string parWhere, string parOrderBy)
        {
            return Select(false, "*", parWhere, parOrderBy);
        }
        /// <summary>
        /// A list that trims to "*" leaves theColumns null, which the array overload treats as all
        /// columns. Anything else is split on commas with or without a following space, so "A, B,C"
        /// gives A, B and C.
        /// </summary>
        public RawTable Select(bool parDistinct, string parFieldList, string parWhere, string parOrderBy)
        {
            string[] theColumns = null;
            RawTable retValue;

            try
            {
                if (!parFieldList.Trim().Equals("*"))
                {
                    theColumns = parFieldList.Split(new string[] { ", ", "," }, 
                        StringSplitOptions.RemoveEmptyEntries);
                }
                retValue = Select(parDistinct, theColumns, parWhere, parOrderBy);
            }
            catch (Exception e)
            {
                retValue = null;
                GearModelCore.ShowException(e, Name, "Select");
            }
            return retValue;
        }
        /// <summary>
        /// Builds a view of this table with the given filter and sort, then copies it into a new
        /// table named after this one, keeping only parColumns when they are given.
        /// </summary>
        public RawTable Select(bool parDistinct, string[] parColumns, string parWhere, string parOrderBy)
        {
            RawTable retValue;

            try
            {
                RawDataView theData = new RawDataView(this, parWhere, parOrderBy);

                if (parColumns == null)
                {
                    retValue = theData.ParseTable(atName, parDistinct);
                }
                else
                {
                    retValue = theData.ParseTable(atName, parDistinct, parColumns);
                }
            }
            catch (Exception e)
            {
                retValue = null;
                GearModelCore.ShowException(e, Name, "Select");
            }
            return retValue;
        }
        //
        public bool ReloadData(string parWhere, string parOrderBy)
        {
            return ReloadData(true, parWhere, parOrderBy, GearConst.DbMaxRows) != null;
        }
        public RawTable ReloadData(bool parMerge, string parWhere, string parOrderBy)
        {
            return ReloadData(parMerge, parWhere, parOrderBy, GearConst.DbMaxRows);
        }
        /// <summary>
        /// Connected edges query the database, and lake edges parse a view in memory. With merge
        /// on, Init makes this table adopt the result's DataTable, so both objects then hold the
        /// same DataTable. A null parWhere on a connected edge throws here and is reported, giving
        /// null.
        /// </summary>
        private RawTable ReloadData(bool parMerge, string parWhere, string parOrderBy, int parMaxRecords)
        {
            bool theIsDetail;
            int theMaxRecords = -1;
            string theTableName;
            RawTable retValue = null;

            try
            {
                theIsDetail = atIsDetail;
                if (!(ndEdgeSql is EdgeSqlLake))
                {
                    // The row cap applies only to unfiltered loads; with a where clause
                    // theMaxRecords stays -1.
                    if (parWhere.Length == 0)
                    {
                        theMaxRecords = parMaxRecords;
                    }

                    if (theIsDetail)
                    {
                        // A detail table reloads through the table named by the relation's second
                        // name with merge off, passing the caller's cap unchanged.
                        retValue = scRoot[ndRelation.atTabName2];
                        retValue = retValue.ReloadData(false, parWhere, parOrderBy, parMaxRecords);
                    }
                    else
                    {
                        retValue = ndEdgeSql.SelectCommand(dbFieldList, dbTable, parWhere, parOrderBy, theMaxRecords, true);
                    }
                }
                else if (ndRelation != null)
                {
                    retValue = scRoot[ndRelation.atTabName2];
                    if (theIsDetail)
                    {
                        retValue = scRoot[ndRelation.atTabName2];
                        retValue = retValue.ndViewer.ParseTable("*", parWhere, parOrderBy);
                    }
                    else
                    {
                        retValue = ndViewer.ParseTable("*", parWhere, parOrderBy);
                    }
                }

                if (retValue != null)
                {
                    if (parMerge)
                    {
                        // Init takes the incoming DataTable's name along with its data, so the
                        // current name is saved and written back afterwards.
                        theTableName = atName;
                        Init(retValue.fwDataTable, parWhere, parOrderBy);
                        atName = theTableName;
                    }
                    // The stamp moves on any non-null result, including non-merged reloads that
                    // leave this table's data unchanged.
                    IncStateData();
                }
            }
            catch (Exception e)
            {
                retValue = null;
                GearModelCore.ShowException(e, Name, "ReloadData");
            }
            return retValue;
        }
        /// <summary>
        /// Always goes through the edge's async select, whatever the edge type, and then installs
        /// the result with Init. It returns false when the edge returns null or Init fails.
        /// </summary>
        public async Task<bool> RefreshAsync(string parWhere, string parOrderBy, int parMaxRecords)
        {
            bool retValue = false;

            try
            {
                RawTable theNewData = await ndEdgeSql.SelectCommandAsync(dbFieldList, dbTable, parWhere, parOrderBy,
                    parMaxRecords, true);
                if (theNewData != null)
                {
                    // The assignment records Init's result as the return value, and the stamp is
                    // bumped only on success.
                    if (retValue = Init(theNewData.fwDataTable, parWhere, parOrderBy))
                    {
                        IncStateData();
                    }
                }
            }
            catch (Exception e)
            {
                GearModelCore.ShowException(e, Name, "RefreshAsync");
            }
            return retValue;
        }
        //
        public RawTable Calculate(bool parCommit)
        {
            RawTable retValue;

            try
            {
                retValue = this;

                if (scField.ArrayCalc().Length == 0)
                {
                    return retValue;
                }

                retValue = Calculate();

                if (parCommit && retValue != null)
                {
                    if (!Init(retValue))
                    {
                        retValue = null;
                    }
                }
            }
            catch (Exception e)
            {
                retValue = null;
                GearModelCore.ShowException(e, Name, "Calculate");
            }
            return retValue;
        }
        /// <summary>
        /// Runs TableCalculate over a copy of ndViewer's rows, passing the keys of visible fields.
        /// It yields null if the calculator fails to initialise or to calculate.
        /// </summary>
        private RawTable Calculate()
        {
            RawTable retValue = null;

            try
            {
                // The copy is parsed from ndViewer, so only the rows visible through that view are
                // calculated.
                TableCalculate theCalc = new TableCalculate(ndViewer.ParseTable());
                if (!theCalc.Init())
                {
                    return retValue;
                }

                if (theCalc.Calculate(scField.ArrayKey(sollalix_Visible.Visible)))
                {
                    retValue = theCalc.ndRawTable;
                }
            }
            catch (Exception e)
            {
                retValue = null;
                GearModelCore.ShowException(e, Name, "Calculate");
            }
            return retValue;
        }
        //
        public string DetailWhere(int parRow, NodeRelation parRelation, string parWhere)
        {
            return string.Format("({0}) {1}",
                scPrimaryKey.Where(parRow, parRelation.ArrayFKey()), parWhere);
        }
        //
        public async Task<bool> NormalizeTableAsync()
        {
            return await GearAsync.WaitBool(NormalizeTable());
        }
        /// <summary>
        /// Strips accents and then special characters from the table name, normalizes each column,
        /// and rebuilds scField from the columns. The result is that of the last column only, so an
        /// empty column list returns false.
        /// </summary>
        public bool NormalizeTable()
        {
            bool retValue = false;

            try
            {
                atName = GearBase.RemoveSpecial(GearBase.RemoveAccents(atName));

                foreach (RawColumn theColumn in scColumn.ArrayNode())
                {
                    retValue = theColumn.NormalizeColumn();
                }

                scField = scColumn.ParseSector();
            }
            catch (Exception e)
            {
                GearModelCore.ShowException(e, Name, "NormalizeTable");
            }
            return retValue;
        }
        /// <summary>
        /// Passes this table to the reflection helper, which builds the requested type around it.
        /// </summary>
        protected T CreateForm<T>()
        {
            return GearReflection.CreateTypeT<T>(this);
        }
        //
        public RawTable Transpose(sollalix_DataType parDataType)
        {
            int theFieldCount;
            RawTable retValue;

            try
            {
                RawRow[] theLines;
                RawRow theNewRow;
                SectorField theScField = new SectorField();
                theScField.Add(scField[0].Duplicate());
                foreach (string theValue in scRow.ArrayValue<string>(0))
                {
                    // Numeric fields get the "N" format so numbers show with group separators.
                    NodeField theField = theScField.Add("Col" + theScField.ndCount, theValue, parDataType);
                    if (theField.IsNumeric())
                    {
                        theField.atFormat = "N";
                    }
                }

                // Every visible source field except the first becomes one output row (a hidden field,
                // such as the cube's total-row marker, stays out). theFieldCount is the
                // number of source rows plus one for the label column. For example, 3 rows give
                // output columns 0 to 3.
                NodeField[] theFields = scField.ArrayNode(1, -1);
                theLines = scRow.ArrayNode();
                theFieldCount = theLines.Length + 1;

                retValue = new RawTable("Transposed_" + atName, theScField);
                foreach (NodeField theField in theFields)
                {
                    if (!theField.IsFieldVisible(sollalix_Visible.Visible)) continue;
                    theNewRow = retValue.scRow.Create();
                    // Column 0 of each output row holds the source field's label. In String mode
                    // the cells hold each row's formatted text, otherwise its raw value read by
                    // field name.
                    theNewRow.SetValue(0, theField.atLabel);

                    for (int index = 1; index < theFieldCount; index++)
                    {
                        if (parDataType == sollalix_DataType.String)
                        {
                            theNewRow.SetValue(index, theLines[index - 1].FormatValue(theField));
                        }
                        else
                        {
                            theNewRow.SetValue(index, theLines[index - 1].Value(theField.atName));
                        }
                    }
                    // Each output row is saved before the next one is created.
                    theNewRow.SaveRow();
                }
                // The settings are carried over through ndKeyValue.Duplicate, but the edge and
                // root are not.
                retValue.ndKeyValue = ndKeyValue.Duplicate();
            }
            catch (Exception e)
            {
                retValue = null;
                GearModelCore.ShowException(e, Name, "Transpose");
            }
            return retValue;
        }
        /// <summary>
        /// Delegates to DataTable.Compute, which evaluates an aggregate over the rows matching the
        /// filter, for example "Sum(Qty)" over "Qty &gt; 0"; it returns DBNull when no row matches.
        /// </summary>
        public object Compute(string parExpression, string parFilter)
        {
            return fwDataTable.Compute(parExpression, parFilter);
        }
        /// <summary>
        /// Gives { "NodeTable": X }, where X is the row sector's JSON; the doubled braces are
        /// format escapes for literal braces.
        /// </summary>
        public string ParseJSon()
        {
            string retValue;

            try
            {
                retValue = string.Format("{{ \"{0}\": {1} }}", "NodeTable", scRow.ParseJSon());
            }
            catch (Exception e)
            {
                retValue = null;
                GearModelCore.ShowException(e, Name, "ParseJSon");
            }

            return retValue;
        }
        /// <summary>
        /// Serializes into a fresh SectorTable root node.
        /// </summary>
        public RawXml ParseXml()
        {
            return ParseXml(GearXml.ParseNodeName<SectorTable>("SectorTable"));
        }
        /// <summary>
        /// Builds scField from the columns if it is missing. Primary keys are joined with
        /// semicolons, so ID and Code become "ID;Code". The optional edit and filter sectors are
        /// copied only when set. The node is added to parRoot only after the rows are written, and
        /// a failed key-value copy returns null without adding it.
        /// </summary>
        public RawXml ParseXml(SectorTable parRoot)
        {
            NodeTable retValue;

            try
            {
                if (scField == null)
                {
                    scField = scColumn.ParseSector();
                    scField.ndRawTable = this;
                }
                retValue = parRoot.NodeCreate();

                retValue.atName = atName;
                retValue.atPrimaryKey = string.Join(";", scPrimaryKey.ArrayKey());
                retValue.scField = scField;

                if (!RawXml.SetscKeyValue(retValue.scKeyValue, ndKeyValue))
                {
                    return null;
                }

                if (scEdit != null)
                {
                    retValue.scEdit = scEdit;
                }
                if (scFilterData != null)
                {
                    retValue.scFilterData = scFilterData;
                }
                if (scFilterQuery != null)
                {
                    retValue.scFilterQuery = scFilterQuery;
                }
                scRow.ParseXml(retValue);
                parRoot.Add(retValue);
            }
            catch (Exception e)
            {
                retValue = null;
                GearModelCore.ShowException(e, Name, "ParseXml");
            }
            return retValue;
        }
        //
        public bool SetDataEdge(IEdgeSql parEdgeSql)
        {
            bool retValue = false;

            try
            {
                atContentType = parEdgeSql is EdgeSqlLake ?
                    sollalix_TableSource.Shared : sollalix_TableSource.Connected;
                ndEdgeSql = parEdgeSql;
                retValue = true;
            }
            catch (Exception e)
            {
                GearModelCore.ShowException(e, Name, "SetDataEdge");
            }
            return retValue;
        }
        /// <summary>
        /// Null is accepted and clears the sector; otherwise the sector is pointed back at this
        /// table.
        /// </summary>
        public void SetField(SectorField parScField)
        {
            scField = parScField;
            if (parScField != null)
            {
                scField.ndRawTable = this;
            }
        }
        //
        private bool CreateKeyValue(IKeyValue parUpdate)
        {
            bool retValue = false;

            try
            {
                ndKeyValue = new RawKeyValue();
                // All three lock scenes start at NoLock and filtering starts
                // enabled. After that, parUpdate overwrites any keys it carries.
                atSceneDEL = atSceneUPD = atSceneINS = sollalix_LockScene.NoLock;
                atCanFilter = true;
                if (parUpdate != null)
                {
                    ndKeyValue.Update(parUpdate, parUpdate.ArrayKey());
                }

                retValue = true;
            }
            catch (Exception e)
            {
                GearModelCore.ShowException(e, Name, "CreateKeyValue");
            }
            return retValue;
        }
        /// <summary>
        /// Loads a table from its XML node. Columns are added the first time and altered to match
        /// on a table that already has some. The field sector, primary keys and settings follow,
        /// and the rows are loaded last. The result reflects only the row load, because
        /// CreateKeyValue's outcome is ignored.
        /// </summary>
        private bool Init(NodeTable parNodeTable)
        {
            bool retValue = false;
            RawKeyValue theUpdate = null;

            try
            {
                ndTable = parNodeTable;
                ndRelation = parNodeTable.ndRelation;

                if (scColumn.ndCount == 0)
                {
                    if (!scColumn.Add(parNodeTable.scField)) return retValue;
                }
                else
                {
                    if (!scColumn.AlterSector(parNodeTable.scField)) return retValue;
                }

                // The sector is taken as a Duplicate rather than the node's own instance, and is
                // then pointed at this table.
                scField = parNodeTable.scField.Duplicate();
                scField.ndRawTable = this;
                scPrimaryKey.Add(parNodeTable.atPrimaryKey);
                if (parNodeTable.scKeyValue != null)
                {
                    theUpdate = RawXml.GetscKeyValue(parNodeTable.scKeyValue, "NodeKeyValue");
                }
                CreateKeyValue(theUpdate);
                //
                retValue = scRow.AddXml(parNodeTable.ndRawSectorRow);
            }
            catch (Exception e)
            {
                GearModelCore.ShowException(e, Name, "Init");
            }
            return retValue;
        }
        //
        // -----    Init Table with values   
        protected internal bool Init(RawTable parDataTable)
        {
            return Init(parDataTable, null, null);
        }
        /// <summary>
        /// Installs the other table's DataTable instance together with its own field sector and
        /// key-value bag, not copies of them. Because scField is pointed back at this table, the
        /// source's sector now refers here too. A fresh bag is made only when neither table has
        /// one.
        /// </summary>
        protected bool Init(RawTable parRawTable, string parWhere, string parOrderBy)
        {
            bool retValue = false;

            try
            {
                if (!Init(parRawTable.fwDataTable, parWhere, parOrderBy))
                {
                    return retValue;
                }

                if (parRawTable.scField != null)
                {
                    scField = parRawTable.scField;
                    scField.ndRawTable = this;
                }

                if (parRawTable.ndKeyValue != null)
                {
                    ndKeyValue = parRawTable.ndKeyValue;
                }
                else if (ndKeyValue == null)
                {
                    if (!CreateKeyValue(null))
                    {
                        return retValue;
                    }
                }
                if (parRawTable.ndEdgeSql != null)
                {
                    SetDataEdge(parRawTable.ndEdgeSql);
                }
                if (parRawTable.scRoot != null)
                {
                    scRoot = parRawTable.scRoot;
                }

                retValue = true;
            }
            catch (Exception e)
            {
                GearModelCore.ShowException(e, Name, "Init");
            }
            return retValue;
        }
        //
        internal bool Init(DataTable parDataTable)
        {
            return Init(parDataTable, null, null);
        }
        /// <summary>
        /// Installs the DataTable, stamps it, resets the structure state, and builds new column,
        /// row and key sectors and both views over it. The filter and order reach the full view
        /// only when at least one is non-empty. scField, ndKeyValue and ndViewerUser are not
        /// touched, and the result is always true.
        /// </summary>
        internal bool Init(DataTable parDataTable, string parWhere, string parOrderBy)
        {
            fwDataTable = parDataTable;
            IncStateData();
            atStateStruct = 0;
            scColumn = new SectorColumn(this);
            scRow = new SectorRow(this);
            scPrimaryKey = new SectorPrimaryKey(this);
            ndViewer = new RawDataView(this);
            ndViewerFull = new RawDataView(this);
            if (GearAux.Length(parWhere) + GearAux.Length(parOrderBy) > 0)
            {
                ndViewerFull.atWhere = parWhere;
                ndViewerFull.atOrderBy = parOrderBy;
            }
            return true;
        }
        //
        public RawTable Duplicate()
        {
            RawTable retValue;

            try
            {
                retValue = new RawTable(fwDataTable.Copy())
                {
                    ndKeyValue = ndKeyValue.Duplicate(),
                    scField = scField.Duplicate(),
                    ndEdgeSql = ndEdgeSql
                };
            }
            catch (Exception e)
            {
                retValue = null;
                GearModelCore.ShowException(e, Name, "Duplicate");
            }

            return retValue;
        }

        //
        // -----    Construction  -----------------------------------
        //
        public RawTable(NodeTable parNodeTable)
            : this(parNodeTable.atName)
        {
            Init(parNodeTable);
        }

        /// <summary>
        /// Adopts the existing table's data and then applies the node's columns, keys, settings and
        /// rows on top.
        /// </summary>
        public RawTable(RawTable parRawTable, NodeTable parNodeTable)
            : this(parRawTable)
        {
            Init(parNodeTable);
        }

        /// <summary>
        /// Columns are built from the given fields. If that fails the constructor stops early and
        /// scField stays unset.
        /// </summary>
        public RawTable(string parName, SectorField parScField)
            : this(new DataTable(parName))
        {
            if (!scColumn.Add(parScField)) return;

            scField = parScField;
            scField.ndRawTable = this;
        }

        /// <summary>
        /// Every name in the comma list becomes a String column after trimming, so "A, B" gives
        /// columns A and B.
        /// </summary>
        public RawTable(string parTableName, string parFieldList)
            : this(parTableName)
        {
            string[] theFields = parFieldList.Split(',');
            foreach (string theField in theFields)
            {
                scColumn.Add(theField.Trim(), sollalix_DataType.String);
            }
        }

        public RawTable(string parName)
            : this(new DataTable(parName))
        {
        }

        /// <summary>
        /// Fills a new DataTable from the adapter and optionally loads its mapped schema to derive
        /// scField. Init(this) then rebuilds the sectors over that DataTable and creates the
        /// settings bag. That must happen before dbFieldList is written, since that setter stores
        /// into the bag; the edge is attached last.
        /// </summary>
        internal RawTable(IEdgeSql parEdgeSql, DbDataAdapter parDbAdapter, string parName, bool parSetSchema)
        {
            parDbAdapter.Fill(fwDataTable = new DataTable());
            if (parSetSchema)
            {
                parDbAdapter.FillSchema(fwDataTable, SchemaType.Mapped);
                scField = new SectorColumn(this).ParseSector();
                scField.ndRawTable = this;
            }
            // The parName fallback applies only when the fill left the DataTable without a name.
            if (atName.Length == 0)
            {
                atName = parName;
            }
            Init(this);
            if (parSetSchema)
            {
                dbFieldList = parEdgeSql.GetFieldList(scField);
            }

            SetDataEdge(parEdgeSql);
        }

        /// <summary>
        /// Installs the DataTable and gives it a fresh settings bag with default lock scenes and
        /// filtering on.
        /// </summary>
        internal RawTable(DataTable parDataTable)
        {
            Init(parDataTable);
            CreateKeyValue(null);
        }

        /// <summary>
        /// A non-null parScField is written into the source table before adopting it, so the
        /// source's own scField changes too.
        /// </summary>
        protected RawTable(RawTable parRawTable, SectorField parScField)
        {
            if (parScField != null)
            {
                parRawTable.scField = parScField;
            }
            Init(parRawTable);
        }

        protected RawTable(RawTable parRawTable)
        {
            Init(parRawTable);
        }


        //
        // -----    Destructor  -------------------------------------
        //
        public virtual void Close()
        {
            if (scColumn != null)
            {
                scColumn.Close();
            }
            if (ndViewer != null)
            {
                ndViewer.Close();
            }
            if (ndViewerFull != null)
            {
                ndViewerFull.Close();
            }
            if (ndViewerUser != null)
            {
                ndViewerUser.Close();
            }
            if (ndKeyValue != null)
            {
                ndKeyValue.Close();
            }
            if (scRow != null)
            {
                scRow.Close();
            }
            if (scPrimaryKey != null)
            {
                scPrimaryKey.Close();
            }
            if (scField != null)
            {
                scField.Close();
            }
            if (fwDataTable != null)
            {
                fwDataTable.Dispose();
            }

            scColumn = null;
            ndKeyValue = null;
            ndViewer = null;
            ndViewerFull = null;
            ndViewerUser = null;
            scRow = null;
            scPrimaryKey = null;
            scField = null;
            scRoot = null;
            ndEdgeSql = null;
            fwDataTable = null;
        }
    }
}
