/*
 * Builds an installer layout as XML: a tree of Directory nodes mirroring the folders of the added
 * files, each holding one Component with File nodes, plus a SectorFeature list of ComponentRef
 * ids. Add takes a file's folder below the base path, splits it into segments, walks or creates
 * one Directory per segment through FindDirectory, and hands the file to the directory of the last
 * segment. Directory and file Ids come from one counter through NextFileId, so they follow a
 * single sequence unless ResetFileId moves it.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_Const;

namespace LibPlugIn
{
    internal class DocDeploy : RawXml
    {
        private LandScreen ndScreen { get; set; }

        private const string Name = "DocDeploy";
        private const string c_sector = "SectorDeploy";
        private const string c_doc = "DocDeploy";

        private int atFileId { get; set; }
        private RawXml scFeature;

        internal string NextFileId()
        {
            // Example: atFileId 41 gives "000042" and leaves 42 stored; numbers above 999999 print
            // with more digits.
            int ret = atFileId + 1; 
            atFileId = ret;
            return ret.ToString("000000");
        }

        internal bool ResetFileId(int parFileId)
        {
            atFileId = parFileId;
            return true;
        }

        internal bool AddFeature(string parName)
        {
            bool ret = false;

            try
            {
                RawXml rx;
                rx = scFeature.NodeAdd("ComponentRef");
                rx.SetValue("Id", parName);

                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen?.ShowException(ex, Name, "AddFeature");
            }

            return ret;
        }

        internal bool Add(string parPath, string parFileName)
        {
            string[] Arr;
            string lastSegment;
            SectorDeployDirectory dir = null;

            try
            {
                // The base path is removed from the folder part and the rest is split on
                // backslashes, and each segment is found or created under the previous one.
                Arr = GearAux.Split(GearPath.FolderPart(parFileName).Replace(parPath, ""), "\\");
                lastSegment = Arr[Arr.Length - 1];

                foreach (string segment in Arr)
                {
                    if (dir == null)
                    {
                        dir = FindDirectory(this, segment);
                    }
                    else
                    {
                        dir = FindDirectory(dir, segment);
                    }

                    if (segment.Equals(lastSegment))
                    {
                        dir.AddFile(this, parFileName);
                    }
                }
            }
            catch (Exception ex)
            {
                ndScreen?.ShowException(ex, "DocDeploy", "Add");
            }

            // Returns true in every case, including after an exception.
            return true;
        }

        private SectorDeployDirectory FindDirectory(RawXml parXml, string parName)
        {
            // A directory with this Name under parXml is reused; otherwise a new one gets its dr_
            // Id and is appended.
            SectorDeployDirectory ret = parXml.FindByKey<SectorDeployDirectory>(SectorDeployDirectory.c_name, parName);
            if (ret == null)
            {
                ret = parXml.NodeCreate<SectorDeployDirectory>(SectorDeployDirectory.c_sector);
                ret.DirName(this, parName);
                parXml.NodeAdd(ret);
            }

            return ret;
        }

        internal DocDeploy(int parFileId) : base(c_doc, sollalix_NodeType.XmlNodeName)
        {
            atFileId = parFileId;
            // The feature sector is created here, so AddFeature has a parent for its ComponentRef
            // entries from the start.
            scFeature = NodeAdd("SectorFeature");
        }
    }
}
