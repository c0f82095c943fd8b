using System;
using System.IO;
using System.IO.Compression;

using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Core {
    /// <summary>
    /// Zip Formatting Object
    /// </summary>
    public static class GearZip {
        private const string Name = "GearZip";
        /// <summary>
        /// extract zip file contents to target folder
        /// </summary>
        /// <param name="parFileZip">compressed name</param>
        /// <param name="parTargetFolder">target folder</param>
        public static void Extract(string parFileZip, string parTargetFolder) {
            ExtractToFolder(parFileZip, parTargetFolder);
        }
        /// <summary>
        /// Create ZipFile based on source files
        /// </summary>
        /// <param name="parFileZip">compressed name</param>
        /// <param name="parSourceFolder">source folder</param>
        public static void Create(string parFileZip, string parSourceFolder) {
            CreateFromFolder(parFileZip, parSourceFolder);
        }
        /// <summary>
        /// create zip file: unlimited numbers of compressed contents
        /// </summary>
        /// <param name="parZipName">compressed file name</param>
        /// <param name="parFileName">string content file name</param>
        /// <param name="parContent">string content</param>
        public static bool CreateZip(
                    string parZipName, RawKeyValue parFileName, RawKeyValue parContent) {
            bool result = false;

            // FileMode.Create replaces any existing file; if packing fails a partial file may be
            // left behind.
            using(var stream = new FileStream(parZipName, FileMode.Create)) {
                result = CreateZip(stream, parFileName, parContent);
            }
            return result;
        }
        /// <summary>
        /// create zip file: unlimited numbers of compressed contents
        /// </summary>
        /// <param name="parFileName">string content file name</param>
        /// <param name="parContent">string content</param>
        public static byte[] CreateZip(RawKeyValue parFileName, RawKeyValue parContent) {
            byte[] result = null;

            using(var stream = new MemoryStream()) {
                // Bytes are returned only on success; on failure the result is null, never a
                // partial archive.
                if (CreateZip(stream, parFileName, parContent)) {
                    // ToArray is called after CreateZip has disposed the archive, which writes its
                    // central directory; ToArray still works on a closed MemoryStream.
                    result = stream.ToArray();
                }
            }
            return result;
        }
        /// <summary>
        /// create zip file: unlimited numbers of compressed contents
        /// </summary>
        /// <param name="parStream">compressed output stream</param>
        /// <param name="parFileName">string content file name</param>
        /// <param name="parContent">string content</param>
        private static bool CreateZip(Stream parStream,
                    RawKeyValue parFileName, RawKeyValue parContent) {
            bool result = false;
            try {
                byte[] bstring;
                Stream istream;

                // Null lists are treated as empty, which gives a valid archive with no entries.
                if (parFileName == null)
                    parFileName = new RawKeyValue();
                if (parContent == null)
                    parContent = new RawKeyValue();

                // Disposing the archive also closes the stream passed in, unless leaveOpen is set,
                // which it is not here.
                using (var zip = new ZipArchive(parStream, ZipArchiveMode.Create)) {
                    // pack file first
                    foreach (var s in parFileName.ArrayKey()) {
                        // Each key is the entry name inside the archive and its value is the path
                        // of the file on disk.
                        zip.CreateEntryFromFile(parFileName.ValueStr(s), s, CompressionLevel.Optimal);
                    }
                    // stream next
                    foreach (var s in parContent.ArrayKey()) {
                        using (istream = zip.CreateEntry(s, CompressionLevel.Optimal).Open()) {
                            // Content values must be byte arrays; a null value throws at Length
                            // and fails the whole archive.
                            bstring = parContent.ValueAs<byte[]>(s);
                            istream.Write(bstring, 0, bstring.Length);
                        }
                    }
                }
                // Only reached once the archive has been disposed, so true means the central
                // directory was written.
                result = true;
            }
            catch (Exception ex) {
                GearModelCore.ShowException(ex, Name, "CreateZip");
            }
            return result;
        }
        /// <summary>
        /// create Stream based on unzipped file
        /// </summary>
        /// <param name="parKeyValue">key-value with value of Type ZipEntry</param>
        /// <param name="parIndex">index of file</param>
        internal static Stream EntryStream(RawKeyValue parKeyValue, int parIndex) {
            return EntryStream(parKeyValue.ValueAs<ZipArchiveEntry>(parIndex));
        }
        /// <summary>
        /// create Stream based on unzipped file
        /// </summary>
        /// <param name="parKeyValue">key-value with value of Type ZipEntry</param>
        /// <param name="parKey">key of file</param>
        internal static Stream EntryStream(RawKeyValue parKeyValue, string parKey) {
            return EntryStream(parKeyValue.ValueAs<ZipArchiveEntry>(parKey));
        }

        /// <summary>
        /// load contents of manifest file based on input file
        /// </summary>
        /// <param name="parZipStream">input zip stream</param>
        internal static RawKeyValue GetEntries(Stream parZipStream) {
            // The archive is left open, since the entries returned still need it to be readable.
            return GetEntries(new ZipArchive(parZipStream));
        }
        /// <summary>
        /// load contents of manifest file based on input file
        /// </summary>
        /// <param name="parFileZip">input zip file</param>
        internal static RawKeyValue GetEntries(string parFileZip) {
            return GetEntries(ZipFile.OpenRead(parFileZip));
        }
        /// <summary>
        /// load contents of manifest file based on input file
        /// </summary>
        /// <param name="parZipFile">input zip file</param>
        private static RawKeyValue GetEntries(ZipArchive parZipFile) {
            RawKeyValue result = null;
            try {
                result = new RawKeyValue();
                foreach (var z in parZipFile.Entries) {
                    // FullName keeps the folder path inside the archive, so entries with the same
                    // name in different folders stay apart.
                    result.Add(z.FullName, z);
                }
            }
            catch (Exception ex) {
                result = null;
                GearModelCore.ShowException(ex, Name, "GetEntries");
            }
            finally {
                // An empty archive is closed at once, since there is no entry left through which
                // it could be closed later.
                if (result != null && result.atCount == 0) {
                    if (parZipFile != null) {
                        parZipFile.Dispose();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// create Stream based on unzipped file
        /// </summary>
        /// <param name="parZipEntry">unzipped file</param>
        private static Stream EntryStream(ZipArchiveEntry parZipEntry) {
            Stream result = null;
            try {
                // A compressed entry opens as a deflate stream and a stored one as a plain read
                // stream; either is returned as it is.
                result = parZipEntry.Open();
            }
            catch (Exception ex) {
                if (result != null) result.Dispose();
                result = null;
                GearModelCore.ShowException(ex, Name, "EntryStream");
            }
            return result;
        }

        /// <summary>
        /// dispose file
        /// </summary>
        /// <param name="parZipFile">loaded zip file</param>
        internal static void Dispose(RawZipFile parZipFile) {
            var entry = parZipFile.ValueAs<ZipArchiveEntry>(0);
            // Every entry shares one archive, so disposing it through entry 0 closes the whole
            // file; an empty collection fails here.
            entry.Archive.Dispose();
        }

        /// <summary>
        /// create zip file with directory content
        /// </summary>
        /// <param name="parFileZip">zip file</param>
        /// <param name="parSourceFolder">folder</param>
        private static void CreateFromFolder(string parFileZip, string parSourceFolder) {
            // False keeps the source folder's own name out of the entry paths.
            ZipFile.CreateFromDirectory(
                parSourceFolder, parFileZip, CompressionLevel.Optimal, false);
        }
        /// <summary>
        /// extract zip file
        /// </summary>
        /// <param name="parFileZip">zip file</param>
        /// <param name="parTargetFolder">target folder</param>
        private static void ExtractToFolder(string parFileZip, string parTargetFolder) {
            // Throws when a file to be extracted already exists in the target folder.
            ZipFile.ExtractToDirectory(parFileZip, parTargetFolder);
        }
    }
}
