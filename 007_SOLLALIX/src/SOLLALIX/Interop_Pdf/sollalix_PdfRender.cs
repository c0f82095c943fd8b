/*
 * Render targets for PDF output: none, a thumbnail or a full page.
 */
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Interop_Core;

namespace SOLLALIX.Interop_Pdf
{
    public enum sollalix_PDFRender { None, Thumb, Page }
}
