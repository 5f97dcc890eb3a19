/*
 * Drop-down date picker for editing a cell. The constructor copies styling onto the base
 * calendar's weekday, year and month elements. SetValue loads a cell value into the calendar,
 * clamped to DateMin and DateMax, and GetValue returns whatever currentValue holds. Day selection,
 * Enter and Ctrl+arrow or Page key moves raise ValueChanged. Escape, Enter, mouse-up or
 * double-click on a valid day, and a drop list closing with focus elsewhere raise CloseUp.
 * suppressDaySelected is raised while an empty value is loaded, so that load is not reported as a
 * pick.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.PluginCalendar.WinForms;

/// <summary>
/// Drop-down calendar used to pick a date while editing a cell.
/// </summary>
[Serializable]
internal class CalendarEditor : VelnoRex, ISubEditor
{
    /// <summary>
    /// The four name arrays are null unless the caller gave at least 7 day names or 12 month names.
    /// </summary>
    private string[] dayNames;
    private string[] monthNames;
    private string[] shortDayNames;
    private string[] shortMonthNames;
    private DateTimeFormatInfo dateTimeFormat;
    /// <summary>
    /// Element under the pointer at the last mouse-down; OnMouseUp and OnDoubleClick read its day
    /// number.
    /// </summary>
    private IElement mouseDownElement;
    /// <summary>
    /// Shown by SetValue when the value is null or its text is empty.
    /// </summary>
    private DateTime defaultDate;
    /// <summary>
    /// While true, OnDaySelected returns at once; SetValue sets it only for empty values and
    /// restores the previous setting at the end.
    /// </summary>
    private bool suppressDaySelected;
    /// <summary>
    /// Returned by GetValue; holds a DateTime, null, or the raw object given to SetValue when that
    /// could not be parsed as a date.
    /// </summary>
    private object currentValue;
    /// <summary>
    /// Width factor from the last ScaleControl, used for both dimensions in GetPreferredSize.
    /// </summary>
    private float scaleFactor = 1f;

    public event EventHandler ValueChanged;

    public event EventHandler CloseUp;

    public CalendarEditor(string[] dayNames, string[] monthNames, string[] shortDayNames, string[] shortMonthNames,
        DateTimeFormatInfo format, FarPoint.Win.VisualStyles visualStyles, DateTime defaultDate,
        Color elementBackColor, Color elementForeColor, Font elementFont,
        WeekdayDock weekdayDock, int weekdayHeaderHeight, Color weekdayBackColor, Color weekdayForeColor, Font weekdayFont,
        HeaderDock yearDock, int yearHeaderHeight, HeaderStyle yearHeaderStyle, Color yearBackColor, Color yearForeColor, Font yearFont,
        HeaderDock monthDock, int monthHeaderHeight, HeaderStyle monthHeaderStyle, Color monthBackColor, Color monthForeColor, Font monthFont,
        bool showSurroundingDays, Color surroundingDaysForeColor, SingleLineHeader singleLineHeader)
    {
        // Length > 6 means at least seven entries, one per weekday; shorter arrays become null and
        // are never applied.
        this.dayNames = dayNames != null && dayNames.Length > 6 ? dayNames : null;
        // Length > 11 means at least twelve entries, one per month.
        this.monthNames = monthNames != null && monthNames.Length > 11 ? monthNames : null;
        this.shortDayNames = shortDayNames != null && shortDayNames.Length > 6 ? shortDayNames : null;
        this.shortMonthNames = shortMonthNames != null && shortMonthNames.Length > 11 ? shortMonthNames : null;
        FirstDayOfWeek = format.FirstDayOfWeek;
        this.defaultDate = defaultDate;
        MultiSelect = false;
        Selectable = false;

        // Color.Empty or a null font leaves the base default in place; the weekday, year and month
        // blocks below follow the same rule.
        if (elementBackColor != Color.Empty)
        {
            DefaultElementBackColor = elementBackColor;
        }
        if (elementForeColor != Color.Empty)
        {
            DefaultElementForeColor = elementForeColor;
        }
        if (elementFont != null)
        {
            DefaultElementFont = elementFont;
        }

        if (weekdayBackColor != Color.Empty)
        {
            GetWeekdaysElement().BackColor = weekdayBackColor;
        }
        if (weekdayForeColor != Color.Empty)
        {
            GetWeekdaysElement().ForeColor = weekdayForeColor;
        }
        if (weekdayFont != null)
        {
            GetWeekdaysElement().Font = weekdayFont;
        }

        if (yearBackColor != Color.Empty)
        {
            GetYearElement().BackColor = yearBackColor;
        }
        if (yearForeColor != Color.Empty)
        {
            GetYearElement().ForeColor = yearForeColor;
        }
        if (yearFont != null)
        {
            GetYearElement().Font = yearFont;
        }

        if (monthBackColor != Color.Empty)
        {
            GetMonthElement().BackColor = monthBackColor;
        }
        if (monthForeColor != Color.Empty)
        {
            GetMonthElement().ForeColor = monthForeColor;
        }
        if (monthFont != null)
        {
            GetMonthElement().Font = monthFont;
        }

        WeekdayDock = weekdayDock;
        WeekdayHeaderHeight = weekdayHeaderHeight;
        YearDock = yearDock;
        YearHeaderHeight = yearHeaderHeight;
        YearHeaderStyle = yearHeaderStyle;
        MonthDock = monthDock;
        MonthHeaderHeight = monthHeaderHeight;
        MonthHeaderStyle = monthHeaderStyle;
        ShowSurroundingDays = showSurroundingDays;
        SurroundingDaysForeColor = surroundingDaysForeColor;
        SingleLineHeader = singleLineHeader;
        GetMonthElement().VisualStyles = visualStyles;
        GetYearElement().VisualStyles = visualStyles;
        // The weekday header shows the short names, while the full names go into dateTimeFormat
        // for the Text string.
        DayNames = shortDayNames != null && shortDayNames.Length > 6 ? shortDayNames : null;
        MonthNames = this.monthNames;

        dateTimeFormat = format;
        // DateMin is raised to the earliest date JapaneseCalendar supports, so dates picked here
        // stay formattable with that calendar.
        if (dateTimeFormat.Calendar is JapaneseCalendar)
        {
            DateMin = new DateTime(1868, 9, 8);
        }
        ApplyLocalizedNames();
    }

    /// <summary>
    /// Puts the full day and month names into dateTimeFormat, so the text formatted next uses
    /// them.
    /// </summary>
    private void ApplyLocalizedNames()
    {
        if (dayNames != null)
        {
            dateTimeFormat.DayNames = dayNames;
        }
        if (monthNames != null)
        {
            // DateTimeFormatInfo.MonthNames needs 13 entries, the last for a thirteenth month, so
            // a 12-name list is padded with an empty string.
            string[] names = new string[13];
            // Copies at most 12 names even if the array is longer.
            for (int index = 0; index < monthNames.Length && index < 12; index++)
            {
                names[index] = monthNames[index];
            }
            names[12] = string.Empty;
            dateTimeFormat.MonthNames = names;
        }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Escape closes without touching currentValue; Enter first copies CurrentDate into
        // currentValue so ValueChanged handlers read the new date through GetValue.
        if (e.KeyCode == Keys.Escape)
        {
            if (CloseUp != null)
            {
                CloseUp(this, EventArgs.Empty);
            }
        }
        else if (e.KeyCode == Keys.Enter)
        {
            currentValue = CurrentDate;
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
            if (CloseUp != null)
            {
                CloseUp(this, EventArgs.Empty);
            }
        }
        // The base control still handles the key after the events are raised.
        base.OnKeyDown(e);
    }

    protected override void OnDoubleClick(EventArgs e)
    {
        base.OnDoubleClick(e);
        // The element type is checked now, but the day number comes from the element captured at
        // mouse-down.
        if (GetElementUnderMouse() is DayElement)
        {
            DayElement dayElement = mouseDownElement as DayElement;
            // The day must exist in the shown month: an element numbered 31 while February 2023 is
            // shown fails, since DaysInMonth gives 28.
            if (DateTime.DaysInMonth(Year, Month) >= dayElement.Day)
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
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
        // The base handles the key first, and its result is returned unchanged.
        bool result = base.ProcessDialogKey(keyData);
        DateTime date = CurrentDate;
        bool changed = false;
        // Masking with KeyCode ignores modifiers here; Ctrl is checked separately below.
        switch (keyData & Keys.KeyCode)
        {
            case Keys.Left:
                // ModifierKeys must equal Control exactly, so Ctrl+Shift+Left does nothing here.
                if (ModifierKeys == Keys.Control)
                {
                    // AddMonths(-1) on January of year 1 would throw ArgumentOutOfRangeException,
                    // so the date clamps to DateTime.MinValue.
                    if (date.Year == 1 && date.Month == 1)
                    {
                        date = DateTime.MinValue;
                    }
                    else
                    {
                        date = date.AddMonths(-1);
                    }
                    changed = true;
                }
                break;
            case Keys.Right:
                if (ModifierKeys == Keys.Control)
                {
                    // AddMonths(1) on December 9999 would throw, so the date clamps to
                    // DateTime.MaxValue.
                    if (date.Month == 12 && date.Year == 9999)
                    {
                        date = DateTime.MaxValue;
                    }
                    else
                    {
                        date = date.AddMonths(1);
                    }
                    changed = true;
                }
                break;
            case Keys.PageUp:
                // In year 1 PageUp does nothing, since AddYears(-1) would throw.
                if (date.Year != 1)
                {
                    date = date.AddYears(-1);
                    changed = true;
                }
                break;
            case Keys.PageDown:
                if (date.Year != 9999)
                {
                    date = date.AddYears(1);
                    changed = true;
                }
                break;
        }
        // ValueChanged is raised only when a key actually moved the date.
        if (changed)
        {
            CurrentDate = date;
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }
        return result;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        mouseDownElement = GetElementUnderMouse();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        if (mouseDownElement is DayElement)
        {
            DayElement dayElement = mouseDownElement as DayElement;
            // Raises only CloseUp, not ValueChanged; the same days-in-month check as OnDoubleClick
            // applies.
            if (DateTime.DaysInMonth(Year, Month) >= dayElement.Day && CloseUp != null)
            {
                CloseUp(this, EventArgs.Empty);
            }
        }
    }

    protected override void OnElementDropListClosed(EventArgs e)
    {
        base.OnElementDropListClosed(e);
        // The editor closes only if focus has left the calendar; if focus is back inside, it stays
        // open.
        if (!ContainsFocus && CloseUp != null)
        {
            CloseUp(this, EventArgs.Empty);
        }
    }

    protected override void OnDaySelected(DaySelectedEventArgs e)
    {
        if (suppressDaySelected)
        {
            return;
        }
        base.OnDaySelected(e);
        // Cancelled picks and picks equal to currentValue raise nothing; a raw non-DateTime
        // currentValue never compares equal to a date.
        if (!e.Cancel && !e.SelectedDate.Equals(currentValue))
        {
            currentValue = e.SelectedDate;
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }
    }

    public Point GetLocation(Rectangle rect)
    {
        // Returns Point.Empty for any rect.
        return Point.Empty;
    }

    public Control GetSubEditorControl()
    {
        return this;
    }

    public object GetValue()
    {
        return currentValue;
    }

    public void SetValue(object value)
    {
        // The raw value is stored first and replaced only when text parses to a DateTime.
        currentValue = value;
        bool oldSuppress = suppressDaySelected;
        DateTime date;
        if (value is DateTime)
        {
            date = (DateTime)value;
        }
        else if (value != null && value.ToString().Length != 0)
        {
            // Parsed with the current culture; on failure the calendar shows now while
            // currentValue keeps the raw object.
            if (DateTime.TryParse(value.ToString(), CultureInfo.CurrentCulture.DateTimeFormat, DateTimeStyles.None, out date))
            {
                currentValue = date;
            }
            else
            {
                date = DateTime.Now;
            }
        }
        else
        {
            suppressDaySelected = true;
            date = defaultDate;
        }

        // Only the shown date is clamped, not currentValue: with DateMax 2030-12-31, a value of
        // 2035-01-01 shows 2030-12-30.
        if (DateTime.Compare(date, DateMax) > 0)
        {
            // When DateMax equals DateTime.MinValue, subtracting a day would throw, so MinValue is
            // used instead.
            if (DateTime.Compare(DateTime.MinValue, DateMax) != 0)
            {
                date = DateMax.AddDays(-1d);
            }
            else
            {
                date = DateTime.MinValue;
            }
        }
        else if (DateTime.Compare(DateMin, date) > 0)
        {
            date = DateMin;
        }
        CurrentDate = date;

        // Names are reapplied right before formatting so Text uses the localized full names.
        ApplyLocalizedNames();
        // With default English names, 2024-03-04 gives "Monday, March 04 2024".
        Text = date.ToString("dddd, MMMM dd yyyy", dateTimeFormat);
        suppressDaySelected = oldSuppress;
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        // Only the horizontal factor is kept.
        scaleFactor = factor.Width;
    }

    public Size GetPreferredSize()
    {
        // Touch mode rounds with TouchDropDownScale; otherwise the size is truncated, so
        // scaleFactor 1.25 gives 257 x 325.
        if (IsTouchStatus)
        {
            return new Size((int)Math.Round(206f * TouchDropDownScale), (int)Math.Round(260f * TouchDropDownScale));
        }
        return new Size((int)(206f * scaleFactor), (int)(260f * scaleFactor));
    }
}
