using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Docnet.Core;
using Docnet.Core.Converters;
using Docnet.Core.Models;
using Docnet.Core.Readers;
using SOLLALIX.Interop_Core;
using SOLLALIX.Interop_Pdf;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Exception;

namespace SOLLALIX.Interop_PDFium
 {
  /// <summary>
  /// One PDF file on PDFium: its pages rendered one by one and handed to the core's action, or
  /// pages of other files gathered into a new document.
  /// </summary>
  public class libPdfFile
   {
    private const string Name = "libPdfFile";

    // Atributos -------------------------------------------------------------------
    private RawPDFlibCore  ndCore                {get;set;}
    private byte[]         fwDocument            {get;set;}     // Conteúdo do pdf

    public string          atFileName            {get;set;}
    public string          atPassword            {get;set;} = "";
    public sollalix_PDFRender atRenderType       {get;set;} = sollalix_PDFRender.Page;
    public int             atPageIni             {get;set;} = 1;
    public int             atPageEnd             {get;set;} = -1;  // -1: até a última página
    public int             atSrcFileId           {get;set;}
    public int             atPageCount           {get;private set;}
    public NodeException   atException           {get;private set;}
    public BitmapSource    ndCurPage             {get;private set;}

    // Metodos ---------------------------------------------------------------------
    /// <summary>
    /// Reads the file and counts its pages; a failure is kept in atException.
    /// </summary>
    public bool LoadPDF()
     {try
       {atException = null;
        fwDocument  = File.ReadAllBytes(atFileName);
        using (IDocReader aReader = Reader())
         {atPageCount = aReader.GetPageCount();}
        return true;}
      catch (Exception e)
       {atException = new NodeException(e, Name, "LoadPDF", atFileName);
        return false;}
     }

    public Task<bool> LoadPDFAsync()
     {return Task.Run(() => LoadPDF());}

    private IDocReader Reader()
     {PageDimensions aDim = atRenderType == sollalix_PDFRender.Thumb ? new PageDimensions(180, 320) : new PageDimensions(1080, 1920);
      return string.IsNullOrEmpty(atPassword) ? DocLib.Instance.GetDocReader(fwDocument, aDim)
                                              : DocLib.Instance.GetDocReader(fwDocument, atPassword, aDim);}

    private PdfCommand Command(sollalix_PdfAction parAction, int parPage)
     {return new PdfCommand(parAction) {atFileName = atFileName, atPageCount = atPageCount, atPageNum = parPage, atSrcFileId = atSrcFileId};}

    /// <summary>
    /// Renders the pages from atPageIni to atPageEnd (at most parMaxPages) into ndCurPage, each
    /// handed to the core's action as PageDone, between a FileInfo and a FileDone.
    /// </summary>
    public async Task<bool> RenderPages(int parMaxPages)
     {bool retValue = false;
      try
       {int aLast = atPageEnd < 1 || atPageEnd > atPageCount ? atPageCount : atPageEnd;
        if (parMaxPages > 0) {aLast = Math.Min(aLast, atPageIni + parMaxPages - 1);}
        if (!(retValue = ndCore.ndAction(Command(sollalix_PdfAction.FileInfo, 0)))) {return retValue;}
        using (IDocReader aReader = Reader())
         {for (int itPage = Math.Max(1, atPageIni); itPage <= aLast; itPage++)
           {ndCore.ndProgressAsync?.ActMessage($"{atFileName} {itPage}/{aLast}", (double)itPage / aLast);
            ndCurPage = await Task.Run(() => Render(aReader, itPage - 1));
            if (!(retValue = ndCore.ndAction(Command(sollalix_PdfAction.PageDone, itPage)))) {break;}
           }
         }
        ndCore.ndAction(Command(sollalix_PdfAction.FileDone, aLast));
       }
      catch (Exception e)
       {retValue = false; InteropRoot.ShowException(e, Name, "RenderPages");}
      return retValue;}

    private static BitmapSource Render(IDocReader parReader, int parIndex)
     {using (IPageReader aPage = parReader.GetPageReader(parIndex))
       {int aWidth = aPage.GetPageWidth(), aHeight = aPage.GetPageHeight();
        BitmapSource aBitmap = BitmapSource.Create(aWidth, aHeight, 96, 96, PixelFormats.Bgra32, null, aPage.GetImage(new NaiveTransparencyRemover(255, 255, 255)), aWidth * 4);
        aBitmap.Freeze();
        return aBitmap;}
     }

    /// <summary>
    /// A new document with no page yet.
    /// </summary>
    public bool Create()
     {fwDocument = null; atPageCount = 0;
      return true;}

    /// <summary>
    /// Appends the page of parSource at the 0-based parIndex.
    /// </summary>
    public bool PageAdd(libPdfFile parSource, int parIndex)
     {try
       {byte[] aPage = DocLib.Instance.Split(parSource.fwDocument, parIndex, parIndex);
        fwDocument = fwDocument == null ? aPage : DocLib.Instance.Merge(fwDocument, aPage);
        atPageCount++;
        return true;}
      catch (Exception e)
       {InteropRoot.ShowException(e, Name, "PageAdd"); return false;}
     }

    public bool SaveFile()
     {if (fwDocument == null) {return false;}
      File.WriteAllBytes(atFileName, fwDocument);
      return true;}

    // Construtor ------------------------------------------------------------------
    public libPdfFile(RawPDFlibCore parCore)
     {ndCore = parCore;}

    public void Close()
     {fwDocument = null; ndCurPage = null; ndCore = null;}
   }
 }
