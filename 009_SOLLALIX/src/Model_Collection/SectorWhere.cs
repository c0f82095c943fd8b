/*
 * Collects NodeWhere filter conditions for SqlSyntax.WhereClause. One Add overload builds a
 * condition from a field's name and data type, and ArrayNode returns the conditions typed.
 */
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Model_Collection
{
  public class SectorWhere:RawIndex
  {
    const string Name = "SectorWhere";
    
    public bool Add(NodeField parField, string parValue, string parOperator, string parConnector)
    { return Add(new NodeWhere(parField.atName, parValue, parOperator, parField.atDataType, parConnector)); }
    
    public bool Add(NodeWhere parWhere)
    { return base.Add(parWhere); }

    public NodeWhere[] ArrayNode()
    { return ArrayOf<NodeWhere>(); }
  
    public SectorWhere()
    {
    }
  }
}
