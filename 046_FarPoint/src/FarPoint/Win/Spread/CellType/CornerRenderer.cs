/*
 * Paints the sheet's corner cell, both on screen through GDI+ and into PDF output. The screen
 * PaintCell resolves the font, colours and alignment from the appearance, stores that appearance
 * in a field, and hands everything to PaintCorner. PaintCorner fills the background, draws the
 * text and, under themed painting, adds a three-line shaded edge. The PDF PaintCell either
 * rasterizes the screen path into a bitmap for right-to-left content, or draws the text directly
 * with a StringFormat built by CreateStringFormat. AdjustCellBounds trims a rectangle by the
 * insets that CellMargins creates lazily per instance; the class writes no serialized state of its
 * own.
 */
using FarPoint.PDF;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Text;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Resources;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
namespace FarPoint.Win.Spread.CellType
{
	[Serializable]
	[DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.IRendererCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[TypeConverter(typeof(RendererTypeConverter))]
	public class CornerRenderer : IRenderer, IPdfSupport, ISerializable, ISerializeSupport
	{
		/// <summary>
		/// Set by the screen PaintCell on each call and read by PaintCorner for padding and
		/// grayscale, so PaintCorner depends on this field having been assigned first.
		/// </summary>
		protected Appearance appearance;
		/// <summary>
		/// Backing store for CellMargins; null until CellMargins is first read.
		/// </summary>
		protected int[] gridLineInsets;

		public CornerRenderer()
		{
		}

		/// <summary>
		/// Reads nothing, matching GetObjectData, which writes nothing, so both fields start null
		/// after deserialization.
		/// </summary>
		protected CornerRenderer(SerializationInfo info, StreamingContext context)
		{
		}

		/// <summary>
		/// Any value without its own case falls to Center; for example
		/// CellHorizontalAlignment.General becomes HorizontalAlignment.Center.
		/// </summary>
		protected virtual HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
		{
			switch (alignment)
			{
				case CellHorizontalAlignment.Left:		return HorizontalAlignment.Left;
				case CellHorizontalAlignment.Center:	return HorizontalAlignment.Center;
				case CellHorizontalAlignment.Right:		return HorizontalAlignment.Right;
				case CellHorizontalAlignment.Justify:	return HorizontalAlignment.Justify;
				case CellHorizontalAlignment.Distributed:   return HorizontalAlignment.Distributed;
				default:								return HorizontalAlignment.Center;
			}
		}
		/// <summary>
		/// Same fallback as ToHorizontalAlignment: unmatched values such as General map to Center.
		/// </summary>
		protected virtual VerticalAlignment ToVerticalAlignment(CellVerticalAlignment alignment)
		{
			switch (alignment)
			{
				case CellVerticalAlignment.Top:			return VerticalAlignment.Top;
				case CellVerticalAlignment.Center:		return VerticalAlignment.Center;
				case CellVerticalAlignment.Bottom:		return VerticalAlignment.Bottom;
				case CellVerticalAlignment.Justify:		return VerticalAlignment.Justify;
				case CellVerticalAlignment.Distributed:	return VerticalAlignment.Distributed;
				default:								return VerticalAlignment.Center;
			}
		}

		/// <summary>
		/// True when VisualStyle.UseVisualStyles finds that the application's current visual style
		/// state, together with the given option, calls for themed drawing; PaintCell and
		/// PaintCorner both ask it.
		/// </summary>
		bool UseThemeBasedPainting(VisualStyles style)
		{
			bool useXpStyle = false;
			useXpStyle = VisualStyle.UseVisualStyles(Application.VisualStyleState, style);
			return useXpStyle;
		}

		/// <summary>
		/// Always Size.Empty, so this renderer requests no particular size.
		/// </summary>
		public Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
		{
			return Size.Empty;
		}

		public virtual void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			string text;

			// A null value is painted as empty text, which PaintCorner treats as no text to draw.
			if (value != null)
				text = value.ToString();
			else
				text = "";

			// Saving the state before clipping lets the Restore below drop the clip, so drawing
			// stays inside r and later painting on g is not clipped.
			GraphicsState gs = g.Save();
			g.IntersectClip(r);

			Font font = appearance.Font;
			if (zoomFactor != 1)
			{
				font = FontScaler.Scale(font, zoomFactor);
			}

			// Locked cells use system control colours in place of the appearance colours; the
			// selection colours below still override them when set.
			Color back = !isLocked ? appearance.BackColor : SystemColors.Control;
			Color fore = !isLocked ? appearance.ForeColor : SystemColors.ControlDark;

			if (isSelected)
			{
				// An empty selection colour is ignored, leaving the normal or locked colour in
				// place.
				if (!appearance.SelectionBackColor.IsEmpty)
					back = appearance.SelectionBackColor;
				if (!appearance.SelectionForeColor.IsEmpty)
					fore = appearance.SelectionForeColor;
			}

			this.appearance = appearance;
			TextOrientation textOrientation = TextOrientation.TextHorizontal;
			bool wordWrap = true;
			HotkeyPrefix prefix = HotkeyPrefix.None;


			Rectangle rectangle = new Rectangle(r.X, r.Y, r.Width, r.Height);
			if (UseThemeBasedPainting(appearance.VisualStyles))
				rectangle.Inflate(-2, -2);
			// A zero or negative width skips all painting, but the graphics state is still
			// restored below.
			if (r.Width > 0)
			{
				PaintCorner(g, r,
					back,
					fore,
					font,
					ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment),
					text,
					textOrientation,
					wordWrap,
					prefix,
					StringTrimming.None, 
					appearance.VisualStyles,
					appearance.MouseOver, appearance.RightToLeft, zoomFactor);
			}

			g.Restore(gs);
			// Only on the zoom path is font the result of FontScaler.Scale. At zoom 1 it is still
			// appearance.Font, which belongs to the appearance and must not be disposed.
			if (zoomFactor != 1f)
			{
				font.Dispose();
				font = null;
			}
		}

