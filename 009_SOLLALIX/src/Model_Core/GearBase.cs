/*
 * Converts values between text, CLR types and the sollalix_DataType enum. Two lazily built maps
 * pair each enum member with a CLR type name; ParseRawType and ParseHcType read them, and ParseSql
 * uses ParseRawType to choose a TypeCode. Every numeric parser follows the same steps: strip a
 * percent sign and the culture's group separator, parse, optionally round, then scale percentages.
 * ParseInt, ParseLng and ParseObject all end in ParseDbl. Many methods report failures through
 * GearModelCore.ShowException, which can rethrow, so their fallback return values reach the caller
 * only when it does not.
 */
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Exception;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace SOLLALIX.Model_Core
{
	public static class GearBase
	{
		#region Constants

		private const string Name = "GearBase";

		#endregion

		#region Attributes

		/// <summary>
		/// Built lazily by InitParseType; ndRawType maps a sollalix_DataType name to a CLR type name
		/// and ndHcType maps the reverse way. Both are null until the first lookup.
		/// </summary>
		private static RawKeyValue ndRawType = null;
		private static RawKeyValue ndHcType = null;

		#endregion

		#region Methods

		#region Dates

		/// <summary>
		/// Reads local time and applies the pattern with the current thread culture, so month and
		/// day names follow that culture.
		/// </summary>
		public static string GetDateStr(string parFormat)
		{
			DateTime curDateTime = DateTime.Now;
			return curDateTime.ToString(parFormat);
		}

		public static string GetDateStr()
		{
			DateTime curDateTime = DateTime.Now;
			return curDateTime.ToString();
		}

		public static DateTime GetDate()
		{
			return DateTime.Now;
		}

		internal static bool IsDate(Type parType)
		{
			return (Type.GetTypeCode(parType) == TypeCode.DateTime);
		}

		/// <summary>
		/// Any value whose text DateTime.TryParse accepts under the current culture counts,
		/// whatever its runtime type. A null value throws inside the try and is reported, leaving
		/// false.
		/// </summary>
		internal static bool IsDate(object parValue)
		{
			bool result = false;
			try
			{
				DateTime datetime;
				result = DateTime.TryParse(parValue.ToString(), out datetime);
			}
			catch (Exception err)
			{
				GearModelCore.ShowException(err, Name, "IsDate");
			}
			return result;
		}

		/// <summary>
		/// This is a plain string equality test with no parsing, so two texts that name the same
		/// instant in different formats compare unequal.
		/// </summary>
		public static bool MatchDates(string parDate1, string parDate2)
		{
			return (parDate1 == parDate2);
		}

		#endregion
		#region Format

		/// <summary>
		/// The "0.####" pattern keeps at most four decimals, drops trailing zeros and adds no group
		/// separator: 3.14159f gives "3.1416" and 10f gives "10". The decimal separator comes from
		/// the culture named by GearConst.CultureNeutral, not from the thread culture.
		/// </summary>
		public static string FormatUS(this float parFloat)
		{
			string result;
			try
			{
				CultureInfo ci = new CultureInfo(GearConst.CultureNeutral);
				result = parFloat.ToString("0.####",
					ci.NumberFormat);
			}
			catch (Exception)
			{
				throw;
			}
			return result;
		}

		public static string FormatUS(this double parDouble)
		{
			string result;
			try
			{
				CultureInfo ci = new CultureInfo(GearConst.CultureNeutral);
				result = parDouble.ToString("0.####",
					ci.NumberFormat);
			}
			catch (Exception)
			{
				throw;
			}
			return result;
		}

		public static string RemoveAccents(string parText)
		{
			return Encoding.UTF8.GetString(Encoding.GetEncoding("iso-8859-8").GetBytes(parText));
		}

		/// <summary>
		/// Each listed character, including the space, becomes an underscore one for one, so the
		/// length is kept: "a b.c" gives "a_b_c". A null input returns an empty string rather than
		/// null.
		/// </summary>
		public static string RemoveSpecial(this string parText)
		{
			try
			{
				if (parText == null)
				{
					return "";
				}
				string charTabu = " !@#$%&*()-+=[]{}|<>,.:;?/\\";
				for (int i = 0; i < charTabu.Length; i++)
				{
					char tabu = charTabu[i];
					parText = parText.Replace(tabu, '_');
				}

			}
			catch (Exception)
			{
				throw;
			}
			return parText;
		}

		#endregion
		#region ParseType

		/// <summary>
		/// Builds both maps on first use and falls back to typeof(string) if that fails. Otherwise
		/// the member's name is the key, and the paired CLR type name is resolved with
		/// Type.GetType. Any exception is reported and yields null.
		/// </summary>
		public static Type ParseRawType(sollalix_DataType parEnumType)
		{
			Type result;
			try
			{
				if(ndRawType==null)
				{
					if(!InitParseType())
					{
						return typeof(string);
					}
				}
				result = Type.GetType(ndRawType.ValueStr(parEnumType.ToString()));
			}
			catch (Exception err)
			{
				result = null;
				GearModelCore.ShowException(err, Name, "ParseRawType");
			}
			return result;
		}

		/// <summary>
		/// System.String is answered before the maps are needed. A type listed in InitParseType
		/// uses its paired member, and any other type falls to ParseExtraType, so typeof(long)
		/// gives Integer. A null type throws inside the try, is reported and yields None.
		/// </summary>
		public static sollalix_DataType ParseHcType(Type parType)
		{
			string extraType = "";
			sollalix_DataType result = sollalix_DataType.String;
			try
			{
				extraType = parType.ToString();
				if(extraType.Equals("System.String"))
				{
					return result;
				}
				if(ndHcType==null)
				{
					if(!InitParseType())
					{
						return result;
					}
				}
				if (ndHcType.ExistKey(extraType))
				{
					result = ndHcType.ValueEnum<sollalix_DataType>(extraType);
				}
				else
				{
					result = ParseExtraType(extraType);
				}
			}
			catch (Exception err)
			{
				result = sollalix_DataType.None;
				GearModelCore.ShowException(err, Name, "ParseHcType");
			}
			return result;
		}

		/// <summary>
		/// Names are compared as text, so MySqlDateTime needs no reference to its assembly. Any
		/// unlisted name, such as System.Guid, becomes String.
		/// </summary>
		private static sollalix_DataType ParseExtraType(string parExtraType)
		{
			switch (parExtraType)
			{
				case "System.Int64":
				case "System.Int16":
				case "System.SByte":
					return sollalix_DataType.Integer;
				case "System.Decimal":
					return sollalix_DataType.Double;
				case "MySql.Data.Types.MySqlDateTime":
				case "System.TimeSpan":
					return sollalix_DataType.DateTime;
				default:
					return sollalix_DataType.String;
			}
		}
		
		/// <summary>
		/// The two arrays are paired by index, so types1 must follow the declaration order of
		/// sollalix_DataType exactly, starting with the member paired with "". If the enum gains
		/// members, types1 needs a matching entry, because the loop reads types2 only up to
		/// types1.Length. Adding a duplicate key would throw, and the exception is reported.
		/// </summary>
		private static bool InitParseType()
		{
			bool result = false;
			try
			{
				string[] types1 = { "", "System.String", "System.Int32", "System.UInt32",
												    "System.Decimal", "System.Double", "System.Single", 
												    "System.DateTime", "System.Boolean", "System.Byte[]"};
				string[] types2 = EnumNames(typeof(sollalix_DataType));
				// The maps are filled before they are published, so a caller on another thread
				// never reads a half-built map.
				RawKeyValue rawType = new RawKeyValue();
				RawKeyValue hcType = new RawKeyValue();
				// Index i pairs the i-th CLR name with the i-th enum name, so each pass fills both
				// directions.
				for (int i = 0; i < types1.Length;i++ )
				{
					rawType.Add(types2[i], types1[i]);
					hcType.Add(types1[i], types2[i]);
				}
				ndHcType = hcType;
				ndRawType = rawType;
				result = true;
			}
			catch (Exception err)
			{
				GearModelCore.ShowException(err, Name, "InitParseType");
			}
			return result;
		}

		#endregion
		#region ParseValue

		/// <summary>
		/// The target member picks the parser. String, None and any other unlisted member pass the
		/// value through untouched. A failing parse is reported and leaves null when ShowException
		/// returns.
		/// </summary>
		public static object ParseObject(object parValue, sollalix_DataType parDataType)
		{
			object result;
			try
			{
				switch (parDataType)
				{
					case sollalix_DataType.DateTime:
						result = GearBase.ParseDateTime(parValue);
						break;
					case sollalix_DataType.Double:
						result = GearBase.ParseDbl(parValue);
						break;
					case sollalix_DataType.Float:
						result = GearBase.ParseFlt(parValue);
						break;
					case sollalix_DataType.Integer:
						result = GearBase.ParseInt(parValue);
						break;
					case sollalix_DataType.Logical:
						result = GearBase.ParseBool(parValue);
						break;
					default:
						result = parValue;
						break;
				}
			}
			catch (Exception err)
			{
				result = null;
				GearModelCore.ShowException(err, Name, "ParseObject");
			}
			return result;
		}

		/// <summary>
		/// A bool is unboxed, and an int counts as true when it is nonzero. Anything else that
		/// GearAux.Length reports as non-empty goes to bool.Parse, which accepts only "True" or
		/// "False" in any letter case. So a long 1 or the text "yes" throws FormatException, which
		/// is not caught here. An empty value gives false.
		/// </summary>
		public static bool ParseBool(this object parValue)
		{
			bool result = false;
			if (parValue is bool)
			{
				result = (bool)parValue;
			}
			else if (GearAux.Length(parValue) != 0)
			{
				if (parValue is int)
				{
					result = ((int)parValue).Equals(0) == false;
				}
				else
				{
					result = bool.Parse(parValue.ToString());
				}
			}
			return result;
		}

		/// <summary>
		/// Gives the default DateTime when GearAux.Length reports zero. Otherwise DateTime.Parse
		/// reads the text under the current culture, and its exceptions reach the caller.
		/// </summary>
		public static DateTime ParseDateTime(this object parValue)
		{
			DateTime result;
			result = new DateTime();
			if (GearAux.Length(parValue) > 0)
			{
				result = DateTime.Parse(parValue.ToString());
			}
			return result;
		}

		/// <summary>
		/// Every overload forwards to the CultureInfo version, and -1 as decimals means no
		/// rounding.
		/// </summary>
		public static double ParseDbl(this object parValue)
		{
			return ParseDbl(parValue, Thread.CurrentThread.CurrentCulture, -1);
		}

		public static double ParseDbl(this object parValue, int parDecimal)
		{
			return ParseDbl(parValue, Thread.CurrentThread.CurrentCulture, parDecimal);
		}

		public static double ParseDbl(this object parValue, bool parNeutral)
		{
			var curCulture=parNeutral?new CultureInfo(GearConst.CultureNeutral): Thread.CurrentThread.CurrentCulture;
			return ParseDbl(parValue, curCulture, -1);
		}

		public static double ParseDbl(this object parValue, string parCulture)
		{
			return ParseDbl(parValue, new CultureInfo(parCulture), -1);
		}

		/// <summary>
		/// Null input, or text that is empty after stripping, gives 0.0. Every "%" is removed and
		/// the culture's group separator is stripped before parsing, so under en-US "1,234.5%"
		/// becomes "1234.5" and then 12.345. Any parse failure is rethrown as a NodeException
		/// carrying the stripped text, and the inner exception is not kept.
		/// </summary>
		public static double ParseDbl(this object parValue, CultureInfo parCulture, int parDecimal)
		{
			bool isPercent = false;
			double result;
			if (parValue == null)
			{
				return 0.0;
			}
			string text = parValue.ToString();
			if (text.IndexOf("%") > -1)
			{
				isPercent = true;
				text = text.Replace("%", "");
			}
			if (text.Length == 0)
			{
				return 0.0;
			}
			text = text.Replace(parCulture.NumberFormat.NumberGroupSeparator, "");
			try
			{
				result = double.Parse(text, parCulture.NumberFormat);
				// Rounding happens before the percent division. With 0 decimals, "50%" is first
				// rounded to 50 and only then scaled to 0.5.
				if (parDecimal > -1)
				{
					result = Math.Round(result, parDecimal);
				}
			}
			catch
			{
				throw new NodeException(EnumStringTable.ParseDbl, text);
			}
			if (isPercent)
			{
				//percentual adjustment
				result /= 100;
			}
			return result;
		}

		/// <summary>
		/// Null gives 0. The CultureInfo overload never rounds; only the int overload does, by
		/// going through ParseDbl and narrowing the result to float.
		/// </summary>
		public static float ParseFlt(object parValue)
		{
			return ParseFlt(parValue, Thread.CurrentThread.CurrentCulture);
		}

		public static float ParseFlt(object parValue, int parDecimal)
		{
			return (float)ParseDbl(parValue, Thread.CurrentThread.CurrentCulture, parDecimal);
		}

		public static float ParseFlt(object parValue, bool parNeutral)
		{
			return (float)ParseDbl(parValue, parNeutral);
		}

		public static float ParseFlt(object parValue, string parCulture)
		{
			return ParseFlt(parValue, new CultureInfo(parCulture));
		}

		/// <summary>
		/// Shares the text preparation with ParseDbl but parses as float. Any failure, including a
		/// NodeException from ParseDblFlt, is rewrapped with the text reached so far, which is
		/// still empty if preparation failed.
		/// </summary>
		public static float ParseFlt(object parValue, CultureInfo parCulture)
		{
			
			float result;
			bool isPercent = false;
			String text = "";
			try
			{
				text = ParseDblFlt(parValue, parCulture,ref isPercent);
				result = float.Parse(text, parCulture.NumberFormat);
				if (isPercent)
				{
					result /= 100;
				}
			}
			catch
			{
				throw new NodeException(EnumStringTable.ParseDbl, text);
			}
			return result;
		}

		/// <summary>
		/// Returns "0" for null or empty input so float.Parse always has digits to read. The flag
		/// is reset first, so a stale value from the caller never survives.
		/// </summary>
		private static String ParseDblFlt(object parValue, CultureInfo parCulture,ref bool retIsPercent)
		{
			string result;
			retIsPercent = false;
			try
			{
				if (parValue == null)
				{
					return "0";
				}
				result = parValue.ToString();
				retIsPercent = result.IndexOf("%") > -1;
				if (retIsPercent)
				{
					result = result.Replace("%", "");
				}
				if (result.Length == 0)
				{
					return "0";
				}
				result = result.Replace(parCulture.NumberFormat.NumberGroupSeparator, "");
			}
			catch
			{
				throw new NodeException(EnumStringTable.ParseDbl, parValue);
			}
			
			return result;
		}

		/// <summary>
		/// Math.Round's default to-even rule runs before the cast, so 2.5 gives 2 and 3.5 gives 4.
		/// "50%" gives 0, because 50 is scaled to 0.5 after rounding.
		/// </summary>
		public static int ParseInt(this object parValue)
		{
			return (int)GearBase.ParseDbl(parValue, 0);
		}

		/// <summary>
		/// Rounds the same way as ParseInt but casts to long, so whole values past the int range
		/// keep their magnitude.
		/// </summary>
		public static long ParseLng(object parValue)
		{
			return (long)GearBase.ParseDbl(parValue, 0);
		}

		public static string ParseStr(this object parValue)
		{
			string result = "";
			if (parValue != null)
			{
				result = parValue.ToString();
			}
			return result;
		}

		/// <summary>
		/// Null or empty text gives default(T), the enum's zero value. Other text goes to
		/// Enum.Parse, which is case-sensitive here, also accepts numeric text such as "2", and
		/// throws for unknown names or when T is not an enum.
		/// </summary>
		public static T ParseEnum<T>(this object parValue)
		{
			T result = default(T);
			try
			{
				if (parValue != null &&
				   parValue.ToString().Length > 0)
				{
					result = (T)Enum.Parse(typeof(T), parValue.ToString());
				}
			}
			catch
			{
				throw;
			}
			return result;
		}

		#endregion
		#region 

		/// <summary>
		/// Keys are member names, lowercased when parToLowCase is set. Values are the boxed enum
		/// values.
		/// </summary>
		public static RawKeyValue EnumKeyValue(Type parType
				, bool parToLowCase)
		{
			RawKeyValue result;
			try
			{
				Array arKeys = EnumArray(parType);
				result = new RawKeyValue();
				foreach (var keyValue in arKeys)
				{
					if (parToLowCase)
					{
						result.Add(keyValue.ToString().ToLower(), keyValue);
					}
					else
					{
						result.Add(keyValue.ToString(), keyValue);
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
			return result;
		}

		public static Array EnumArray(Type parType)
		{
			return parType.GetEnumValues();
		}

		public static string[] EnumNames(Type parType)
		{
			return parType.GetEnumNames();
		}

		#endregion
		#region Stream

		public static byte[] ParseByte(MemoryStream parStream)
		{
			return parStream.ToArray();
		}

		/// <summary>
		/// A MemoryStream is returned whole through ToArray, whatever its position. Any other
		/// stream is read from its current position to the end, so a partly read stream yields only
		/// the remainder. Null gives null.
		/// </summary>
		public static byte[] ParseByte(Stream parStream)
		{
			byte[] result;
			try
			{
				if (parStream == null)
				{
					return null;
				}
				MemoryStream tmpStream = parStream as MemoryStream;
				if(tmpStream!=null)
				{
					return ParseByte(tmpStream);
				}
				tmpStream = new MemoryStream();
				parStream.CopyTo(tmpStream);
				result = ParseByte(tmpStream);
			}
			catch (Exception err)
			{
				result = null;
				GearModelCore.ShowException(err, Name, "ParseByte");
			}
			return result;
		}

		/// <summary>
		/// The stream wraps the given array instead of copying it, so it cannot grow and writes
		/// change the array.
		/// </summary>
		public static MemoryStream ParseMemStream(byte[] parValue)
		{
			return new MemoryStream(parValue);
		}

		/// <summary>
		/// Copies from the source's current position, then rewinds the copy to 0 so readers start
		/// at its first byte. A failure is reported and yields null.
		/// </summary>
		public static MemoryStream ParseMemStream(Stream parValue)
		{
			MemoryStream result;
			try
			{
				result = new MemoryStream();
				parValue.CopyTo(result);
				result.Position = 0;
			}
			catch (Exception err)
			{
				result = null;
				GearModelCore.ShowException(err, Name, "ParseMemStream");
			}
			return result;
		}

		#endregion
		#region ParseSql&Xml

		internal static string ParseXml(Type parType, object parValue)
		{
			return ParseXml(Type.GetTypeCode(parType), parValue);
		}

		/// <summary>
		/// Byte arrays become Base64. Integers up to 32 bits wide are passed through ParseInt; the
		/// wider ones, which the int range cannot hold, are written as they are. Floating values
		/// are written in en-US form. A TypeCode missing from the switch throws, and the exception
		/// is reported.
		/// </summary>
		internal static string ParseXml(TypeCode parTypeCode, object parValue)
		{
			String result = "";
			try
			{
				if (parValue is Byte[])
				{
					result = Convert.ToBase64String(parValue as byte[]);
					return result;
				}
				// A null value throws here and is reported, leaving the empty string.
				result = parValue.ToString();
				switch (parTypeCode)
				{
					case TypeCode.Boolean:
						result = result.ToLower();
						break;
					case TypeCode.SByte:
					case TypeCode.Byte:
					case TypeCode.Int16:
					case TypeCode.UInt16:
					case TypeCode.Int32:
						result = ParseInt(result).ToString();
						break;
					case TypeCode.UInt32:
					case TypeCode.Int64:
					case TypeCode.UInt64:
					case TypeCode.Char:
					case TypeCode.String:
						break;
					case TypeCode.DBNull:
						result = "NULL";
						break;
					case TypeCode.DateTime:
						// ParseStr returns a string unchanged, so a DateTime keeps the
						// current-culture text of its ToString.
						result = GearBase.ParseStr(result).ToString();
						break;
					case TypeCode.Single:
					case TypeCode.Double:
					case TypeCode.Decimal:
						// ToString and ParseDbl both use the current thread culture, so they
						// agree. Decimal 1.50 becomes "1.50", then 1.5, then "1.5" in round-trip
						// form.
						result = GearBase.ParseDbl(result).ToString("R", CultureInfo.InvariantCulture);
						break;
					default:
						throw new NodeException(EnumStringTable.throw_object_Implemented, parTypeCode, result);
				}
			}
			catch (Exception err)
			{
				GearModelCore.ShowException(err, Name, "ParseXml");
			}
			return result;
		}

		/// <summary>
		/// A member whose CLR type cannot be resolved gives a null Type, which Type.GetTypeCode
		/// reports as TypeCode.Empty. That code has no case below, so the plain ToString text is
		/// returned.
		/// </summary>
		public static string ParseSql(sollalix_DataType parDataType
			, object parValue)
		{
			Type curType = ParseRawType(parDataType);
			return ParseSql(curType, parValue); 
		}

		internal static string ParseSql(Type parType, object parValue)
		{
			var typeCode = Type.GetTypeCode(parType);
			return ParseSql(typeCode, parValue);
		}

		/// <summary>
		/// Integers are normalised through ParseLng. Text and chars are quoted with every single
		/// quote doubled, so it's becomes 'it''s'. Floating values use invariant round-trip form.
		/// Codes with no case, such as Boolean, keep the unquoted ToString text. DateTime throws,
		/// and a null value is reported and gives an empty string.
		/// </summary>
		private static string ParseSql(TypeCode parTypeCode, object parValue)
		{
			String result = "";
			try
			{
				result = parValue.ToString();
				switch (parTypeCode)
				{
					case TypeCode.SByte:
					case TypeCode.Byte:
					case TypeCode.Int16:
					case TypeCode.UInt16:
					case TypeCode.Int32:
					case TypeCode.UInt32:
					case TypeCode.Int64:
					case TypeCode.UInt64:
						result = GearBase.ParseStr(GearBase.ParseLng(result));
						break;
					case TypeCode.Char:
					case TypeCode.String:
						result = "'" + parValue.ToString().Replace("'", "''") + "'";
						break;
					case TypeCode.DBNull:
						result = "NULL";
						break;
					case TypeCode.DateTime:
						throw new Exception("This type is provider dependent: " + parTypeCode.ToString());
					case TypeCode.Single:
					case TypeCode.Double:
					case TypeCode.Decimal:
						result = GearBase.ParseDbl(result).ToString("R", CultureInfo.InvariantCulture);
						break;
				}
			}
			catch (Exception err)
			{
				GearModelCore.ShowException(err, Name, "ParseSql");
			}
			return result;
		}
		#endregion

		#endregion
	}
}
