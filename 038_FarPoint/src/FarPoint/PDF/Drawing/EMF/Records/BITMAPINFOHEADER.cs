using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// The header of a device-independent bitmap. It lies at an offset given by the record, so the
	/// fixed field reader of Record leaves it alone.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class BITMAPINFOHEADER
	{
		public uint biSize;
		public int biWidth;
		public int biHeight;
		public ushort biPlanes;
		public ushort biBitCount;
		public uint biCompression;
		public uint biSizeImage;
		public int biXPelsPerMeter;
		public int biYPelsPerMeter;
		public uint biClrUsed;
		public uint biClrImportant;
	}
}
