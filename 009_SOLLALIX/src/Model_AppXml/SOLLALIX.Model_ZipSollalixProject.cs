using System.IO;
using System.IO.Compression;
using System.Net.Http;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;
using System.Runtime.Remoting;

using SectorScene = SOLLALIX.Model_Collection.SectorNode;
using SectorContentScene = SOLLALIX.Model_Collection.SectorNode;
using LibCrypto;

namespace SOLLALIX.Model_AppXml
{
	//----------------------------------------------------------------------------
	public class ZipFileProject : RawZipFile
	//----------------------------------------------------------------------------
	{
		//--------
		private const string Name              = "ZipFileProject";
		//--------
		public RawXml ndProject { get { return ValueXml(FileProject.c_hc4xfile); } }
		//--------

		//--------
		public ZipFileProject(string parZipFile) : base(parZipFile)
		//--------
		{
		}
		//--------

		//--------
		public ZipFileProject(Stream parZipStream) : base(parZipStream)
		//--------
		{
		}
		//--------

		//--------
		public ZipFileProject() : base()
		//--------
		{
		}
		//--------
	}
}
