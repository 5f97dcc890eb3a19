using System;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Specifies the transfer of the pixels of a rectangle of bits from the source DIB
	/// image (which consists of a color table and a stream of 1-pixel, 4-pixel, 8-pixel,
	/// or 24-pixel color indices) into a specified rectangle on the playback device context.
	/// </summary>
	internal class EMR_STRETCHDIBITS : Record
	{
		/// <summary>
		/// Reference device.
		/// </summary>
		public RECTL rclBounds;
		/// <summary>
		/// A 32-bit signed integer that defines the x coordinate, in logical units, of
		/// the upper-left corner of the destination rectangle.
		/// </summary>
		public int xDest;
		/// <summary>
		/// A 32-bit signed integer that defines the y coordinate, in logical units, of
		/// the upper-left corner of the destination rectangle.
		/// </summary>
		public int yDest;
		/// <summary>
		/// A 32-bit signed integer that defines the x coordinate, in logical units, of
		/// the upper-left corner of the source rectangle.
		/// </summary>
		public int xSrc;
		/// <summary>
		/// A 32-bit signed integer that defines the y coordinate, in logical units, of
		/// the upper-left corner of the source rectangle.
		/// </summary>
		public int ySrc;
		/// <summary>
		/// A 32-bit signed integer that defines the width (X-coordinate extent), 
		/// in logical units, of the source rectangle.
		/// </summary>
		public int cxSrc;
		/// <summary>
		/// A 32-bit signed integer that defines the height (Y-coordinate extent), 
		/// in logical units, of the source rectangle.
		/// </summary>
		public int cySrc;
		/// <summary>
		/// A 32-bit unsigned integer that defines the offset, in bytes, from the start of the
		/// record in which this structure is contained to the source DIB's
		/// 
		/// 
		/// <see href="http://msdn.microsoft.com/en-us/library/dd183376.aspx"> BITMAPINFO</see> 
		/// Object.
		/// 　offBmiSrc MUST be 0x00000000 if there is no source DIB.
		/// </summary>
		public uint offBmiSrc;
		/// <summary>
		/// A 32-bit unsigned integer that defines the size, in bytes, of the source DIB's
		/// 
		/// <see href="http://msdn.microsoft.com/en-us/library/dd183376.aspx"> BITMAPINFO</see> 
		/// Object.
		/// </summary>
		public int cbBmiSrc;
		/// <summary>
		/// A 32-bit unsigned integer that defines the offset, in bytes, from the start of the
		/// record in which this structure is contained to the source DIB's color array.
		/// </summary>
		public uint offBitsSrc;
		/// <summary>
		/// A 32-bit unsigned integer that defines the size, in bytes, of the source DIB's color array.
		/// </summary>
		public int cbBitsSrc;
		/// <summary>
		/// A 32-bit unsigned integer that defines whether the Colors member of the DIB's BITMAPINFO 
		/// object has been initialized, and if so, whether the values in it are explicit RGB (red, green,
		/// blue) values or these values are indices that point to colors in the logical palette currently
		/// in the playback device context.
		/// </summary>
		public uint iUsageSrc;
		/// <summary>
		/// A 32-bit unsigned integer that defines the raster operation code(ROP4).
		/// This code defines how the color data for the source rectange is to be combined with
		/// the color data for the destination rectangle to achieve the final color. 
		/// </summary>
		public uint dwRop;
		/// <summary>
		/// A 32-bit signed integer that defines the x coordinate, in logical units, of the
		/// width of the destination rectangle.
		/// <para>
		/// If the width in the source rectangle is larger than the width in the destination
		/// rectangle, the bitmap will be compressed in the x direction. 
		/// </para>
		/// <para>
		/// If the height in the source rectangle is larger than the height in the destination
		/// rectangle, the bitmap will be compressed in the y direction. 
		/// </para>
		/// <para>
		/// If the width in the source rectangle is smaller than the width in the destination
		/// rectangle, the bitmap will be stretched in the x direction.
		/// </para>
		/// <para>
		/// If the height in the source rectangle is smaller than the height in the destination
		/// rectangle, the bitmap will be stretched in the y direction.
		/// </para>
		/// </summary>
		public int cxDest;
		/// <summary>
		/// A 32-bit signed integer that defines the y coordinate, in logical units, of the
		/// height of the destination rectangle.
		/// </summary>
		public int cyDest;
		/// <summary>
		/// BmiSrc is declared but not filled by Read; only the colour bits are copied.
		/// </summary>
		public BITMAPINFOHEADER BmiSrc;
		public byte[] BitsSrc;

		/// <summary>
		/// Reads the fixed fields through base.Read and then copies cbBitsSrc bytes of pixel data
		/// starting offBitsSrc bytes from the start of the record.
		/// </summary>
		public override int Read(byte[] buf, int pos, int len)
		{
			int readLen = 0;
			int start = pos;
			// cbBitsSrc is only known after this call, so the check and copy below must follow it.
			int tmp = base.Read(buf, pos, len);
			pos += tmp;
			readLen += tmp;

			// cbBitsSrc is a signed int, so a value with the top bit set reads as negative and is
			// rejected along with any size larger than the bytes left after the bits offset. The long
			// arithmetic keeps the subtraction from wrapping.
			long srcPos = start + offBitsSrc;
			if (cbBitsSrc < 0 || cbBitsSrc > buf.Length - srcPos)
			{
				throw new ArgumentException("The bitmap size exceeds the record data.", "buf");
			}
			// A zero cbBitsSrc gives an empty array and copies nothing.
			this.BitsSrc = new byte[cbBitsSrc];
			// offBitsSrc の位置から読み込む。
			Array.Copy(buf, (int)srcPos, this.BitsSrc, 0, cbBitsSrc);
			// pos is advanced only for symmetry with the other readers; it is local and not
			// returned.
			pos += cbBitsSrc;
			readLen += cbBitsSrc;

			// The length returned covers the fixed fields plus the bitmap bytes, for example 80 +
			// 1024 = 1104 when base.Read consumed 80 bytes.
			return readLen;
		}
	}
}
