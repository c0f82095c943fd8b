/*
 * Wraps a List<object> as an ordered, index-addressed collection of untyped items, with helpers to
 * cast, parse, join and remove them. Items are cast only when read. ValueAs throws on a wrong
 * type, while ArrayOf and ArrayAttrib catch the error and return null. Close clears the list and
 * sets it to null, so any later call throws. SqlSyntax uses instances of this class to gather
 * clause fragments and then join them.
 */
using SOLLALIX.Model_Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace SOLLALIX.Model_Collection
{
  public class RawIndex
  {
    const string Name = "RawIndex";
    List<object> fwListIndex { get; set; }    

    public object this[int index]
    { 
      get { return  fwListIndex[index]; }
      set { fwListIndex[index] = value; }
    }

    public T ValueAs<T>(int parIndex) { return (T)fwListIndex[parIndex]; }
    public int ndCount { get { return fwListIndex.Count; } }
    public int atLast { get { return fwListIndex.Count - 1; } }

    /// <summary>
    /// Converts the object with CreateTypeT&lt;T&gt; before storing it.
    /// </summary>
    internal void Add<T>(object parObject)
    { Add(parObject.CreateTypeT<T>()); }

    /// <summary>
    /// Always returns true; an index greater than the count throws from Insert.
    /// </summary>
    public bool AddAt(object parObject, int parIndex)
    {
      fwListIndex.Insert(parIndex, parObject);
      return true;
    }

    public bool Add(object parObject)
    {
      fwListIndex.Add(parObject);
      return true;
    }

    public void AddArray(object[] parObject)
    { fwListIndex.AddRange(parObject); }

    public T[] ArrayOf<T>()
    { return ArrayOf<T>(false); }

    /// <summary>
    /// The counter starts at -1 and is pre-incremented, so the first item lands at 0. An empty list
    /// gives an empty array. With parDistinct set, Distinct uses default equality. If any item
    /// fails the cast to T, the method returns null, not a partial array.
    /// </summary>
    public T[] ArrayOf<T>(bool parDistinct)
    {
      var fnResult = -1;
      object[] fwListObject;
      var fnArray = new T[0];
      try
      {
        fwListObject = parDistinct ? fwListIndex.Distinct().ToArray() : fwListIndex.ToArray();
        fnArray = new T[fwListObject.Length];

        foreach (var item in fwListObject)
          fnArray[++fnResult] = (T)item;
      }
      catch (Exception ex) 
      {
        fnArray = null;
        ex.ShowException(Name, "ArrayOf"); 
      }
      
      return fnArray;
    }
    
    public void Delete<T>(object parObject)
    { fwListIndex.Remove((T)parObject); }

    public void Delete(int parIndex)
    { fwListIndex.RemoveAt(parIndex); }

    public void DeleteRange(int parIndex, int parCount)
    { fwListIndex.RemoveRange(parIndex, parCount); }

    public void DeleteAll()
    { fwListIndex.Clear(); }
    
    /// <summary>
    /// Returns the index of the first item whose ToString matches parValue under IsEqualStr, or -1
    /// if none matches.
    /// </summary>
    public int FindIndex(string parValue)
    { return fwListIndex.FindIndex(T => T.ToString().IsEqualStr(parValue)); }

    public int IndexOf(object parObject)
    { return fwListIndex.IndexOf(parObject); }

    /// <summary>
    /// Goes through ArrayOf&lt;string&gt;, so the items must be strings.
    /// </summary>
    public string Join(string parSeparator)
    { return string.Join(parSeparator, ArrayOf<string>()); }

    /// <summary>
    /// Casts each item to IKeyValue and casts its parAttrib value to T. Any failure returns null
    /// for the whole array.
    /// </summary>
    public T[] ArrayAttrib<T>(string parAttrib)
    {
      var fnResult = -1;
      T[] fnArray;

      try
      {
        var fnList = ArrayOf<IKeyValue>();
        fnArray = new T[fnList.Length];
        foreach (var item in fnList)
          fnArray[++fnResult] = (T)item.Value(parAttrib);
      }
      catch (Exception ex) 
      {
        fnArray = null;
        ex.ShowException(Name, "ArrayAttrib"); 
      }

      return fnArray;
    }

    public bool ValueBool(int parIndex) 
    { return fwListIndex[parIndex].ParseBool(); }

    public DateTime ValueDateTime(int parIndex) 
    { return fwListIndex[parIndex].ParseDateTime(); }
    
    public double ValueDbl(int parIndex) 
    { return fwListIndex[parIndex].ParseDbl(); }

    public T ValueEnum<T>(int parIndex) 
    { return fwListIndex[parIndex].ParseEnum<T>(); }

    public int ValueInt(int parIndex) 
    { return fwListIndex[parIndex].ParseInt(); }

    public string ValueStr(int parIndex) 
    { return fwListIndex[parIndex].ParseStr(); }

    public string RemoveSpecial(int parIndex) 
    { return ValueStr(parIndex).RemoveSpecial(); }

    /// <summary>
    /// Separators are tried in the listed order, so ", " wins over "," and "a, b;c" gives a, b and
    /// c with no leading spaces. Empty entries are kept, so "a,,b" gives three items.
    /// </summary>
    public RawIndex(string parListStr) 
      : this(parListStr.Split(new string[] { ", ", ",", "; ", ";" }, StringSplitOptions.None)) { }

    /// <summary>
    /// Copies the values of the key/value collection, not its keys.
    /// </summary>
    public RawIndex(RawKeyValue parKeyValue) : this(parKeyValue.ArrayValue()) { }
      
    public RawIndex(IEnumerable<object> parIndexList)
    { fwListIndex = new List<object>(parIndexList); }

    public RawIndex()
    { fwListIndex = new List<object>(); }
    
    public virtual void Close()
    {
      fwListIndex?.Clear();
      fwListIndex = null;
    }
 
    /// <summary>
    /// Awaits GearAsync.WaitT on a new empty instance.
    /// </summary>
    public async static Task<RawIndex> CreateAsync()
    { return await GearAsync.WaitT<RawIndex>(new RawIndex()); }
  }
}
