/*
 * Wraps one regular-expression Match and converts either its whole value or a single capture group
 * to typed values through GearBase parsers. Group* methods read the group at the given index,
 * while Match* methods read the full matched text. Between uses the positions of two matches to
 * cut out the source text lying between them.
 */
using System;
using System.Text.RegularExpressions;

namespace SOLLALIX.Model_Core
{
  public class MatchRegExp
  {
    private const String Name = "MatchRegExp";

    private Match fwMatch;

    /// <summary>
    /// Group 0 is the whole match; an index past the pattern's groups yields an unsuccessful group
    /// whose Value is the empty string.
    /// </summary>
    private Group this[Int32 index]
    {
      get { return fwMatch.Groups[index]; }
    }

    public String atContent
    {
      get { return fwMatch.Value; }
    }

    public Int32 Index
    {
      get { return fwMatch.Index; }
    }

    public Int32 Length
    {
      get { return fwMatch.Length; }
    }

    /// <summary>
    /// Returns the text from the end of this match to the start of parNextMatch; parContent must be
    /// the string both were matched in. Example: in "Sum(a, b)", "Sum(" at index 0 with length 4
    /// and ")" at index 8 give start 4 and length 4, so "a, b". If the next match starts before
    /// this one ends, the negative length makes Substring throw.
    /// </summary>
    public String Between(MatchRegExp parNextMatch, String parContent)
    {
      Int32 index = Index + Length;
      return parContent.Substring(index, parNextMatch.Index - index);
    }

    public Boolean GrouphBool(Int32 parIndex)
    {
      return GearBase.ParseBool(this[parIndex].Value);
    }

    public DateTime GroupDateTime(Int32 parIndex)
    {
      return GearBase.ParseDateTime(this[parIndex].Value);
    }

    public Double GroupDbl(Int32 parIndex)
    {
      return GearBase.ParseDbl(this[parIndex].Value);
    }

    public T GroupEnum<T>(Int32 parIndex)
    {
      return GearBase.ParseEnum<T>(this[parIndex].Value);
    }

    public Int32 GroupInt(Int32 parIndex)
    {
      return GearBase.ParseInt(this[parIndex].Value);
    }

    public String GroupSql(Int32 parIndex, Type parType)
    {
      return GearBase.ParseSql(parType, this[parIndex].Value);
    }

    public String GroupStr(Int32 parIndex)
    {
      return this[parIndex].Value;
    }

    public Boolean MatchBool(Int32 parIndex)
    {
      return GearBase.ParseBool(fwMatch.Value);
    }

    public DateTime MatchDateTime(Int32 parIndex)
    {
      return GearBase.ParseDateTime(fwMatch.Value);
    }

    public Double MatchDbl(Int32 parIndex)
    {
      return GearBase.ParseDbl(fwMatch.Value);
    }

    public T MatchEnum<T>(Int32 parIndex)
    {
      return GearBase.ParseEnum<T>(fwMatch.Value);
    }

    public Int32 MatchInt(Int32 parIndex)
    {
      return GearBase.ParseInt(fwMatch.Value);
    }

    public String MatchSql(Int32 parIndex, Type parType)
    {
      return GearBase.ParseSql(parType, fwMatch.Value);
    }

    public String MatchStr(Int32 parIndex)
    {
      return fwMatch.Value;
    }

    public MatchRegExp(Match parMatch)
    {
      fwMatch = parMatch;
    }

    public virtual void Close()
    {
      fwMatch = null;
    }
  }
}
