using System;

using FarPoint.PDF;
using FarPoint.PDF.Drawing.EMF;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Draws multiple polygons. Each polygon consists of two or more vertexes connected by straight lines. 
	/// The polygons drawn by this record can overlap. 
	/// The coordinates for the vertexes are specified as 16-bit signed integer values.
	/// </summary>
	internal class EMR_POLYPOLYGON16 : Record
	{
		/// <summary>
		/// An optional 
		/// <see href="http://msdn.microsoft.com/en-us/library/dd162487.aspx">RECTL</see> 
		/// structure that defines the bounding rectangle, in device units.
		/// <para>This value in the bounding rectangle specifies the dimensions of the rectangle 
		/// only in the device context identified by the playback device context handle.</para>
		/// </summary>
		public RECTL rclBounds;
		/// <summary>
		/// A 32-bit unsigned integer that defines the number of polygons.
		/// <para>This value MUST be 0x00000001 or greater.</para>
		/// </summary>
		public uint nPolys;
		/// <summary>
		/// A 32-bit unsigned integer that defines the total number of points in all polygons.
		/// </summary>
		public uint cpts;
		public uint[] aPolyCounts;
		public POINTS[] apts;

		/// <summary>
		/// Read formatted data to stream and set properties values. 
		/// </summary>
		/// <param name="buf">Data buffer.</param>
		/// <param name="pos">Starting point for reading data.</param>
		/// <param name="len">Data length.</param>
		/// <returns>Read data length.</returns>
		public override int Read(byte[] buf, int pos, int len)
		{
			// 読み込んだデータ長
			int readLen = 0;
			// Fixed fields, including nPolys and cpts, come from base.Read; the arrays below
			// depend on them.
			int tmp = base.Read(buf, pos, len);
			pos += tmp;
			len -= tmp;
			readLen += tmp;

			// Long arithmetic keeps nPolys * 4 from overflowing before the comparison, so a
			// corrupt count throws instead of allocating.
			if ((long)this.nPolys * sizeof(uint) > (long)buf.Length - pos)
			{
				throw new ArgumentException("The polygon count exceeds the record data.", "buf");
			}
			this.aPolyCounts = new uint[this.nPolys];
			for (uint i = 0; i < this.nPolys; i++)
			{
				this.aPolyCounts[i] = System.BitConverter.ToUInt32(buf, pos);
                tmp = sizeof(uint);
				pos += tmp;
				len -= tmp;
				readLen += tmp;
			}
			// POINTS holds two 16-bit values, so each point takes 4 bytes: 100 points need 400
			// bytes remaining.
			if ((long)this.cpts * 4 > (long)buf.Length - pos)
			{
				throw new ArgumentException("The point count exceeds the record data.", "buf");
			}
			apts = new POINTS[this.cpts];
			// The loop reads cpts points in sequence; how they split among polygons is given only
			// by aPolyCounts.
			for (uint i = 0; i < this.cpts; i++)
			{
				this.apts[i] = new POINTS();
				tmp = this.apts[i].Read(buf, pos, len);
				pos += tmp;
				len -= tmp;
				readLen += tmp;
			}
			return readLen;
		}
	}
}
