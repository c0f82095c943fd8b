/*
 * Parses a simple "name = value" condition and tests whether a RawXml attribute matches it,
 * ignoring case. An empty condition matches every node.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Collection
{
  internal class XmlRawFilter
  {
  
   private const string Name = "XmlRawFilter";
   
   private readonly string[] arWhere;

   private static string RemoveDelimiter(string parValue)
   {
    if(IsSqlString(parValue))
    {
     parValue = parValue.Substring(1, parValue.Length-2);
    }
    return parValue;
   }

   private static bool IsSqlString(string parValue) => 
    parValue.StartsWith("'") && parValue.EndsWith("'");

   /// <summary>
   /// A missing attribute gives false rather than an exception.
   /// </summary>
   internal bool IsMatch(RawXml parRawXml)
   {
    bool blMatch = false;
    try
    {
     if(arWhere == null) { return true; }
     if(parRawXml.ndXmlKeyValue.ExistKey(arWhere[0]))
     {
      blMatch = parRawXml.ValueStr(arWhere[0]).Equals(
       arWhere[1], StringComparison.InvariantCultureIgnoreCase);
     }
    }
    catch(Exception parEx)
    {
     GearModelCore.ShowException(parEx, Name, "IsMatch"); 
    }
    return blMatch;
   }

   /// <summary>
   /// The text must contain '='. arWhere[0] is the text before it and arWhere[1] the text up to any
   /// next '=', both trimmed, with surrounding single quotes stripped, so "code = 'AB'" gives
   /// "code" and "AB".
   /// </summary>
   internal XmlRawFilter(string parWhere)
   {
    if(parWhere.Length == 0)
    {
     return;
    }
    
    arWhere = parWhere.Split('=');
    arWhere[0] = arWhere[0].Trim(); // Use TRIM!
    arWhere[1] = RemoveDelimiter(arWhere[1].Trim());
   }
   
  }
}
