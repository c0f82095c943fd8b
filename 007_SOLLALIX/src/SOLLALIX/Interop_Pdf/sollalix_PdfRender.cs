using SOLLALIX.Phone_Ball;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_File;
using SOLLALIX.View_Presentation;
using SOLLALIX.Model_ControlData;
using SOLLALIX.Model_Appx;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts;
using SOLLALIX.Interop_PDF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Interop_Core;

namespace SOLLALIX.Interop_Pdf
{
    /// <summary>
    /// Thumb and Page set the size of the render target. None means no render.
    /// </summary>
    public enum sollalix_PDFRender { None, Thumb, Page }
}
