/*
 * Hosts a MonthCalendar above OK and Cancel buttons in a fixed-border form used as a date
 * sub-editor; the date lives only in the calendar's SelectionStart. SetValue parses a value and
 * clamps it into the calendar, GetValue reads the selection back, and the host listens for
 * ValueChanged and CloseUp. An OK click, Space on OK or a double-click on the calendar raises
 * ValueChanged and then CloseUp; a Cancel click, Space on Cancel or Escape raises only CloseUp.
 * Layout is computed in the constructor from the calendar's preferred size and redone whenever the
 * calendar's visibility changes, undoing the DPI factor that ScaleControl records. Captions,
 * format, format info and default date persist through XML and runtime serialization.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// This class is for internal use only.
	/// </summary>
	[
	Serializable(), 
	DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, Version=19.0.4800.2026, Culture=neutral, PublicKeyToken=a5fa960294d899e7", 
	 "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), 
	TypeConverter(typeof(global::MonthCalendarConverter))
	]
	public class SpreadMonthCalendar : Form, ISubEditor, ICloneable, ISerializeSupport, ISerializable
	{
		/// <summary>
		/// Raised before CloseUp whenever the pick is confirmed, so listeners read the value while
		/// the form is still up.
		/// </summary>
		public event EventHandler ValueChanged;
		/// <summary>
		/// Raised on every way of closing, confirmed or not; on the button paths, DialogResult
		/// tells OK from Cancel.
		/// </summary>
		public event EventHandler CloseUp;

		private MonthCalendar calendar;
		private FpButton okButton;
		private FpButton cancelButton;

		/// <summary>
		/// Takes the OK and Cancel captions from SpreadResources, a new DateTimeFormatInfo whose
		/// week starts on Sunday, a long date pattern, and the current time as the default.
		/// </summary>
		public SpreadMonthCalendar() : this(SpreadResources.ResourceManager.GetString("RalraNo.OK"), SpreadResources.ResourceManager.GetString("RalraNo.Cancel"), new DateTimeFormatInfo(), "dddd, MMMM dd yyyy", DateTime.Now)
		{
		}

		/// <summary>
		/// Records the horizontal scaling factor, for example 1.5 when the 96 DPI layout runs at
		/// 144 DPI, so OnCalendarVisibleChanged can divide the calendar's size back by it.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			this.scaleFactor = factor.Width;
			base.ScaleControl(factor, specified);
		}

        /// <summary>
        /// Calendar size that all layout derives from: first a 180 by 180 proposal, then the
        /// calendar's preferred size, and later its real size after each visibility change.
        /// </summary>
        private Size calendarSize = new Size(180, 180);

		private float scaleFactor = 1f;

        /// <summary>
        /// KeyPreview lets OnFormKeyUp see keys before the focused child does. The first-day
        /// mapping falls back to Sunday, as DateTimeInfo's setter does, and layout stays suspended
        /// while the controls are added.
        /// </summary>
        public SpreadMonthCalendar(string okText, string cancelText, DateTimeFormatInfo info, string calFormat, DateTime dateDefault)
		{
			this.okText = okText;
			this.cancelText = cancelText;
			this.dateTimeInfo = info;
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			ControlBox = false;
			this.calendar = new MonthCalendar();
			this.okButton = new FpButton();
			this.cancelButton = new FpButton();
			KeyPreview = true;
			this.KeyUp += OnFormKeyUp;
			this.calendarFormat = calFormat;
			this.dateDefault = dateDefault;
			SuspendLayout();
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
            switch (info.FirstDayOfWeek)
            {
                case DayOfWeek.Monday:
                    calendar.FirstDayOfWeek = Day.Monday;
                    break;
                case DayOfWeek.Tuesday:
                    calendar.FirstDayOfWeek = Day.Tuesday;
                    break;
                case DayOfWeek.Wednesday:
                    calendar.FirstDayOfWeek = Day.Wednesday;
                    break;
                case DayOfWeek.Thursday:
                    calendar.FirstDayOfWeek = Day.Thursday;
                    break;
                case DayOfWeek.Friday:
                    calendar.FirstDayOfWeek = Day.Friday;
                    break;
                case DayOfWeek.Saturday:
                    calendar.FirstDayOfWeek = Day.Saturday;
                    break;
                case DayOfWeek.Sunday:
                    calendar.FirstDayOfWeek = Day.Sunday;
                    break;
                default:
                    calendar.FirstDayOfWeek = Day.Sunday;
                    break;
            }
			this.calendar.Location = new Point(0, 0);
			this.calendar.MaxSelectionCount = 1;
			this.calendarSize = this.calendar.GetPreferredSize(this.calendarSize);
			// Centres each 50-pixel button in its half of the calendar width plus 2. For a width
			// of 180, half is 91, x is (91 - 50) / 2 = 20 and x2 is 91 + 20 = 111; both buttons
			// sit 5 pixels below the calendar.
			int x = ((this.calendarSize.Width + 2) / 2 - 50) / 2;
			int x2 = (this.calendarSize.Width + 2) / 2 + x;
			this.okButton.Location = new Point(x, this.calendarSize.Height + 5);
			this.okButton.Size = new Size(50, 22);
			this.cancelButton.Location = new Point(x2, this.calendarSize.Height + 5);
			this.cancelButton.Size = new Size(50, 22);
			this.cancelButton.Text = cancelText;
			this.okButton.Text = okText;
			Controls.Add(this.calendar);
			Controls.Add(this.okButton);
			Controls.Add(this.cancelButton);
			// Makes the form route Enter and Escape to these two buttons.
			AcceptButton = this.okButton;
			CancelButton = this.cancelButton;
			this.calendar.DateChanged += OnCalendarDateChanged;
			this.calendar.MouseDown += OnCalendarMouseDown;
			// Raises MinDate for a JapaneseCalendar, so no date before the earliest one that
			// calendar supports is offered.
			if (this.dateTimeInfo.Calendar is JapaneseCalendar)
			{
				this.calendar.MinDate = new DateTime(1868, 9, 8);
			}
			this.okButton.Click += OnOkClick;
			this.cancelButton.Click += OnCancelClick;
			this.cancelButton.KeyUp += OnCancelKeyUp;
			this.okButton.KeyUp += OnOkKeyUp;
			// Gives the strip behind the buttons the calendar's background.
			this.BackColor = this.calendar.BackColor;
			// Each show or hide of the calendar reruns the layout at its actual size.
			this.calendar.VisibleChanged += new EventHandler(this.OnCalendarVisibleChanged);
			ResumeLayout();
		}

        /// <summary>
        /// Divides the calendar's real size by scaleFactor and assigns it back, then reads it again
        /// because the control may settle on another size; a 270 by 240 calendar at factor 1.5
        /// becomes 180 by 160 before that re-read. The buttons are centred in each half using the
        /// Cancel button's width and placed 15 pixels below the calendar. The client area then
        /// holds them with 5 pixels to spare underneath.
        /// </summary>
        private void OnCalendarVisibleChanged(object sender, EventArgs args)
        {
            this.calendarSize = this.calendar.Size;
            this.calendarSize = new Size((int)(this.calendarSize.Width / this.scaleFactor), (int)(this.calendarSize.Height / this.scaleFactor));
            this.calendar.Size = this.calendarSize;
            this.calendarSize = this.calendar.Size;
            int num = ((this.calendarSize.Width + 2) / 2 - this.cancelButton.Width) / 2;
            int num2 = (this.calendarSize.Width + 2) / 2 + num;
            this.okButton.Location = new Point(num, this.calendar.Location.Y + this.calendarSize.Height + 15);
            this.cancelButton.Location = new Point(num2, this.calendar.Location.Y + this.calendarSize.Height + 15);
            ClientSize = new Size(this.calendarSize.Width, this.calendarSize.Height + this.okButton.Height + 20);
        }

        /// <summary>
        /// Date that SetValue falls back to for null or empty input.
        /// </summary>
        public DateTime DateDefault
		{
			get
			{
				return dateDefault;
			}
			set
			{
				this.dateDefault = value;
			}
		}

		/// <summary>
		/// Re-derives the calendar's first day of week and the Japanese MinDate; any other calendar
		/// leaves MinDate unchanged.
		/// </summary>
		public DateTimeFormatInfo DateTimeInfo
		{
			get
			{
				return dateTimeInfo;
			}
			set
			{
				this.dateTimeInfo = value;
                switch (this.dateTimeInfo.FirstDayOfWeek)
                {
                    case DayOfWeek.Monday:
                        calendar.FirstDayOfWeek = Day.Monday;
                        break;
                    case DayOfWeek.Tuesday:
                        calendar.FirstDayOfWeek = Day.Tuesday;
                        break;
                    case DayOfWeek.Wednesday:
                        calendar.FirstDayOfWeek = Day.Wednesday;
                        break;
                    case DayOfWeek.Thursday:
                        calendar.FirstDayOfWeek = Day.Thursday;
                        break;
                    case DayOfWeek.Friday:
                        calendar.FirstDayOfWeek = Day.Friday;
                        break;
                    case DayOfWeek.Saturday:
                        calendar.FirstDayOfWeek = Day.Saturday;
                        break;
                    case DayOfWeek.Sunday:
                        calendar.FirstDayOfWeek = Day.Sunday;
                        break;
                    default:
                        calendar.FirstDayOfWeek = Day.Sunday;
                        break;
                }
                if (this.dateTimeInfo.Calendar is JapaneseCalendar)
				{
					this.calendar.MinDate = new DateTime(1868, 9, 8);
				}
			}
		}

		/// <summary>
		/// Updates the OK button's caption at once, along with the stored text.
		/// </summary>
		public string OkText
		{
			get
			{
				return okText;
			}
			set
			{
				this.okText = value;
				this.okButton.Text = value;
			}
		}

		/// <summary>
		/// Updates the Cancel button's caption at once, along with the stored text.
		/// </summary>
		public string CancelText
		{
			get
			{
				return this.cancelText;
			}
			set
			{
				this.cancelText = value;
				this.cancelButton.Text = value;
			}
		}

		/// <summary>
		/// Starts from the default captions and settings, then copies the source's values through
		/// the setters so the captions and the first day of week take effect; the format info
		/// instance is shared.
		/// </summary>
		public SpreadMonthCalendar(SpreadMonthCalendar source) : this()
		{
			OkText = source.OkText;
			CancelText = source.CancelText;
			CalendarFormat = source.CalendarFormat;
			DateTimeInfo = source.DateTimeInfo;
			DateDefault = source.DateDefault;
		}

		/// <summary>
		/// Rebuilds the form from the stored fields through the main constructor, sharing the
		/// format info; limits set with SetMinDate or SetMaxDate and the current selection are not
		/// copied.
		/// </summary>
		public virtual object Clone()
		{
			return new SpreadMonthCalendar(this.okText, this.cancelText, this.dateTimeInfo, this.calendarFormat, this.dateDefault);
		}

		/// <summary>
		/// A double-click anywhere on the calendar confirms the current selection with ValueChanged
		/// and then CloseUp, leaving DialogResult as it is.
		/// </summary>
		private void OnCalendarMouseDown(object sender, MouseEventArgs args)
		{
			if (args.Clicks == 2)
			{
				if (ValueChanged != null)
               		ValueChanged(this, EventArgs.Empty);
				if (CloseUp != null)
                    CloseUp(this, EventArgs.Empty);
			}
		}

		private void OnCalendarDateChanged(object sender, DateRangeEventArgs args)
		{
		}

		/// <summary>
		/// Space released on the Cancel button cancels the same way a click does.
		/// </summary>
		private void OnCancelKeyUp(object sender, KeyEventArgs args)
		{
            if (args.KeyCode == Keys.Space)
            {
				this.DialogResult = DialogResult.Cancel;
                if (CloseUp != null)
                    CloseUp(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Space released on the OK button confirms the same way a click does.
		/// </summary>
		private void OnOkKeyUp(object sender, KeyEventArgs args)
		{
            if (args.KeyCode == Keys.Space)
            {
				DialogResult = DialogResult.OK;
				if (ValueChanged != null)
               		ValueChanged(this, EventArgs.Empty);
			    if (CloseUp != null)
                    CloseUp(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Escape anywhere closes without confirming. With the calendar focused, Ctrl+Left and
		/// Ctrl+Right move the selection by a month, and Page Up and Page Down move it by a year.
		/// The Ctrl test needs Control alone, so Ctrl+Shift does nothing.
		/// </summary>
		private void OnFormKeyUp(object sender, KeyEventArgs args)
		{
            if (args.KeyCode == Keys.Escape)
            {
				if (CloseUp != null)
					CloseUp(this, EventArgs.Empty);
			}
			else
			{
				if (ActiveControl == calendar)
				{
					DateTime selectionStart = this.calendar.SelectionStart;
                    switch (args.KeyData & Keys.KeyCode)
                    {
                        case Keys.Left:
                            if (ModifierKeys == Keys.Control)
                            {
                                // AddMonths(-1) would throw in January of year 1, so that case
                                // clamps to DateTime.MinValue instead.
                                if (selectionStart.Year == 1 && selectionStart.Month == 1)
                                {
                                    selectionStart = DateTime.MinValue;
                                }
                                else
                                {
                                    selectionStart = selectionStart.AddMonths(-1);
                                }
                            }
                            break;
                        case Keys.Right:
                            if (ModifierKeys == Keys.Control)
                            {
                                // Likewise, December of year 9999 clamps to DateTime.MaxValue
                                // instead of throwing.
                                if (selectionStart.Year == 9999 && selectionStart.Month == 12)
                                {
                                    selectionStart = DateTime.MaxValue;
                                }
                                else
                                {
                                    selectionStart = selectionStart.AddMonths(1);
                                }
                            }
                            break;
                        case Keys.Prior:
                            {
                                // Year 1 is left unchanged so AddYears stays in range.
                                if (selectionStart.Year != 1)
                                {
                                    selectionStart = selectionStart.AddYears(-1);
                                }
                            }
                            break;
                        case Keys.Next:
                            // Year 9999 is left unchanged so AddYears stays in range.
                            if (selectionStart.Year != 9999)
                            {
                                selectionStart = selectionStart.AddYears(1);
                            }
                            break;
                    }
					// Runs for every key, so a key with no case re-sets the date the calendar
					// already shows.
					calendar.SetDate(selectionStart);
				}
			}
		}

		/// <summary>
		/// Confirms by setting DialogResult to OK, then raises ValueChanged before CloseUp.
		/// </summary>
		private void OnOkClick(object sender, EventArgs args)
		{
			DialogResult = DialogResult.OK;
			if (ValueChanged != null)
               ValueChanged(this, EventArgs.Empty);
			if (CloseUp != null)
                CloseUp(this, EventArgs.Empty);
		}

		/// <summary>
		/// Cancels by setting DialogResult to Cancel and raising only CloseUp.
		/// </summary>
		private void OnCancelClick(object sender, EventArgs args)
		{
			this.DialogResult = DialogResult.Cancel;
			if (this.CloseUp != null)
			{
                CloseUp(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets both buttons' Value to 0, then centres the preferred size on the working area of
		/// the screen that holds rect; rect only chooses the screen. A 1920 by 1040 working area at
		/// the origin and a 182 by 215 form give X = 960 - 91 = 869 and Y = 520 - 107 = 413.
		/// </summary>
		public Point GetLocation(Rectangle rect)
		{
			this.okButton.Value = 0;
			this.cancelButton.Value = 0;
			Point result = new Point(0);
			Size preferredSize = GetPreferredSize();
			Rectangle workingArea = Screen.FromRectangle(rect).WorkingArea;
			result.Y = workingArea.Y + workingArea.Height / 2 - preferredSize.Height / 2;
			result.X = workingArea.X + workingArea.Width / 2 - preferredSize.Width / 2;
			return result;
		}

		/// <summary>
		/// Stored, cloned and persisted with the other settings.
		/// </summary>
		public string CalendarFormat
		{
			get
			{
				return calendarFormat;
			}
			set
			{
				this.calendarFormat = value;
			}
		}

		/// <summary>
		/// Sets the calendar's lower limit, which SetValue clamps against.
		/// </summary>
		public void SetMinDate(DateTime dt)
		{
			this.calendar.MinDate = dt;
		}

		/// <summary>
		/// Sets the calendar's upper limit, which SetValue clamps against.
		/// </summary>
		public void SetMaxDate(DateTime dt)
		{
			this.calendar.MaxDate = dt;
		}

		public Control GetSubEditorControl()
		{
			return this;
		}

		/// <summary>
		/// Reads the live selection, so a date the user changed counts even before OK.
		/// </summary>
		public object GetValue()
		{
			return calendar.SelectionStart;
		}

		/// <summary>
		/// A DateTime is used as is. Other non-empty text is parsed with the current culture, and
		/// any parse failure becomes an ArgumentException that the outer catch replaces with
		/// DateTime.Now. Null or empty input gives DateDefault.
		/// </summary>
		public void SetValue(object value)
		{
			DateTime t;
			if (value is DateTime)
			{
				t = (DateTime)value;
			}
			else if (value != null && value.ToString().Length != 0)
			{
				try
				{
					try
					{
						t = DateTime.Parse(value.ToString(), CultureInfo.CurrentCulture);
					}
					catch
					{
						throw new ArgumentException();
					}
				}
				catch (ArgumentException)
				{
					t = DateTime.Now;
				}
			}
			else
			{
				t = this.dateDefault;
			}
            // Clamps into the calendar's limits: a date past MaxDate gives the day before MaxDate,
            // or DateTime.MinValue when MaxDate equals it; a date before MinDate gives MinDate.
            if (DateTime.Compare(t, calendar.MaxDate) > 0)
			{
				if (DateTime.Compare(DateTime.MinValue, calendar.MaxDate) != 0)
				{
                    t = calendar.MaxDate.AddDays(-1.0);
				}
				else
				{
					t = DateTime.MinValue;
				}
			}
            else if (DateTime.Compare(calendar.MinDate, t) > 0)
			{
                t = calendar.MinDate;
			}
            calendar.SetDate(t);
		}

		/// <summary>
		/// Adds 2 to the calendar width and 35 to its height for the button row, so a 180 by 180
		/// calendar gives 182 by 215.
		/// </summary>
		public Size GetPreferredSize()
		{
			return new Size(this.calendarSize.Width + 2, this.calendarSize.Height + 35);
		}

		/// <summary>
		/// Writes captions, format and format info before DateDefault, which goes out as
		/// invariant-culture text; Deserialize returns at the end of DateDefault, so it must stay
		/// last.
		/// </summary>
		public virtual bool Serialize(XmlTextWriter w)
		{
			w.WriteElementString("OKText", okText);
			w.WriteElementString("CancelText", cancelText);
			w.WriteElementString("CalFormat", calendarFormat);
			Serializer.SerializeObject(dateTimeInfo, "DateTimeFormatInfo", w);
			w.WriteElementString("DateDefault", dateDefault.ToString(CultureInfo.InvariantCulture));
			return true;
		}

		/// <summary>
		/// Walks nodes until the DateDefault end element or the end of input, applying each known
		/// element through its property setter so captions and first day of week take effect; an
		/// empty element leaves everything as it is.
		/// </summary>
		public virtual bool Deserialize(XmlNodeReader r)
		{
			bool readNext = true;
			bool inDateDefault = false;
			if (r.IsEmptyElement)
			{
				return true;
			}
			while (true)
			{
				if (readNext)
				{
					if (!r.Read())
					{
						return true;
					}
				}
				else
				{
					readNext = true;
				}
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						if (r.Name.Equals("OKText"))
						{
							OkText = Serializer.DeserializeString(r);
						}
						else if (r.Name.Equals("CancelText"))
						{
							CancelText = Serializer.DeserializeString(r);
						}
						else if (r.Name.Equals("CalFormat"))
						{
							CalendarFormat = Serializer.DeserializeString(r);
						}
						else if (r.Name.Equals("DateTimeFormatInfo"))
						{
							DateTimeInfo = (DateTimeFormatInfo)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(DateTimeFormatInfo));
							// The nested deserializer has already moved the reader on, so the next
							// pass handles the current node instead of reading past it.
							readNext = false;
						}
						else if (r.Name.Equals("DateDefault"))
						{
							inDateDefault = true;
						}
						break;
					case XmlNodeType.Text:
						if (inDateDefault)
						{
							// Only text inside DateDefault is parsed, using the invariant culture
							// it was written with.
							DateDefault = DateTime.Parse(r.Value, CultureInfo.InvariantCulture);
						}
						break;
					case XmlNodeType.EndElement:
						if (inDateDefault && r.Name.Equals("DateDefault"))
						{
							return true;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Stores the five settings under the same names the XML form uses.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("OKText", okText);
			info.AddValue("CancelText", cancelText);
			info.AddValue("CalFormat", calendarFormat);
			info.AddValue("DateTimeFormatInfo", dateTimeInfo);
			info.AddValue("DateDefault", dateDefault);
		}

		/// <summary>
		/// Runs the parameterless constructor, then overwrites the five fields directly from the
		/// stored values.
		/// </summary>
		public SpreadMonthCalendar(SerializationInfo info, StreamingContext context) : this()
		{
			this.okText = (String)info.GetValue("OKText", typeof(String));
			this.cancelText = (String)info.GetValue("CancelText", typeof(String));
			this.calendarFormat = (String)info.GetValue("CalFormat", typeof(String));
			this.dateTimeInfo = (DateTimeFormatInfo)info.GetValue("DateTimeFormatInfo", typeof(DateTimeFormatInfo));
			this.dateDefault = (DateTime)info.GetValue("DateDefault", typeof(DateTime));
		}

		private String okText;

		private String cancelText;

		private DateTimeFormatInfo dateTimeInfo;

		private String calendarFormat;

		private DateTime dateDefault;
	}
}
