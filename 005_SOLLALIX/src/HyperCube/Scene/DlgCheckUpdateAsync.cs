using System;
using System.Threading.Tasks;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;

namespace HyperCube.Scene
{
	internal partial class DlgCheckUpdate
	{
		/// <summary>
		/// The update server is the deploy address, the launcher config's edge URL c_deployurl.
		/// </summary>
		private EdgeHttp OpenEdge() { return new EdgeHttp(axModel.scLauncher.scEdgeUrl[c_deployurl].atServerUrl, ndDefaultUser.atCultureId, ndDefaultUser); }

		/// <summary>
		/// Fetches deployinfo.json; its bytes go with the command to CompareVersion.
		/// </summary>
		private async Task<bool> CheckUpdateAsync(AsyncCommand parCommand)
		{
			bool ax_res = false;
			try
			{
				EdgeHttp lo_edge = OpenEdge();
				byte[] ax_bin = await lo_edge.GetByteArrayAsync(lo_edge.atBaseUrl + c_jsondeploy, 0);
				ax_res = parCommand.ParamAdd(ax_bin);
			}
			catch (Exception ex)
			{
				ShowException(ex, Name, "CheckUpdateAsync");
			}
			return ax_res;
		}

		/// <summary>
		/// Downloads the package's installer into the update folder, for ExecuteMsi.
		/// </summary>
		private async Task<bool> DownloadMsiAsync(AsyncCommand parCommand)
		{
			bool ax_res = false;
			try
			{
				NodePackage lo_pack = DiceCommand.ParamFindByType<NodePackage>(parCommand);
				ax_res = await OpenEdge().DownloadFile(lo_pack.atUrl, lo_pack.GetTmpFileName(atTempFolder));
			}
			catch (Exception ex)
			{
				ShowException(ex, Name, "DownloadMsiAsync");
			}
			return ax_res;
		}
	}
}
