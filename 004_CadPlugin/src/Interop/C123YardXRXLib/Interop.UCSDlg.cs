/*
 * Gives plugin code a managed view of a COM terrain-section object, used to edit its 3D vertices,
 * convert between stations, positions and heights, and pick a terrain by name. Each call goes
 * straight into the COM object, which holds all vertex and station state.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Interop.C123YardXRXLib
{
	/// <summary>
	/// Calls bind by IUnknown vtable slot, so members must keep this declaration order and the GUID
	/// must match the COM interface; TypeIdentifier lets this embedded copy count as equivalent to
	/// the same interface declared elsewhere.
	/// </summary>
	[ComImport]
	[Guid("2D9248E5-A935-4538-8F56-61290D003D0A")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[TypeIdentifier]
	public interface I123SectTerrain
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void UpdateVertex3d([In] short Index, [In] double x, [In] double y, [In] double z);
		[MethodImpl(MethodImplOptions.InternalCall)]
		double GetStationAt3d([In] ref C123COMPoint3d pt);
		[MethodImpl(MethodImplOptions.InternalCall)]
		double GetHeightAtStationLS([In] double station);
		[MethodImpl(MethodImplOptions.InternalCall)]
		double GetStationAsLSStation([In] double station);
		[MethodImpl(MethodImplOptions.InternalCall)]
		double GetLSStationAsStation([In] double stationLS);
		[MethodImpl(MethodImplOptions.InternalCall)]
		C123COMPoint3d GetPosition2dAtStation([In] double station);
		[MethodImpl(MethodImplOptions.InternalCall)]
		double InsertVertexStation([In] double x, [In] double y, [In] double z, [In] double referentStation);
		/// <summary>
		/// The terrain name is passed to COM as a BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetTerrain([In] [MarshalAs(UnmanagedType.BStr)] string cTerrainName);

		[DispId(1610678288)]
		short VertexCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Exposed to COM under the name Vertex and indexed by a short, the same index type that
		/// VertexCount and RemoveVertex use.
		/// </summary>
		[IndexerName("Vertex")]
		[DispId(1610678289)]
		C123COMTerrainVertex this[[In] short iIndex]
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		void RemoveVertex([In] short iIndex);

		/// <summary>
		/// Marshalled as a BSTR when read and when written.
		/// </summary>
		[DispId(1610678312)]
		string BorderlineNumber
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}
}
