/*
 * Gathers static helpers for paths, files, strings, numbers and value formatting. GearPath
 * resolves relative names against GearModelCore.atLauncherPath through FullPath and then reads,
 * writes, copies, moves and deletes files. GearAux splits, compares, hex-encodes and re-encodes
 * strings, does small statistics and angle arithmetic, and formats values by data type. GearAsync
 * wraps values and actions in Task.Run so synchronous code can sit behind an awaitable signature.
 * Most helpers catch their own exceptions, report them through GearModelCore.ShowException and
 * return false, null or "" instead of throwing. Folder operations, CopyFile and FileRename let
 * exceptions reach the caller.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.XPath;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Model_Core
{
    public static class GearPath
    {
        private const string Name = "GearPath";

        /// <summary>
        /// Wraps each path in a NodeFile, keeping the input order. If any constructor throws, the
        /// error is reported and the whole result is null rather than a partly filled array.
        /// </summary>
        public static NodeFile[] ArrayNode(string[] parPath)
        {
            int objIndex = -1;
            NodeFile[] objReturn;
            try
            {
                // The array is sized first, and the prefix increment puts the first path at index
                // 0.
                objReturn = new NodeFile[parPath.Length];
                foreach (string tmpPath in parPath)
                    objReturn[++objIndex] = new NodeFile(tmpPath);
            }
            catch (Exception ex)
            {
                objReturn = null;
                GearModelCore.ShowException(ex, Name, "ArrayNode");
            }
            return objReturn;
        }

        public static NodeFile[] ArrayNode(string parPath, sollalix_FileFolder parFileFolder)
        {
            return ArrayNode(parPath, "*.*", parFileFolder);
        }
        /// <summary>
        /// With Directory, parFilter is ignored and the immediate subfolders of parPath are listed.
        /// With Archive, the top-level files matching parFilter are listed. Any other value gives
        /// an empty array, not null.
        /// </summary>
        public static NodeFile[] ArrayNode(string parPath, string parFilter, sollalix_FileFolder parFileFolder)
        {
            NodeFile[] objReturn;
            if (parFileFolder == sollalix_FileFolder.Directory)
                objReturn = ArrayNode(ArrayFolder(parPath));
            else if (parFileFolder == sollalix_FileFolder.Archive)
                objReturn = ArrayNode(ArrayFile(parPath, parFilter));
            else
                objReturn = new NodeFile[0];
            return objReturn;
        }

        /// <summary>
        /// Unlike ArrayFile, the path is passed as given and is not resolved through FullPath.
        /// </summary>
        public static string[] ArrayFolder(string parPath)
        {
            return Directory.GetDirectories(parPath);
        }
        public static string[] ArrayFile(string parPath, string parFilter)
        {
            return ArrayFile(parPath, parFilter, false);
        }
        /// <summary>
        /// A relative parPath is resolved against the launcher path first. parRecursive picks
        /// between the top folder only and the whole tree.
        /// </summary>
        public static string[] ArrayFile(string parPath, string parFilter, bool parRecursive)
        {
            SearchOption objOption = SearchOption.TopDirectoryOnly;
            if (parRecursive)
                objOption = SearchOption.AllDirectories;

            return Directory.GetFiles(FullPath(parPath), parFilter, objOption);
        }

        /// <summary>
        /// True only for a string that parses as an absolute Uri whose scheme is http, https or
        /// about, compared case-insensitively. A relative path makes the Uri constructor throw, and
        /// the empty catch turns that into false.
        /// </summary>
        public static bool IsUrl(string parPath)
        {
            bool blnReturn = false;
            try
            {
                // Null, empty and whitespace input is skipped, so the result stays false.
                if (!string.IsNullOrWhiteSpace(parPath))
                    blnReturn = GearAux.InStr(new Uri(parPath).Scheme, new string[] { "http", "https", "about" });
            }
            catch { }
            return blnReturn;
        }
        /// <summary>
        /// Compares against sollalix_Protocol.sollalix followed by "://". A null argument throws,
        /// because nothing catches here.
        /// </summary>
        public static bool IsSollaLixProtocol(string parPath)
        {
            return parPath.StartsWith(sollalix_Protocol.sollalix + "://");
        }
        /// <summary>
        /// Any exception from Path.IsPathRooted is swallowed and reported as false.
        /// </summary>
        public static bool IsRooted(string parFileName)
        {
            bool blnReturn = false;
            try
            {
                blnReturn = Path.IsPathRooted(parFileName);
            }
            catch (Exception) { }
            return blnReturn;
        }
        /// <summary>
        /// Turns a relative path into one under GearModelCore.atLauncherPath. URLs and rooted paths
        /// come back unchanged. An empty string resolves to the launcher path itself. A null
        /// argument throws inside the try, and the error is reported. On any failure the method
        /// returns whatever strReturn held at that point.
        /// </summary>
        public static string FullPath(string parRelativePath)
        {
            bool blnPath;
            string objRoot = "", strReturn = "";
            try
            {
                strReturn = parRelativePath;

                // URLs are returned before any path handling, so Path.GetPathRoot never sees them.
                if (IsUrl(strReturn))
                    return strReturn;

                // Empty input keeps objRoot as "", which the next step treats as relative.
                if (strReturn.Length > 0)
                    objRoot = Path.GetPathRoot(strReturn);

                // No root means relative, for example "data\x.txt", so it will be joined to the
                // launcher path.
                blnPath = objRoot.Length == 0;
                if (!blnPath)
                {
                    // A root that begins with the separator (for example "\data\x.txt") is treated
                    // as relative to the launcher path: the leading separator is dropped so
                    // Combine does not discard the launcher path. Example: "\data\x.txt" becomes
                    // launcher path + "data\x.txt". A fully qualified path ("/tmp/x" on Linux)
                    // stays as it is.
                    if (objRoot.StartsWith(Path.DirectorySeparatorChar.ToString()) && !Path.IsPathFullyQualified(strReturn))
                    {
                        strReturn = strReturn.Substring(1);
                        blnPath = true;
                    }
                }
                // Reached for relative input and for separator-rooted paths that are not fully
                // qualified.
                if (blnPath)
                    strReturn = Combine(GearModelCore.atLauncherPath, strReturn);
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "FullPath");
            }
            return strReturn;
        }
        public static string ChangeExtension(string parPath, string parExtension)
        {
            return Path.ChangeExtension(parPath, parExtension);
        }
        /// <summary>
        /// Forward slashes are turned into the platform separator before joining. Example on
        /// Windows: "sub/a.txt" becomes "sub\a.txt". If parFileName is rooted after this,
        /// Path.Combine returns it and parPath is dropped.
        /// </summary>
        public static string Combine(string parPath, string parFileName)
        {
            if (parFileName.IndexOf('/') > -1)
                parFileName = parFileName.Replace('/', Path.DirectorySeparatorChar);

            return Path.Combine(parPath, parFileName);
        }
        /// <summary>
        /// Resolves a relative name, then adds the default extension only when there is none.
        /// Example: "report" with ".pdf" becomes launcher path + "report.pdf". "report.txt" keeps
        /// ".txt". parDefaultExtension is appended as given, so it must include its dot.
        /// </summary>
        public static string CombinedFileName(string parFileName, string parDefaultExtension)
        {
            if (!Path.IsPathRooted(parFileName))
                parFileName = FullPath(parFileName);

            if (Path.GetExtension(parFileName).Length == 0)
                parFileName += parDefaultExtension;

            return parFileName;
        }

        /// <summary>
        /// Stays null until AppTmpFolder is called, so PathTmp needs AppTmpFolder to run first.
        /// </summary>
        public static string atPathTmp { get; private set; }
        /// <summary>
        /// Stores a subfolder of the system temp path. The folder is not created here.
        /// </summary>
        public static void AppTmpFolder(string parFolder)
        {
            atPathTmp = TmpFolder(parFolder);
        }
        public static string PathTmp(string parRelative)
        {
            return Combine(atPathTmp, parRelative);
        }
        /// <summary>
        /// A missing dot is added, so "png" and ".png" give the same result. Path.GetTempFileName
        /// creates a zero-byte ".tmp" file on disk. The name returned here has every ".tmp"
        /// replaced by the extension, so it names a different path from the file that call created.
        /// </summary>
        public static string TmpFileName(string parExtension)
        {
            if (!parExtension.StartsWith("."))
                parExtension = "." + parExtension;
            return Path.GetTempFileName().Replace(".tmp", parExtension);
        }
        public static string TmpFolder(string parRelative)
        {
            return Combine(Path.GetTempPath(), parRelative);
        }

        public static string FolderPart(string parFullPath)
        {
            return Path.GetDirectoryName(parFullPath);
        }
        public static string FolderName(string parFullPath)
        {
            return Path.GetDirectoryName(parFullPath);
        }
        public static bool FolderExists(string parFullPath)
        {
            return Directory.Exists(parFullPath);
        }
        /// <summary>
        /// Directory.CreateDirectory also creates missing parent folders and does nothing if the
        /// folder exists. The result is always true, and failures surface as exceptions.
        /// </summary>
        public static bool FolderCreate(string parFullPath)
        {
            Directory.CreateDirectory(parFullPath);
            return true;
        }
        /// <summary>
        /// Without parRecursive, a folder that is not empty makes Directory.Delete throw. The true
        /// result carries no information, since failures throw.
        /// </summary>
        public static bool FolderDelete(string parFullPath, bool parRecursive)
        {
            Directory.Delete(parFullPath, parRecursive);
            return true;
        }
        /// <summary>
        /// Downloads a response body into parTmpFile and then moves it to parFileName. Readers of
        /// parFileName see either no file or the finished file, never a partial one. Both targets
        /// are deleted first, because the move fails when the destination exists. Returns false
        /// after reporting any error.
        /// </summary>
        internal static async Task<bool> SaveStreamAsync(HttpResponseMessage parResponse, string parTmpFile, string parFileName)
        {
            bool retValue = false;
            Stream objStreamRead = null, objStreamWrite = null;
            try
            {
                // FileExists and FileDelete resolve relative names against the launcher path, but
                // File.Open and FileRename use the names as given.
                if (FileExists(parTmpFile))
                    FileDelete(parTmpFile);

                if (FileExists(parFileName))
                    FileDelete(parFileName);

                // Reading the body as a stream copies it to disk in chunks instead of holding it
                // all in memory.
                using (objStreamRead = await parResponse.Content.ReadAsStreamAsync())
                {
                    using (objStreamWrite = File.Open(parTmpFile, FileMode.Create))
                    {
                        await objStreamRead.CopyToAsync(objStreamWrite);
                    }
                }
                // FileRename returns true or throws, so true here means the move completed.
                retValue = FileRename(parTmpFile, parFileName);
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "SaveStreamAsync", parTmpFile);
            }
            finally
            {
                if (objStreamRead != null)
                    objStreamRead.Close();

                if (objStreamWrite != null)
                    objStreamWrite.Close();
            }
            return retValue;
        }
        /// <summary>
        /// Tries to open the file for read and write with no sharing. Any failure counts as locked,
        /// and that includes a file that does not exist or cannot be accessed. The stream is closed
        /// at once, so the check does not itself hold a lock.
        /// </summary>
        public static bool IsFileLocked(string parFileName)
        {
            bool blnReturn = false;
            FileStream objStream = null;
            try
            {
                objStream = File.Open(parFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (Exception)
            {
                blnReturn = true;
            }
            finally
            {
                if (objStream != null)
                    objStream.Close();
            }
            return blnReturn;
        }
        /// <summary>
        /// Writes through an asynchronous FileStream. FileMode.Create replaces any existing
        /// content. Returns false after reporting an error.
        /// </summary>
        public static async Task<bool> SaveUtf8Text(string parFileName, string parContent)
        {
            bool retValue = false;
            try
            {
                // Encoding.UTF8.GetBytes writes no byte-order mark, so the file holds just the
                // encoded text.
                byte[] bytesBuffer = System.Text.Encoding.UTF8.GetBytes(parContent);
                using (FileStream objFile = new FileStream(parFileName, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
                {
                    await objFile.WriteAsync(bytesBuffer, 0, bytesBuffer.Length);
                }
                retValue = true;
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "SaveUtf8Text");
            }
            return retValue;
        }
        /// <summary>
        /// Synchronous counterpart of SaveUtf8Text. It goes through SaveBinary, so errors are
        /// reported there and come back as false.
        /// </summary>
        public static bool SaveUtf8TextFile(string parFileName, string parContent)
        {
            return SaveBinary(parFileName, GearAux.UTF8Bytes(parContent));
        }
        /// <summary>
        /// Reads the whole file in 4096-byte chunks and decodes it as UTF-8. Returns "" after
        /// reporting any error, so an empty file and a failed read look the same to the caller.
        /// </summary>
        public static async Task<string> ReadTextAsync(string parFileName)
        {
            byte[] buffer;
            FileStream objFileStream;
            System.Text.StringBuilder objStrBuilder;
            int intLen;
            string strValue;

            try
            {
                buffer = new byte[4096];
                objStrBuilder = new System.Text.StringBuilder();

                using (objFileStream = new FileStream(parFileName, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
                {
                    // One decoder reads every 4096-byte chunk, so a multi-byte UTF-8 character
                    // split across two reads is kept until its last byte arrives.
                    System.Text.Decoder objDecoder = System.Text.Encoding.UTF8.GetDecoder();
                    // GetMaxCharCount gives the largest number of chars one full chunk can decode
                    // to, so GetChars never overruns objBuffer.
                    char[] objBuffer = new char[System.Text.Encoding.UTF8.GetMaxCharCount(buffer.Length)];
                    while ((intLen = await objFileStream.ReadAsync(buffer, 0, buffer.Length)) != 0)
                    {
                        objStrBuilder.Append(objBuffer, 0, objDecoder.GetChars(buffer, 0, intLen, objBuffer, 0));
                    }
                }
                strValue = objStrBuilder.ToString();
            }
            catch (Exception ex)
            {
                strValue = "";
                GearModelCore.ShowException(ex, Name, "ReadTextAsync");
            }
            return strValue;
        }
        /// <summary>
        /// StreamReader chooses the encoding from a byte-order mark if there is one, and otherwise
        /// uses UTF-8. On failure it returns "", and the finally block closes the reader.
        /// </summary>
        public static string ReadTextFile(string parFileName)
        {
            string strReturn;
            StreamReader objStream = null;
            try
            {
                objStream = new StreamReader(parFileName);
                strReturn = objStream.ReadToEnd();
            }
            catch (Exception ex)
            {
                strReturn = "";
                GearModelCore.ShowException(ex, Name, "ReadTextFile");
            }
            finally
            {
                if (objStream != null)
                    objStream.Close();
            }

            return strReturn;
        }

        /// <summary>
        /// Collects the stream into a byte array and writes it through the byte-array overload.
        /// </summary>
        public static bool SaveBinary(string parFileName, Stream parStream)
        {
            bool blnReturn = false;
            try
            {
                MemoryStream objMemory;
                // A MemoryStream is used directly, and ToArray takes its whole content whatever
                // its Position is.
                if (parStream is MemoryStream)
                    objMemory = (MemoryStream)parStream;
                else
                {
                    // Other streams are copied from their current position to the end.
                    objMemory = new MemoryStream();
                    parStream.CopyTo(objMemory);
                }

                blnReturn = SaveBinary(parFileName, objMemory.ToArray());
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "SaveBinary");
            }
            return blnReturn;
        }
        public static bool SaveBinary(string parFileName, byte[] parContent)
        {
            bool blnReturn = false;
            try
            {
                using (FileStream objStream = new FileStream(parFileName, FileMode.Create, FileAccess.Write))
                {
                    objStream.Write(parContent, 0, parContent.Length);
                }
                blnReturn = true;
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "SaveBinary");
            }
            return blnReturn;
        }
        /// <summary>
        /// Returns the file's bytes, or null on error.
        /// </summary>
        public static byte[] OpenBinary(string parFileName)
        {
            byte[] retValue;
            try
            {
                // If OpenBinStream fails, it reports the error and returns null. ToArray then
                // throws, the catch below reports again under "OpenBinary", and the method returns
                // null.
                retValue = OpenBinStream(parFileName).ToArray();
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "OpenBinary");
            }
            return retValue;
        }
        /// <summary>
        /// Loads the whole file into memory asynchronously. Returns null after reporting an error.
        /// </summary>
        public static async Task<MemoryStream> OpenBinStreamAsync(string parFileName)
        {
            MemoryStream retValue;
            try
            {
                retValue = new MemoryStream();
                using (FileStream objFile = new FileStream(parFileName, FileMode.Open, FileAccess.Read))
                {
                    await objFile.CopyToAsync(retValue);
                }
                // Rewinds so the caller can read from the start without seeking.
                retValue.Seek(0, SeekOrigin.Begin);
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "OpenBinStream");
            }
            return retValue;
        }
        /// <summary>
        /// Synchronous load. Unlike the async version, the returned stream is left positioned at
        /// its end, so callers that read it must seek to 0 first. ToArray does not depend on the
        /// position.
        /// </summary>
        public static MemoryStream OpenBinStream(string parFileName)
        {
            FileStream objFile;
            MemoryStream objReturn;
            try
            {
                objReturn = new MemoryStream();
                using (objFile = new FileStream(parFileName, FileMode.Open, FileAccess.Read))
                {
                    objFile.CopyTo(objReturn);
                }
            }
            catch (Exception ex)
            {
                objReturn = null;
                GearModelCore.ShowException(ex, Name, "OpenBinStream");
            }
            return objReturn;
        }

        /// <summary>
        /// Returns the extension with its dot, for example "a.txt" gives ".txt". An empty name
        /// returns "". A name with no extension also gives "".
        /// </summary>
        public static string FileExtension(string parFileName)
        {
            string strExtension = parFileName;

            if (strExtension.Length > 0)
                strExtension = Path.GetExtension(strExtension);

            return strExtension;
        }
        public static bool FileExists(string parPath, string parFileName)
        {
            return FileExists(Combine(parPath, parFileName));
        }
        /// <summary>
        /// Missing files and paths that cannot be accessed both give false, because File.Exists
        /// does not throw.
        /// </summary>
        public static bool FileExists(string parFileName)
        {
            // Relative names are resolved against the launcher path, as FileDelete does.
            return File.Exists(FullPath(parFileName));
        }
        public static string FileName(string parFullPath)
        {
            return Path.GetFileName(parFullPath);
        }
        /// <summary>
        /// Overwrites parDest if it exists. Paths that match ignoring case are skipped, so copying
        /// a file onto itself does nothing and still returns true.
        /// </summary>
        public static bool CopyFile(string parSource, string parDest)
        {
            if (!GearAux.IsEqualStr(parSource, parDest))
                File.Copy(parSource, parDest, true);

            return true;
        }
        /// <summary>
        /// Directory.Move also moves a single file. It throws if parDest already exists, which is
        /// why SaveStreamAsync deletes the target first.
        /// </summary>
        public static bool FileRename(string parOriginal, string parDest)
        {
            Directory.Move(parOriginal, parDest);
            return true;
        }
        /// <summary>
        /// Does nothing if the file is absent and always returns true. A delete that fails throws
        /// to the caller.
        /// </summary>
        public static bool FileDelete(string parFileName)
        {
            if (FileExists(parFileName))
                File.Delete(FullPath(parFileName));

            return true;
        }
    }

    public static class GearAux
    {
        private const string Name = "GearAux";

        /// <summary>
        /// Compares with the invariant culture and ignores case, so "ABC" equals "abc".
        /// </summary>
        public static bool sollalixEquals(this string parStr, string parCompare)
        {
            return parStr.Equals(parCompare, StringComparison.InvariantCultureIgnoreCase);
        }
        public static bool sollalixEndsWith(this string parStr, string parCompare)
        {
            return parStr.sollalixEndsWith(new string[] { parCompare });
        }
        /// <summary>
        /// Stops at the first suffix that matches, ignoring case. An empty array returns false.
        /// </summary>
        public static bool sollalixEndsWith(this string parStr, string[] parCompare)
        {
            bool retValue = false;
            foreach (string tmpStr in parCompare)
            {
                if (retValue = parStr.EndsWith(tmpStr, StringComparison.InvariantCultureIgnoreCase))
                    break;
            }
            return retValue;
        }

        public static sollalix_Orientation GetOrientation(double[] parDimension)
        {
            return GetOrientation(parDimension[0], parDimension[1]);
        }
        /// <summary>
        /// Only a width strictly greater than the height counts as landscape, so a square is
        /// Portrait.
        /// </summary>
        public static sollalix_Orientation GetOrientation(double parWidth, double parHeight)
        {
            sollalix_Orientation objReturn;
            if (parWidth > parHeight)
                objReturn = sollalix_Orientation.LandScape;
            else
                objReturn = sollalix_Orientation.Portrait;

            return objReturn;
        }

        /// <summary>
        /// Pulls the name from an expression shaped like "=Name()" and lowercases it. Example:
        /// "=Sum()" gives "sum". The capture is greedy, so "=a()b()" gives "a()b". Returns "" when
        /// nothing matches.
        /// </summary>
        public static string FunctionExpression(string parValue)
        {
            string retValue = string.Empty;
            try
            {
                RawRegExp objRegExp = GearRegExp.IgnoreCase(parValue, @"=(.*)\(\)");
                if (objRegExp.atCount == 0)
                    return retValue;

                retValue = objRegExp.ArrayNode()[0].GroupStr(1).ToLower();
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "FunctionExpression");
            }
            return retValue;
        }
        public static Guid CreateGuid()
        {
            return Guid.NewGuid();
        }
        /// <summary>
        /// ", " is listed before ",", so the space after a comma is removed with it. Example: "a,
        /// b,c" gives ["a","b","c"]. A space before a comma, or more than one space after it, stays
        /// in the pieces.
        /// </summary>
        public static string[] CommaSplit(string parString, bool parRemoveEmpty)
        {
            return parString.Split(new string[] { ", ", "," }, parRemoveEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
        }
        /// <summary>
        /// Splits on commas and semicolons, each optionally followed by one space. Null is treated
        /// as empty. That gives [""] when empty entries are kept and an empty array when they are
        /// removed.
        /// </summary>
        public static string[] SyntaxSplit(this string parString, bool parRemoveEmpty = false)
        {
            if (parString == null)
                parString = string.Empty;

            return parString.Split(new string[] { ", ", "; ", ",", ";" }, parRemoveEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
        }
        /// <summary>
        /// Empty pieces are dropped first. Example: "a/b/" with "/" gives "b". Input with no
        /// non-empty piece makes the index -1 and throws.
        /// </summary>
        public static string SplitLast(string parString, string parSeparator)
        {
            string[] objArray = Split(parString, parSeparator);
            return objArray[objArray.Length - 1];
        }
        public static string[] Split(string parString, string parSeparator)
        {
            return parString.Split(new string[] { parSeparator }, StringSplitOptions.RemoveEmptyEntries);
        }
        /// <summary>
        /// Counts characters of the trimmed ToString text, so "  ab " gives 2 and null gives 0.
        /// </summary>
        public static int Length(object parValue)
        {
            int retValue = 0;
            if (parValue != null)
                retValue = parValue.ToString().Trim().Length;

            return retValue;
        }
        /// <summary>
        /// A parLength of 0 or less means no limit. Example: "abcdef" with 3 gives "abc".
        /// </summary>
        public static string Truncate(object parString, int parLength)
        {
            string strReturn = GearBase.ParseStr(parString);
            if (parLength > 0 && strReturn.Length > parLength)
                strReturn = strReturn.Remove(parLength);

            return strReturn;
        }
        /// <summary>
        /// Builds key/value pairs from a comma or semicolon list. Items without ':' get running
        /// numeric keys. Example: "x, k:v, y" gives 0=x, k=v, 1=y, because the counter advances
        /// only for items without a colon. An item such as ":d" uses its value as its key. Returns
        /// null after reporting an error.
        /// </summary>
        public static SectorNode ParseList(string parList)
        {
            int intIndex = -1;
            SectorNode objReturn;
            string[] objItem;
            try
            {
                objReturn = new SectorNode();
                foreach (string tmpItem in SyntaxSplit(parList, true))
                {
                    // An item with several colons, such as "a:b:c", splits into three parts, and
                    // only the first two are used.
                    if (!tmpItem.Contains(":"))
                        objItem = new string[] { (++intIndex).ToString(), tmpItem };
                    else
                        objItem = tmpItem.Split(':');

                    objItem[0] = objItem[0].Trim();
                    objItem[1] = objItem[1].Trim();

                    if (objItem[0].Length == 0)
                        objItem[0] = objItem[1];

                    ((RawKeyValue)objReturn).Add(objItem[0], (object)objItem[1]);
                }
            }
            catch (Exception ex)
            {
                objReturn = null;
                GearModelCore.ShowException(ex, Name, "ParseList");
            }
            return objReturn;
        }
        /// <summary>
        /// Case-insensitive membership test that stops at the first match. An empty array returns
        /// false.
        /// </summary>
        public static bool InStr(string parTest, string[] parMatch)
        {
            bool retValue = false;
            foreach (string tmpStr in parMatch)
            {
                if (retValue = IsEqualStr(parTest, tmpStr))
                    break;
            }
            return retValue;
        }
        public static bool IsEqualStr(this string parStr1, string parStr2)
        {
            return parStr1.Equals(parStr2, StringComparison.InvariantCultureIgnoreCase);
        }

        public static string ParseStr64(byte[] parByte)
        {
            return System.Convert.ToBase64String(parByte);
        }
        public static byte[] ParseByte64(string parStr64)
        {
            return System.Convert.FromBase64String(parStr64);
        }

        /// <summary>
        /// Reads two hex digits per byte. Upper or lower case both work, for example "0aFF" gives
        /// {0x0A, 0xFF}. An odd trailing digit is ignored. Any digit pair that is not hex gives
        /// null after the error is reported.
        /// </summary>
        public static byte[] ParseByte(string parHex)
        {
            byte[] retValue;
            try
            {
                retValue = new byte[parHex.Length / 2];
                for (int intIndex = 0; intIndex < retValue.Length; intIndex++)
                {
                    retValue[intIndex] = System.Convert.ToByte(parHex.Substring(intIndex * 2, 2), 16);
                }
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "ParseByte");
            }
            return retValue;
        }
        public static string ParseHexaFile(string parFileName)
        {
            return ParseHexa(GearPath.OpenBinary(parFileName));
        }
        public static string ParseHexa(this string parText)
        {
            return ParseHexa(UTF8Bytes(parText));
        }
        /// <summary>
        /// Writes two lowercase hex digits per byte, so {0x0A, 0xFF} gives "0aff". This is the
        /// reverse of ParseByte. A null array is reported and gives null.
        /// </summary>
        public static string ParseHexa(this byte[] parByte)
        {
            string strReturn;
            try
            {
                System.Text.StringBuilder objString = new System.Text.StringBuilder(parByte.Length * 2);
                foreach (byte b in parByte)
                {
                    objString.AppendFormat("{0:x2}", b);
                }
                strReturn = objString.ToString();
            }
            catch (Exception ex)
            {
                strReturn = null;
                GearModelCore.ShowException(ex, Name, "ParseHexa");
            }
            return strReturn;
        }
        /// <summary>
        /// Treats the bytes as ASCII hex text and decodes that text back into raw bytes.
        /// </summary>
        public static byte[] ParseHexaBLOB(byte[] parByte)
        {
            return ParseByte(System.Text.Encoding.ASCII.GetString(parByte));
        }
        /// <summary>
        /// Uses uppercase and at least two digits, so 10 gives "0A" and 4096 gives "1000". This
        /// differs from the lowercase byte version.
        /// </summary>
        public static string ParseHexa(this int parInt)
        {
            return parInt.ToString("X2");
        }
        public static byte[] UTF8Bytes(this string parText)
        {
            return System.Text.Encoding.UTF8.GetBytes(parText);
        }
        public static string UTF8String(System.IO.Stream parStream)
        {
            return UTF8String(GearBase.ParseByte(parStream));
        }
        public static string UTF8String(byte[] parByte)
        {
            return System.Text.Encoding.UTF8.GetString(parByte);
        }
        public static string UTF8String(byte[] parByte, int parLength)
        {
            return System.Text.Encoding.UTF8.GetString(parByte, 0, parLength);
        }
        public static string UTF8String(string parText, string parFromEncoding)
        {
            return UTF8String(EncodingBytes(parText, parFromEncoding));
        }
        /// <summary>
        /// Encodes the text with parFromEncoding and decodes those bytes as parToEncoding.
        /// Characters that are the same in both encodings come through unchanged. Returns "" after
        /// reporting an error, for example for an encoding name that is not recognised.
        /// </summary>
        public static string EncodingParse(string parText, string parFromEncoding, string parToEncoding)
        {
            byte[] objByte;
            string strReturn;
            try
            {
                objByte = EncodingBytes(parText, parFromEncoding);
                strReturn = System.Text.Encoding.GetEncoding(parToEncoding).GetString(objByte);
            }
            catch (Exception ex)
            {
                strReturn = "";
                GearModelCore.ShowException(ex, Name, "EncodingParse");
            }
            return strReturn;
        }
        public static byte[] EncodingBytes(string parText, string parFromEncoding)
        {
            return System.Text.Encoding.GetEncoding(parFromEncoding).GetBytes(parText);
        }

        internal static System.Data.DataRow[] ToArray(System.Data.DataRowCollection parCollection)
        {
            return parCollection.OfType<System.Data.DataRow>().ToArray();
        }

        /// <summary>
        /// Population standard deviation: the sum of squared differences from the mean is divided
        /// by the count, not by count - 1. Example: {2, 4} has mean 3, squared differences 1 + 1 =
        /// 2, 2 / 2 = 1, and sqrt(1) = 1. An empty array makes Average throw, and the exception is
        /// passed on.
        /// </summary>
        public static double StdDev(double[] parValue)
        {
            double dblReturn = 0;
            try
            {
                double dblAverage = parValue.Average();

                foreach (double dblValue in parValue)
                {
                    dblReturn += Math.Pow(dblValue - dblAverage, 2);
                }
                dblReturn /= parValue.Length;
                dblReturn = Math.Sqrt(dblReturn);
            }
            catch (Exception)
            {
                throw;
            }
            return dblReturn;
        }
        /// <summary>
        /// The LINQ Max and Min used by these helpers throw on an empty array.
        /// </summary>
        public static int Max(int[] parArray)
        {
            return parArray.Max();
        }
        public static int Min(int[] parArray)
        {
            return parArray.Min();
        }
        public static double Max(double[] parArray)
        {
            return parArray.Max();
        }
        public static double Min(double[] parArray)
        {
            return parArray.Min();
        }
        /// <summary>
        /// parArc is a fraction of a full turn, changed to radians by ArcRadians before the sine is
        /// taken. Example: 0.25 gives sin(π/2) = 1.
        /// </summary>
        public static double ArcSin(double parArc)
        {
            return Math.Sin(ArcRadians(parArc));
        }
        public static double ArcCos(double parArc)
        {
            return Math.Cos(ArcRadians(parArc));
        }
        public static double ArcTan(double parArc)
        {
            return Math.Tan(ArcRadians(parArc));
        }
        /// <summary>
        /// One unit is a full turn, so 0.5 gives π.
        /// </summary>
        public static double ArcRadians(double parArc)
        {
            return parArc * 2 * Math.PI;
        }
        public static double AngleTan(double parAngle)
        {
            return Math.Tan(Radians(parAngle));
        }
        /// <summary>
        /// Degrees to radians, so 180 gives π.
        /// </summary>
        public static double Radians(double parAngle)
        {
            return ((Math.PI) / 180) * parAngle;
        }

        /// <summary>
        /// Combo fields show their display text from ComboDisplay. Every other field is formatted
        /// by its declared data type and format string.
        /// </summary>
        public static string FormatValue(object parValue, Model_AppXml.NodeField parField)
        {
            string retValue;
            switch (parField.atComboType)
            {
                case sollalix_ComboType.ComboTable:
                case sollalix_ComboType.ComboFixed:
                    parValue = parField.ComboDisplay(parValue);
                    retValue = GearBase.ParseStr(parValue);
                    break;
                default:
                    retValue = TypeFormat(parValue, parField.atDataType, parField.atFormat);
                    break;
            }
            return retValue;
        }
        public static object TypeDefault(sollalix_DataType parType)
        {
            return TypeDefault(GearBase.ParseRawType(parType));
        }
        /// <summary>
        /// Gives a placeholder value for a column type. Types not listed, such as Guid or Object,
        /// get DBNull.Value.
        /// </summary>
        public static object TypeDefault(Type parType)
        {
            object retValue = DBNull.Value;
            switch (System.Type.GetTypeCode(parType))
            {
                case TypeCode.Boolean:
                    retValue = false;
                    break;
                case TypeCode.DateTime:
                    // Dates default to 1900-01-01, not DateTime.MinValue.
                    retValue = new DateTime(1900, 01, 01);
                    break;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    // Single and Decimal also get a boxed double, so callers must unbox it as
                    // double.
                    retValue = 0d;
                    break;
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    // All integer types get a boxed int. Unboxing it as long or byte throws.
                    retValue = 0;
                    break;
                case TypeCode.String:
                    retValue = "";
                    break;
            }
            return retValue;
        }
        public static string TypeFormat(object parValue, sollalix_DataType parType, string parFormat)
        {
            return TypeFormat(parValue, GearBase.ParseRawType(parType), parFormat);
        }
        /// <summary>
        /// Takes the type from the value, so a null value throws here.
        /// </summary>
        public static string TypeFormat(object parValue, string parFormat)
        {
            return TypeFormat(parValue, parValue.GetType(), parFormat);
        }
        /// <summary>
        /// Formats by the type code. Dates go through ParseDateTime, floating types through
        /// ParseDbl and integers through ParseInt, each with parFormat. Example: 3.5 with "0.00"
        /// gives "3.50".
        /// </summary>
        public static string TypeFormat(object parValue, Type parType, string parFormat)
        {
            string retValue;
            switch (System.Type.GetTypeCode(parType))
            {
                case TypeCode.DateTime:
                    retValue = GearBase.ParseDateTime(parValue).ToString(parFormat);
                    break;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    retValue = GearBase.ParseDbl(parValue).ToString(parFormat);
                    break;
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    retValue = GearBase.ParseInt(parValue).ToString(parFormat);
                    break;
                // Boolean, String and every other type become the trimmed text of the value, and
                // parFormat is ignored.
                default:
                    retValue = GearBase.ParseStr(parValue).Trim();
                    break;
            }
            return retValue;
        }
    }

    /// <summary>
    /// Each helper runs its body on the thread pool, so an await always has a real Task behind it.
    /// </summary>
    public static class GearAsync
    {
        public static async Task<T> WaitDefault<T>()
        {
            return await Task.Run(() =>
            {
                return default(T);
            });
        }
        public static async Task WaitAction(Action parAction)
        {
            await Task.Run(() =>
            {
                parAction();
            });
        }
        /// <summary>
        /// The boxed value is cast to T after the await. A mismatched type throws
        /// InvalidCastException. A null value with a value-type T throws NullReferenceException.
        /// </summary>
        public static async Task<T> WaitT<T>(object parValue)
        {
            return (T)await Task.Run(() =>
            {
                return parValue;
            });
        }
        public static async Task<bool> WaitBool(bool parValue)
        {
            return await Task.Run(() =>
            {
                return parValue;
            });
        }
    }
}