		/// <param name="g">Graphics object for drawing on</param>
		/// <param name="r">Rectangle indicating where to paint</param>
		/// <param name="backColor">Background color</param>
		/// <param name="foreColor">Foreground color</param>
		/// <param name="f">Font</param>
		/// <param name="horizontalAlignment">Horizontal alignment</param>
		/// <param name="verticalAlignment">Vertical alignment</param>
		/// <param name="s">Text to display</param>
		/// <param name="textOrientation">Text orientation (auto/vertical/horizontal)</param>
		/// <param name="wordWrap">Word wrap</param>
		/// <param name="hotkeyPrefix">Hot key prefix</param>
		/// <param name="visualStyles">Visual styles option</param>
		/// <param name="stringTrim">String Trimming option</param>
		/// <param name="rightToLeft">Is Right-To-Left</param>
		/// <param name="zoomFactor">Zoom factor</param>
		public virtual void PaintCorner(Graphics g, Rectangle r,
			Color backColor,
			Color foreColor,
			Font f,
			HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment,
			string s,
			TextOrientation textOrientation,
			bool wordWrap,
			HotkeyPrefix hotkeyPrefix,
            StringTrimming stringTrim,
			VisualStyles visualStyles,
			bool mouseOver,
			bool rightToLeft, float zoomFactor)
		{
			HotkeyPrefix hk = hotkeyPrefix;
			VisualStyles vs = visualStyles;

			// The whole rectangle is filled first, so text and edge lines are drawn over the
			// background.
			Brush buttonBrush = new SolidBrush(backColor);
			g.FillRectangle(buttonBrush, r);
			buttonBrush.Dispose();

			bool bXpStyles;

			if (s != null && s.Length > 0)
			{
				verticalAlignment = VerticalAlignment.Distributed;
				DrawTextArgs dta = new DrawTextArgs(
					g,
					s,
					f,
					Color.Empty,
					r);
				dta.HorizontalAlignment = horizontalAlignment;
				dta.VerticalAlignment = verticalAlignment;
				dta.TextOrientation = textOrientation;
				dta.WordWrap = wordWrap;
				dta.HotkeyPrefix = hotkeyPrefix;
				dta.RightToLeft = rightToLeft;

				// Measured against the full rectangle r; the height is used only by the vertical
				// offsets below.
				Size textSize = Size.Ceiling(TextHelper.Measure(dta));
				// The text box is three pixels narrower and shorter than r, the same depth as the
				// three edge lines drawn later; for r of 100×20 at (0,0) it is (0,0,97,17).
				Rectangle rr = new Rectangle(r.X, r.Y, r.Width - 3, r.Height - 3);
				if (verticalAlignment == VerticalAlignment.Center)
					rr.Y += (r.Height - textSize.Height) / 2;
				else if (verticalAlignment == VerticalAlignment.Bottom)
					rr.Y += r.Height - textSize.Height;

				// Padding is applied after the three-pixel trim, using the appearance stored by
				// PaintCell and scaled by zoomFactor.
				if (!appearance.CellPadding.IsEmpty)
					rr = BaseCellType.GetInnerRectangle(appearance.CellPadding, rr, zoomFactor);

				// When padding leaves an empty rectangle the colour stays Color.Empty, as given to
				// the DrawTextArgs constructor.
				if (rr != Rectangle.Empty)
				{
					dta.ForeColor = foreColor;
				}
				dta.Rectangle = rr;
				// DrawRectHeight carries the full cell height even though the text rectangle is
				// smaller.
				dta.DrawRectHeight = r.Height;

				dta.KeepNewline = true;
				TextHelper.Draw(dta);
			}

			// The edge lines are added only under themed painting; otherwise the cell is just
			// background and text.
			bXpStyles = UseThemeBasedPainting(vs);

			if (bXpStyles)
			{
				Pen whitePen = new Pen(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(SystemColors.ControlLightLight) : SystemColors.ControlLightLight);
				// The three shades are ControlDark at alpha 130, 90 and 50, drawn from the outer
				// edge inward; each is turned to grayscale when the appearance asks for it.
				Color penColor1 = Color.FromArgb(130, SystemColors.ControlDark);
				Pen darkPen = new Pen(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(penColor1) : penColor1);

				Color penColor2 = Color.FromArgb(90, SystemColors.ControlDark);
				Pen grayPen = new Pen(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(penColor2) : penColor2);

				Color penColor3 = Color.FromArgb(50, SystemColors.ControlDark);
				Pen lightGrayPen = new Pen(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(penColor3) : penColor3);

				// Along the bottom, for r at (0,0) sized 50×20 the lines run on y = 19, 18 and 17,
				// each one pixel shorter than the one outside it.
				g.DrawLine(darkPen, r.X, r.Y + r.Height - 1, r.X + r.Width - 1, r.Y + r.Height - 1);
				g.DrawLine(grayPen, r.X, r.Y + r.Height - 2, r.X + r.Width - 2, r.Y + r.Height - 2);
				g.DrawLine(lightGrayPen, r.X, r.Y + r.Height - 3, r.X + r.Width - 3, r.Y + r.Height - 3);
				// The vertical edge is on the right for left-to-right layout and on the left
				// otherwise; for the same 50×20 r that is x = 49, 48, 47 or x = 0, 1, 2.
				if (!rightToLeft)
				{
					g.DrawLine(darkPen, r.X + r.Width - 1, r.Y, r.X + r.Width - 1, r.Y + r.Height - 1);
					g.DrawLine(grayPen, r.X + r.Width - 2, r.Y, r.X + r.Width - 2, r.Y + r.Height - 2);
					g.DrawLine(lightGrayPen, r.X + r.Width - 3, r.Y, r.X + r.Width - 3, r.Y + r.Height - 3);
				}
				else
				{
					g.DrawLine(darkPen, r.X, r.Y, r.X, r.Y + r.Height - 1);
					g.DrawLine(grayPen, r.X + 1, r.Y, r.X + 1, r.Y + r.Height - 2);
					g.DrawLine(lightGrayPen, r.X + 2, r.Y, r.X + 2, r.Y + r.Height - 3);
				}
				whitePen.Dispose();
				grayPen.Dispose();
				lightGrayPen.Dispose();
				darkPen.Dispose();
			}

		}

