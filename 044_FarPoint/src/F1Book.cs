/*
 * Two pop-up forms act as cell sub-editors: one picks a date on a calendar control, the other
 * picks a time on an analog clock. Each constructor builds its controls in code, placing a 200x200
 * picker above three buttons. Results reach the host only through the ValueChanged and CloseUp
 * events and the ISubEditor methods: SetValue loads a value, GetLocation and GetPreferredSize
 * position the form, and GetValue reads the result once ValueChanged fires. The date form keeps
 * its title bar set to the shown date and copies its custom day and month names into the shared
 * format object before each formatting.
 */
using System;

[Serializable()]
internal class CalendarEditorForm : System.Windows.Forms.Form, FarPoint.Win.Spread.CellType.ISubEditor
{

    // Fields
    private FarPoint.PluginCalendar.WinForms.VelnoRex pCalendar1;
    private FarPoint.Win.FpButton pButton1;
    private FarPoint.Win.FpButton pButton2;
    private FarPoint.Win.FpButton pButton3;
    /// <summary>
    /// Null unless the constructor received at least 7 names. Every later copy into the format
    /// object checks this for null first.
    /// </summary>
    private string[] _days;
    /// <summary>
    /// Null unless the constructor received at least 12 names. When set, it becomes the first 12 of
    /// the 13 month names in the format object.
    /// </summary>
    private string[] _months;
    private string[] _calendarDays;
    private string[] _calendarMonths;
    private string EnterText;
    private string CnacelText;
    private string TodayText;
    private System.Globalization.DateTimeFormatInfo mDateTimeFormatInfo;
    private string mFormat;
    /// <summary>
    /// Fallback used by SetValue when it receives null or an object whose text is empty.
    /// </summary>
    private System.DateTime mStartDateTime;
    /// <summary>
    /// Set by YearChanging. It works with flag so that MonthChanged can tell a month change that
    /// comes with a year change from a plain one.
    /// </summary>
    private bool IsJapaneseEraYear;
    /// <summary>
    /// Set by MonthChanging. MonthChanged clears it, and so does YearChanged when no month change
    /// is pending.
    /// </summary>
    private bool flag;
    /// <summary>
    /// Raised just before CloseUp on every accepting path: the OK click, Space on the OK button,
    /// and a double-click on a day.
    /// </summary>
    public event System.EventHandler ValueChanged;
    /// <summary>
    /// Raised on every closing path, both accepting and cancelling. Only the OK and Cancel paths
    /// also set DialogResult; Escape does not.
    /// </summary>
    public event System.EventHandler CloseUp;

