using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text;
using FarPoint.PDF.Objects;

namespace FarPoint.PDF.Drawing
{
	/// <summary>
	/// The content stream of one page: drawing operators in page space (points, origin at the
	/// lower left), with the fonts, images, patterns and transparency it uses registered in the
	/// page resources. Disposing it ends the page; the content is kept for the writer.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Graphics : ContentObject
	{
		#region フィールド
		// ページを閉じた後のコンテンツ
		private byte[] m_Final;
		// クリップのために q を出しているか
		private bool m_ClipOpen;
		private DictionaryObject m_ExtGState;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// Starts the content of a page. With a reference Graphics the page takes the size of its
		/// visible area.
		/// </summary>
		internal Graphics(PageObject page, System.Drawing.Graphics g) : base(page)
		{
			if (g != null)
			{
				RectangleF bounds = g.VisibleClipBounds;
				float k = UnitToPoints(g.PageUnit, g.DpiX) * g.PageScale;
				page.PaperSize = new SizeF(bounds.Width * k, bounds.Height * k);
			}
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// Gets the page height in points, which turns the downward y of the callers into PDF
		/// page space.
		/// </summary>
		internal float PageHeight
		{
			get { return m_Page.PaperSize.Height; }
		}

		internal ResourcesObject Resources
		{
			get { return m_Page.Resource; }
		}
		#endregion

		#region 描画
		/// <summary>
		/// Replaces the clip by the union of the rectangles (page space); null removes the clip and
		/// an empty array clips everything away.
		/// </summary>
		internal void SetClip(RectangleF[] rects)
		{
			TextWriter w = Writer;
			if (m_ClipOpen)
			{
				w.Write("Q\n");
				m_ClipOpen = false;
			}
			if (rects == null)
			{
				return;
			}
			w.Write("q\n");
			m_ClipOpen = true;
			if (rects.Length == 0)
			{
				w.Write("0 0 0 0 re W n\n");
				return;
			}
			StringBuilder sb = new StringBuilder();
			foreach (RectangleF r in rects)
			{
				sb.Append(N(r.X)).Append(' ').Append(N(r.Y)).Append(' ').Append(N(r.Width)).Append(' ').Append(N(r.Height)).Append(" re\n");
			}
			sb.Append("W n\n");
			w.Write(sb.ToString());
		}

		/// <summary>
		/// Strokes the path (page space points, figures split by the start flags) with the pen
		/// settings given.
		/// </summary>
		internal void StrokePath(PointF[] points, byte[] types, Color color, float width, float[] dash, LineCap cap, LineJoin join)
		{
			if (color.A == 0 || points.Length == 0)
			{
				return;
			}
			StringBuilder sb = new StringBuilder("q\n");
			AppendAlpha(sb, color.A);
			sb.Append(Rgb(color)).Append(" RG\n");
			sb.Append(N(width)).Append(" w\n");
			sb.Append(cap == LineCap.Round ? 1 : cap == LineCap.Square ? 2 : 0).Append(" J\n");
			sb.Append(join == LineJoin.Round ? 1 : join == LineJoin.Bevel ? 2 : 0).Append(" j\n");
			if (dash != null && dash.Length > 0)
			{
				sb.Append('[');
				foreach (float d in dash)
				{
					sb.Append(N(d)).Append(' ');
				}
				sb.Append("] 0 d\n");
			}
			AppendPath(sb, points, types);
			sb.Append("S\nQ\n");
			Writer.Write(sb.ToString());
		}

		/// <summary>
		/// Fills the path with a color, or with a pattern when patternName is given.
		/// </summary>
		internal void FillPath(PointF[] points, byte[] types, Color color, string patternName, bool evenOdd)
		{
			if (points.Length == 0 || (patternName == null && color.A == 0))
			{
				return;
			}
			StringBuilder sb = new StringBuilder("q\n");
			if (patternName != null)
			{
				sb.Append("/Pattern cs /").Append(patternName).Append(" scn\n");
			}
			else
			{
				AppendAlpha(sb, color.A);
				sb.Append(Rgb(color)).Append(" rg\n");
			}
			AppendPath(sb, points, types);
			sb.Append(evenOdd ? "f*\n" : "f\n").Append("Q\n");
			Writer.Write(sb.ToString());
		}

		/// <summary>
		/// Writes a run of text with the text matrix given (a b c d e f in page space, the text
		/// drawn at size 1) and returns its advance in 1/1000 of the font size.
		/// </summary>
		internal int DrawText(System.Drawing.Font font, string text, float[] matrix, Color color, bool bold)
		{
			ResourcesObject res = Resources;
			FontObject fo = res.GetFontObject(font);
			int strLen;
			string ops = fo.EncodeText(text, res, out strLen);
			if (ops.Length == 0 || color.A == 0)
			{
				return strLen;
			}
			StringBuilder sb = new StringBuilder("q\n");
			AppendAlpha(sb, color.A);
			sb.Append(Rgb(color)).Append(" rg\n");
			if (bold)
			{
				// Bold is drawn by also stroking the outlines in the text color.
				sb.Append(Rgb(color)).Append(" RG 2 Tr 0.03 w\n");
			}
			sb.Append("BT\n");
			for (int i = 0; i < 6; i++)
			{
				sb.Append(N(matrix[i])).Append(' ');
			}
			sb.Append("Tm\n").Append(ops).Append("\nET\nQ\n");
			Writer.Write(sb.ToString());
			return strLen;
		}

		/// <summary>
		/// Places an image by the matrix that maps its unit square to page space.
		/// </summary>
		internal void DrawImage(Image image, bool useSMask, float[] matrix)
		{
			ImageObject img = Resources.AddImage(image, useSMask);
			StringBuilder sb = new StringBuilder("q\n");
			for (int i = 0; i < 6; i++)
			{
				sb.Append(N(matrix[i])).Append(' ');
			}
			sb.Append("cm\n/").Append(img.Name).Append(" Do\nQ\n");
			Writer.Write(sb.ToString());
		}

		/// <summary>
		/// Registers the pattern of a texture brush and returns its resource name.
		/// </summary>
		internal string AddPattern(TextureBrush brush)
		{
			return Resources.AddPattern(brush).Name;
		}

		/// <summary>
		/// Registers a two-color gradient over a page space range and returns its resource name.
		/// </summary>
		internal string AddGradient(Color foreColor, Color backColor, LinearGradientMode mode, RectangleF range)
		{
			return Resources.AddGradientPattern(foreColor, backColor, mode, range).Pattern;
		}
		#endregion

		#region メソッド（オーバーライド）
		/// <summary>
		/// Closes an open clip and records the length of the content.
		/// </summary>
		public override void Commit()
		{
			if (m_Final != null)
			{
				Dictionary["Length"] = m_Final.Length;
				return;
			}
			if (m_ClipOpen)
			{
				Writer.Write("Q\n");
				m_ClipOpen = false;
			}
			base.Commit();
		}

		/// <summary>
		/// Ends the page: the content is kept for the writer and the writer and stream are
		/// released.
		/// </summary>
		public override void Dispose()
		{
			if (m_Final == null && m_Writer != null)
			{
				if (m_ClipOpen)
				{
					m_Writer.Write("Q\n");
					m_ClipOpen = false;
				}
				m_Writer.Flush();
				m_Final = m_MemoryStream.ToArray();
			}
			base.Dispose();
		}

		public override byte[] GetStream()
		{
			return m_Final ?? base.GetStream();
		}

		public override int GetStreamLength()
		{
			return m_Final != null ? m_Final.Length : base.GetStreamLength();
		}
		#endregion

		#region 内部処理
		/// <summary>
		/// Returns the points per unit of a GraphicsUnit; pixels are taken at the dpi given.
		/// </summary>
		internal static float UnitToPoints(GraphicsUnit unit, float dpi)
		{
			switch (unit)
			{
				case GraphicsUnit.Pixel:
					return 72f / dpi;
				case GraphicsUnit.Point:
					return 1f;
				case GraphicsUnit.Inch:
					return 72f;
				case GraphicsUnit.Document:
					return 72f / 300f;
				case GraphicsUnit.Millimeter:
					return 72f / 25.4f;
				case GraphicsUnit.World:
					return 72f / 96f;
				default:
					// Display: 1/100 inch, as on a printer.
					return 0.72f;
			}
		}

		private void AppendAlpha(StringBuilder sb, int alpha)
		{
			if (alpha >= 255)
			{
				return;
			}
			if (m_ExtGState == null)
			{
				m_ExtGState = new DictionaryObject();
				Resources.Dictionary["ExtGState"] = m_ExtGState;
			}
			string name = "GS" + alpha.ToString(CultureInfo.InvariantCulture);
			if (!m_ExtGState.ContainsKey(name))
			{
				DictionaryObject gs = new DictionaryObject();
				gs["Type"] = "/ExtGState";
				gs["ca"] = alpha / 255f;
				gs["CA"] = alpha / 255f;
				m_ExtGState[name] = gs;
			}
			sb.Append('/').Append(name).Append(" gs\n");
		}

		private static void AppendPath(StringBuilder sb, PointF[] points, byte[] types)
		{
			for (int i = 0; i < points.Length; i++)
			{
				int t = types[i] & (int)PathPointType.PathTypeMask;
				if (t == (int)PathPointType.Start)
				{
					sb.Append(N(points[i].X)).Append(' ').Append(N(points[i].Y)).Append(" m\n");
				}
				else if (t == (int)PathPointType.Bezier && i + 2 < points.Length)
				{
					for (int k = 0; k < 3; k++)
					{
						sb.Append(N(points[i + k].X)).Append(' ').Append(N(points[i + k].Y)).Append(' ');
					}
					sb.Append("c\n");
					i += 2;
				}
				else
				{
					sb.Append(N(points[i].X)).Append(' ').Append(N(points[i].Y)).Append(" l\n");
				}
				if ((types[i] & (int)PathPointType.CloseSubpath) != 0)
				{
					sb.Append("h\n");
				}
			}
		}

		private static string Rgb(Color c)
		{
			return N(c.R / 255f) + " " + N(c.G / 255f) + " " + N(c.B / 255f);
		}

		private static string N(float f)
		{
			return FarPoint.PDF.Writer.FormatNumber(f);
		}
		#endregion
	}
}
