/*
 * Holds bounds, flags, two float scale factors and a brush descriptor.
 */
using FarPoint.PDF.Drawing.EMF.Records;

internal class ScaledRecord : Record
{
	public RECTL Bounds;

	public uint Flags;

	public float ScaleX;

	public float ScaleY;

	internal BrushDescriptor Brush;
}
