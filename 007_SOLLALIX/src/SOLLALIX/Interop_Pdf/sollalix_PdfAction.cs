using System.IO;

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
using SOLLALIX.Interop_Core;
using System.Windows;

namespace SOLLALIX.Interop_Pdf
{
    /// <summary>
    /// The values cover batch, file and page progress as well as status and error messages.
    /// </summary>
    public enum sollalix_PdfAction      {None, BatchDone, BatchInfo, FileDone, FileInfo, PageMsg, PageDone, MsgStatus, MsgErr}
}
