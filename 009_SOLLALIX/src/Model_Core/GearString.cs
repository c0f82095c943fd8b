using System.IO;
using System.Text;

namespace SOLLALIX.Model_Core
{
    public static class GearString
    {
        private const string Name = "GearString";

        /// <summary>
        /// Text of the bytes: the byte order mark picks the encoding, UTF-8 without one.
        /// </summary>
        public static string ToUnicodeString(byte[] parBytes)
        {
            using StreamReader srText = new StreamReader(new MemoryStream(parBytes), Encoding.UTF8, true);
            return srText.ReadToEnd();
        }
    }
}
