/*
 * A COM-imported PowerPoint collection of custom layouts whose default indexer, dispatch ID 0,
 * takes an object index marshalled as a VARIANT and returns a CustomLayout interface.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("914934F2-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface CustomLayouts : Collection
    {
        [DispId(0)]
        CustomLayout this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
