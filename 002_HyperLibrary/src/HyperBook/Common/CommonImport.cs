using System;
using System.Threading.Tasks;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Core;
using SOLLALIX.Model_Command;

using HyperCube.Scene;
using SOLLALIX.Platform_3D;

namespace HyperBook.Common {

    /// <summary>
    /// Base for book importers. It narrows the dialog to CommonDlgNew so the face rack that dialog
    /// owns can be reached.
    /// </summary>
    public class CommonImport : BaseImport {
        private const String Name = "CommonImport";

        new protected CommonDlgNew ndDlgNew { get { return (CommonDlgNew)base.ndDlgNew; } }

        public CommonRackFace rcSceneFace { get { return ndDlgNew.rcSceneFace; } }

        /// <summary>
        /// Fetches the node's file into the temp folder. Errors are shown on screen and reported as
        /// false rather than thrown to the caller.
        /// </summary>
        internal async Task<bool> DownloadBookAsync(RawProgressAsync parProgress, BookNodeData parSourceData, double parValue)
        {
            bool retValue = false;

            try
            {
                string fromFile = parSourceData.FullFileName();
                string toFile = parSourceData.FileNameLocal(ndHyperApp.TmpPath());
                // The download is recorded on the node, so the PDF import (FullFileName) reads the local copy.
                parSourceData.DownloadInfo(fromFile, toFile);

                parProgress.ActMessage($"Downloading: {fromFile}", parValue);
                retValue = await ndHyperApp.OpenEdgeHttp(parProgress.ndCommand).DownloadFile(fromFile, toFile);
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(DownloadBookAsync)); }
            return retValue;
        }

        /// <summary>
        /// Every file of the origin in turn, fetched into the temp folder; stops at the first
        /// that fails.
        /// </summary>
        internal async Task<bool> DownloadOriginAsync(RawProgressAsync parProgress)
        {
            bool retValue = false;

            try
            {
                BookNodeData[] arNode = ((BookOrigin)scOrigin).ArrayNode();
                for (int i = 0; i < arNode.Length; i++)
                {
                    if (!await DownloadBookAsync(parProgress, arNode[i], i + 1)) { return retValue; }
                }
                retValue = true;
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(DownloadOriginAsync)); }
            return retValue;
        }

        public CommonImport(CommonDlgNew parDlgNew) : base(parDlgNew) {
            
        }
    }
}
