/*
 * Names the kinds of progress and status messages in PDF processing: batch, file and page events,
 * plus status and error messages.
 */
using System.IO;

using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts;
using SOLLALIX.Interop_Core;
using System.Windows;

namespace SOLLALIX.Interop_Pdf
{
    public enum sollalix_PdfAction      {None, BatchDone, BatchInfo, FileDone, FileInfo, PageMsg, PageDone, MsgStatus, MsgErr}
}
