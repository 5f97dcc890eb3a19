using System;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Specifies a block transfer of pixels from a source bitmap into 
	/// a destination rectangle on the playback device context. 
	/// </summary>
	internal class EMR_BITBLT : Record
	{
		/// <summary>
		/// Reference Device.
		/// </summary>
		public RECTL rclBounds;
		/// <summary>
		/// A 32-bit signed integer that defines the x coordinate, in logical units,
		/// of the upper-left corner of the destination rectangle.
		/// </summary>
		public int xDest;
		/// <summary>
		/// A 32-bit signed integer that defines the y coordinate, in logical units,
		/// of the upper-left corner of the destination rectangle.
		/// </summary>
		public int yDest;
		/// <summary>
		/// A 32-bit signed integer that defines the width (X-coordinate extent), 
		/// in logical units, of the source and destination bitmaps.
		/// </summary>
		public int cxDest;
		/// <summary>
		/// A 32-bit signed integer that defines the height (Y-coordinate extent),
		/// in logical units, of the source and destination bitmaps.
		/// </summary>
		public int cyDest;
		/// <summary>
		/// A 32-bit unsigned integer that defines the raster operation code. This code defines
		/// how the color data for the source rectangle is to be combined with the color data for the
		/// destination rectangle to achieve the final color.
		/// <para>
		/// The following defines the raster operation codes that are defined in
		/// <see href="http://msdn.microsoft.com/en-us/library/dd145207.aspx">EMR_BITBLT:Raster Operation Codes</see>
		/// </para>
		/// </summary>
		public uint dwRop;
		/// <summary>
		/// A 32-bit signed integer that defines the x coordinate, in logical units,
		/// of the upper-left corner of the source rectangle.
		/// </summary>
		public int xSrc;
		/// <summary>
		/// A 32-bit signed integer that defines the y coordinate, in logical units,
		/// of the upper-left corner of the source rectangle.
		/// </summary>
		public int ySrc;
		/// <summary>
		/// A 
		/// <see href="http://msdn.microsoft.com/en-us/library/dd145287.aspx">XFORM</see> Object that defines a 
		/// world-space to page-space transform to apply to the source bitmap when blitting.
		/// </summary>
		public XFORM xformSrc;
		/// <summary>
		/// A 32-bit unsigned integer that defines the background color of the source bitmap 
		/// if it is a DIB with a BitCount member value of 1.
		/// </summary>
		public uint crBkColorSrc;
		/// <summary>
		/// A 32-bit unsigned integer that defines how to interpret the colors in the DIB palette for the source
		/// bitmap if it is a DIB. 
		/// <para>For all other source bitmaps, this value MUST be 0x00000000,
		/// and the palette MUST be ignored.</para>
		/// </summary>
		public uint iUsageSrc;
		/// <summary>
		/// A 32-bit unsigned integer that defines the offset, in bytes, from the start of the record in which
		/// this structure is contained to the source bitmap's bitmap information structure.
		/// <para>
		/// By using the cbBmiSrc field, this value can be used to locate the source bitmap's palette table.
		/// </para>
		/// <para>If the source bitmap is not an embedded DIB, offBmiSrc MUST be 0x00000000.</para>
		/// </summary>
		public uint offBmiSrc;
		/// <summary>
		/// A 32-bit unsigned integer that defines the size, in bytes, of the bitmap information structure
		/// that describes the source bitmap. 
		/// <para>If the bitmap is not a DIB, cbBmiSrc MUST be 0x00000000.</para>
		/// </summary>
		public uint cbBmiSrc;
		/// <summary>
		/// A 32-bit unsigned integer that defines the offset, in bytes, from the start of the record in which
		/// this structure is contained to the bit values for the source bitmap.
		/// </summary>
		public uint offBitsSrc;
		/// <summary>
		/// A 32-bit unsigned integer that defines the size, in bytes, of the array of color indices that 
		/// define the source bitmap.
		/// </summary>
		public uint cbBitsSrc;
	}
}
