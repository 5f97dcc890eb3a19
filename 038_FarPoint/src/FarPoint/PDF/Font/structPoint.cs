/*
 * Native point layout: x then y, two 4-byte integers, 8 bytes.
 */
using System.Runtime.InteropServices;

namespace FarPoint.PDF.Font
{
	[StructLayout(LayoutKind.Sequential)]
	struct structPoint
	{
    [MarshalAs(UnmanagedType.I4)]
		internal int x;
    [MarshalAs(UnmanagedType.I4)]
		internal int y;
	}
}