    // Methods
    public CalendarEditorForm(string[] DayName, string[] MonName, string[] CalendarDayName, string[] CalendarMonName, string EnterButtonText, string CancelButtonText, string TodayButtonText, System.Globalization.DateTimeFormatInfo FormatInfo, FarPoint.Win.VisualStyles Styles, string DateTimeFormat, System.DateTime StartDateTime, System.Drawing.Color DefaultBackColor, System.Drawing.Color DefaultForeColor, System.Drawing.Font DefaultFont, FarPoint.PluginCalendar.WinForms.WeekdayDock WeekdayDock, int WeekdayHeaderHeight, System.Drawing.Color WeekdaysBackColor, System.Drawing.Color WeekdaysForeColor, System.Drawing.Font WeekdaysFont, FarPoint.PluginCalendar.WinForms.HeaderDock YearDock, int YearHeaderHeight, FarPoint.PluginCalendar.WinForms.HeaderStyle YearHeaderStyle, System.Drawing.Color YearBackColor, System.Drawing.Color YearForeColor, System.Drawing.Font YearFont, FarPoint.PluginCalendar.WinForms.HeaderDock MonthDock, int MonthHeaderHeight, FarPoint.PluginCalendar.WinForms.HeaderStyle MonthHeaderStyle, System.Drawing.Color MonthBackColor, System.Drawing.Color MonthForeColor, System.Drawing.Font MonthFont, bool ShowSurroundingDays, System.Drawing.Color SurroundingDaysForeColor, FarPoint.PluginCalendar.WinForms.SingleLineHeader SingleLineHeader)
    {
        this.SuspendLayout();
        // Short or null arrays become null here, which later code reads as "keep the format
        // object's own names". Example: a 5-entry day array becomes null, so the culture's day
        // names stay in use.
        _days = (DayName != null && DayName.Length > 6 ? DayName : null);
        _months = (MonName != null && MonName.Length > 11 ? MonName : null);
        _calendarDays = (CalendarDayName != null && CalendarDayName.Length > 6 ? CalendarDayName : null);
        _calendarMonths = (CalendarMonName != null && CalendarMonName.Length > 11 ? CalendarMonName : null);
        EnterText = EnterButtonText;
        CnacelText = CancelButtonText;
        TodayText = TodayButtonText;
        mDateTimeFormatInfo = FormatInfo;
        mFormat = DateTimeFormat;
        mStartDateTime = StartDateTime;
        // With DPI scaling, the hard-coded pixel positions below are treated as 96-DPI values and
        // scaled on higher-DPI screens.
        base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.ControlBox = false;

        pCalendar1 = new FarPoint.PluginCalendar.WinForms.VelnoRex();
        pButton1 = new FarPoint.Win.FpButton();
        pButton2 = new FarPoint.Win.FpButton();
        pButton3 = new FarPoint.Win.FpButton();

        // KeyPreview lets the form's KeyUp handler see Escape and the navigation keys even when
        // the calendar or a button has focus.
        base.KeyPreview = true;
        base.KeyUp += new System.Windows.Forms.KeyEventHandler(this.AllCalendarForm_KeyUp);

        pButton1.VisualStyles = Styles;
        pButton2.VisualStyles = Styles;
        pButton3.VisualStyles = Styles;
        ((FarPoint.Win.ElementWithButtons)(pCalendar1.GetMonthElement())).VisualStyles = Styles;
        ((FarPoint.Win.ElementWithButtons)(pCalendar1.GetYearElement())).VisualStyles = Styles;

        // The calendar starts each week on the day given by the supplied culture format.
        pCalendar1.FirstDayOfWeek = FormatInfo.FirstDayOfWeek;
        pCalendar1.MultiSelect = false;
        pCalendar1.Location = new System.Drawing.Point(0, 0);
        pCalendar1.Size = new System.Drawing.Size(200, 200);
        // The calendar's own day captions come from CalendarDayName. They pass the same 7-entry
        // test as _calendarDays, and otherwise fall back to the control's defaults.
        if (((CalendarDayName != null) && (CalendarDayName.Length > 6)))
            pCalendar1.DayNames = CalendarDayName;
        else
            pCalendar1.DayNames = null;
        // MonthNames gets the same 12-entry check used for the day names.
        pCalendar1.MonthNames = _months;

        // Buttons sit in one row at y 205 under the 200-pixel calendar: OK at left, Today in the
        // middle, Cancel at right. The 232-pixel client height equals 205 plus the 22-pixel
        // buttons plus a 5-pixel margin.
        pButton1.Location = new System.Drawing.Point(5, 205);
        pButton1.Size = new System.Drawing.Size(60, 22);
        pButton2.Location = new System.Drawing.Point(135, 205);
        pButton2.Size = new System.Drawing.Size(60, 22);
        pButton3.Location = new System.Drawing.Point(70, 205);
        pButton3.Size = new System.Drawing.Size(60, 22);

        pButton2.Text = CancelButtonText;
        pButton1.Text = EnterButtonText;
        pButton3.Text = TodayButtonText;
        // Red marks the Today button while it is usable. SetMinDate and SetMaxDate switch it
        // between red and gray.
        pButton3.ForeColor = System.Drawing.Color.Red;

        this.Controls.Add(pCalendar1);
        this.Controls.Add(pButton1);
        this.Controls.Add(pButton3);
        this.Controls.Add(pButton2);

        // Enter presses OK and Escape presses Cancel through the standard form accept and cancel
        // buttons, so both reach the click handlers below.
        base.AcceptButton = pButton1;
        base.CancelButton = pButton2;

        // Color.Empty and null mean "keep the calendar's built-in look". Only values the caller
        // actually set override the defaults, here and in the weekday, year and month blocks that
        // follow.
        if (!(DefaultBackColor == System.Drawing.Color.Empty))
        {
            pCalendar1.DefaultElementBackColor = DefaultBackColor;
        }
        if (!(DefaultForeColor == System.Drawing.Color.Empty))
        {
            pCalendar1.DefaultElementForeColor = DefaultForeColor;
        }
        if (!(DefaultFont == null))
        {
            pCalendar1.DefaultElementFont = DefaultFont;
        }

        if (!(WeekdaysBackColor == System.Drawing.Color.Empty))
        {
            ((FarPoint.Win.ElementWindowless)(pCalendar1.GetWeekdaysElement())).BackColor = WeekdaysBackColor;
        }
        if (!(WeekdaysForeColor == System.Drawing.Color.Empty))
        {
            ((FarPoint.Win.ElementWindowless)(pCalendar1.GetWeekdaysElement())).ForeColor = WeekdaysForeColor;
        }
        if (!(WeekdaysFont == null))
        {
            ((FarPoint.Win.ElementWindowless)(pCalendar1.GetWeekdaysElement())).Font = WeekdaysFont;
        }

        if (!(YearBackColor == System.Drawing.Color.Empty))
        {
            ((FarPoint.Win.ElementWindowless)(pCalendar1.GetYearElement())).BackColor = YearBackColor;
        }
        if (!(YearForeColor == System.Drawing.Color.Empty))
        {
            ((FarPoint.Win.ElementWindowless)(pCalendar1.GetYearElement())).ForeColor = YearForeColor;
        }
        if (!(YearFont == null))
        {
            ((FarPoint.Win.ElementWindowless)(pCalendar1.GetYearElement())).Font = YearFont;
        }

        if (!(MonthBackColor == System.Drawing.Color.Empty))
        {
            ((FarPoint.Win.ElementWindowless)(pCalendar1.GetMonthElement())).BackColor = MonthBackColor;
        }
        if (!(MonthForeColor == System.Drawing.Color.Empty))
        {
            ((FarPoint.Win.ElementWindowless)(pCalendar1.GetMonthElement())).ForeColor = MonthForeColor;
        }
        if (!(MonthFont == null))
        {
            ((FarPoint.Win.ElementWindowless)(pCalendar1.GetMonthElement())).Font = MonthFont;
        }

        // Header placement, heights and surrounding-day options are always copied, unlike the
        // colors and fonts above, which are only applied when set.
        pCalendar1.WeekdayDock = WeekdayDock;
        pCalendar1.WeekdayHeaderHeight = WeekdayHeaderHeight;
        pCalendar1.YearDock = YearDock;
        pCalendar1.YearHeaderHeight = YearHeaderHeight;
        pCalendar1.YearHeaderStyle = YearHeaderStyle;
        pCalendar1.MonthDock = MonthDock;
        pCalendar1.MonthHeaderHeight = MonthHeaderHeight;
        pCalendar1.MonthHeaderStyle = MonthHeaderStyle;
        pCalendar1.ShowSurroundingDays = ShowSurroundingDays;
        pCalendar1.SurroundingDaysForeColor = SurroundingDaysForeColor;
        pCalendar1.SingleLineHeader = SingleLineHeader;
        // Day selection, month and year navigation, and double-click all feed back into the title
        // text and the value events through the handlers below.
        pCalendar1.DaySelected += new FarPoint.PluginCalendar.WinForms.DaySelectedEventHandler(this.m_Calendar_DaySelected);
        pCalendar1.MonthChanged += new FarPoint.PluginCalendar.WinForms.MonthChangedEventHandler(this.m_Calendar_MonthChanged);
        pCalendar1.MonthChanging += new FarPoint.PluginCalendar.WinForms.MonthChangingEventHandler(this.m_Calendar_MonthChanging);
        pCalendar1.YearChanged += new FarPoint.PluginCalendar.WinForms.YearChangedEventHandler(this.m_Calendar_YearChanged);
        pCalendar1.YearChanging += new FarPoint.PluginCalendar.WinForms.YearChangingEventHandler(this.m_Calendar_YearChanging);
        pCalendar1.DoubleClick += new System.EventHandler(this.m_Calendar_DoubleClick);
        // For a Japanese-calendar format, the earliest selectable date is pinned to a fixed lower
        // bound, which the range checks in the handlers then enforce.
        if ((mDateTimeFormatInfo.Calendar is System.Globalization.JapaneseCalendar))
        {
            pCalendar1.DateMin = new System.DateTime(1868, 9, 8);
        }
        pButton1.Click += new System.EventHandler(this.AcceptButton_Click);
        pButton2.Click += new System.EventHandler(this.CancelButton_Click);
        pButton3.Click += new System.EventHandler(this.TodayButton_Click);
        pButton2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CancelButton_KeyUp);
        pButton1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.AcceptButton_KeyUp);
        // These assignments write into the caller's DateTimeFormatInfo object itself, so the
        // custom names also appear in any other formatting that uses that object.
        if (!(_days == null)) {
            mDateTimeFormatInfo.DayNames = _days;
        }
        if (!(_months == null)) {
            // DateTimeFormatInfo.MonthNames requires exactly 13 entries. This copies at most the
            // first 12 custom names and leaves the 13th empty.
            string[] mExprTemp = new string[13];
            for (int mLength = 0; mLength < _months.Length && mLength < 12; mLength++) {
                mExprTemp[mLength] = _months[mLength];
            }
            mExprTemp[12] = "";
            mDateTimeFormatInfo.MonthNames = mExprTemp;
        }

        // The title shows the current moment until SetValue or a calendar event replaces it with
        // the edited date.
        this.Text = mConvertDateTimeStr(DateTime.Now);
        this.ClientSize = new System.Drawing.Size(((System.Windows.Forms.Control)(pCalendar1)).Width, 232);
        this.ResumeLayout();
        // The width is read again after ResumeLayout so the client area matches the calendar's
        // width once layout has run.
        this.ClientSize = new System.Drawing.Size((((System.Windows.Forms.Control)(pCalendar1)).Size.Width), this.ClientSize.Height);
    }
    /// <summary>
    /// Formats a date with mFormat. For the Japanese calendar it prefers
    /// CalendarHelper.DateTimeFormatInfoEx when that is non-null, and otherwise uses the stored
    /// format object.
    /// </summary>
    private string mConvertDateTimeStr(DateTime aDateTime)
    {
        if ((this.mDateTimeFormatInfo.Calendar is System.Globalization.JapaneseCalendar))
        {
            System.Globalization.DateTimeFormatInfo mExprTemp = ((FarPoint.Win.SuperEdit.CalendarHelper.DateTimeFormatInfoEx != null) ? FarPoint.Win.SuperEdit.CalendarHelper.DateTimeFormatInfoEx : this.mDateTimeFormatInfo);
            return aDateTime.ToString(this.mFormat, mExprTemp);
        }
        return aDateTime.ToString(this.mFormat, this.mDateTimeFormatInfo);
    }
    /// <summary>
    /// Space on a focused button triggers only KeyUp here. This handler mirrors the Cancel click:
    /// it sets DialogResult to Cancel and raises CloseUp.
    /// </summary>
    private void CancelButton_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if ((e.KeyCode == System.Windows.Forms.Keys.Space))
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            if (this.CloseUp != null)
            {
                this.CloseUp(this, System.EventArgs.Empty);
            }
        }
    }
    /// <summary>
    /// Mirrors the OK click for Space: it sets DialogResult to OK, then raises ValueChanged and
    /// CloseUp, in that order.
    /// </summary>
    private void AcceptButton_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if ((e.KeyCode == System.Windows.Forms.Keys.Space))
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, System.EventArgs.Empty);
            }
            if (this.CloseUp != null)
            {
                this.CloseUp(this, System.EventArgs.Empty);
            }
        }
    }
    /// <summary>
    /// Escape raises CloseUp without setting DialogResult or raising ValueChanged. The other keys
    /// only move the calendar, and only while it has focus.
    /// </summary>
    private void AllCalendarForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if ((e.KeyCode == System.Windows.Forms.Keys.Escape))
        {
            if (this.CloseUp != null)
            {
                this.CloseUp(this, System.EventArgs.Empty);
            }
            return;
        }
        if ((this.ActiveControl == pCalendar1))
        {
            DateTime dateTime3 = pCalendar1.CurrentDate;
            System.Windows.Forms.Keys data = e.KeyData;
            switch ((data & System.Windows.Forms.Keys.KeyCode))
            {
                case System.Windows.Forms.Keys.Left:
                    {
                        // The equality test requires Ctrl alone. Ctrl+Shift+Left, for example,
                        // does not step the month.
                        if ((System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control))
                        {
                            // AddMonths(-1) on January of year 1 would leave the DateTime range
                            // and throw, so that case jumps to DateTime.MinValue instead.
                            if (((dateTime3.Year == 1) && (dateTime3.Month == 1)))
                            {
                                dateTime3 = System.DateTime.MinValue;
                            }
                            else
                            {
                                dateTime3 = dateTime3.AddMonths(-1);
                            }
                            break;
                        }
                        break;
                    }

                case System.Windows.Forms.Keys.Right:
                    {
                        if ((System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control))
                        {
                            // Same edge for the upper end: in December 9999, AddMonths(1) would
                            // throw, so the date becomes DateTime.MaxValue.
                            if (((dateTime3.Year == 9999) && (dateTime3.Month == 12)))
                            {
                                dateTime3 = System.DateTime.MaxValue;
                            }
                            else
                            {
                                dateTime3 = dateTime3.AddMonths(1);
                            }
                        }
                        break;
                    }

                // PageUp and PageDown step one year. Year 1 and year 9999 are left unchanged
                // because AddYears would throw outside the DateTime range.
                case System.Windows.Forms.Keys.Prior:
                    {
                        if ((dateTime3.Year != 1))
                        {
                            dateTime3 = dateTime3.AddYears(-1);
                        }
                        break;
                    }

                case System.Windows.Forms.Keys.Next:
                    {
                        if ((dateTime3.Year != 9999))
                        {
                            dateTime3 = dateTime3.AddYears(1);
                        }
                        break;
                    }

            }
            // The date is written back and the title refreshed for any key, including unhandled
            // ones, in which case the date stays the same.
            pCalendar1.CurrentDate = dateTime3;
            this.Text = mConvertDateTimeStr(dateTime3);
        }
    }
    private void TodayButton_Click(object sender, System.EventArgs e)
    {
        // Only moves the calendar to today. The button is disabled by SetMinDate and SetMaxDate
        // when today lies outside the allowed range.
        pCalendar1.CurrentDate = DateTime.Today;
    }
    /// <summary>
    /// DialogResult is set first, so the host can already read it. ValueChanged comes before
    /// CloseUp, so GetValue is read while the form is still open.
    /// </summary>
    private void AcceptButton_Click(object sender, System.EventArgs e)
    {
        this.DialogResult = System.Windows.Forms.DialogResult.OK;
        if (this.ValueChanged != null)
        {
            this.ValueChanged(this, System.EventArgs.Empty);
        }
        if (this.CloseUp != null)
        {
            this.CloseUp(this, System.EventArgs.Empty);
        }
    }
    /// <summary>
    /// Accepts only when the pointer is over a day cell in the Hot state, so double-clicks on
    /// headers or buttons do nothing. Unlike OK, it leaves DialogResult untouched.
    /// </summary>
    private void m_Calendar_DoubleClick(object sender, System.EventArgs e)
    {
        FarPoint.Win.IElement element = pCalendar1.GetElementUnderMouse();

        if ((element is FarPoint.PluginCalendar.WinForms.DayElement) && (element.State == FarPoint.Win.ElementState.Hot))
        {

            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, System.EventArgs.Empty);
            }
            if (this.CloseUp != null)
            {
                this.CloseUp(this, System.EventArgs.Empty);
            }
        }
    }
    private void CancelButton_Click(object sender, System.EventArgs e)
    {
        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        if (this.CloseUp != null)
        {
            this.CloseUp(this, System.EventArgs.Empty);
        }
    }
    /// <summary>
    /// Keeps the title in step with the clicked day, reapplying the custom names before formatting.
    /// </summary>
    private void m_Calendar_DaySelected(object sender, FarPoint.PluginCalendar.WinForms.DaySelectedEventArgs e)
    {
        DateTime selectedDate = e.SelectedDate;
        // Setting Cancel rejects a day outside DateMin to DateMax and leaves the title unchanged.
        if (((DateTime.Compare(selectedDate, pCalendar1.DateMin) < 0) || (DateTime.Compare(selectedDate, pCalendar1.DateMax) > 0)))
        {
            e.Cancel = true;
            return;
        }
        if (!(_days == null))
        {
            mDateTimeFormatInfo.DayNames = _days;
        }
        if (!(_months == null))
        {
            string[] mExprTemp1 = new string[13];
            for (int mLength = 0; mLength < _months.Length; mLength++)
            {
                mExprTemp1[mLength] = _months[mLength];
            }
            mExprTemp1[12] = "";
            mDateTimeFormatInfo.MonthNames = mExprTemp1;
        }
        this.Text = mConvertDateTimeStr(selectedDate);
    }
    /// <summary>
    /// Keeps the current month and day in the new year, clamping the day to the new month's length.
    /// Example: Feb 29 2024 moved to 2023 gives DaysInMonth 28, so the result is Feb 28 2023.
    /// </summary>
    private void m_Calendar_YearChanged(object sender, FarPoint.PluginCalendar.WinForms.YearChangedEventArgs e)
    {
        int mDay = pCalendar1.CurrentDate.Day;
        int mDaysInMonth = DateTime.DaysInMonth(e.NewYear, pCalendar1.Month);
        // A year change with no pending month change clears the year flag here. If MonthChanging
        // fired in between, the flag stays set for MonthChanged to consume.
        if (this.IsJapaneseEraYear && !(this.flag))
        {
            this.IsJapaneseEraYear = false;
        }
        if ((mDay > mDaysInMonth))
        {
            mDay = mDaysInMonth;
        }
        DateTime dateTime3 = new DateTime(e.NewYear, pCalendar1.Month, mDay);

        pCalendar1.CurrentDate = dateTime3;
        if (!(_days == null))
        {
            mDateTimeFormatInfo.DayNames = _days;
        }
        if (!(_months == null))
        {
            string[] mExprTemp1 = new string[13];
            for (int mLength = 0; mLength < _months.Length; mLength++)
            {
                mExprTemp1[mLength] = _months[mLength];
            }
            mExprTemp1[12] = "";
            mDateTimeFormatInfo.MonthNames = mExprTemp1;
        }

        this.Text = mConvertDateTimeStr(dateTime3);
    }
    /// <summary>
    /// Marks that a month change is under way so YearChanged and MonthChanged can react to the pair
    /// of events.
    /// </summary>
    private void m_Calendar_MonthChanging(object sender, FarPoint.PluginCalendar.WinForms.MonthChangingEventArgs e)
    {
        this.flag = true;
    }
    private void m_Calendar_YearChanging(object sender, FarPoint.PluginCalendar.WinForms.YearChangingEventArgs e)
    {
        this.IsJapaneseEraYear = true;
    }
    /// <summary>
    /// Keeps the current day in the new month, clamps it to the month's length, then clamps the
    /// date into DateMin..DateMax. Example: Jan 31 2023 moved to February gives Feb 28 2023.
    /// </summary>
    private void m_Calendar_MonthChanged(object sender, FarPoint.PluginCalendar.WinForms.MonthChangedEventArgs e)
    {

        // When both flags are set, this month change is paired with a year change. Both flags are
        // cleared and nothing is recomputed, because YearChanged has set or will set the date.
        if (this.IsJapaneseEraYear && this.flag)
        {
            this.IsJapaneseEraYear = false;
            this.flag = false;
            return;
        }
        this.flag = false;
        int mDay = pCalendar1.CurrentDate.Day;
        int mDaysInMonth = DateTime.DaysInMonth(pCalendar1.Year, e.NewMonth);
        if ((mDay > mDaysInMonth))
        {
            mDay = mDaysInMonth;
        }
        DateTime dateTime3 = new DateTime(pCalendar1.Year, e.NewMonth, mDay);
        // Clamping keeps a month step from landing before DateMin or after DateMax. The result is
        // the bound itself, not a date in the requested month.
        if ((dateTime3 < pCalendar1.DateMin))
        {
            dateTime3 = pCalendar1.DateMin;
        }
        if ((dateTime3 > pCalendar1.DateMax))
        {
            dateTime3 = pCalendar1.DateMax;
        }
        pCalendar1.CurrentDate = dateTime3;
        if (!(_days == null))
        {
            mDateTimeFormatInfo.DayNames = _days;
        }
        if (!(_months == null))
        {
            string[] mExprTemp1 = new string[13];
            for (int mLength = 0; mLength < _months.Length; mLength++)
            {
                mExprTemp1[mLength] = _months[mLength];
            }
            mExprTemp1[12] = "";
            mDateTimeFormatInfo.MonthNames = mExprTemp1;
        }

        this.Text = mConvertDateTimeStr(dateTime3);
    }

    // Properties
    internal string[] DayNames
    {
        get
        {
            return pCalendar1.DayNames;
        }
        set
        {
            pCalendar1.DayNames = value;
        }
    }
    /// <summary>
    /// Changing the format affects only titles formatted afterwards. The current title keeps its
    /// old text until the next date change.
    /// </summary>
    internal string DateFormat
    {
        get
        {
            return this.mFormat;
        }
        set
        {
            this.mFormat = value;
        }
    }
    /// <summary>
    /// Reads and writes the calendar's captions directly. It does not touch _months or the month
    /// names in the format object.
    /// </summary>
    internal string[] MonthNames
    {
        get
        {
            return pCalendar1.MonthNames;
        }
        set
        {
            pCalendar1.MonthNames = value;
        }
    }


    // Methods
    public System.Drawing.Point GetLocation(System.Drawing.Rectangle Area)
    {
        // Each button's Value is reset to 0 before the form is shown again.
        pButton1.Value = 0;
        pButton2.Value = 0;
        pButton3.Value = 0;

        System.Drawing.Point aPoint1 = new System.Drawing.Point(0);
        System.Drawing.Size size1 = this.GetPreferredSize();
        System.Windows.Forms.Screen screen1 = System.Windows.Forms.Screen.FromRectangle(Area);

        // Area only selects the screen; the form is centered in that screen's working area.
        // Example: working area X 0, width 1920, form width 200 gives X = 0 + 960 - 100 = 860.
        aPoint1.Y = screen1.WorkingArea.Y + (screen1.WorkingArea.Height / 2) - (size1.Height / 2);
        aPoint1.X = screen1.WorkingArea.X + (screen1.WorkingArea.Width / 2) - (size1.Width / 2);

        return aPoint1;
    }
    /// <summary>
    /// After changing the lower bound, the Today button is enabled and red only while today lies
    /// between DateMin and DateMax. Otherwise it is disabled and grayed.
    /// </summary>
    internal void SetMinDate(DateTime value)
    {
        pCalendar1.DateMin = value;
        if (((System.DateTime.Compare(pCalendar1.DateMin, System.DateTime.Today) > 0) || (System.DateTime.Compare(pCalendar1.DateMax, System.DateTime.Today) < 0)))
        {
            ((System.Windows.Forms.Control)(this.pButton3)).Enabled = false;
            ((System.Windows.Forms.Control)(this.pButton3)).ForeColor = System.Drawing.SystemColors.GrayText;
            return;
        }
        ((System.Windows.Forms.Control)(this.pButton3)).Enabled = true;
        ((System.Windows.Forms.Control)(this.pButton3)).ForeColor = System.Drawing.Color.Red;
    }
    /// <summary>
    /// Same Today-button rule as SetMinDate, applied after changing the upper bound.
    /// </summary>
    internal void SetMaxDate(DateTime value)
    {
        pCalendar1.DateMax = value;
        if (((System.DateTime.Compare(pCalendar1.DateMin, System.DateTime.Today) > 0) || (System.DateTime.Compare(pCalendar1.DateMax, System.DateTime.Today) < 0)))
        {
            ((System.Windows.Forms.Control)(this.pButton3)).Enabled = false;
            ((System.Windows.Forms.Control)(this.pButton3)).ForeColor = System.Drawing.SystemColors.GrayText;
            return;
        }
        ((System.Windows.Forms.Control)(this.pButton3)).Enabled = true;
        ((System.Windows.Forms.Control)(this.pButton3)).ForeColor = System.Drawing.Color.Red;
    }
    public System.Windows.Forms.Control GetSubEditorControl()
    {
        return this;
    }
    /// <summary>
    /// Returns the calendar's current date as a boxed DateTime.
    /// </summary>
    public object GetValue()
    {
        return pCalendar1.CurrentDate;
    }
    /// <summary>
    /// A DateTime is used as is. Other non-empty values are parsed with the current culture, and
    /// any parse failure falls back to DateTime.Now. Null or empty text uses mStartDateTime.
    /// </summary>
    public void SetValue(object value)
    {
        DateTime value2;
        if ((value is System.DateTime))
        {
            value2 = (System.DateTime)value;
        }
        else if (((value != null) && (value.ToString().Length != 0)))
        {

            try {

              // The inner catch turns every exception from Parse into ArgumentException, which the
              // outer catch handles. Either way, unparsable text ends at DateTime.Now and never
              // escapes.
              try
                {
                    value2 = DateTime.Parse(value.ToString(), System.Globalization.CultureInfo.CurrentCulture);
                } catch(Exception){
                    throw new System.ArgumentException();
                }
            }
            catch (System.ArgumentException)
            {
                value2 = DateTime.Now;
            }
        }
        else
        {
            value2 = this.mStartDateTime;
        }

        // The value is clamped into range before display. Example: with DateMax Dec 31 2020, an
        // input of Mar 1 2021 shows Dec 31 2020.
        if ((System.DateTime.Compare(value2, pCalendar1.DateMax) > 0))
        {
            value2 = pCalendar1.DateMax;
        }
        else if ((System.DateTime.Compare(pCalendar1.DateMin, value2) > 0))
        {
            value2 = pCalendar1.DateMin;
        }
        pCalendar1.CurrentDate = value2;

        if (!(_days == null))
        {
            mDateTimeFormatInfo.DayNames = _days;
        }
        // Rebuilds the 13-entry month name array before formatting the title, as the calendar
        // event handlers do.
        if (!(_months == null))
        {
            string[] mNames = new string[13];
            for (long mIndex = 0; mIndex < _months.Length; mIndex++)
            {
                mNames[mIndex] = _months[mIndex];
            }
            mNames[12] = "";
            mDateTimeFormatInfo.MonthNames = mNames;
        }

        this.Text = mConvertDateTimeStr(value2);
    }
    /// <summary>
    /// Returns the whole window size, frame included, which GetLocation uses to center the form.
    /// </summary>
    public System.Drawing.Size GetPreferredSize()
    {
        return base.Size;
    }
}

