/*
 * Shows a date-picker form: a 200x200 calendar control with OK, Today and Cancel buttons below it,
 * exposed to callers through ISubEditor. The constructor keeps the name arrays and format
 * settings, applies the styling options, and wires every calendar, button and key event. SetValue
 * clamps the incoming date into the calendar's DateMin..DateMax range, and GetValue returns the
 * calendar's CurrentDate. Navigation handlers keep the day within the new month's length, put the
 * localized names back into formatInfo, and retitle the form through FormatDate. OK raises
 * ValueChanged then CloseUp, while Cancel and Escape raise only CloseUp.
 */
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

[Serializable]
internal class CalendarDialog : Form, ISubEditor
{
	private FarPoint.PluginCalendar.WinForms.VelnoRex calendar;
	private FpButton okButton;
	private FpButton cancelButton;
	private FpButton todayButton;
	private string[] dayNames;
	private string[] monthNames;
	private string[] abbreviatedDayNames;
	private string[] abbreviatedMonthNames;
	private string okText;
	private string cancelText;
	private string todayText;
	private DateTimeFormatInfo formatInfo;
	private string displayFormat;
	private DateTime defaultDate;
	/// <summary>
	/// yearChanging and monthChanging are set by the calendar's Changing events and cleared by the
	/// Changed handlers. When both are set, OnMonthChanged clears both and skips its own date
	/// update.
	/// </summary>
	private bool yearChanging;
	private bool monthChanging;

	public event EventHandler ValueChanged;

	public event EventHandler CloseUp;

