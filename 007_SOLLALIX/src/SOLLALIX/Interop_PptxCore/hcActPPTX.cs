/*
 * PowerPoint interop action kinds: none, a presentation opened, or a slide finished.
 */
using System.Windows.Controls;


using Color = System.Windows.Media.Color;
using System.Windows;

using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Interop_Core;


namespace SOLLALIX.Interop_PptxCore
{
    public enum hcActPPTX { None, PresentationOpen, SlideDone }
}
