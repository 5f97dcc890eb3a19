/*
 * Lists the sixteen binary raster operation modes, numbered 1 to 16. R2_LAST repeats 16, so it has
 * the same value as R2_WHITE, the last mode.
 */
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum ROP2
	{
		R2_BLACK = 1,
		R2_NOTMERGEPEN = 2,
		R2_MASKNOTPEN = 3,
		R2_NOTCOPYPEN = 4,
		R2_MASKPENNOT = 5,
		R2_NOT = 6,
		R2_XORPEN = 7,
		R2_NOTMASKPEN = 8,
		R2_MASKPEN = 9,
		R2_NOTXORPEN = 10,
		R2_NOP = 11,
		R2_MERGENOTPEN = 12,
		R2_COPYPEN = 13,
		R2_MERGEPENNOT = 14,
		R2_MERGEPEN = 15,
		R2_WHITE = 16,
		R2_LAST = 16
	}
}
