using System;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Model_Core {
    /// <summary>
    /// class formatting Relational Database Management System Object
    /// </summary>
    internal static class GearRdms {
        private const string Name = "GearRdms";

        /// <summary>
        /// db - base type
        /// </summary>
        internal const string c_typebinary = "BLOB";
        /// <summary>
        /// db - base type
        /// </summary>
        internal const string c_typedatetime = "DATETIME";
        /// <summary>
        /// db - base type
        /// </summary>
        internal const string c_typedouble = "DOUBLE";
        /// <summary>
        /// db - base type
        /// </summary>
        internal const string c_typefloat = "FLOAT";
        /// <summary>
        /// db - base type
        /// </summary>
        internal const string c_typeint = "INT";
        /// <summary>
        /// db - base type
        /// </summary>
        internal const string c_typelogical = "TINYINT(1)";
        /// <summary>
        /// db - base type
        /// </summary>
        private const string c_typestring = "VARCHAR({0})";
        /// <summary>
        /// default sql syntax: insert clause
        /// </summary>
        private const string c_insertinto = "INSERT INTO {0}({1}) \nVALUES({2})";
        /// <summary>
        /// default sql syntax: update clause
        /// </summary>
        internal const string c_update = "UPDATE {0} \nSET {1} \nWHERE {2}";
        /// <summary>
        /// default sql syntax: delete clause
        /// </summary>
        internal const string c_delete = "DELETE \nFROM {0} \nWHERE {1}";
        /// <summary>
        /// default sql syntax: create
        /// </summary>
        internal const string c_createtable = "CREATE TABLE {0} (\n{1})";
        /// <summary>
        /// default sql syntax: alter
        /// </summary>
        internal const string c_altertable = "ALTER TABLE {0} {1}";
        /// <summary>
        /// default sql syntax: drop
        /// </summary>
        internal const string c_droptable = "DROP TABLE {0}";

        /// <summary>
        /// sql holder formatting - default value 
        /// </summary>
        internal const string c_holder = "holder";
        /// <summary>
        /// use wild card as defined by IDbHook:EdgeSql
        /// </summary>
        internal const string c_likecard = "LikeCard";
        /// <summary>
        /// rdm console DateFormat
        /// </summary>
        internal const string c_mskdate = "DateMsk";
        /// <summary>
        /// DB DateTime format
        /// </summary>
        internal const string c_sqldate = "DateSql";
        /// <summary>
        /// command for current time
        /// </summary>
        internal const string c_curdate = "=CurrentDate()";
        /// <summary>
        /// rdm where current sort by
        /// </summary>
        internal const string c_ordersep = "orderbysep";

        /// <summary>
        /// map field default value as db default clause
        /// </summary>
        /// <param name="parField">xmldoc.field</param>
        internal static string MapDefault(
                this SqlSyntax parSyntax, NodeField parField) {
            sollalix_DataType itype;
            string ivalue;

            ivalue = parField.atDefault;
            // No default value means no DEFAULT clause, so the empty string is returned as it is.
            if (ivalue.Length == 0) { return ivalue; }

            itype = parField.atDataType;
            switch (itype) {
                case sollalix_DataType.DateTime:
                    // A DateTime default that names a key in the syntax, such as a current-date
                    // function, is swapped for that key's SQL text; any other value is written as
                    // it stands.
                    if (parSyntax.ExistKey(ivalue)) {
                        ivalue = parSyntax.ValueStr(ivalue);
                    }
                    break;
                case sollalix_DataType.String:
                    // String defaults are quoted and have their inner quotes doubled, e.g. O'Neil
                    // becomes 'O''Neil'.
                    ivalue = StrValue(ivalue);
                    break;
                default:
                    // Only DateTime and String defaults are handled; a default set on a field of
                    // any other type throws instead of returning text.
                    throw new Exception("Not Implemented: "
                        + parField.atDataType.ToString());
            }
            // e.g. the string default abc gives DEFAULT 'abc'.
            ivalue = string.Format("DEFAULT {0}", ivalue);
            return ivalue;
        }
        /// <summary>
        /// map FieldType as db-type
        /// </summary>
        /// <param name="parField">xmldoc.field</param>
        private static string MapType(
                SqlSyntax parSyntax, NodeField parField) {

            string schema;

            if (parField.atDataType == sollalix_DataType.String) {
                // String columns take their length from the field's MaxLength; a missing or zero
                // length falls back to 255 in VarChar.
                schema = VarChar(parField.ValueInt("MaxLength"));
            }
            else {
                // Every other type is looked up by its enum name in the syntax table filled in by
                // CreateSyntax.
                schema = parSyntax.ValueStr(parField.atDataType.ToString());
            }
            return schema;
        }

        /// <summary>
        /// create and/or initialize DbSyntax based on parameter
        /// </summary>
        /// <param name="parbinary">syntax: translate binary</param>
        /// <param name="pardatetime">syntax: translate datetime</param>
        /// <param name="pardouble">syntax: translate double</param>
        /// <param name="parfloat">syntax: translate float</param>
        /// <param name="parint">syntax: translate int</param>
        /// <param name="parlogical">syntax: translate logical</param>
        internal static SqlSyntax CreateSyntax(
                    IEdgeSql parEdgeSql,
                    string parbinary, string pardatetime, string pardouble,
                    string parfloat, string parint, string parlogical) {
            // The table starts with every sollalix_DataType name as a key, and the initializer then
            // overwrites the six storage types with the text the caller supplies.
            return new SqlSyntax(
                    parEdgeSql, GearBase.EnumKeyValue(typeof(sollalix_DataType), false)) {
                [sollalix_DataType.Binary.ToString()] = parbinary,
                [sollalix_DataType.DateTime.ToString()] = pardatetime,
                [sollalix_DataType.Double.ToString()] = pardouble,
                [sollalix_DataType.Float.ToString()] = parfloat,
                [sollalix_DataType.Integer.ToString()] = parint,
                [sollalix_DataType.Logical.ToString()] = parlogical
            };
        }

        /// <summary>
        /// get db table by syntax
        /// </summary>
        /// <param name="parSyntax">db syntax</param>
        /// <param name="parOwner">table owner</param>
        /// <param name="parTable">table name</param>
        internal static string GetDbTable(this SqlSyntax parSyntax,
                string parOwner, string parTable) {

            // A null owner throws here; only an empty owner leaves the table name unqualified.
            if (parOwner.Length > 0) {
                // Both parts are wrapped by FieldHolder, e.g. dbo and Users become
                // holder(dbo).holder(Users), whatever form the syntax gives to holder.
                parTable = string.Format(
                    "{0}.{1}", parSyntax.FieldHolder(parOwner),
                    parSyntax.FieldHolder(parTable));
            }
            else {
                parTable = parSyntax.FieldHolder(parTable);
            }

            return parTable;
        }
        /// <summary>
        /// format holder in ASP Syntax for field list
        /// </summary>
        /// <param name="parSyntax">db syntax</param>
        /// <param name="parScField">sectory field</param>
        /// <returns>field list in the form of: {holder}1, {holder}2,..{holder} + {atFieldKey}</returns>
        internal static string GetFieldList(
                this SqlSyntax parSyntax, SectorField parScField) {

            string result;

            try {
                RawIndex index = new RawIndex();

                // Keys come out in the order the sector field lists them, so the column list lines
                // up with any values built in that same order.
                foreach (string s in parScField.ArrayKey()) {
                    index.Add(parSyntax.FieldHolder(s));
                }
                result = index.Join(", ");
            }
            catch (Exception ex) {
                result = "";
                GearModelCore.ShowException(ex, Name, "GetFieldList");
            }

            return result;
        }

        /// <summary>
        /// prepare formatting for syntax,
        /// </summary>
        /// <returns>Rdm ClauseName & existing value syntax</returns>
        internal static RawKeyValue FormatSql(this SqlSyntax parSqlSyntax,
                SectorField parScField, IKeyValue parKeyValue) {

            NodeField[] ifields;

            ifields = parScField.ArrayNode();

            string s;
            RawKeyValue iresult;

            iresult = new RawKeyValue();
            foreach (NodeField f in ifields) {
                // Fields missing from the input, or present with an empty value, are left out, so
                // the statement never sets them.
                if (parKeyValue.ExistKey(f.atName) == false) {
                    continue;
                }
                if (parKeyValue.ValueLength(f.atName) == 0) {
                    continue;
                }

                switch (f.atDataType) {
                    case sollalix_DataType.Binary:
                        // Binary values are copied as raw strings with no quoting or escaping.
                        iresult[f.atName] = parKeyValue.ValueStr(f.atName);
                        break;
                    case sollalix_DataType.DateTime:
                        s = DateValue(parSqlSyntax,
                            parKeyValue.ValueDateTime(f.atName));
                        // An unset DateTime gives "null" from DateValue, and the field is skipped
                        // rather than written as SQL NULL.
                        if (s.Equals("null")) {
                            continue;
                        }
                        iresult[f.atName] = s;
                        break;
                    case sollalix_DataType.Double:
                        // Numbers use US formatting so the decimal point stays '.' whatever the
                        // culture, e.g. 1.5 and never 1,5.
                        iresult[f.atName] = GearBase.FormatUS(
                            parKeyValue.ValueDbl(f.atName));
                        break;
                    case sollalix_DataType.Float:
                        iresult[f.atName] = GearBase.FormatUS(
                            parKeyValue.ValueFlt(f.atName));
                        break;
                    case sollalix_DataType.Integer:
                        iresult[f.atName] = GearBase.FormatUS(
                            parKeyValue.ValueInt(f.atName));
                        break;
                    case sollalix_DataType.String:
                        // Strings are quoted and escaped, so an empty result is impossible here;
                        // empty values were already skipped above.
                        iresult[f.atName] = StrValue(
                            parKeyValue.ValueStr(f.atName));
                        break;
                }
            }
            return iresult;
        }
        /// <summary>
        /// null or date value
        /// </summary>
        /// <param name="parSqlSyntax">sql syntax</param>
        /// <param name="parDateTime">input date</param>
        /// <returns></returns>
        internal static string DateValue(SqlSyntax parSqlSyntax, string parDateTime) {
            // The text is parsed first; text that cannot be parsed is expected to come back as
            // default(DateTime) and so gives "null".
            return DateValue(parSqlSyntax,
                    GearBase.ParseDateTime(parDateTime));
        }
        /// <summary>
        /// null or date value
        /// </summary>
        /// <param name="parSqlSyntax">sql syntax</param>
        /// <param name="parDateTime">input date</param>
        /// <returns></returns>
        internal static string DateValue(SqlSyntax parSqlSyntax, DateTime parDateTime) {
            string result = "null";

            // default(DateTime), 01/01/0001, is treated as no value and written as the SQL keyword
            // null.
            if (parDateTime != default(DateTime)) {
                // atDateMsk formats the date, and atDateSql then wraps it, e.g. the date itself or
                // a conversion function call around it.
                result = string.Format(
                    parSqlSyntax.atDateSql,
                    parDateTime.ToString(parSqlSyntax.atDateMsk));
            }
            return result;
        }


        /// <summary>
        /// null or string value
        /// </summary>
        /// <param name="parValue">input string</param>
        /// <returns></returns>
        internal static string StrValue(object parValue) {
            // A null value gives the bare keyword null, unquoted.
            string result = "null";
            if (parValue != null) {
                // Doubling single quotes keeps the value inside the literal: It's becomes 'It''s'.
                result = string.Format("'{0}'",
                    parValue.ToString().Replace("'", "''"));
            }
            return result;
        }

        /// <summary>
        /// format: VARCHAR({0}) - if parMaxLength less than 1, set it to default
        /// </summary>
        /// <param name="parMaxLength"></param>
        internal static string VarChar(int parMaxLength) {
            // Zero or negative lengths become 255, e.g. VarChar(0) gives VARCHAR(255).
            if (parMaxLength < 1) {
                parMaxLength = 255;
            }
            return string.Format(c_typestring, parMaxLength);
        }


        /// <summary>
        /// insert clause
        /// </summary>
        /// <param name="parName">table name</param>
        /// <param name="parKey">first half, eg: list of fieldname</param>
        /// <param name="parValue">second half, eg: list of fieldvalue</param>
        internal static string ClauseInsert(
                string parName, string[] parKey, object[] parValue) {
            // Keys and values are joined in array order, so both arrays must have the same length
            // and order; the values are inserted as already-formatted SQL text.
            return string.Format(c_insertinto, parName,
                string.Join(", ", parKey), string.Join(", ", parValue));
        }
        /// <summary>
        /// Update clause
        /// </summary>
        /// <param name="parKeyValueSql"></param>
        internal static string ClauseUpdate(string parName,
                RawKeyValue parKeyValueSql, string parWhere) {

            // Each pair becomes key = value, e.g. Name = 'Bob', Age = 3; the values must already
            // be SQL text, as FormatSql produces.
            var s = parKeyValueSql.FormatList("{0} = {1}", ", ");

            // parWhere is placed in the statement verbatim.
            s = string.Format(c_update, parName, s, parWhere);

            return s;
        }

        /// <summary>
        /// sql keyword NOT NULL condition
        /// </summary>
        /// <param name="parRequired">boolean content</param>
        private static string Required(bool parRequired) {
            if (parRequired == false) {
                // An explicit NULL is written for optional columns, not left out.
                return "NULL";
            }
            else {
                return "NOT NULL";
            }
        }


        /// <summary>
        /// sql keyword: PRIMARY KEY applicable
        /// </summary>
        /// <param name="parScField">xmldoc.field.property</param>
        internal static string ConstraintPrimaryKey(SectorField parScField) {
            string result = string.Empty;
            if (parScField.ValueLength("PrimaryKey") > 0) {
                // PRIMARY KEY followed by the key list in brackets.
                result = string.Format("PRIMARY KEY({0})",
                    parScField.ValueStr("PrimaryKey"));
            }
            return result;
        }

        /// <summary>
        /// create/update table: single field creation
        /// </summary>
        /// <param name="parField">xmldoc.field.property</param>
        /// <param name="parSyntax">db syntax</param>
        /// <param name="parRequired">not null constraint</param>
        /// <param name="parDefault">null or constraint</param>
        /// <returns></returns>
        internal static string CreateTableField(
					NodeField parField, SqlSyntax parSyntax,
                    bool parRequired, string parDefault) {

            // The four parts are joined by single spaces, so an empty default leaves a trailing
            // space.
            return string.Format("{0} {1} {2} {3}",
                parField.atName,
                MapType(parSyntax, parField),
                Required(parRequired),
                parDefault);
        }
    }
}
