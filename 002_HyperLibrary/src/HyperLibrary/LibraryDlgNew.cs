namespace HyperLibrary
{
  using System.Threading.Tasks;
  using SOLLALIX.Model_AppXml;
  using SOLLALIX.Model_Command;
  using SOLLALIX.Model_Const;
  using SOLLALIX.Model_Core;
  using HyperLibrary.Atom;

  /// <summary>
  /// The downloads and imports of the library's dialog: the finding aid, its covers, the books
  /// and the images.
  /// </summary>
  partial class LibraryDlgNew
  {
    /// <summary>
    /// The EAD finding aid at the command's URL, handed to ImportCoverSet in the command.
    /// </summary>
    async Task<bool> GetCoverXmlAsync( AsyncCommand parCommand )
    { byte[] arXml = await ndHyperApp . HttpRequestAsync( parCommand, null );
      return arXml != null
          && parCommand . ParamAdd( new AtomEadDoc( new RawXml( GearString . ToUnicodeString( arXml ), sollalix_NodeType . XmlContent ) ) );
    }

    /// <summary>
    /// One cover face for each component of the finding aid, in order.
    /// </summary>
    async Task<bool> LandScapeSetAsync( AsyncCommand parCommand )
    { var ndEdge = ndHyperApp . OpenEdgeHttp( parCommand );
      var arNode = scOrigin . ArrayNode();
      for( int i = 0; i < arNode . Length; i++ )
        if( ! await ndImport . ImportCoverAsync( ndEdge, arNode[i], i + 1 ) ) return false;
      return true;
    }

    async Task<bool> ImportImageSetAsync( AsyncCommand parCommand )
      => await ndImport . ImportImage( parCommand . ndProgressAsync );

    async Task<bool> PDFLocalAsync( AsyncCommand parCommand )
      => await ndImport . ImportPDFLocal( parCommand . ndProgressAsync );

    /// <summary>
    /// The books are downloaded; the download then ends as a grid download does, which imports
    /// them as PDF.
    /// </summary>
    bool ImportBookSet()
      => CreateProgressAsync( c => ndImport . DownloadOriginAsync( c . ndProgressAsync ), new AsyncCommand( "GridDownloadAsync" ) { atParamString = scOrigin . atOrigin } );
  }
}
