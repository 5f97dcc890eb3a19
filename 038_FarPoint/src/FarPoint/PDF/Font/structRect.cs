/*
 * Native rectangle layout of four 4-byte integers, 16 bytes, in left, top, right, bottom order.
 */
using System.Runtime.InteropServices;

namespace FarPoint.PDF.Font
{
	[StructLayout(LayoutKind.Sequential)]
	struct structRect
	{
		[MarshalAs(UnmanagedType.I4)]
    internal int left;
		[MarshalAs(UnmanagedType.I4)]
    internal int top;
		[MarshalAs(UnmanagedType.I4)]
    internal int right;
		[MarshalAs(UnmanagedType.I4)]
    internal int bottom;
	}
}
