/*
 * Holds an image with its render settings and draws it. Each property setter stores a new value
 * and raises PictureChanged only when it differs from the old one, while the constructors and
 * Deserialize set the fields directly without raising it. Every Paint overload ends in the
 * grayscale one, which clips to the rectangle, turns the transparency settings into a color key,
 * places the image by Style through Align and Draw, and then restores the Graphics. Serialize
 * writes six elements that Deserialize reads back by name. Copies made by Clone share one Image
 * object, which Dispose disposes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Xml;

namespace FarPoint.Win
{
	/// <summary>
	/// An image with the way it fills a rectangle: at its own size aligned by AlignHorz and
	/// AlignVert (Normal), stretched (Stretch), scaled to fit keeping its proportions and aligned
	/// (StretchAndScale) or repeated from the top-left corner (Tile). Pixels within
	/// TransparencyTolerance of TransparencyColor on each channel are not drawn. Any change
	/// raises PictureChanged.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(FpImageConverter))]
	public class Picture : ICloneable, IDisposable, ISerializeSupport
	{
		/// <summary>
		/// May be null, in which case Paint draws nothing.
		/// </summary>
		private Image image;
		private RenderStyle style = RenderStyle.Normal;
		/// <summary>
		/// Color.Empty means no color key is applied when painting.
		/// </summary>
		private Color transparencyColor = Color.Empty;
		private int transparencyTolerance;
		private HorizontalAlignment alignHorz = HorizontalAlignment.Center;
		private VerticalAlignment alignVert = VerticalAlignment.Center;

		/// <summary>
		/// Handlers are left out when the picture is binary-serialized, so a deserialized picture
		/// starts with none.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler PictureChanged;

		public Picture()
		{
		}

		public Picture(Image image)
		{
			this.image = image;
		}

		/// <summary>
		/// A copy of another picture (sharing its image), or a picture of an image.
		/// </summary>
		public Picture(object cloneFrom)
		{
			// A Picture source copies all six settings and shares its Image; any other object
			// becomes the image when it is an Image, otherwise the image stays null with default
			// settings.
			Picture p = cloneFrom as Picture;
			if (p != null)
			{
				image = p.image;
				style = p.style;
				transparencyColor = p.transparencyColor;
				transparencyTolerance = p.transparencyTolerance;
				alignHorz = p.alignHorz;
				alignVert = p.alignVert;
			}
			else
			{
				image = cloneFrom as Image;
			}
		}

		public Picture(Image image, RenderStyle style, Color transparencyColor)
		{
			this.image = image;
			this.style = style;
			this.transparencyColor = transparencyColor;
		}

		public Picture(Image image, RenderStyle style, Color transparencyColor, HorizontalAlignment alignHorz, VerticalAlignment alignVert)
			: this(image, style, transparencyColor)
		{
			this.alignHorz = alignHorz;
			this.alignVert = alignVert;
		}

		public Picture(Image image, RenderStyle style, Color transparencyColor, int transparencyTolerance, HorizontalAlignment alignHorz, VerticalAlignment alignVert)
			: this(image, style, transparencyColor, alignHorz, alignVert)
		{
			this.transparencyTolerance = transparencyTolerance;
		}

		[DefaultValue(null)]
		public Image Image
		{
			get { return image; }
			set
			{
				// Image is compared by reference, so assigning the same object again raises
				// nothing.
				if (image != value)
				{
					image = value;
					OnPictureChanged();
				}
			}
		}

		[DefaultValue(RenderStyle.Normal)]
		public RenderStyle Style
		{
			get { return style; }
			set
			{
				if (style != value)
				{
					style = value;
					OnPictureChanged();
				}
			}
		}

		public Color TransparencyColor
		{
			get { return transparencyColor; }
			set
			{
				if (transparencyColor != value)
				{
					transparencyColor = value;
					OnPictureChanged();
				}
			}
		}

		[DefaultValue(0)]
		public int TransparencyTolerance
		{
			get { return transparencyTolerance; }
			set
			{
				if (transparencyTolerance != value)
				{
					transparencyTolerance = value;
					OnPictureChanged();
				}
			}
		}

		[DefaultValue(HorizontalAlignment.Center)]
		public HorizontalAlignment AlignHorz
		{
			get { return alignHorz; }
			set
			{
				if (alignHorz != value)
				{
					alignHorz = value;
					OnPictureChanged();
				}
			}
		}

		[DefaultValue(VerticalAlignment.Center)]
		public VerticalAlignment AlignVert
		{
			get { return alignVert; }
			set
			{
				if (alignVert != value)
				{
					alignVert = value;
					OnPictureChanged();
				}
			}
		}

		protected virtual void OnPictureChanged()
		{
			if (PictureChanged != null)
			{
				PictureChanged(this, EventArgs.Empty);
			}
		}

		#region Painting

		public void Paint(Graphics g, Rectangle r)
		{
			Paint(g, r.X, r.Y, r.Width, r.Height, false);
		}

		public void Paint(Graphics g, int x, int y, int width, int height)
		{
			Paint(g, x, y, width, height, false);
		}

		/// <summary>
		/// Draws the image into the rectangle as Style says, clipped to the rectangle; grayscale
		/// draws a gray copy.
		/// </summary>
		public void Paint(Graphics g, int x, int y, int width, int height, bool grayscale)
		{
			// A missing image or an empty or negative rectangle draws nothing, and no gray copy is
			// made.
			if (image == null || width <= 0 || height <= 0)
			{
				return;
			}
			Rectangle r = new Rectangle(x, y, width, height);
			Image source;
			// Serializes the creation of the gray copy with any other code that locks the same
			// Image object.
			lock (image)
			{
				source = grayscale ? ElementWindowless.ToGrayscale(image) : image;
			}
			// Saved before IntersectClip so that Restore in finally also removes the clip.
			GraphicsState saved = g.Save();
			ImageAttributes attributes = new ImageAttributes();
			try
			{
				g.IntersectClip(r);
				if (!transparencyColor.IsEmpty)
				{
					int t = transparencyTolerance;
					// Each channel is widened by the tolerance and clamped to 0..255; for example
					// color (250,10,100) with tolerance 10 gives the key range (240,0,90) to
					// (255,20,110).
					Color low = Color.FromArgb(Math.Max(transparencyColor.R - t, 0), Math.Max(transparencyColor.G - t, 0), Math.Max(transparencyColor.B - t, 0));
					Color high = Color.FromArgb(Math.Min(transparencyColor.R + t, 255), Math.Min(transparencyColor.G + t, 255), Math.Min(transparencyColor.B + t, 255));
					attributes.SetColorKey(low, high);
				}
				Size size = source.Size;
				switch (style)
				{
					case RenderStyle.Stretch:
						Draw(g, source, r, attributes);
						break;
					case RenderStyle.StretchAndScale:
						{
							int dw = width;
							// Fits the width first and falls back to the height; a 200x100 image
							// in 100x80 gives 100x50, but in 300x80 the height 150 is too tall, so
							// it becomes 80 high and 160 wide.
							int dh = (int)((double)width * size.Height / size.Width);
							if (dh > height)
							{
								dh = height;
								dw = (int)((double)height * size.Width / size.Height);
							}
							Draw(g, source, Align(r, dw, dh), attributes);
						}
						break;
					case RenderStyle.Tile:
						// Tiles start at the rectangle's top-left corner at the image's own size;
						// tiles crossing the right or bottom edge are trimmed by the clip.
						for (int ty = y; ty < y + height; ty += size.Height)
						{
							for (int tx = x; tx < x + width; tx += size.Width)
							{
								Draw(g, source, new Rectangle(tx, ty, size.Width, size.Height), attributes);
							}
						}
						break;
					default:
						// Normal, and any other style value, draws at the image's own size placed
						// by the alignments.
						Draw(g, source, Align(r, size.Width, size.Height), attributes);
						break;
				}
			}
			finally
			{
				attributes.Dispose();
				g.Restore(saved);
				// Only the gray copy made above belongs to this method; the picture's own image is
				// kept.
				if (!ReferenceEquals(source, image))
				{
					source.Dispose();
				}
			}
		}

		/// <summary>
		/// Offsets within r: Center halves the free space and Right or Bottom uses all of it, while
		/// every other value gives 0. For a 100-wide r and a 60-wide image, Center gives 20 and
		/// Right gives 40; a larger image gives a negative offset.
		/// </summary>
		private Rectangle Align(Rectangle r, int w, int h)
		{
			int dx = 0;
			if (alignHorz == HorizontalAlignment.Center)
			{
				dx = (r.Width - w) / 2;
			}
			else if (alignHorz == HorizontalAlignment.Right)
			{
				dx = r.Width - w;
			}
			int dy = 0;
			if (alignVert == VerticalAlignment.Center)
			{
				dy = (r.Height - h) / 2;
			}
			else if (alignVert == VerticalAlignment.Bottom)
			{
				dy = r.Height - h;
			}
			return new Rectangle(r.X + dx, r.Y + dy, w, h);
		}

		private static void Draw(Graphics g, Image source, Rectangle dest, ImageAttributes attributes)
		{
			// The whole source is scaled into dest, with the color key of attributes applied.
			g.DrawImage(source, dest, 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
		}

		/// <summary>
		/// A metafile drawn into a square bitmap as large as its longer side; other images are
		/// returned as they are.
		/// </summary>
		public static Image ForceBitmapSquareFromMetafile(Image image)
		{
			Metafile metafile = image as Metafile;
			if (metafile == null)
			{
				return image;
			}
			// Max with 1 keeps the bitmap at least 1x1; a 300x120 metafile gives a 300x300 bitmap,
			// and the metafile is stretched to fill it.
			int side = Math.Max(1, Math.Max(metafile.Width, metafile.Height));
			Bitmap bitmap = new Bitmap(side, side, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.Transparent);
				g.DrawImage(metafile, new Rectangle(0, 0, side, side));
			}
			return bitmap;
		}

		#endregion

		public virtual object Clone()
		{
			// The copy refers to the same Image object as this picture.
			return new Picture(this);
		}

		public void Dispose()
		{
			if (image != null)
			{
				image.Dispose();
				// Cleared so that a second Dispose does nothing and Paint returns early.
				image = null;
			}
		}

		#region Serialization

		public virtual bool Serialize(XmlTextWriter w)
		{
			Serializer.SerializeImage(image, "Image", w);
			Serializer.SerializeEnum(style, "Style", w);
			Serializer.SerializeColor(transparencyColor, "TransparencyColor", w);
			// Invariant culture matches XmlConvert.ToInt32 in Deserialize.
			w.WriteElementString("TransparencyTolerance", transparencyTolerance.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(alignHorz, "AlignHorz", w);
			Serializer.SerializeEnum(alignVert, "AlignVert", w);
			return true;
		}

		/// <summary>
		/// Reads the elements written by Serialize inside the element the reader is on.
		/// </summary>
		public virtual bool Deserialize(XmlNodeReader r)
		{
			if (r.IsEmptyElement)
			{
				// An empty element leaves every current setting as it is.
				return true;
			}
			// The depth of the picture's own element; its end tag is reached at this depth and
			// stops the read.
			int depth = r.Depth;
			string current = null;
			while (r.Read())
			{
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						current = r.Name;
						break;
					case XmlNodeType.Text:
						switch (current)
						{
							case "Image":
								// Fields are set directly, so reading raises no PictureChanged.
								image = Serializer.DeserializeImage(r.Value);
								break;
							case "Style":
								style = (RenderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(RenderStyle));
								break;
							case "TransparencyColor":
								transparencyColor = Serializer.DeserializeColorValue(r.Value);
								break;
							case "TransparencyTolerance":
								transparencyTolerance = XmlConvert.ToInt32(r.Value);
								break;
							case "AlignHorz":
								alignHorz = (HorizontalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(HorizontalAlignment));
								break;
							case "AlignVert":
								alignVert = (VerticalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(VerticalAlignment));
								break;
						}
						break;
					case XmlNodeType.EndElement:
						if (r.Depth == depth)
						{
							return true;
						}
						// Resetting current after an inner end tag keeps text outside a known
						// element from being assigned.
						current = null;
						break;
				}
			}
			// Reached only when the reader runs out before the picture's end tag.
			return true;
		}

		#endregion
	}
}
