/*
 * Lays out the ANSI outline text metrics block of Win32 GDI for marshaling. Sequential layout
 * makes declaration order the byte order, so fields must keep this order.
 */
using System;
using System.Runtime.InteropServices;

namespace FarPoint.PDF.Font
{
	[StructLayout(LayoutKind.Sequential)]
	struct OUTLINETEXTMETRICA
	{
		internal uint otmSize;
		internal TextMetric otmTextMetrics;
		/// <summary>
		/// With otmSize at offset 0 and the 56-byte TextMetric at 4, this byte sits at 60. PANOSE
		/// then fills 61 to 70, and otmfsSelection is padded to 72.
		/// </summary>
		internal byte otmFiller;
		internal PANOSE otmPanoseNumber;
		internal uint otmfsSelection;
		internal uint otmfsType;
		internal int otmsCharSlopeRise;
		internal int otmsCharSlopeRun;
		internal int otmItalicAngle;
		internal uint otmEMSquare;
		internal int otmAscent;
		internal int otmDescent;
		internal uint otmLineGap;
		internal uint otmsCapEmHeight;
		internal uint otmsXHeight;
		internal structRect otmrcFontBox;
		internal int otmMacAscent;
		internal int otmMacDescent;
		internal uint otmMacLineGap;
		internal uint otmusMinimumPPEM;
		internal structPoint otmptSubscriptSize;
		internal structPoint otmptSubscriptOffset;
		internal structPoint otmptSuperscriptSize;
		internal structPoint otmptSuperscriptOffset;
		internal uint otmsStrikeoutSize;
		internal int otmsStrikeoutPosition;
		internal int otmsUnderscoreSize;
		internal int otmsUnderscorePosition;
		internal System.IntPtr otmpFamilyName;
		internal System.IntPtr otmpFaceName;
		internal System.IntPtr otmpStyleName;
		internal System.IntPtr otmpFullName;
	}
}
