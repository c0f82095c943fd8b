/*
 * A delegate for PowerPoint's after-presentation-open event that receives the opened presentation
 * marshalled as a COM interface.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.EApplication_AfterPresentationOpenEventHandler")]
    public delegate void EApplication_AfterPresentationOpenEventHandler([In, MarshalAs(UnmanagedType.Interface)] Presentation Pres);
}
