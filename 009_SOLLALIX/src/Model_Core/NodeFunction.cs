/*
 * Stores one function call found in a field expression as string-keyed entries of a RawKeyValue,
 * exposed as typed properties. One constructor fills it from a start match and its closing
 * parenthesis, the other from a match whose groups already hold name and parameters; both copy
 * name, label and range expression from the field. CalcRange turns the range expression into
 * inclusive row bounds for a row count, and IsInRange then tests row indexes against those bounds,
 * so CalcRange must run first.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Exception;

namespace SOLLALIX.Model_Core
{
  public class NodeFunction : RawKeyValue
  {
    private const String Name = "NodeFunction";

    // Key
    private const String c_main = "main";

    // AtrField
    private const String c_label = "label";

    private const String c_field = "field";
    private const String c_expfield = "expfield";
    private const String c_exprange = "exprange";

    // AtrCalc
    private const String c_rangeini = "rangeini";

    private const String c_rangeend = "rangeend";
    private const String c_param = "param";
    private const String c_function = "id";

    #region Methods

    public Boolean atMain
    {
      get { return ValueBool(c_main); }
      private set { SetValue(c_main, value); }
    }

    public Int32 atRangeIni
    {
      get { return ValueInt(c_rangeini); }
      private set { SetValue(c_rangeini, value); }
    }

    public Int32 atRangeEnd
    {
      get { return ValueInt(c_rangeend); }
      private set { SetValue(c_rangeend, value); }
    }

    public String atParam
    {
      get { return ValueStr(c_param); }
      set { SetValue(c_param, value); }
    }

    public String atFunction
    {
      get { return ValueStr(c_function); }
      set { SetValue(c_function, value); }
    }

    public String atExpRange
    {
      get { return ValueStr(c_exprange); }
      set { SetValue(c_exprange, value); }
    }

    public String atExpField
    {
      get { return ValueStr(c_expfield); }
      set { SetValue(c_expfield, value); }
    }

    public String atField
    {
      get { return ValueStr(c_field); }
      set { SetValue(c_field, value); }
    }

    public String atLabel
    {
      get { return ValueStr(c_label); }
      set { SetValue(c_label, value); }
    }

    public String GetFunction()
    {
      // Rebuilds the call text, e.g. atFunction "sum" and atParam "a, b" give "sum(a, b)".
      return $"{atFunction}({atParam})";
    }

    /// <summary>
    /// Spaces are removed before splitting on commas, so "a, b" gives {"a", "b"}, and an empty
    /// atParam gives a single empty string.
    /// </summary>
    public String[] ArrayParam()
    {
      return atParam.Replace(" ", String.Empty).Split(new[] { "," }, StringSplitOptions.None);
    }

    internal Boolean IsInRange(Int32 parIndex)
    {
      // Both bounds are inclusive.
      return (parIndex >= atRangeIni && parIndex <= atRangeEnd);
    }

    /// <summary>
    /// With an expression "start:offset", the first part becomes the start row and the second is
    /// added to parRowCount for the end row, e.g. "2:-1" with 10 rows gives rows 2 to 9. Without an
    /// expression, the span is 0 to parRowCount - 1, so 10 rows give 0 to 9.
    /// </summary>
    public void CalcRange(int parRowCount)
    {
      Int32[] arrRange;

      if (atExpRange.Length > 0)
      {
        String[] arrRangeExp = GearAux.Split(atExpRange, ":");
        arrRange = new[] { GearBase.ParseInt(arrRangeExp[0]), GearBase.ParseInt(arrRangeExp[1]) };
      }
      else
        arrRange = new[] { 0, -1 };

      atRangeIni = arrRange[0];
      atRangeEnd = parRowCount + arrRange[1];
    }

    // Construtor
    public NodeFunction(NodeField parField, MatchRegExp parStart, MatchRegExp parRegExp, Boolean parMain)
    {
      atField = parField.atName;
      atLabel = parField.atLabel;
      atExpRange = parField.atExpRange;
      // The expression key is derived from the field name, e.g. field "total" gives "exp_total".
      atExpField = "exp_" + atField;
      atFunction = parStart.GroupStr(1);
      // The parameter text is everything between the "name(" match and the matched ")", nested
      // calls included.
      atParam = parStart.Between(parRegExp, parField.atExpression);
      atMain = parMain;
    }

    // Construtor for Dashboard Fields
    public NodeFunction(String parExpField, MatchRegExp parMatch, NodeField parField)
    {
      // Takes the function name from group 2 and the parameter text from group 4 of parMatch.
      atExpField = parExpField;
      atFunction = parMatch.GroupStr(2);
      atParam = parMatch.GroupStr(4);
      atExpRange = parField.atExpRange;
      atField = parField.atName;
      atLabel = parField.atLabel;
    }

    #endregion Methods
  } // Class
} // Namespace
