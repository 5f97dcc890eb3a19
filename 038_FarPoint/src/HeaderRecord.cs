/*
 * Holds the metafile header: bounds and frame, signature and version, file size, record and handle
 * counts, description location, palette entry count, and device sizes.
 */
using FarPoint.PDF.Drawing.EMF.Records;

internal class HeaderRecord : Record
{
	public RECTL Bounds;

	public RECTL Frame;

	public uint Signature;

	public uint Version;

	public uint FileSize;

	public uint RecordCount;

	public ushort HandleCount;

	public ushort Reserved;

	public uint DescriptionLength;

	public uint DescriptionOffset;

	public uint PaletteEntryCount;

	public SIZEL DeviceSize;

	public SIZEL MillimeterSize;
}
