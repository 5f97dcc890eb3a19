/*
 * Reads a polygon record in two steps. The base fields come first, then cpts points are read one
 * after another once a bounds check passes.
 */
using System;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	internal class EMR_POLYGON16 : Record
	{
		public RECTL rclBounds;

		public uint cpts;

		public POINTS[] apts;

		public override int Read(byte[] buf, int pos, int len)
		{
			int num = 0;
			int num2 = base.Read(buf, pos, len);
			pos += num2;
			len -= num2;
			num += num2;
			// The check counts 4 bytes per point and multiplies in ulong so that a huge cpts
			// cannot overflow. For example, 10 points need 40 bytes after the base fields.
			if (pos < 0 || pos > buf.Length || cpts * 4uL > (ulong)(buf.Length - pos))
			{
				throw new ArgumentException("Point count exceeds the record data.");
			}
			apts = new POINTS[cpts];
			for (uint num3 = 0u; num3 < cpts; num3++)
			{
				apts[num3] = new POINTS();
				num2 = apts[num3].Read(buf, pos, len);
				pos += num2;
				len -= num2;
				num += num2;
			}
			// Returns the bytes taken by the base fields and all points together.
			return num;
		}
	}
}
