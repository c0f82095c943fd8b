/*
 * Static regex helpers for extracting quotes, stripping digits and evaluating a small kind of
 * formula. The matching methods wrap content, pattern and options in a RawRegExp, while Replace
 * calls Regex.Replace directly. EvalFormula relies on FormulaName to pull the name out of text
 * shaped like =name(). It maps the names now and getdate to GearBase.GetDate(). Errors in either
 * method are reported through GearModelCore.ShowException, not thrown.
 */
using System;
using System.Text.RegularExpressions;

namespace SOLLALIX.Model_Core
{
    public static class GearRegExp
    {
        #region property

        const string Name = "GearRegExp";
        
        /// <summary>
        /// One character that is a digit or a hyphen, so RemoveDigit("a-1b2") gives "ab".
        /// </summary>
        const string c_removedigit = @"[\d-]";
        /// <summary>
        /// A double-quoted run in which a backslash escapes the following character, so an escaped
        /// quote inside does not end the match.
        /// </summary>
        const string c_ptrn_quote = @"""[^""\\]*(?:\\.[^""\\]*)*""";

        #endregion
        #region public

        public static RawRegExp ExtractQuote(string parContent)
        {
            return MultiLineIgnoreCase(parContent, c_ptrn_quote);
        }

        public static object EvalFormula(string parFormula)
        {
            object objRet;
            string strName;
                 
            try
            {
                strName = FormulaName(parFormula);

                // For example, "abc" comes back as "abc", unchanged and not wrapped in any result.
                if (strName.Length == 0) { return parFormula; } // does not formula

                switch (strName.ToLower())
                {
                    case ("now"):
                    case ("getdate"):
                        objRet = GearBase.GetDate(); break;

                    // Any other name yields only its text, e.g. "=sum()" gives the string "sum",
                    // not a computed value.
                    default:
                        objRet = strName; break;
                }
            }
            catch (Exception err)
            {
                // A failure gives an empty string, not the original input.
                objRet = string.Empty;
                GearModelCore.ShowException(err, Name, nameof(EvalFormula));
            }

            return objRet;
        }

        public static string FormulaName(string parFormula)
        {
            string sRetName = string.Empty;

            try
            {
                // Greedy and unanchored: "x=now()" gives "now" and "=a()b()" gives "a()b"; text
                // with no "()" after an equals sign has no match, so the name stays empty.
                RawRegExp rg = IgnoreCase(parFormula, @"=(.*)\(\)");
                if (rg.atCount != 0)
                {
                    sRetName = rg.ArrayNode()[0].GroupStr(1);
                }
            }
            catch (Exception err)
            {
                GearModelCore.ShowException(err, Name, nameof(FormulaName));
            }

            return sRetName;
        }

        public static string RemoveDigit(string parContent)
        {
            return Replace(parContent, c_removedigit, "");
        }

        public static string Replace(string parContent, string parPattern, string parReplace)
        {
            return Regex.Replace(parContent, parPattern, parReplace);
        }

        public static RawRegExp MultiLine(string parContent, string parPattern)
        {
            return new RawRegExp(parContent, parPattern, RegexOptions.Multiline);
        }

        public static RawRegExp IgnoreCase(string parContent, string parPattern)
        {
            return new RawRegExp(parContent, parPattern, RegexOptions.IgnoreCase);
        }

        public static RawRegExp MultiLineIgnoreCase(string parContent, string parPattern)
        {
            return new RawRegExp(parContent, parPattern, RegexOptions.IgnoreCase | RegexOptions.Multiline);
        }

        #endregion
    }
}
