/*
 * Manages PDF work: a queue of files to load and render for display, and a cache of opened files
 * by name. AddDisplay queues a libPdfFile with its password and page range. PdfInfoBatch loads and
 * renders each queued file in turn, reporting progress and sending load errors to the action
 * delegate. GetPDF opens a file once and serves it from the cache afterwards. The asynchronous
 * Init must run before AddDisplay or PdfInfoBatch, and the parameterless Init before GetPDF, since
 * each creates the collection those calls use.
 */
using SOLLALIX.Interop_Pdf;
using SOLLALIX.Interop_Core;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace SOLLALIX.Interop_PDFium
 {
  public class RawPDFlibCore
   {
    private const string Name = "RawPDFlibCore";

    // Atributos -------------------------------------------------------------------
    public libPdfFile      ndCurPdf              {get;private set;}
    internal ActionEvent   ndAction              {get;private set;}
    internal RawProgressAsync ndProgressAsync    {get;private set;}
    
    private RawIndex       ndPdfBatch            {get;set;}     // Armazena todos os pdf que estarão na fila para leitura
    private RawKeyValue    ndOpenPDF             {get;set;}     // Armazena PDFs em formato de arquivos abertos

    // Metodos ---------------------------------------------------------------------
    public sollalix_Orientation          CurPageOrientation()
     {return GearAux.GetOrientation(ndCurPdf.ndCurPage.Width, ndCurPdf.ndCurPage.Height);}

    public byte[]                    CurPageBytes()
     {byte[] retValue = null;
      PngBitmapEncoder aEncoder  = null;
      MemoryStream     aStream   = null;
       try
        {aEncoder = new PngBitmapEncoder();
         // The current page of the current file is encoded as a single-frame PNG and returned as
         // bytes; any error gives null.
         aEncoder.Frames.Add(BitmapFrame.Create(ndCurPdf.ndCurPage));
         aEncoder.Save(aStream = new MemoryStream());
         retValue = aStream.ToArray();
        }
       catch (Exception e)
        {retValue = null; InteropRoot.ShowException(e, Name, "CurPageBytes");}
       finally
        {if (aStream != null)
          {aStream.Close();}
         // The stream is closed and the frames cleared whether or not encoding succeeded.
         if (aEncoder != null)
          {aEncoder.Frames.Clear();}
         aStream  = null; 
         aEncoder = null;
        }
      return retValue;}

    public libPdfFile AddDisplay(string parFileName)
     {return AddDisplay(parFileName, "");}

    /// <summary>
    /// The page range defaults to 1 and -1, passed on unchanged to libPdfFile.
    /// </summary>
    public libPdfFile AddDisplay(string parFileName, string parFilePass)
     {return AddDisplay(parFileName, parFilePass, 1, -1);}

    public libPdfFile AddDisplay(string parFileName, int parPageIni, int parPageEnd)
     {return AddDisplay(parFileName, "", parPageIni, parPageEnd);}

    public libPdfFile AddDisplay(string parFileName, string parFilePass, int parPageIni, int parPageEnd)
     {libPdfFile retValue = null;
      try
       {retValue = new libPdfFile(this)
                    {atFileName    = parFileName,
                     atRenderType  = sollalix_PDFRender.Page,
                     atPassword    = parFilePass,
                     atPageIni     = parPageIni,
                     atPageEnd     = parPageEnd
                    };
        // The file is only queued here; loading and rendering happen in PdfInfoBatch.
        ndPdfBatch.Add(retValue);}
       catch (Exception e)
        {retValue = null; InteropRoot.ShowException(e, Name, "AddDisplay");}
      return retValue;}

    public async Task<bool> PdfInfoBatch(int parMaxPages)
     {bool     retValue = false;
       try
        {libPdfFile[] aArray = ndPdfBatch.ArrayOf<libPdfFile>();
         // ndCurPdf follows the file being processed, so CurPageBytes and CurPageOrientation refer
         // to it during and after the batch.
         foreach (libPdfFile itPdf in aArray)
          {this.ndProgressAsync.ActMessage(itPdf.atFileName, 0.0);
           this.ndCurPdf = itPdf;
           await itPdf.LoadPDFAsync();
           // A file that failed to load is reported as a MsgErr command carrying its exception and
           // is not rendered. retValue is overwritten for each file, so it reflects only the last
           // one, and an empty queue returns false.
           if (itPdf.atException != null)
            {PdfCommand aCommand = new PdfCommand(sollalix_PdfAction.MsgErr);
             aCommand.ParamAdd(itPdf.atException);
             retValue = this.ndAction(aCommand);}
           else
            {retValue = await itPdf.RenderPages(parMaxPages);}
          }
        }
      catch (Exception e)
       {InteropRoot.ShowException(e, Name, "PdfInfoBatch");}
      return retValue;}

    /// <summary>Busca um arquivo PDF em memória. Se não localizar Cria o arquivo PDF e o deixa open em memória para
    /// uso futuro. Caso já exista apenas é retornado </summary>
    /// <param name="parFileName">Nome do PDF a ser localizado</param>
    public libPdfFile GetPDF(string parFileName)
     {libPdfFile retValue = null;
      try
       {retValue = ndOpenPDF.ValueAs<libPdfFile>(parFileName);
        // On a cache miss the file is loaded synchronously and stored under the same name, so
        // later calls return that same object.
        if (retValue == null)
         {retValue = new libPdfFile(this){atFileName = parFileName}; 
          retValue.LoadPDF();
          ndOpenPDF.Add(parFileName, retValue);
         }
       }
      catch (Exception e)
       {retValue = null; InteropRoot.ShowException(e, Name, "GetPDF");}
      return retValue;}

    /// <summary>
    /// The created file is neither cached nor queued.
    /// </summary>
    public libPdfFile CreatePDF(string parFileName)
     {libPdfFile retValue = new libPdfFile(this){atFileName = parFileName}; retValue.Create();
      return retValue;}

    public async Task<bool> Init(ActionEvent parActEvent, RawProgressAsync parProgressAsync) 
     {bool retValue = false;
       try
        {this.ndAction        = parActEvent;
         this.ndProgressAsync = parProgressAsync;
         this.ndPdfBatch      = new RawIndex();       

         retValue = await GearAsync.WaitBool(true);
        }
       catch (Exception e)
        {InteropRoot.ShowException(e, Name, "Init");}
      return retValue;}

    public bool Init()
     {this.ndOpenPDF = new RawKeyValue();
      return true;}

    // Eventos ---------------------------------------------------------------------

    // Construtor ------------------------------------------------------------------
    public RawPDFlibCore()
     {}

    public void Close()
     {ndAction       = null;
      ndProgressAsync= null;
      ndCurPdf?.Close();     ndCurPdf     = null;
      ndPdfBatch?.Close();   ndPdfBatch   = null;
     }
   }
 }
