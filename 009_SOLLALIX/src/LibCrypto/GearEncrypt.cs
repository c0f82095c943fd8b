using System;
using System.Security.Cryptography;
using System.Text;

namespace LibCrypto
{
    /// <summary>
    /// AES text encryption. The text is Base64 of a random IV and the cipher; the plain bytes are
    /// padded to a multiple of 48 so the Base64 text always ends in "==", the mark the readers of
    /// stored passwords look for. An empty key takes the default key set by Init.
    /// </summary>
    public static class GearEncrypt
    {
        private const string Name = "GearEncrypt";
        /// <summary>
        /// Padding block: three AES blocks
        /// </summary>
        private const int c_block = 48;

        private static string fwDefaultKey = Name;

        private static byte[] CreateKey(string parKey)
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(string.IsNullOrEmpty(parKey) ? fwDefaultKey : parKey));
        }

        /// <summary>
        /// Sets the default key from the environment and its hash; returns the key.
        /// </summary>
        public static string Init(string parEnvironment, string parHash)
        {
            fwDefaultKey = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(parEnvironment + "|" + parHash)));
            return fwDefaultKey;
        }

        public static string EncryptUTF8(string parText)
        {
            return EncryptUTF8(parText, "");
        }

        public static string EncryptUTF8(string parText, string parEncryptKey)
        {
            byte[] bText = Encoding.UTF8.GetBytes(parText);
            int iPad = c_block - bText.Length % c_block;
            byte[] bPlain = new byte[bText.Length + iPad];
            bText.CopyTo(bPlain, 0);
            Array.Fill(bPlain, (byte)iPad, bText.Length, iPad);
            using Aes aes = Aes.Create();
            aes.Key = CreateKey(parEncryptKey);
            aes.GenerateIV();
            byte[] bCipher = aes.EncryptCbc(bPlain, aes.IV, PaddingMode.None);
            byte[] bRet = new byte[aes.IV.Length + bCipher.Length];
            aes.IV.CopyTo(bRet, 0);
            bCipher.CopyTo(bRet, aes.IV.Length);
            return Convert.ToBase64String(bRet);
        }

        /// <summary>
        /// Throws CryptographicException when the key is wrong or the text was not made by EncryptUTF8.
        /// </summary>
        public static string DecryptUTF8(string parText, string parEncryptKey)
        {
            byte[] bData = Convert.FromBase64String(parText);
            using Aes aes = Aes.Create();
            aes.Key = CreateKey(parEncryptKey);
            byte[] bPlain = aes.DecryptCbc(bData.AsSpan(16), bData.AsSpan(0, 16), PaddingMode.None);
            int iPad = bPlain.Length == 0 ? 0 : bPlain[^1];
            if (iPad < 1 || iPad > c_block || iPad > bPlain.Length || Array.Exists(bPlain[^iPad..], b => b != iPad))
                throw new CryptographicException("Wrong key or text");
            return Encoding.UTF8.GetString(bPlain, 0, bPlain.Length - iPad);
        }
    }
}
