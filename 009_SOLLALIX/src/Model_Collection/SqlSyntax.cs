/*
 * Builds SQL text for one database connection: WHERE clauses from NodeWhere conditions, ORDER BY
 * lists, and UPDATE and INSERT statements for a row. It can also read every table listed in the
 * schema. Dialect pieces such as the LIKE wildcard, the placeholder format and the date masks are
 * key/value entries taken from the map given to the constructor. Statements run through the
 * IEdgeSql held in ndEdgeSql. Most methods catch exceptions, show them with ShowException and
 * return an empty string, null or false instead of throwing.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;
using System;


namespace SOLLALIX.Model_Collection
{
  public class SqlSyntax:RawKeyValue
  {
    const string Name = "SqlSyntax";
    IEdgeSql ndEdgeSql;
    /// <summary>
    /// Characters accepted by OperatorValue as a leading comparison operator, up to two of them.
    /// </summary>
    const string c_Operators = "><!=";

    internal string atLikeCard { get { return ValueStr(GearRdms.c_likecard); } set { SetValue(GearRdms.c_likecard, value); } }
    internal string atHolder { get { return ValueStr(GearRdms.c_holder); } set { SetValue(GearRdms.c_holder, value); } }
    internal string atDateMsk { get { return ValueStr(GearRdms.c_mskdate); } set { SetValue(GearRdms.c_mskdate, value); } }
    internal string atDateSql { get { return ValueStr(GearRdms.c_sqldate); } set { SetValue(GearRdms.c_sqldate, value); } }
    internal string atDateCur { get { return ValueStr(GearRdms.c_curdate); } set { SetValue(GearRdms.c_curdate, value); } }
    /// <summary>
    /// Not stored in the map, so it must be set before OrderByClause is called.
    /// </summary>
    internal string atOrderBySep { get; set; }
    internal ActProgressMessage ndActProgress { get; private set; }

    /// <summary>
    /// Empty values are skipped. A condition joins the OR group when its own connector or the
    /// previous kept condition's connector is OR; otherwise it joins the AND list. For example
    /// a(AND), b(OR), c gives "a AND (b OR c)". When there are several conditions, the last
    /// connector is overwritten with "(None)" on the caller's object, so a trailing OR cannot pull
    /// the last one in by itself. parSuccess is only ever set to true.
    /// </summary>
    internal string WhereClause(NodeWhere[] parWhere, ref bool parSuccess)
    {
      string fnClause;
      string fnConnector = "";
      try
      {
        if (parWhere.Length > 1)
          parWhere[parWhere.Length - 1].atConnector = "(None)";
        string fnValue;

        RawIndex fnGroup, fnAll;
        fnAll = new RawIndex();
        fnGroup = new RawIndex();

        foreach (var item in parWhere)
        {
          if (item.atValue.Length == 0)
            continue;

          fnValue = item.atValue;
          // A value of "Is Null" bypasses type formatting and becomes "Name Is Null".
          if (IsNulStatement(fnValue))
            fnValue = item.atName + ' ' + fnValue;
          else
          fnValue = ClauseByDataType(item);
          
          if (item.atConnector.Trim().ToUpper() == "OR" | fnConnector.Trim().ToUpper() == "OR")
            fnGroup.Add(fnValue);
          else
            fnAll.Add(fnValue);
          
          // Skipped conditions never reach this line, so the "previous" connector is that of the
          // last non-empty condition.
          fnConnector = item.atConnector;
        }

        // With no OR group, the clause is the AND list alone. With no AND items, it is the OR
        // group without parentheses.
        fnClause = fnGroup.Join(" OR ");
        if (fnClause.Length == 0)
          fnClause = fnAll.Join(" AND ");
        else
        if (fnAll.ndCount > 0)
        fnClause = string.Format("{0} AND ({1})", fnAll.Join(" AND "), fnClause);
        
        parSuccess = true;
      }
      catch (Exception ex)
      {
        fnClause = string.Empty;
        ex.ShowException(Name, "WhereClause");
      }
      
      return fnClause;
    }

    /// <summary> Formata o argumento de filtro de acordo com o tipo do campo </summary>
    /// <param name="parWhere">Estrutura de dados do filtro </param>
    /// <returns>Retorna a expressão para uso no SQL </returns>
    string ClauseByDataType(NodeWhere parWhere)
    {
      string fnArgument;
      try
      {
        fnArgument = parWhere.atValue;
        // Numbers and dates go to WhereRange, and a logical value becomes "Name = parsed bool".
        // Strings are matched in this order: operator "in" gives an IN list; a value starting with
        // "in(" has its closing parenthesis stripped and becomes an IN list; a value starting with
        // "=" or an "=" operator gives an exact match; anything else becomes LIKE. Other types
        // throw NodeException, which is caught and turns into an empty string.
        switch (parWhere.atDataType)
        {
          case sollalix_DataType.Integer:
          case sollalix_DataType.Double:
          case sollalix_DataType.DateTime:
            fnArgument = WhereRange(parWhere);
            break;

          case sollalix_DataType.Logical:
            fnArgument = string.Format("{0} = {1}", parWhere.atName, GearBase.ParseBool(fnArgument));
            break;
          
          case sollalix_DataType.String:

            if (parWhere.atOperator.IsEqualStr("in"))
              fnArgument = string.Format("{0} {1}({2})", parWhere.atName, parWhere.atOperator, ListSql(fnArgument));
            else 
            if (fnArgument.StartsWith("in(", StringComparison.CurrentCultureIgnoreCase))
            {
              var fnList = fnArgument.Substring(3).Trim();
              if (fnList.EndsWith(")"))
                fnList = fnList.Substring(0, fnList.Length - 1);
              fnArgument = string.Format("{0} in({1})", parWhere.atName, ListSql(fnList));
            }
            else
            if (fnArgument.StartsWith("="))
              fnArgument = string.Format("{0} = {1}", parWhere.atName, 
                GearBase.ParseSql(sollalix_DataType.String, fnArgument.Substring(1).Trim().Trim('\'')));
            else
            if (parWhere.atOperator.Trim() == "=")
              fnArgument = string.Format("{0} = {1}", parWhere.atName, GearBase.ParseSql(sollalix_DataType.String, fnArgument));
            else
              fnArgument = LikeWhere(parWhere.atName, atLikeCard, fnArgument);
            break;

          default:
            throw new NodeException(EnumStringTable.throw_object_Implemented, "Type", parWhere.atDataType);
        }
      }
      catch (Exception ex)
      {
        fnArgument = string.Empty;
        ex.ShowException(Name, "ClauseByDataType");
      }
      
      return fnArgument;
    }

    /// <summary>
    /// The value is split with SyntaxSplit. Two parts make a range, with the first part compared by
    /// the operator and the second by " &lt;= ". With no operator given, "10" and "20" give "Name
    /// &gt;= 10 AND Name &lt;= 20". An empty second part is dropped, and a single value defaults to
    /// " = ". The chosen default is written back into parWhere.atOperator.
    /// </summary>
    string WhereRange(NodeWhere parWhere)
    {
      string[] fnValue;
      string fnName;
      string fnResult = "";

      try
      {
        fnName = parWhere.atName;
        sollalix_DataType fnType = parWhere.atDataType;
        fnValue = parWhere.atValue.Trim().SyntaxSplit(true);
        if (fnValue.Length > 1 && fnValue[1].Length == 0)
          Array.Resize(ref fnValue, 1);

        if (parWhere.atOperator.Length == 0)
          parWhere.atOperator = fnValue.Length > 1 ? " >= " : " = ";

        fnResult = fnName + OperatorValue(fnValue[0], parWhere.atOperator, fnType);
        if (fnValue.Length > 1)
          fnResult = fnResult + " AND " + fnName + OperatorValue(fnValue[1], " <= ", fnType);
      }
      catch (Exception ex)
      { ex.ShowException(Name, "WhereRange"); }
      
      return fnResult;
    }

    /// <summary>
    /// An operator at the start of the value overrides the default: "&gt;=5" gives "&gt;=" and "5",
    /// while "5" keeps parDefaultOperator. Up to two characters from c_Operators are taken. "Is
    /// Null" returns " Is Null" unchanged.
    /// </summary>
    string OperatorValue(string parValue, string parDefaultOperator, sollalix_DataType parDataType)
    {
      int fnStrIndex = 0;
      string fnResult = "";

      try
      {
        if (IsNulStatement(parValue))
          return " " +  parValue;

        string[] fnList = { parDefaultOperator, parValue };

        for (int parCursor = 0; parCursor < 2; parCursor++)
        {
          if (c_Operators.IndexOf(parValue.Substring(parCursor, 1)) == -1)
            break;
          fnStrIndex++;
        }

        if (fnStrIndex > 0)
        {
          fnList[0] = parValue.Substring(0, fnStrIndex);
          fnList[1] = parValue.Substring(fnStrIndex);
        }
        
        fnResult = fnList[0] + ParseWhere(fnList[1], parDataType);
      }
      catch (Exception ex)
      { ex.ShowException(Name, "OperatorValue"); }
      
      return fnResult;
    }

    /// <summary>
    /// Doubles are formatted with FormatUS, so the decimal separator is a point. Dates go through
    /// GearRdms.DateValue using this object's date entries. Any other type yields an empty string.
    /// </summary>
    string ParseWhere(string parValue, sollalix_DataType parDataType)
    {
      string fnResult = "";
      
      try
      {
        switch (parDataType)
        {
          case sollalix_DataType.Double:  fnResult = parValue.ParseDbl().FormatUS(); break;
          case sollalix_DataType.Integer: fnResult = parValue.ParseInt().ToString();  break;
          case sollalix_DataType.DateTime:fnResult = GearRdms.DateValue(this, parValue); break;
        }
      }
      catch (Exception ex)
      { ex.ShowException(Name, "ParseWhere"); }
      
      return fnResult;
    }

    /// <summary>
    /// Splits on commas, trims spaces and single quotes, formats each item as a string with
    /// ParseSql, and rejoins with ", ". A comma inside an item therefore splits it.
    /// </summary>
    string ListSql(string parList)
    {
      var fnItems = parList.Split(',');
      var fnList = new object[fnItems.Length];
      for (int parCursor = 0; parCursor < fnItems.Length; parCursor++)
        fnList[parCursor] = GearBase.ParseSql(sollalix_DataType.String, fnItems[parCursor].Trim().Trim('\''));
      return string.Join(", ", fnList);
    }

    /// <summary>
    /// The wildcard is appended only at the end, so the match is on the value's prefix.
    /// </summary>
    string LikeWhere(string parFieldName, string parWildCard, string parValue)
    { return parFieldName + " LIKE " + GearBase.ParseSql(sollalix_DataType.String, parValue + parWildCard); }
    
    /// <summary>
    /// Trimmed, then compared through IsEqualStr.
    /// </summary>
    bool IsNulStatement(string parStatement)
    { return parStatement.Trim().IsEqualStr("Is Null"); }

    /// <summary>Formata o ordenamento de resultado dos filtro</summary>
    /// <param name="parIndex">Campos a ordenar</param>
    /// <returns>Retorna trecho da expressão para uso</returns>
    public string OrderByClause(RawIndex parIndex)
    { return parIndex.Join(atOrderBySep); }

    /// <summary>
    /// atHolder is used as a composite format string, with parValue replacing {0}.
    /// </summary>
    public string FieldHolder(string parValue)
    { return string.Format(atHolder, parValue); }
    
    internal bool SetActMessage(ActProgressMessage parActMessage)
    {
      ndActProgress = parActMessage;
      return true;
    }
    
    /// <summary>
    /// Reads the schema listing, then for each TABLE_SCHEMA/TABLE_NAME row resolves the table name,
    /// reports progress and selects up to parMaxRecords rows of all columns. The name is stored on
    /// each result. Returns null when the schema is null or when any step throws.
    /// </summary>
    internal RawTable[] ArrayTable(sollalix_DbSchema parDbSchema, int parMaxRecords)
    {
      var fnResult = -1;
      RawTable fnScheme;
      RawTable[] fnListTable;

      try
      {
        fnScheme = ndEdgeSql.DbSchema(parDbSchema, null, null);
        if (fnScheme == null)
          return null;

        var fnList = fnScheme.scRow.ArrayNode();
        fnListTable = new RawTable[fnList.Length];
        foreach (var item in fnList)
        {
          var fnDbTable = ndEdgeSql.GetDbTable(item.ValueStr("TABLE_SCHEMA"), item.ValueStr("TABLE_NAME"));
          SetMessage(fnDbTable, fnResult);

          // fnScheme is reused for each result; the schema rows were already copied into fnList.
          fnListTable[++fnResult] = fnScheme = ndEdgeSql.SelectCommand("*", fnDbTable, "", "", parMaxRecords, true);
          fnScheme.dbTable = fnDbTable;
        }
      }
      catch (Exception ex)
      {
        fnListTable = null;
        ex.ShowException(Name, "ArrayTable");
      }

      return fnListTable;
    }
    
    /// <summary>Gera instrução de gravação do schema da tabela (campos com PrimaryKey)</summary>
    /// <param name="parScPKey">Campos ligados à indexação da tabela</param>
    internal bool Update(RawRow parRow, SectorPrimaryKey parScPKey)
    {
      bool fnResult = false;
      string fnWhere = "";
      string fnCommand = "";

      try
      {
        // FormatSql maps each field to its SQL value, and null means formatting failed.
        // Primary-key fields are removed from the SET list because they form the WHERE. Without a
        // key WHERE, the auto-increment column is used instead and is also removed from SET. The
        // result is true only when Execute reports more than 0 affected rows.
        SectorField fnSector = parScPKey.scField;
        RawKeyValue fnField = GearRdms.FormatSql(this, fnSector, parRow);
        if (fnField == null)
          return false;

        fnWhere = parScPKey.Where(parRow, null);
        foreach (var item in parScPKey.ArrayKey())
          fnField.Delete(item);

        if (fnWhere.Length == 0)
        {
          var fnAutoInc = parScPKey.AutoInc().atName;
          if (fnAutoInc != null)
          {
            fnWhere = string.Format("{0} = {1}", fnAutoInc, fnField[fnAutoInc]);
            fnField.Delete(fnAutoInc);
          }
        }

        fnCommand = GearRdms.ClauseUpdate(parRow.atName, fnField, fnWhere);
        fnResult = ndEdgeSql.Execute(fnCommand, false) > 0;
      }
      catch (Exception ex) 
      { ex.ShowException(Name, "Update", fnCommand); }
      
      return fnResult;
    }

    /// <summary>Gera instrução de gravação do schema da tabela (campos com PrimaryKey)</summary>
    /// <param name="parScPKey">Campos ligados à indexação da tabela</param>
    internal bool Insert(RawRow parRow, SectorPrimaryKey parScPKey)
    {
      bool fnResult = false;
      int fnValue;
      string fnFields = "";
      string fnSql = "";
      string fnPrimary = null;

      try
      {
        // The auto-increment column is removed so the database assigns it.
        SectorField fnSector = parScPKey.scField;
        RawKeyValue fnField = GearRdms.FormatSql(this, fnSector, parRow);
        if (fnField == null)
          return fnResult;

        fnPrimary = parScPKey.AutoInc().atName;
        if (fnPrimary.Length > 0)
          fnField.Delete(fnPrimary);

        fnSql = GearRdms.ClauseInsert(parRow.atName, fnField.ArrayKey(), fnField.ArrayValue());
        
        // A non-negative result counts as success. With an auto-increment column, that value is
        // used as the new row's id in the reread filter; otherwise the filter is built from the
        // row's key values.
        fnValue = ndEdgeSql.Execute(fnSql, true);
        if (fnValue > -1)
        {
          fnResult = true;
          if (fnPrimary.Length > 0)
            fnPrimary = string.Format("{0} = {1}", fnPrimary, fnValue);
          else
            foreach (var item in parScPKey.ArrayNode())
            {
              if (fnPrimary.Length > 0)
                fnPrimary += " AND ";
              fnPrimary += string.Format("{0} = {1}", item.atName, parRow.ValueSql(item.atName));
            }

          fnFields = string.Join(", ", fnSector.ArrayKey());
          // Rereads the inserted row by its key and copies the first result back into parRow, so
          // values set by the database show in the row.
          var fnListRow = ndEdgeSql.SelectCommand(fnFields, parRow.atName, fnPrimary, "", 1000, false);
          if (fnListRow != null)
            parRow.SetArray(fnListRow[0].ArrayValue());
        }
      }
      catch (Exception ex) 
      { ex.ShowException(Name, "Insert"); }
      
      return fnResult;
    }
    
    /// <summary>
    /// Returns true when no progress callback is set; otherwise it returns the callback's answer.
    /// </summary>
    bool SetMessage(string parMessage, double parValue)
    {
      bool fnResult = true;
      if (ndActProgress != null)
        fnResult = ndActProgress(parMessage, parValue);
      return fnResult;
    }

    internal SqlSyntax(IEdgeSql parEdgeSql, RawKeyValue parMapType) : base(parMapType)
    { ndEdgeSql = parEdgeSql; }

    /// <summary>
    /// Drops the connection and the callback before closing the base map.
    /// </summary>
    public override void Close()
    {
      ndEdgeSql = null;
      ndActProgress = null;
      base.Close();
    }
  }
}
