/*
 * Holds one filter condition for a SQL WHERE clause: a field name, a value, an operator, a data
 * type and the connector to the next condition. All of them are stored as key/value entries.
 * SqlSyntax.WhereClause reads these entries to build its SQL text.
 */
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;
using System;

namespace SOLLALIX.Model_Collection
{
  public class NodeWhere:RawKeyValue
  {
    const string Name = "NodeWhere";
    const string c_id = "FieldName";
    const string c_value = "FieldValue";
    const string c_operator = "Operator";
    const string c_datatype = "DataType";
    const string c_connector = "Connector";
    
    public string atName
    {
      get { return ValueStr(c_id); }
      set { this[c_id] = value; }
    }

    public string atValue
    {
      get { return ValueStr(c_value); }
      set { this[c_value] = value; }
    }
    
    public string atOperator
    {
      get { return ValueStr(c_operator); }
      set { this[c_operator] = value; }
    }

    public Model_Const.sollalix_DataType atDataType
    {
      get { return ValueEnum<Model_Const.sollalix_DataType>(c_datatype); }
      set { this[c_datatype] = value; }
    }

    public string atConnector
    {
      get { return ValueStr(c_connector); }
      set { this[c_connector] = value; }
    }
    
    /// <summary>
    /// Runs this() first, so every entry already exists before the given values overwrite them.
    /// </summary>
    public NodeWhere(string parFieldName, string parFieldValue, string parOperator,
                     Model_Const.sollalix_DataType parDataType, string parClauseConnector)
     : this()
    {
      atName = parFieldName;
      atOperator = parOperator;
      atValue = parFieldValue;
      atConnector = parClauseConnector;
      atDataType = parDataType;
    }

    /// <summary>
    /// Splits the delimited text with SyntaxSplit and assigns each piece by position over the
    /// entries this() created, not by key name.
    /// </summary>
    public NodeWhere(string parDelimitedWhere)
      : this()
    {
      var fnWheres = parDelimitedWhere.SyntaxSplit(true);
      for (int parCursor = 0; parCursor < fnWheres.Length; parCursor++)
        this[parCursor] = fnWheres[parCursor];
    }
    
    /// <summary>
    /// Seeds every entry with an empty string and the type with String, so the getters always find
    /// a value.
    /// </summary>
    public NodeWhere()
    {
      atOperator = atName = "";
      atConnector = atValue = "";
      atDataType = Model_Const.sollalix_DataType.String;
    }
  }
}
