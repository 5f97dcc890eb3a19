using System;
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// A point in 32-bit signed integers.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct POINTL : IRecordField
	{
		public int x;
		public int y;

		public int Read(byte[] buf, int pos, int len)
		{
			x = BitConverter.ToInt32(buf, pos);
			y = BitConverter.ToInt32(buf, pos + 4);
			return 8;
		}
	}
}
