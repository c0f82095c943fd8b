/*
 * A COM-imported view of a PowerPoint document window that has only the members declared here,
 * each called by its dispatch ID. TypeIdentifier marks it for type equivalence with other embedded
 * copies of the interop type. Caption is the default member and comes back as a BSTR string.
 * ViewType and WindowState can be written as well as read.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [DefaultMember("Caption"), TypeIdentifier, Guid("91493457-5A91-11CF-8700-00AA0060263B"), ComImport]
    public interface DocumentWindow
    {
        [DispId(0)][return: MarshalAs(UnmanagedType.BStr)]
        string Caption { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Selection and View are returned as COM interface pointers, so each call hands back a
        /// live object owned by PowerPoint.
        /// </summary>
        [DispId(0x7d3)]
        Selection Selection { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d3)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x7d6)]
        PpViewType ViewType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d6)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d6)] [param: In] set; }

        [DispId(0x7d4)]
        View View { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d4)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x7d9)]
        PpWindowState WindowState { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d9)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d9)] [param: In] set; }
    }
}