/// <summary>
/// Time-of-day sub-editor using the same three-button layout. It returns a TimeSpan clamped to the
/// configured minimum and maximum.
/// </summary>
[Serializable()]
internal class TimePickerEditorForm : System.Windows.Forms.Form, FarPoint.Win.Spread.CellType.ISubEditor
{
    // Fields
    private FarPoint.PluginCalendar.WinForms.FpClock pclock;
    private FarPoint.Win.FpButton pbtn_ok;
    private FarPoint.Win.FpButton pbtn_cancel;
    private FarPoint.Win.FpButton pbtn_current;
    private string _textEnter;
    private string _textCancel;
    /// <summary>
    /// Upper limit applied by GetValue. SetValue and the clock itself do not enforce it.
    /// </summary>
    private System.TimeSpan _maxTimeSpan;
    /// <summary>
    /// Lower limit applied by GetValue. Values below it are returned as this limit.
    /// </summary>
    private System.TimeSpan _minTimeSpan;
    /// <summary>
    /// Fallback time used by SetValue when it receives null or an object whose text is empty.
    /// </summary>
    private System.DateTime _default;
    private System.Globalization.DateTimeFormatInfo _format;
    public event System.EventHandler ValueChanged;
    public event System.EventHandler CloseUp;

    // Methods
    public TimePickerEditorForm(string textEnter, string textCancel, string textCurrent, System.Globalization.DateTimeFormatInfo mFormat, FarPoint.Win.VisualStyles pStyle, System.DateTime dStartDateTime, System.TimeSpan dMaxTimeSpan, System.TimeSpan dMinTimeSpan)
    {
        _textEnter = textEnter;
        _textCancel = textCancel;
        _format = mFormat;
        _maxTimeSpan = dMaxTimeSpan;
        _minTimeSpan = dMinTimeSpan;
        _default = dStartDateTime;

        base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.ControlBox = false;
        base.KeyPreview = true;
        base.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormKeyUp);

