/*
 * COM interop declarations for the Windows Firewall policy: INetFwPolicy2 exposes its rule
 * collection, and INetFwRules gives a count and enumerates rules through IDispatch.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
	[ComImport]
	[Guid("98325047-C671-4174-8D81-DEFCD3F03186")]
	[TypeIdentifier]
	public interface INetFwPolicy2
	{
		/// <summary>
		/// Dispatch id 7 is the rules collection, and the runtime implements the getter through
		/// COM.
		/// </summary>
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

namespace NetFwTypeLib
{
	/// <summary>
	/// The firewall's rules, read through IDispatch: their count and each rule in turn.
	/// </summary>
	[ComImport]
	[Guid("9C4C6277-5027-441E-AFAE-CA1F542DA009")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface INetFwRules : System.Collections.IEnumerable
	{
		[DispId(1)]
		int Count { get; }

		/// <summary>
		/// Dispatch id -4 is the standard COM new-enum id, which lets foreach walk the rules.
		/// </summary>
		[DispId(-4)]
		new System.Collections.IEnumerator GetEnumerator();
	}
}
