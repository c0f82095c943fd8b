/*
 * Lets a library scene browse Ead pages and PDFs in an embedded browser and import their images or
 * books into the project. HyperLibraryScene routes browser and desktop commands. A navigated image
 * or Ead query goes to LibraryEvaluator, which rewrites the address and feeds it to a fresh
 * LibraryDlgNew. The dialog's HttpTextStart picks the path by address: XML to GetCoverXmlAsync,
 * PDF to an origin and OriginEvaluator, anything else to the browser. ActProgressComplete then
 * chains each finished async step to the next, ending in InitViewPort, which sets the project data
 * and closes the dialog once and afterwards only refreshes progress.
 */
namespace HyperLibrary
{
  using System;
  using System.Xml.Linq;
  using SOLLALIX.Axis_Core;
  using SOLLALIX.Axis_Flatland;
  using SOLLALIX.Model_AppXml;
  using SOLLALIX.Model_Command;
  using SOLLALIX.Model_Const;
  using SOLLALIX.Model_Core;
  using SOLLALIX.Model_Xml;
  using SOLLALIX.Platform_2D;
  using SOLLALIX.Platform_Core;
  using SOLLALIX.Platform_Render;
  using SOLLALIX.Platform_Browser;
  using SOLLALIX.View_AppXml;
  using HyperBook.Common;
  using HyperLibrary.Atom;

  public partial class HyperLibraryScene : CommonInteract 
  {
    const string Name = "HyperLibraryScene";

    /// <summary>
    /// Uses an 'as' cast, so this is null when Init has not installed a LibraryEvaluator, and
    /// callers such as DesktopCommand then throw into their catch.
    /// </summary>
    internal LibraryEvaluator ndEvaluator 
      => base.ndEvaluator as LibraryEvaluator;


    /// <summary>
    /// Becomes true only when the first full InitViewPort pass, including closing the dialog,
    /// succeeds; until then every call retries that full setup.
    /// </summary>
    bool

      atViewportStarted { get; set; }


    /// <summary>
    /// A direct cast, so a dialog of another type throws, while a missing dialog stays null.
    /// </summary>
    internal LibraryDlgNew ndDlgNew
      => ( LibraryDlgNew )base . ndDlgNew;


    /// <summary>
    /// The first successful pass needs SetRcData, then the scenery viewport, then CloseDlgNew, in
    /// that order, and stores CloseDlgNew's result as the started flag. Later calls, after async
    /// imports finish, only report face organizer progress.
    /// </summary>
    public override bool InitViewPort()
    { bool ndResult = false;

      try { //< catch-logic >--------------------------|
        if( atViewportStarted )
          ndResult = axViewPort
                     . FaceOrganizerProgress( rcFace, true );
        else
          if( SetRcData() 
              && axScenery 
                 . InitViewPort( true ) 
            )
            ndResult = atViewportStarted = CloseDlgNew();
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name );  }
       
      return ndResult;
    }


