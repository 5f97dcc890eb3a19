using System;
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// A two-dimensional linear transform: x' = x * eM11 + y * eM21 + eDx,
	/// y' = x * eM12 + y * eM22 + eDy.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct XFORM : IRecordField
	{
		public float eM11;
		public float eM12;
		public float eM21;
		public float eM22;
		public float eDx;
		public float eDy;

		public int Read(byte[] buf, int pos, int len)
		{
			eM11 = BitConverter.ToSingle(buf, pos);
			eM12 = BitConverter.ToSingle(buf, pos + 4);
			eM21 = BitConverter.ToSingle(buf, pos + 8);
			eM22 = BitConverter.ToSingle(buf, pos + 12);
			eDx = BitConverter.ToSingle(buf, pos + 16);
			eDy = BitConverter.ToSingle(buf, pos + 20);
			return 24;
		}
	}
}
