/*
 * FileProject is the root of a project document. Built from a string, it creates the document in
 * file-create mode and then makes sure the root holds a SectorWorkScene child and a SectorData
 * child containing SectorTable, adding each one only if it is missing. Built from a RawXml, it
 * just wraps that node. Close releases the scene and table sectors before the base drops the node.
 */
using System.IO.Compression;
using System.Net.Http;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;

using SectorScene = SOLLALIX.Model_Collection.SectorNode;
using SectorContentScene = SOLLALIX.Model_Collection.SectorNode;
using LibCrypto;

namespace SOLLALIX.Model_AppXml
{
	//----------------------------------------------------------------------------
	public class FileProject : RawXml
	// file xml selezionato
	//----------------------------------------------------------------------------
	{
		//--------
		private const string Name            = "FileProject";
		//--------
		protected SectorTable scTable;
		//--------
		public    SectorWorkScene scWorkScene {get;       protected set;}
		//--------
		protected const string c_sectordata  = "SectorData";
		protected const string c_sector      = "sollalix_document";
		public    const string c_hc4xfile    = "file.sollalix.xml";
		public	  const string c_hc4xext     = ".sollalix";
		//--------

		//--------
		public FileProject (string parRoot) : base(parRoot, sollalix_NodeType.XmlFileCreate)
		//--------
		{
			GetOrAdd(SectorWorkScene.c_sector);
			// GetOrAdd returns the existing or newly added SectorData, so the SectorTable check
			// runs inside it.
			GetOrAdd(c_sectordata).GetOrAdd("SectorTable");
		}
		//--------

		//--------
		public FileProject(RawXml parRawXml) : base(parRawXml)
		//--------
		{
		}
		//--------

		//--------
		public override void Close()
		//--------
		{
			scWorkScene?.Close();
			scWorkScene = null;
			scTable?.Close();
			scTable = null;
			base.Close();
		}
		//--------
	}
}
