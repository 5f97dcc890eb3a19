/*
 * Wraps the calendar control as a drop-down date sub-editor that reports changes through
 * ValueChanged and asks to close through CloseUp. The constructor applies optional colours, fonts,
 * header layout and localized names. SetValue seeds the selected value, the shown month and the
 * caption text. After that, keys, mouse clicks and day selection update the value in _val, which
 * GetValue returns. The isfiring flag makes OnDaySelected ignore day selection for as long as
 * SetValue is using the default time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;
using FarPoint.PluginCalendar.WinForms;

[Serializable]
internal class CalendarSubEditor2 : VelnoRex, ISubEditor
{
    public event EventHandler ValueChanged
    {
        add { evtValueChanged += value; }
        remove { evtValueChanged -= value; }
    }
    public event EventHandler CloseUp
    {
        add { evtCloseUp += value; }
        remove { evtCloseUp -= value; }
    }

    /// <summary>
    /// Each name array is kept only when it is long enough for a full week (7) or year (12),
    /// otherwise null. SetValue writes the kept arrays back into dfi before every caption is
    /// formatted.
    /// </summary>
    private string[] mdnams;
    private string[] mosnams;
    private string[] wkdnams;
    private string[] wkosnams;
    /// <summary>
    /// Backing delegates for the two events; every raise site checks for null, so nothing happens
    /// when no one has subscribed.
    /// </summary>
    private EventHandler evtValueChanged;
    private EventHandler evtCloseUp;
    private System.Globalization.DateTimeFormatInfo dfi;

    private IElement _CurElement;
    /// <summary>
    /// Used as the shown date when SetValue receives null or an empty string.
    /// </summary>
    private DateTime DefaultCurrentTime;
    /// <summary>
    /// While true, OnDaySelected returns at once, so seeding a value does not raise ValueChanged or
    /// overwrite _val.
    /// </summary>
    private bool isfiring;
    /// <summary>
    /// Horizontal factor from the last ScaleControl call, used by GetPreferredSize outside touch
    /// mode.
    /// </summary>
    private float scaleFactor = 1;

    /// <summary>
    /// The value handed back by GetValue. Enter, a changed day selection, SetValue and a successful
    /// parse in SetValue update it. Month and year navigation does not.
    /// </summary>
    private object _val = null;

    public CalendarSubEditor2(string[] cmdnams, string[] cmosnams, string[] cwkdnams, string[] cwkosnams,
        System.Globalization.DateTimeFormatInfo dfi,
        VisualStyles vs, DateTime time, System.Drawing.Color cellBackColor, System.Drawing.Color cellForeColor, System.Drawing.Font cellFont,
        WeekdayDock wdDock, int wdHHeight, System.Drawing.Color wdBackColor, System.Drawing.Color wdForeColor, System.Drawing.Font wdFont,
        HeaderDock yrDock, int yrHHeight, HeaderStyle yrHStyle, System.Drawing.Color yrBackColor, System.Drawing.Color yrForeColor, System.Drawing.Font yrFont,
        HeaderDock mosDock, int mosHHeight, HeaderStyle mosHStyle, System.Drawing.Color mosBackColor, System.Drawing.Color mosForeColor, System.Drawing.Font mosFont,
        bool showSurroundingDays, System.Drawing.Color surroundingDaysForeColor, SingleLineHeader isHeaderSingleLine)
    {
        // Length checks guard later indexing. For example, a 6-element weekday array becomes null
        // and the control keeps its default names.
        this.mdnams = (cmdnams != null && cmdnams.Length > 6) ? cmdnams : null;
        this.mosnams = (cmosnams != null && cmosnams.Length > 11) ? cmosnams : null;
        this.wkdnams = (cwkdnams != null && cwkdnams.Length > 6) ? cwkdnams : null;
        this.wkosnams = (cwkosnams != null && cwkosnams.Length > 11) ? cwkosnams : null;
        // Reads dfi before it is stored, so dfi must not be null.
        this.FirstDayOfWeek = dfi.FirstDayOfWeek;
        this.DefaultCurrentTime = time;
        this.MultiSelect = false;
        this.Selectable = false;

        // Color.Empty and a null font mean "keep the control's default", here and for the header
        // elements below.
        if (cellBackColor != System.Drawing.Color.Empty)
        {
            this.DefaultElementBackColor = cellBackColor;
        }
        if (cellForeColor != System.Drawing.Color.Empty)
        {
            this.DefaultElementForeColor = cellForeColor;
        }
        if (cellFont != null)
        {
            this.DefaultElementFont = cellFont;
        }

        // The weekday, year and month header elements are cast to ElementWindowless to reach their
        // colour and font properties.
        if (wdBackColor != System.Drawing.Color.Empty)
            (GetWeekdaysElement() as ElementWindowless).BackColor = wdBackColor;
        if (wdForeColor != System.Drawing.Color.Empty)
            (GetWeekdaysElement() as ElementWindowless).ForeColor = wdForeColor;
        if (wdFont != null)
            (GetWeekdaysElement() as ElementWindowless).Font = wdFont;

        if (yrBackColor != System.Drawing.Color.Empty)
            (GetYearElement() as ElementWindowless).BackColor = yrBackColor;
        if (yrForeColor != System.Drawing.Color.Empty)
            (GetYearElement() as ElementWindowless).ForeColor = yrForeColor;
        if (yrFont != null)
            (GetYearElement() as ElementWindowless).Font = yrFont;

        if (mosBackColor != System.Drawing.Color.Empty)
            (GetMonthElement() as ElementWindowless).BackColor = mosBackColor;
        if (mosForeColor != System.Drawing.Color.Empty)
            (GetMonthElement() as ElementWindowless).ForeColor = mosForeColor;
        if (mosFont != null)
            (GetMonthElement() as ElementWindowless).Font = mosFont;

        this.WeekdayDock = wdDock;
        this.WeekdayHeaderHeight = wdHHeight;

        this.YearDock = yrDock;
        this.YearHeaderHeight = yrHHeight;
        this.YearHeaderStyle = yrHStyle;

        this.MonthDock = mosDock;
        this.MonthHeaderHeight = mosHHeight;
        this.MonthHeaderStyle = mosHStyle;

        this.ShowSurroundingDays = showSurroundingDays;
        this.SurroundingDaysForeColor = surroundingDaysForeColor;
        this.SingleLineHeader = isHeaderSingleLine;

        (GetMonthElement() as ElementWithButtons).VisualStyles = vs;
        (GetYearElement() as ElementWithButtons).VisualStyles = vs;

        // Uses the same 7-element rule as wkdnams, while MonthNames receives cmosnams unchecked.
        this.DayNames = (cwkdnams != null && cwkdnams.Length > 6) ? cwkdnams : null;
        this.MonthNames = cmosnams;

        this.dfi = dfi;
        // Only a Japanese calendar gets a fixed lower bound for DateMin. Other calendars keep the
        // control's default.
        if (this.dfi.Calendar is System.Globalization.JapaneseCalendar)
        {
            this.DateMin = new DateTime(1868, 9, 8);
        }

        if (cmdnams != null)
        {
            // Makes the "dddd" pattern in SetValue's caption use the supplied day names.
            this.dfi.DayNames = cmdnams;
        }
        if (cmosnams != null)
        {
            // DateTimeFormatInfo.MonthNames needs 13 entries, so the 12 names are copied and the
            // 13th is left empty.
            string[] wks = new string[13];
            for (int i = 0; i < cmosnams.Length; i++)
            {
                wks[i] = cmosnams[i];
            }
            wks[12] = "";
            this.dfi.MonthNames = wks;
        }
    }


    /// <summary>
    /// Escape only requests closing and leaves _val unchanged. Enter commits CurrentDate, then
    /// notifies, then closes.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Escape)
        {
            if (evtCloseUp != null)
            {
                evtCloseUp(this, EventArgs.Empty);
            }
        }
        else if (e.KeyCode == Keys.Return)
        {
            // Set before the events fire, so a handler that calls GetValue sees the committed
            // date.
            this._val = CurrentDate;

            if (evtValueChanged != null)
            {
                evtValueChanged(this, EventArgs.Empty);
            }

            if (evtCloseUp != null)
            {
                evtCloseUp(this, EventArgs.Empty);
            }
        }

        // The base handler runs after the events, so any key handling it does happens after the
        // editor may have asked to close.
        base.OnKeyDown(e);
    }

    protected override void OnDoubleClick(EventArgs e)
    {
        base.OnDoubleClick(e);

        // A double-click commits only on a day cell. Its number must fit the displayed month: with
        // a 28-day month, a cell numbered 30 is ignored.
        if (GetElementUnderMouse() is DayElement)
        {
            DayElement elm = GetElementUnderMouse() as DayElement;
            if (DateTime.DaysInMonth(this.Year, this.Month) >= elm.Day)
            {
                if (evtValueChanged != null) evtValueChanged(this, EventArgs.Empty);
                if (evtCloseUp != null) evtCloseUp(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// The base runs first and its result is always returned. Ctrl+Left/Right moves the shown month
    /// and PageUp/PageDown moves the year, then ValueChanged is raised.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
        bool ret = base.ProcessDialogKey(keyData);

        DateTime wk = this.CurrentDate;
        bool _isFire = false;

        switch (keyData & Keys.KeyCode)
        {
            case Keys.Left:
                // Equality means Ctrl alone. Ctrl+Shift+Left does not match.
                if (ModifierKeys == Keys.Control)
                {
                    // AddMonths(-1) on January of year 1 would throw, so the date is pinned to
                    // DateTime.MinValue instead. The Right case mirrors this at year 9999.
                    if (1 == wk.Year && 1 == wk.Month)
                    {
                        wk = DateTime.MinValue;
                    }
                    else
                    {
                        wk = wk.AddMonths(-1);
                    }

                    _isFire = true;
                }
                break;
            case Keys.Right:
                if (ModifierKeys == Keys.Control)
                {
                    if (9999 == wk.Year && 12 == wk.Month)
                    {
                        wk = DateTime.MaxValue;
                    }
                    else
                    {
                        wk = wk.AddMonths(1);
                    }

                    _isFire = true;
                }
                break;
            case Keys.PageUp:
                // AddYears past year 1 or 9999 would throw, so the key is ignored at those edges
                // and no event fires.
                if (1 != wk.Year)
                {
                    wk = wk.AddYears(-1);

                    _isFire = true;
                }
                break;
            case Keys.PageDown:
                if (9999 != wk.Year)
                {
                    wk = wk.AddYears(1);

                    _isFire = true;
                }
                break;
        }

        if (_isFire)
        {
            // Only CurrentDate moves here. _val keeps its previous value.
            this.CurrentDate = wk;
            if (this.evtValueChanged != null)
            {
                this.evtValueChanged(this, EventArgs.Empty);
            }
        }

        return ret;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        // Remembers which element the press started on. OnMouseUp uses this element, not the one
        // under the cursor at release.
        this._CurElement = this.GetElementUnderMouse();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);

        // A press that began on a valid day cell requests closing even if the mouse is released
        // elsewhere. This path raises no ValueChanged.
        if (this._CurElement is DayElement)
        {
            DayElement elm = this._CurElement as DayElement;
            if (DateTime.DaysInMonth(this.Year, this.Month) >= elm.Day)
            {
                if (evtCloseUp != null)
                {
                    evtCloseUp(this, EventArgs.Empty);
                }
            }
        }
    }

    protected override void OnElementDropListClosed(EventArgs e)
    {
        base.OnElementDropListClosed(e);

        // Closing a header drop list ends the edit only if focus has also left this control.
        // Otherwise the user is still working in the calendar.
        if (this.ContainsFocus == false)
        {
            if (evtCloseUp != null)
            {
                evtCloseUp(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// The base runs first so that a handler can set e.Cancel, which stops the commit.
    /// </summary>
    protected override void OnDaySelected(DaySelectedEventArgs e)
    {
        if (this.isfiring) return;

        base.OnDaySelected(e);

        if (!e.Cancel)
        {
            // Equals on the boxed _val suppresses repeat notifications when the same day is
            // selected again.
            if (!e.SelectedDate.Equals(this._val))
            {
                this._val = e.SelectedDate;
                if (this.evtValueChanged != null)
                    this.evtValueChanged(this, EventArgs.Empty);
            }
        }
    }

    #region ISubEditor ёоЙі

    /// <summary>
    /// Always Point.Empty, leaving placement to the caller.
    /// </summary>
    public System.Drawing.Point GetLocation(System.Drawing.Rectangle availableEditRect)
    {
        return Point.Empty;
    }

    public Control GetSubEditorControl()
    {
        return this;
    }

    public object GetValue()
    {
        return this._val;
    }

    /// <summary>
    /// Accepts a DateTime, a string parsed with the current culture, or null/empty (uses
    /// DefaultCurrentTime). An unparsable string shows DateTime.Now but leaves _val as the raw
    /// input.
    /// </summary>
    public void SetValue(object value)
    {
        this._val = value;

        // Saved so the flag is restored to its earlier state rather than forced to false.
        bool flagNowSelecting = this.isfiring;

        DateTime current;

        if (value is DateTime)
        {
            current = (DateTime)value;
        }
        else if (value != null && value.ToString().Length != 0)
        {
            if (DateTime.TryParse(value.ToString(), System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat,
                System.Globalization.DateTimeStyles.None, out current))
                this._val = current;
            else
                current = DateTime.Now;
        }
        else
        {
            // Only the default-time branch suppresses OnDaySelected.
            this.isfiring = true;
            current = this.DefaultCurrentTime;
        }

        // A date past DateMax becomes the day before DateMax (or MinValue when DateMax is
        // MinValue). A date before DateMin becomes DateMin. For example, with DateMax at midnight
        // on the 10th, an input on the 12th shows the 9th.
        if (DateTime.Compare(current, this.DateMax) > 0)
        {
            if (DateTime.Compare(DateTime.MinValue, this.DateMax) != 0)
            {
                current = this.DateMax.AddDays(-1);
            }
            else
            {
                current = DateTime.MinValue;
            }
        }
        else if (DateTime.Compare(this.DateMin, current) > 0)
        {
            current = this.DateMin;
        }
        this.CurrentDate = current;

        // Re-applied on every call, so names set on dfi elsewhere are overwritten before the
        // caption is built.
        if (this.mdnams != null)
        {
            this.dfi.DayNames = this.mdnams;
        }
        if (mosnams != null)
        {
            string[] wks = new string[13];
            for (int i = 0; i < mosnams.Length; i++)
            {
                wks[i] = mosnams[i];
            }
            wks[12] = "";
            this.dfi.MonthNames = wks;
        }

        // dddd and MMMM take their text from dfi's day and month names.
        this.Text = current.ToString("dddd, MMMM dd yyyy", this.dfi);

        this.isfiring = flagNowSelecting;
    }
    #endregion

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        // Only the width factor is kept. GetPreferredSize scales both dimensions by it.
        this.scaleFactor = factor.Width;
    }

    #region ISubEditor ёоЙі

    /// <summary>
    /// The base size is 206×260. In touch mode a scale of 1.25 gives Math.Round(257.5)=258 by 325.
    /// Otherwise a factor of 1.5 truncates to 309×390.
    /// </summary>
    public Size GetPreferredSize()
    {
        if (base.IsTouchStatus)
        {
            var togW = (int)Math.Round(206f * base.TouchDropDownScale);
            var togH = (int)Math.Round(260f * base.TouchDropDownScale);
            return new Size(togW, togH);
        }
        else
        {
            return new Size((int)(206f * this.scaleFactor), (int)(260f * this.scaleFactor));
        }
    }

    #endregion
}
