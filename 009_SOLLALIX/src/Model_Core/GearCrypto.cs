/*
 * Static pass-through to LibCrypto.GearEncrypt: each of the four methods hands its arguments to
 * the same-named library method and returns that result unchanged, keeping no state and catching
 * no exceptions.
 */
namespace SOLLALIX.Model_Core
{
    public static class GearCrypto
    {
        #region property

        const string Name = "GearCrypto";

        #endregion
        #region public

        public static string EncryptUTF8(string parText)
        {
            return LibCrypto.GearEncrypt.EncryptUTF8(parText);
        }

        public static string EncryptUTF8(string parText, string parEncryptKey)
        {
            return LibCrypto.GearEncrypt.EncryptUTF8(parText, parEncryptKey);
        }

        public static string DecryptUTF8(string parText, string parEncryptKey)
        {
            return LibCrypto.GearEncrypt.DecryptUTF8(parText, parEncryptKey);
        }

        /// <summary>
        /// Whatever string the library's Init produces goes straight back to the caller; nothing
        /// here stores it.
        /// </summary>
        public static string Init(string parEnvironment, string parHash)
        {
           return LibCrypto.GearEncrypt.Init(parEnvironment, parHash);
        }
        #endregion
    }
}
