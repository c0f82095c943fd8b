/*
 * A COM-imported PowerPoint fill format cut down to one member, Transparency, a float that is read
 * and written through dispatch ID 0x6f.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier, Guid("9149347E-5A91-11CF-8700-00AA0060263B")]
    public interface FillFormat
    {
        [DispId(0x6f)]
        float Transparency { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6f)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6f)] [param: In] set; }
    }
}
