namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Draws multiple polygons. Each polygon consists of two or more vertexes connected
	/// by straight lines. The polygons drawn by this function can overlap. The polygons
	/// are outlined by using the current pen and filled by using the alternate fill mode.
	/// </summary>
	internal class EMR_POLYPOLYGON : Record
	{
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
		public POINTL[] apts;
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
			// base.Read fills the fixed fields, including nPolys and cpts, so the counts below are
			// only valid after this call and pos must advance past what it consumed.
			int tmp = base.Read(buf, pos, len);
			pos += tmp;
			len -= tmp;
			readLen += tmp;

			// Checked in long so a huge nPolys cannot overflow; the array is never allocated for
			// more counts than the buffer still holds.
			if ((long)this.nPolys * sizeof(uint) > (long)buf.Length - pos)
			{
				throw new System.ArgumentException("The polygon count exceeds the record data.", "buf");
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
			// Each POINTL is 8 bytes, so 100 points need 800 bytes left after the counts.
			if ((long)this.cpts * 8 > (long)buf.Length - pos)
			{
				throw new System.ArgumentException("The point count exceeds the record data.", "buf");
			}
			apts = new POINTL[this.cpts];
			// Points are read in file order; aPolyCounts splits them into polygons and is not
			// checked against cpts here.
			for (uint i = 0; i < this.cpts; i++)
			{
				this.apts[i] = new POINTL();
				tmp = this.apts[i].Read(buf, pos, len);
				pos += tmp;
				len -= tmp;
				readLen += tmp;
			}
			return readLen;
		}
	}
}
