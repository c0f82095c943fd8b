/*
 * Classifies URLs or file names by their ending: images and audio through GearAux.sollalixEndsWith
 * with fixed extension lists, PDF by a lower-cased check, and XML queries by two fixed suffixes.
 */
using SOLLALIX.Model_Core;

using System;

namespace HyperLibrary
{
    static class GearLibrary
    {
        #region StringConst
        const string Name = nameof(GearLibrary);
        internal const string c_eadmodif = ".ead.xml";
        const string c_eaddefault = ";ead?sf_format=xml";

        #endregion StringConst

        internal static bool IsImageFile(string parUrl)
        { return GearAux.sollalixEndsWith(parUrl, new string[] { ".bmp", ".gif", ".jpeg", ".jpg", ".png" }); }

        internal static bool IsAudioFile(string parUrl)
        { return GearAux.sollalixEndsWith(parUrl, new string[] { ".mp3", ".wav" }); }

        /// <summary>
        /// Lower-casing first means "Book.PDF" also counts as a document; a null argument throws
        /// NullReferenceException.
        /// </summary>
        internal static bool IsDocFile(string parUrl)
        { return parUrl.ToLower().EndsWith(".pdf"); }

        internal static bool IsEadQuery(string parUrl)  //.ead.xml;ead?sf_format=xml
        {
            bool retValue = false;
            try
            {
                // EndsWith here is case-sensitive, so only the exact suffix casing matches; the
                // catch rethrows, so any exception still reaches the caller.
                if (parUrl.EndsWith(c_eaddefault) || parUrl.EndsWith(c_eadmodif)) { retValue = true; }
            }
            catch (Exception) { throw; }
            return retValue;
        }
    }
}
