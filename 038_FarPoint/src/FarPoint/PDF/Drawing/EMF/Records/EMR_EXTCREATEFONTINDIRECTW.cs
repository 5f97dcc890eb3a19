using System;
using FarPoint.PDF.Font;

using FarPoint.PDF;
using FarPoint.PDF.Drawing.EMF;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Specifies a logical font that has specific attributes.
	/// The font can subsequently be selected as the current font for any device.
	/// </summary>
	internal class EMR_EXTCREATEFONTINDIRECTW : Record
	{
		/// <summary>
		/// A 32-bit unsigned integer that defines the index of this object in the EMF object table.
		/// </summary>
		[ObjectID]
		public uint ihFont;
		/// <summary>
		/// A 
		/// <see href="http://msdn.microsoft.com/en-us/library/dd145037.aspx">EXTLOGFONTW</see> 
		/// object that contains a complete description of the
		/// logical font.
		/// </summary>
		public LOGFONT elfw;
		private System.Drawing.Font m_Font;


		/// <summary>
		/// Creates the GDI+ font described by the logical font, once, with its size in pixels.
		/// </summary>
		/// <param name="g"></param>
		public override void Play(Graphics g)
		{
			// The font is built once and cached; later plays reuse it even if elfw changes
			// afterwards.
			if (m_Font == null)
			{
				// lfHeight may be negative; its magnitude is used as the pixel size, so -12 and 12
				// both give 12 pixels.
				float sz = Math.Abs(elfw.lfHeight);
				System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;
				if (elfw.lfItalic != 0)
				{
					fs |= System.Drawing.FontStyle.Italic;
				}
				if (elfw.lfStrikeOut != 0)
				{
					fs |= System.Drawing.FontStyle.Strikeout;
				}
				if (elfw.lfUnderline != 0)
				{
					fs |= System.Drawing.FontStyle.Underline;
				}
				// Weights above 400 count as bold, so 401 through 1000 set Bold and 400 stays
				// regular.
				if (elfw.lfWeight > 400)
				{
					fs |= System.Drawing.FontStyle.Bold;
				}

				// The size is in pixels, not points, and lfCharSet is passed as the GDI character
				// set.
				m_Font = new System.Drawing.Font(
					elfw.lfFaceName, sz, fs, System.Drawing.GraphicsUnit.Pixel, elfw.lfCharSet);
			}
		}
	}
}
