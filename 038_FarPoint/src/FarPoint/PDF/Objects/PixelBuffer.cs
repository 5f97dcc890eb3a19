using System.ComponentModel;
using System.IO;

namespace FarPoint.PDF.Objects
{
	/// <summary>
	/// The soft mask of an image: one 8-bit alpha value per pixel, written as a gray image that the
	/// image dictionary links as SMask.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class PixelBuffer : ImageObject
	{
		internal PixelBuffer(int width, int height)
		{
			m_MemoryStream = new MemoryStream(width * height);
			m_FilterType = enum_FilterType.Flate;
			Dictionary = new DictionaryObject();
			Dictionary["Type"] = "/XObject";
			Dictionary["Subtype"] = "/Image";
			Dictionary["Width"] = width2 = width;
			Dictionary["Height"] = height2 = height;
			Dictionary["ColorSpace"] = "/DeviceGray";
			Dictionary["BitsPerComponent"] = 8;
		}

		/// <summary>
		/// A mask has no source image, so it is only ever the same as itself.
		/// </summary>
		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}
	}
}
