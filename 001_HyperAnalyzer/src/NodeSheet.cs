/*
 * Stores, as an XML node under the project, which plain sheet is analyzed and which of its fields
 * act as the cube's columns, rows and aggregate. It also turns that sheet into a cube table. The
 * sheet table itself is looked up in the project data on each read, using the stored sheet id.
 * SectorAnalyzer.CreateNodeSheet calls LoadSectorCube, then ShapeFields, then CreateCube: the
 * first fixes the field names and may add a count column, the second retypes fields, and the third
 * sums the aggregate for each pair of row and column values. The bShape field records whether
 * ShapeFields changed anything.
 */
namespace HyperAnalyzer
{
    using System;
    using SOLLALIX.Axis_Core;
    using SOLLALIX.Axis_Data;
    using SOLLALIX.Axis_Flatland;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Const;

    internal class NodeSheet : RawXml
    {
        private const string Name = "NodeSheet";

        /// <summary>
        /// Keys of the values kept in the XML node. c_node is the element name the constructor adds
        /// under the root.
        /// </summary>
        private const string c_aggindex = "AggIndex";
        private const string c_aggkey = "Aggkey";
        private const string c_colindex = "ColIndex";
        private const string c_colkey = "ColKey";
        private const string c_rowindex = "RowIndex";
        private const string c_rowkey = "RowKey";
        private const string c_sheetid = "SheetId";
        private const string c_node = "NodePlainSheet";

        private HyperAnalyzerScene ndHyperScene
        { get; set; }

        private LandScreen ndScreen
        {
            get { return ndHyperScene.ndScreen; }
        }

        internal AxisProject axProject
        {
            get { return ndHyperScene.axProject; }
        }

        private RackData rcData
        {
            get { return axProject.rcData; }
        }

        /// <summary>
        /// Resolved from rcData by atSheetId on every read, so it always returns whatever table
        /// currently holds that key.
        /// </summary>
        internal AnalyzerTable ndSheetTable
        {
            get { return rcData.ValueAs<AnalyzerTable>(atSheetId); }
        }

        /// <summary>
        /// Reset at the start of ShapeFields and set by AlterField or by the aggregate retyping. It
        /// decides whether the altered fields are written back to the columns.
        /// </summary>
        private bool bShape;

        #region Gets_Sets

        internal string atSheetId
        {
            get { return ValueStr(c_sheetid); }
            set { SetValue(c_sheetid, value); }
        }

        private SectorAnalyzer scAnalyzer
        {
            get { return ndHyperScene.scAnalyzer; }
        }

        internal int atColIndex
        {
            get { return ValueInt(c_colindex); }
            set { SetValue(c_colindex, value); }
        }
        internal string atColKey
        {
            get { return ValueStr(c_colkey); }
            set { SetValue(c_colkey, value); }
        }
        internal int atRowIndex
        {
            get { return ValueInt(c_rowindex); }
            set { SetValue(c_rowindex, value); }
        }
        internal string atRowKey
        {
            get { return ValueStr(c_rowkey); }
            set { SetValue(c_rowkey, value); }
        }
        internal int atAggIndex
        {
            get { return ValueInt(c_aggindex); }
            set { SetValue(c_aggindex, value); }
        }
        internal string atAggKey
        {
            get { return ValueStr(c_aggkey); }
            set { SetValue(c_aggkey, value); }
        }


        #endregion Gets_Sets


        #region Shape

        /// <summary>
        /// Edits a duplicate of the sheet's fields and writes it to the columns with AlterSector
        /// only when something changed; otherwise it returns true and leaves the table untouched. A
        /// string aggregate becomes a Double with format N, so the Sum in CreateCube adds numbers.
        /// </summary>
        internal bool ShapeFields()
        {
            bool bResult = false;
            try
            {
              bShape = false;
                SectorField tecField = ndSheetTable.scField.Duplicate();


                // AlterField returns false only after showing an error, and the columns are then
                // left as they were.
                if (!AlterField(tecField, atColIndex))
                    return bResult;
                if (!AlterField(tecField, atRowIndex))
                    return bResult;

                if (tecField[atAggIndex].atDataType==sollalix_DataType.String)
                {
                    tecField[atAggIndex].atDataType = sollalix_DataType.Double;
                    tecField[atAggIndex].atFormat = "N";
                    bShape = true;
                }

                if (bShape)
                    bResult = ndSheetTable.scColumn.AlterSector(tecField);
                else
                    bResult = true;
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "ShapeFields");
            }