	public CalendarDialog(string[] dayNames, string[] monthNames, string[] abbreviatedDayNames, string[] abbreviatedMonthNames, string okText, string cancelText, string todayText, DateTimeFormatInfo formatInfo, VisualStyles visualStyles, string displayFormat, DateTime defaultDate, Color elementBackColor, Color elementForeColor, Font elementFont, FarPoint.PluginCalendar.WinForms.WeekdayDock weekdayDock, int weekdayHeaderHeight, Color weekdayBackColor, Color weekdayForeColor, Font weekdayFont, FarPoint.PluginCalendar.WinForms.HeaderDock yearDock, int yearHeaderHeight, FarPoint.PluginCalendar.WinForms.HeaderStyle yearHeaderStyle, Color yearBackColor, Color yearForeColor, Font yearFont, FarPoint.PluginCalendar.WinForms.HeaderDock monthDock, int monthHeaderHeight, FarPoint.PluginCalendar.WinForms.HeaderStyle monthHeaderStyle, Color monthBackColor, Color monthForeColor, Font monthFont, bool showSurroundingDays, Color surroundingDaysForeColor, FarPoint.PluginCalendar.WinForms.SingleLineHeader singleLineHeader)
	{
		SuspendLayout();
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		// A name array is kept only if it has at least 7 day names or 12 month names. A null or
		// shorter array becomes null, so ApplyLocalizedNames leaves that part of formatInfo alone.
		// For example, a 6-entry day array is dropped.
		this.dayNames = ((dayNames != null && dayNames.Length > 6) ? dayNames : null);
		this.monthNames = ((monthNames != null && monthNames.Length > 11) ? monthNames : null);
		this.abbreviatedDayNames = ((abbreviatedDayNames != null && abbreviatedDayNames.Length > 6) ? abbreviatedDayNames : null);
		this.abbreviatedMonthNames = ((abbreviatedMonthNames != null && abbreviatedMonthNames.Length > 11) ? abbreviatedMonthNames : null);
		this.okText = okText;
		this.cancelText = cancelText;
		this.todayText = todayText;
		this.formatInfo = formatInfo;
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.ControlBox = false;
		calendar = new FarPoint.PluginCalendar.WinForms.VelnoRex();
		okButton = new FpButton();
		cancelButton = new FpButton();
		todayButton = new FpButton();
		base.KeyPreview = true;
		base.KeyUp += OnFormKeyUp;
		okButton.VisualStyles = visualStyles;
		cancelButton.VisualStyles = visualStyles;
		todayButton.VisualStyles = visualStyles;
		calendar.GetMonthElement().VisualStyles = visualStyles;
		calendar.GetYearElement().VisualStyles = visualStyles;
		this.displayFormat = displayFormat;
		this.defaultDate = defaultDate;
		// formatInfo is dereferenced here and again in FormatDate, so the constructor needs a
		// non-null formatInfo.
		calendar.FirstDayOfWeek = formatInfo.FirstDayOfWeek;
		calendar.MultiSelect = false;
		calendar.Location = new Point(0, 0);
		calendar.Size = new Size(200, 200);
		// The grid header gets the abbreviated day names, checked against the same 7-entry
		// minimum. Month names come from the already-filtered field.
		calendar.DayNames = ((abbreviatedDayNames != null && abbreviatedDayNames.Length > 6) ? abbreviatedDayNames : null);
		calendar.MonthNames = this.monthNames;
		// The buttons sit in one row at y=205 under the calendar: OK at x=5, Today at x=70, Cancel
		// at x=135, each 60 wide. The row spans x=5..195, inside the calendar's width of 200.
		okButton.Location = new Point(5, 205);
		okButton.Size = new Size(60, 22);
		cancelButton.Location = new Point(135, 205);
		cancelButton.Size = new Size(60, 22);
		todayButton.Location = new Point(70, 205);
		todayButton.Size = new Size(60, 22);
		cancelButton.Text = cancelText;
		okButton.Text = okText;
		todayButton.Text = todayText;
		todayButton.ForeColor = Color.Red;
		base.Controls.Add(calendar);
		base.Controls.Add(okButton);
		base.Controls.Add(todayButton);
		base.Controls.Add(cancelButton);
		// With these set, Enter clicks OK and Escape clicks Cancel, even when focus is inside the
		// calendar.
		base.AcceptButton = okButton;
		base.CancelButton = cancelButton;
		// Color.Empty and a null font mean "keep the calendar's default". Only the values actually
		// supplied override its styling.
		if (elementBackColor != Color.Empty)
		{
			calendar.DefaultElementBackColor = elementBackColor;
		}
		if (elementForeColor != Color.Empty)
		{
			calendar.DefaultElementForeColor = elementForeColor;
		}
		if (elementFont != null)
		{
			calendar.DefaultElementFont = elementFont;
		}
		if (weekdayBackColor != Color.Empty)
		{
			calendar.GetWeekdaysElement().BackColor = weekdayBackColor;
		}
		if (weekdayForeColor != Color.Empty)
		{
			calendar.GetWeekdaysElement().ForeColor = weekdayForeColor;
		}
		if (weekdayFont != null)
		{
			calendar.GetWeekdaysElement().Font = weekdayFont;
		}
		if (yearBackColor != Color.Empty)
		{
			calendar.GetYearElement().BackColor = yearBackColor;
		}
		if (yearForeColor != Color.Empty)
		{
			calendar.GetYearElement().ForeColor = yearForeColor;
		}
		if (yearFont != null)
		{
			calendar.GetYearElement().Font = yearFont;
		}
		if (monthBackColor != Color.Empty)
		{
			calendar.GetMonthElement().BackColor = monthBackColor;
		}
		if (monthForeColor != Color.Empty)
		{
			calendar.GetMonthElement().ForeColor = monthForeColor;
		}
		if (monthFont != null)
		{
			calendar.GetMonthElement().Font = monthFont;
		}
		calendar.WeekdayDock = weekdayDock;
		calendar.WeekdayHeaderHeight = weekdayHeaderHeight;
		calendar.YearDock = yearDock;
		calendar.YearHeaderHeight = yearHeaderHeight;
		calendar.YearHeaderStyle = yearHeaderStyle;
		calendar.MonthDock = monthDock;
		calendar.MonthHeaderHeight = monthHeaderHeight;
		calendar.MonthHeaderStyle = monthHeaderStyle;
		calendar.ShowSurroundingDays = showSurroundingDays;
		calendar.SurroundingDaysForeColor = surroundingDaysForeColor;
		calendar.SingleLineHeader = singleLineHeader;
		calendar.DaySelected += OnDaySelected;
		calendar.MonthChanged += OnMonthChanged;
		calendar.MonthChanging += OnMonthChanging;
		calendar.YearChanged += OnYearChanged;
		calendar.YearChanging += OnYearChanging;
		calendar.DoubleClick += OnCalendarDoubleClick;
		// Under a JapaneseCalendar, the calendar gets a fixed lower bound for dates that can be
		// shown and selected.
		if (this.formatInfo.Calendar is JapaneseCalendar)
		{
			calendar.DateMin = new DateTime(1868, 9, 8);
		}
		okButton.Click += OnOkClick;
		cancelButton.Click += OnCancelClick;
		todayButton.Click += OnTodayClick;
		cancelButton.KeyUp += OnCancelKeyUp;
		okButton.KeyUp += OnOkKeyUp;
		// The names go into formatInfo before the first title is formatted, so the title of
		// today's date in displayFormat uses them.
		ApplyLocalizedNames();
		Text = FormatDate(DateTime.Now);
		// The height of 232 holds the 200-pixel calendar plus the button row, which ends at 227,
		// and a 5-pixel margin.
		base.ClientSize = new Size(calendar.Width, 232);
		ResumeLayout();
		// The width is set again after ResumeLayout so the client area matches the calendar's
		// width as it stands after layout.
		base.ClientSize = new Size(calendar.Size.Width, base.ClientSize.Height);
	}

