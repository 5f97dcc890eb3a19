/*
 * Holds the ten one-byte PANOSE classification values in native order. With no wider fields there
 * is no padding, so the struct is 10 bytes and follows otmFiller unaligned.
 */
using System.Runtime.InteropServices;

namespace FarPoint.PDF.Font
{
	[StructLayout(LayoutKind.Sequential)]
	struct PANOSE
	{
		[MarshalAs(UnmanagedType.I1)]
    internal byte bFamilyType;
	[MarshalAs(UnmanagedType.I1)]
		internal byte bSerifStyle;
	[MarshalAs(UnmanagedType.I1)]
		internal byte bWeight;
	[MarshalAs(UnmanagedType.I1)]
		internal byte bProportion;
	[MarshalAs(UnmanagedType.I1)]
		internal byte bContrast;
	[MarshalAs(UnmanagedType.I1)]
		internal byte bStrokeVariation;
	[MarshalAs(UnmanagedType.I1)]
		internal byte bArmStyle;
	[MarshalAs(UnmanagedType.I1)]
		internal byte bLetterform;
	[MarshalAs(UnmanagedType.I1)]
		internal byte bMidline;
	[MarshalAs(UnmanagedType.I1)]
		internal byte bXHeight;
	}
}
