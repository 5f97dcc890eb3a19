using System;
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// A width and height in 32-bit signed integers.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct SIZEL : IRecordField
	{
		public int cx;
		public int cy;

		public int Read(byte[] buf, int pos, int len)
		{
			cx = BitConverter.ToInt32(buf, pos);
			cy = BitConverter.ToInt32(buf, pos + 4);
			return 8;
		}
	}
}
