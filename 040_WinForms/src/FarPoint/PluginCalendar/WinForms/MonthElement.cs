/*
 * Implements a month picker element. It keeps a month number from 1 to 12 and shows that month's
 * name, taken from a per-element table or a shared default table, unless the text was set
 * directly. The month changes through scroll buttons, which repeat while the left button stays
 * down, or through a 4 by 3 pop-up grid opened by the drop button. Changes go through
 * FireMonthChangingNotify, which asks each registered IMonthChangingNotify target and, on a
 * nonzero answer, restores the month saved in _tempMonth; accepted changes are passed on to
 * IMonthChangedNotify targets. When the parent is a VelnoRex, its default font and colours are
 * lent to the element only while it paints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Threading;
using System.Collections;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.SuperEdit;

namespace FarPoint.PluginCalendar.WinForms
{
	[ToolboxItem(false)]
	public class MonthElement : ElementWithButtons
	{
		/// <summary>
		/// Per-element month names at indices 0 to 11; a null entry falls back to the same index of
		/// monthDefaultNames.
		/// </summary>
		string[] monthNames;
		/// <summary>
		/// Static, so every MonthElement shares it; Reset replaces it with the regional month
		/// names, which then apply to all instances.
		/// </summary>
		static string[] monthDefaultNames = new string[] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
		/// <summary>
		/// Holds the current month number, 1 to 12.
		/// </summary>
		int text;
		ArrayList changingNotifyMonthElements;
		ArrayList changedNotifyMonthElements;

		public delegate int monthChangingDelegate(object monthElement, int month, int prevMonth);
		public delegate void monthChangedDelegate(object monthElement, int month, int prevMonth);


		/// <summary>
		/// Month before the latest change. It is passed as prevMonth to notify targets and restored
		/// when a target vetoes; Reset sets it to -1.
		/// </summary>
		int _tempMonth;
		Form dropDownMonths;
		/// <summary>
		/// Tracks whether the pop-up grid is open; OnDropMouseDown shows or hides the list based on
		/// it.
		/// </summary>
		internal bool isListOpen;
		/// <summary>
		/// True once Text was set to a non-null value; while it is true, month changes leave the
		/// shown text alone.
		/// </summary>
		bool overrideText;
		ButtonElement dropDownClickedElement;
		bool _backColorIsCustom;
		bool _foreColorIsCustom;
		ElementStyle dropDownItemStyle;

		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="T:Calendar.MonthElement"]/*'/>
		/// <overload>Initializes a new instance of the MonthElement class.</overload>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.#ctor"]/*'/>
		public MonthElement() : base()
		{
		}

		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.#ctor(System.Int32,System.String)"]/*'/>
		internal MonthElement(int month, string text) : this()
		{
			this.Month = month;
			this.Text = text;
		}

		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.#ctor(System.Int32)"]/*'/>
		internal MonthElement(int month)
		: this()
		{
			this.Month = month;
		}

		internal MonthElement(object rhs)
			: base(rhs)
		{
			if (rhs is MonthElement)
			{
				MonthElement m = (MonthElement)rhs;
				// monthNames is copied before Month, so the text picked here comes from the
				// copied name table.
				monthNames = (string[])m.monthNames.Clone();
				this.Month = m.Month;
				// Text counts as an override only if it differs from the month number, the default
				// name and the copied custom name. For example, month 3 with text "3" is treated
				// as generated text, so later month changes will replace it.
				if (m.Month.ToString() != m.Text &&
					MonthElement.monthDefaultNames[m.Month - 1] != m.Text &&
					this.monthNames[m.Month - 1] != m.Text)
				{
					this.overrideText = true;
					base.Text = m.Text;
				}
				else
					this.overrideText = false;
				this._backColorIsCustom = m._backColorIsCustom;
				this._foreColorIsCustom = m._foreColorIsCustom;
				// Notify targets are merged without duplicates, so the copy reports to the same
				// targets as the source.
				if (changingNotifyMonthElements == null)
					this.changingNotifyMonthElements = new ArrayList();
				foreach (IMonthChangingNotify ccn in m.MonthChangingNotifyList)
				{
					if (!changingNotifyMonthElements.Contains(ccn))
						this.changingNotifyMonthElements.Add(ccn);
				}

				if (changedNotifyMonthElements == null)
					this.changedNotifyMonthElements = new ArrayList();
				foreach (IMonthChangedNotify n in m.MonthChangedNotifyList)
				{
					if (!changedNotifyMonthElements.Contains(n))
						this.changedNotifyMonthElements.Add(n);
				}
			}

		}

		public override void Reset()
		{
			base.Reset ();
			MonthElement.monthDefaultNames = RegionalSettings.DefaultSettings.MonthNames;
			// monthNames is rebuilt before Month is assigned because the Month setter reads it.
			this.monthNames = new string[12];
			this.Month = DateTime.Today.Month;
			this.dropDownItemStyle = new ElementStyle();
			this.dropDownMonths = null;
			this.isListOpen = false;
			this._tempMonth = -1;
			this.overrideText = false;
			this.dropDownClickedElement = null;
			this._backColorIsCustom = false;
			this._foreColorIsCustom = false;

			this.changingNotifyMonthElements = new ArrayList();
			this.changedNotifyMonthElements = new ArrayList();
		}


		/// <summary>
		/// Gets or sets the month (1 to 12) shown by the element.
		/// </summary>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="P:Calendar.MonthElement.Month"]/*'/>

		public virtual int Month
		{
			get
			{
				return this.text;
			}
			set
			{
				// Values outside 1 to 12, and the current value, are ignored, so no notification
				// fires for them.
				if (value >= 1 && value <= 12 && this.text != value)
				{
					// The old month is saved first so FireMonthChangingNotify can pass it as
					// prevMonth and restore it on a veto.
					this._tempMonth = this.text;
					this.text = value;
					if (!this.overrideText)
					{
						// Custom name when one is set, otherwise the default name; for example,
						// month 2 with monthNames[1] null shows monthDefaultNames[1].
						if (this.monthNames[this.text - 1] == null)
							this.TextPriv = MonthElement.monthDefaultNames[this.text - 1];
						else
							this.TextPriv = this.monthNames[this.text - 1];
						overrideText = false;
					}
					FireMonthChangingNotify();
				}
			}
		}

		/// <summary>
		/// Same update as Month, but it neither saves _tempMonth nor notifies. The veto rollback
		/// and the scroll and pop-up paths use it and fire notifications themselves.
		/// </summary>
		protected virtual int MonthPriv
		{
			get
			{
				return this.text;
			}
			set
			{
				if (value >= 1 && value <= 12 && this.text != value)
				{
					this.text = value;
					if (!this.overrideText)
					{
						if (this.monthNames[this.text - 1] == null)
							this.TextPriv = MonthElement.monthDefaultNames[this.text - 1];
						else
							this.TextPriv = this.monthNames[this.text - 1];
						overrideText = false;
					}
				}
			}
		}

		/// <summary>
		/// Changes the month without notifications and without touching _tempMonth, using the same
		/// range and text rules as MonthPriv.
		/// </summary>
		internal void ApplyMonthSilently(int month)
		{
			if (month >= 1 && month <= 12 && this.text != month)
			{
				this.text = month;
				if (!this.overrideText)
				{
					if (this.monthNames[this.text - 1] == null)
						this.TextPriv = MonthElement.monthDefaultNames[this.text - 1];
					else
						this.TextPriv = this.monthNames[this.text - 1];
					overrideText = false;
				}
			}
		}

		/// <summary>
		/// Left empty so the element's own state never toggles; button states are toggled in
		/// OnDropClick instead.
		/// </summary>
		public override void ToggleState()
		{
		}

		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.GetMonthName(System.Int32)"]/*'/>

		public virtual string GetMonthName(int index)
		{
			string p;

			// Returns the custom name for an index from 1 to 12, else the default name, and null
			// for any other index.
			if (index >= 1 && index <= 12)
			{
				if ((p = this.monthNames[index - 1]) != null)
					return (p);
				else
					return (MonthElement.monthDefaultNames[index - 1]);

			}
			return (null);
		}

		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.SetMonthName(System.Int32,System.String)"]/*'/>

		public virtual void SetMonthName(int index, string name)
		{
			if (index >= 1 && index <= 12)
			{
				// After this, the shown text is refreshed only when index is the current month and
				// Text has not been overridden.
				this.monthNames[index - 1] = name;
				if (!this.overrideText)
				{
					if (index == this.text)
					{
						this.TextPriv = name;
						this.Update();
					}
				}
			}
			else if (index == -1)
			{
				// Index -1 clears every custom name; other out-of-range indices are ignored.
				for (int i = 0; i < 12; i++)
					this.monthNames[i] = null;
				this.Update();
			}
		}

		/// <summary>
		/// Declared without override, so it hides the base Text for callers typed as MonthElement.
		/// A non-null value becomes fixed text that month changes no longer replace; null goes back
		/// to showing the month name.
		/// </summary>
		public string Text
		{
			get { return base.Text; }
			set
			{
				if (value != null)
				{
					base.Text = value;
					this.overrideText = true;
				}
				else
				{
					if (this.monthNames[this.text - 1] == null)
						base.Text = MonthElement.monthDefaultNames[this.text - 1];
					else
						base.Text = this.monthNames[this.text - 1];
					overrideText = false;
				}
				this.Update();
			}
		}

		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.GetDropDownItemStyle"]/*'/>
		public virtual ElementStyle GetDropDownItemStyle()
		{
			return dropDownItemStyle;
		}

		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="P:Calendar.MonthElement.ButtonStyle"]/*'/>
		public override ElementWithButtonsStyle ButtonStyle
		{
			get
			{
				return base.ButtonStyle;
			}
			set
			{
				// Custom is rejected silently, leaving the current style.
				if (value == ElementWithButtonsStyle.Custom)
					return;
				base.ButtonStyle = value;
			}
		}

		/// <summary>
		/// Resets the value of the BackColor to its default value
		/// </summary>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.ResetBackColor"]/*'/>

		public override void ResetBackColor()
		{
			base.ResetBackColor();
			this._backColorIsCustom = false;
		}

		/// <summary>
		/// Gets or sets the background color for the element.
		/// </summary>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.BackColor"]/*'/>

		public override Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				// Any assignment, even of the current colour, marks the colour as custom, so the
				// parent's default no longer replaces it while painting; ResetBackColor clears the
				// mark.
				base.BackColor = value;
				this._backColorIsCustom = true;
			}
		}

		/// <summary>
		/// Resets the value of the ForeColor to its default value
		/// </summary>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.ResetForeColor"]/*'/>

		public override void ResetForeColor()
		{
			base.ResetForeColor();
			this._foreColorIsCustom = false;
		}

		/// <summary>
		/// Gets or sets the foreground color for the element.
		/// </summary>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.ForeColor"]/*'/>
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set
			{
				// Same rule as BackColor, applied to the parent's default text colour.
				base.ForeColor = value;
				this._foreColorIsCustom = true;
			}
		}

		/// <summary>
		/// Shows or hides the drop-down list of months.
		/// </summary>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.ShowList(System.Boolean)"]/*'/>

		protected void ShowList(bool bShow)
		{

			if (!bShow)
			{
				// Hiding only closes the form; the reference stays and is replaced on the next
				// show.
				if (dropDownMonths != null)
					dropDownMonths.Close();
				this.isListOpen = false;
				return;
			}
			// Size limits start at half the working area of the screen that holds the parent.
			Rectangle desktop = Screen.GetWorkingArea(this.Parent);
			int width = desktop.Width / 2;
			int height = desktop.Height / 2;
			int maxW = 0;
			int maxH = 0;
			int index = 0;
			float size = 0;
			float maxSize = 0;
			SizeF s; Font f;

			// Font priority is the drop-down item style, then the parent's default element font,
			// then the element's own font.
			if (this.dropDownItemStyle.IsFontSet())
				f = this.dropDownItemStyle.Font;
			else
			{
				if (this.Parent != null && this.Parent is VelnoRex)
				{
					f = (((VelnoRex)Parent).DefaultElementFont == null) ? this.GetFont() : ((VelnoRex)Parent).DefaultElementFont;
				}
				else
					f = this.GetFont();
			}
			Graphics g = Graphics.FromHwnd(this.Parent.Handle);

			for (int i = 0; i < 12; i++)
			{
				// Measures the default names, which are also the texts the grid shows, rather than
				// any custom names.
				s = g.MeasureString(MonthElement.monthDefaultNames[i], f);
				if (IsTouchStatus)
				{
					// In touch mode the measurement uses the font scaled by TouchDropDownScale.
					using (Font f1 = new Font(f.FontFamily, f.Size * this.TouchDropDownScale, f.Style))
					{
						s = g.MeasureString(MonthElement.monthDefaultNames[i], f1);
					}
				}

				if (s.Height > maxH)
					maxH = (int)s.Height;
				if (s.Width > maxW)
				{
					maxW = (int)s.Width;
					// index remembers the widest name for the font-shrinking loop below.
					index = i;
				}
			}
			// Each size is rounded up to an even number and 4 pixels of padding are added; for
			// example, a 57 by 15 measurement becomes a 62 by 20 cell.
			maxH = ((maxH % 2) == 1 ? maxH + 1 : maxH) + 4;
			maxW = ((maxW % 2) == 1 ? maxW + 1 : maxW) + 4;
			// If a cell would pass a third of the height limit or a quarter of the width limit,
			// the widest name is re-measured with fonts of 1, 2, 3 points and so on until one no
			// longer fits. The cell size is taken from the last trial that fit.
			if (maxH > (height / 3) || maxW > (width / 4))
			{
				bool done = false;
				while (!done)
				{
					s = g.MeasureString(MonthElement.monthDefaultNames[index], new Font(f.FontFamily, size + 1));
					if (s.Width > (height / 3) || s.Height > (width / 4))
					{
						done = true;
					}
					else
					{
						maxH = (((int)s.Height) % 2) == 1 ? ((int)s.Height) + 1 : ((int)s.Height);
						maxH += 4;
						maxW = (((int)s.Width) % 2) == 1 ? ((int)s.Width) + 1 : ((int)s.Width);
						maxW += 4;
						maxSize = size;
						size += 1;
					}

				}
			}

			// The grid is 4 columns by 3 rows of equal cells; for example, 62 by 20 cells give a
			// 248 by 60 pop-up.
			height = maxH * 3;
			width = maxW * 4;

			g.Dispose();

			int maxPopWidth = width / 4;
			int maxPopHeight = height / 3;

			// The pop-up's right edge lines up with the element's right edge, just below it, with
			// X clamped to at least 0.
			Rectangle rect = Parent.RectangleToScreen(this.Rectangle);

			this.isListOpen = true;


			dropDownMonths = new Form();
			dropDownMonths.FormBorderStyle = FormBorderStyle.None;
			dropDownMonths.MaximizeBox = false;
			dropDownMonths.MinimizeBox = false;
			dropDownMonths.ControlBox = false;
			dropDownMonths.ShowInTaskbar = false;
			dropDownMonths.StartPosition = FormStartPosition.Manual;
			dropDownMonths.DesktopLocation = new Point(Math.Max(0, rect.X + rect.Width - width), rect.Y + rect.Height);

			for (int i = 0; i < 12; i++)
			{
				ElementControl c = new ElementControl();
				// Name carries the month number 1 to 12, which OnDDMonthApply parses back.
				c.Name = (i + 1).ToString();
				c.Text = MonthElement.monthDefaultNames[i];
				// size stays 0 when no shrinking happened or the first trial already failed; the
				// measured font is then used, otherwise a font of maxSize points.
				if (size == 0)
					c.Font = f;
				else
				{
					c.Font = new Font(f.FontFamily, maxSize);
				}
				c.Border = new BevelBorder(BevelBorderType.Raised,
					SystemColors.ControlLightLight,
					SystemColors.ControlDark, 1);

				c.SetElementStyle(this.dropDownItemStyle);
				// The current month is drawn inverted so it stands out.
				if ((i + 1) == this.text)
					c.SetState(ElementState.Inverted);

				c.Parent = dropDownMonths;
				c.Visible = true;
				c.Size = new Size(maxPopWidth, maxPopHeight);
				// Cell i sits at column i % 4 and row i / 4; for example, October (i = 9) lands in
				// column 1, row 2.
				c.Location = new Point((i % 4) * maxPopWidth, (i / 4) * maxPopHeight);

				c.MouseUp += new MouseEventHandler(this.OnDDMonthApply);
				c.KeyDown += new KeyEventHandler(this.OnDDMonthKeyDown);
				dropDownMonths.Controls.Add(c);
			}
			dropDownMonths.KeyDown += new KeyEventHandler(this.OnDDMonthKeyDown);

			// Equal minimum and maximum sizes fix the pop-up's size.
			dropDownMonths.Size = new Size(width, height);
			dropDownMonths.MaximumSize = new Size(width, height);
			dropDownMonths.MinimumSize = new Size(width, height);
			// Losing focus closes the pop-up through m_CalLostFocus.
			dropDownMonths.LostFocus += new EventHandler(m_CalLostFocus);
			dropDownMonths.Show(this.Parent);
		}

		private void m_CalLostFocus(object sender, EventArgs e)
		{
			if (dropDownMonths != null)
			{
				dropDownMonths.Close();
				dropDownMonths.Dispose();

				// If the pointer is over the drop button, isListOpen stays true, so the mouse-down
				// that took focus away toggles the list closed instead of reopening it.
				if (dropDown != null)
				{
					Point p = this.Parent.PointToClient(Control.MousePosition);
					bool isPoint = dropDown.Rectangle.Contains(p);

					if (isPoint == false)
					{
						isListOpen = false;
					}
				}
				// Raised whether or not a month was picked.
				if (this.Parent != null && this.Parent is VelnoRex)
					((VelnoRex)this.Parent).RaiseElementDropListClosed();
			}
		}

		protected override void PaintBackColor(Graphics g, Rectangle r)
		{
			// The parent's default back colour is lent only for this paint and BACK_COLOR_DEFAULT
			// is restored afterwards, so the element's stored colour and custom flag stay
			// unchanged.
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

		protected override void PaintText(Graphics g, Rectangle rText)
		{
			if (!ElementWindowless.UsingTextRenderer)
			{
				// Without TextRenderer the text box grows by one pixel on each side and moves up
				// one; for example, 40 by 20 at (0, 0) becomes 42 by 22 at (-1, -2).
				if (!rText.Size.IsEmpty)
				{
					rText.Inflate(1, 1);
					rText.Offset(0, -1);
				}
			}
			base.PaintText(g, rText);
		}

		protected override void PaintTextAndPicture(Graphics g, Rectangle r)
		{
			if (this.Parent is VelnoRex)
			{
				bool changeFont = false;
				bool changeFore = false;
				// The parent's font is lent only when the element has none of its own, and its
				// fore colour only when no custom colour was set; both are undone after painting.
				if (((VelnoRex)Parent).DefaultElementFont != null && this.Font == null)
				{
					this.FontPriv = ((VelnoRex)Parent).DefaultElementFont;
					changeFont = true;
				}
				if (((VelnoRex)Parent).DefaultElementForeColor != Color.Empty && !this._foreColorIsCustom)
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
			else
				base.PaintTextAndPicture(g, r);
		}

		protected virtual void OnDDMonthKeyDown(object sender, KeyEventArgs e)
		{
			// Escape closes the pop-up without changing the month.
			if (e.KeyCode == Keys.Escape)
				this.ShowList(false);
		}

		protected virtual void OnDDMonthApply(object sender, MouseEventArgs e)
		{
			// Falls back to today's month when the sender is not an IElement.
			int selIndex = DateTime.Today.Month;
			if (sender != null && sender is IElement)
				selIndex = Convert.ToInt32(((IElement)sender).Name);
			this.ShowList(false);
			// The month is set through MonthPriv and then notified. A veto restores _tempMonth,
			// which still holds the month from the last accepted notification.
			if (selIndex != this.MonthPriv)
			{
				this.MonthPriv = selIndex;
				FireMonthChangingNotify();
			}
		}

		protected override void OnDropDoubleClick(object sender, EventArgs e)
		{
			// A double click on the drop button is treated as a single click.
			OnDropClick(sender, e);
		}

		protected override void OnDropMouseDown(object sender, MouseEventArgs e)
		{
			// Each press on the enabled, visible drop button opens the grid if it is closed and
			// closes it if it is open.
			if (dropDown.Equals(sender) && dropDown.Visible && dropDown.Enabled)
			{
				this.ShowList(!isListOpen);
			}
			base.OnDropMouseDown(sender, e);
		}

		protected override void OnDropClick(object sender, EventArgs e)
		{
			base.OnDropClick(sender, e);
			if (sender is ButtonElement)
				this.dropDownClickedElement = (ButtonElement)sender;
			// The clicked button's state is toggled and redrawn, then the reference is cleared for
			// the next click.
			if (dropDownClickedElement != null)
			{
				dropDownClickedElement.ToggleState();
				dropDownClickedElement.Update();

				this.dropDownClickedElement = null;
			}
		}

		/// <summary>
		/// Returns the live list, so callers that change it change who is notified.
		/// </summary>
		public virtual ArrayList MonthChangingNotifyList
		{
			get { return this.changingNotifyMonthElements; }
		}


		public virtual ArrayList MonthChangedNotifyList
		{
			get { return this.changedNotifyMonthElements; }
		}

		protected override void OnScrollDoubleClick(Object sender, EventArgs e)
		{
			// A double click on a scroll button is handled as a single click.
			OnScrollClick(sender, e);
		}
		/// <summary>
		/// Steps the month by one and notifies, repeating while the left button stays down. The
		/// first step waits up to 4 polls of 100 ms (about 400 ms) before repeating, and later
		/// steps wait one poll. MonthPriv rejects 0 and 13, so the month stops at 1 or 12 instead
		/// of wrapping, though the notification still fires.
		/// </summary>
		void m_IncDecMonth(bool flagInc)
		{
			const int scrollCount = 4;
			bool buttonsDown = true;
			int iScrollCount = scrollCount;
			do
			{
				// Saved before each step so a veto restores the month shown before that step.
				this._tempMonth = this.Month;
				if (flagInc == true)
					MonthPriv++;
				else
					MonthPriv--;

				FireMonthChangingNotify();

				// MouseButtons works on Windows XP but on Windows 98, it doesn't work 
				if (Environment.OSVersion.Platform != PlatformID.Win32Windows || Environment.OSVersion.Version.Minor == 90)
				{
					for (int i = 0; i < iScrollCount; i++)
					{
						if (Control.MouseButtons == MouseButtons.Left)
						{
							// wait for 100 ms
							Thread.Sleep(100);

							if (Control.MouseButtons == MouseButtons.Left)
								continue;
						}

						// exit loop on first event of non-left mouse button 
						// or final event of left mouse button
						buttonsDown = false;
						break;
					}
				}
				else
					buttonsDown = false;

				// after entry 2, use regular shift
				iScrollCount = 1;
			} while (buttonsDown);
		}

		protected void ScrollUpProc()
		{
			this.m_IncDecMonth(true);
		}

		protected void ScrollDownProc()
		{
			this.m_IncDecMonth(false);
		}

		/// <summary>
		/// Only the left button steps the month. Where the button state is polled, stepping runs on
		/// a new thread so this handler returns while the loop polls; on the Win32Windows platform
		/// other than minor version 90, it steps once inline.
		/// </summary>
		protected override void OnScrollMouseDown(object sender, MouseEventArgs e)
		{
			base.OnScrollMouseDown(sender, e);
			if (sender is ButtonElement)
				this.dropDownClickedElement = (ButtonElement)sender;
			if (e.Button == MouseButtons.Left)
			{
				if (Environment.OSVersion.Platform == PlatformID.Win32Windows && Environment.OSVersion.Version.Minor != 90)
				{
					if (scrollUp.Equals(sender) && scrollUp.Visible && scrollUp.Enabled)
					{
						this.m_IncDecMonth(true);
						return;
					}

					if (scrollDown.Equals(sender) && scrollDown.Visible && scrollDown.Enabled)
					{
						this.m_IncDecMonth(false);
						return;
					}
				}
				else
				{
					Thread newThread;

					if (scrollUp.Equals(sender) && scrollUp.Visible && scrollUp.Enabled)
					{
						newThread = new Thread(new ThreadStart(ScrollUpProc));
						newThread.Start();
						return;
					}

					if (scrollDown.Equals(sender) && scrollDown.Visible && scrollDown.Enabled)
					{
						newThread = new Thread(new ThreadStart(ScrollDownProc));
						newThread.Start();
						return;
					}
				}

			}
		}

		/// <summary>
		/// Clones the element.
		/// </summary>
		/// <include file='ReferenceXML/EditingShortcutReference.xml' path='Schema/element/MyReference/member[@name="DoGetClone"]/*'/>
		public override object Clone()
		{
			return new MonthElement(this);
		}

		/// <summary>
		/// Adds a target that is notified when the month is changing.
		/// <para>Also, see RemoveMonthChangingNotify.</para>
		/// </summary>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.AddMonthChangingNotify(Calendar.MonthElement.monthChangingDelegate)"]/*'/>

		public void AddMonthChangingNotify(IMonthChangingNotify target)
		{
			if (changingNotifyMonthElements == null)
				this.changingNotifyMonthElements = new ArrayList();

			changingNotifyMonthElements.Add(target);
		}

		/// <summary>
		/// Adds a target that is notified when the month has changed.
		/// <para>Also, see RemoveMonthChangedNotify.</para>
		/// </summary>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.AddMonthChangedNotify(Calendar.MonthElement.monthChangedDelegate)"]/*'/>

		public void AddMonthChangedNotify(IMonthChangedNotify target)
		{
			if (changedNotifyMonthElements == null)
				this.changedNotifyMonthElements = new ArrayList();
			changedNotifyMonthElements.Add(target);
		}

		/// <summary>
		/// Removes a target from the list of targets notified when the month is changing.
		/// Also, see AddMonthChangingNotify.
		/// </summary>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.RemoveMonthChangingNotify(Calendar.MonthElement.monthChangingDelegate)"]/*'/>

		public void RemoveMonthChangingNotify(IMonthChangingNotify target)
		{
			this.changingNotifyMonthElements.Remove(target);
		}

		/// <summary>
		/// Removes a target from the list of targets notified when the month has changed.
		/// Also, see AddMonthChangedNotify.
		/// </summary>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.RemoveMonthChangedNotify(Calendar.MonthElement.monthChangedDelegate)"]/*'/>

		public void RemoveMonthChangedNotify(IMonthChangedNotify target)
		{
			changedNotifyMonthElements.Remove(target);
		}
		/// <summary>
		/// Arguments are the element, the new month and _tempMonth. A target whose
		/// ISynchronizeInvoke reports InvokeRequired is called synchronously on its own thread and
		/// its status returned at once; otherwise the target is invoked directly and the last
		/// status is returned.
		/// </summary>
		int InvokeMonthChangingDelegate(Delegate obj)
		{
			int eventStatus = 0;
			object[] args = new object[] { this, this.Month, this._tempMonth };


			// Get the individual invocation targets
			foreach (Delegate dele in obj.GetInvocationList())
			{
				// Check whether the target of the delegate implements ISynchronizeInvoke 
				if (dele.Target is ISynchronizeInvoke)
				{
					ISynchronizeInvoke syncer = (ISynchronizeInvoke)dele.Target;

					// Check whether the target will be invoking on a foreign thread
					if (syncer.InvokeRequired)
					{
						// If so, make a synchronous call...

						eventStatus = (int)syncer.Invoke(dele, args);
						return eventStatus;
					}
				}
				// If the InvokeRequired property returned false (no foreign thread), make a direct callback
				eventStatus = (int)dele.DynamicInvoke(args);
			}
			return eventStatus;

		}
		/// <summary>
		/// Same dispatch as the changing path, but a cross-thread target is called with
		/// BeginInvoke, so this method does not wait for it.
		/// </summary>
		void InvokeMonthChangedDelegate(Delegate obj)
		{
			object[] args = new object[] { this, this.Month, this._tempMonth };


			// Get the individual invocation targets
			foreach (Delegate dele in obj.GetInvocationList())
			{
				// Check whether the target of the delegate implements ISynchronizeInvoke 
				if (dele.Target is ISynchronizeInvoke)
				{
					ISynchronizeInvoke syncer = (ISynchronizeInvoke)dele.Target;

					// Check whether the target will be invoking on a foreign thread
					if (syncer.InvokeRequired)
					{
						// If so, make an asynchronous call
						syncer.BeginInvoke(dele, args);
						return;
					}
				}

				// If the InvokeRequired property returned false (no foreign thread), make a direct callback
				dele.DynamicInvoke(args);
			}
			return;
		}
		/// <summary>
		/// Used to notify all hooked up targets that the month is changing.
		/// </summary>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.FireMonthChangingNotify"]/*'/>

		public void FireMonthChangingNotify()
		{
			// Targets are asked in list order. The first nonzero status restores _tempMonth
			// through MonthPriv, without further notification, and stops. Each target that returns
			// 0 is followed by a full round of changed notifications, so with two changing targets
			// the changed targets hear twice, and with none they hear nothing.
			int eventstatus = 0;

			if (changingNotifyMonthElements != null)
			{
				foreach (IMonthChangingNotify obj in this.changingNotifyMonthElements)
				{
					Delegate mcd = new monthChangingDelegate(obj.MonthChangingNotify);
					eventstatus = InvokeMonthChangingDelegate(mcd);
					if (eventstatus != 0)
					{
						MonthPriv = _tempMonth;
						return;
					}

					FireMonthChangedNotify();
				}
			}

			// Only after acceptance does _tempMonth catch up to the current month, becoming the
			// rollback point for the next change.
			this._tempMonth = this.Month;
		}

		/// <summary>
		/// Used to notify all hooked up targets that the month has changed.
		/// </summary>
		/// <include file='ReferenceXML/Month.xml' path='doc/element[@name="M:Calendar.MonthElement.FireMonthChangedNotify"]/*'/>

		public void FireMonthChangedNotify()
		{
			// Every changed target is told, in list order, with no way to refuse.
			if (changedNotifyMonthElements != null)
			{
				foreach (IMonthChangedNotify obj in this.changedNotifyMonthElements)
				{
					Delegate mcd = new monthChangedDelegate(obj.MonthChangedNotify);
					InvokeMonthChangedDelegate(mcd);
				}
			}
		}
	}
}
