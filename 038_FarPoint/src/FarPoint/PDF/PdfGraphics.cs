using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace FarPoint.PDF
{
	/// <summary>
	/// Draws on a PDF page the way System.Drawing.Graphics draws on a device: coordinates in the
	/// page unit (Display, 1/100 inch, by default), moved by the world transform and cut by the
	/// clip. Transform and clip are kept by a measuring GDI+ graphics, so Save, Restore, Clip and
	/// ClipBounds behave as they do there.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PdfGraphics
	{
		#region フィールド
		private FarPoint.PDF.Drawing.Graphics m_Pdf;
		private Bitmap m_Bitmap;
		private System.Drawing.Graphics m_State;
		private GraphicsUnit m_PageUnit = GraphicsUnit.Display;
		private short m_Dpi = 96;
		private bool m_ShowColor = true;
		private bool m_PreserveImageColors;
		private RectangleF m_ClipRect = RectangleF.Empty;
		// PDF 側のクリップを出し直す必要があるか
		private bool m_ClipDirty = true;
		private Dictionary<GraphicsState, GraphicsUnit> m_SavedUnits = new Dictionary<GraphicsState, GraphicsUnit>();
		/// <summary>
		/// High quality output: images are embedded without lossy compression.
		/// </summary>
		internal bool HighQuality;
		#endregion

		#region コンストラクタ
		public PdfGraphics(FarPoint.PDF.Drawing.Graphics g)
		{
			m_Pdf = g;
			m_Bitmap = new Bitmap(1, 1);
			m_State = System.Drawing.Graphics.FromImage(m_Bitmap);
			m_State.PageUnit = GraphicsUnit.Pixel;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// Gets the page content this object draws on.
		/// </summary>
		internal FarPoint.PDF.Drawing.Graphics PageContent
		{
			get { return m_Pdf; }
		}

		/// <summary>
		/// Gets or sets the unit of the page coordinates.
		/// </summary>
		public GraphicsUnit PageUnit
		{
			get { return m_PageUnit; }
			set
			{
				m_PageUnit = value;
				m_ClipDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets the resolution that pixel coordinates are taken at.
		/// </summary>
		public short Dpi
		{
			get { return m_Dpi; }
			set
			{
				m_Dpi = value;
				m_ClipDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets whether colors are drawn as they are; false draws them in gray.
		/// </summary>
		public bool ShowColor
		{
			get { return m_ShowColor; }
			set { m_ShowColor = value; }
		}

		/// <summary>
		/// Gets or sets whether images keep their own colors (white is then not a transparency
		/// key for the callers).
		/// </summary>
		public bool PreserveImageColors
		{
			get { return m_PreserveImageColors; }
			set { m_PreserveImageColors = value; }
		}

		/// <summary>
		/// Gets or sets the rectangle a border painter may reach; Empty means no limit. It does
		/// not clip by itself.
		/// </summary>
		public RectangleF ClipRect
		{
			get { return m_ClipRect; }
			set { m_ClipRect = value; }
		}

		/// <summary>
		/// Gets or sets the clip region, in world coordinates.
		/// </summary>
		public Region Clip
		{
			get { return m_State.Clip; }
			set
			{
				m_State.Clip = value;
				m_ClipDirty = true;
			}
		}

		/// <summary>
		/// Gets the bounds of the clip, in world coordinates.
		/// </summary>
		public RectangleF ClipBounds
		{
			get { return m_State.ClipBounds; }
		}
		#endregion

		#region 状態
		public GraphicsState Save()
		{
			GraphicsState state = m_State.Save();
			m_SavedUnits[state] = m_PageUnit;
			return state;
		}

		/// <summary>
		/// Returns to a state that Save gave, with its transform, clip and page unit.
		/// </summary>
		public void Restore(object state)
		{
			GraphicsState gs = (GraphicsState)state;
			m_State.Restore(gs);
			GraphicsUnit unit;
			if (m_SavedUnits.TryGetValue(gs, out unit))
			{
				m_PageUnit = unit;
				m_SavedUnits.Remove(gs);
			}
			m_ClipDirty = true;
		}

		public void TranslateTransform(float dx, float dy)
		{
			m_State.TranslateTransform(dx, dy);
			m_ClipDirty = true;
		}

		public void SetClip(Rectangle rect)
		{
			SetClip((RectangleF)rect, CombineMode.Replace);
		}

		public void SetClip(RectangleF rect)
		{
			SetClip(rect, CombineMode.Replace);
		}

		public void SetClip(Rectangle rect, CombineMode combineMode)
		{
			SetClip((RectangleF)rect, combineMode);
		}

		public void SetClip(RectangleF rect, CombineMode combineMode)
		{
			m_State.SetClip(rect, combineMode);
			m_ClipDirty = true;
		}

		public void SetClip(Region region, CombineMode combineMode)
		{
			m_State.SetClip(region, combineMode);
			m_ClipDirty = true;
		}

		public void ResetClip()
		{
			m_State.ResetClip();
			m_ClipDirty = true;
		}
		#endregion

		#region 描画
		public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddLine(x1, y1, x2, y2);
				Stroke(pen, path);
			}
		}

		public void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddArc(x, y, width, height, startAngle, sweepAngle);
				Stroke(pen, path);
			}
		}

		public void DrawRectangle(Pen pen, Rectangle rect)
		{
			DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
		}

		public void DrawRectangle(Pen pen, float x, float y, float width, float height)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddRectangle(new RectangleF(x, y, width, height));
				Stroke(pen, path);
			}
		}

		public void FillRectangle(Brush brush, RectangleF rect)
		{
			FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
		}

		public void FillRectangle(Brush brush, float x, float y, float width, float height)
		{
			if (width <= 0 || height <= 0)
			{
				return;
			}
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddRectangle(new RectangleF(x, y, width, height));
				Fill(brush, path);
			}
		}

		public void FillEllipse(Brush brush, float x, float y, float width, float height)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddEllipse(x, y, width, height);
				Fill(brush, path);
			}
		}

		public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPie(x, y, width, height, startAngle, sweepAngle);
				Fill(brush, path);
			}
		}

		public void FillPolygon(Brush brush, PointF[] points)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPolygon(points);
				Fill(brush, path);
			}
		}

		public void DrawImage(Image image, int x, int y)
		{
			DrawImage(image, x, y, false);
		}

		/// <summary>
		/// Draws the image at its physical size; keepTransparent keeps its alpha as a soft mask.
		/// </summary>
		public void DrawImage(Image image, int x, int y, bool keepTransparent)
		{
			float k = FarPoint.PDF.Drawing.Graphics.UnitToPoints(m_PageUnit, m_Dpi);
			// A bitmap made in memory may carry no resolution; it is then taken at 96 dpi.
			float dpiX = image.HorizontalResolution > 0 ? image.HorizontalResolution : 96f;
			float dpiY = image.VerticalResolution > 0 ? image.VerticalResolution : 96f;
			float w = image.Width / dpiX * 72f / k;
			float h = image.Height / dpiY * 72f / k;
			DrawImage(image, new RectangleF(x, y, w, h), keepTransparent);
		}

		public void DrawImage(Image image, Point point)
		{
			DrawImage(image, point.X, point.Y);
		}

		public void DrawImage(Image image, Rectangle rect)
		{
			DrawImage(image, (RectangleF)rect);
		}

		public void DrawImage(Image image, RectangleF rect)
		{
			DrawImage(image, rect, false);
		}

		public void DrawString(string s, System.Drawing.Font font, Brush brush, RectangleF layoutRectangle)
		{
			DrawString(s, font, brush, layoutRectangle, null);
		}

		public void DrawString(string s, System.Drawing.Font font, Brush brush, float x, float y, StringFormat format)
		{
			DrawString(s, font, brush, new RectangleF(x, y, 0, 0), format);
		}

		/// <summary>
		/// Draws text in the layout rectangle: lines broken at line feeds and, unless NoWrap is set,
		/// at spaces to fit the width; aligned by the format; cut at the rectangle unless NoClip is
		/// set. A zero width or height does not limit that direction.
		/// </summary>
		public void DrawString(string s, System.Drawing.Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
		{
			if (string.IsNullOrEmpty(s))
			{
				return;
			}
			StringAlignment align = format == null ? StringAlignment.Near : format.Alignment;
			StringAlignment lineAlign = format == null ? StringAlignment.Near : format.LineAlignment;
			StringFormatFlags flags = format == null ? 0 : format.FormatFlags;
			if (format != null && format.HotkeyPrefix != System.Drawing.Text.HotkeyPrefix.None)
			{
				s = RemoveHotkeyPrefix(s);
			}

			float k = PointsPerUnit;
			float emPts = font.SizeInPoints;
			float size = emPts / k;
			float lineHeight = font.GetHeight(72f) / k;
			float ascent = size * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
			bool wrap = (flags & StringFormatFlags.NoWrap) == 0 && layoutRectangle.Width > 0;

			List<string> lines = new List<string>();
			foreach (string para in s.Replace("\r\n", "\n").Split('\n'))
			{
				if (wrap)
				{
					WrapLine(para, font, layoutRectangle.Width, lines);
				}
				else
				{
					lines.Add(para);
				}
			}

			float textHeight = lines.Count * lineHeight;
			float top = layoutRectangle.Y;
			if (layoutRectangle.Height > 0)
			{
				if (lineAlign == StringAlignment.Center)
				{
					top += (layoutRectangle.Height - textHeight) / 2;
				}
				else if (lineAlign == StringAlignment.Far)
				{
					top += layoutRectangle.Height - textHeight;
				}
			}

			bool clip = (flags & StringFormatFlags.NoClip) == 0 && layoutRectangle.Width > 0 && layoutRectangle.Height > 0;
			GraphicsState state = null;
			if (clip)
			{
				state = Save();
				SetClip(layoutRectangle, CombineMode.Intersect);
			}
			Color color = BrushColor(brush);
			for (int i = 0; i < lines.Count; i++)
			{
				string line = lines[i];
				if (line.Length == 0)
				{
					continue;
				}
				float x = layoutRectangle.X;
				if (layoutRectangle.Width > 0 && align != StringAlignment.Near)
				{
					float width = MeasureWidth(line, font);
					x += align == StringAlignment.Center ? (layoutRectangle.Width - width) / 2 : layoutRectangle.Width - width;
				}
				float baseline = top + i * lineHeight + ascent;
				DrawTextRun(line, font, color, x, baseline, size);
			}
			if (state != null)
			{
				Restore(state);
			}
		}
		#endregion

		#region 内部処理
		private float PointsPerUnit
		{
			get { return FarPoint.PDF.Drawing.Graphics.UnitToPoints(m_PageUnit, m_Dpi); }
		}

		/// <summary>
		/// Maps world coordinates to page space: the world transform, the page unit in points and
		/// the y axis turned upward from the bottom of the page.
		/// </summary>
		private PointF[] ToPage(PointF[] points)
		{
			PointF[] p = (PointF[])points.Clone();
			using (Matrix m = m_State.Transform)
			{
				m.TransformPoints(p);
			}
			float k = PointsPerUnit;
			float h = m_Pdf.PageHeight;
			for (int i = 0; i < p.Length; i++)
			{
				p[i] = new PointF(p[i].X * k, h - p[i].Y * k);
			}
			return p;
		}

		private PointF ToPage(float x, float y)
		{
			return ToPage(new PointF[] { new PointF(x, y) })[0];
		}

		/// <summary>
		/// Writes the clip again when transform, clip or unit changed since the last drawing.
		/// </summary>
		private void ApplyClip()
		{
			if (!m_ClipDirty)
			{
				return;
			}
			m_ClipDirty = false;
			using (Region region = m_State.Clip)
			{
				if (region.IsInfinite(m_State))
				{
					m_Pdf.SetClip(null);
					return;
				}
				using (Matrix m = m_State.Transform)
				{
					region.Transform(m);
				}
				RectangleF[] scans;
				using (Matrix identity = new Matrix())
				{
					scans = region.GetRegionScans(identity);
				}
				float k = PointsPerUnit;
				float h = m_Pdf.PageHeight;
				for (int i = 0; i < scans.Length; i++)
				{
					RectangleF r = scans[i];
					scans[i] = new RectangleF(r.X * k, h - r.Bottom * k, r.Width * k, r.Height * k);
				}
				m_Pdf.SetClip(scans);
			}
		}

		private float WorldScale
		{
			get
			{
				using (Matrix m = m_State.Transform)
				{
					float[] e = m.Elements;
					return (float)Math.Sqrt(Math.Abs(e[0] * e[3] - e[1] * e[2]));
				}
			}
		}

		private void Stroke(Pen pen, GraphicsPath path)
		{
			ApplyClip();
			float width = pen.Width * WorldScale * PointsPerUnit;
			float[] dash = null;
			if (pen.DashStyle != DashStyle.Solid)
			{
				float[] pattern;
				switch (pen.DashStyle)
				{
					case DashStyle.Dash: pattern = new float[] { 3, 1 }; break;
					case DashStyle.Dot: pattern = new float[] { 1, 1 }; break;
					case DashStyle.DashDot: pattern = new float[] { 3, 1, 1, 1 }; break;
					case DashStyle.DashDotDot: pattern = new float[] { 3, 1, 1, 1, 1, 1 }; break;
					default: pattern = pen.DashPattern; break;
				}
				// Dash lengths are multiples of the pen width, as in GDI+.
				float unit = Math.Max(width, 0.5f);
				dash = new float[pattern.Length];
				for (int i = 0; i < pattern.Length; i++)
				{
					dash[i] = pattern[i] * unit;
				}
			}
			LineCap cap = pen.StartCap == LineCap.Round ? LineCap.Round : pen.StartCap == LineCap.Square ? LineCap.Square : LineCap.Flat;
			m_Pdf.StrokePath(ToPage(path.PathPoints), path.PathTypes, Gray(pen.Color), width, dash, cap, pen.LineJoin);
		}

		private void Fill(Brush brush, GraphicsPath path)
		{
			ApplyClip();
			string pattern = null;
			Color color = Color.Empty;
			if (brush is TextureBrush)
			{
				pattern = m_Pdf.AddPattern((TextureBrush)brush);
			}
			else if (brush is LinearGradientBrush)
			{
				LinearGradientBrush lgb = (LinearGradientBrush)brush;
				RectangleF r = lgb.Rectangle;
				PointF[] corners = ToPage(new PointF[] { new PointF(r.Left, r.Top), new PointF(r.Right, r.Bottom) });
				RectangleF range = RectangleF.FromLTRB(
					Math.Min(corners[0].X, corners[1].X), Math.Min(corners[0].Y, corners[1].Y),
					Math.Max(corners[0].X, corners[1].X), Math.Max(corners[0].Y, corners[1].Y));
				pattern = m_Pdf.AddGradient(Gray(lgb.LinearColors[0]), Gray(lgb.LinearColors[1]), GradientMode(lgb), range);
			}
			else
			{
				color = BrushColor(brush);
			}
			m_Pdf.FillPath(ToPage(path.PathPoints), path.PathTypes, color, pattern, path.FillMode == FillMode.Alternate);
		}

		/// <summary>
		/// The direction of a linear gradient brush is read back from the angle its transform
		/// turns by: 0 horizontal, 90 vertical, 45 forward and 135 backward diagonal.
		/// </summary>
		private static LinearGradientMode GradientMode(LinearGradientBrush brush)
		{
			using (Matrix m = brush.Transform)
			{
				float[] e = m.Elements;
				double angle = Math.Atan2(e[1], e[0]) * 180 / Math.PI;
				if (angle < 0)
				{
					angle += 180;
				}
				if (angle < 22.5 || angle >= 157.5) return LinearGradientMode.Horizontal;
				if (angle < 67.5) return LinearGradientMode.ForwardDiagonal;
				if (angle < 112.5) return LinearGradientMode.Vertical;
				return LinearGradientMode.BackwardDiagonal;
			}
		}

		private Color BrushColor(Brush brush)
		{
			Color c;
			if (brush is SolidBrush) c = ((SolidBrush)brush).Color;
			else if (brush is HatchBrush) c = ((HatchBrush)brush).ForegroundColor;
			else if (brush is LinearGradientBrush) c = ((LinearGradientBrush)brush).LinearColors[0];
			else if (brush is PathGradientBrush) c = ((PathGradientBrush)brush).CenterColor;
			else c = Color.Black;
			return Gray(c);
		}

		private Color Gray(Color c)
		{
			if (m_ShowColor)
			{
				return c;
			}
			int g = (int)Math.Round(c.R * 0.299 + c.G * 0.587 + c.B * 0.114);
			return Color.FromArgb(c.A, g, g, g);
		}

		private void DrawImage(Image image, RectangleF rect, bool keepTransparent)
		{
			if (image == null || rect.Width == 0 || rect.Height == 0)
			{
				return;
			}
			ApplyClip();
			Image source = image;
			// High quality embeds the pixels losslessly instead of as JPEG.
			if (HighQuality && !keepTransparent && !image.RawFormat.Equals(ImageFormat.MemoryBmp) && !image.RawFormat.Equals(ImageFormat.Bmp)
				&& !image.RawFormat.Equals(ImageFormat.Gif))
			{
				source = new Bitmap(image);
			}
			bool smask = keepTransparent && Image.IsAlphaPixelFormat(source.PixelFormat);
			// The unit square of the image has its origin at the lower left of the picture.
			PointF[] p = ToPage(new PointF[] {
				new PointF(rect.Left, rect.Bottom), new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Top) });
			m_Pdf.DrawImage(source, smask, new float[] {
				p[1].X - p[0].X, p[1].Y - p[0].Y, p[2].X - p[0].X, p[2].Y - p[0].Y, p[0].X, p[0].Y });
		}

		private void DrawTextRun(string text, System.Drawing.Font font, Color color, float x, float baseline, float size)
		{
			ApplyClip();
			float k = PointsPerUnit;
			float[] e;
			using (Matrix m = m_State.Transform)
			{
				e = m.Elements;
			}
			PointF origin = ToPage(x, baseline);
			float s = size * k;
			float a = s * e[0], b = -s * e[1], c = -s * e[2], d = s * e[3];
			if (font.Italic)
			{
				// Italic is drawn by slanting the glyphs about 11 degrees.
				c += 0.2f * a;
				d += 0.2f * b;
			}
			int advance = m_Pdf.DrawText(font, text, new float[] { a, b, c, d, origin.X, origin.Y }, color, font.Bold);
			if (font.Underline || font.Strikeout)
			{
				float width = advance * size / 1000f;
				using (Pen pen = new Pen(color, Math.Max(size / 14f, 0.1f)))
				{
					if (font.Underline)
					{
						DrawLine(pen, x, baseline + size * 0.12f, x + width, baseline + size * 0.12f);
					}
					if (font.Strikeout)
					{
						DrawLine(pen, x, baseline - size * 0.28f, x + width, baseline - size * 0.28f);
					}
				}
			}
		}

		/// <summary>
		/// Measures a line in page units with the metrics of the GDI+ font.
		/// </summary>
		private float MeasureWidth(string text, System.Drawing.Font font)
		{
			SizeF sz = m_State.MeasureString(text, font, PointF.Empty, StringFormat.GenericTypographic);
			return sz.Width * FarPoint.PDF.Drawing.Graphics.UnitToPoints(GraphicsUnit.Pixel, m_State.DpiX) / PointsPerUnit;
		}

		private void WrapLine(string para, System.Drawing.Font font, float width, List<string> lines)
		{
			string rest = para;
			while (rest.Length > 0 && MeasureWidth(rest, font) > width)
			{
				// The longest start that fits, broken after the last space in it, or at the
				// character that overflows when there is no space.
				int fit = 1;
				while (fit < rest.Length && MeasureWidth(rest.Substring(0, fit + 1), font) <= width)
				{
					fit++;
				}
				int brk = rest.LastIndexOf(' ', Math.Min(fit, rest.Length - 1));
				if (brk > 0)
				{
					fit = brk + 1;
				}
				lines.Add(rest.Substring(0, fit).TrimEnd(' '));
				rest = rest.Substring(fit);
			}
			lines.Add(rest);
		}

		private static string RemoveHotkeyPrefix(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '&' && i + 1 < s.Length)
				{
					i++;
				}
				sb.Append(s[i]);
			}
			return sb.ToString();
		}
		#endregion
	}
}
