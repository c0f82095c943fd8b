/*
 * Wraps the PdfPig library. RawPdfPig opens a file, with an optional password, and keeps the
 * resulting PdfDocument. Its indexer builds RawPdfPage wrappers on demand and caches them by page
 * number. A page exposes its plain text and wraps each hyperlink and image in RawPdfLink or
 * RawPdfImage. Failures while opening a file or listing links or images go to
 * InteropRoot.ShowException instead of propagating. Closing the document closes every cached page,
 * empties the cache and disposes the PdfPig document.
 */
using SOLLALIX.Interop_Core;
using SOLLALIX.Model_Collection;
using System;
using System.Collections.Generic;
using System.Linq;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts;
using UglyToad.PdfPig.Graphics;
using UglyToad.PdfPig.Graphics.Operations;
using UglyToad.PdfPig.Util;

namespace SOLLALIX.Interop_PdfPig
{
  internal class PigWordExtractor : IWordExtractor
  {
    public IEnumerable<Word> GetWords(IReadOnlyList<Letter> letters)
    {
      return null; 
    }
  }

  /// <summary>
  /// A PDF file read with PdfPig, page by page (pages are numbered from 1).
  /// </summary>
  public class RawPdfPig : Interop_Pdf.BaseFilePDF
  {
    private const string Name = "RawPdfPig";
    private UglyToad.PdfPig.PdfDocument fwDocument { get; set; }
    /// <summary>
    /// Page cache keyed by the page number as text, such as "3". It is filled only by the indexer
    /// and emptied by Close.
    /// </summary>
    private RawKeyValue scPage { get; set; } = new RawKeyValue();

    public RawPdfPage this[int parPageNumber]
    {
      get
      {
        // The first access reads the page from PdfPig and stores its wrapper, so calling this[3]
        // twice returns the same RawPdfPage. It needs a successful OpenFile first, since
        // fwDocument is assigned only there.
        if (!scPage.ExistKey(parPageNumber.ToString())) { scPage.Add(parPageNumber.ToString(), new RawPdfPage(fwDocument.GetPage(parPageNumber))); }
        return scPage.ValueAs<RawPdfPage>(parPageNumber.ToString());
      }
    }

    public override bool OpenFile(string parFileName, string parPassword)
    {
      atFileName = parFileName;
      atPassword = parPassword;
      return OpenFile();
    }
    /// <summary>
    /// Reuses whatever password an earlier call stored in atPassword.
    /// </summary>
    public override bool OpenFile(string parFileName) { return OpenFile(parFileName, atPassword); }
    public override bool OpenFile()
    {
      bool result = false;
      try
      {
        // If Open throws, fwDocument keeps its previous value and the method returns false.
        fwDocument = UglyToad.PdfPig.PdfDocument.Open(atFileName, new UglyToad.PdfPig.ParsingOptions { Password = atPassword });
        result = true;
      }
      catch (Exception cwEx) { InteropRoot.ShowException(cwEx, Name, "OpenFile", atFileName); }
      return result;
    }

    /// <summary>
    /// Every page of the file.
    /// </summary>
    public RawPdfPage[] ArrayNode()
    {
      // Goes through the indexer, so every page is wrapped and cached as a side effect. A 5-page
      // file yields pages 1 to 5 at indexes 0 to 4.
      return Enumerable.Range(1, fwDocument.NumberOfPages).Select(i => this[i]).ToArray();
    }

    public void Close()
    {
      // Pages are closed before the cache is replaced, so a later OpenFile cannot return wrappers
      // from the previous document.
      foreach (RawPdfPage cdPage in scPage.ArrayOf<RawPdfPage>()) { cdPage.Close(); }
      scPage = new RawKeyValue();
      // The null-conditional lets Close run safely before any OpenFile or after a failed one.
      fwDocument?.Dispose();
      fwDocument = null;
    }
  }

  public class RawPdfLink
  {
    #region Properties
    private Hyperlink ndLink { get; set; }
    #endregion Properties

    #region Constructor
    internal RawPdfLink(Hyperlink parLink)
    {
      ndLink = parLink;
    }
    #endregion Constructor

    #region Methods
    public void Close()
    {
      ndLink = null;
    }
    #endregion Methods
  }

  public class RawPdfImage
  {
    private const string Name = "RawPdfImage";
    #region Properties
    private IPdfImage fwImage { get; set; }
    #endregion Properties

    #region Constructor
    internal RawPdfImage(IPdfImage parImage)
    {
      fwImage = parImage;
    }
    #endregion Constructor

    #region Methods
    public void Close()
    {
      fwImage = null;
    }
    #endregion Methods
  }


  public class RawPdfPage
  {
    private const string Name = "RawPdfPage";
    #region Properties
    private Page fwPage { get; set; }
    #endregion Properties

    #region Methods
    public void x()
    {
      IGraphicsStateOperation[] cdFragment0 = fwPage.Operations.ToArray();
      foreach (Word cdWord in fwPage.GetWords().ToArray())
      {
        foreach (Letter cdLetter in cdWord.Letters.ToArray())
        {
          switch (cdLetter.RenderingMode)
          {
            case TextRenderingMode.Fill:
              break;
            case TextRenderingMode.Stroke:
              break;
            case TextRenderingMode.FillThenStroke:
              break;
          }
        }
      }
    }

    public string PlainText()
    {
      return fwPage.Text;
    }

    #region Hyperlinks
    /// <summary>
    /// Returns an empty array when the page has no links and null when PdfPig throws, so callers
    /// must handle both cases.
    /// </summary>
    public RawPdfLink[] GetHyperlinks()
    {
      RawPdfLink[] result;
      try
      {
        RawIndex cdLinks = new RawIndex();
        var cdIEnum = fwPage.GetHyperlinks();
        foreach (Hyperlink ndLink in cdIEnum)
        {
          cdLinks.Add(new RawPdfLink(ndLink));
        }
        result = cdLinks.ArrayOf<RawPdfLink>();
      }
      catch (Exception cwEx)
      {
        result = null;
        InteropRoot.ShowException(cwEx, Name, "GetHyperlinks");
      }
      return result;
    }
    #endregion Hyperlinks

    #region Images
    /// <summary>
    /// Same pattern as GetHyperlinks: an empty array when there are no images, and null after an
    /// exception.
    /// </summary>
    public RawPdfImage[] GetImages()
    {
      RawPdfImage[] result;
      try
      {
        RawIndex cdLinks = new RawIndex();
        var cdIEnum = fwPage.GetImages();
        foreach (IPdfImage ndLink in cdIEnum)
        {
          cdLinks.Add(new RawPdfImage(ndLink));
        }
        result = cdLinks.ArrayOf<RawPdfImage>();
      }
      catch (Exception cwEx)
      {
        result = null;
        InteropRoot.ShowException(cwEx, Name, "GetImages");
      }
      return result;
    }
    #endregion Images
    #endregion Methods

    #region Constructor
    /// <summary>
    /// Instances are created only through the RawPdfPig indexer, which caches them.
    /// </summary>
    internal RawPdfPage(Page parPage)
    {
      fwPage = parPage;
    }
    #endregion Constructor
    #region Methods
    public void Close()
    {
      fwPage = null;
    }
    #endregion Methods
  }
}