    internal bool NavActionEvent
                  ( DiceCommand parCommand )
    { bool ndResult = false;

      try {
        switch( parCommand . atParamString )
        { 
          // EndsWith here is case-sensitive, so ".PDF" falls through unhandled.
          case var s when s.EndsWith(".pdf") :

            // The original navigation is cancelled so that the web browser set below opens the PDF
            // instead.
            parCommand . atCancel = true;
            axDesktop . SetWebBrowser( s );
            break;
        }
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name );  }
      return ndResult;
    }


    internal bool InitNavAction()
      => InitViewPort();


    /// <summary>
    /// Runs on the first viewport pass and after ProjectOpen imports. It registers the table face
    /// with the project before binding master and detail data to the application.
    /// </summary>
    bool SetRcData()
    { bool ndResult = false;

      try {
        ndDiceProject . Add( ndTableFace );
        ndResult = rcData . SetMasterDetail( ndHyperApp, true );
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name );  }
      return ndResult;
    }


    internal override CommonRackFace CreateRackFace()
      => new SceneRackFace( this );


    /// <summary>
    /// Builds a new dialog on every call rather than reusing the current one. ImportEadXml uses it
    /// before starting a download.
    /// </summary>
    internal bool StartDlgNew() 
      => SetDlgNew( CreateDlgNew() );


    protected override CommonDlgNew CreateDlgNew()
       => new LibraryDlgNew( this );


    /// <summary>
    /// Only an edit face moves a row. The move result is written to both the return value and
    /// Cancel, and any other face returns true with Cancel unchanged.
    /// </summary>
    public override bool MoveFace( int parInc
                    , ref bool Cancel )
    { var ndResult = false;
      var atMoveRow = true;

      try { if( axDesktop . ndCurrent 
                is FaceEdit ndFaceEdit 
            )
          ndResult = Cancel
                   = ndFaceEdit 
                     . FormMoveRow
                         ( parInc, atMoveRow );
        else ndResult = true;
      } 
      catch( Exception ex )
       { ndScreen . ShowException( ex, Name ); }
      return ndResult;
    }


    /// <summary>
    /// The import runs with its own new dialog, which is not installed as the scene's dialog. It is
    /// initialised against the project's table first. Reading .Result blocks until the import task
    /// ends. Any failing step returns false before SetRcData runs.
    /// </summary>
    public override bool ProjectOpen( ZipFileProject parFileProject )
    { bool ndResult = false;

      try {
        var ndImport 
          = new LibraryImport
                ( ( LibraryDlgNew )CreateDlgNew() );

        if( !ndImport
             . Init( axProject .rcData .scTable ) 
        ) return ndResult;

        if( !ndImport 
             . ImportProject( parFileProject ) . Result
        ) return ndResult;

        ndResult = SetRcData();
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name );  }
      return ndResult;
    }


    public override bool ProjectSave( ZipFileProject parFileProject )
    { 
      return base.ProjectSave(parFileProject);
    }


    public override bool ShowDesktop( RawPoint parPoint ) =>
      axDesktop .
        ShowDesktop
          ( parPoint . X
          , parPoint . Y
          , ndHyperApp
          , "bar01" );


    public override bool SceneCommand( DiceCommand parCommand )
    { bool ndResult = false;

      try {
        // A link the browser is about to open (OnBeforeBrowse4x) takes the OnNavigate4x path; a
        // loaded page (DocumentComplete) and progress go through the overridden OnNavigate; other
        // actions return false.
        switch( parCommand . TestAction
                 <sollalix_WebBrowser>() 
        )
        { 
          case sollalix_WebBrowser .OnBeforeBrowse4x:

            ndResult = OnNavigate4x( parCommand );
            break;

          case sollalix_WebBrowser .DocumentComplete:
          case sollalix_WebBrowser .LoadingProgress:

            ndResult = OnNavigate( parCommand );
            break;
        }
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name );  }
      return ndResult; 
    }


    public override bool DesktopCommand
                          ( DiceCommand parCommand )
    { bool ndResult = false;

      try {
        // The two scene-bar actions handled here go to the evaluator, and every other action falls
        // back to the base desktop handling.
        switch( parCommand 
                 . ParseAction
                 <EnumSceneBar>() )
        { 
          case EnumSceneBar . tbarCriteriaResult :
            ndResult = ndEvaluator . FaceDataGrid();
            break;
          case EnumSceneBar .
                 BurgerMenu:
            ndResult = ndEvaluator . BurgerMenu();
            break;

          default:
            ndResult = base.DesktopCommand(parCommand);
            break;

        }
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name );  }
      return ndResult;
    }


    /// <summary>
    /// A new project (Start) and an added scene (Add) create the dialog on first use; the dialog is
    /// returned only when its start page renders, but HttpTextStart runs either way, with the
    /// application's start data as its address.
    /// </summary>
    public override FlatDialog ShiftScene(DiceCommand parCommand)
    { var ndResult = ( FlatDialog )null;

      try {
        switch( parCommand . ParseAction
                              <sollalix_ShiftType>() )
        {
          case sollalix_ShiftType . Start :
          case sollalix_ShiftType . Add :

            // An existing dialog is reused, so a repeated Start or Add keeps its state.
            if( ndDlgNew == null )
                base.SetDlgNew(CreateDlgNew());
            if( ndDlgNew . FlatElement() )
                ndResult = ndDlgNew;
            ndDlgNew . HttpTextStart(parCommand);
            break;

          // Opening leaves the dialog untouched and returns null.
          case sollalix_ShiftType .
                 Open:  break;
        }
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name );  }
      return ndResult;
    }


    /// <summary>
    /// Has no catch of its own, so exceptions reach SceneCommand's handler. The image test comes
    /// first, so an address that matches both tests takes the image path.
    /// </summary>
    protected override bool OnNavigate( DiceCommand parCommand )
    { var atResult = false;

      if( GearLibrary
          . IsImageFile(parCommand . atParamString) 
      )
          atResult = ndEvaluator
                      . ImportEadImg(parCommand);
      else if( GearLibrary
              . IsEadQuery(parCommand . atParamString) 
      )
          atResult = ndEvaluator
                      . ImportEadXml(parCommand);
      else    atResult = base
                        . OnNavigate( parCommand );

      return atResult;
    }


    /// <summary>
    /// The evaluator must be created here, because the ndEvaluator property only casts what the
    /// base stores.
    /// </summary>
    public override bool Init()
    { bool ndResult = false;

      try {
        ndResult
          =  base.Init( new LibraryEvaluator( this ) );
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name );  }
      return ndResult;
    }


    /// <summary>
    /// Closes the dialog first, then the evaluator if Init created one, and only then the base
    /// scene.
    /// </summary>
    public override void Close()
    { 
      base.CloseDlgNew();
      ndEvaluator?.Close();
      base.Close(); 
    }

  }

  /// <summary>
  /// Carries out the imports that the scene's browser and menu commands ask for, using the scene's
  /// current dialog.
  /// </summary>
  class LibraryEvaluator : CommonEvaluator
  { const string Name = "LibraryEvaluator";   

    HyperLibraryScene ndHyperScene 
      => base.ndHyperScene 
         as HyperLibraryScene ;

    internal LibrarySceneMenu ndSceneMenu 
      => base.ndSceneMenu 
         as LibrarySceneMenu ;

    LibraryDlgNew ndDlgNew
      => ndHyperScene .ndDlgNew ;


    internal bool ImportEadXml(DiceCommand parCommand) 
    {   var atResult = false;

      try{
        // Cancelling stops the browser from loading the address, because the dialog fetches it
        // instead.
        parCommand . atCancel = true;

        var atUrl = parCommand . atParamString;

        // For an address with the c_eadmodif ending, the browser's current address is used with
        // ";ead?sf_format=xml" appended. For example, a CefAddress of "X" becomes
        // "X;ead?sf_format=xml".
        if(GearAux
            . sollalixEndsWith(atUrl, GearLibrary.c_eadmodif))
          atUrl 
            = parCommand .ValueStr("CefAddress")
              + ";ead?sf_format=xml";

        // A fresh dialog is started, and the address reaches it through a command named
        // "ImportImage". The method returns true even when the dialog could not be started.
        if( ndHyperScene . StartDlgNew() )
        { var ndParam
            = new DiceCommand("ImportImage"); 
          ndParam . atParamString = atUrl;

          ndDlgNew
            . HttpTextStart(ndParam) ;
        }
        atResult = true;
      }
      catch( Exception ex ) 
      { ShowException(ex, Name);  }
      return atResult; 
    }


    internal bool ImportEadImg(DiceCommand parCommand) 
    { var atResult = false;

      try {
        // Swaps the image link for the page the browser is showing, in its XML form, and then
        // reuses the XML import path.
        parCommand . atParamString
          = parCommand .ValueStr("CefAddress");

        parCommand . atParamString 
         += ";ead?sf_format=xml";
          
        atResult = ImportEadXml(parCommand); 
      }
      catch( Exception ex ) 
      { ShowException(ex, Name);  }
      return atResult; 
    }


    internal bool BurgerMenu() 
    { 
      return base
             .BurgerMenu<LibrarySceneMenu>();
    }

    internal LibraryEvaluator( HyperLibraryScene parHyperScene ) 
    : base( parHyperScene ) { }
  }

  partial class LibraryDlgNew : CommonDlgNew 
  { const string Name = "LibraryDlgNew";

    /// <summary>
    /// Name of the interface that FlatElement parses and renders as the dialog's start page.
    /// </summary>
    internal const string c_flatstart 
      = "FlatStartSession";

    internal HyperLibraryScene ndScene
      => base.axInteract 
         as HyperLibraryScene ;

    BookOrigin scOrigin 
      => (BookOrigin)base.scOrigin ;
    LibraryImport ndImport 
      => (LibraryImport)base.ndImport ;
  
    
    public bool PromptUrl(DiceCommand parCommand)
      => ShowFlatRight(parCommand);
    
    /// <summary>
    /// Sends the text of the txtUrl box through HttpTextStart. For PDF and browser addresses that
    /// returns the caller's command, so true means the address was taken, not that the load worked.
    /// </summary>
    public bool lblGO(DiceCommand parCommand) 
    { var ndResult = false;

      try {
        var ndUrl 
          = ndElement 
            . FindByName<RawTextBox>("txtUrl");

        DiceCommand ndCommand 
          = new DiceCommand("lblGO");

        ndCommand.atParamString 
          = ndUrl . atValue;

        ndResult 
         = HttpTextStart(ndCommand) != null;
      }
      catch(Exception ex ) 
        { ndScreen . ShowException( ex, Name ); }

      return ndResult;
    }

    /// <summary>
    /// Steps the import chain. GetCoverXmlAsync leads to ImportCoverSet. GridDownloadAsync leads to
    /// PDFLocalAsync. GetHttpTextAsync fills the origin and leads to OriginEvaluator. The three
    /// final steps open the viewport, and any unlisted action returns false.
    /// </summary>
    protected override bool ActProgressComplete
                       ( AsyncCommand parCommand )
    { bool atResult = false;

      try { switch( parCommand . atAction )
          {
            case "GetCoverXmlAsync":
             atResult= ImportCoverSet(parCommand);
              break;

            case "GridDownloadAsync":
              atResult = ImportPDFSet(parCommand);
              break;

            case "GetHttpTextAsync":
              if(OriginByte
                   <BookOrigin>(parCommand))
                  atResult = OriginEvaluator();
              break;

            case "PDFLocalAsync":
            case "ImportImageSet":
            case "ImportCoverSet":
              atResult = ndScene.InitViewPort();
              break;
          } 
      } 
      catch( Exception ex ) { ndScreen . ShowException(ex, Name); }
      return atResult;
  }


     /// <summary>
     /// Ignores its argument, and OriginEvaluator passes null. The new command is named
     /// "PDFLocalAsync" so that its completion reaches InitViewPort.
     /// </summary>
     bool ImportPDFSet( AsyncCommand parCommand )
    { return CreateProgressAsync(PDFLocalAsync
                ,new AsyncCommand( "PDFLocalAsync" ));
    }


    bool ImportCoverSet(AsyncCommand parCommand)
    {
      bool ndResult = false;

      try { var ndCoverSet 
                      = DiceCommand
                       . ParamFindByType
                              < AtomEadDoc > 
                        ( parCommand );

        // No Ead document in the reply means the server gave nothing usable, so the user is told
        // to retry and false is returned.
        if( ndCoverSet == null )
        { GearMessageBox 
                   . InformationBox
                        ( "Erro Recuperando dados", 
                          "O servidor não respondeu à solicitação. Tente novamente");
           return ndResult; 
        }

        // The origin is built from the import template, with the temp path, as the other dialogs
        // build theirs; its entries are the components' image links.
        if( ! OriginApp< BookOrigin >
                ( new string[ 0 ], parCommand . atParamString, "image/png" )
        ) return ndResult;

        var ndEadId 
              = ndCoverSet . ndHeader . ndEadId;
        var arNodeC 
              = ndCoverSet . ndArchDesc . ndDsc . ArrayNode();

        // Without component nodes, the description's own image link is the only entry.
        if( arNodeC . Length == 0 )
        { var ndDid = ndCoverSet . ndArchDesc . ndDid;
          ndEadId . ImageUrl( ndDid );

          scOrigin
            . Add( ndDid . ndDao . atHref, ndDid );
        }

        // Each top-level component is walked, and the walk stops at the first one that fails.
        foreach( var ndNodeC in arNodeC )
          if( ! ( 
                 ndResult
                  = InspectNode( ndNodeC, ndEadId )
                )
            ) break;

        // The result stays the last InspectNode outcome unless the cover table is built. In that
        // case it becomes whether the landscape step started, and that step completes as
        // "ImportCoverSet".
        if( ndImport . TableFileCover() )
          ndResult = CreateProgressAsync
              ( LandScapeSetAsync, 
                new AsyncCommand( "ImportCoverSet" ) );
      } 
      catch( Exception ex ) 
      { ndScreen.ShowException(ex, Name);  }
      return ndResult;
    }


    bool ExecuteAction( DiceCommand parCommand )
    { bool ndResult = false;

      try {

        ndResult = true;

        
      }
      catch( Exception ex ) 
      { ndScreen . ShowException( ex, Name );  }
      return ndResult; 
    }


    /// <summary>
    /// Walks depth first, so a node's children are added before the node itself. Nodes without an
    /// href are skipped.
    /// </summary>
    bool InspectNode
         ( NodeC parNodeC , NodeEadId parEadId ) 
    { var ndResult = false;

      try {
        foreach(var ndNode in parNodeC.ArrayNode())
        { if( !InspectNode(ndNode, parEadId) ) 
            return ndResult;

          // Caps the entries. With atMaxFaces 10, the scan of siblings stops once the count
          // reaches 12, because 10 < 11. Each parent loop checks again after its child returns.
          if( ndHyperApp . scInterface . atMaxFaces
              < scOrigin . scSourceData . ndCount - 1
          ) break;
        }

        if( !string . IsNullOrWhiteSpace
            ( parNodeC . ndDid .ndDao .atHref )
        )
        { var ndDid =  parNodeC . ndDid;
          parEadId. ImageUrl( ndDid );

          scOrigin
            . Add(ndDid .ndDao. atHref, ndDid);
        }

        ndResult = true;
        
      }
      catch( Exception ex ) 
      { ndScreen . ShowException( ex, Name );  }

      return ndResult; 
    }


    /// <summary>
    /// The async step completes as "ImportImageSet", which ActProgressComplete sends to
    /// InitViewPort.
    /// </summary>
    bool ImportImageSet()
    { var ndResult = false ;
      
      try  { var ndCommand 
                  = new AsyncCommand("ImportImageSet");

        ndResult = CreateProgressAsync
                          ( ImportImageSetAsync
                          , ndCommand);
       }
       catch(Exception ex) 
       { ndScreen
           .ShowException(ex, Name); 
       }
       return ndResult;
    }


    bool OriginEvaluator()
    { bool ndResult = false;

      try {
        // Only the first origin entry's file type picks the import path. Types other than image
        // and PDF return false.
        switch( scOrigin[0] . GetFileType() )
        { 
          case sollalix_FileType . Img :
            ndResult = ImportImageSet();
            break;

          // A remote PDF is downloaded first; a local one is imported where it lies.
          case sollalix_FileType . Pdf :
            ndResult = scOrigin . atIsOriginUrl 
                       ? ImportBookSet() 
                       : ImportPDFSet( null );
            break;

          default :
            ndResult = false;
            break;
        }
      }    
      catch( Exception ex ) 
      { ndScreen . ShowException( ex, Name );  }
      return ndResult; 
    }


    public override DiceCommand 
                  HttpTextStart(DiceCommand parCommand)
    { DiceCommand ndResult;
      
      try {
        ndResult 
            = base.HttpTextStart(parCommand);

        // A null result or the base's own download command is returned as is, and so is an empty
        // address (no start data); only the caller's command with an address goes further here.
        if( ndResult == null
            || ( ndResult != parCommand )
            || string . IsNullOrWhiteSpace( parCommand . atParamString )
          ) return ndResult;

        // The tests below are case-sensitive, so ".XML" and ".PDF" take the browser path.
        var atUrl               
             = parCommand . atParamString;

        // A finding-aid query or any XML (a site's or a local file) is read as a finding aid.
        if( GearLibrary
            . IsEadQuery(atUrl) 
            || atUrl . EndsWith( ".xml" )
        )
          { ndResult = new AsyncCommand
                             ( "GetCoverXmlAsync" ) 
                       {
                          atParamString 
                            = parCommand .
                              atParamString
                       } ;

            // A step that fails to start makes the method return null, not the async command.
            if(! CreateProgressAsync
                  ( GetCoverXmlAsync
                  , ndResult)
            )    ndResult = null;
          }

        else
          { 
            // The entry name is taken as the last "/" segment for a URL, or as the file name for a
            // local path.
            if( atUrl.EndsWith(".pdf"))
            { 
              string atName;
              if(GearPath.IsUrl(atUrl))
                atName = GearAux
                         .SplitLast(atUrl, "/");
              else
                atName =  GearPath
                         .FileName(atUrl);

              // The result of OriginEvaluator is not kept, so the caller's command is returned
              // either way.
              if( OriginApp
                    <BookOrigin>
                      ( new[] { atName }
                      , atUrl
                      , "application/pdf" )
              )
              OriginEvaluator();

            } else if( axDesktop 
                         .SetWebBrowser(atUrl) 
            )  ndScene.InitNavAction();
          }
      }
      catch( Exception ex ) 
      { ndResult = null;
        // Any exception makes the method return null.
        ndScreen.ShowException( ex, Name );  
      }
      return ndResult;
    }

    /// <summary>
    /// ShiftScene returns the dialog only when this is true. The result comes from RouteClick after
    /// the start interface is rendered at position 0.
    /// </summary>
    internal bool FlatElement()
    { bool ndResult = false;

      try {
        FlatElement
           ( ndRender 
             .ParseInterface(c_flatstart), 0);

        ndResult = RouteClick( true, true );
      }
      catch( Exception ex ) 
        { ndScreen . ShowException( ex, Name );  }
      return ndResult;
    }


    /// <summary>
    /// The ExecuteAction handler is registered only when the import initialises. A failure is shown
    /// under a constructor label, and the object is still created.
    /// </summary>
    internal LibraryDlgNew
              ( HyperLibraryScene parInteract )
       : base(parInteract)
    {
      try {
        if( Init
             ( new LibraryImport(this) )
        )
        {
          InitAction
            ( this, new ActionEvent( ExecuteAction ) );
        }
      }
      catch(Exception ex ) { ndScreen . ShowException( ex, Name, "LibraryDlgNew: Constructor" ); }
    }
  }
}
