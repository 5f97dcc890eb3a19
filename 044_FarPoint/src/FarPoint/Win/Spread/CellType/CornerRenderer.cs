/*
 * Paints the spreadsheet corner cell on screen and into PDF output. The screen PaintCell picks
 * back and fore colors from the lock and selection state, clips to the cell and scales the font
 * for zoom. It then hands off to PaintCorner, which fills the background, draws the text and, when
 * visual styles apply, draws fading shadow lines. PaintCell stores its appearance in a field that
 * PaintCorner reads for padding and grayscale, so that field must be set before PaintCorner runs.
 * The PDF PaintCell either renders right-to-left cells to a bitmap through the screen path or
 * draws the background and wrapped text directly.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Win.Spread;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread.Design;
using System.ComponentModel.Design;
using FarPoint.Win.Spread;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UpgradeWizard;
namespace FarPoint.Win.Spread.CellType
{
	[ Serializable(), System.ComponentModel.TypeConverter(typeof(RendererTypeConverter)), DesignerSerializer( typeof(IRendererCodeDomSerializer), typeof (System.ComponentModel.Design.Serialization.CodeDomSerializer))]
	public class CornerRenderer : IRenderer, IPdfSupport, ISerializable, ISerializeSupport
	{
		/// <summary>
		/// Last appearance passed to PaintCell; PaintCorner and PaintBackground overrides read it
		/// instead of taking it as a parameter.
		/// </summary>
		protected Appearance appearance;
		/// <summary>
		/// Insets in the order left, top, right, bottom, as read by GetGridLineBounds; created
		/// lazily by GridInsets.
		/// </summary>
		protected int[] gridLineInsets;
		public CornerRenderer () 
		{
		}
	
		/// <summary>
		/// Reads nothing, and GetObjectData writes nothing, so a binary round trip yields a
		/// renderer in its default state.
		/// </summary>
		protected CornerRenderer(SerializationInfo info, StreamingContext context)
		{
		}

		/// <summary>
		/// Any value not listed, such as General, falls back to Center.
		/// </summary>
		protected virtual HorizontalAlignment ToHorizontalAlignment(FarPoint.Win.Spread.CellHorizontalAlignment alignment)
		{
			switch (alignment)
			{
				case FarPoint.Win.Spread.CellHorizontalAlignment.Left:
					return HorizontalAlignment.Left;
				case FarPoint.Win.Spread.CellHorizontalAlignment.Center:
					return HorizontalAlignment.Center;
				case FarPoint.Win.Spread.CellHorizontalAlignment.Right:
					return HorizontalAlignment.Right;
				case FarPoint.Win.Spread.CellHorizontalAlignment.Justify:
					return HorizontalAlignment.Justify;
				case FarPoint.Win.Spread.CellHorizontalAlignment.Distributed:
					return HorizontalAlignment.Distributed;
				default:
					return HorizontalAlignment.Center;
			}
		}

		/// <summary>
		/// Any value not listed, such as General, falls back to Center.
		/// </summary>
		protected virtual VerticalAlignment ToVerticalAlignment(FarPoint.Win.Spread.CellVerticalAlignment alignment)
		{
			switch (alignment)
			{
				case FarPoint.Win.Spread.CellVerticalAlignment.Top:
					return VerticalAlignment.Top;
				case FarPoint.Win.Spread.CellVerticalAlignment.Center:
					return VerticalAlignment.Center;
				case FarPoint.Win.Spread.CellVerticalAlignment.Bottom:
					return VerticalAlignment.Bottom;
				case CellVerticalAlignment.Justify:
					return VerticalAlignment.Justify;
				case CellVerticalAlignment.Distributed:
					return VerticalAlignment.Distributed;
				default:
					return VerticalAlignment.Center;
			}
		}

		/// <summary>
		/// Combines the application's visual style state with the cell's own setting to decide
		/// whether themed drawing applies.
		/// </summary>
		private bool UsesVisualStyles(VisualStyles visualStyles)
		{
			bool b = false;
			b = VisualStyle.UseVisualStyles(Application.VisualStyleState, visualStyles);
			return b;
		}

		/// <summary>
		/// Empty size means the corner asks for no preferred size of its own.
		/// </summary>
		public Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor) { return Size.Empty; }

		public virtual void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			string s;
			if ( value != null )
				s = value.ToString();
			else
				s = "";
			// Saving state lets Restore at the end undo the clip set next, so later cells are not
			// clipped to this one.
			GraphicsState gs = g.Save();
			g.IntersectClip( r );
			Font f = appearance.Font;
			// The scaled font is a new object and is disposed after painting; the unscaled
			// appearance font is never disposed here.
			if ( zoomFactor != 1.0f )
				f = FontScaler.Scale(f, zoomFactor);
																   
			// Locked cells ignore the appearance colors and use the system Control and ControlDark
			// colors.
			Color backColor = !isLocked ? appearance.BackColor : SystemColors.Control;
			Color foreColor = !isLocked ? appearance.ForeColor : SystemColors.ControlDark;

			// A selection color replaces the current one only when it is set; an empty selection
			// color keeps the locked or normal color.
			if (isSelected)
			{
				if (!appearance.SelectionBackColor.IsEmpty)
					backColor = appearance.SelectionBackColor;
				if (!appearance.SelectionForeColor.IsEmpty)
					foreColor = appearance.SelectionForeColor;
			}
				
			// Must happen before PaintCorner, which dereferences this field.
			this.appearance = appearance;

			// paint string.
			TextOrientation to = TextOrientation.Auto;
			bool wrap = true;
			HotkeyPrefix hp = HotkeyPrefix.None;
			Rectangle rectText = new Rectangle(r.X, r.Y, r.Width, r.Height);
			if (UsesVisualStyles(appearance.VisualStyles))
				rectText.Inflate(-2, -2);
			// A zero or negative width skips everything, including the background fill.
			if (r.Width > 0)
				PaintCorner(g, r, backColor, foreColor, f, ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment), s, to, wrap, hp, StringTrimming.None, appearance.VisualStyles, appearance.MouseOver,appearance.RightToLeft,zoomFactor);
			
			g.Restore( gs );
			if ( zoomFactor != 1.0f )
			{
				f.Dispose();
				f = null;
			}
		}

		public virtual void PaintCorner(Graphics g, Rectangle r, Color backColor, Color foreColor, 
			Font f, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, 
			string s, TextOrientation textOrientation, bool wordWrap, HotkeyPrefix hotkeyPrefix,
			StringTrimming stringTrim, VisualStyles visualStyles, bool mouseOver , bool rightToLeft, float zoomFactor)
		{

			HotkeyPrefix hp = hotkeyPrefix;
			VisualStyles vs = visualStyles;
			
			// Background goes first so the text and shadow lines draw over it.
			Brush backBrush = new SolidBrush(backColor);
			g.FillRectangle(backBrush, r);
			backBrush.Dispose();

			if ( s != null && s.Length > 0 )
			{
				// Whatever vertical alignment was passed in, text here is drawn as Distributed.
				verticalAlignment = VerticalAlignment.Distributed;

				FarPoint.Win.Text.DrawTextArgs args = new FarPoint.Win.Text.DrawTextArgs(g, s, f, Color.Empty, r)
				{
					HorizontalAlignment = horizontalAlignment,
					VerticalAlignment = verticalAlignment,
					TextOrientation = textOrientation,
					WordWrap = wordWrap,
					HotkeyPrefix = hotkeyPrefix,
					RightToLeft = rightToLeft
				};

				// The measured size feeds the Center and Bottom vertical offsets below.
				Size s1 = Size.Ceiling( FarPoint.Win.Text.TextHelper.Measure(args) );
				// Trims 3 px from the right and bottom, the same width as the three shadow lines
				// drawn later.
				Rectangle rectText = new Rectangle( r.X, r.Y, r.Width-3, r.Height-3 );
				if ( verticalAlignment == VerticalAlignment.Center )
					rectText.Y += (r.Height - s1.Height)/2;
				else if ( verticalAlignment == VerticalAlignment.Bottom )
					rectText.Y += r.Height - s1.Height;
				if ( !appearance.CellPadding.IsEmpty )
					rectText = BaseCellType.ApplyCellPadding( appearance.CellPadding, rectText, zoomFactor);
				// The fore color is assigned only when padding leaves a non-empty rectangle;
				// otherwise args keep Color.Empty.
				if ( rectText != Rectangle.Empty )
					args.ForeColor = foreColor;

				args.Rectangle = rectText;
				// The text helper gets the full cell height even though the text rectangle may be
				// smaller.
				args.DrawRectHeight = r.Height;
				args.KeepNewline = true;
				FarPoint.Win.Text.TextHelper.Draw(args);
			}

			bool useXpStyles = this.UsesVisualStyles(vs);
			
			if (useXpStyles)
			{
				Pen ppLight = new Pen(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(System.Drawing.SystemColors.ControlLightLight) : System.Drawing.SystemColors.ControlLightLight);
				// Alphas 130, 90 and 50 make the outermost line darkest and each inner line
				// fainter.
				Color color1 = Color.FromArgb(130, System.Drawing.SystemColors.ControlDark);
				Pen ppDark1 = new Pen(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(color1) : color1);
				Color color2 = Color.FromArgb(90, System.Drawing.SystemColors.ControlDark);
				Pen ppDark2 = new Pen(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(color2) : color2);
				Color color3 = Color.FromArgb(50, System.Drawing.SystemColors.ControlDark);
				Pen ppDark3 = new Pen(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(color3) : color3);


				// For r = (0,0,40,20) the bottom lines run at y = 19, 18 and 17, reaching x = 39,
				// 38 and 37.
				g.DrawLine(ppDark1, r.X, r.Y + r.Height - 1, r.X + r.Width - 1, r.Y + r.Height - 1);
				g.DrawLine(ppDark2, r.X, r.Y + r.Height - 2, r.X + r.Width - 2, r.Y + r.Height - 2);
				g.DrawLine(ppDark3, r.X, r.Y + r.Height - 3, r.X + r.Width - 3, r.Y + r.Height - 3);

				// Same example: the side lines sit at x = 39, 38, 37 on the right, or x = 0, 1, 2
				// on the left when right to left.
				if (!rightToLeft)
				{
					g.DrawLine(ppDark1, r.X + r.Width - 1, r.Y, r.X + r.Width - 1, r.Y + r.Height - 1);
					g.DrawLine(ppDark2, r.X + r.Width - 2, r.Y, r.X + r.Width - 2, r.Y + r.Height - 2);
					g.DrawLine(ppDark3, r.X + r.Width - 3, r.Y, r.X + r.Width - 3, r.Y + r.Height - 3);
				}
				else
				{
					g.DrawLine(ppDark1, r.X, r.Y, r.X, r.Y + r.Height - 1);
					g.DrawLine(ppDark2, r.X + 1, r.Y, r.X + 1, r.Y + r.Height - 2);
					g.DrawLine(ppDark3, r.X + 2, r.Y, r.X + 2, r.Y + r.Height - 3);
				}

				ppLight.Dispose();
				ppDark2.Dispose();
				ppDark3.Dispose();
				ppDark1.Dispose();
			}

		}
		
		/// <summary>
		/// False here and in CanBeOverflown: corner text neither spills into neighbours nor
		/// receives theirs.
		/// </summary>
		public bool CanOverflow()
		{
			return false;
		}

		public bool CanBeOverflown()
		{
			return false;
		}

		public virtual void PaintCell(FarPoint.PDF.PdfGraphics g, RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			RectangleF bounds = r;
			// Right-to-left cells are painted with the screen renderer into a bitmap, which is
			// then drawn into the PDF.
			if (appearance.RightToLeft)
			{
				// The target rectangle is truncated to whole pixels, as is the bitmap size.
				Rectangle rect = new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);

				using (Bitmap b = new Bitmap((int)r.Width, (int)r.Height))
				{
					// Fixing the bitmap at 96 DPI keeps the DPI ratio computed below at 1 in the
					// usual case.
					b.SetResolution(96, 96);
					using (Graphics graphics = Graphics.FromImage(b))
					{
						// White fill gives the bitmap an opaque base before the cell paints over
						// it.
						graphics.FillRectangle(Brushes.White, 0, 0, (int)r.Width, (int)r.Height);
						if (SystemInformation.FontSmoothingType == 2)
						{
							graphics.SmoothingMode = SmoothingMode.AntiAlias;
							graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
						}
						// When GDI text rendering is on, this hint overrides the ClearType one set
						// just above.
						if (FarPoint.Win.Text.TextHelper.UseGDITextRendering)
							graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

						// When the ratio is not 1, appearance fonts are scaled by its inverse for
						// painting and the returned originals are restored at 244.
						float zoomfactor = graphics.DpiX / 96f;
						Font[] fonts = zoomfactor != 1 ? appearance.ScaleFontsBy(1 / zoomfactor) : null;
						// Passes the caller's zoomFactor, not the DPI ratio computed above.
						this.PaintCell(graphics, new Rectangle(0, 0, (int)r.Width, (int)r.Height), appearance, value, isSelected, isLocked, zoomFactor);
						if (fonts != null)
							appearance.SetFonts(fonts, true);
						g.DrawImage(b, rect);
					}
				}
			}
			else
			{
				// paint bg
				if (appearance.BackColor != Color.Empty)
				{
					// An empty BackColor skips the fill and leaves whatever is already beneath.
					DrawingHelper.FillSolidRectangle(g, bounds, appearance.BackColor);
				}
				if (value != null)
				{
					string str = value.ToString();
					// Null or empty text skips all text work, so only the background is drawn.
					if (str != null && str != string.Empty)
					{
						// prepare paint args. r could change.
						StringFormat sformat = CreateStringFormat(appearance.HorizontalAlignment, appearance.VerticalAlignment);

						// Wrapping is always on, clearing the NoWrap flag that CreateStringFormat
						// sets.
						bool wrap = true;
						if (wrap)
							sformat.FormatFlags &= ~StringFormatFlags.NoWrap;

						Font f = appearance.Font;
						if (zoomFactor != 1.0f)
							f = FontScaler.Scale(f, zoomFactor);
						// Rounding to whole pixels comes first so indent and padding work on
						// integer bounds.
						bounds = Rectangle.Round(bounds);
						bounds = ApplyTextIndent(appearance, bounds, zoomFactor);								
						if (!appearance.CellPadding.IsEmpty)
							bounds = BaseCellType.ApplyCellPadding(appearance.CellPadding, Rectangle.Round(bounds), zoomFactor);
						
						// If padding collapses the bounds to Rectangle.Empty, no text is drawn.
						if (bounds != Rectangle.Empty)
						{
							DrawingHelper.DrawWrappedText(g, str, f, sformat, appearance.ForeColor, bounds, HotkeyPrefix.None);
						}
					}
				}
			}
		}

		/// <summary>
		/// Example: indent 5 on (10,0,50,20) gives (15,0,45,20) for Left or General and
		/// (10,0,45,20) for Right; other alignments and indents of 0 or less are unchanged. The
		/// zoom argument is not applied to the indent.
		/// </summary>
		private RectangleF ApplyTextIndent(Appearance a, RectangleF b, float c)
		{
			RectangleF bounds = new RectangleF(b.X, b.Y, b.Width, b.Height);
			if (a != null && a.TextIndent > 0)
			{
				if (a.HorizontalAlignment == CellHorizontalAlignment.Right)
				{
					bounds.Width -= a.TextIndent;
				}
				else if (a.HorizontalAlignment == CellHorizontalAlignment.Left || a.HorizontalAlignment == CellHorizontalAlignment.General)
				{
					bounds.X += a.TextIndent;
					bounds.Width -= a.TextIndent;
				}
			}
			return bounds;
		}

		/// <summary>
		/// Starts with NoWrap set; General maps to Center on both axes, and alignments not listed
		/// keep the StringFormat default of Near.
		/// </summary>
		internal StringFormat CreateStringFormat(CellHorizontalAlignment a, CellVerticalAlignment b)
		{
			StringFormat sformat = new StringFormat();
			sformat.FormatFlags = StringFormatFlags.NoWrap;

			switch (a)
			{
				case CellHorizontalAlignment.Center:
				case CellHorizontalAlignment.General:
					sformat.Alignment = StringAlignment.Center;
					break;
				case CellHorizontalAlignment.Left:
					sformat.Alignment = StringAlignment.Near;
					break;
				case CellHorizontalAlignment.Right:
					sformat.Alignment = StringAlignment.Far;
					break;
			}
			switch (b)
			{
				case CellVerticalAlignment.Center:
				case CellVerticalAlignment.General:
					sformat.LineAlignment = StringAlignment.Center;
					break;
				case CellVerticalAlignment.Top:
					sformat.LineAlignment = StringAlignment.Near;
					break;
				case CellVerticalAlignment.Bottom:
					sformat.LineAlignment = StringAlignment.Far;
					break;
			}
			return sformat;
		}
		#region ISerializable Members

		/// <summary>
		/// Writes nothing; pairs with the serialization constructor, which reads nothing.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			
		}

		#endregion

		public override string ToString()
		{
			return "CornerRenderer";
		}

        #region ISerializeSupport
        /// <summary>
        /// Writes no XML yet reports success, as Deserialize does.
        /// </summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            return true;
        }

        public virtual bool Deserialize(XmlNodeReader r)
        {
            return true;
        }
        #endregion

        // method for overriding to have maps grid lines different than header grid lines
        internal virtual Rectangle GetGridLineBounds(Rectangle a, bool b)
        {
            int[] c = this.GridInsets;
            Rectangle r = a;
            if (c != null)
            {
                int n1 = c[0];
                int n2 = c[1];
                int n3 = c[2];
                int n4 = c[3];
                r.Offset(b ? n3 : n1, n2);
                r.Width -= n1 + n3;
                r.Height -= n2 + n4;
            }
            return r;
        }
        // uses the grid line inset property to store the cell inset for painting grid lines
        // spread sets these values depending on whether grid lines are shown in header space
        internal virtual int[] GridInsets
        {
            get
            {
                // Default insets keep one pixel at the right and bottom. The same array is
                // returned on each call, so callers that write into it change it for this
                // renderer.
                if (this.gridLineInsets == null)
                {
                    this.gridLineInsets = new int[4];
                    this.gridLineInsets[0] = 0;
                    this.gridLineInsets[1] = 0;
                    this.gridLineInsets[2] = 1;
                    this.gridLineInsets[3] = 1;
                }
                return this.gridLineInsets;
            }
        }

	}

}