        pclock = new FarPoint.PluginCalendar.WinForms.FpClock(false);
        pbtn_ok = new FarPoint.Win.FpButton();
        pbtn_cancel = new FarPoint.Win.FpButton();
        pbtn_current = new FarPoint.Win.FpButton();

        pbtn_ok.VisualStyles = pStyle;
        pbtn_cancel.VisualStyles = pStyle;
        pbtn_current.VisualStyles = pStyle;

        base.AcceptButton = pbtn_ok;
        base.CancelButton = pbtn_cancel;

        // Shows an analog face where only the hour hand can be dragged, with an AM/PM indicator.
        pclock.ClockStyle = FarPoint.PluginCalendar.WinForms.ClockStyle.Analog;
        pclock.AllowMoveHands = FarPoint.PluginCalendar.WinForms.AllowMoveHands.Hour;
        pclock.ShowAMPM = true;
        pclock.Location = new System.Drawing.Point(0, 0);
        pclock.Size = new System.Drawing.Size(200, 200);

        pbtn_ok.Location = new System.Drawing.Point(5, 205);
        pbtn_ok.Size = new System.Drawing.Size(60, 22);
        pbtn_cancel.Location = new System.Drawing.Point(135, 205);
        pbtn_cancel.Size = new System.Drawing.Size(60, 22);
        pbtn_current.Location = new System.Drawing.Point(70, 205);
        pbtn_current.Size = new System.Drawing.Size(60, 22);