		/// <summary>
		/// Text in the corner cell never spills into neighbouring cells.
		/// </summary>
		public bool CanOverflow()
		{
			return false;
		}

		/// <summary>
		/// Text from neighbouring cells never spills into the corner cell.
		/// </summary>
		public bool CanBeOverflown()
		{
			return false;
		}

		#region IPdfSupport Members

		public virtual void PaintCell(PdfGraphics g, RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			// Right-to-left content is drawn by the screen renderer onto a white bitmap the size
			// of r, and that bitmap is placed into the PDF at bounds; the other branch draws text
			// directly.
			if (appearance.RightToLeft)
			{
				Rectangle bounds = new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
				using (Bitmap bitmap = new Bitmap((int)r.Width, (int)r.Height))
				{
					bitmap.SetResolution(96, 96);
					using (Graphics cg = Graphics.FromImage(bitmap))
					{
						cg.FillRectangle(Brushes.White, 0, 0, (int)r.Width, (int)r.Height);

						// With system font smoothing type 2 the bitmap gets antialiasing and a
						// ClearType hint; the GDI check runs after it, so its AntiAliasGridFit
						// hint wins when both apply.
						if (SystemInformation.FontSmoothingType == 2)
						{
							cg.SmoothingMode = SmoothingMode.AntiAlias;
							cg.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
						}

						if (TextHelper.UseGDITextRendering)
							cg.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

						// When the bitmap DPI differs from 96, fonts are scaled by its inverse for
						// the call (DpiX 144 gives f = 1.5 and a scale of about 0.667), and the
						// array ScaleFonts returned is passed to SetFonts afterward.
						float f = cg.DpiX / 96;
						Font[] fonts = f == 1 ? null : appearance.ScaleFonts(1 / f);
						// Painted at origin (0,0) because the bitmap is its own coordinate space;
						// bounds supplies the page position.
						this.PaintCell(cg, new Rectangle(0, 0, (int)r.Width, (int)r.Height), appearance, value, isSelected, isLocked, zoomFactor);
						if (fonts != null)
							appearance.SetFonts(fonts, true);

						g.DrawImage(bitmap, bounds);
					}
				}
				return;
			}
			else
			{
				RectangleF r1 = r;
                // Fills only when a back colour is set; no selection or locked colours apply on
                // this path.
                if (appearance.BackColor != Color.Empty)
                {
					GraphicsRenderer.FillSolidRectangle(g, r1, appearance.BackColor);
				}

				if (value != null)
				{
					string s = value.ToString();

					if (s != null && s != string.Empty)
					{
						StringFormat f = CreateStringFormat(appearance.HorizontalAlignment, appearance.VerticalAlignment);
		
						// fitMode is set true here, so the NoWrap flag from CreateStringFormat is
						// cleared and PDF text wraps.
						bool fitMode = true;
						if (fitMode)
						{
							f.FormatFlags &= ~StringFormatFlags.NoWrap;
						}

						Font font = appearance.Font;
						if (zoomFactor != 1)
						{
							font = FontScaler.Scale(font, zoomFactor);
						}
						// Rounded to whole units before indent and padding, which
						// GetInnerRectangle takes as an integer Rectangle.
						r1 = Rectangle.Round(r1);

						r1 = this.ApplyTextIndent(appearance, r1, zoomFactor);

						if (!appearance.CellPadding.IsEmpty)
							r1 = BaseCellType.GetInnerRectangle(appearance.CellPadding, Rectangle.Round(r1), zoomFactor);

						// Text is skipped when indent and padding leave an empty rectangle.
						if (r1 != Rectangle.Empty)
						{
							GraphicsRenderer.DrawWrappedText(g, s, font, f, appearance.ForeColor, r1, HotkeyPrefix.None);
						}
					}
				}
			}
		}

