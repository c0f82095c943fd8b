/*
 * Relational table read from a database server, whose query settings live in its key-value store.
 * The title, where clause, ordering and row cap each sit under a fixed key, and RefreshAsync
 * reruns the query with them. Its edit control is an RDBMSEdit, and the detail tables it creates
 * are RDBMSTable as well.
 */
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Model_AppXml;

using System;
using System.Threading.Tasks;

namespace SOLLALIX.Axis_Data.RDBMS
{
    /// <summary>
    /// class for a runtime database table
    /// </summary>
    public class RDBMSTable : RelationalTable
    {
        private const string Name = "RDBMSTable";

        #region Association

        #region To DiceProject

        internal DiceDatabase ndDatabase => ndRelationalScene.ndDatabase;

        #endregion To DiceProject


        #region Input Edit

        /// <summary>
        /// Using RDBMSEdit as the edit control sends this table's toolbar commands to RDBMSEdit's
        /// handler.
        /// </summary>
        public override RelationalEdit ndDiceEdit => CreateOrGetEdit<RDBMSEdit>();




        #endregion Input Edit

        #endregion Association

        #region Attribute

        public string atTitle
        {
            get => ndKeyValue.ValueStr("FormTitle");
            // Stored under "FormTitle"; DiceDatabase sets it to the raw table's name.
            set => ndKeyValue["FormTitle"] = value;
        }

        public string atDbWhere
        {
            get => ndKeyValue.ValueStr("dbWhere");
            set => ndKeyValue["dbWhere"] = value;
        }

        public string atDbOrderBy
        {
            get => ndKeyValue.ValueStr("dbOrderBy");
            set => ndKeyValue["dbOrderBy"] = value;
        }

        public int atDbMaxRows
        {
            // Read back with ValueInt; DiceDatabase sets it from its own atDbMaxRows.
            get => ndKeyValue.ValueInt("DbMaxRows");
            set => ndKeyValue["DbMaxRows"] = value;
        }

        #endregion Attribute


        #region Action
        public override async Task<bool> RefreshAsync()
        {
            // With the empty where and order clauses set by DiceDatabase, this rereads all columns
            // up to the row cap.
            return await RefreshAsync(atDbWhere, atDbOrderBy, atDbMaxRows);
        }

        public override bool RefreshTexture()
        {
            return RefreshTexture(axViewPort, rcFace, 1);
        }
        #endregion Action

        public override LandDataTable CreateDetailTable(NodeTable parTable, HyperApplication parHyperApp)
        {
            // Detail tables are built through the private constructor so they also bind to the
            // given application.
            return new RDBMSTable(parTable, parHyperApp);
        }

        public RDBMSTable(NodeTable parTable) : base(parTable) { }

        public RDBMSTable(RawTable parTable, HyperApplication parHyperApp) : base(parTable, parHyperApp)
        {
        }

        private RDBMSTable(NodeTable parTable, HyperApplication parHyperApp) : base(parTable, parHyperApp)
        {
        }
    }
}
