/*
 * Splits a field expression into its function calls and stores each as a NodeFunction under a
 * sequential key. The constructor walks the matches of "name(" or ")" in order and pairs each ")"
 * with the latest open call. A call left open when another opens is pushed on collSub; when a ")"
 * finds no pending start, that call is popped, paired and marked main.
 */
using System;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Core
{
  public class SectorFunction : SectorNode
  {
    private const String Name = "SectorFunction";

    public NodeFunction this[String key]
    {
      get { return ValueAs<NodeFunction>(key); }
    }

    public NodeFunction this[Int32 index]
    {
      get { return ValueAs<NodeFunction>(index); }
    }

    public NodeFunction[] ArrayNode()
    {
      return ArrayOf<NodeFunction>();
    }

    // Construtor
    public SectorFunction(Model_AppXml.NodeField parField)
    {
      Boolean bMain = false;
      String strField;
      RawIndex collSub;
      NodeFunction field;
      MatchRegExp regStart = null;

      collSub = new RawIndex();
      foreach (MatchRegExp regCollection in GearRegExp.IgnoreCase(parField.atExpression, @"(\w+)\(|\)").ArrayNode())
      {
        if (regCollection.atContent.IndexOf("(") > -1)
        {
          // A new call opens before the previous one closed, so the previous start is saved to be
          // paired later.
          if (regStart != null)
            collSub.Add(regStart);

          regStart = regCollection;
        }

        if (regCollection.atContent != ")")
          continue;

        // Example "sum(avg(x))": "avg(" pushes "sum(", the first ")" pairs with avg, and the
        // second finds no pending start, so sum is popped and marked main, with parameters
        // "avg(x)".
        if (regStart == null)
        {
          regStart = collSub.ValueAs<MatchRegExp>(collSub.atLast);
          collSub.Delete(collSub.atLast);
          bMain = true;
        }

        field = new NodeFunction(parField, regStart, regCollection, bMain);
        strField = SequentialKey();
        base.Add(strField, field);

        bMain = false;
        regStart = null;
      }
    }
  }
}
