using System;
using System.Linq;
using System.Threading.Tasks;
using HyperBook.Common;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace HyperStone
{
	/// <summary>
	/// The slab-set download of the dialog: the set's XML, its images, their import.
	/// </summary>
	internal partial class StoneDlgNew
	{
		/// <summary>
		/// The slab-set XML at the command's URL, handed on to DownloadSlabSet in the command.
		/// </summary>
		private async Task<bool> GetSlabXmlAsync(AsyncCommand parCommand)
		{
			bool bRetValue = false;

			try
			{
				byte[] arXml = await ndHyperApp.HttpRequestAsync(parCommand, null);
				bRetValue = arXml != null && parCommand.ParamAdd(new FileNaturalStone(new RawXml(GearString.ToUnicodeString(arXml), sollalix_NodeType.XmlContent)));
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "GetSlabXmlAsync");
			}

			return bRetValue;
		}

		/// <summary>
		/// The slabs' images become the origin, each with its link (DownloadFrom) and its file in the
		/// origin's temporary folder (DownloadTo), and are downloaded there by the grid download.
		/// </summary>
		private bool DownloadSlabSet(FileNaturalStone parSlabSet)
		{
			bool bRetValue = false;

			try
			{
				string[] arUrl = parSlabSet.ArrayNode().SelectMany(p => p.ArrayNode()).Select(s => s.atUrl).ToArray();
				if (arUrl.Length == 0 || !OriginApp<BookOrigin>(new string[0], arUrl[0], "image/png")) return bRetValue;
				foreach (string sUrl in arUrl) scOrigin.Add(sUrl);
				bRetValue = CreateProgressAsync(GridDownloadAsync, new AsyncCommand("GridDownloadAsync"));
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "DownloadSlabSet");
			}

			return bRetValue;
		}

		private async Task<bool> LocalImgAsync(AsyncCommand parCommand)
		{
			bool bRetValue = false;

			try
			{
				bRetValue = await ndImport.ImportImage(parCommand.ndProgressAsync);
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "LocalImgAsync");
			}

			return bRetValue;
		}
	}
}
