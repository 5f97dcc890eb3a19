using System;
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// A rectangle given by its upper-left and lower-right corners, in 32-bit signed integers.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct RECTL : IRecordField
	{
		public int left;
		public int top;
		public int right;
		public int bottom;

		public int Read(byte[] buf, int pos, int len)
		{
			left = BitConverter.ToInt32(buf, pos);
			top = BitConverter.ToInt32(buf, pos + 4);
			right = BitConverter.ToInt32(buf, pos + 8);
			bottom = BitConverter.ToInt32(buf, pos + 12);
			return 16;
		}
	}
}