		/// <summary>
		/// Works on a copy of bounds. A positive indent narrows the width for Right alignment, and
		/// both shifts and narrows for Left or the enum's zero value: X 10, width 100, indent 5
		/// gives X 15, width 95. Other alignments are returned unchanged.
		/// </summary>
		private RectangleF ApplyTextIndent(Appearance cellAppearance, RectangleF bounds, float zoomFactor)
		{
			RectangleF d = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			if (cellAppearance != null && cellAppearance.TextIndent > 0)
			{
				if (cellAppearance.HorizontalAlignment == CellHorizontalAlignment.Right)
				{
					d.Width = d.Width - cellAppearance.TextIndent;
				}
				else if (cellAppearance.HorizontalAlignment == CellHorizontalAlignment.Left || cellAppearance.HorizontalAlignment == 0)
				{
					d.X = d.X + cellAppearance.TextIndent;
					d.Width = d.Width - cellAppearance.TextIndent;
				}
			}
			return d;
		}

		/// <summary>
		/// Starts with NoWrap. General and Center map to Center, Left to Near and Right to Far, and
		/// any other value such as Justify keeps the StringFormat default of Near; vertical follows
		/// the same rule.
		/// </summary>
		internal StringFormat CreateStringFormat(CellHorizontalAlignment horizontal, CellVerticalAlignment vertical)
		{
			StringFormat stringFormat;
			stringFormat = new StringFormat();
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			switch (horizontal)
			{
				case CellHorizontalAlignment.General:
				case CellHorizontalAlignment.Center:
				{
					stringFormat.Alignment = StringAlignment.Center;
					break;
				}
				case CellHorizontalAlignment.Left:
				{
					stringFormat.Alignment = StringAlignment.Near;
					break;
				}
				case CellHorizontalAlignment.Right:
				{
					stringFormat.Alignment = StringAlignment.Far;
					break;
				}
			}
			switch (vertical)
			{
				case CellVerticalAlignment.General:
				case CellVerticalAlignment.Center:
				{
					stringFormat.LineAlignment = StringAlignment.Center;
					break;
				}
				case CellVerticalAlignment.Top:
				{
					stringFormat.LineAlignment = StringAlignment.Near;
					break;
				}
				case CellVerticalAlignment.Bottom:
				{
					stringFormat.LineAlignment = StringAlignment.Far;
					break;
				}
			}
			return stringFormat;
		}
		#endregion
		
