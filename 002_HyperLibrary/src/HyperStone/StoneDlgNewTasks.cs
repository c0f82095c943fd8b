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
			byte[] arXml = await ndHyperApp.HttpRequestAsync(parCommand, null);
			return arXml != null && parCommand.ParamAdd(new FileNaturalStone(new RawXml(GearString.ToUnicodeString(arXml), sollalix_NodeType.XmlContent)));
		}

		/// <summary>
		/// The slabs' images become the origin and are downloaded into its temporary folder; the
		/// download then ends as a grid download does.
		/// </summary>
		private bool DownloadSlabSet(FileNaturalStone parSlabSet)
		{
			string[] arUrl = parSlabSet.ArrayNode().SelectMany(p => p.ArrayNode()).Select(s => s.atUrl).ToArray();
			if (arUrl.Length == 0 || !OriginApp<BookOrigin>(arUrl, arUrl[0], "image/png")) return false;
			return CreateProgressAsync(c => ndImport.DownloadOriginAsync(c.ndProgressAsync), new AsyncCommand("GridDownloadAsync") { atParamString = scOrigin.atOrigin });
		}

		private async Task<bool> LocalImgAsync(AsyncCommand parCommand)
		{
			return await ndImport.ImportImage(parCommand.ndProgressAsync);
		}
	}
}
