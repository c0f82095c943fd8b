/*
 * Wraps one System.Data.DataColumn and exposes its settings as properties that read and write
 * straight through to that column, so every change shows at once in the DataTable that owns it.
 * Label and display format have no DataColumn property, so they are stored in the column's
 * ExtendedProperties under two fixed keys. NormalizeColumn keeps the raw name as the label and
 * replaces the name with a cleaned form, and DefaultLength picks a display width from the column's
 * type. Close drops the wrapped column, after which every property access fails.
 */
using System;
using System.Data;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Axis_Data
{
	public class RawColumn
	{
        #region [- Declaration -]

        const string Name = "RawColumn";
        /// <summary>
        /// Keys into ExtendedProperties; reading an absent key yields null, which GearBase.ParseStr
        /// turns into the string the getter returns.
        /// </summary>
        const string c_label = "sollalix_field_label";
        const string c_format = "sollalix_field_format";
        #endregion

        #region [- Input & Output -]
        internal DataColumn fwDataColumn { get; private set; }

        public bool atAllowNull { get { return this.fwDataColumn.AllowDBNull; } }
        public bool atIsAutoInc { get { return this.fwDataColumn.AutoIncrement; } internal set { this.fwDataColumn.AutoIncrement = value; } }
        /// <summary>
        /// DataColumn keeps the seed and step as long values, so these getters narrow them to int.
        /// </summary>
        public int atIncSeed { get { return (int)this.fwDataColumn.AutoIncrementSeed; } internal set { this.fwDataColumn.AutoIncrementSeed = value; } }
        public int atIncStep { get { return (int)this.fwDataColumn.AutoIncrementStep; } internal set { this.fwDataColumn.AutoIncrementStep = value; } }
        public string atFormat { get { return GearBase.ParseStr(fwDataColumn.ExtendedProperties[c_format]); } set { this.fwDataColumn.ExtendedProperties[c_format] = value; } }
        public string atLabel { get { return GearBase.ParseStr(fwDataColumn.ExtendedProperties[c_label]); } set { this.fwDataColumn.ExtendedProperties[c_label] = value; } }
        public string atName { get { return this.fwDataColumn.ColumnName; } set { this.fwDataColumn.ColumnName = value; } }
        public string atNameRemoveSpecial { get { return GearBase.RemoveSpecial(this.fwDataColumn.ColumnName);} }
        public sollalix_DataType atDataType { get { return GearBase.ParseHcType(this.fwDataColumn.DataType); } }
        public Type atType { get { return this.fwDataColumn.DataType; } set { this.fwDataColumn.DataType = value; } }
        public object atDefault { get { return this.fwDataColumn.DefaultValue; } internal set { this.fwDataColumn.DefaultValue = value; } }
        public string atExpression { get { return this.fwDataColumn.Expression; } set { this.fwDataColumn.Expression = value; } }
        public int atMaxLen { get { return this.fwDataColumn.MaxLength; } }
        /// <summary>
        /// SetOrdinal moves this column and shifts the ordinals of the columns between its old and
        /// new positions.
        /// </summary>
        public int atOrder { get { return this.fwDataColumn.Ordinal; } set { this.fwDataColumn.SetOrdinal(value); } }
        public bool atIsReadOnly { get { return this.fwDataColumn.ReadOnly; } internal set { this.fwDataColumn.ReadOnly = value; } }
        public bool atIsUnique { get { return this.fwDataColumn.Unique; } }
        #endregion

        #region [- Methods -]

        /// <summary>
        /// The label must be set before the name changes, or the original name would be lost.
        /// Always returns true.
        /// </summary>
        public bool NormalizeColumn()
        {
            string btHold = atName;
            atLabel = btHold;
            atName = GearBase.RemoveSpecial(GearBase.RemoveAccents(btHold));
            return true;
        }

        /// <summary>
        /// String columns use MaxLength unless it is negative (no limit set) or above 10000, in
        /// which case 50 is used; for example MaxLength -1 gives 50 and MaxLength 200 gives 200.
        /// DateTime columns take the length GearAux.Length gives for the date-time pattern, and
        /// every other type gets 20.
        /// </summary>
        public int DefaultLength()
        {
            int fwReturn;
            switch (atDataType)
            {
                case sollalix_DataType.String: if (atMaxLen < 0 || atMaxLen > 10000) { fwReturn = 50; } else { fwReturn = atMaxLen;} break;
                case sollalix_DataType.DateTime: fwReturn = GearAux.Length("dd/MM/yyyy hh:mm:ss"); break;
                default: fwReturn = 20; break;
            }
            return fwReturn;
        }
        #endregion

        #region [- Constructor -]
        internal RawColumn(DataColumn parDataColumn)
        {
            fwDataColumn = parDataColumn;
        }
        internal virtual void Close()
        {
            fwDataColumn = null;
        }
        #endregion
	}
}
