using System;
using System.Drawing;
using FarPoint.Win;

namespace FarPoint.PluginCalendar.WinForms
{
	/// <include file='ReferenceXML/CustomDayElement.xml' path='doc/element[@name="T:FarPoint.Win.Spread.CellType.EditingDayElement"]/*'/>
	public class DayElement : ElementWindowless
	{
		int day;
		bool _backColorIsCustom;
		bool _foreColorIsCustom;

		/// <include file='ReferenceXML/CustomDayElement.xml' path='doc/element[@name="M:Calendar.DayElement.#ctor"]/*'/>
		/// <overload>Initializes a new instance of the DayElement class.</overload>
		public DayElement()
			: base()
		{
			Border = new FarPoint.Win.BevelBorder(BevelBorderType.Raised, SystemColors.ControlLightLight,
				SystemColors.ControlDark, 1);
			this.day = 1;
		}

		internal DayElement(string text, int day)
			: this()
		{
			this.Name = day.ToString();
			this.Text = text;
			this.day = day;
		}

		internal DayElement(int day)
			: this(day.ToString(), day)
		{
		}

		internal DayElement(object rhs)
			: base(rhs)
		{
			// Copies the day number and the custom colour flags; the name and text come from the
			// base copy.
			if (rhs != null && rhs is DayElement)
			{
				this.day = ((DayElement)rhs).Day;
				this._backColorIsCustom = ((DayElement)rhs)._backColorIsCustom;
				this._foreColorIsCustom = ((DayElement)rhs)._foreColorIsCustom;
			}
		}

		/// <summary>
		/// Gets the day of the month shown by the element.
		/// </summary>
		/// <include file='ReferenceXML/CustomDayElement.xml' path='doc/element[@name="P:Calendar.DayElement.Day"]/*'/>

		public virtual int Day
		{
			get
			{
				return this.day;
			}
		}
		/// <summary>
		/// Resets the value of the BackColor to its default value
		/// </summary>
		/// <include file='ReferenceXML/CustomDayElement.xml' path='doc/element[@name="M:Calendar.DayElement.ResetBackColor"]/*'/>

		public override void ResetBackColor()
		{
			base.ResetBackColor();
			this._backColorIsCustom = false;
		}

		/// <summary>
		/// Gets or sets the background color for the element.
		/// </summary>
		/// <include file='ReferenceXML/CustomDayElement.xml' path='doc/element[@name="M:Calendar.DayElement.BackColor"]/*'/>

		public override Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				base.BackColor = value;
				this._backColorIsCustom = true;
			}
		}

		/// <summary>
		/// Resets the value of the ForeColor to its default value
		/// </summary>
		/// <include file='ReferenceXML/CustomDayElement.xml' path='doc/element[@name="M:Calendar.DayElement.ResetForeColor"]/*'/>

		public override void ResetForeColor()
		{
			base.ResetForeColor();
			this._foreColorIsCustom = false;
		}

		/// <summary>
		/// Gets or sets the foreground color for the element.
		/// </summary>
		/// <include file='ReferenceXML/CustomDayElement.xml' path='doc/element[@name="M:Calendar.DayElement.ForeColor"]/*'/>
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
		/// Clones the element.
		/// </summary>
		/// <include file='ReferenceXML/CustomDayElement.xml' path='doc/element[@name="DoGetClone"]/*'/>
		public override object Clone()
		{
			return new DayElement(this);
		}

		/// <summary>
		/// If the day is not selected, it is repainted.
		/// </summary>
		///
		/// <include file='ReferenceXML/CustomDayElement.xml' path='doc/element[@name="M:Calendar.DayElement.Refresh"]/*'/>

		public override void Refresh()
		{
			if (this.Parent != null && this.Parent is VelnoRex)
			{
				// A selected day is not repainted here, so its selection painting is kept.
				if (!((VelnoRex)Parent).IsDaySelected(this))
					base.Refresh();
			}
			else
				base.Refresh();
		}

		/// <summary>
		/// Ignores the mouse-up event.
		/// </summary>
		/// <param name="e">A Mouse Event Arguments object.</param>
		/// <include file='ReferenceXML/CustomDayElement.xml' path='doc/element[@name="M:Calendar.DayElement.OnMouseUp(MouseEventArgs)"]/*'/>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
		}
		/// <summary>
		/// Gets an <see cref="FarPoint.Win.ElementStyle"/> object that represents the default element style, which gets assigned to any new elements.
		/// </summary>
		/// <returns>An <see cref="FarPoint.Win.ElementStyle"/> object that represents the default element style.</returns>
		/// <include file='ReferenceXML/CustomDayElement.xml' path='doc/element[@name="M:Calendar.DayElement.GetDefaultElementStyle"]/*'/>
		public static FarPoint.Win.ElementStyle GetDefaultElementStyle()
		{
			// Builds a temporary cell so the style returned includes the constructor's raised
			// bevel border.
			DayElement dele = new DayElement();
			return dele.GetElementStyle();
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
			bool changeFont = false;
			bool changeFore = false;
			// Like the other paint overrides this uses the calendar defaults only when the cell has
			// an VelnoRex parent.
			if (this.Parent is VelnoRex && ((VelnoRex)Parent).DefaultElementFont != null && this.Font == null)
			{
				this.FontPriv = ((VelnoRex)Parent).DefaultElementFont;
				changeFont = true;
			}
			if (this.Parent is VelnoRex && ((VelnoRex)Parent).DefaultElementForeColor != Color.Empty && !_foreColorIsCustom)
			{
				this.ForeColorPriv = ((VelnoRex)Parent).DefaultElementForeColor;
				changeFore = true;
			}

			base.PaintTextAndPicture(g, r);

			if (changeFore)
				this.ForeColorPriv = FORE_COLOR_DEFAULT;
			if (changeFont)
				this.FontPriv = null;
		}

		protected override void PaintFocusRectangle(Graphics g, Rectangle r)
		{
			if (this.Parent is VelnoRex)
			{
				// Uses the calendar's focus rectangle setting for this paint, then restores the
				// element's own value.
				if (((VelnoRex)Parent).DrawFocusRectangle != DrawFocusRectangle.None)
				{
					FarPoint.Win.DrawFocusRectangle saveDrawFocus = DrawFocusRectangle;

					this.DrawFocusRectanglePriv = ((VelnoRex)Parent).DrawFocusRectangle;

					base.PaintFocusRectangle(g, r);

					this.DrawFocusRectanglePriv = saveDrawFocus;
				}
				else
					base.PaintFocusRectangle(g, r);
			}
			else
				base.PaintFocusRectangle(g, r);
		}

		
		protected override void OnGotFocus(EventArgs e)
		{
			try
			{
				base.OnGotFocus(e);
			}
			catch (NoFocusChangeException)
			{}
		}

	}
}