            return bResult;
        }

        /// <summary>
        /// Makes a grouping column a plain string, but only when it is a typed-in (TextBox) column,
        /// as every imported sheet column is, or has a format. Either way it returns true when it
        /// succeeds, and sets bShape only when it changed something.
        /// </summary>
        private bool AlterField(SectorField parScField, int parColumn)
        {
            bool bResult = false;
            try
            {
                NodeField ndField = parScField[parColumn];
                if (ndField.atInputType != sollalix_Input.TextBox && ndField.atFormat.Length == 0)
                    return true;

                ndField.atInputType = sollalix_Input.TextBox;
                ndField.atDataType = sollalix_DataType.String;
                bResult = bShape = true;
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "AlterField");
            }

            return bResult;
        }

        #endregion Shape

        #region LoadCube

        /// <summary>
        /// Stores the names of the chosen column, row and aggregate fields. When the aggregate is
        /// also the column or row field, it adds a Double field named after it plus _Count, with 1
        /// in every row, so summing that field counts rows. Example: column Region with aggregate
        /// Region gives Region_Count, and each cube cell holds the number of rows in its group.
        /// </summary>
        internal bool LoadSectorCube()
        {
            bool bResult = false;

            try
            {
                AnalyzerTable tbPivot = ndSheetTable;
                SectorField scField = tbPivot.scField;

                atColKey = scField[atColIndex].atName;
                atRowKey = scField[atRowIndex].atName;
                atAggKey = scField[atAggIndex].atName;

                if (atColKey == atAggKey || atRowKey == atAggKey)
                {
                    atAggKey += "_Count";
                    scField.Add(atAggKey, atAggKey, sollalix_DataType.Double).atFormat = "N";
                    tbPivot.scColumn.Add(scField[atAggKey]);
                    foreach (RawRow objRow in tbPivot.scRow.ArrayNode())
                        objRow[atAggKey] = 1;
                    tbPivot.scRow.Update();

                    // atAggIndex moves to the new numeric field, so ShapeFields checks the count
                    // column rather than the grouping field.
                    atAggIndex = tbPivot.scField[atAggKey].atOrder;
                }
                else
                    scField[atAggIndex].atFormat = "N";


                bResult = true;
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "LoadSectorCube");
            }

            return bResult;
        }

        /// <summary>
        /// Builds the Cube Table with its agregations from the Plain sheet table.
        /// </summary>
        internal AnalyzerTable CreateCube()
        {
            AnalyzerTable result;
            try
            {
                int i, j;
                string t;
                RawRow objRow;
                SectorField objDefinition = new SectorField();
                NodeField objColumn;
                
                // tbTemp holds the values of the column field and tbRows those of the row field,
                // as the sheet's viewer returns them. The value sits in the first field of each
                // row.
                RawTable tbTemp = ndSheetTable.ndViewer.ParseTable(true, atColKey);
                tbTemp.atName = "tb_bycol";

                RawTable tbRows = ndSheetTable.ndViewer.ParseTable(true, atRowKey);
                tbRows.atName = "tb_byrow";

                // Col0 holds the row labels. Each row of tbTemp then adds a Double column, Col1,
                // Col2 and so on, labelled with that row's value.
                objDefinition.Add("Col0", "");
                foreach (RawRow objTemp in tbTemp.scRow.ArrayNode())
                {
                    objColumn = new NodeField("Col" + objDefinition.ndCount.ToString());
                    objColumn.atLabel = objTemp.ValueStr(0);
                    objColumn.atDataType = sollalix_DataType.Double;
                    objColumn.atFormat = "N";
                    objDefinition.Add(objColumn);
                }
                RawTable tbCube = new RawTable(ndSheetTable.atName, objDefinition);

                // Each cell is the sum of the aggregate over the sheet rows that match both
                // values, with a filter of the form RowField = row value AND ColField = column
                // value. ValueSql renders the values in that filter.
                for (i = 0; i < tbRows.scRow.ndCount; i++)
                {
                    objRow = tbCube.scRow.Create();
                    objRow[0] = tbRows[i].Value(0);
                    for (j = 0; j < tbTemp.scRow.ndCount; j++)
                    {
                        t = tbRows.scField[0].atName + " = " + tbRows[i].ValueSql(0) + " AND " +
                            tbTemp.scField[0].atName + " = " + tbTemp[j].ValueSql(0);
                        objRow[j + 1] = ndSheetTable.Compute("Sum([" + atAggKey + "])", t);
                    }
                    objRow.SaveRow();
                }

                // A visible Total column whose expression sums across each row over the range
                // 1:-1.
                objColumn = new NodeField(ConstScene.TotalCol);
                objColumn.atLabel = "Total";
                objColumn.atDataType = sollalix_DataType.Double;
                objColumn.atInputType = sollalix_Input.TextBox;
                objColumn.atExpression = "=AggregateRow(Sum)";
                objColumn.atExpRange = "1:-1";
                objColumn.atFormat = "N";
                objDefinition.Add(objColumn);
                // The total row's marker column stays out of the analysis: a hidden field is not
                // among the visible fields the selections, the last column and the totals read.
                objColumn = new NodeField(ConstScene.TotalRow);
                objColumn.atLabel = "Total";
                objColumn.atDataType = sollalix_DataType.Double;
                objColumn.atInputType = sollalix_Input.Hidden;
                objColumn.atExpression = "=AggregateCol(Sum)";
                objColumn.atExpRange = "1:-1";
                objColumn.atFormat = "N";
                objDefinition.Add(objColumn);

                // The definition, including both total fields, is applied to the cube rows.
                // Calculate then fills the calculated fields, and their expressions are cleared so
                // the totals stay as stored values.
                result = new AnalyzerTable(scAnalyzer, tbCube, objDefinition);
                result.atTableType = EnumDataType.Cube;
                result.Calculate(true);
                foreach (NodeField objNode in result.scField.ArrayNode(result.scField.ArrayCalc()))
                    objNode.atExpression = null;
            }
            catch (Exception e)
            {
                // On failure the result is null and the error has already been shown.
                result = null;
                ndScreen.ShowException(e, Name, "CreateCube");
            }
            return result;
        }

        #endregion LoadCube
        #region Plain

        /// <summary>
        /// Returns every column of the sheet rows matching parWhere as a new analyzer table, or
        /// null after showing an error.
        /// </summary>
        internal AnalyzerTable GetPlainSheet(string parWhere)
        {
            AnalyzerTable result;

            try
            {
                RawTable rwTabla = ndSheetTable.ndViewer.ParseTable("*", parWhere, "");
            result = new AnalyzerTable(scAnalyzer, rwTabla);
            }
            catch (Exception e)
            {
                result = null;
                ndScreen.ShowException(e, Name, "GetPlainSheet");
            }
            return result;
        }
        #endregion Plain

        /// <summary>
        /// A blank or whitespace-only id counts as no sheet.
        /// </summary>
        internal bool IsSheet()
        {
            return !String.IsNullOrWhiteSpace(atSheetId);
        }

        #region Basic_BaseMethods

        /// <summary>
        /// The chained constructor adds the node under the scene's project and stores the sheet id.
        /// The row, column and aggregate indexes are then copied from the new-analysis dialog.
        /// </summary>
        internal NodeSheet(HyperAnalyzerScene parHyperScene, string parSheetId)
            : this(parHyperScene.ndDiceProject, parSheetId)
        {
            ndHyperScene = parHyperScene;

            AnalyzerDlgNew ndDlgNew = parHyperScene.ndDlgNew;
            atRowIndex = ndDlgNew.atFieldRow;
            atColIndex = ndDlgNew.atFieldCol;
            atAggIndex = ndDlgNew.atFieldAgg;
        }

        /// <summary>
        /// Loads the node from XML content and leaves the scene unset.
        /// </summary>
        internal NodeSheet (String parContent)
            : base(new RawXml(parContent, sollalix_NodeType.XmlContent))
        { }

        internal NodeSheet(RawXml parRoot, string parSheetId) 
            : base(parRoot.NodeAdd(c_node))
        {
            atSheetId = parSheetId;
        }

        public override void Close()
        {
            ndHyperScene = null;
            base.Close();
        }
        #endregion BaseMethods
    }
}
