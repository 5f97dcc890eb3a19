using System;
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// A point in 16-bit signed integers.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct POINTS : IRecordField
	{
		public short x;
		public short y;

		public int Read(byte[] buf, int pos, int len)
		{
			x = BitConverter.ToInt16(buf, pos);
			y = BitConverter.ToInt16(buf, pos + 2);
			return 4;
		}
	}
}
