/*
 * Computes derived columns of a RawTable. Init turns each calculated field whose expression starts
 * with "=" into row functions and helper columns. Calculate then runs each aggregate function once
 * and fills the helper columns row by row. Aggregates are run by name through a CodeInvoker given
 * this instance, and the one-string AggregateRow and AggregateCol overloads match the single
 * joined argument that EvalAggregate passes. All members read and change ndRawTable in place, and
 * Close releases it together with the invoker.
 */
using System;
using System.Collections.Generic;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Axis_Data
{
    public class TableCalculate
    {
        const string Name = "TableCalculate";

        /// <summary>
        /// Index of the last column or row of ndRawTable, or -1 when the table has none.
        /// AbsoluteRow uses atLastRow when its row argument is -1.
        /// </summary>
        public int atLastCol { get { return ndRawTable.scColumn.ndCount - 1; } }
        public int atLastRow { get { return ndRawTable.scRow.ndCount - 1; } }

        public RawTable ndRawTable { get; private set; } 

        /// <summary>
        /// Functions gathered by Init from the calculated fields. This stays null until Init runs,
        /// so Calculate before Init fails inside its try block and returns false.
        /// </summary>
        RawIndex scFunction { get; set; }
        CodeInvoker ndInvoker { get; set; }
        /// <summary>
        /// Visible column names set by EvalAggregate and read by AggregateRow when it builds its
        /// working table. EvalAggregate must therefore run first for a row aggregate to see them.
        /// </summary>
        string[] atVisibleColumns;

        #region [ ndInvoker ]

        /// <summary>
        /// Each Invoke method passes the current row index and an argument string to the invoker as
        /// a two-element object array. It returns the result converted to the named type.
        /// </summary>
        public bool   InvokeBool    (int parRowCur, string parFunction, string parArgs) { return ndInvoker.ValueBool    (parFunction, new object[] { parRowCur, parArgs }); }
        public DateTime InvokeDateTime (int parRowCur, string parFunction, string parArgs) { return ndInvoker.ValueDateTime (parFunction, new object[] { parRowCur, parArgs }); }
        public double InvokeDbl     (int parRowCur, string parFunction, string parArgs) { return ndInvoker.ValueDbl     (parFunction, new object[] { parRowCur, parArgs }); }
        public int    InvokeInt     (int parRowCur, string parFunction, string parArgs) { return ndInvoker.ValueInt     (parFunction, new object[] { parRowCur, parArgs }); }
        public string InvokeStr     (int parRowCur, string parFunction, string parArgs) { return ndInvoker.ValueStr     (parFunction, new object[] { parRowCur, parArgs }); }

        #endregion

        /// <summary>
        /// Runs one aggregate function by joining atParam, atExpRange, atField and atLabel with ",
        /// " into one string. The invoker then calls the method named by atFunction with that
        /// string. Returns the resulting table, or null after reporting an exception.
        /// </summary>
        public RawTable EvalAggregate(NodeFunction parFunction, string[] parVisibleColumns)
        {
            RawTable objTable;

            try
            {
                atVisibleColumns = parVisibleColumns;

                // Example: atParam Sum, range 1:-1, field Total and label All give "Sum, 1:-1,
                // Total, All", which the one-string overloads split on commas again.
                object[] arrArg = new object [] { parFunction.atParam      + ", " +
                                                  parFunction.atExpRange   + ", " +
                                                  parFunction.atField  + ", " +
                                                  parFunction.atLabel };

                objTable = ndInvoker.Parse<RawTable>(parFunction.atFunction, arrArg);
            }
            catch (Exception objException)
            {
                objTable = null;
                GearModelCore.ShowException(objException, Name, "EvalAggregate", "Params: " + String.Join(", ", parFunction));
            }
            return objTable;
        }

        /// <summary>
        /// Token 0 is the aggregate function and token 1 the range. The last two tokens are the
        /// target field and label. Because those two are taken from the end, extra comma-separated
        /// tokens in between are ignored.
        /// </summary>
        public RawTable AggregateRow(string parArgs)
        {
            RawTable objTable;
            try
            {
                string[] arrArgs  = parArgs.Split(',');
                int intLastParam  = arrArgs.Length;

                // arrRange[0] becomes the first source column to aggregate. A column count of 0
                // leaves a negative end unchanged, so -1 later means the last column of the
                // transposed table, which is the last source row.
                int[] arrRange    = AddressRange(arrArgs[1], 0);

                objTable = AggregateRow(arrArgs[0], arrRange[0], arrRange[1], 
                                        arrArgs[intLastParam-2], arrArgs[intLastParam-1]);
            }
            catch (Exception objException)
            {
                objTable = null;

                GearModelCore.ShowException(objException, Name, "AggregateRow");
            }
            return objTable;
        }

        /// <summary>
        /// Writes into parFieldName of every row of ndRawTable an aggregate taken across that row's
        /// columns from parRowIni on. A transposed copy turns each row into a column, AggregateCol
        /// appends one result row, and its cells are copied back by position. Returns ndRawTable,
        /// or null when a step fails.
        /// </summary>
        public RawTable AggregateRow(string parFunction, int parRowIni, int parRowEnd, string parFieldName, string parFieldLabel)
        {
            int i;
            RawRow objRawRow;
            RawTable objTable;

            try
            { 
                parFieldName   = parFieldName.Trim();

                // Working table built through a RawDataView over ndRawTable, limited to the
                // visible columns. The following steps transpose and extend this table.
                RawTable objRawTable = new RawDataView(ndRawTable).ParseTable(ndRawTable.atName, false, atVisibleColumns);

                // Zeroes the target field first. If that field is among the transposed columns, an
                // earlier result stored there is then not counted into the new aggregate.
                for (i = 0; i < objRawTable.scRow.ndCount; i++)
                {
                    objRawTable[i][parFieldName] = 0;
                }

                // Columns from parRowIni onward become rows of doubles, with one column per source
                // row, so a column aggregate here is a row aggregate of the source.
                objRawTable = Transpose(objRawTable, parRowIni, sollalix_DataType.Double);
                if (objRawTable == null) return null;
                
                // Empty field and label mean no marker row is removed or flagged and column 0 gets
                // no label. parRowEnd of -1 selects up to the last transposed column.
                objRawTable = AggregateCol(objRawTable, parFunction, 0, parRowEnd, "", "");
                if (objRawTable == null) return null;

                // The appended aggregate row. Its cell j holds the result for source row j, which
                // the copy loop below relies on when it reads by position i.
                objRawRow = objRawTable.scRow[objRawTable.scRow.ndCount - 1];

                // Results go into ndRawTable itself, so the returned table is the one this
                // instance holds.
                objTable = ndRawTable;
                for (i = 0; i < objTable.scRow.ndCount; i++)
                {
                    objTable[i][parFieldName] = objRawRow.Value(i);
                }

                objTable.scRow.Update();
            }
            catch (Exception objException)
            {
                objTable = null;
                GearModelCore.ShowException(objException, Name, "AggregateRow", parFunction);
            }
            return objTable;
        }

        /// <summary>
        /// Uses the same token layout as the one-string AggregateRow. Here the range selects
        /// columns of ndRawTable directly, and the field and label go to the summary row.
        /// </summary>
        public RawTable AggregateCol(string parArgs)
        {
            RawTable objTable;
            try
            {
                string [] arrArgs   = parArgs.Split(',');
                int intLastParam    = arrArgs.Length;

                int [] arrRange = AddressRange(arrArgs[1], 0);

                objTable = AggregateCol(arrArgs[0], arrRange[0], arrRange[1], arrArgs[intLastParam-2], arrArgs[intLastParam-1]);
            }
            catch (Exception objException)
            {
                objTable = null;
                GearModelCore.ShowException(objException, Name, "AggregateCol", parArgs);
            }
            return objTable;
        }
                
        public RawTable AggregateCol(string parFunction, int parColIni, int parColEnd, string parFieldName, string parFieldLabel)
        {
            return AggregateCol(ndRawTable, parFunction, parColIni, parColEnd, parFieldName, parFieldLabel);
        }

        /// <summary>
        /// Appends to parRawTable one summary row holding parFunction computed over each column
        /// from parColIni to parColEnd, and returns the same table. When parFieldName is given,
        /// summary rows carry 1 in that column. Before appending, the last row so marked, found
        /// scanning upward from the end but never row 0, is deleted, so a rerun replaces it.
        /// </summary>
        RawTable AggregateCol(RawTable parRawTable, string parFunction, int parColIni, int parColEnd, string parFieldName, string parFieldLabel)
        {
            int i;
            RawTable objTable;
            try
            { 
                // -1 selects through the last column, matching the "0:-1" default of AddressRange.
                if(parColEnd == -1)
                {
                    parColEnd = parRawTable.scColumn.ndCount - 1;
                }

                parFieldName   = parFieldName.Trim();
                if(parFieldName.Length > 0)
                {
                    for(i = parRawTable.scRow.ndCount-1; i > 0; i--)
                    {
                        if(parRawTable[i].ValueDbl(parFieldName).Equals(1.0))
                        {
                            parRawTable.scRow.Delete(i);
                            break;
                        }
                    }
                }

                RawRow objRawRow = parRawTable.scRow.Create();

                if(parFieldLabel.Length > 0)
                {
                    // The label goes in column 0. If column 0 is also in the aggregated range, the
                    // loop below overwrites it.
                    objRawRow[0] = parFieldLabel;
                }

                for(i = parColIni; i <= parColEnd; i++)
                {
                    // Builds an expression such as Sum([Amount]) for column i and evaluates it
                    // with an empty filter, over the whole column.
                    objRawRow[i] = parRawTable.Compute(parFunction + "([" + parRawTable.scColumn[i].atName + "])", "");
                }

                if(parFieldName.Length > 0)
                {
                    // Flags this row so that the next run with the same field finds and removes
                    // it.
                    objRawRow[parFieldName] = 1;
                }

                objRawRow.SaveRow();
                objTable = parRawTable;
            }
            catch (Exception objException)
            {
                objTable = null;
                GearModelCore.ShowException(objException, Name, "AggregateCol", parFunction);
            }
            return objTable;
        }

        /// <summary>
        /// Swaps rows and columns. Each source row becomes a column named by its trimmed first
        /// value and typed parDataType, and each source column from parRowIni onward becomes a row.
        /// Example: rows (A,1,2) and (B,3,4) with parRowIni 1 give columns A and B and rows (1,3)
        /// and (2,4). Returns null after reporting an exception.
        /// </summary>
        public static RawTable Transpose(RawTable parRawTable, int parRowIni, sollalix_DataType parDataType)
        {
            RawTable objTable;
            try
            {
                objTable = new RawTable("Transposed_" + parRawTable.atName);

                RawRow objRawRow;
                foreach(RawRow objCur in parRawTable.scRow.ArrayNode())
                {
                    objTable.scColumn.Add(objCur.ValueStr(0).Trim(), parDataType);
                }
                for(int i = parRowIni; i < parRawTable.scColumn.ndCount; i++)
                {
                    objRawRow = objTable.scRow.Create();
                    for(int j = 0; j < parRawTable.scRow.ndCount; j++)
                    {
                        objRawRow[j] = parRawTable[j].Value(i);
                    }
                    objRawRow.SaveRow();
                }
            }
            catch (Exception objException)
            {
                objTable = null;
                GearModelCore.ShowException(objException, Name, "Transpose");
            }

            return objTable;
        }
        
        /// <summary>
        /// Returns a table parsed from the cube's viewer with an added column parAggColumnName,
        /// holding parAggFunction of parColumnAgg computed on parPlainSheet. Each row except the
        /// last filters the plain sheet to rows where parColumnFilter equals that row's first
        /// value. The last row has no filter and aggregates the whole sheet, so rows North, South
        /// and a final row give the North sum, the South sum and the overall sum.
        /// </summary>
        public static RawTable AddAggregate(RawTable parCubeTable, RawTable parPlainSheet, 
                                            string parAggFunction, string parColumnFilter, string parColumnAgg, string parAggColumnName)
        {
            int i = 0;
            string strFilter;
            RawTable objTable;
            try
            { 
                objTable = parCubeTable.ndViewer.ParseTable();
                // The new column is defined from the table's field of the same name.
                objTable.scColumn.Add(objTable.scField[parAggColumnName]);

                foreach(RawRow objCur in objTable.scRow.ArrayNode())
                {
                    strFilter = "";
                    if(i < objTable.scRow.atLastRowIndex)
                    {
                        // ValueSql renders the row's first cell for use in the filter expression.
                        strFilter = parColumnFilter + " = " + objCur.ValueSql(0);
                    }
                    objTable[i][parAggColumnName] = parPlainSheet.Compute(parAggFunction + "([" + parColumnAgg + "])", strFilter);
                    i++;
                }
		        objTable.scRow.Update();
            }
            catch (Exception objException)
            {
                objTable = null;
                GearModelCore.ShowException(objException, Name, "AddAggregate", parAggFunction);
            }
            return objTable;
        }

        /// <summary>
        /// Fills every function-generated column of ndRawTable. Aggregates run once through
        /// EvalAggregate and are then removed from scFunction. Each remaining function gets its row
        /// range and is applied row by row, after which the rows are updated. Returns the update
        /// result, true when only aggregates existed, and false after an exception.
        /// </summary>
        public bool Calculate(string[] parVisible)
        {
            bool blnReturn = false;
            int i          = 0;

            try
            {
                NodeFunction[] arrFunction = scFunction.ArrayOf<NodeFunction>();
                // Rows read once, before aggregates may replace ndRawTable. Their count sets every
                // function's range, and the per-row pass walks these rows.
                RawRow[] arrRow            = ndRawTable.scRow.ArrayNode();

                foreach (NodeFunction objFunction in arrFunction)
                {
                    if (objFunction.atFunction.StartsWith("Aggregate"))
                    {
                        RawTable objAggTable = EvalAggregate(objFunction, parVisible);
                        if (objAggTable != null)
                        {
                            ndRawTable = objAggTable;
                        }
                        // Removed even when the aggregate returned null, so a later Calculate on
                        // this instance does not run it again.
                        scFunction.Delete<NodeFunction>(objFunction);
                    }
                    else
                    {
                        objFunction.CalcRange(arrRow.Length);
                    }
                }
                // The index shrank when aggregates were removed, so the array is rebuilt to hold
                // only row functions.
                if (arrFunction.Length != scFunction.ndCount)
                {
                    arrFunction = scFunction.ArrayOf<NodeFunction>();
                }
                if (arrFunction.Length == 0)
                {
                    return true;
                }

                // A new map on each run, so each RowPrevious function starts from the type default.
                Dictionary<NodeFunction, RawRow> dicRowPrevious = new Dictionary<NodeFunction, RawRow>();

                SectorColumn objSector = ndRawTable.scColumn;

                foreach (RawRow objCur in arrRow)
                {
                    foreach (NodeFunction objFunction in arrFunction)
                    {
                        // i counts rows of arrRow from 0. It is the same index AbsoluteRow and
                        // RelativeRow receive as the current row.
                        if (objFunction.IsInRange(i))
                        {
                            switch (objFunction.atFunction)
                            {
                                // Copies the atParam column of the previous row within this
                                // function's range into the helper column. The first in-range row
                                // gets the default value of that column's type.
                                case "RowPrevious":
                                    {
                                        RawColumn objColumn = objSector[objFunction.atParam];
                                        RawRow objPrevious;
                                        dicRowPrevious.TryGetValue(objFunction, out objPrevious);

                                        if (objPrevious == null)
                                        {
                                            objCur[objFunction.atExpField] = GearAux.TypeDefault(objColumn.atType);
                                        }
                                        else
                                        {
                                            objCur[objFunction.atExpField] = GearBase.ParseObject(objPrevious.Value(objFunction.atParam), objColumn.atDataType);
                                        }

                                        // Recorded per function, so two RowPrevious functions with
                                        // different ranges each track their own last row.
                                        dicRowPrevious[objFunction] = objCur;
                                    }
                                    break;
                                // atParam holds "row, column". Its second part names the column
                                // whose data type the fetched value is converted to.
                                case "AbsoluteRow":
                                    {
                                        RawColumn objColumn = objSector[objFunction.ArrayParam()[1]];

                                        objCur[objFunction.atExpField] = GearBase.ParseObject(AbsoluteRow(i, objFunction.atParam), objColumn.atDataType);
                                    }
                                    break;
                                // Works like AbsoluteRow, except that the first part of atParam is
                                // an offset from the current row.
                                case "RelativeRow":
                                    {
                                        RawColumn objColumn = objSector[objFunction.ArrayParam()[1]];

                                        objCur[objFunction.atExpField] = GearBase.ParseObject(RelativeRow(i, objFunction.atParam), objColumn.atDataType);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    i++;
                }

                blnReturn = ndRawTable.scRow.Update();
            }
            catch (Exception objException)
            {
                GearModelCore.ShowException(objException, Name, "Calculate");
            }
            return blnReturn;
        }

        /// <summary>
        /// Parses "row, column" from parArgs, so "2, Price" reads Price from row 2. A missing comma
        /// is reported and gives null.
        /// </summary>
        public object AbsoluteRow(int parRowCur, string parArgs)
        {
            object objValue;
            try
            {
                string[] arrArgs = parArgs.Split(',');

                objValue = AbsoluteRow(parRowCur, GearBase.ParseInt(arrArgs[0]), arrArgs[1].Trim());
            }
            catch (Exception objException)
            {
                objValue = null;
                GearModelCore.ShowException(objException, Name, "AbsoluteRow");
            }
            return objValue;
        }

        /// <summary>
        /// Reads parColumn from a fixed row of ndRawTable whatever parRowCur is, and -1 means the
        /// last row. An exception is reported and gives null.
        /// </summary>
        public object AbsoluteRow(int parRowCur, int parRow, string parColumn)
        {
            object objValue;
            try
            {
                if(parRow == -1) 
                {
                    parRow = atLastRow;
                }
                objValue = ndRawTable[parRow].Value(parColumn);
            }
            catch (Exception objException)
            {
                objValue = null;
                GearModelCore.ShowException(objException, Name, "AbsoluteRow");
            }
            return objValue;
        }

        public object RelativeRow(int parRowCur, string parArgs)
        {
            object objValue;
            try
            {
                string[] arrArgs = parArgs.Split(',');

                objValue = RelativeRow(parRowCur, GearBase.ParseInt(arrArgs[0]), arrArgs[1].Trim());
            }
            catch (Exception objException)
            {
                objValue = null;
                GearModelCore.ShowException(objException, Name, "RelativeRow");
            }
            return objValue;
        }

        /// <summary>
        /// Reads parColumn from row parRowCur + parInc of the viewer's parsed table. Row 5 with
        /// offset -2 reads row 3. Row 0 with offset -1 gives -1 and returns DBNull without reading.
        /// Any exception is reported and also leaves DBNull.
        /// </summary>
        public object RelativeRow(int parRowCur, int parInc, string parColumn)
        {
            object objValue = DBNull.Value;

            try
            {
                parRowCur += parInc;
                if (parRowCur != -1)
		        {
                    objValue = ndRawTable.ndViewer.ParseTable().scRow[parRowCur].Value(parColumn);
		        }
            }
            catch (Exception objException)
            {
                GearModelCore.ShowException(objException, Name, "RelativeRow");
            }

            return objValue;
        }

        /// <summary>
        /// Parses "start:end" into two integers, and an empty string means "0:-1". When
        /// parColumnCount is positive, a negative end counts back from it, so "1:-1" with 10
        /// columns gives [1, 9]. With a count of 0, as the overloads here pass, -1 is kept for the
        /// callee to resolve. A string with no colon is reported and gives null.
        /// </summary>
        public int[] AddressRange(string parAddressRange, int parColumnCount)
        {
            int[] arrRange;
            try
            {
                if(parAddressRange.Length == 0)
                {
                    parAddressRange = "0:-1";
                }

                string[] arrArgs = parAddressRange.Split(':');
                
                arrRange = new int[2] { GearBase.ParseInt(arrArgs[0]), GearBase.ParseInt(arrArgs[1])};
                if( (parColumnCount > 0) && (arrRange[1] < 0) )
                {
                    arrRange[1] = parColumnCount + arrRange[1];
                }
            }
            catch (Exception objException)
            {
                arrRange = null;
                GearModelCore.ShowException(objException, Name, "AddressRange");
            }
            return arrRange;
        }

        /// <summary>
        /// Builds scFunction from the calculated fields of ndRawTable and must run before
        /// Calculate. Each field gets a column if it lacks one. An expression without a leading "="
        /// is copied onto its column unchanged. Otherwise each row function gets a helper column,
        /// and its call text is replaced by that column's name so the column expression reads what
        /// Calculate writes. Returns false after an exception.
        /// </summary>
        public bool Init()
        {
            bool blnReturn = false;
            try
            {
                string strExp;
                scFunction = new RawIndex();
                NodeField[] arrFields = ndRawTable.scField.ArrayNode(ndRawTable.scField.ArrayCalc());
                SectorColumn objSector       = ndRawTable.scColumn;

                foreach (NodeField objField in arrFields)
                {
                    if(!objSector.ExistKey(objField.atName))
                    {
                        objSector.Add(objField);
                    }

                    strExp = objField.atExpression;

                    if (!strExp.StartsWith("="))
                    {
                        objSector[objField.atName].atExpression = strExp; 
                        continue;
                    }

                    SectorFunction objSecFun = new SectorFunction(objField);
                    NodeFunction[] arrNodeFun = objSecFun.ArrayNode();
                    // An "=" expression with no recognised functions leaves the column's
                    // expression as it was.
                    if (arrNodeFun.Length == 0)
                    {
                        continue;
                    }

                    strExp = strExp.Substring(1);

                    foreach (NodeFunction objFunction in arrNodeFun)
                    {
                        // Aggregate functions get no helper column and stay in the expression
                        // text. They are still added to scFunction below so Calculate can run
                        // them.
                        if (objFunction.atFunction.StartsWith("Aggregate"))
                        {
                            continue;
                        }

                        // The first function keeps its helper name and later ones get "_" plus
                        // their position, so a third function named Prev becomes Prev_2.
                        if (objFunction != arrNodeFun[0]) objFunction.atExpField += "_" + Array.IndexOf(arrNodeFun, objFunction);
                        if (!objSector.ExistKey(objFunction.atExpField))
                        {
                            objSector.Add(objFunction.atExpField, objField.atDataType);
                        }
                        
                        // Each call is replaced with the name of its helper column, which
                        // Calculate fills row by row. Replacements accumulate in strExp, so
                        // with several functions all of them end up in the stored expression.
                        strExp = strExp.Replace(objFunction.GetFunction(), objFunction.atExpField);
                    }
                    // The column expression is written only when at least one call was replaced.
                    if (strExp != objField.atExpression.Substring(1))
                    {
                        objSector[objField.atName].atExpression = strExp;
                    }
                    scFunction.AddArray(arrNodeFun);
                }
                blnReturn = true;
            }
            catch (Exception objException)
            {
                GearModelCore.ShowException(objException, Name, "Calculate");
            }

            return blnReturn;
        }

        #region [ Constructor ]

        public TableCalculate(RawTable parRawTable)
        {
            ndRawTable = parRawTable;
            ndInvoker  = new CodeInvoker(this);
        }
        /// <summary>
        /// Closes the invoker and drops both references. Members that use the table or the invoker
        /// will not work after this.
        /// </summary>
        public virtual void Close()
        {
            ndInvoker?.Close();

            ndRawTable = null;
            ndInvoker  = null;
        }

        #endregion
    }
}
