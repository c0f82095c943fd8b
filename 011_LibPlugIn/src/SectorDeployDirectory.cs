/*
 * Directory node of DocDeploy's folder tree that owns the files of that folder. AddFile makes sure
 * the directory has one Component, created with the first file, given an Id built from its own and
 * its parent's names and registered as a feature. It then appends a File node unless one with the
 * same Source is already there. Directory and file Ids come from DocDeploy.NextFileId, so passing
 * the owning DocDeploy keeps them in its one sequence.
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
    internal class SectorDeployDirectory : RawXml
    {
        private LandScreen ndScreen { get; set; }
        private SectorDeployComponent ndComponent { get; set; }
        /// <summary>
        /// Set only when ndRoot is a Directory node; null at the top level.
        /// </summary>
        private SectorDeployDirectory ndDirectory { get { return ndRoot as SectorDeployDirectory; } }

        private const string Name = "SectorDeployDirectory";
        internal const string c_name = "Name";
        internal const string c_id = "Id";
        internal const string c_sector = "Directory";

        internal string atId { get { return ValueStr(c_id); } set { SetValue(c_id, value); } }
        internal string atName { get { return ValueStr(c_name); } set { SetValue(c_name, value); } }

        private bool FindComponent(DocDeploy parDeploy)
        {
            bool ret = false;

            try
            {
                ndComponent = GetNode<SectorDeployComponent>(SectorDeployComponent.c_sector, true);
                if (ndComponent == null)
                {
                    ndComponent = NodeCreate<SectorDeployComponent>(SectorDeployComponent.c_sector);
                    // Example: a directory "X64" under a directory "Bin" gets component Id
                    // "bin_x64", and a top-level "Bin" gets "bin".
                    string sId = this.atName.ToLower();
                    if (ndRoot.atNodeName == SectorDeployDirectory.c_sector)
                    {
                        sId = ndDirectory.atName.ToLower() + "_" + sId;
                    }

                    ret = ndComponent.SetId(sId);
                    NodeAdd(ndComponent);

                    // The component is listed in the feature only when it is first created.
                    parDeploy.AddFeature(sId);
                }
                else
                {
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                if (ndScreen != null) ndScreen.ShowException(ex, Name, "FindComponent");
            }

            return ret;
        }

        internal bool AddFile(DocDeploy parDeploy, string parFileName)
        {
            bool ret = false;

            try
            {
                if (!FindComponent(parDeploy))
                {
                    return ret;
                }

                // A file already present under the same Source path counts as success and takes no
                // new Id.
                if ((ret = (ndComponent.FindByKey(NodeDeployFile.c_source, parFileName) != null)))
                {
                    return ret;
                }

                NodeDeployFile fl = ndComponent.NodeCreate<NodeDeployFile>(NodeDeployFile.c_node);
                // Example: a counter at 42 gives "fl_000043"; Name is the file name part of the
                // path, and DiskId is fixed at "1".
                fl.atId = string.Format("fl_{0}", parDeploy.NextFileId());

                fl.atName = GearPath.FileName(parFileName);
                fl.atDisk = "1";
                fl.atSource = parFileName;

                ndComponent.NodeAdd(fl);

                ret = true;
            }
            catch (Exception ex)
            {
                if (ndScreen != null) ndScreen.ShowException(ex, Name, "AddFile");
            }

            return ret;
        }

        internal bool DirName(DocDeploy parDeploy, string parName)
        {
            bool ret = false;

            try
            {
                // Directories draw from the same counter as files, e.g. "dr_000001".
                atId = string.Format("dr_{0}", parDeploy.NextFileId());
                atName = parName;

                ret = true;
            }
            catch (Exception ex)
            {
                if (ndScreen != null) ndScreen.ShowException(ex, Name, "DirName");
            }

            return ret;
        }

        public SectorDeployDirectory(RawXml parXml) : base(parXml)
        {
        }
    }
}
