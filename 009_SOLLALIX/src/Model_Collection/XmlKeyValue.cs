/*
 * Exposes the attributes of one XmlNode as a key-value collection, reading and writing them in
 * place so changes land in the node's owner document. Reads go through the GearBase parsers.
 * SetValue and Update convert input with ParseStr and remove an attribute when the text is empty.
 * New attributes are created through the owner document and appended to the node. Wrappers built
 * from another wrapper share its node rather than copying its attributes.
 */
using System;
using System.Xml;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Collection
{
  public class XmlKeyValue : IKeyValue
  {
   private const string Name = "XmlKeyValue";

   /// <summary>
   /// The wrapped node. Attribute access throws NullReferenceException once Close has cleared it.
   /// </summary>
   private XmlNode fwXmlNode;
   /// <summary>
   /// Null for nodes that carry no attributes. ExistKey checks for this, the indexers do not.
   /// </summary>
   internal XmlAttributeCollection fwXmlAttributes => fwXmlNode.Attributes;

   private XmlDocument fwXmlDoc => fwXmlNode.OwnerDocument;

    
   #region Property Items
   
   #region Indexer Methods
   
   /// <summary>
   /// Position follows the node's attribute order, and the setter only changes an existing
   /// attribute.
   /// </summary>
   public string this[int index]
   {
    get => fwXmlAttributes[index].Value;
    set => fwXmlAttributes[index].Value = value;
   }

   /// <summary>
   /// Reading a missing key throws NullReferenceException because the collection returns null for
   /// it. Writing one appends a new attribute with an empty namespace.
   /// </summary>
   public string this[string key]
   {
    get => fwXmlAttributes[key].Value;
    set
    {
     if(ExistKey(key))
     {
      fwXmlAttributes[key].Value = value;
     }
     else
     {
      AttributeAdd(key, value, "");
     }
    }
   }
	  
   #endregion

   #endregion

   #region Public Methods
   
   public int atCount => fwXmlAttributes.Count;
   
   /// <summary>
   /// Returns false rather than throwing when the node has no attribute collection.
   /// </summary>
   public bool ExistKey(string parKey)
   {
    bool blResult = false;
    if(fwXmlAttributes != null)
    {
     blResult = fwXmlAttributes[parKey] != null;
    }
    return blResult;
   }

   public object Value(int parIndex) => fwXmlAttributes[parIndex].Value;
   
   public object Value(string parKey)
   {
    if(!ExistKey(parKey)) return null;
    return fwXmlAttributes[parKey].Value;
   }
   
   public string FormatValue(NodeField parField) => GearAux.FormatValue(Value(parField.atName), parField);
   
   public bool ValueEquals(int parIndex, object parValue) => Value(parIndex).Equals(parValue);

   /// <summary>
   /// Uses object Equals against the stored string, so comparing with a non-string such as 5 gives
   /// false, as does a missing key.
   /// </summary>
   public bool ValueEquals(string parKey, object parValue) => Value(parKey)?.Equals(parValue) ?? false;

   /// <summary>
   /// Compares as strings through GearAux.IsEqualStr after parValue.ToString(), so a null parValue
   /// throws NullReferenceException.
   /// </summary>
   public bool IsEqualStr(int parIndex, object parValue) => 
    GearAux.IsEqualStr(ValueStr(parIndex), parValue.ToString());

   public bool IsEqualStr(string parKey, object parValue) =>
    GearAux.IsEqualStr(ValueStr(parKey), parValue.ToString());

   public bool ValueBool(int parIndex) => GearBase.ParseBool(fwXmlAttributes[parIndex].Value);

   public bool ValueBool(string parKey) => GearBase.ParseBool(Value(parKey));

   public DateTime ValueDateTime(int parIndex) => GearBase.ParseDateTime(fwXmlAttributes[parIndex].Value);

   public DateTime ValueDateTime(string parKey) => GearBase.ParseDateTime(Value(parKey));

   public double ValueDbl(int parIndex) => GearBase.ParseDbl(fwXmlAttributes[parIndex].Value);

   public double ValueDbl(string parKey) => GearBase.ParseDbl(Value(parKey));
   
   /// <summary>
   /// Same as ValueDbl but passes true as ParseDbl's second argument.
   /// </summary>
   public double NeutralDbl(int parIndex) => GearBase.ParseDbl(fwXmlAttributes[parIndex].Value, true);

   public double NeutralDbl(string parKey) => GearBase.ParseDbl(Value(parKey), true);

   public float ValueFlt(int parIndex) => GearBase.ParseFlt(fwXmlAttributes[parIndex].Value);

   public float ValueFlt(string parKey) => GearBase.ParseFlt(Value(parKey));

   public T ValueEnum<T>(int parIndex) => GearBase.ParseEnum<T>(fwXmlAttributes[parIndex].Value);

   public T ValueEnum<T>(string parKey) => GearBase.ParseEnum<T>(Value(parKey));

   public int ValueInt(int parIndex) => GearBase.ParseInt(fwXmlAttributes[parIndex].Value);

   public int ValueInt(string parKey) => GearBase.ParseInt(Value(parKey));
   
   public long ValueLng(int parIndex) => GearBase.ParseLng(fwXmlAttributes[parIndex].Value);

   public long ValueLng(string parKey) => GearBase.ParseLng(Value(parKey));
   
   public string ValueStr(int parIndex) => GearBase.ParseStr(fwXmlAttributes[parIndex].Value);

   public string ValueStr(string parKey) => GearBase.ParseStr(Value(parKey));

   public int ValueLength(int parIndex) => GearAux.Length(fwXmlAttributes[parIndex].Value);

   public int ValueLength(string parKey) => GearAux.Length(Value(parKey));  
      
   public string RemoveSpecial(int parIndex) => GearBase.RemoveSpecial(ValueStr(parIndex));

   public string RemoveSpecial(string parKey) => GearBase.RemoveSpecial(ValueStr(parKey));

   /// <summary>
   /// An empty ParseStr result removes the attribute at that position instead of storing empty
   /// text. The removal shifts the positions of later attributes.
   /// </summary>
   public void SetValue(int parIndex, object parValue)
   {
    string strValue = GearBase.ParseStr(parValue);
    if(strValue.Length == 0)
    {
     fwXmlAttributes.Remove(fwXmlAttributes[parIndex]);  
    }
    else
    {
     this[parIndex] = strValue;
    }    
   }

   /// <summary>
   /// Empty text removes the attribute, so SetValue("a", "") deletes "a". Other text updates or
   /// appends it through the string indexer.
   /// </summary>
   public void SetValue(string parKey, object parValue)
   {
    string strValue = GearBase.ParseStr(parValue);
    if(strValue.Length == 0)
    {
     fwXmlAttributes.Remove(fwXmlAttributes[parKey]);  
    }
    else
    {
     this[parKey] = strValue ;
    }    
   }
   
   public void Update(IKeyValue parKeyValue)
   {
    Update(parKeyValue, ArrayKey());
   }

   /// <summary>
   /// With a null or empty key list the source's keys are used, so Update(source) on a node without
   /// attributes copies all of them. Listed keys the source lacks are skipped. Present ones are
   /// copied as strings: new keys through SetDefault, existing ones through SetValue, so an empty
   /// source value removes an existing attribute here.
   /// </summary>
   public void Update(IKeyValue parKeyValue, string[] parKey)
   {
    try
    {
     if(parKey == null || parKey.Length == 0)
     {
      parKey = parKeyValue.ArrayKey();
     }

     string strValue;
     foreach(string strKey in parKey) 
     {
      if(parKeyValue.ExistKey(strKey))
      {
       strValue = parKeyValue.ValueStr(strKey); 
       if(!ExistKey(strKey))
       {
        SetDefault(strKey, strValue);
       }
       else
       {
        SetValue(strKey, strValue);
       } 
      }
     } // Of for
    }
    catch(Exception parEx)
    {
     throw new Exception(parEx.Message + " : XmlKeyValue:Update");
    }
   }

   public string AttribName(int parIndex) => fwXmlAttributes[parIndex].Name;

   /// <summary>
   /// Follows the RawKeyValue listing rules: {0} is the attribute name and {1} its value. Empty
   /// values are skipped, and parReplace swaps separator text inside each item.
   /// </summary>
   public string FormatList(string parTemplate, string parSeparator, string parReplace)
   {
    string strResult = "";
    try
    {
     RawIndex rawResult = new RawIndex();
     foreach(XmlAttribute nsAttrib in fwXmlAttributes)
     {
      if(GearAux.Length(nsAttrib.Value) != 0)
      {
       strResult = string.Format(parTemplate, nsAttrib.Name, nsAttrib.Value);
       if(parReplace.Length > 0)
       {
        strResult = strResult.Replace(parSeparator, parReplace);         
       }
       rawResult.Add(strResult);
      }
     }
     strResult = rawResult.Join(parSeparator);
    }
    catch(Exception parEx)
    {
     GearModelCore.ShowException(parEx, Name, "FormatList"); 
    }
    return strResult;

   }

   public void SetDefault(string parKey, string parDefault) => SetNSDefault(parKey, parDefault, "");

   /// <summary>
   /// Leaves an existing attribute untouched. parNameSpace becomes the namespace URI passed to the
   /// owner document's CreateAttribute.
   /// </summary>
   public void SetNSDefault(string parKey, string parDefault, string parNameSpace)
   {
    if(!ExistKey(parKey))
    {
     AttributeAdd(parKey, parDefault, parNameSpace);
    }
   }

   private XmlAttribute AttributeAdd(string parKey, string parValue, string parNameSpace) => 
    fwXmlAttributes.Append(AttributeCreate(parKey, parValue, parNameSpace));

   /// <summary>
   /// A creation failure is reported through ShowException and gives null.
   /// </summary>
   private XmlAttribute AttributeCreate(string parKey, string parValue, string parNameSpace)
   {
    XmlAttribute xmlResult;
    try
    {
     xmlResult = fwXmlDoc.CreateAttribute(parKey, parNameSpace);
     xmlResult.Value = parValue;
    }
    catch(Exception parEx)
    {
     xmlResult = null;
     GearModelCore.ShowException(parEx, Name, "AttributeCreate"); 
    }
    return xmlResult;
   }
   
   /// <summary>
   /// Lists names in attribute order, matching the positions used by the int indexer.
   /// </summary>
   public string[] ArrayKey()
   {
    int intIndex = -1;
    string[] arrayResult;
    try
    {
     arrayResult = new string[fwXmlAttributes.Count];
     foreach(XmlAttribute attrib in fwXmlAttributes)// For all attributes
     {  
      arrayResult[intIndex += 1] = attrib.Name;
     } // Of foreach
    }
    catch(Exception parEx)
    {
     arrayResult = null;
     GearModelCore.ShowException(parEx, Name, "ArrayKey"); 
    }
    return arrayResult;
   }

   public object[] ArrayValue()
   {
    int intIndex = -1;
    object[] arrayResult;
    try
    {
     arrayResult = new object[fwXmlAttributes.Count];
     foreach(XmlAttribute attrib in fwXmlAttributes)// For all attributes
     {  
      arrayResult[intIndex += 1] = attrib.Value;
     } // Of foreach
    }
    catch(Exception parEx)
    {
     arrayResult = null;
     GearModelCore.ShowException(parEx, Name, "ArrayValue"); 
    }
    return arrayResult;
   }

   /// <summary>
   /// Reads the attribute's InnerText without a null check, so a missing key throws.
   /// </summary>
   public string Content(int parIndex) => fwXmlAttributes[parIndex].InnerText;

   public string Content(string parKey) => fwXmlAttributes[parKey].InnerText;
   
   #endregion
   
   /// <summary>
   /// Shares the other wrapper's node, so edits made through either one are visible in both.
   /// </summary>
   public XmlKeyValue(XmlKeyValue parXml) 
   {
    fwXmlNode = parXml.fwXmlNode;
   }

   public XmlKeyValue(RawXml parXml)
   {
    fwXmlNode = parXml.fwXmlNode;
   }

   public XmlKeyValue(XmlNode parXmlNode)
   {
    fwXmlNode = parXmlNode;
   }

   /// <summary>
   /// Drops only the reference. The node and its attributes stay in the document.
   /// </summary>
   public virtual void Close()
   {
    fwXmlNode = null;
   }

  }
}