        pbtn_cancel.Text = textCancel;
        pbtn_ok.Text = textEnter;
        pbtn_current.Text = textCurrent;
        // Red matches the Today button of the date editor. This button is never disabled.
        pbtn_current.ForeColor = System.Drawing.Color.Red;

        this.Controls.Add(pclock);
        this.Controls.Add(pbtn_ok);
        this.Controls.Add(pbtn_current);
        this.Controls.Add(pbtn_cancel);

        pclock.TimeChanged += new FarPoint.PluginCalendar.WinForms.TimeChangedEventHandler(this.pclock_TimeChanged);
        pclock.DoubleClick += new System.EventHandler(this.pclock_DoubleClick);
        pbtn_ok.Click += new System.EventHandler(this.pbtn_ok_Click);
        pbtn_cancel.Click += new System.EventHandler(this.pbtn_cancel_Click);
        pbtn_cancel.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cancelKeyUp);
        pbtn_ok.KeyUp += new System.Windows.Forms.KeyEventHandler(this.okKeyUp);
        pbtn_current.Click += new System.EventHandler(this.current_Click);

        // "hh" is the 12-hour hour and the pattern has no AM/PM designator, so 14:05:00 appears as
        // 02:05:00 in the title.
        this.Text = System.DateTime.Now.ToString("hh:mm:ss", _format);
    }

    private void cancelKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if ((e.KeyCode == System.Windows.Forms.Keys.Space))
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            if (this.CloseUp != null)
            {
                this.CloseUp(this, System.EventArgs.Empty);
            }
        }
    }
    private void okKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if ((e.KeyCode == System.Windows.Forms.Keys.Space))
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, System.EventArgs.Empty);
            }
            if (this.CloseUp != null)
            {
                this.CloseUp(this, System.EventArgs.Empty);
            }
        }
    }
    /// <summary>
    /// Escape only raises CloseUp. DialogResult and ValueChanged are left untouched.
    /// </summary>
    private void FormKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if ((e.KeyCode == System.Windows.Forms.Keys.Escape))
        {
            if (this.CloseUp != null)
            {
                this.CloseUp(this, System.EventArgs.Empty);
            }
        }
    }
    /// <summary>
    /// Jumps the clock to now and shows the same moment in the title.
    /// </summary>
    private void current_Click(object sender, System.EventArgs e)
    {
        pclock.CurrentTime = DateTime.Now;
        this.Text = System.DateTime.Now.ToString("hh:mm:ss", _format);
    }
    private void pbtn_ok_Click(object sender, System.EventArgs e)
    {
        this.DialogResult = System.Windows.Forms.DialogResult.OK;
        if (this.ValueChanged != null)
        {
            this.ValueChanged(this, System.EventArgs.Empty);
        }
        if (this.CloseUp != null)
        {
            this.CloseUp(this, System.EventArgs.Empty);
        }
    }
    /// <summary>
    /// Toggles the clock's seconds display; no value is changed.
    /// </summary>
    public void SetShowSeconds(bool bSet)
    {
        pclock.ShowSeconds = bSet;
    }
    /// <summary>
    /// A double-click anywhere on the clock accepts, raising ValueChanged then CloseUp without
    /// setting DialogResult.
    /// </summary>
    private void pclock_DoubleClick(object sender, System.EventArgs e)
    {
        if (this.ValueChanged != null)
        {
            this.ValueChanged(this, System.EventArgs.Empty);
        }
        if (this.CloseUp != null)
        {
            this.CloseUp(this, System.EventArgs.Empty);
        }
    }
    private void pbtn_cancel_Click(object sender, System.EventArgs e)
    {
        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        if (this.CloseUp != null)
        {
            this.CloseUp(this, System.EventArgs.Empty);
        }
    }
    /// <summary>
    /// Mirrors every clock change into the title using the same 12-hour pattern.
    /// </summary>
    private void pclock_TimeChanged(object sender, FarPoint.PluginCalendar.WinForms.TimeChangedEventArgs e)
    {
        DateTime aTime = (DateTime)e.Time;

        this.Text = aTime.ToString("hh:mm:ss", _format);
    }
    public System.Drawing.Point GetLocation(System.Drawing.Rectangle Area)
    {
        pbtn_ok.Value = 0;
        pbtn_cancel.Value = 0;
        pbtn_current.Value = 0;

        System.Drawing.Point aPoint1 = new System.Drawing.Point(0);
        System.Drawing.Size size1 = this.GetPreferredSize();
        System.Windows.Forms.Screen screen1 = System.Windows.Forms.Screen.FromRectangle(Area);

        aPoint1.Y = screen1.WorkingArea.Y + (screen1.WorkingArea.Height / 2) - (size1.Height / 2);
        aPoint1.X = screen1.WorkingArea.X + (screen1.WorkingArea.Width / 2) - (size1.Width / 2);

        return aPoint1;
    }
    public System.Windows.Forms.Control GetSubEditorControl()
    {
        return this;
    }
    /// <summary>
    /// Only the time-of-day part is returned, clamped to the limits. Example: with min 09:00 and
    /// max 17:00, a clock at 18:30 returns 17:00 and one at 08:15 returns 09:00.
    /// </summary>
    public object GetValue()
    {
        System.TimeSpan ts = pclock.CurrentTime.TimeOfDay;
        if ((ts >= _minTimeSpan) && (ts <= _maxTimeSpan))
        {
            return ts;
        }
        else if (ts < _minTimeSpan)
        {
            return _minTimeSpan;
        }
        return _maxTimeSpan;
    }
    /// <summary>
    /// Parsing and fallbacks match the date editor: a DateTime as is, parsed text with DateTime.Now
    /// on failure, and _default for null or empty. No range clamp is applied here.
    /// </summary>
    public void SetValue(object value)
    {
        DateTime value2;
        if ((value is DateTime))
        {
            value2 = (DateTime)value;
        }
        else if ((value != null) && (value.ToString().Length != 0))
        {

            try {

                try
                {
                    value2 = DateTime.Parse(value.ToString(), System.Globalization.CultureInfo.CurrentCulture);
                } catch(Exception){
                    throw new System.ArgumentException();
                }
            }
            catch (System.ArgumentException)
            {
                value2 = DateTime.Now;
            }
        }
        else
        {
            value2 = _default;
        }

        pclock.CurrentTime = (DateTime)value2;
        this.Text = value2.ToString("hh:mm:ss", _format);
    }
    /// <summary>
    /// Window size is the button and clock extent plus the frame. Example: Cancel right 195 plus OK
    /// left 5 gives 200, the maximum with the clock's right edge of 200. OK bottom 227 plus 5 gives
    /// 232, and the border widths are then added.
    /// </summary>
    public System.Drawing.Size GetPreferredSize()
    {
        int width = (this.Size.Width - this.ClientSize.Width);
        int height = (this.Size.Height - this.ClientSize.Height);
        int right =
            Math.Max(this.pbtn_cancel.Bounds.Right + this.pbtn_ok.Bounds.Left, this.pclock.Bounds.Right);
        int bottom = this.pbtn_ok.Bounds.Bottom + this.pbtn_ok.Bounds.Left;

        return new System.Drawing.Size(right + width, bottom + height);
    }
}
