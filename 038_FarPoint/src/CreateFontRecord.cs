/*
 * Builds a System.Drawing font from the logical font description the first time Play runs, and
 * keeps it in a field for later calls.
 */
using System;
using System.Drawing;
using FarPoint.PDF.Drawing.EMF.Records;

internal class CreateFontRecord : Record
{
	[_bc]
	public uint ObjectHandle;

	public LOGFONT LogFont;

	private Font font;

	public override void Play(FarPoint.PDF.Drawing.Graphics g)
	{
		// The font is built only once; later Play calls keep the font already built and read no
		// LogFont fields again.
		if (font == null)
		{
			// A negative height still gives a positive pixel size; for example, -12 gives 12.
			float emSize = Math.Abs(LogFont.lfHeight);
			FontStyle style = FontStyle.Regular;
			if (LogFont.lfItalic != 0)
			{
				style |= FontStyle.Italic;
			}
			if (LogFont.lfStrikeOut != 0)
			{
				style |= FontStyle.Strikeout;
			}
			if (LogFont.lfUnderline != 0)
			{
				style |= FontStyle.Underline;
			}
			// Only weights above 400 count as bold, so 400 stays regular and 700 becomes bold.
			if (LogFont.lfWeight > 400)
			{
				style |= FontStyle.Bold;
			}
			font = new Font(LogFont.lfFaceName, emSize, style, GraphicsUnit.Pixel, LogFont.lfCharSet);
		}
	}
}
