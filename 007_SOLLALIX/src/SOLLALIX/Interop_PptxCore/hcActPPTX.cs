using System.Windows.Controls;

using Microsoft.Office.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using ppt = Microsoft.Office.Interop.PowerPoint;

using Color = System.Windows.Media.Color;
using System.Windows;

using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_ControlData;
using SOLLALIX.Model_File;
using SOLLALIX.View_Presentation;
using SOLLALIX.Model_Appx;
using SOLLALIX.Interop_Core;


namespace SOLLALIX.Interop_PptxCore
{
    /// <summary>
    /// These mark the points in the presentation lifecycle that are signalled.
    /// </summary>
    public enum hcActPPTX { None, PresentationOpen, SlideDone }
}