		#region ISerializable Members
		/// <summary>
		/// Writes nothing; see the deserialization constructor.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			
		}

		#endregion

		public override string ToString()
		{
			return "CornerRenderer";
		}

		#region IReflect

		/// <summary>
		/// Both XML methods report success without writing or reading anything.
		/// </summary>
		virtual public bool Serialize(XmlTextWriter w)
		{
			return true;
		}

		virtual public bool Deserialize(XmlNodeReader r)
		{
			return true;
		}

		#endregion

		/// <summary>
		/// Offsets by the leading inset (index 0, or index 2 when right-to-left) and by index 1,
		/// then shrinks the width by indexes 0+2 and the height by 1+3. With the default {0,0,1,1}
		/// a 100×20 rectangle at (0,0) becomes (0,0,99,19), or (1,0,99,19) right-to-left; a null
		/// array leaves rect unchanged.
		/// </summary>
		internal virtual Rectangle AdjustCellBounds(Rectangle rect, bool rightToLeft)
		{
			int[] num = this.CellMargins;
			Rectangle rectangle = rect;
			if (num != null)
			{
				int num1 = num[0];
				int num2 = num[1];
				int num3 = num[2];
				int num4 = num[3];
				rectangle.Offset((rightToLeft ? num3 : num1), num2);
				rectangle.Width -= num1 + num3;
				rectangle.Height -= num2 + num4;
			}
			return rectangle;
		}

		/// <summary>
		/// Created once and cached, so every read returns the same array and changes to its
		/// elements persist for this renderer.
		/// </summary>
		internal virtual int[] CellMargins
		{
			get
			{
				if (this.gridLineInsets == null)
				{
					this.gridLineInsets = new int[] { 0, 0, 1, 1 };
				}
				return this.gridLineInsets;
			}
		}
	}

}
