/*
 * Lays out the ANSI text metrics block of Win32 GDI for marshaling. In declaration order it holds
 * eleven 4-byte integers, then nine single-byte fields.
 */
using System.Runtime.InteropServices;

namespace FarPoint.PDF.Font
{
	[StructLayout(LayoutKind.Sequential)]
	struct TextMetric
	{
    [MarshalAs(UnmanagedType.I4)]
		internal int tmHeight;
    [MarshalAs(UnmanagedType.I4)]
		internal int tmAscent;
    [MarshalAs(UnmanagedType.I4)]
		internal int tmDescent;
    [MarshalAs(UnmanagedType.I4)]
		internal int tmInternalLeading;
    [MarshalAs(UnmanagedType.I4)]
		internal int tmExternalLeading;
    [MarshalAs(UnmanagedType.I4)]
		internal int tmAveCharWidth;
    [MarshalAs(UnmanagedType.I4)]
		internal int tmMaxCharWidth;
    [MarshalAs(UnmanagedType.I4)]
		internal int tmWeight;
    [MarshalAs(UnmanagedType.I4)]
		internal int tmOverhang;
    [MarshalAs(UnmanagedType.I4)]
		internal int tmDigitizedAspectX;
    [MarshalAs(UnmanagedType.I4)]
		internal int tmDigitizedAspectY;
	/// <summary>
	/// In the ANSI form the character fields are single bytes. The 44 bytes of integers plus these
	/// 9 bytes make 53, which padding to the integers' 4-byte alignment rounds up to 56.
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
		internal byte tmFirstChar;
	[MarshalAs(UnmanagedType.I1)]
		internal byte tmLastChar;
	[MarshalAs(UnmanagedType.I1)]
		internal byte tmDefaultChar;
	[MarshalAs(UnmanagedType.I1)]
		internal byte tmBreakChar;
	[MarshalAs(UnmanagedType.I1)]
		internal byte tmItalic;
	[MarshalAs(UnmanagedType.I1)]
		internal byte tmUnderlined;
	[MarshalAs(UnmanagedType.I1)]
		internal byte tmStruckOut;
	[MarshalAs(UnmanagedType.I1)]
		internal byte tmPitchAndFamily;
	[MarshalAs(UnmanagedType.I1)]
		internal byte tmCharSet;
	}
}
