/*
 * Reads a record that holds several polygons. It reads the base fields, then one 32-bit point
 * count for each polygon, then every point into a single flat array.
 */
using System;
using FarPoint.PDF.Drawing.EMF.Records;

internal class PolyPolygon16Record : Record
{
	public RECTL Bounds;

	public uint PolygonCount;

	public uint PointCount;

	public uint[] PolygonPointCounts;

	public POINTS[] Points;

	public override int Read(byte[] buf, int pos, int len)
	{
		int num = 0;
		int num2 = base.Read(buf, pos, len);
		pos += num2;
		len -= num2;
		num += num2;
		// The check counts 4 bytes for each polygon count and each point, summed in ulong so that
		// large counts cannot overflow. For example, 2 polygons and 8 points need 40 bytes after
		// the base fields.
		if (pos < 0 || pos > buf.Length || ((ulong)PolygonCount + (ulong)PointCount) * 4uL > (ulong)(buf.Length - pos))
		{
			throw new ArgumentException("Polygon or point count exceeds the record data.");
		}
		PolygonPointCounts = new uint[PolygonCount];
		for (uint num3 = 0u; num3 < PolygonCount; num3++)
		{
			// BitConverter reads the count in the machine's byte order.
			PolygonPointCounts[num3] = BitConverter.ToUInt32(buf, pos);
			num2 = 4;
			pos += num2;
			len -= num2;
			num += num2;
		}
		// The points of all polygons go into one array, in the order they follow the counts.
		Points = new POINTS[PointCount];
		for (uint num4 = 0u; num4 < PointCount; num4++)
		{
			Points[num4] = new POINTS();
			num2 = Points[num4].Read(buf, pos, len);
			pos += num2;
			len -= num2;
			num += num2;
		}
		return num;
	}
}
