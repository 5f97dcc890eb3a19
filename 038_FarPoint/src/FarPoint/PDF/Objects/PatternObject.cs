using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;

namespace FarPoint.PDF.Objects
{
	/// <summary>
	/// A tiling pattern that repeats the image of a texture brush, one image per tile.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PatternObject : StreamObject
	{
		private TextureBrush m_Brush;
		private string m_Name;

		internal PatternObject(TextureBrush brush, ImageObject image)
		{
			m_Brush = brush;
			m_FilterType = enum_FilterType.Flate;
			// One tile is the image at 96 pixels per inch, in points.
			float w = brush.Image.Width * 72f / 96f;
			float h = brush.Image.Height * 72f / 96f;

			DictionaryObject xobj = new DictionaryObject();
			xobj[image.Name] = new ReferenceObject(image);
			DictionaryObject res = new DictionaryObject();
			res["XObject"] = xobj;

			Dictionary["Type"] = "/Pattern";
			Dictionary["PatternType"] = 1;
			Dictionary["PaintType"] = 1;
			Dictionary["TilingType"] = 1;
			Dictionary["BBox"] = new ArrayObject(new object[] { 0, 0, w, h });
			Dictionary["XStep"] = w;
			Dictionary["YStep"] = h;
			Dictionary["Resources"] = res;

			byte[] content = Encoding.ASCII.GetBytes(string.Format(
				System.Globalization.CultureInfo.InvariantCulture,
				"q {0} 0 0 {1} 0 0 cm /{2} Do Q", w, h, image.Name));
			m_MemoryStream.Write(content, 0, content.Length);
		}

		/// <summary>
		/// Gets or sets the resource name of the pattern.
		/// </summary>
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		/// <summary>
		/// A pattern stands for the brush it was made from, so a lookup by brush finds it.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is TextureBrush)
			{
				return ReferenceEquals(m_Brush, obj);
			}
			return ReferenceEquals(this, obj);
		}

		public override int GetHashCode()
		{
			return m_Brush.GetHashCode();
		}

		public override string ToString()
		{
			return base.ToString() + "(Pattern)";
		}
	}
}
