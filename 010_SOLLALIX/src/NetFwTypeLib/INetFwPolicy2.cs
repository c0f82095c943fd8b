using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
	/// <summary>
	/// A COM type declaration with a fixed GUID. It must not be renamed or changed, because the
	/// runtime binds it by GUID and DispId.
	/// </summary>
	[ComImport]
	[Guid("98325047-C671-4174-8D81-DEFCD3F03186")]
	[TypeIdentifier]
	public interface INetFwPolicy2
	{
		[DispId(7)]
		INetFwRules Rules
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(7)]
			get;
		}
	}
}
