using System;
using System.IO;
using FarPoint.PDF.Drawing.EMF.Records;
using Xunit;

namespace FarPoint.PDF.Tests
{
	public class EmfRecordTests
	{
		private static byte[] Bytes(Action<BinaryWriter> write)
		{
			MemoryStream ms = new MemoryStream();
			using (BinaryWriter w = new BinaryWriter(ms))
			{
				write(w);
			}
			return ms.ToArray();
		}

		/// <summary>
		/// The record header and the fixed fields are read in declaration order, then the points.
		/// </summary>
		[Fact]
		public void Polygon16ReadsHeaderFieldsAndPoints()
		{
			byte[] buf = Bytes(w =>
			{
				w.Write(86); w.Write(40);
				w.Write(1); w.Write(2); w.Write(30); w.Write(40);
				w.Write(3);
				w.Write((short)1); w.Write((short)2); w.Write((short)-3); w.Write((short)4); w.Write((short)5); w.Write((short)6);
			});
			EMR_POLYGON16 r = new EMR_POLYGON16();
			Assert.Equal(buf.Length, r.Read(buf, 0, buf.Length));
			Assert.Equal(RecordType.EMR_POLYGON16, r.iType);
			Assert.Equal(40u, r.nSize);
			Assert.Equal(30, r.rclBounds.right);
			Assert.Equal(3u, r.cpts);
			Assert.Equal(-3, r.apts[1].x);
			Assert.Equal(6, r.apts[2].y);
		}

		/// <summary>
		/// A point count past the end of the data is refused before anything is allocated.
		/// </summary>
		[Fact]
		public void Polygon16CountPastTheDataIsRefused()
		{
			byte[] buf = Bytes(w =>
			{
				w.Write(86); w.Write(32);
				w.Write(0); w.Write(0); w.Write(0); w.Write(0);
				w.Write(int.MaxValue);
			});
			Assert.Throws<ArgumentException>(() => new EMR_POLYGON16().Read(buf, 0, buf.Length));
		}

		/// <summary>
		/// The bitmap info is not part of the fixed fields: it follows their 80 bytes, and the bits
		/// are taken from offBitsSrc, counted from the start of the record.
		/// </summary>
		[Fact]
		public void StretchDibitsCopiesBitsFromTheirOffset()
		{
			byte[] buf = Bytes(w =>
			{
				w.Write(81); w.Write(88);
				for (int i = 0; i < 4; i++) w.Write(0);
				for (int i = 0; i < 6; i++) w.Write(0);
				w.Write(80); w.Write(4); w.Write(84); w.Write(4);
				w.Write(0); w.Write(0xCC0020);
				w.Write(10); w.Write(10);
				w.Write(new byte[] { 1, 2, 3, 4 });
				w.Write(new byte[] { 9, 8, 7, 6 });
			});
			EMR_STRETCHDIBITS r = new EMR_STRETCHDIBITS();
			Assert.Equal(84, r.Read(buf, 0, buf.Length));
			Assert.Equal(0xCC0020u, r.dwRop);
			Assert.Equal(new byte[] { 9, 8, 7, 6 }, r.BitsSrc);
		}
	}
}