	/// <summary>
	/// Puts the localized day and month names into formatInfo, so the title formatted next uses
	/// them.
	/// </summary>
	private void ApplyLocalizedNames()
	{
		if (dayNames != null)
		{
			formatInfo.DayNames = dayNames;
		}
		// DateTimeFormatInfo.MonthNames needs 13 entries, with the 13th for calendars that have a
		// thirteenth month. Here it is left empty.
		if (monthNames != null)
		{
			string[] array = new string[13];
			// monthNames already holds at least 12 entries; names past the twelfth are ignored.
			for (int i = 0; i < monthNames.Length && i < 12; i++)
			{
				array[i] = monthNames[i];
			}
			array[12] = "";
			formatInfo.MonthNames = array;
		}
	}

	/// <summary>
	/// Formats a date with displayFormat. Under a JapaneseCalendar,
	/// CalendarHelper.DateTimeFormatInfoEx is preferred when it is non-null; otherwise formatInfo,
	/// which holds the localized names, is used.
	/// </summary>
	private string FormatDate(DateTime date)
	{
		if (formatInfo.Calendar is JapaneseCalendar)
		{
			DateTimeFormatInfo provider = (FarPoint.Win.SuperEdit.CalendarHelper.DateTimeFormatInfoEx == null) ? formatInfo : FarPoint.Win.SuperEdit.CalendarHelper.DateTimeFormatInfoEx;
			return date.ToString(displayFormat, provider);
		}
		return date.ToString(displayFormat, formatInfo);
	}

