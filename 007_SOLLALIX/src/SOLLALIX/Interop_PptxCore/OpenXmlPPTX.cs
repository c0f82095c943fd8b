using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DocumentFormat.OpenXml.Packaging;
using SOLLALIX.Interop_Core;
using P = DocumentFormat.OpenXml.Presentation;

namespace SOLLALIX.Interop_PptxCore
{
    /// <summary>
    /// A .pptx opened for editing with DocumentFormat.OpenXml: its slides, its embedded fonts, and
    /// slides taken out. Close saves the changes.
    /// </summary>
    public class OpenXmlPPTX
    {
        private const string Name = "OpenXmlPPTX";
        private PresentationDocument fwDocument;
        private PresentationPart fwPresentation => fwDocument.PresentationPart;

        public static Task<OpenXmlPPTX> CreateAsync(string parFileName)
        {
            return Task.Run(() => new OpenXmlPPTX { fwDocument = PresentationDocument.Open(parFileName, true) });
        }

        public P.SlideId[] ArraySlide()
        {
            return fwPresentation.Presentation.SlideIdList?.Elements<P.SlideId>().ToArray() ?? new P.SlideId[0];
        }

        /// <summary>
        /// Writes the embedded font parts into parFolder; their names are kept.
        /// </summary>
        public bool ExportFont(string parFolder)
        {
            try
            {
                Directory.CreateDirectory(parFolder);
                foreach (FontPart fpFont in fwPresentation.FontParts)
                {
                    using Stream stFont = fpFont.GetStream();
                    using FileStream fsFont = File.Create(Path.Combine(parFolder, Path.GetFileName(fpFont.Uri.OriginalString)));
                    stFont.CopyTo(fsFont);
                }
                return true;
            }
            catch (Exception err) { InteropRoot.ShowException(err, Name, "ExportFont"); return false; }
        }

        /// <summary>
        /// Takes out the slides from parIni to parEnd (0-based; -1: through the last).
        /// </summary>
        public bool RemoveRange(int parIni, int parEnd)
        {
            P.SlideId[] arSlide = ArraySlide();
            if (parEnd < 0 || parEnd >= arSlide.Length) { parEnd = arSlide.Length - 1; }
            for (int i = parEnd; i >= parIni; i--)
            {
                OpenXmlPart opSlide = fwPresentation.GetPartById(arSlide[i].RelationshipId);
                arSlide[i].Remove();
                fwPresentation.DeletePart(opSlide);
            }
            fwPresentation.Presentation.Save();
            return true;
        }

        public void Close()
        {
            fwDocument?.Dispose();
            fwDocument = null;
        }
    }
}
