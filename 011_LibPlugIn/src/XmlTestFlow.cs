/*
 * Typed view of a test-flow node that exposes its id, Interface, Status and pkStorage values,
 * fetches the interface file into a temporary folder and maps a session to a user group.
 * InterfaceFile reuses a file already on disk and downloads through EdgeHttp only when the file is
 * absent. It refuses any name that resolves outside the folder. GetGroup builds a session index
 * over the SectorUser nodes once and answers from it afterwards.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_Const;

namespace LibPlugIn
{
    internal class XmlTestFlow : RawXml
    {
        private LandScreen ndScreen { get; set; }
        private SectorNode ndGroup;

        private const string Name = "XmlTestFlow";

        internal const string c_id = "id";
        internal const string c_interface = "Interface";
        internal const string c_status = "Status";
        internal const string c_storage = "pkStorage";

        internal string atStorage { get { return ValueStr(c_storage); } }
        internal EnumFlow atStatus { get { return ValueEnum<EnumFlow>(c_status); } }

        internal string atInterface { get { return ValueStr(c_interface); } }

        internal string atId { get { return ValueStr(c_id); } }


        internal string InterfaceFile(EdgeHttp parHttp, string parFolder)
        {
            string ret;

            try
            {
                string folder = GearPath.PathTmp(parFolder);
                ret = GearPath.Combine(folder, atInterface);
                // A name such as "..\other.xaml" resolves outside the folder and yields an empty
                // string, so nothing there is read or written.
                if (!IsInsideFolder(folder, ret))
                {
                    return string.Empty;
                }

                if (!GearPath.FileExists(ret))
                {
                    // A failed save returns an empty string; a file already on disk is not
                    // downloaded again.
                    if (!GearPath.SaveBinary(ret, parHttp.GetFileStream(atInterface)))
                    {
                        ret = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                ret = string.Empty;
                ndScreen?.ShowException(ex, Name, "InterfaceFile");
            }

            return ret;
        }

        private static bool IsInsideFolder(string parFolder, string parFile)
        {
            // The trailing separator stops a sibling such as "C:\tmp2" from passing as inside
            // "C:\tmp"; an empty folder means the current directory, and case is ignored.
            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(parFolder) ? "." : parFolder)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;
            return System.IO.Path.GetFullPath(parFile).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        internal string GetGroup(string parSession)
        {
            string ret = string.Empty;

            try
            {
                if (ndGroup == null)
                {
                    // Built on the first call and kept: the index is keyed by SessionId over
                    // NodeUser entries, and SectorUser is added if it is missing.
                    ndGroup = this.GetOrAdd("SectorUser").SectorOf<RawXml>("NodeUser", "SessionId");
                }

                if (ndGroup.ExistKey(parSession))
                {
                    // An unknown session gives an empty group.
                    ret = ndGroup[parSession].ValueStr("Group");
                }

            }
            catch (Exception ex)
            {
                ret = string.Empty;
                ndScreen?.ShowException(ex, Name, "GetGroup");
            }

            return ret;
        }

        public XmlTestFlow(RawXml parXml) : base(parXml)
        {

        }
    }
}
