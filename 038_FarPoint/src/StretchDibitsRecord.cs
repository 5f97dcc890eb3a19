using System;
using FarPoint.PDF.Drawing.EMF.Records;

internal class StretchDibitsRecord : Record
{
	public RECTL Bounds;

	public int DestX;

	public int DestY;

	public int SourceX;

	public int SourceY;

	public int SourceWidth;

	public int SourceHeight;

	public uint BmiOffset;

	public int BmiSize;

	public uint BitsOffset;

	public int BitsSize;

	public uint UsageSrc;

	public uint RasterOp;

	public int DestWidth;

	public int DestHeight;

	public BitmapInfo BmiInfo;

	public byte[] Bits;

	public override int Read(byte[] buf, int pos, int len)
	{
		int num = 0;
		long src = pos;
		int num2 = base.Read(buf, pos, len);
		pos += num2;
		num += num2;
		src += BitsOffset;
		// A negative size is rejected before allocating, and so is any size larger than the bytes
		// left after the bits offset.
		if (BitsSize < 0 || src < 0 || src > buf.Length || BitsSize > buf.Length - src)
		{
			throw new ArgumentException("Bitmap data size exceeds the record data.");
		}
		Bits = new byte[BitsSize];
		// The bits are taken from BitsOffset, counted from the start of the record. Len is not
		// reduced here, unlike in the other readers.
		Array.Copy(buf, (int)src, Bits, 0, BitsSize);
		pos += BitsSize;
		num += BitsSize;
		return num;
	}
}
