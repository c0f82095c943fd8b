/*
 * Holds child key-value collections under string keys and runs table-like queries over them. The
 * queries read one attribute across all children, pick keys by attribute value or emptiness, and
 * slice children by position or key list. Children stored through Add(string, RawKeyValue) get
 * their scOrigin pointed back at this node. The range and key-list ArrayOf overloads, the
 * ArrayColumn methods, ArrayKey and FilterLength catch failures, report them through
 * GearModelCore.ShowException and return null.
 */
using System;
using System.Linq;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;

namespace SOLLALIX.Model_Collection
{
  public class SectorNode : RawKeyValue
  {
  
   private const string Name = "SectorNode";
   
   #region Property Items

   #region Indexer Methods
   
   /// <summary>
   /// These hide the object indexers. Positional reads cast directly and throw on a non-IKeyValue
   /// value, while keyed reads return null for a missing key or a value of another type.
   /// </summary>
   public new IKeyValue this[int index]
   {
    get => ValueAs<IKeyValue>(index);
    set => base[index] = value;
   }

   public new IKeyValue this[string key]
   {
    get => ValueAs<IKeyValue>(key);
    set => base[key] = value;
   }
   
   #endregion

   public int ndCount => atCount;
   
   /// <summary>
   /// Hides the inherited atCount from code typed as SectorNode. ndCount exposes the same number.
   /// </summary>
   private new int atCount => base.atCount;
      
   #endregion

   #region Public Methods
   
   /// <summary>
   /// Sets scOrigin before storing the child. Values stored through the inherited Add(string,
   /// object) get no back-link.
   /// </summary>
   public void Add(string parKey, RawKeyValue parKeyValue)
   {
    parKeyValue.scOrigin = this;
    base.Add(parKey, parKeyValue);
   }

   public IKeyValue[] ArrayNode() => ArrayOf<IKeyValue>();

   /// <summary>
   /// Both ends are inclusive, and a negative end counts back from the node count. With 5 nodes,
   /// (1, -1) makes the end 4 and returns 4 items. intIndex starts at -1, so the first += 1 fills
   /// slot 0.
   /// </summary>
   public T[] ArrayOf<T>(int parIndexIni, int parIndexEnd)
   {
    int intIndex = -1;
    T[] arrayResult;
    try
    {
     if(parIndexEnd < 0)
     {
      parIndexEnd = ndCount + parIndexEnd;
     }
     arrayResult = new T[parIndexEnd - parIndexIni + 1];
     for(int intKeyIndex = parIndexIni; intKeyIndex <= parIndexEnd; intKeyIndex++)
     {
      arrayResult[intIndex += 1] = ValueAs<T>(intKeyIndex);
     }
    }
    catch(Exception parEx)
    {
     arrayResult = null;
     GearModelCore.ShowException(parEx, Name, "ArrayOf"); 
    }
    return arrayResult;
   }
   
   /// <summary>
   /// Nodes of the keys listed one by one.
   /// </summary>
   public T[] ArrayOf<T>(string parKey, params string[] parKeyMore) => ArrayOf<T>(new[] { parKey }.Concat(parKeyMore).ToArray());

   /// <summary>
   /// Every key is required, so one missing key makes ValueAs throw and the whole result becomes
   /// null. A present value of another type leaves default(T) in its slot.
   /// </summary>
   public T[] ArrayOf<T>(string[] parKey)
   {
    int intIndex = -1;
    T[] arrayResult;
    try
    {
     arrayResult = new T[parKey.Length];
     foreach(var strKey in parKey) 
     {
      arrayResult[intIndex += 1] = ValueAs<T>(strKey, true);
     }
    }
    catch(Exception parEx)
    {
     arrayResult = null;
     GearModelCore.ShowException(parEx, Name, "ArrayOf"); 
    }
    return arrayResult;
   }

   /// <summary>
   /// Compares keys with string Equals in position order and returns -1 when the key is absent.
   /// </summary>
   public int IndexOf(string parKey)
   {
    int intResult = -1;
    try
    {
     string[] arrayKey = ArrayKey();
     for (int i = 0; i < arrayKey.Length; i++) 
     {
      if (arrayKey[i].Equals(parKey)) 
      {
       intResult = i;
       break;
      }
     }
    }catch(Exception parEx)
    {
     GearModelCore.ShowException(parEx, Name, "IndexOf"); 
    }
    return intResult;
   }

   /// <summary>
   /// Reads attribute parName from each child in position order. One child that is not an IKeyValue
   /// makes the cast fail and the whole result null.
   /// </summary>
   public string[] ArrayColumnStr(string parName)
   {
    string[] arrayValue;
    try
    {
     arrayValue = new string[ndCount];
     for(int intIndex = 0; intIndex < ndCount; intIndex++)
     {
      arrayValue[intIndex] = this[intIndex].ValueStr(parName);
     }
    }
    catch(Exception parEx)
    {
     arrayValue = null;
     GearModelCore.ShowException(parEx, Name, "ArrayColumnStr");      
    }
    return arrayValue;
   }
   
   public int[] ArrayColumnInt(string parName)
   {
    int[] arrayValue;
    try
    {
     arrayValue = new int[ndCount];
     for(int intIndex = 0; intIndex < ndCount; intIndex++)
     {
      arrayValue[intIndex] = this[intIndex].ValueInt(parName);
     }
    }
    catch(Exception parEx)
    {
     arrayValue = null;
     GearModelCore.ShowException(parEx, Name, "ArrayColumnInt");      
    }
    return arrayValue;
   }
   
   /// <summary>
   /// Uses each child's own IsEqualStr, so a RawKeyValue child compares with object Equals while an
   /// XmlKeyValue child compares as strings.
   /// </summary>
   public string[] ArrayKey(string parName, object parValue)
   {
    RawIndex rawResult;
    string[] arrayResult;
    try
    {
     rawResult = new RawIndex();
     for(int intIndex = 0; intIndex < ndCount; intIndex++)
     {
      if(AttribEquals(intIndex, parName, parValue))
      {
       rawResult.Add(GetKey(intIndex));
      }
     }
     arrayResult = rawResult.ArrayOf<string>();
    }
    catch(Exception parEx)
    {
     arrayResult = null;
     GearModelCore.ShowException(parEx, Name, "ArrayKey"); 
    }
    return arrayResult;
   }

   /// <summary>
   /// With parEmpty true it collects keys of children whose attribute has length 0. With false it
   /// collects the rest.
   /// </summary>
   public string[] FilterLength(string parAttribute, bool parEmpty)
   {
    RawIndex rawResult;
    string[] arrayResult;
    try
    {
     rawResult = new RawIndex();
     for(int intIndex = 0; intIndex < ndCount; intIndex++)
     {  
      if(IsAttribEmpty(intIndex, parAttribute))
      {
       if(parEmpty)
       {
        rawResult.Add(GetKey(intIndex));
       }
      }
      else
      {
       if(!parEmpty)
       {
        rawResult.Add(GetKey(intIndex));
       }
      }
     }
     arrayResult = rawResult.ArrayOf<string>();
    }
    catch(Exception parEx)
    {
     arrayResult = null;
     GearModelCore.ShowException(parEx, Name, "FilterLength"); 
    }
    return arrayResult;
   }

   public bool AttribEquals(int parIndex, string parAttrib, object parValue) =>
    this[parIndex].IsEqualStr(parAttrib, parValue);
   
   private bool IsAttribEmpty(int parIndex, string parAttribute) => this[parIndex].ValueLength(parAttribute) == 0;

   #endregion

   public SectorNode() {}
  }
}