	private void OnCancelKeyUp(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Space)
		{
			base.DialogResult = DialogResult.Cancel;
			if (CloseUp != null)
			{
				CloseUp(this, EventArgs.Empty);
			}
		}
	}

	private void OnOkKeyUp(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Space)
		{
			base.DialogResult = DialogResult.OK;
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
			if (CloseUp != null)
			{
				CloseUp(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Escape raises CloseUp without setting DialogResult. When the calendar has focus,
	/// Ctrl+Left/Right moves one month and PageUp/PageDown moves one year. For any other key the
	/// date is written back unchanged and the title is refreshed.
	/// </summary>
	private void OnFormKeyUp(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Escape)
		{
			if (CloseUp != null)
			{
				CloseUp(this, EventArgs.Empty);
			}
			return;
		}
		if (base.ActiveControl == calendar)
		{
			DateTime date = calendar.CurrentDate;
			switch (e.KeyData & Keys.KeyCode)
			{
			case Keys.Left:
				if (ModifierKeys == Keys.Control)
				{
					// AddMonths(-1) from January of year 1 would throw
					// ArgumentOutOfRangeException, so the date goes to DateTime.MinValue instead.
					// For example, 0001-01-15 becomes 0001-01-01.
					if (date.Year == 1 && date.Month == 1)
					{
						date = DateTime.MinValue;
					}
					else
					{
						date = date.AddMonths(-1);
					}
				}
				break;
			case Keys.Right:
				if (ModifierKeys == Keys.Control)
				{
					// This mirrors the lower bound: in December 9999 the date goes to
					// DateTime.MaxValue instead of throwing.
					if (date.Year == 9999 && date.Month == 12)
					{
						date = DateTime.MaxValue;
					}
					else
					{
						date = date.AddMonths(1);
					}
				}
				break;
			case Keys.PageUp:
				// The date stays put in year 1 (and in year 9999 for PageDown), because AddYears
				// would leave DateTime's range and throw.
				if (date.Year != 1)
				{
					date = date.AddYears(-1);
				}
				break;
			case Keys.PageDown:
				if (date.Year != 9999)
				{
					date = date.AddYears(1);
				}
				break;
			}
			calendar.CurrentDate = date;
			Text = FormatDate(date);
		}
	}

	/// <summary>
	/// SetMinDate and SetMaxDate disable this button whenever today lies outside DateMin..DateMax.
	/// </summary>
	private void OnTodayClick(object sender, EventArgs e)
	{
		calendar.CurrentDate = DateTime.Today;
	}

	private void OnOkClick(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.OK;
		if (ValueChanged != null)
		{
			ValueChanged(this, EventArgs.Empty);
		}
		if (CloseUp != null)
		{
			CloseUp(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Only a double-click on a day cell whose State is not Inactive commits the value. Unlike OK,
	/// it raises ValueChanged and CloseUp without setting DialogResult.
	/// </summary>
	private void OnCalendarDoubleClick(object sender, EventArgs e)
	{
		IElement elementUnderMouse = calendar.GetElementUnderMouse();
		if (elementUnderMouse is FarPoint.PluginCalendar.WinForms.DayElement && elementUnderMouse.State != ElementState.Inactive)
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
			if (CloseUp != null)
			{
				CloseUp(this, EventArgs.Empty);
			}
		}
	}

	private void OnCancelClick(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.Cancel;
		if (CloseUp != null)
		{
			CloseUp(this, EventArgs.Empty);
		}
	}

	private void OnDaySelected(object sender, FarPoint.PluginCalendar.WinForms.DaySelectedEventArgs e)
	{
		DateTime selectedDate = e.SelectedDate;
		// A day outside DateMin..DateMax is refused by setting e.Cancel. The title stays as it
		// was.
		if (DateTime.Compare(selectedDate, calendar.DateMin) < 0 || DateTime.Compare(selectedDate, calendar.DateMax) > 0)
		{
			e.Cancel = true;
			return;
		}
		// The localized names are put back into formatInfo before each title update, so the title
		// uses them. The handlers below do the same.
		ApplyLocalizedNames();
		Text = FormatDate(selectedDate);
	}

	private void OnYearChanged(object sender, FarPoint.PluginCalendar.WinForms.YearChangedEventArgs e)
	{
		// The current day is clamped to the new year's length of the same month. For example,
		// 2020-02-29 moving to 2021 gives DaysInMonth(2021, 2) = 28, so the date becomes
		// 2021-02-28.
		int num = calendar.CurrentDate.Day;
		int num2 = DateTime.DaysInMonth(e.NewYear, calendar.Month);
		if (yearChanging && !monthChanging)
		{
			yearChanging = false;
		}
		if (num > num2)
		{
			num = num2;
		}
		DateTime dateTime = new DateTime(e.NewYear, calendar.Month, num);
		calendar.CurrentDate = dateTime;
		ApplyLocalizedNames();
		Text = FormatDate(dateTime);
	}

	private void OnMonthChanging(object sender, FarPoint.PluginCalendar.WinForms.MonthChangingEventArgs e)
	{
		monthChanging = true;
	}

	private void OnYearChanging(object sender, FarPoint.PluginCalendar.WinForms.YearChangingEventArgs e)
	{
		yearChanging = true;
	}

	/// <summary>
	/// When year and month are both changing, this handler skips its own update.
	/// </summary>
	private void OnMonthChanged(object sender, FarPoint.PluginCalendar.WinForms.MonthChangedEventArgs e)
	{
		if (yearChanging && monthChanging)
		{
			yearChanging = false;
			monthChanging = false;
			return;
		}
		monthChanging = false;
		// The current day is clamped to the new month's length, then the date to DateMin..DateMax.
		// For example, Jan 31 moving to April gives DaysInMonth = 30, so the date becomes April
		// 30.
		int num = calendar.CurrentDate.Day;
		int num2 = DateTime.DaysInMonth(calendar.Year, e.NewMonth);
		if (num > num2)
		{
			num = num2;
		}
		DateTime dateTime = new DateTime(calendar.Year, e.NewMonth, num);
		if (dateTime < calendar.DateMin)
		{
			dateTime = calendar.DateMin;
		}
		if (dateTime > calendar.DateMax)
		{
			dateTime = calendar.DateMax;
		}
		calendar.CurrentDate = dateTime;
		ApplyLocalizedNames();
		Text = FormatDate(dateTime);
	}

	/// <summary>
	/// bounds only selects the screen. The dialog is centred in that screen's working area using
	/// GetPreferredSize and integer division. For example, a 1920x1040 area at (0,0) and a 206x261
	/// form give X = 960 - 103 = 857 and Y = 520 - 130 = 390. The buttons' Value is reset to 0
	/// first.
	/// </summary>
	public Point GetLocation(Rectangle bounds)
	{
		okButton.Value = 0;
		cancelButton.Value = 0;
		todayButton.Value = 0;
		System.Drawing.Point result = default(System.Drawing.Point);
		Size preferredSize = GetPreferredSize();
		Rectangle workingArea = Screen.FromRectangle(bounds).WorkingArea;
		result.Y = workingArea.Y + workingArea.Height / 2 - preferredSize.Height / 2;
		result.X = workingArea.X + workingArea.Width / 2 - preferredSize.Width / 2;
		return result;
	}

	/// <summary>
	/// A new format takes effect at the next title update; the current title is not redrawn.
	/// </summary>
	internal string DisplayFormat
	{
		get
		{
			return displayFormat;
		}
		set
		{
			displayFormat = value;
		}
	}

	/// <summary>
	/// This property reads and writes the calendar's header names directly and does not touch the
	/// arrays that ApplyLocalizedNames copies into formatInfo.
	/// </summary>
	internal string[] DayNames
	{
		get
		{
			return calendar.DayNames;
		}
		set
		{
			calendar.DayNames = value;
		}
	}

	internal string[] MonthNames
	{
		get
		{
			return calendar.MonthNames;
		}
		set
		{
			calendar.MonthNames = value;
		}
	}

	/// <summary>
	/// After the bound changes, the Today button is enabled (and red) only when today falls within
	/// DateMin..DateMax; otherwise it is disabled and grey. SetMaxDate follows the same rule.
	/// </summary>
	internal void SetMinDate(DateTime date)
	{
		calendar.DateMin = date;
		if (DateTime.Compare(calendar.DateMin, DateTime.Today) > 0 || DateTime.Compare(calendar.DateMax, DateTime.Today) < 0)
		{
			todayButton.Enabled = false;
			todayButton.ForeColor = SystemColors.GrayText;
		}
		else
		{
			todayButton.Enabled = true;
			todayButton.ForeColor = Color.Red;
		}
	}

	internal void SetMaxDate(DateTime date)
	{
		calendar.DateMax = date;
		if (DateTime.Compare(calendar.DateMin, DateTime.Today) > 0 || DateTime.Compare(calendar.DateMax, DateTime.Today) < 0)
		{
			todayButton.Enabled = false;
			todayButton.ForeColor = SystemColors.GrayText;
		}
		else
		{
			todayButton.Enabled = true;
			todayButton.ForeColor = Color.Red;
		}
	}

	public Control GetSubEditorControl()
	{
		return this;
	}

	public object GetValue()
	{
		return calendar.CurrentDate;
	}

	/// <summary>
	/// A DateTime is used as given. Another non-empty value is parsed with the current culture. The
	/// inner catch turns any parse exception into ArgumentException, which the outer catch replaces
	/// with DateTime.Now. A null value or empty text uses defaultDate. The result is then clamped
	/// to DateMin..DateMax before it is shown and put in the title.
	/// </summary>
	public void SetValue(object value)
	{
		DateTime dateTime;
		if (value is DateTime)
		{
			dateTime = (DateTime)value;
		}
		else if (value != null && value.ToString().Length > 0)
		{
			try
			{
				try
				{
					dateTime = DateTime.Parse(value.ToString(), CultureInfo.CurrentCulture);
				}
				catch
				{
					throw new ArgumentException();
				}
			}
			catch (ArgumentException)
			{
				dateTime = DateTime.Now;
			}
		}
		else
		{
			dateTime = defaultDate;
		}
		if (DateTime.Compare(dateTime, calendar.DateMax) > 0)
		{
			dateTime = calendar.DateMax;
		}
		else if (DateTime.Compare(calendar.DateMin, dateTime) > 0)
		{
			dateTime = calendar.DateMin;
		}
		calendar.CurrentDate = dateTime;
		ApplyLocalizedNames();
		Text = FormatDate(dateTime);
	}

	/// <summary>
	/// This returns the whole form size, borders and title bar included, which GetLocation uses for
	/// centring.
	/// </summary>
	public Size GetPreferredSize()
	{
		return base.Size;
	}
}
