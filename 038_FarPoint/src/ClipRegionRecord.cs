/*
 * Holds a clip region record: its data size, region mode and region data.
 */
using FarPoint.PDF.Drawing.EMF.Records;

internal class ClipRegionRecord : Record
{
	public uint DataSize;

	public int RegionMode;

	public RGNDATA RegionData;
}
