/*
 * Runs a regular expression over a string once and hands the matches out as MatchRegExp wrappers,
 * arrays of them, or arrays of types built from them. BetweenMatches uses consecutive matches to
 * pull out the text separating them. MatchCollection evaluates lazily, so the pattern is scanned
 * when atCount or the indexer is first read.
 */
using System;
using System.Text.RegularExpressions;

namespace SOLLALIX.Model_Core
{
  public class RawRegExp
  {
    private const String Name = "RawRegExp";

    private MatchCollection fwCollMatch;

    /// <summary>
    /// Each read creates a new wrapper around the same Match.
    /// </summary>
    public MatchRegExp this[Int32 index]
    {
      get { return new MatchRegExp(fwCollMatch[index]); }
    }

    /// <summary>
    /// Counts pieces, not occurrences: the result is occurrences plus one, e.g. "a,b,c" with ","
    /// gives 3.
    /// </summary>
    public static Int32 CountWord(String parExpr, String parWord)
    {
      return parExpr.Split(new[] { parWord }, StringSplitOptions.None).Length;
    }

    /// <summary>
    /// Between two matches
    /// </summary>
    public String[] BetweenMatches(String parExpr)
    {
      MatchRegExp[] arrMatch = ArrayNode();
      // With n matches there are n - 1 gaps, so zero or one match gives an empty array.
      String[] arrBetween = new String[Math.Max(0, arrMatch.Length - 1)];

      for (int i = 0; i < arrMatch.Length - 1; i++)
        arrBetween[i] = this[i].Between(this[i + 1], parExpr);

      return arrBetween;
    }

    public T[] ArrayOf<T>()
    {
      Int32 i = -1;
      T[] arrRet = null;

      try
      {
        arrRet = new T[atCount];
        // GearReflection.CreateMatchRegExp<T> builds each element from its MatchRegExp; any
        // failure discards the whole array and returns null.
        foreach (Match canMatch in fwCollMatch)
          arrRet[++i] = GearReflection.CreateMatchRegExp<T>(new MatchRegExp(canMatch));
      }
      catch (Exception e)
      {
        arrRet = null;
        GearModelCore.ShowException(e, Name, "ArrayOf");
      }

      return arrRet;
    }

    public MatchRegExp[] ArrayNode()
    {
      Int32 i = -1;
      MatchRegExp[] arrReg = null;

      try
      {
        arrReg = new MatchRegExp[atCount];
        foreach (Match canMatch in fwCollMatch)
          arrReg[++i] = new MatchRegExp(canMatch);
      }
      catch (Exception e)
      {
        arrReg = null;
        GearModelCore.ShowException(e, Name, "ArrayNode");
      }

      return arrReg;
    }

    public Int32 atCount
    {
      get { return fwCollMatch.Count; }
    }

    public RawRegExp(String parContent, String parPattern, RegexOptions parRegOptions)
    {
      fwCollMatch = Regex.Matches(parContent, parPattern, parRegOptions);
    }

    public virtual void Close()
    {
      fwCollMatch = null;
    }
  } // RawRegExp
} // Namespace
