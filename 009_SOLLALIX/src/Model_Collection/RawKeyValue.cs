/*
 * Stores named values in a string-keyed dictionary and offers access by key or by position, typed
 * reads through the GearBase parsers, bulk copying, formatted listing and sequential key
 * generation. Positional access walks the dictionary's enumeration order with ElementAt, so an
 * index only has meaning against the current contents. Keyed reads through the indexer throw
 * NodeException for a missing key, while Value and ValueAs return null or default(T) instead.
 * scOrigin links an instance to the SectorNode that holds it, and Close empties and drops the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;  
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;

namespace SOLLALIX.Model_Collection
{
 public class RawKeyValue : IKeyValue
 {
  private const string Name = "RawKeyValue";
  
  #region Property Items
  
  #region Indexer Methods

  /// <summary>
  /// Reads wrap any lookup failure in a NodeException whose message is the original one followed by
  /// " : " and the key. Writes add the key or replace its value.
  /// </summary>
  public virtual object this[string key]
  {
   get
   { 
    try
    {
     return fwDictionary[key];
    }
    catch(Exception parEx)
    {
     throw new NodeException(parEx.Message + " : " + key);
    }
   }
   set => fwDictionary[key] = value;
  }
  
  /// <summary>
  /// Each call walks the enumeration from the start through ElementAt. An index outside
  /// 0..atCount-1 throws ArgumentOutOfRangeException, and the setter only replaces an existing
  /// entry, never adds one.
  /// </summary>
  public virtual object this[int index]
  {
   get => fwDictionary.ElementAt(index).Value;
   set => fwDictionary[GetKey(index)] = value;
  }
  #endregion

  private Dictionary<string, object> fwDictionary { get; set; }
  
  /// <summary>
  /// Last number handed out by SequentialKey. It is kept apart from the count, so numbers keep
  /// rising after deletions.
  /// </summary>
  private int atUniqueSeq { get; set; }
  
  /// <summary>
  /// Set by SectorNode.Add to the node this instance was stored in, and cleared by Close.
  /// </summary>
  public SectorNode scOrigin { get; protected internal set; }
  
  #endregion

  #region Public Methods

  #region Internals 
  
  /// <summary>
  /// Builds string pairs for an HTTP form post by calling ToString on each value. A null value
  /// makes ToString throw, which is reported through GearModelCore.ShowException and yields null
  /// instead of an array.
  /// </summary>
  internal KeyValuePair<string, string>[] ArrayHttpPost()
  {
   KeyValuePair<string, string>[] arrayResult;
   try
   {
    RawIndex rawResult = new RawIndex();
    foreach (var kvpItem in fwDictionary)
    {
     rawResult.Add(new KeyValuePair<string, string>(kvpItem.Key, kvpItem.Value.ToString()));
    }
    arrayResult = rawResult.ArrayOf<KeyValuePair<string, string>>();
   }
   catch(Exception parEx)
   {
    arrayResult = null;
    GearModelCore.ShowException(parEx, Name, "ArrayHttpPost");
   }
   return arrayResult;
  }

  /// <summary>
  /// The old key must exist, since the indexer read throws NodeException otherwise. An entry
  /// already under the new key is overwritten.
  /// </summary>
  internal bool RenameKey(string parKeyOld, string parKeyNew)
  {
   bool blResult = false;
   try
   {
    object objValue = this[parKeyOld];
    if(Delete(parKeyOld))
    {
     Add(parKeyNew, objValue);
     blResult = true;
    }
   }
   catch(Exception parEx)
   {
    throw parEx;
   }
   return blResult;
  }
  
  #endregion 

  /// <summary>
  /// Uses the same enumeration order as the int indexer, so GetKey(i) and this[i] describe one
  /// entry.
  /// </summary>
  public string GetKey(int parIndex) => fwDictionary.ElementAt(parIndex).Key;
  
  /// <summary>
  /// Casts directly, so unlike the keyed overload a value of another type throws
  /// InvalidCastException instead of giving default(T).
  /// </summary>
  public T ValueAs<T>(int parIndex) => (T)this[parIndex];
   
  public T ValueAs<T>(string parKey) => ValueAs<T>(parKey, false);
   
  /// <summary>
  /// Gives default(T) when the key is absent or its value is null or not a T. Only an absent key
  /// with parRequired true throws NodeException. For example, ValueAs&lt;int&gt;("n") with "n"
  /// holding the string "5" gives 0.
  /// </summary>
  public T ValueAs<T>(string parKey, bool parRequired)
  {
   T objResult;
   try
   {
    if(ExistKey(parKey))
    {
     object objValue = this[parKey];
     if(objValue is T)
     {
      T objKeyValue = (T)objValue;
      objResult = objKeyValue;
     }
     else
     {
      objResult = default(T);
     }
    }
    else
    {
     if(parRequired)
     {
      throw new NodeException(EnumStringTable.throw_object_found, "Key", parKey);
     }
     objResult = default(T);
    }
   }
   catch{ throw; }
   return objResult;
  }

  public int atCount => fwDictionary.Count;

  public void Add(string parKey, object parValue)
  {
   fwDictionary[parKey] = parValue;
  }
  
  /// <summary>
  /// Copies every key of the source, overwriting values already stored under the same key.
  /// </summary>
  public void Add(IKeyValue parKeyValue)
  {
   foreach (var strKey in parKeyValue.ArrayKey())
   {
    fwDictionary[strKey] = parKeyValue.Value(strKey);
   }
  }

  public string[] ArrayKey() => fwDictionary.Select(T => T.Key).ToArray();
  
  /// <summary>
  /// Sorts a fresh array of keys and leaves the dictionary in its own order.
  /// </summary>
  public string[] ArrayKeySorted()
  {
   string[] arrayResult = ArrayKey();
   Array.Sort(arrayResult);
   return arrayResult;
  }

  public object[] ArrayValue() => fwDictionary.Select(T => T.Value).ToArray();

  /// <summary>
  /// Skips values that are null or not a T, so the result can be shorter than atCount. After Close
  /// this returns null instead of throwing.
  /// </summary>
  public T[] ArrayOf<T>() => fwDictionary?.Where(K => K.Value is T ).Select(K => (T)K.Value).ToArray();

  /// <summary>
  /// Calls GetType on each value, so a null value throws NullReferenceException.
  /// </summary>
  public Type[] ArrayType() => fwDictionary.Select(T => T.Value.GetType()).ToArray();
  
  public void Delete(int parIndex) => fwDictionary.Remove(fwDictionary.ElementAt(parIndex).Key);
  
  /// <summary>
  /// Returns true whether or not the key was present, which lets RenameKey go on to Add.
  /// </summary>
  public bool Delete(string parKey)
  {
   fwDictionary?.Remove(parKey);
   return true;
  }
  
  public void DeleteAll() => fwDictionary.Clear();
  
  public bool ExistKey(string parKey) => fwDictionary.ContainsKey(parKey);

  /// <summary>
  /// Refreshes only keys this instance already has. Keys found only in the source are not added.
  /// </summary>
  public void Update(IKeyValue parKeyValue) => Update(parKeyValue, ArrayKey());

  /// <summary>
  /// Each listed key that exists in the source is copied here, added if new. Listed keys the source
  /// lacks are left as they are. Any failure is rethrown as a plain Exception whose message gains "
  /// : RawKeyValue:Update".
  /// </summary>
  public void Update(IKeyValue parKeyValue, string[] parKey)
  {
   try
   {
    foreach(string strKey in parKey) // For
    {
     if(parKeyValue.ExistKey(strKey))
     {
      fwDictionary[strKey] = parKeyValue.Value(strKey);
     }
    } // Of for
   }
   catch(Exception parEx)
   {
    throw new Exception(parEx.Message + " : RawKeyValue:Update");
   }
  }
  


  #region Auxiliar methods
  
  public string FormatList(string parTemplate, string parSeparator) => 
   FormatList(parTemplate, parSeparator, "");

  /// <summary>
  /// Formats each entry with {0} as key and {1} as value, skips values whose GearAux.Length is 0,
  /// then joins the items with parSeparator. A non-empty parReplace swaps separator text inside
  /// each item. For example, template "{0}={1}", separator ";" and replace "," turn key "a" with
  /// value "x;y" into "a=x,y".
  /// </summary>
  public string FormatList(string parTemplate, string parSeparator, string parReplace)
  {
   string strResult = "";
   try
   {
    RawIndex rawResult = new RawIndex();
    foreach(KeyValuePair<string, object> kvAttrib in fwDictionary)
    {
     if(GearAux.Length(kvAttrib.Value) != 0)
     {
      strResult = string.Format(parTemplate, kvAttrib.Key, kvAttrib.Value);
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

  /// <summary>
  /// Adds each field's atName with its atDefault, overwriting existing values. A failure is
  /// reported and keeps the fields added before it.
  /// </summary>
  public void Fill(NodeField[] parField)
  {
   try
   {
    foreach(var nsAttrib in parField)
    {
     Add(nsAttrib.atName, nsAttrib.atDefault);
    }
   }
   catch(Exception parEx)
   {
    GearModelCore.ShowException(parEx, Name, "Fill");
   }
  }

  public string SequentialKey() => SequentialKey("K_{0}");

  public string SequentialKey(string parKeyMask) => SequentialKey(parKeyMask, out int _);
  
  /// <summary>
  /// Raises the counter to the entry count if it is lower, then increments it and formats it with
  /// four digits. With 3 entries and a counter of 0, mask "K_{0}" yields "K_0004", and a second
  /// call without adding yields "K_0005". The key is only produced, never inserted.
  /// </summary>
  public string SequentialKey(string parKeyMask, out int outUniqueSeq) 
  {
   if(this.fwDictionary.Count > this.atUniqueSeq)
   {
    this.atUniqueSeq = this.fwDictionary.Count;
   }

   outUniqueSeq = ++atUniqueSeq;
   // ReSharper disable once InconsistentNaming
   string strResult = string.Format(parKeyMask, this.atUniqueSeq.ToString("0000"));  
   return strResult; 
  }
  
  /// <summary>
  /// Adds only when the key is absent, so an existing value is kept even if it is null.
  /// </summary>
  public void SetDefault(string parKey, object partValue)
  {
   if(!this.ExistKey(parKey))
   {
    Add(parKey, partValue);
   }
  }

  public object Value(int parIndex) => this[parIndex];
  
  /// <summary>
  /// Checks ExistKey first, so a missing key yields null rather than the indexer's NodeException.
  /// </summary>
  public object Value(string parKey)
  {
   if(!ExistKey(parKey)) return null;
   return this[parKey];
  }
  
  public string FormatValue(NodeField parField) => GearAux.FormatValue(Value(parField.atName), parField);
   
  /// <summary>
  /// Throws NullReferenceException when the stored value is null.
  /// </summary>
  public bool ValueEquals(int parIndex, object parValue) => Value(parIndex).Equals(parValue);

  /// <summary>
  /// Unlike the XML version, this compares with object Equals, not as strings, and gives false
  /// when the key is missing.
  /// </summary>
  public bool IsEqualStr(string parKey, object parValue) => Value(parKey)?.Equals(parValue) ?? false;
   
  /// <summary>
  /// Int overloads read through the positional indexer and throw on a bad index. String overloads
  /// go through Value and hand null to the parser for a missing key.
  /// </summary>
  public bool ValueBool(int parIndex) => GearBase.ParseBool(this[parIndex]);

  public bool ValueBool(string parKey) => GearBase.ParseBool(Value(parKey));

  public DateTime ValueDateTime(int parIndex) => GearBase.ParseDateTime(this[parIndex]);

  public DateTime ValueDateTime(string parKey) => GearBase.ParseDateTime(Value(parKey));

  public double ValueDbl(int parIndex) => GearBase.ParseDbl(this[parIndex]);

  public double ValueDbl(string parKey) => GearBase.ParseDbl(Value(parKey));

  public float ValueFlt(int parIndex) => GearBase.ParseFlt(this[parIndex]);

  public float ValueFlt(string parKey) => GearBase.ParseFlt(Value(parKey));

  public T ValueEnum<T>(int parIndex) => GearBase.ParseEnum<T>(this[parIndex]);

  public T ValueEnum<T>(string parKey) => GearBase.ParseEnum<T>(Value(parKey));

  public int ValueInt(int parIndex) => GearBase.ParseInt(this[parIndex]);

  public int ValueInt(string parKey) => GearBase.ParseInt(Value(parKey));

  public string ValueStr(int parIndex) => GearBase.ParseStr(this[parIndex]);

  public string ValueStr(string parKey) => GearBase.ParseStr(Value(parKey));

  public int ValueLength(int parIndex) => GearAux.Length(this[parIndex]);

  public int ValueLength(string parKey) => GearAux.Length(Value(parKey));
   
  public void SetValue(int parIndex, object parValue) => this[parIndex] = parValue;

  public void SetValue(string parKey, object parValue) => this[parKey] = parValue;
  
  public string RemoveSpecial(int parIndex) => GearBase.RemoveSpecial(ValueStr(parIndex));

  public string RemoveSpecial(string parKey) => GearBase.RemoveSpecial(ValueStr(parKey));

  #endregion

  /// <summary>
  /// The copy gets its own dictionary but shares the value objects, and scOrigin is not carried
  /// over.
  /// </summary>
  public RawKeyValue Duplicate() => new RawKeyValue(this);

  #endregion

  #region Construct / Destructor
  public RawKeyValue()
  {
   fwDictionary = new Dictionary<string, object>();
  }

  /// <summary>
  /// Creates each key from GearAux.SyntaxSplit with a null value. Dictionary.Add throws
  /// ArgumentException if the split yields one key twice.
  /// </summary>
  public RawKeyValue(string parKeyList) : this()
  {
   foreach (var strKey in GearAux.SyntaxSplit(parKeyList, true))
   {
    fwDictionary.Add(strKey, null);
   }
  }

  /// <summary>
  /// A null source gives an empty instance instead of throwing.
  /// </summary>
  public RawKeyValue(RawKeyValue parKeyValue)
  {
   if(parKeyValue == null)
   {
    fwDictionary = new Dictionary<string, object>();
    return;
   } 
   fwDictionary = new Dictionary<string, object>(parKeyValue.fwDictionary); 
  }

  internal RawKeyValue(Dictionary<string, object> parDicKeyValue)
  {
   fwDictionary = new Dictionary<string, object>(parDicKeyValue); 
  }
  
  /// <summary>
  /// Takes a snapshot of the attribute names and string values, so later changes to the XML are not
  /// reflected here.
  /// </summary>
  internal RawKeyValue(System.Xml.XmlAttributeCollection parAttributeCol) : this()
  {
   foreach(System.Xml.XmlAttribute attrib in parAttributeCol)
   {
    fwDictionary[attrib.Name] = attrib.Value;
   }   
  }

  /// <summary>
  /// After this, members that reach fwDictionary without a null check throw NullReferenceException.
  /// </summary>
  public virtual void Close()
  {
   scOrigin = null;
   fwDictionary?.Clear();
   fwDictionary = null;
  }
  #endregion
 }
}
