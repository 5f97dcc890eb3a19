/*
 * Draws a single row of seven day names, split from a '|' separated Text and rotated so the
 * columns start at FirstDayOfWeek. Colours and font follow the same custom-flag rules as the other
 * calendar elements: a VelnoRex parent's defaults apply unless the element has its own. The
 * element cannot be selected and draws no focus rectangle.
 */
using System;
using System.Globalization;
using System.Drawing;
using FarPoint.Win;
using FarPoint.Win.SuperEdit;	

namespace FarPoint.PluginCalendar.WinForms
{

	public class WeekdaysElement : ElementWindowless
	{
		/// <summary>
		/// Starts from the current culture's first day; ResetFirstDayOfWeek restores it.
		/// </summary>
		DayOfWeek firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
		bool _backColorIsCustom;
		bool _foreColorIsCustom;

		public WeekdaysElement()
		{
			Selectable = false;
			Border = new FarPoint.Win.EmptyBorder();

			// Seven regional abbreviations joined with '|', in the order PaintTextAndPicture
			// indexes with DayOfWeek values.
			Text =
				RegionalSettings.DefaultSettings.AbbreviatedDayNames[0] + "|" +
				RegionalSettings.DefaultSettings.AbbreviatedDayNames[1] + "|" +
				RegionalSettings.DefaultSettings.AbbreviatedDayNames[2] + "|" +
				RegionalSettings.DefaultSettings.AbbreviatedDayNames[3] + "|" +
				RegionalSettings.DefaultSettings.AbbreviatedDayNames[4] + "|" +
				RegionalSettings.DefaultSettings.AbbreviatedDayNames[5] + "|" +
				RegionalSettings.DefaultSettings.AbbreviatedDayNames[6];
		}

		internal WeekdaysElement(string text)
			: this()
		{
			this.Text = text;
		}

		internal WeekdaysElement(object rhs)
			: base(rhs)
		{
			WeekdaysElement src = rhs as WeekdaysElement;
			if (src != null)
			{
				this.firstDayOfWeek = src.firstDayOfWeek;
				this._backColorIsCustom = src._backColorIsCustom;
				this._foreColorIsCustom = src._foreColorIsCustom;
			}
		}

		/// <summary>
		/// Gets or sets the font used to draw the day names.
		/// </summary>
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				// Raises OnFontChanged explicitly after the base assignment.
				this.OnFontChanged(new EventArgs());
			}
		}
		/// <summary>
		/// Resets the value of the BackColor to its default value
		/// </summary>
		public override void ResetBackColor()
		{
			base.ResetBackColor();
			this._backColorIsCustom = false;
		}

		/// <summary>
		/// Gets or sets the background color for the element.
		/// </summary>

		public override Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				base.BackColor = value;
				// Marks the colour as custom, so the parent's default back colour is no longer
				// lent while painting.
				this._backColorIsCustom = true;
			}
		}

		/// <summary>
		/// Resets the value of the ForeColor to its default value
		/// </summary>
		public override void ResetForeColor()
		{
			base.ResetForeColor();
			this._foreColorIsCustom = false;
		}

		/// <summary>
		/// Gets or sets the foreground color for the element.
		/// </summary>
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set
			{
				base.ForeColor = value;
				this._foreColorIsCustom = true;
			}
		}

		/// <summary>
		/// Gets or sets the day shown first in the row.
		/// </summary>

		public virtual DayOfWeek FirstDayOfWeek
		{
			get
			{
				return firstDayOfWeek;
			}
			set
			{
				// Reduced modulo 7; for example, 8 becomes Monday (1).
				firstDayOfWeek = (DayOfWeek)((int)value % 7);
			}
		}

		public virtual void ResetFirstDayOfWeek()
		{
			firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
		}

		protected override void PaintBackColor(Graphics g, Rectangle r)
		{
			if (this.Parent is VelnoRex)
			{
				bool changeBack = false;
				if (((VelnoRex)Parent).DefaultElementBackColor != Color.Empty && !_backColorIsCustom)
				{
					this.BackColorPriv = ((VelnoRex)Parent).DefaultElementBackColor;
					changeBack = true;
				}

				base.PaintBackColor(g, r);

				if (changeBack)
					this.BackColorPriv = BACK_COLOR_DEFAULT;
			}
			else
				base.PaintBackColor(g, r);
		}

		protected override void PaintTextAndPicture(Graphics g, Rectangle r)
		{
			// Replaces the base text-and-picture drawing: only text is drawn, and nothing at all
			// when Text is null.
			if (this.TextPriv != null)
			{
				Font f;
				// Font priority is the element's own font, then the parent's default element font,
				// then the WinForms default font.
				if (FontPriv == null)
				{
					if (this.Parent is VelnoRex &&
						((VelnoRex)Parent).DefaultElementFont != null)
					{
						f = ((VelnoRex)Parent).DefaultElementFont;
					}
					else
						f = System.Windows.Forms.Control.DefaultFont;
				}
				else
					f = FontPriv;

				Color foreColor;
				if (!this._foreColorIsCustom)
				{
					if (this.Parent is VelnoRex &&
						((VelnoRex)Parent).DefaultElementForeColor != Color.Empty)
					{
						foreColor = ((VelnoRex)Parent).DefaultElementForeColor;
					}
					else
						foreColor = ElementWindowless.FORE_COLOR_DEFAULT;
				}
				else
					foreColor = ForeColorPriv;

				SolidBrush b = new SolidBrush(foreColor);
				// Each column is a seventh of the width, rounded down; for example, 100 pixels
				// give 14-pixel columns and leave 2 pixels unused on the right.
				Rectangle rText = new Rectangle(r.X, r.Y, r.Width / 7, r.Height);

				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				format.FormatFlags = StringFormatFlags.NoWrap;

				for (int i = 0; i < 7; i++)
				{
					char[] sep = new char[] { '|' };
					string[] texts = this.TextPriv.Split(sep, 7);
					// Column i shows entry (i + FirstDayOfWeek) % 7; with Monday (1), column 0
					// shows entry 1 and column 6 shows entry 0.
					g.DrawString(texts[(i + (int)firstDayOfWeek) % 7], f, b, rText, format);
					rText.X += rText.Width;
				}
				b.Dispose();
				format.Dispose();
			}
		}

		/// <summary>
		/// Left empty, so no focus rectangle is ever drawn.
		/// </summary>
		protected override void PaintFocusRectangle(Graphics g, Rectangle r)
		{
		}

		public override object Clone()
		{
			return new WeekdaysElement(this);
		}

	}
}
