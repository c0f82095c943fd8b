namespace HyperLibrary
{
  using System;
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
    /// The EAD finding aid at the command's address, handed to ImportCoverSet in the command: a
    /// site's is fetched, a local file is read from disk.
    /// </summary>
    async Task<bool> GetCoverXmlAsync( AsyncCommand parCommand )
    { var atResult = false;

      try {
        if( ! GearPath . IsUrl( parCommand . atParamString ) )
          return parCommand . ParamAdd( new AtomEadDoc( parCommand . atParamString ) );

        byte[] arXml = await ndHyperApp . HttpRequestAsync( parCommand, null );
        atResult = arXml != null
            && parCommand . ParamAdd( new AtomEadDoc( new RawXml( GearString . ToUnicodeString( arXml ), sollalix_NodeType . XmlContent ) ) );
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name, "GetCoverXmlAsync" ); }
      return atResult;
    }

    /// <summary>
    /// One cover face for each component of the finding aid, in order.
    /// </summary>
    async Task<bool> LandScapeSetAsync( AsyncCommand parCommand )
    { var atResult = false;

      try {
        var ndEdge = ndHyperApp . OpenEdgeHttp( parCommand );
        var arNode = scOrigin . ArrayNode();
        for( int i = 0; i < arNode . Length; i++ )
          if( ! await ndImport . ImportCoverAsync( ndEdge, arNode[i], i + 1 ) ) return atResult;
        atResult = true;
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name, "LandScapeSetAsync" ); }
      return atResult;
    }

    async Task<bool> ImportImageSetAsync( AsyncCommand parCommand )
    { var atResult = false;

      try {
        atResult = await ndImport . ImportImage( parCommand . ndProgressAsync );
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name, "ImportImageSetAsync" ); }
      return atResult;
    }

    async Task<bool> PDFLocalAsync( AsyncCommand parCommand )
    { var atResult = false;

      try {
        atResult = await ndImport . ImportPDFLocal( parCommand . ndProgressAsync );
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name, "PDFLocalAsync" ); }
      return atResult;
    }

    /// <summary>
    /// The books are downloaded; the download then ends as a grid download does, which imports
    /// them as PDF.
    /// </summary>
    bool ImportBookSet()
    { var atResult = false;

      try {
        atResult = CreateProgressAsync( c => ndImport . DownloadOriginAsync( c . ndProgressAsync ), new AsyncCommand( "GridDownloadAsync" ) );
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name, "ImportBookSet" ); }
      return atResult;
    }
  }
}
