/*
 * Holds the fields of a bit-block transfer record: bounds, destination rectangle, raster
 * operation, source origin and transform, background color, and the offsets and sizes of the
 * bitmap info and bits.
 */
using FarPoint.PDF.Drawing.EMF.Records;

internal class BitBltRecord : Record
{
	public RECTL Bounds;

	public int DestX;

	public int DestY;

	public int DestWidth;

	public int DestHeight;

	public uint RasterOp;

	public int SourceX;

	public int SourceY;

	public XFORM SourceTransform;

	public uint BackgroundColor;

	public uint UsageSrc;

	public uint BmiOffset;

	public uint BmiSize;

	public uint BitsOffset;

	public uint BitsSize;
}
