namespace FarPoint.PluginCalendar.WinForms
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Security.Permissions;
    using System.Globalization;
    using FarPoint.Win;
    using System.Drawing.Design;
    using FarPoint.Win.SuperEdit;

    /// <summary>
    /// Represents a standard windows month calendar control. It allows
    /// users to easily select single or multiple dates.
    /// <para>
    /// The calendar consists of one or more Elements: seven DayElement objects (which make up the
    /// main days of the month display), a MonthElement (which contains the month name display), a
    /// YearElement (which contains the year display), a WeekdaysElement (which contains the day-of-week
    /// headers), and finally zero or more RecurringDateElement objects and SpecificDateElement objects
    /// (whose locations must not conflict with the main month display).  Click events for each of these
    /// objects triggers the appropriate events in the calendar.
    /// </para>
    /// <para>
    /// Programmatically, additional properties and functions are available for user control.
    /// For instance, the month headers and year headers can be positioned to the top (default), bottom,
    /// left, right, or hidden using the <see cref="YearDock"/>, <see cref="MonthDock"/>, and
    /// <see cref="SingleLineHeader"/> properties. Header styles can be changed using
    /// <see cref="YearHeaderStyle"/> and <see cref="MonthHeaderStyle"/> among other properties.
    /// </para>
    /// <para>
    /// Days of the month normally include the four spin arrows (previous month, previous year, next
    /// month, and next year), and the date of months for previous and next months should be easily
    /// calculable within the calendar. Both of these can be easily changed using the
    /// <see cref="ShowSurroundingDays"/> property and the
    /// <see cref="SurroundingDaysForeColor"/> property.
    /// </para>
    /// <para>
    /// Events which can be handled to change calendar behavior include <see cref="DaySelected"/>,
    /// <see cref="MonthChanging"/>, <see cref="MonthChanged"/>,
    /// <see cref="YearChanging"/>, and <see cref="YearChanged"/>. DaySelected event triggers when the user
    /// clicks on a calendar day, the MonthChanging and MonthChanged events trigger when the user or
    /// program changes the current month, and the YearChanging and YearChanged events trigger when
    /// the user or program changes the current year.
    /// </para>
    /// </summary>
    [
    ToolboxItem(false),
    ]
    public class VelnoRex : ElementControl, IElementNotify, IStateNotify, IMonthChangingNotify, IYearChangingNotify, IMonthChangedNotify, IYearChangedNotify
    {
        private static License license;

        private ArrayList selectedDates;
        private DateTime currentDate;
        private DateTime dateMax;
        private DateTime dateMin;
        private DayOfWeek firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;

        private bool isFirstSelection;
        private Rectangle daysRect;
        private Rectangle dayCellRect;
        private ElementStyle selectionStyle;
        
        /// <summary>
        /// The day that was last pressed with the mouse.
        /// </summary>
        private DayElement mouseDownDay;
        /// <summary>
        /// The current day that has the focus rectangle on it. 
        /// </summary>
        private DayElement focusedDay;

        private HeaderDock yearDock;
        private HeaderDock monthDock;
        private WeekdayDock weekdayDock;
        private bool multiSelect;
        private bool showYear;

        private SingleLineHeader singleLineHeader;

        private bool showSurroundingDays;
        private Color surroundingDaysForeColor;
        private bool suppressElementNotify;
        private Color defaultElementBackColor;
        private Color defaultElementForeColor;
        private Font defaultElementFont;
        [NonSerialized] private float touchDropDownScale=1.0f;
        private MouseTarget mouseTarget;

        private int defaultHeaderHeight;
        private int monthHeaderHeight;
        private int yearHeaderHeight;
        private int weekdayHeaderHeight;

        private string[] dayNames;
        private string[] monthNames;

        private EventRelayElement mouseRouter;
        private FarPoint.Win.Touch.MouseTapStylusStatusTracker statusTracker;

        private System.ComponentModel.Container components = null;
        private bool bypassRangeCheck;

        /// <summary>
        /// Override for the OnElementDropListClosed method.
        /// </summary>
        protected virtual void OnElementDropListClosed(EventArgs e)
        {
        }

        internal void RaiseElementDropListClosed()
        {
            this.OnElementDropListClosed(new EventArgs());
        }

        /// <summary>
        /// Gets whether the current message is Touch or not.
        /// </summary>
        /// <value>True is Touch, otherwise it is False.</value>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsTouchStatus{
            get{
                // Reflects the device type of the last message seen by the tracker.
                return this.statusTracker.DeviceType == FarPoint.Win.Touch.MessageDeviceType.Touch;
            }
        }

        /// <summary>
        /// Sets and gets a scale value of the inner button in dropdown button area when the message is Touch.
        /// </summary>
        /// <value>Defalut value is 1.0f.</value>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public float TouchDropDownScale{
            get{
                return touchDropDownScale;
            }
            set{
                touchDropDownScale = value;
            }
        }

        /// <summary>
        /// Occurs when the user clicks to select a specific day.
        /// </summary>
        /// <returns>
        /// This passes a DaySelectedEventHandler object, which contains information about the selected day.
        /// </returns>
        [Category("Misc")]
        [HelpTopic("VelnoRex.DaySelected")]
        public event DaySelectedEventHandler DaySelected;

        /// <summary>
        /// Occurs when the current calendar year is changing.
        /// </summary>
        /// <returns>
        /// This passes a YearChangingEventHandler object, which contains information about the change in years.
        /// </returns>
        [Category("Misc")]
        [HelpTopic("VelnoRex.YearChanging")]
        public event YearChangingEventHandler YearChanging;

        /// <summary>
        /// Occurs when the current calendar month is changing.
        /// </summary>
        /// <returns>
        /// This passes a MonthChangingEventHandler object, which contains information about the change in months.
        /// </returns>
        [Category("Misc")]
        [HelpTopic("VelnoRex.MonthChanging")]
        public event MonthChangingEventHandler MonthChanging;

        /// <summary>
        /// Occurs when the calendar year has been changed.
        /// </summary>
        /// <returns>
        /// This passes a YearChangedEventHandler object, which contains information about the change in years.
        /// </returns>
        [Category("Misc")]
        [HelpTopic("VelnoRex.YearChanged")]
        public event YearChangedEventHandler YearChanged;

        /// <summary>
        /// Occurs when the calendar month has been changed.
        /// </summary>
        /// <returns>
        /// This passes a MonthChangedEventHandler object, which contains information about the change in months.
        /// </returns>
        [Category("Misc")]
        [HelpTopic("VelnoRex.MonthChanged")]
        public event MonthChangedEventHandler MonthChanged;
        
        /// <summary>
        /// Instantiates a new instance of the VelnoRex control.
        /// </summary>
        public VelnoRex()
        {
            //Set-up the tracker.
            statusTracker = new FarPoint.Win.Touch.MouseTapStylusStatusTracker();
            statusTracker.Attach();
        }

        /// <summary>
        /// Instantiates a new instance of the VelnoRex control, overriding the
        /// the default year visibility state.
        /// </summary>
        /// <param name="showYear">Sets the visibility state of the year header.</param>
        public VelnoRex(bool showYear):this()
        {
            this.showYear = showYear;

            if (!this.showYear)
            {
                YearElement year;
                if ((year = this.GetYearElement()) != null)
                {
                    yearDock = HeaderDock.Hidden;
                    year.Visible = false;
                }
            }
        }

        /// <summary>
        /// Instantiates a new instance of the VelnoRex control, retaining attributes defined in
        /// another VelnoRex object.
        /// </summary>
        /// <param name="cloneFrom"><see cref="Object"/> to CloneFrom.</param>
        protected VelnoRex(object cloneFrom):base(cloneFrom)
        {
            // Cloning from anything else leaves a default-constructed control.
            if (!(cloneFrom is VelnoRex))
            {
                return;
            }

            VelnoRex from = (VelnoRex)cloneFrom;
            this.yearDock = from.YearDock;
            this.monthDock = from.MonthDock;
            this.weekdayDock = from.WeekdayDock;
            this.singleLineHeader = from.SingleLineHeader;

            this.multiSelect = from.MultiSelect;

            foreach (IElement element in from.Elements)
            {
                this.Elements.Add(element);
            }

            // The new control registers for element notifications before handlers are attached and
            // the date is shown.
            this.Elements.AddNotify(this);

            this.showYear = from.YearVisible;
            this.showSurroundingDays = from.ShowSurroundingDays;
            this.surroundingDaysForeColor = from.SurroundingDaysForeColor;

            this.defaultElementBackColor = from.DefaultElementBackColor;
            this.defaultElementForeColor = from.DefaultElementForeColor;
            this.defaultElementFont = from.DefaultElementFont;
            this.AttachEventHandlers(null);
            // Shown last, so the range and element handlers are in place when the date is applied.
            this.ShowDate(from.CurrentDate);
        }

        /// <summary>
        /// Creates a copy of this VelnoRex control. 
        /// </summary>
        /// <returns>A new <see cref="Object"/>, containing a clone of this VelnoRex control.</returns>
        public override object Clone()
        {
            return new VelnoRex(this);
        }

        /// <summary>
        /// Attaches mouse event handlers for the mouse router class method.
        /// </summary>
        protected virtual void AttachMouseEventRouterHandlers()
        {
            this.mouseRouter.Parent = this;
            this.mouseRouter.MouseDown += new MouseEventHandler(this.OnMouseRouterMouseDown);
            this.mouseRouter.MouseUp += new MouseEventHandler(this.OnMouseRouterMouseUp);
            this.mouseRouter.Click += new EventHandler(this.OnMouseRouterClick);
            this.mouseRouter.DoubleClick += new EventHandler(this.OnMouseRouterDoubleClick);
        }

        /// <summary>
        /// Attaches the day events and the day element notification.
        /// </summary>
        /// <param name="day">The day to have its evnets attached.</param>
        protected virtual void AttachDayEvents(DayElement day)
        {
            day.Parent = this;
            // Earlier listeners are removed first, so attaching the same day twice does not double
            // notifications.
            day.DetachListeners();
            day.AddStateNotify(this);
        }

        /// <summary>
        /// Attaches the month events and the day element notification.
        /// </summary>
        /// <param name="month">The MonthElement element.</param>
        protected virtual void AttachMonthEvents(MonthElement month)
        {
            month.Parent = this;
            month.DetachListeners();
            month.AddMonthChangingNotify(this);
            month.AddMonthChangedNotify(this);
            month.FontChanged += new EventHandler(this.OnMonthFontChanged);
        }

        /// <summary>
        /// Attaches the year events and the year element notification.
        /// </summary>
        /// <param name="year">The YearElement to have its events attached.</param>
        protected virtual void AttachYearEvents(YearElement year)
        {
            year.Parent = this;
            year.DetachListeners();
            year.AddYearChangingNotify(this);
            year.AddYearChangedNotify(this);
            year.FontChanged += new EventHandler(this.OnYearFontChanged);
        }

        /// <summary>
        /// Attaches the weekday header events.
        /// </summary>
        /// <param name="weekdays">The WeekdaysElement to have its events attached.</param>
        protected virtual void AttachWeekdaysEvents(WeekdaysElement weekdays)
        {
            weekdays.Parent = this;
            weekdays.DetachListeners();
            weekdays.FontChanged += new EventHandler(this.OnWeekdaysFontChanged);
        }

        /// <summary>
        /// Attaches events and event notification for elements added to the calendar.
        /// </summary>
        /// <param name="newE">The element to add.</param>
        protected virtual void AttachEventHandlers(object newE)
        {
            // Null means attach to every element and then rebuild child controls. Otherwise only
            // the one element is handled.
            if (newE == null)
            {
                foreach (IElement element in this.Elements)
                {
                    if (element is DayElement)
                    {
                        this.AttachDayEvents((DayElement)element);
                    }
                    else if (element is YearElement)
                    {
                        this.AttachYearEvents((YearElement)element);
                    }
                    else if (element is MonthElement)
                    {
                        this.AttachMonthEvents((MonthElement)element);
                    }
                    else if (element is WeekdaysElement)
                    {
                        this.AttachWeekdaysEvents((WeekdaysElement)element);
                    }
                }

                this.Sync();
                return;
            }
            if (newE is DayElement)
            {
                this.AttachDayEvents((DayElement)newE);
                return;
            }
            
            if (newE is YearElement)
            {
                this.AttachYearEvents((YearElement)newE);
                return;
            }
            
            if (newE is MonthElement)
            {
                this.AttachMonthEvents((MonthElement)newE);
                return;
            }
            
            if (newE is WeekdaysElement)
            {
                this.AttachWeekdaysEvents((WeekdaysElement)newE);
            }
        }

        /// <summary>
        /// Detaches the day events and the day element notification.
        /// </summary>
        /// <param name="day">The day to have its events detached.</param>
        protected virtual void DetachDayEvents(DayElement day)
        {
            day.RemoveStateNotify(this);
        }

        /// <summary>
        /// Detaches the month events and the month element notification.
        /// </summary>
        /// <param name="month">The MonthElement element.</param>
        protected virtual void DetachMonthEvents(MonthElement month)
        {
            month.RemoveMonthChangingNotify(this);
            month.RemoveMonthChangedNotify(this);
            month.FontChanged -= new EventHandler(this.OnMonthFontChanged);
        }

        /// <summary>
        /// Detaches the year events and the year element notification.
        /// </summary>
        /// <param name="year">The YearElement to have its events detached.</param>
        protected virtual void DetachYearEvents(YearElement year)
        {
            year.RemoveYearChangingNotify(this);
            year.RemoveYearChangedNotify(this);
            year.FontChanged -= new EventHandler(this.OnYearFontChanged);
        }

        /// <summary>
        /// Detaches the weekdaye header events.
        /// </summary>
        /// <param name="weekdays">The WeekdaysElement to have its events detached.</param>
        protected virtual void DetachWeekdaysEvents(WeekdaysElement weekdays)
        {
            weekdays.FontChanged -= new EventHandler(this.OnWeekdaysFontChanged);
        }

        /// <summary>
        /// Detaches events and event notification for objects added to the calendar.
        /// </summary>
        /// <param name="newE">The element to remove.</param>
        protected virtual void DetachEventHandlers(object newE)
        {
            // Null means detach from every element. Child controls are rebuilt as with attaching.
            if (newE == null)
            {
                foreach (IElement element in this.Elements)
                {
                    if (element is DayElement)
                    {
                        this.DetachDayEvents((DayElement)element);
                    }
                    else if (element is YearElement)
                    {
                        this.DetachYearEvents((YearElement)element);
                    }
                    else if (element is MonthElement)
                    {
                        this.DetachMonthEvents((MonthElement)element);
                    }
                    else if (element is WeekdaysElement)
                    {
                        this.DetachWeekdaysEvents((WeekdaysElement)element);
                    }
                }

                this.Sync();
                return;

            }
            
            if (newE is DayElement)
            {
                this.DetachDayEvents((DayElement)newE);
                return;
            }
            
            if (newE is YearElement)
            {
                this.DetachYearEvents((YearElement)newE);
                return;
            }
            
            if (newE is MonthElement)
            {
                this.DetachMonthEvents((MonthElement)newE);
                return;
            }
            
            if (newE is WeekdaysElement)
            {
                this.DetachWeekdaysEvents((WeekdaysElement)newE);
            }
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        protected override void ResetElements()
        {
        }	

        /// <summary>
        /// Resets all control properties to default.
        /// </summary>
        [HelpTopic("VelnoRex.Reset")]
        public override void Reset()
        {
            // Redraw is off for the whole reset so the many property changes are not painted one
            // at a time.
            this.SetRedraw(false, false);

            base.Reset();
            // Set again after base.Reset(), which may restore redraw.
            this.SetRedraw(false, false);
            this.selectedDates = new ArrayList();

            this.TabStop = true;

            isFirstSelection = true;
            focusedDay = null;
            mouseDownDay = null;

            yearDock = HeaderDock.Top;
            monthDock = HeaderDock.Top;
            weekdayDock = WeekdayDock.Top;
            singleLineHeader = SingleLineHeader.None;

            daysRect = new Rectangle(0, 0, 0, 0);
            dayCellRect = new Rectangle(0, 0, 0, 0);

            selectionStyle = new ElementStyle();
            selectionStyle.BackColor = SystemColors.Highlight;
            selectionStyle.ForeColor = SystemColors.HighlightText;

            multiSelect = false;

            defaultHeaderHeight = 0;
            monthHeaderHeight = 0;
            yearHeaderHeight = 0;
            weekdayHeaderHeight = 0;

            // Called before the elements are rebuilt. The weekdays element may not exist yet,
            // which that method allows for.
            this.ResetFirstDayOfWeek();

            this.Elements = new CalendarElements();
            this.Elements.AddNotify(this);

            this.BorderPriv = new LineBorder(SystemColors.WindowFrame, 1);

            showYear = true;
            showSurroundingDays = false;
            surroundingDaysForeColor = SystemColors.GrayText;
            defaultElementBackColor = Color.Empty;
            defaultElementForeColor = Color.Empty;
            defaultElementFont = null;
            mouseTarget = MouseTarget.Undefined;
            // Stops ElementNotify from relaying out for each element added by LoadBasicElements. A
            // single Sync follows instead.
            suppressElementNotify = true;

            this.LoadBasicElements();
            this.Sync();
            suppressElementNotify = false;
            // The date is shown before the range is set. DateMin and DateMax are still at their
            // previous or default values here.
            this.ShowDate(DateTime.Today);
            // MinValue and MaxValue make every date allowed. The minimum is set first; the setter
            // clamps CurrentDate before storing.
            this.DateMin = DateTime.MinValue;
            this.DateMax = DateTime.MaxValue;

            MonthElement month;
            if ((month = this.GetMonthElement()) != null)
            {
                month.Visible = true;
            }
            
            YearElement year;
            if ((year = this.GetYearElement()) != null)
            {
                year.Visible = true;
            }

            this.AdjustClientArea();

            this.SetRedraw(true, false);
            this.PerformLayout();
            this.Refresh();
        }

        /// <summary>
        /// Shows the month of the given date and selects its day. This is the path behind
        /// CurrentDate, Reset and cloning.
        /// </summary>
        internal void ShowDate(DateTime date)
        {
            DayElement day;
            bool flag  = true;
            // Turns off redraw for the update. Redraw is restored only if it was on at entry, so
            // nested callers that already disabled it keep it off.
            if (!this.Redraw)
            {
                flag = false;
            }
            else
            {
                this.Redraw = false;
            }

            // The range checks in the year and month change handlers are skipped only while the
            // target date lies inside DateMin..DateMax. The caller's setting is restored at the
            // end.
            bool d = bypassRangeCheck;
            if (date < dateMin)
            {
                bypassRangeCheck = false;
            }
            else if (date > dateMax)
            {
                bypassRangeCheck = false;
            }
            else
            {
                bypassRangeCheck = true;
            }

            // The year is applied before the month, so the month change is judged against the new
            // year.
            if (this.Year != date.Year)
            {
                // In this case the month is set silently before the year changes, so the year
                // change handler checks its range against the target month rather than the old
                // one.
                if (date.Year >= dateMin.Year && this.Month <= dateMin.Month && this.Month != date.Month)
                {
                    this.MonthPriv = date.Month;
                }
                this.Year = date.Year;
            }

            if (this.Month != date.Month)
            {
                this.Month = date.Month;
            }

            // GetDayElement is looked up by day number. It exists for days 1-31 whether or not the
            // day is visible.
            if ((day = this.GetDayElement(date.Day)) != null)
            {
                // In single-select mode only a day in Normal state is toggled, so a day already
                // selected stays selected. In multi-select mode any selectable day is toggled.
                if (!multiSelect && day.Selectable && day.State==ElementState.Normal)
                {
                    day.ToggleState();
                    day.Update();
                }
                else if (multiSelect && day.Selectable && day.State != ElementState.Inactive)
                {
                    day.ToggleState();
                    day.Update();
                }
                // The toggled state tells ChangeSelectedDay whether to add or remove the date.
                this.ChangeSelectedDay(day);
                this.ChangeFocusDay(day);
            }

            bypassRangeCheck = d;

            if (flag)
            {
                this.Redraw = true;
            }
            // Refresh runs even when redraw was already off on entry; OnPaint then paints nothing.
            this.Refresh();
        }

        /// <summary>
        /// Releases the resources used by the calendar.
        /// </summary>
        /// <param name="disposing">Specifies whether current objects should be released.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The license field is static, so disposing any calendar releases it for all
                // instances.
                if (VelnoRex.license != null)
                {
                    VelnoRex.license.Dispose();
                    VelnoRex.license = null;
                }

                if (this.components != null)
                {
                    this.components.Dispose();
                }

                if (this.statusTracker != null)
                {
                    this.statusTracker.Detach();
                    this.statusTracker = null;
                }
            }

            // Runs for both disposing and finalizing, so the elements stop notifying this control.
            this.Elements.RemoveNotify(this);
            MonthElement month;
            if ((month = this.GetMonthElement()) != null)
            {
                month.RemoveMonthChangingNotify(this);
                month.RemoveMonthChangedNotify(this);
            }

            YearElement year;
            if ((year = this.GetYearElement()) != null)
            {
                year.RemoveYearChangingNotify(this);
                year.RemoveYearChangedNotify(this);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the recurring day element with the corresponding key name.
        /// </summary>
        /// <param name="recurringDate">The key name for the requested element.</param>
        /// <returns>An element that represents detailed information about the recurring day.</returns>
        public virtual RecurringDateElement GetRecurringDateElement(string recurringDate)
        {
            return (RecurringDateElement)(IElement)this.Elements.FindByType(typeof(RecurringDateElement), recurringDate);
        }

        /// <summary>
        /// Adds the provided element to the calendar.
        /// </summary>
        /// <param name="recurringElement">A recurring day element.</param>
        public virtual void AddRecurringDateElement(RecurringDateElement recurringElement)
        {
            this.Elements.Add(recurringElement);
            this.Refresh();
        }

        /// <summary>
        /// Removes a recurring day element with the corresponding key name.
        /// </summary>
        /// <param name="recurringDate">The key of the day element to remove.</param>
        public virtual void RemoveRecurringDateElement(string recurringDate)
        {
            this.Elements.RemoveByName(recurringDate);
            this.SetDayElementBounds();
        }

        /// <summary>
        /// Gets a day element with the corresponding key name.
        /// </summary>
        /// <param name="specificDate">The key of the date element to return.</param>
        /// <returns>An element that represents detailed information about the specific day.</returns>
        public virtual SpecificDateElement GetSpecificDateElement(string specificDate)
        {
            return (SpecificDateElement)(IElement)this.Elements.FindByType(typeof(SpecificDateElement), specificDate);
        }

        /// <summary>
        /// Adds the provided element to the calendar.
        /// </summary>
        /// <param name="specificElement">A specific day element.</param>
        public virtual void AddSpecificDateElement(SpecificDateElement specificElement)
        {
            this.Elements.Add(specificElement);
            this.Refresh();
        }
        
        /// <summary>
        /// Removes a day element with the corresponding key name.
        /// </summary>
        /// <param name="specificDate">The key of the date element to remove.</param>
        public virtual void RemoveSpecificDateElement(string specificDate)
        {
            this.Elements.RemoveByName(specificDate);
            this.SetDayElementBounds();
        }
		
        /// <summary>
        /// Gets a day element within the corresponding key name.
        /// </summary>
        /// <param name="index">The calendar day to be returned.</param>
        /// <returns>An element containing detailed information about the returned DayElement.</returns>
        public virtual DayElement GetDayElement(int index)
        {
            // Day elements are keyed by the day number as a string, for example "7".
            return (DayElement)(IElement)this.Elements.FindByType(typeof(DayElement), index.ToString());
        }

        /// <summary>
        /// Gets a day element with the corresponding key name.
        /// </summary>
        /// <param name="dayIndex">The key of the day element to return.</param>
        /// <returns>An element containing detailed information about the returned DayElement.</returns>
        public virtual DayElement GetDayElement(string dayIndex)
        {
            return (DayElement)(IElement)this.Elements.FindByType(typeof(DayElement), dayIndex);
        }
        
        /// <summary>
        /// Gets the calendar month element.
        /// </summary>
        /// <returns>The MonthElement containing the date of the calendar.</returns>
        public virtual MonthElement GetMonthElement()
        {
            return (MonthElement)(IElement)this.Elements.FindByType(typeof(MonthElement), "Month");
        }
		
        /// <summary>
        /// Obtains the calendar year element of the calendar.
        /// </summary>
        /// <returns>The YearElement representing the calendar year.</returns>
        public virtual YearElement GetYearElement()
        {
            return (YearElement)(IElement)this.Elements.FindByType(typeof(YearElement), "Year");
        }

        /// <summary>
        /// Obtains the weekday headers within the calendar.
        /// </summary>
        /// <returns>A WeekdaysElement containing the weekday headers.</returns>
        public virtual WeekdaysElement GetWeekdaysElement()
        {
            return (WeekdaysElement)(IElement)this.Elements.FindByType(typeof(WeekdaysElement), "Weekdays");
        }
		
        /// <summary>
        /// Returns the style settings of all highlighted days.
        /// </summary>
        /// <returns>An <see cref="ElementStyle"/> containing the highlight style settings.</returns>
        public virtual ElementStyle GetSelectionStyle()
        {
            return selectionStyle;
        }

        /// <summary>
        /// Gets a collection containing numbered dates that have been selected.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ArrayList SelectedDates
        {
            get
            {
                return selectedDates;
            }
        }
		
        /// <summary>
        /// Gets the collection of all elements of the calendar.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal CalendarElements Elements
        {
            get
            {
                // Replaces a null collection, or one of another type, with an empty
                // CalendarElements, so callers never get null.
                if (ElementsPriv == null)
                {
                    ElementsPriv = new CalendarElements();
                }
                if (ElementsPriv is CalendarElements)
                {
                    return (CalendarElements)ElementsPriv;
                }
                ElementsPriv = new CalendarElements();
                return (CalendarElements)ElementsPriv;
            }
            set
            {
                ElementsPriv = value;
            }
        }

        /// <summary>
        /// Gets a collection of DayElements.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable Days	
        {
            get
            {
                return Elements.DayElements;
            }
        }
        
        /// <summary>
        /// Gets a list of recurring dates for the calendar.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable RecurringDates	
        {
            get
            {
                return Elements.RecurringDates;
            }
        }
		
        /// <summary>
        /// Gets a collection of specific dates in the calendar.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable SpecificDates	
        {
            get
            {
                return Elements.SpecificDates;
            }
        }
		
        /// <summary>
        /// Return returns all elements contained by the calendar.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility ( DesignerSerializationVisibility.Hidden )]
        public IEnumerable AllElements	
        {
            get
            {
                return Elements.AllElements;
            }
        }
        
        /// <summary>
        /// Gets and sets a border style for the calendar.
        /// </summary>
        [TypeConverter(typeof(BorderConverter))]
        public override IBorder Border
        {
            get
            {
                return base.Border;
            }
            set
            {
                base.Border = value;
                this.AdjustClientArea();
            }
        }
		
        /// <summary>
        /// Gets a value indicating whether the specified control has input focus.
        /// </summary>
        /// <value> <see langword="true"/> if the control has focus; otherwise, <see langword="false"/>.</value>
        public bool ContainsFocus
        {
            get
            {
                // Counts as focused while a header drop-down list is open, even though focus is in
                // the list.
                foreach (object element in Elements)
                {
                    if (element is Control && ((Control)element).ContainsFocus)
                    {
                        return true;
                    }
                    if (element is ElementWindowless && ((ElementWindowless)element).ContainsFocus)
                    {
                        return true;
                    }
                    if (element is MonthElement && ((MonthElement)element).isListOpen)
                    {
                        return true;
                    }
                    if (element is YearElement && ((YearElement)element).listShown)
                    {
                        return true;
                    }
                }
                return base.ContainsFocus;
            }
        }
		
        /// <summary>
        /// Gets or sets the style of buttons used in month header.
        /// </summary>
        /// <returns>
        /// One of the following <see cref="HeaderStyle"/> enumerated constants.
        /// Default is <see cref="HeaderStyle.Scroll"/>.
        /// </returns>
        [Category("Appearance")]
        [DefaultValue(HeaderStyle.Scroll)]
        [HelpTopic("VelnoRex.MonthHeaderStyle")]
        public virtual HeaderStyle MonthHeaderStyle
        {
            get
            {
                HeaderStyle scroll = HeaderStyle.Scroll;
                if (Elements != null)
                {
                    MonthElement month;
                    if ((month = GetMonthElement()) != null)
                    {
                        switch (month.ButtonStyle)
                        {
                            case ElementWithButtonsStyle.None:
                                scroll = HeaderStyle.StaticNoButtons;
                                break;

                            case ElementWithButtonsStyle.Scroll:
                                scroll = HeaderStyle.Scroll;
                                break;

                            case ElementWithButtonsStyle.DropDown:
                                scroll = HeaderStyle.DropDown;
                                break;
                        }
                    }
                }
                return scroll;
            }
            set
            {
                if (Elements != null)
                {
                    MonthElement month;
                    if ((month = GetMonthElement()) != null)
                    {
                        switch (value)
                        {
                            case HeaderStyle.StaticNoButtons:
                                month.ButtonStyle = ElementWithButtonsStyle.None;
                                break;

                            case HeaderStyle.Scroll:
                                month.ButtonStyle = ElementWithButtonsStyle.Scroll;
                                break;

                            case HeaderStyle.DropDown:
                                month.ButtonStyle = ElementWithButtonsStyle.DropDown;
                                break;
                        }
                    }
                }

            }
        }
		
        /// <summary>
        /// Gets or sets the style of buttons used in year header.
        /// </summary>
        /// <returns>
        /// One of the following <see cref="HeaderStyle"/> enumerated constants.
        /// Default is <see cref="HeaderStyle.Scroll"/>.
        /// </returns>
        [Category("Appearance")]
        [DefaultValue(HeaderStyle.Scroll)]
        [HelpTopic("VelnoRex.YearHeaderStyle")]
        public virtual HeaderStyle YearHeaderStyle
        {
            get
            {
                HeaderStyle scroll = HeaderStyle.Scroll;
                if (Elements != null)
                {
                    YearElement year;
                    if ((year = GetYearElement()) != null)
                    {
                        switch (year.ButtonStyle)
                        {
                            case ElementWithButtonsStyle.None:
                                scroll = HeaderStyle.StaticNoButtons;
                                break;

                            case ElementWithButtonsStyle.Scroll:
                                scroll = HeaderStyle.Scroll;
                                break;

                            case ElementWithButtonsStyle.DropDown:
                                scroll = HeaderStyle.DropDown;
                                break;

                            default:
                                break;
                        }
                    }
                }
                return scroll;
            }
            set
            {
                if (Elements != null)
                {
                    YearElement year;
                    if ((year = GetYearElement()) != null)
                    {
                        switch (value)
                        {
                            case HeaderStyle.StaticNoButtons:
                                year.ButtonStyle = ElementWithButtonsStyle.None;
                                break;

                            case HeaderStyle.Scroll:
                                year.ButtonStyle = ElementWithButtonsStyle.Scroll;
                                break;

                            case HeaderStyle.DropDown:
                                year.ButtonStyle = ElementWithButtonsStyle.DropDown;
                                break;
                        }
                    }
                }
            }
        }
		
        /// <summary>
        /// Determines whether the calendar shows days of the previous and next months.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> to show days of both months;
        /// otherwise, <see langword="false"/>. Default is <see langword="false"/>.
        /// </returns>
        [Category("Appearance")]
        [DefaultValue(false)]
        [HelpTopic("VelnoRex.ShowSurroundingDays")]
        public virtual bool ShowSurroundingDays
        {
            get
            {
                return showSurroundingDays;
            }
            set
            {
                // Repaints only on an actual change.
                if (showSurroundingDays != value)
                {
                    showSurroundingDays = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// This method is not intended for direct use.
        /// </summary>
        /// <returns>This method is not intended for use.</returns>
        public virtual bool ShouldSerializeSurroundingDaysForeColor()
        {
            return surroundingDaysForeColor != SystemColors.GrayText;
        }

        /// <summary>
        /// Resets SurroundingDaysForeColor to its default state.
        /// </summary>
        public virtual void ResetSurroundingDaysForeColor()
        {
            surroundingDaysForeColor = SystemColors.GrayText;
            this.Refresh();
        }
        
        /// <summary>
        /// Gets or sets the text color for the days of the surrounding month. 
        /// This color is only visible if ShowSurroundingDays is set to true.
        /// </summary>
        /// <returns>The color used for the days of the surrounding month.</returns>
        [Category("Appearance")]
        [HelpTopic("VelnoRex.SurroundingDaysForeColor")]
        public virtual Color SurroundingDaysForeColor
        {
            get
            {
                return surroundingDaysForeColor;
            }
            set
            {
                if (surroundingDaysForeColor != value)
                {
                    surroundingDaysForeColor = value;
                    // The color only shows with surrounding days visible, so no repaint is needed
                    // otherwise.
                    if (showSurroundingDays)
                    {
                        this.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Setting this method returns null and has no effect.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Setting this method returns an empty color and has no effect.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get
            {
                return Color.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Resets the default style of fonts used in the calendar body and calendar header.
        /// </summary>
        public virtual void ResetDefaultElementFont()
        {
            defaultElementFont = null;
            this.AdjustClientArea();
            this.Refresh();
        }

        /// <summary>
        /// Resets the color of fonts in the calendar body and calendar header background.
        /// </summary>
        public virtual void ResetDefaultElementForeColor()
        {
            defaultElementForeColor = Color.Empty;
            this.Refresh();
        }

        /// <summary>
        /// Resets the color of the background for the body and header of the calendar.
        /// </summary>
        public virtual void ResetDefaultElementBackColor()
        {
            defaultElementBackColor = Color.Empty;
            this.Refresh();
        }

        /// <summary>
        /// Gets or sets the style of fonts used in the calendar body and calendar header.
        /// </summary>
        /// <returns>A font object containing the font details that have been set, or the default value null.</returns>
        [Category("Appearance")]
        [DefaultValue(null)]
        [HelpTopic("VelnoRex.DefaultElementFont")]
        public virtual Font DefaultElementFont
        {
            get
            {
                return defaultElementFont;
            }
            set
            {
                if (defaultElementFont != value)
                {
                    defaultElementFont = value;

                    // Header heights are measured from the fonts, so the font change handlers are
                    // called directly to relayout.
                    this.OnMonthFontChanged(GetMonthElement(), new EventArgs());
                    this.OnYearFontChanged(GetYearElement(), new EventArgs());
                    this.OnWeekdaysFontChanged(GetWeekdaysElement(), new EventArgs());

                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color used for the background of the header and body of the calendar.
        /// </summary>
        /// <returns>The color of the header and body background.</returns>
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "Empty")]
        [HelpTopic("VelnoRex.DefaultElementBackColor")]
        public virtual Color DefaultElementBackColor
        {
            get
            {
                return defaultElementBackColor;
            }
            set
            {
                if (defaultElementBackColor != value)
                {
                    defaultElementBackColor = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color used for the text of the header and body of the calendar.
        /// </summary>
        /// <returns>The color of the header and body text.</returns>
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "Empty")]
        [HelpTopic("VelnoRex.DefaultElementForeColor")]
        public virtual Color DefaultElementForeColor
        {
            get
            {
                return defaultElementForeColor;
            }
            set
            {
                if (defaultElementForeColor != value)
                {
                    defaultElementForeColor = value;
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// Gets or sets the height used for the day element header.
        /// </summary>
        /// <returns>The height of the day element header.</returns>
        [Category("Appearance")]
        [DefaultValue(0)]
        [HelpTopic("VelnoRex.DefaultHeaderHeight")]
        public virtual int DefaultHeaderHeight
        {
            get
            {
                return defaultHeaderHeight;
            }
            set
            {
                if (defaultHeaderHeight != value)
                {
                    defaultHeaderHeight = value;
                    this.AdjustClientArea();
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the month element.
        /// </summary>
        /// <returns>The height of the month element.</returns>
        [Category("Appearance")]
        [DefaultValue(0)]
        [HelpTopic("VelnoRex.MonthHeaderHeight")]
        public virtual int MonthHeaderHeight
        {
            get
            {
                return monthHeaderHeight;
            }
            set
            {
                if (monthHeaderHeight != value)
                {
                    monthHeaderHeight = value;
                    this.AdjustClientArea();
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the year element.
        /// </summary>
        /// <returns>The height of the year element.</returns>
        [Category("Appearance")]
        [DefaultValue(0)]
        [HelpTopic("VelnoRex.YearHeaderHeight")]
        public virtual int YearHeaderHeight
        {
            get
            {
                return yearHeaderHeight;
            }
            set
            {
                if (yearHeaderHeight != value)
                {
                    yearHeaderHeight = value;
                    this.AdjustClientArea();
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the weekday element.
        /// </summary>
        /// <returns>The height of the weekday element.</returns>
        [Category("Appearance")]
        [DefaultValue(0)]
        [HelpTopic("VelnoRex.WeekdayHeaderHeight")]
        public virtual int WeekdayHeaderHeight
        {
            get
            {
                return weekdayHeaderHeight;
            }
            set
            {
                if (weekdayHeaderHeight != value)
                {
                    weekdayHeaderHeight = value;
                    this.AdjustClientArea();
                }
            }
        }

        internal bool YearVisible
        {
            get
            {
                return showYear;
            }
        }

        /// <summary>
        /// Gets or sets whether multiple selection of dates in the calendar are allowed.
        /// </summary>
        /// <returns><see langword="true"/> to allow multiple selection; otherwise, <see langword="false"/>.</returns>
        [Category("Behavior")]
        [DefaultValue(false)]
        [HelpTopic("VelnoRex.MultiSelect")]
        public virtual bool MultiSelect
        {
            get
            {
                return multiSelect;
            }

            set
            {
                if (multiSelect != value)
                {
                    multiSelect = value;
                    // Turning multi-select off keeps only currentDate selected. Design mode is
                    // skipped because the selection is not used there.
                    if (!multiSelect && !base.DesignMode)
                    {
                        if (this.selectedDates.Count != 0)
                        {
                            for (int i = 0; i < this.selectedDates.Count; i++)
                            {
                                DateTime time = (DateTime)this.selectedDates[i];
                                // The current date keeps its highlight; every other selected date
                                // in the shown month is cleared.
                                if (currentDate != time)
                                {
                                    DayElement day = this.GetDayElement(time.Day);
                                    if (day != null)
                                    {
                                        if (day.State == ElementState.Inverted)
                                        {
                                            day.ToggleState();
                                        }
                                    }
                                }
                            }
                            this.selectedDates.Clear();
                            this.selectedDates.Add(currentDate);
                        }
                        else
                        {
                            // With nothing selected, the current date is selected so single-select
                            // always has one entry.
                            DayElement element2 = this.GetDayElement(currentDate.Day);
                            element2.ToggleState();
                            this.selectedDates.Add(currentDate);
                        }
                    }
                    this.Refresh();
                }
            }
        }
		
        /// <summary>
        /// Gets or sets the current month.
        /// </summary>
        /// <returns>An integer between 1 and 12 that represents the number of the current month.</returns>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public virtual int Month
        {
            get
            {
                MonthElement month = this.GetMonthElement();
                if (month == null)
                {
                    // Without a month element the current month of today is reported.
                    return DateTime.Today.Month;
                }
                return month.Month;
            }
            set
            {
                // Values outside 1-12 are ignored.
                if ((value >= 1) && (value <= 12))
                {
                    MonthElement month = GetMonthElement();
                    if (month != null)
                    {
                        if (month.Month != value)
                        {
                            // The month is applied silently and then the changing notification
                            // runs. That notification can refuse the change and keep range checks
                            // and events.
                            month.ApplyMonthSilently(value);
                            month.FireMonthChangingNotify();
                        }
                    }
                }
            }
        }
		
        /// <summary>
        /// Gets or sets the current month without raising the month changing notification.
        /// </summary>
        protected virtual int MonthPriv
        {
            get
            {
                return this.Month;
            }
            set
            {
                // Same as Month, but without the changing notification, so no range check or event
                // runs. Used internally while month and year change together.
                if (value >= 1 && value <= 12)
                {
                    MonthElement month;
                    if ((month = GetMonthElement()) != null)
                    {
                        if (month.Month != value)
                        {
                            month.ApplyMonthSilently(value);
                        }
                    }
                }
            }
        }
		
        /// <summary>
        /// Gets or sets the current calendar year.
        /// </summary>
        /// <returns>An integer representing the current calendar year.</returns>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public virtual int Year
        {
            get
            {
                YearElement year = this.GetYearElement();
                if (year == null)
                {
                    return DateTime.Today.Year;
                }

                return year.Year;
            }
            set
            {
                YearElement year;
                // Applies the year and then runs the changing notification, as Month does.
                if (((year = GetYearElement()) != null) && (year.Year != value))
                {
                    year.SetYear(value);
                    year.FireYearChangingNotify();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current year without raising the year changing notification.
        /// </summary>
        protected virtual int YearPriv
        {
            get
            {
                return this.Year;
            }
            set
            {
                YearElement year;
                // Sets the year with no notification and no range check.
                if (((year = GetYearElement()) != null) && (year.Year != value))
                {
                    year.SetYear(value);
                }
            }
        }
		
        /// <summary>
        /// Setting RightToLeft is not allowed in this version.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public override RightToLeft RightToLeft
        {
            get
            {
                return RightToLeft.No;
            }
            set
            {
            }
        }
		
        /// <summary>
        /// The Text property is overridden to return the value of the CurrentDate property, formatted as a string.
        /// The return value is year/month/day, where year is 4 digits (defaults to Today.Year), month is 1-12 and
        /// day is 1-31.  If the values of the current year, month, or day are invalid they will default to DateTime.Today
        /// A value in this format can be passed via "ControlName.CurrentDate = DateTime.Parse(ControlName.Text)"
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                // Formatted with the current culture's default DateTime format.
                return CurrentDate.ToString();
            }
        }

        /// <summary>
        /// Gets or sets a border position on the calendar for a month element.
        /// </summary>
        /// <returns>One of the <see cref="HeaderDock"/> enumerated constant values. Default is <see cref="HeaderDock.Top"/>.</returns>
        [Category("Appearance")]
        [DefaultValue(HeaderDock.Top)]
        [HelpTopic("VelnoRex.MonthDock")]
        public virtual HeaderDock MonthDock
        {
			
            get
            {
                return monthDock;
            }
            set
            {
                monthDock = value;
                this.AdjustClientArea();
            }
        }

        /// <summary>
        /// Gets or sets a border position on the calendar for a year element.
        /// </summary>
        /// <returns>One of the <see cref="HeaderDock"/> enumerated constant values. Default is <see cref="HeaderDock.Top"/>.</returns>
        [Category("Appearance")]
        [DefaultValue(HeaderDock.Top)]
        [HelpTopic("VelnoRex.YearDock")]
        public virtual HeaderDock YearDock
        {
			
            get
            {
                return yearDock;
            }
            set
            {
                // When the calendar was built with the year hidden, the year dock cannot be
                // changed. The layout is still refreshed.
                if (showYear)
                {
                    yearDock = value;
                }
                this.AdjustClientArea();
            }
        }
		
        /// <summary>
        /// Gets or sets the combined header of the year and month header.
        /// </summary>
        /// <returns>One of the <see cref="SingleLineHeader"/> enumerated constant values. Default is <see cref="SingleLineHeader.None"/>.</returns>
        [Category("Appearance")]
        [DefaultValue(SingleLineHeader.None)]
        [HelpTopic("VelnoRex.SingleLineHeader")]
        public virtual SingleLineHeader SingleLineHeader
        {
            get
            {
                return singleLineHeader;
            }
            set
            {
                singleLineHeader = value;
                this.AdjustClientArea();
            }
        }

        /// <summary>
        /// Gets or sets a border position on the calendar for a day element.
        /// </summary>
        /// <returns>One of the <see cref="WeekdayDock"/> enumerated constant values. Default is <see cref="WeekdayDock.Top"/>.</returns>
        [Category("Appearance")]
        [DefaultValue(WeekdayDock.Top)]
        [HelpTopic("VelnoRex.WeekdayDock")]
        public virtual WeekdayDock WeekdayDock
        {
            get
            {
                return weekdayDock;
            }
            set
            {
                weekdayDock = value;
                this.AdjustClientArea();
            }
        }

        /// <summary>
        /// Gets or sets the maximum selectable value for dates in the calendar.
        /// </summary>
        /// <returns>The maximum selectable date value.</returns>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public virtual DateTime DateMax
        {
            get
            {
                return dateMax;
            }
            // The current date is clamped before the new bound is stored, so ShowDate still checks
            // against the old range. A current date equal to the new maximum is shown again.
            set
            {
                if (CurrentDate >= value)
                {
                    CurrentDate = value;
                }
                dateMax = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum selectable value for dates in the calendar.
        /// </summary>
        /// <returns>The minimum selectable date value.</returns>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public virtual DateTime DateMin
        {
            get
            {
                return dateMin;
            }
            // Same as DateMax: when the current date is on or before the new minimum, the calendar
            // moves to that minimum before the bound is stored.
            set
            {
                if (CurrentDate <= value)
                {
                    CurrentDate = value;
                }
                dateMin = value;
            }
        }
		
        /// <summary>
        /// Gets and sets the text value of the VelnoRex control as a date.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public virtual DateTime CurrentDate
        {
            get
            {
                return currentDate;
            }
            set
            {
                this.ShowDate(value);
            }
        }
		
        /// <summary>
        /// Gets or sets the day that is displayed as the first day of the week.
        /// </summary>
        /// <returns>
        /// One of the <see cref="DayOfWeek"/> enumeration values.
        /// Default is day considered as first day of the week defined by current
        /// culture's <see cref="DateTimeFormatInfo"/> object.
        /// </returns>
        public virtual DayOfWeek FirstDayOfWeek
        {
            get
            {
                return this.firstDayOfWeek;
            }
            set
            {
                WeekdaysElement weekdays = this.GetWeekdaysElement();
                // The modulo keeps the value within the seven DayOfWeek members even if a cast
                // integer above 6 is passed.
                this.firstDayOfWeek = (DayOfWeek)(((int)value) % 7);

                // The weekdays element is used without a null check, so this setter expects it to
                // exist.
                weekdays.FirstDayOfWeek = this.firstDayOfWeek;
                this.AdjustClientArea();
            }
        }

        /// <summary>
        /// Resets the value of the FirstDayOfWeek property to the default.
        /// </summary>
        public virtual void ResetFirstDayOfWeek()
        {
            // Only acts when the culture's first day differs. Relayout then happens because the
            // columns of the days move.
            if (this.firstDayOfWeek != CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
            {
                this.firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                if (this.GetWeekdaysElement() != null)
                {
                    this.GetWeekdaysElement().FirstDayOfWeek = this.firstDayOfWeek;
                }
                this.AdjustClientArea();
            }
        }

        /// <summary>
        /// Gets the last month selected in the calendar.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public virtual int LastSelectedMonth
        {
            get
            {
                return currentDate.Month;
            }
        }

        /// <summary>
        /// Gets the last day of the month that was selected in the calendar.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public virtual int LastSelectedDay
        {
            get
            {
                return currentDate.Day;
            }
        }
		
        /// <summary>
        /// Gets the last year that was selected in the calendar.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public virtual int LastSelectedYear
        {
            get
            {
                return currentDate.Year;
            }
        }
		
        /// <summary>
        /// Gets the last day of the week that was selected in the calendar.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public virtual DayOfWeek LastSelectedWeekday
        {
            get
            {
                return currentDate.DayOfWeek;
            }
        }
		
        /// <summary>
        /// Gets or sets the picture kept by the control; it is not painted in this version.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public override Image Picture
        {
			
            get
            {
                return PicturePriv;
            }
            set
            {
                PicturePriv = value;
            }
        }

        /// <summary>
        /// Returns 0 and has no effect in this version.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public override int PictureMargin
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
		
        /// <summary>
        /// Returns <see cref="PictureOrientation.Normal"/> and has no effect in this version.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public override PictureOrientation PictureOrientation
        {
            get
            {
                return PictureOrientation.PictureRotateNone;
            }
            set
            {
            }
        }
		
        /// <summary>
        /// Returns and empty property and has no effect in this version.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public override Color PictureTransparencyColor
        {
            get
            {
                return Color.Empty;
            }
            set
            {
            }
        }
		
        /// <summary>
        /// Returns <see cref="TextOrientation.Normal"/> and has no effect in this version.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public override TextOrientation TextOrientation
        {
            get
            {
                return TextOrientation.TextHorizontal;
            }
            set
            {
            }
        }
		
        /// <summary>
        /// Returns <see cref="HorizontalAlignment.Left"/> and has no effect in this version.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public override FarPoint.Win.HorizontalAlignment AlignHorz
        {
            get
            {
                return FarPoint.Win.HorizontalAlignment.Left;
            }

            set
            {
            }
        }
		
        /// <summary>
        /// Returns <see cref="VerticalAlignment.Top"/> and has no effect in this version.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public override VerticalAlignment AlignVert
        {
            get
            {
                return VerticalAlignment.Top;
            }
            set
            {
            }
        }
		
        /// <summary>
        /// Returns <see cref="TextAlign.Left"/> and has no effect in this version.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public override TextAlign AlignText
        {
            get
            {
                return TextAlign.TextLeftPictRight;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns false and has no effect in this version.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        public override bool TextWrap
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
		
        /// <summary>
        /// Gets or sets the calendar day names. 
        /// </summary>
        [Category("Appearance")]
        [HelpTopic("VelnoRex.DayNames")]
        public virtual string[] DayNames
        {
            get
            {
                return dayNames;
            }

            set
            {
                WeekdaysElement weekdays = this.GetWeekdaysElement();
                dayNames = value;
                
                if (value != null)
                {
                    // Needs at least seven names. Entries are read in DayOfWeek order, Sunday
                    // first, and joined with '|' for the weekdays element.
                    if (value.Length > 6)
                    {
                        string text = null;
                        text = dayNames[(int)DayOfWeek.Sunday] + "|" +
                                        dayNames[(int)DayOfWeek.Monday] + "|" +
                                        dayNames[(int)DayOfWeek.Tuesday] + "|" +
                                        dayNames[(int)DayOfWeek.Wednesday] + "|" +
                                        dayNames[(int)DayOfWeek.Thursday] + "|" +
                                        dayNames[(int)DayOfWeek.Friday] + "|" +
                                        dayNames[(int)DayOfWeek.Saturday];
                        weekdays.Text = text;
                        return;
                    }

                    else throw new ArgumentException(PluginCalendarResource.ResourceManager.GetString("PluginCalendar.TooFewElements"),"value");
                }

                // A null value goes back to the regional abbreviated day names, Sunday first.
                weekdays.Text = RegionalSettings.DefaultSettings.AbbreviatedDayNames[0] + "|" +
                                RegionalSettings.DefaultSettings.AbbreviatedDayNames[1] + "|" +
                                RegionalSettings.DefaultSettings.AbbreviatedDayNames[2] + "|" +
                                RegionalSettings.DefaultSettings.AbbreviatedDayNames[3] + "|" +
                                RegionalSettings.DefaultSettings.AbbreviatedDayNames[4] + "|" +
                                RegionalSettings.DefaultSettings.AbbreviatedDayNames[5] + "|" +
                                RegionalSettings.DefaultSettings.AbbreviatedDayNames[6];

            }
        }

        /// <summary>
        /// Resets DayNames to its default value.
        /// </summary>
        public virtual void ResetDayNames()
        {
            this.DayNames = null;
        }

        /// <summary>
        /// Used internally to determine whether DayNames has been set.
        /// </summary>
        /// <returns>Used Internally.</returns>
        public virtual bool ShouldSerializeDayNames()
        {
            return (dayNames !=null) ;
        }


        /// <summary>
        /// Returns an array containing the names of the days of the week in non-abbreviated form.
        /// </summary>
        /// <returns>The array of day names.</returns>
        public virtual string[] GetDayNames()
        {
            if (dayNames != null)
            {
                return dayNames;
            }

            return RegionalSettings.DefaultSettings.DayNames;
        }

        /// <summary>
        /// Gets the day name for a given index.
        /// </summary>
        /// <param name="index">The day of the week to return the name of.</param>
        /// <returns>The name of the specified day.</returns>
        public virtual string GetDayName(int index)
        {
            if (dayNames != null)
            {
                // dayNames and the regional array are indexed directly, so index must be 0-6 with
                // Sunday at 0.
                return dayNames[index];
            }

            return RegionalSettings.DefaultSettings.DayNames[index];
        }
		
        /// <summary>
        /// Gets and sets the name for months in calendar.
        /// </summary>
        /// <value>An array of month names, or <see langword="null"/> if name of the months were not set.</value>
        [Category("Appearance")]
        [HelpTopic("VelnoRex.MonthNames")]
        public virtual string[] MonthNames
        {
            get
            {
                return monthNames;
            }

            set
            {
                MonthElement month = this.GetMonthElement();
                monthNames = value;
                if (value != null)
                {
                    // Needs at least twelve names. Entry i becomes the name of month i + 1, so
                    // January is at index 0.
                    if (value.Length > 11)
                    {
                        for (int i = 0; i < 12; i++)
                        {
                            month.SetMonthName(i + 1, monthNames[i]);
                        }
                        return;
                    }

                    else throw new System.ArgumentException(PluginCalendarResource.ResourceManager.GetString("PluginCalendar.TooFewElements"), "value");
                }

                // Month -1 with null appears to tell the month element to drop all custom names.
                month.SetMonthName(-1, null);
            }
        }

        /// <summary>
        /// Resets MonthNames to its default value.
        /// </summary>
        public virtual void ResetMonthNames()
        {
            monthNames = null;
        }
        
        /// <summary>
        /// Used internally to determine whether MonthNames has been set.
        /// </summary>
        /// <returns>Used Internally.</returns>
        public virtual bool ShouldSerializeMonthNames()
        {
            return monthNames != null;
        }

        /// <summary>
        /// Returns an array containing the names of the months in the year, beginning with January.
        /// </summary>
        /// <returns>The array of month names.</returns>
        public virtual string[] GetMonthNames()
        {
            if (monthNames != null)
            {
                return monthNames;
            }

            return RegionalSettings.DefaultSettings.MonthNames;
        }

        /// <summary>
        /// Gets a month name for a given index.
        /// </summary>
        /// <param name="index">The number of the month, between 1 and 12, to return the name of.</param>
        /// <returns>The name of the specified month.</returns>
        public virtual string GetMonthName(int index)
        {
            if (monthNames != null)
            {
                // The index goes straight into the array. Whether it counts from 0 or 1 depends on
                // the array stored there.
                return monthNames[index];
            }

            return RegionalSettings.DefaultSettings.MonthNames[index];
        }

		
        /// <summary>
        /// Rebuilds the child controls from the controls of the calendar elements.
        /// </summary>
        protected virtual void Sync()
        {
            // Rebuilds the child control list from scratch. Only elements that expose a control
            // (GetControl not null) appear in it.
            int num;
            this.Controls.Clear();

            for (num = 0; num < Elements.Count; num++)
            {
                if (((IElement)Elements[num]).GetControl() != null)
                {
                    this.Controls.Add((Control)((IElement)Elements[num]).GetControl());
                }
            }
        }
		
        /// <summary>
        /// Shows the focus on the focused day when the calendar gets the focus.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            // Focus is drawn on the focused day directly, without a full refresh.
            if (this.focusedDay != null)
            {
                this.focusedDay.Focus(true);
                this.PaintIndividualDay(this.focusedDay, IsDaySelected(this.focusedDay));
            }

            base.OnGotFocusNoRefresh(e);
        }

		
        /// <summary>
        /// Removes the focus from the focused day when the calendar loses the focus.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            if (this.focusedDay != null)
            {
                this.focusedDay.Focus(false);
                this.PaintIndividualDay(this.focusedDay, IsDaySelected(this.focusedDay));
            }
            base.OnLostFocusNoRefresh(e);
        }
	
        /// <summary>
        /// Lays out the elements again when the size changes.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.AdjustClientArea();
        }
	
        /// <summary>
        /// Paints the control while redrawing is enabled.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // No painting while redraw is off; Refresh during batched updates draws nothing.
            if (this.Redraw)
            {
                base.OnPaint(e);
            }
        }
		
        /// <summary>
        /// Lays out all elements within the client rectangle.
        /// </summary>
        protected override void AdjustClientArea()
        {
            bool flag = true;
            Rectangle rect = GetClientRectangle();
            if (!this.Redraw)
            {
                // Same pattern as ShowDate: redraw is turned back on only if this method turned it
                // off.
                flag = false;
            }
            else
            {
                this.Redraw = false;
            }
            SetElementBounds(rect, false);
            if (flag)
            {
                this.Redraw = true;
            }
        }
		
        /// <summary>
        /// Lays out the day elements only.
        /// </summary>
        protected virtual void SetDayElementBounds()
        {
			
            bool flag = true;
            if (!this.Redraw)
            {
                flag = false;
            }
            else
            {
                this.Redraw = false;
            }
            SetElementBounds(GetClientRectangle(), true);
            if (flag)
            {
                this.Redraw = true;
            }
        }
		
        /// <summary>
        /// Does nothing.
        /// </summary>
        public override void ToggleState()
        {
        }
		
        /// <summary>
        /// Determines whether the specified day had been either left clicked or has had its space or enter key pressed.
        /// </summary>
        /// <param name="d">The number of the day that is to be checked.</param>
        /// <returns>True if the specified day has been selected.</returns>
        protected virtual bool IsDaySelected(int d)
        {
            int m  = this.Month;
            int y  = this.Year;
            // Compares with the shown month and year, so a day number is selected only when the
            // same day in this month is in the list.
            for (int i = 0; i < this.selectedDates.Count; i++)
            {
                DateTime dt = (DateTime)this.selectedDates[i];
                if (d == dt.Day && m == dt.Month && y == dt.Year)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified day element has been either left clicked or has had its
        /// space or enter key pressed.
        /// </summary>
        /// <param name="d">The <see cref="DayElement"/> containing the number of the day to check.</param>
        /// <returns>True <see langword="true"/> if the specified element has been selected.</returns>
        public virtual bool IsDaySelected(DayElement d)
        {
            // Returns false when selectedDates is null, as it is before the first Reset.
            if (this.selectedDates != null && d != null)
            {
                return IsDaySelected(d.Day);
            }
            return false;
        }
		
        /// <summary>
        /// Positions the headers and the day elements within the given rectangle.
        /// </summary>
        /// <param name="rectInput">The area to lay the elements out in.</param>
        /// <param name="daysOnly">True to position only the day elements within the current days area.</param>
        protected virtual void SetElementBounds(Rectangle rectInput, bool daysOnly)
        {
            if ((Elements == null) || (Elements.Count == 0))
            {
                return;
            }

            // A days-only pass works inside the area computed by the last full layout. If no full
            // layout has run, daysRect is empty and the width/height checks below return early.
            Rectangle activeRect = !daysOnly ? rectInput : daysRect;

            MonthElement month;
            YearElement year;
            WeekdaysElement weekdays;
            month = this.GetMonthElement();
            year = this.GetYearElement();
            weekdays = this.GetWeekdaysElement();
            // These stay 0 in a full layout and are computed below from the available height and
            // width.
            int elemHeight = daysOnly ? dayCellRect.Height : 0;
            int elemWidth = daysOnly ? dayCellRect.Width : 0;
            int widthRem = 0;
            if (activeRect.Width <= 0)
            {
                return;
            }
            if (activeRect.Height <= 0)
            {
                return;
            }

            if (!daysOnly)
            {
                int weekdayHeight;
                int yearHeight;
                int yearMonthHeaderHeight;
                // Divisor for the cell width: seven day columns, plus one column for each header
                // docked at the left or right.
                int rows = 7;
                // Divisor for the cell height: the body is split into six week rows once the top
                // and bottom headers are taken out.
                int columns = 6;
                // A height of 0 means no explicit size was given, so the height is measured from
                // the font below. DefaultHeaderHeight is used when the specific height is 0.
                weekdayHeight = (this.weekdayHeaderHeight != 0) ? this.weekdayHeaderHeight : this.defaultHeaderHeight;
                yearMonthHeaderHeight = (this.monthHeaderHeight != 0) ? this.monthHeaderHeight : this.defaultHeaderHeight;
                yearHeight = (this.yearHeaderHeight != 0) ? this.yearHeaderHeight : this.defaultHeaderHeight;

                // The font height is converted at the window's vertical DPI. This needs the
                // handle, so calling this creates it if it does not exist.
                Graphics drawout = Graphics.FromHwnd(this.Handle);
                float dpiy = drawout.DpiY;
                drawout.Dispose();

                elemHeight = activeRect.Height;

                switch (weekdayDock)
                {
                    case WeekdayDock.Top:
                    case WeekdayDock.Bottom:
                        if (weekdayHeight == 0)
                        {
                            Font weekDayHeaderFont= (weekdays.Font != null) ? weekdays.GetFont() :
                                            (DefaultElementFont != null) ? DefaultElementFont : weekdays.GetFont();
                            
                            // Header height is the font line height plus border insets and
                            // margins, rounded up. Example: 14.6 + 1 + 1 + 2 + 2 = 20.6 becomes
                            // 21.
                            weekdayHeight = (int)Math.Ceiling(weekDayHeaderFont.GetHeight(dpiy) + Convert.ToSingle(weekdays.Border.Inset.Top) + Convert.ToSingle(weekdays.Border.Inset.Bottom) + Convert.ToSingle(weekdays.MarginBottom) + Convert.ToSingle(weekdays.MarginTop));

                            if (IsTouchStatus)
                            {
                                // On touch input the measured header is scaled by
                                // TouchDropDownScale. Example: 21 × 1.5 = 31.5 rounds to 32.
                                weekdayHeight = (int)Math.Round(weekdayHeight * this.TouchDropDownScale);
                            }
                        }
                        // Only top and bottom docking take height from the day area. A hidden
                        // weekday header takes none.
                        elemHeight -= weekdayHeight;
                        break;
                }


                if (this.singleLineHeader == SingleLineHeader.None)
                {
                    switch (monthDock)
                    {
                        case HeaderDock.Left:
                        case HeaderDock.Right:
                            // A side-docked month header takes one cell column of width instead of
                            // any height.
                            rows++;
                            break;

                        case HeaderDock.Top:
                        case HeaderDock.Bottom:
                            if (yearMonthHeaderHeight == 0)
                            {
                                Font monthHeaderFont = (month.Font != null) ? month.GetFont() :
                                                            (DefaultElementFont != null) ? DefaultElementFont : month.GetFont();
                                
                                yearMonthHeaderHeight = (int)Math.Ceiling(monthHeaderFont.GetHeight(dpiy) + Convert.ToSingle(month.Border.Inset.Top) + Convert.ToSingle(month.Border.Inset.Bottom) + Convert.ToSingle(month.MarginBottom) + Convert.ToSingle(month.MarginTop));

                                if (IsTouchStatus)
                                {
                                    yearMonthHeaderHeight = (int)Math.Round(yearMonthHeaderHeight * this.TouchDropDownScale);
                                }
                            }
                            elemHeight -= yearMonthHeaderHeight;
                            break;
                    }
                    switch (yearDock)
                    {
                        case HeaderDock.Left:
                        case HeaderDock.Right:
                            rows++;
                            break;

                        case HeaderDock.Top:
                        case HeaderDock.Bottom:
                            if (yearHeight == 0)
                            {
                                Font yearHeaderFont = (year.Font != null) ? year.GetFont() :
                                                            (DefaultElementFont != null) ? DefaultElementFont : year.GetFont();

                                yearHeight = (int)Math.Ceiling(yearHeaderFont.GetHeight(dpiy) + Convert.ToSingle(year.Border.Inset.Top) + Convert.ToSingle(year.Border.Inset.Bottom) + Convert.ToSingle(year.MarginBottom) + Convert.ToSingle(year.MarginTop));
  
                                if (IsTouchStatus)
                                {
                                    yearHeight = (int)Math.Round(yearHeight * this.TouchDropDownScale);
                                }
                            }
                            elemHeight -= yearHeight;
                            break;
                    }
                }

                else
                {
                    if (yearMonthHeaderHeight == 0)
                    {
                        Font monthHeaderFont = (month.Font != null) ? month.GetFont() :
                                                                        (DefaultElementFont != null) ? DefaultElementFont : month.GetFont();

                        yearMonthHeaderHeight = (int)Math.Ceiling(monthHeaderFont.GetHeight(dpiy) + Convert.ToSingle(month.Border.Inset.Top) + Convert.ToSingle(month.Border.Inset.Bottom) + Convert.ToSingle(month.MarginBottom) + Convert.ToSingle(month.MarginTop));
                        if (IsTouchStatus)
                        {
                            yearMonthHeaderHeight = (int)Math.Round(yearMonthHeaderHeight * this.TouchDropDownScale);
                        }
                    }
                    if ((yearHeight == 0))
                    {
                        Font yearHeaderFont = (year.Font != null) ? year.GetFont() :
                                                        (DefaultElementFont != null) ? DefaultElementFont : year.GetFont();

                        yearHeight = (int)Math.Ceiling(yearHeaderFont.GetHeight(dpiy) + Convert.ToSingle(year.Border.Inset.Top) + Convert.ToSingle(year.Border.Inset.Bottom) + Convert.ToSingle(year.MarginBottom) + Convert.ToSingle(year.MarginTop));
                        if (IsTouchStatus)
                        {
                            yearHeight = (int)Math.Round(yearHeight * this.TouchDropDownScale);
                        }
                    }
                    // In single-line mode month and year share one row, so both use the taller of
                    // the two measured heights. Only that one height is subtracted.
                    yearHeight = yearMonthHeaderHeight = Math.Max(yearMonthHeaderHeight, yearHeight);
                    elemHeight -= yearMonthHeaderHeight;
                }

                
                // Integer division. Up to five pixels of height can be left unused below the last
                // row.
                elemHeight /= columns;

				// Any header height still 0 (for example a side-docked header never measured)
				// falls back to one cell height.
				if (yearMonthHeaderHeight==0) yearMonthHeaderHeight =elemHeight;
				if (yearHeight==0)  yearHeight = elemHeight;
				if (weekdayHeight==0)  weekdayHeight = elemHeight;

                elemWidth = activeRect.Width / rows;
                widthRem = activeRect.Width % rows;

                if (singleLineHeader == SingleLineHeader.None)
                {
                    if (month != null)
                    {
                        // -1 lets the stacked headers size their own buttons. Single-line mode
                        // sets an explicit width further down.
                        month.ButtonWidthInternal = -1;
                        Rectangle monthRect;
                        switch (monthDock)
                        {
                            case HeaderDock.Top:
                                // Order matters: the month header is cut from activeRect first, so
                                // the year header is placed inside what is left. With both on top,
                                // the month row sits above the year row.
                                monthRect = new Rectangle(activeRect.X, activeRect.Y, activeRect.Width, yearMonthHeaderHeight);
                                activeRect.Y += yearMonthHeaderHeight; activeRect.Height -= yearMonthHeaderHeight;
                                break;

                            case HeaderDock.Bottom:
                                activeRect.Height -= yearMonthHeaderHeight;
                                monthRect = new Rectangle(activeRect.X, activeRect.Y + activeRect.Height, activeRect.Width, yearMonthHeaderHeight);
                                break;

                            case HeaderDock.Left:
                                monthRect = new Rectangle(activeRect.X, activeRect.Y, elemWidth, activeRect.Height);
                                activeRect.X += elemWidth; activeRect.Width -= elemWidth;
                                break;

                            case HeaderDock.Right:
                                activeRect.Width -= elemWidth;
                                monthRect = new Rectangle(activeRect.X + activeRect.Width, activeRect.Y, elemWidth, activeRect.Height);
                                break;

                            case HeaderDock.Hidden:
                            default:
                                // A hidden header gets a zero-size rectangle. PaintElements skips
                                // zero-size elements.
                                monthRect = new Rectangle(activeRect.X, activeRect.Y, 0, 0);
                                break;
                        }
                        // SetBounds is called only on an actual change, to avoid needless layout
                        // and repaint in the element.
                        if (month.Rectangle != monthRect)
                        {
                            month.SetBounds(monthRect);
                        }
                    }
                    if (year != null)
                    {
                        year.ButtonWidthInternal = -1;
                        Rectangle yearRect;
                        switch (yearDock)
                        {
                            case HeaderDock.Top:
                                yearRect = new Rectangle(activeRect.X, activeRect.Y, activeRect.Width, yearHeight);
                                activeRect.Y += yearHeight; activeRect.Height -= yearHeight;
                                break;

                            case HeaderDock.Bottom:
                                activeRect.Height -= yearHeight;
                                yearRect = new Rectangle(activeRect.X, activeRect.Y + activeRect.Height, activeRect.Width, yearHeight);
                                break;

                            case HeaderDock.Left:
                                yearRect = new Rectangle(activeRect.X, activeRect.Y, elemWidth, activeRect.Height);
                                activeRect.X += elemWidth; activeRect.Width -= elemWidth;
                                break;

                            case HeaderDock.Right:
                                activeRect.Width -= elemWidth;
                                yearRect = new Rectangle(activeRect.X + activeRect.Width, activeRect.Y, elemWidth, activeRect.Height);
                                break;

                            case HeaderDock.Hidden:
                            default:
                                yearRect = new Rectangle(activeRect.X, activeRect.Y, 0, 0);
                                break;
                        }
                        if (year.Rectangle != yearRect)
                        {
                            year.SetBounds(yearRect);
                        }
                    }
                }
                else
                {
                    Rectangle r, r2;

                    // DefaultHeaderHeight is also a minimum here, unlike in the stacked layout.
                    int sHeight = Math.Max(Math.Max(yearMonthHeaderHeight, yearHeight), this.defaultHeaderHeight);

                    switch (singleLineHeader)
                    {
                        case SingleLineHeader.MonthFirstTop:
                            // The month part takes 65% of the width and the year part starts right
                            // after it. Example: width 200 gives the month x..x+130 and the year
                            // x+130..x+200 (ceil of 70).
                            r = new Rectangle(activeRect.X, activeRect.Y, (int)(activeRect.Width * 0.65), sHeight);
                            r2 = new Rectangle(activeRect.X + (int)(activeRect.Width * 0.65), activeRect.Y, (int)Math.Ceiling(activeRect.Width * 0.35), sHeight);
                            activeRect.Y += sHeight; activeRect.Height -= sHeight;
                            break;
                        case SingleLineHeader.MonthFirstBottom:
                            activeRect.Height -= sHeight;
                            r = new Rectangle(activeRect.X, activeRect.Y + activeRect.Height, (int)(activeRect.Width * 0.65), sHeight);
                            r2 = new Rectangle(activeRect.X + (int)(activeRect.Width * 0.65), activeRect.Y + activeRect.Height, (int)Math.Ceiling(activeRect.Width * 0.35), sHeight);

                            break;
                        case SingleLineHeader.YearFirstTop:
                            // Mirror of the month-first split: the year takes the left 35% and the
                            // month the right 65%.
                            r2 = new Rectangle(activeRect.X, activeRect.Y, (int)(activeRect.Width * 0.35), sHeight);
                            r = new Rectangle(activeRect.X + (int)(activeRect.Width * 0.35), activeRect.Y, (int)Math.Ceiling(activeRect.Width * 0.65), sHeight);
                            activeRect.Y += sHeight; activeRect.Height -= sHeight;
                            break;
                        case SingleLineHeader.YearFirstBottom:
                            activeRect.Height -= sHeight;
                            r2 = new Rectangle(activeRect.X, activeRect.Y + activeRect.Height, (int)(activeRect.Width * 0.35), sHeight);
                            r = new Rectangle(activeRect.X + (int)(activeRect.Width * 0.35), activeRect.Y + activeRect.Height, (int)Math.Ceiling(activeRect.Width * 0.65), sHeight);
                            break;

                        default:
                            // Any other value leaves both headers at zero size. The elements are
                            // still positioned, just not painted.
                            r = r2 = new Rectangle(activeRect.X, activeRect.Y, 0, 0);
                            break;

                    }

                    
                    // Single-line mode casts month and year without a null check, so it expects
                    // both elements to exist.
                    if (month.Rectangle != r)
                    {
                        month.SetBounds(r);
                    }
                    if (year.Rectangle != r2)
                    {
                        year.SetBounds(r2);
                    }

                   
                    if (singleLineHeader != SingleLineHeader.None)
                    {
                        // Header buttons get 8% of the control width each. Example: width 200
                        // gives 16-pixel buttons.
                        month.ButtonWidthInternal = (int)(activeRect.Width * 0.08);
                        year.ButtonWidthInternal = (int)(activeRect.Width * 0.08);
                    }

                }

                if (weekdays != null)
                {
                    Rectangle weekdaysRect;
                    switch (weekdayDock)
                    {
                        case WeekdayDock.Top:
                            weekdaysRect = new Rectangle(activeRect.X, activeRect.Y, activeRect.Width, weekdayHeight);
                            // The weekday header is cut after the month and year headers, so with
                            // everything on top it sits directly above the day grid.
                            activeRect.Y += weekdayHeight;
                            activeRect.Height -= weekdayHeight;
                            break;

                        case WeekdayDock.Bottom:
                            activeRect.Height -= weekdayHeight;
                            weekdaysRect = new Rectangle(activeRect.X, activeRect.Y + activeRect.Height, activeRect.Width, weekdayHeight);
                            break;

                        case WeekdayDock.Hidden:
                        default:
                            weekdaysRect = new Rectangle(activeRect.X, activeRect.Y, 0, 0);
                            break;
                    }
                    if (weekdays.Rectangle != weekdaysRect)
                    {
                        weekdays.SetBounds(weekdaysRect);
                    }
                }
            }
            else
            {
                // In a days-only pass the cell size comes from dayCellRect, so only the pixel
                // remainder over seven columns is needed here.
                widthRem = activeRect.Width % 7;
            }
            
            // Day placement needs the shown year and month. Without those elements the days keep
            // their previous bounds.
            if (year == null || month == null)
            {
                return;
            }

            // The weekday of the 1st sets the column of the first day. DayOfWeek counts Sunday as
            // 0.
            DateTime dt = new DateTime(year.Year, month.Month, 1);
            DayOfWeek firstDay = dt.DayOfWeek;
            int firstDayOfMonth = (int)firstDay;
            int daysInMonth = DateTime.DaysInMonth(year.Year, month.Month);
            if (!daysOnly)
            {
                // The height covers enough week rows for the month. Example: 31 days starting on
                // Saturday (6) gives 37 / 7 + 1 = 6 rows. The width adds back the remainder spread
                // over the first columns.
                this.daysRect = new Rectangle(activeRect.X, activeRect.Y, elemWidth * 7 + widthRem, elemHeight * (((daysInMonth + firstDayOfMonth) / 7) + 1));
                // Cell size is kept so a days-only relayout can reuse it without measuring headers
                // again.
                this.dayCellRect = new Rectangle(0, 0, elemWidth, elemHeight);
            }
            // Set once from day 1 and reused for every later day. This relies on the day elements
            // being visited with day 1 before the others.
            int sunday_offset = 0;
            foreach (DayElement thisDay in Elements.DayElements)
            {
                // Maps a day number to its grid cell. The term after firstDayOfMonth shifts
                // columns so that firstDayOfWeek lands in column 0. Example: a month starting on
                // Wednesday (3) with Monday (1) first gives day 1 an offset of 1 + 3 + 6 - 1 = 9.
                int offset = ((thisDay.Day + (firstDayOfMonth + ((this.firstDayOfWeek != 0) ? (7 - (int)this.firstDayOfWeek) : 0))) - 1);
                // When day 1 already falls at offset 7 or more, the whole month would start on the
                // second row. In that case every day is pulled back one row. In the example above,
                // offset 9 becomes cell 2, the third column (Mon, Tue, Wed).
                if ((thisDay.Day == 1) && (offset >= 7))
                {
                    sunday_offset = 7;
                }
                int cell = offset - sunday_offset;
                // location x coordiant current day
                int xPoint = activeRect.X + cell % 7 * this.dayCellRect.Width + Math.Min(widthRem, cell % 7);
                // location y coordiant of current day
                int yPoint = activeRect.Y + cell / 7 * this.dayCellRect.Height;
                // location width
                int width = this.dayCellRect.Width + ((widthRem - cell % 7 > 0) ? 1 : 0);
                thisDay.SetBounds(xPoint, yPoint, width, this.dayCellRect.Height);

                // Elements 29-31 are hidden in shorter months, but they still get bounds so they
                // are ready when the month changes.
                if (thisDay.Day > daysInMonth)
                {
                    thisDay.Visible = false;
                }
                else
                {
                    if (!thisDay.Visible)
                    {
                        thisDay.Visible = true;
                    }
                }

            }
        }
		
        /// <summary>
        /// Does nothing; the calendar has no text or picture of its own.
        /// </summary>
        /// <param name="g">The graphics to paint on.</param>
        /// <param name="r">The area to paint.</param>
        protected override void PaintTextAndPicture(Graphics g, Rectangle r)
        {
        }
		
        /// <summary>
        /// Does nothing; the focused day paints its own focus.
        /// </summary>
        /// <param name="g">The graphics to paint on.</param>
        /// <param name="r">The area to paint.</param>
        protected override void PaintFocusRectangle(Graphics g, Rectangle r)
        {
        }
		
        /// <summary>
        /// Paints the days of the previous and next months when ShowSurroundingDays is set.
        /// </summary>
        /// <param name="g">The graphics to paint on.</param>
        /// <param name="r">The area to paint.</param>
        protected virtual void PaintSurroundingDays(Graphics g, Rectangle r)
        {
            if (showSurroundingDays)
            {
                // Setup brush and font for printing the calendar days.
                SolidBrush fBrush = new SolidBrush(surroundingDaysForeColor);
                // The Font property of this control always returns null, so the middle branch
                // never applies. With no DefaultElementFont the element font from GetFont is used.
                Font font = (DefaultElementFont != null ? DefaultElementFont : (Font != null ? Font : this.GetFont()));
                StringFormat sFormat = new StringFormat();

                // Set up the string alignment
                sFormat.Alignment = StringAlignment.Center;
                sFormat.LineAlignment = StringAlignment.Center;
                sFormat.FormatFlags = StringFormatFlags.NoWrap;

                // Before calendar.  Find out how far before.
                DateTime firstDay = new DateTime(this.Year, this.Month, 1);
                // Number of leading cells before day 1 in the first row. It goes negative when the
                // month starts earlier in the week than firstDayOfWeek.
                int daysBackToStart = (int)firstDay.DayOfWeek - (int)firstDayOfWeek;
                int previousMonthLength;
                if (this.Month == 1)
                {
                    // January looks back into December of the previous year.
                    previousMonthLength = DateTime.DaysInMonth(Year - 1, 12);
                }
                else
                {
                    previousMonthLength = DateTime.DaysInMonth(Year, Month - 1);
                }
                if (daysBackToStart < 0)
                {
                    // Wraps a negative gap into 0-6. Example: a month starting Sunday (0) with
                    // Monday (1) first gives -1, which becomes 6.
                    daysBackToStart = 6 + daysBackToStart + 1;
                }

                // Format for front portion.
                if (daysBackToStart != 0)
                {
                    // Paints the previous month's last days into the leading cells. Example: a
                    // 30-day previous month with 6 leading cells paints 25 to 30. The loop stops
                    // once the last day of that month has been drawn.
                    for (int backtrack = 0; backtrack < 6; backtrack++)
                    {
                        // Leading cells are always in the first row, since backtrack is below 7.
                        Rectangle daybounds = new Rectangle(daysRect.X + (backtrack % 7) * dayCellRect.Width, daysRect.Y + (backtrack / 7) * dayCellRect.Height, dayCellRect.Width, dayCellRect.Height);
                        g.DrawString((previousMonthLength - (daysBackToStart - 1) + backtrack).ToString(), font, fBrush, daybounds, sFormat);
                        if (previousMonthLength - (daysBackToStart - 1) + backtrack == previousMonthLength)
                        {
                            break;
                        }
                    }
                }

                // Format for back portion.
                int tailDays = DateTime.DaysInMonth(Year, Month);
                // Trailing cells can fill at most two partial rows, so up to 14 days of the next
                // month are tried.
                for (int nextdays = tailDays + 1; nextdays < tailDays + 15; nextdays++)
                {
                    // don't paint these days if there isn't room!
                    if ((daysRect.Y +((nextdays + daysBackToStart - 1) / 7) * dayCellRect.Height) > daysRect.Y + daysRect.Height)
                    {
                        break;
                    }
                    Rectangle daybounds = new Rectangle(daysRect.X + ((nextdays + daysBackToStart - 1) % 7) * dayCellRect.Width, daysRect.Y +
                        ((nextdays + daysBackToStart - 1) / 7) * dayCellRect.Height, dayCellRect.Width, dayCellRect.Height);
                    // Only cells wholly inside the day area are drawn. This also drops cells that
                    // overrun on the right.
                    if (daysRect.Contains(daybounds))
                    {
                        g.DrawString((nextdays - tailDays).ToString(), font, fBrush, daybounds, sFormat);
                    }

                }
                fBrush.Dispose();
            }
        }
		
        /// <summary>
        /// Paints the background and the surrounding days.
        /// </summary>
        /// <param name="g">The graphics to paint on.</param>
        /// <param name="r">The area to paint.</param>
        protected override void PaintSpecialBackground(Graphics g, Rectangle r)
        {
            base.PaintSpecialBackground(g, r);
            PaintSurroundingDays(g, r);
        }
		
        /// <summary>
        /// Paints a single day element directly on the control.
        /// </summary>
        /// <param name="d">The day to paint.</param>
        /// <param name="selected">True to paint the day with the selection style.</param>
        protected virtual void PaintIndividualDay(DayElement d, bool selected)
        {
            // Painting goes straight to a Graphics from CreateGraphics, outside the normal paint
            // cycle, so a disposed control is skipped.
            if (this.IsDisposed)
            {
                return;
            }

            Graphics gr = this.CreateGraphics();
            d.OnPaintBackground(gr, d.Rectangle, selected ? selectionStyle : null);
            d.OnPaint(gr, d.Rectangle, selected ? selectionStyle : null);
            gr.Dispose();
        }

        /// <summary>
        /// Paints elements in the calendar.
        /// </summary>
        /// <param name="g">The graphics to paint on.</param>
        /// <param name="r">The area to paint.</param>
        protected override void PaintElements(Graphics g, Rectangle r)
        {
            // Counts are read once so the inner searches are skipped when there are no special
            // dates.
            int specificD = Elements.SpecificDateCount;
            int recurringD = Elements.RecurringDateCount;

            int selectMonth = Month;
            int selectYear = Year;

            foreach (IElement element in Elements)
            {
                bool element2 = false;
                if (element is DayElement)
                {
                    int i2 = ((DayElement)element).Day;
                    // A recurring or specific date element in the collection is not painted here
                    // as a day. It is drawn in place of the plain day it matches.
                    if ((element is RecurringDateElement) || (element is SpecificDateElement))
                    {
                        element2 = true;
                    }

                    if (!element2)
                    {
                        if (specificD != 0)
                        {
                            foreach (SpecificDateElement specific in Elements.SpecificDates)
                            {
                                // A specific date matches on day, month and year of the shown
                                // month. It hides the plain day and takes over its rectangle.
                                if ((i2 == specific.Day) && (selectMonth == specific.Month) && (selectYear == specific.Year) && (specific.Visible))
                                {
                                    element2 = true;
                                    element.Visible = false;
                                    // Special dates are always drawn in Normal state, so they
                                    // never show the selection style.
                                    if (specific.State == ElementState.Inverted)
                                    {
                                        specific.State = ElementState.Normal;
                                    }
                                    specific.SetBounds(element.Rectangle);
                                    specific.OnPaintBackground(g, specific.Rectangle);
                                    specific.OnPaint(g, specific.Rectangle);
                                    break;
                                }
                            }
                        }
                        // Specific dates take precedence; recurring dates are checked only when
                        // none matched.
                        if (!element2 && (recurringD != 0))
                        {
                            foreach (RecurringDateElement recurring in Elements.RecurringDates)
                            {
                                // A recurring date matches on day and month only, so it appears in
                                // every year.
                                if ((i2 == recurring.Day) && (selectMonth == recurring.Month) && (recurring.Visible))
                                {
                                    element2 = true;
                                    element.Visible = false;
                                    if (recurring.State == ElementState.Inverted)
                                    {
                                        recurring.State = ElementState.Normal;
                                    }
                                    recurring.SetBounds(element.Rectangle);
                                    recurring.OnPaintBackground(g, recurring.Rectangle);
                                    recurring.OnPaint(g, recurring.Rectangle);
                                    break;
                                }
                            }
                        }
                    }
                    if (!element2)
                    {
                        Rectangle paintLocation = element.Rectangle;
                        ElementStyle activeStyle = null;
                        // Selection is looked up in selectedDates rather than taken from the
                        // element state.
                        for (int n = 0; n < selectedDates.Count; n++)
                        {
                            DateTime dt = (DateTime)selectedDates[n];
                            if (i2 == dt.Day && selectMonth == dt.Month && selectYear == dt.Year)
                            {
                                activeStyle = selectionStyle;
                                break;
                            }
                        }
                        // Zero-size elements (hidden headers, or days before the first layout) are
                        // skipped.
                        if (paintLocation.Width != 0 && paintLocation.Height != 0)
                        {
                            element.OnPaintBackground(g, paintLocation, activeStyle);
                            element.OnPaint(g, paintLocation, activeStyle);
                        }
                    }

                }

                if (!element2)
                {
                    if (!(element is DayElement))
                    {
                        Rectangle paintLocation = element.Rectangle;
                        if (paintLocation.Width != 0 && paintLocation.Height != 0)
                        {
                            element.OnPaintBackground(g, paintLocation);
                            element.OnPaint(g, paintLocation);
                        }
                    }
                }
                // Reset for clarity; the variable is declared again on each pass anyway.
                element2 = false;
            }
        }

        /// <summary>
        /// Determines whether the date lies within the allowed range and is a valid calendar date.
        /// </summary>
        /// <param name="dateToCheck">The date to check.</param>
        /// <returns>True if the date is valid.</returns>
        protected bool DateIsValid(DateTime dateToCheck)
        {
            if ((dateToCheck >= dateMin) && (dateToCheck <= dateMax) && (dateToCheck.Year >= 0) &&
                (dateToCheck.Month >= 1) && (dateToCheck.Month <= 12) && (dateToCheck.Day >= 1) &&
                (dateToCheck.Day <= DateTime.DaysInMonth(dateToCheck.Year, dateToCheck.Month)) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects the day specified as a DateTime value.
        /// <BR></BR>If the specified DateTime value is invalid, this method has no effect.
        /// </summary>
        /// <param name="specificDate">The DateTime value of the day to select.</param>
        /// <param name="selected">true if the date should be selected; false to deselect it.</param>
        public virtual void Select(System.DateTime specificDate, bool selected)
        {
            DayElement d = GetDayElement(specificDate.Day);
            // Dates outside DateMin..DateMax are ignored.
            if (DateIsValid(specificDate))
            {
                IElement year = GetYearElement();
                IElement month = GetMonthElement();
                // Switches the shown year and then month through the same handlers the header
                // elements use, so the range checks and changing events apply. The notification is
                // called directly rather than through the element.
                if (specificDate.Year != this.CurrentDate.Year)
                {
                    this.YearChangingNotify(year, specificDate.Year, currentDate.Year);
                }
                if (specificDate.Month != this.CurrentDate.Month)
                {
                    this.MonthChangingNotify(month, specificDate.Month, currentDate.Month);
                }
                // The day is selected only after the target month is shown, because the int
                // overload works on the shown month.
                Select(specificDate.Day, selected);
				
            }
        }

        /// <summary>
        /// This method mimics the action that takes place when a day is clicked.
        /// It only sets and changes days in the currently displayed month.
        /// </summary>
        /// <param name="visibleDay">A number representing the day of the month (1-31).</param>
        /// <param name="selected">true if the date should be selected; false to deselect it.</param>
        public virtual void Select(int visibleDay, bool selected)
        {
            // Only a day of the shown month can be addressed; visibleDay is 1-31.
            DayElement d = GetDayElement(visibleDay);
            if (d != null)
            {
                // Days marked not selectable, or in Unselectable state, are skipped, but they
                // still receive focus below.
                if ((d.Selectable) && (d.State != ElementState.Inactive))
                {
                    int pos;

                    YearElement y = GetYearElement();
                    MonthElement m = GetMonthElement();
                    DateTime newStamp = new DateTime(y == null ? Year : y.Year, m == null? Month : m.Month, visibleDay);

                    // Let the user cancel the selection or otherwise change it.
                    DaySelectedEventArgs DSE = new DaySelectedEventArgs(newStamp, currentDate);
                    // Raised before any change, so a handler cancelling through DSE.Cancel leaves
                    // the selection untouched.
                    this.OnDaySelected(DSE);
                    if (!DSE.Cancel)
                    {
                        if ((selected) && (d.State != ElementState.Inverted))
                        {

                            // Does nothing if the date is already in the list, so repeated calls
                            // add no duplicates.
                            if ((pos = selectedDates.IndexOf(new DateTime(Year, Month, visibleDay))) == -1)
                            {
                                // Single-select drops all earlier dates. The previous day is
                                // un-highlighted only when it lies in the shown month.
                                if (!MultiSelect && currentDate != newStamp)
                                {
                                    selectedDates.Clear();
                                    // This reads y and m directly, so it expects the year and
                                    // month elements to exist.
                                    if (currentDate.Year == y.Year && currentDate.Month == m.Month)
                                    {
                                        DayElement pd = GetDayElement(currentDate.Day);
                                        if (pd.State == ElementState.Inverted && pd.Selectable)
                                        {
                                            pd.ToggleState();
                                        }
                                    }
                                }
                                selectedDates.Add(new DateTime(Year, Month, visibleDay));
                                d.ToggleState();
                                this.PaintIndividualDay(d, selected);
                                d.Update();
                                currentDate = newStamp;
                            }
                       
                        }
                        else if ((!selected) && (d.State != ElementState.Normal))
                        {
                            if((pos = selectedDates.IndexOf(new DateTime(Year, Month, visibleDay))) != -1)
                            {
                                // Deselection only takes effect in multi-select mode. In
                                // single-select the one selected date cannot be cleared this way.
                                if (MultiSelect)
                                {
                                    selectedDates.RemoveAt(pos);
                                    d.ToggleState();
                                    this.PaintIndividualDay(d, selected);
                                    d.Update();
                                }
                            }
                        }
                    }
                }
                if (this.ContainsFocus)
                {
                    d.Focus(true);
                }
                this.ChangeFocusDay(d);
            }

        }

        /// <summary>
        /// Creates the mouse router and the year, month, weekday and day elements.
        /// </summary>
        protected virtual void LoadBasicElements()
        {
            DayElement day;
            // The mouse router is created before the elements so its handlers are in place when
            // the first layout runs.
            mouseRouter = new EventRelayElement();
            mouseRouter.Visible = false;
            this.AttachMouseEventRouterHandlers();
            
            YearElement year = new YearElement();
            year.Name = "Year";
            year.ButtonStyle = ElementWithButtonsStyle.Scroll;
            // Each element is added with redraw off so adding it does not paint. Redraw is turned
            // back on without an immediate repaint.
            year.Redraw = false;
            Elements.AddElement(year, true);
            year.SetRedraw(true, false);

            MonthElement month = new MonthElement();
            month.Month = DateTime.Today.Month;
            month.Name = "Month";
            
            month.ButtonStyle = ElementWithButtonsStyle.Scroll;
            month.Redraw = false;
            Elements.AddElement(month, true);
            month.SetRedraw(true, false);

            WeekdaysElement weekdays = new WeekdaysElement();
            weekdays.Name = "Weekdays";
            weekdays.Redraw = false;
            Elements.AddElement(weekdays, true);
            weekdays.SetRedraw(true, false);

            // Day elements 1-31 are always present; the layout hides the days beyond the month's
            // length.
            for (int i = 1; i < 32; i++)
            {

                day = new DayElement(i);
                day.Redraw = false;
                Elements.AddElement(day, true);
                day.SetRedraw(true, false);
            }

            foreach (DayElement dayin in Elements.DayElements)
            {
                dayin.AddStateNotify(this);
            }
            
            // With null, every element gets its handlers and the child controls are rebuilt in one
            // pass.
            this.AttachEventHandlers(null);
            this.AdjustClientArea();
            this.PerformLayout();
        }

        /// <summary>
        /// Handles a change in the visible state of a day element; does nothing.
        /// </summary>
        /// <param name="sender">The day element that the visible state has changed.</param>
        /// <param name="e">No specific event information.</param>
        protected virtual void OnDayVisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Processes a command key.
        /// </summary>
        /// <param name="keyData">One of the Windows Forms <see cref="Keys"/> values that represents the key to process.</param>
        /// <returns><see langword="true"/> if the keystroke was processed and consumed by the control; otherwise, <see langword="false"/>.</returns>
        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            // Only the arrow keys are handled here; all other keys go on to the base class.
            bool isProcessed = true;

            DayElement nextDay = null;
            // Expects a focused day to exist. Reset and ShowDate set one through ChangeFocusDay.
            int d = focusedDay.Day;
            switch ((keyData & Keys.KeyCode))
            {
                case Keys.Left:
                    // Left and Right stop at the first and last day of the month; they do not move
                    // into the next month.
                    d--; if (d == 0) d = 1;
                    break;

                case Keys.Right:
                    d++; if (d > DateTime.DaysInMonth(Year, Month)) d = DateTime.DaysInMonth(Year, Month);
                    break;

                case Keys.Up:
                    // Up on the first row goes back to the original day, so the focus stays where
                    // it was.
                    d -= 7; if (d <= 0) d += 7;
                    break;

                case Keys.Down:
                    // Down is only bounded by 31. Past the month's end FindDayElement gives a
                    // hidden day or none, and the move is ignored below.
                    d += 7; if (d > 31) d -= 7;
                    break;

                default:
                    isProcessed = false;
                    break;
            }
            if (d != focusedDay.Day)
            {
                if (isProcessed)
                {
                    nextDay = (DayElement)Elements.FindDayElement(Year, Month, d, false);
                    if (!multiSelect)
                    {
                        if ((nextDay != null) && (nextDay.Visible) && (nextDay.State != ElementState.Inactive))
                        {
                            // With Ctrl held, focus moves without changing the selection.
                            if ((ModifierKeys & Keys.Control) != Keys.Control)
                            {
                                ChangeSelectedDay(nextDay);
                                if (nextDay.Selectable)
                                {
                                    nextDay.ToggleState();
                                }
                            }

                            if (this.ContainsFocus)
                            {
                                nextDay.Focus(true);
                            }
                            ChangeFocusDay(nextDay);
                        }
                    }

                    else
                    {
                        // Multi-select moves only the focus; Space selects.
                        if ((nextDay != null) && (nextDay.Visible) && (nextDay.State != ElementState.Inactive))
                        {
                            if (this.ContainsFocus)
                            {
                                nextDay.Focus(true);
                            }
                            ChangeFocusDay(nextDay);
                        }
                    }
                }
            }

            if (!isProcessed)
            {
                isProcessed = base.ProcessDialogKey(keyData);
            }
            return isProcessed;
        }

        /// <summary>
        /// Toggles the focused day when the space key is pressed.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled)
            {
                Keys _key = e.KeyCode;
                switch (_key)
                {

                    case Keys.Space:
                        {
                            if (this.focusedDay.Selectable)
                            {
                                if ((this.multiSelect) && ((ModifierKeys & Keys.Shift) == Keys.Shift))
                                {
                                    // Shift+Space selects the days after the current date up to
                                    // the focused day. If the focused day is on or before the
                                    // current date, nothing happens.
                                    for (int i = (this.currentDate.Day + 1); (i <= this.focusedDay.Day); i++)
                                    {
                                        DayElement d2 = this.GetDayElement(i);
                                        d2.ToggleState();
                                        ChangeSelectedDay(d2);
                                    }
                                }
                                else
                                {
                                    // In single-select, Space on the current day does not toggle
                                    // it, so that day stays selected.
                                    if ((this.multiSelect) || (this.focusedDay.Day != this.currentDate.Day))
                                    {
                                        this.focusedDay.ToggleState();
                                    }
                                    ChangeSelectedDay(this.focusedDay);
                                }
                            }
                            e.Handled = true;
                            break;
                        }
                }
                // Repaints the focused day after any key that the base class did not handle.
                ChangeFocusDay(this.focusedDay);
            }
        }

        /// <summary>
        /// Changes the selected day to the given day element.
        /// </summary>
        /// <param name="sender">The day element that the selection is being changed to.</param>
        protected virtual void ChangeSelectedDay(object sender)
        {
            // Applies a selection change that has already happened on the day element (its state
            // was toggled by the caller) to selectedDates and currentDate.
            if ((sender != null) && (sender is DayElement))
            {
                DayElement d = (DayElement)sender;
                int y;
                int m;

                YearElement year = GetYearElement();
                MonthElement month = GetMonthElement();

                if (year == null)
                {
                    y = Year;
                }
                else
                {
                    y = year.Year;
                }

                if (month == null)
                {
                    m = Month;
                }
                else
                {
                    m = month.Month;
                }

                // The date is built from the shown year and month, so a day element always stands
                // for a date in the shown month.
                DateTime newStamp = new DateTime(y, m, d.Day);
                // Locates the element of the previous current date so its highlight can be
                // cleared. This only matters when that date is in the shown month.
                DayElement prevDayEl = (DayElement)Elements.FindDayElement(currentDate.Year, currentDate.Month, currentDate.Day, false);

                if (!multiSelect)
                {
                    // The first selection after Reset only records the date and focus. No
                    // DaySelected event is raised for it.
                    if (isFirstSelection)
                    {
                        currentDate = newStamp;
                        selectedDates.Add(newStamp);
                        if (this.ContainsFocus)
                        {
                            d.Focus(true);
                        }
                        focusedDay = d;

                        isFirstSelection = false;
                        return;
                    }

					
                    DaySelectedEventArgs DSE = new DaySelectedEventArgs(newStamp, currentDate);
                    this.OnDaySelected(DSE);
                    if (!DSE.Cancel)
                    {
                        // Single-select keeps exactly one entry in selectedDates. Reselecting the
                        // same date leaves the list unchanged.
                        if (currentDate != newStamp)
                        {
                            selectedDates.Clear();
                            selectedDates.Add(newStamp);
                            // The old day is un-highlighted only when it is in the same month. A
                            // selection from another month has no visible element to clear.
                            if ((newStamp.Year == currentDate.Year) && (newStamp.Month == currentDate.Month) &&
                                prevDayEl.State == ElementState.Inverted && prevDayEl.Selectable)
                            {
                                prevDayEl.ToggleState();
                            }
                        }
                        currentDate = newStamp;
                        if (d.State == ElementState.Normal)
                        {
                            d.State = ElementState.Inverted;
                        }
                        ChangeFocusDay(d);
                    }
                    else
                    {
                        // On cancel the day toggled by the caller is switched back, and the
                        // previous day is re-highlighted. The visible state then matches the
                        // unchanged currentDate.
                        if ((d.State == ElementState.Inverted) && d.Selectable)
                        {
                            d.ToggleState();
                            PaintIndividualDay(d, false);
                        }
                        if ((newStamp.Year == currentDate.Year) && (newStamp.Month == currentDate.Month) && (prevDayEl.State == ElementState.Normal) && prevDayEl.Selectable)
                        {
                            prevDayEl.ToggleState();
                            PaintIndividualDay(prevDayEl, true);
                        }
                    }
                }

                else
                {
                    DaySelectedEventArgs DSE = new DaySelectedEventArgs(newStamp, currentDate);
                    this.OnDaySelected(DSE);
                    int s = 0;
                    if (!DSE.Cancel)
                    {
                        // In multi-select the day's state after the caller's toggle decides
                        // whether the date is added or removed.
                        if (d.State == ElementState.Inverted)
                        {
                            // The date is added without a duplicate check.
                            selectedDates.Add(newStamp);
                        }
                        else if (d.State == ElementState.Normal)
                        {

                            if ((s = selectedDates.IndexOf(newStamp)) != -1)
                            {
                                selectedDates.RemoveAt(s);
                            }
                            PaintIndividualDay(d, false);
                        }

                        // In multi-select currentDate follows the last day acted on, whether it
                        // was selected or deselected.
                        currentDate = newStamp;
                        ChangeFocusDay(d);
                    }
                    else
                    {
                        if ((d.State == ElementState.Inverted) && d.Selectable)
                        {
                            d.ToggleState();
                            PaintIndividualDay(d, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes the element that has the focus rectangle around it.
        /// </summary>
        /// <param name="sender">The day element that the focus is being changed to.</param>
        protected virtual void ChangeFocusDay(object sender)
        {
            if ((sender != null) && (sender is DayElement))
            {
                if (this.focusedDay != null)
                {
                    // Moving focus to another day repaints the old day without focus and the new
                    // one with it.
                    if (!(this.focusedDay).Equals(sender))
                    {
                        // A special date shown outside its month has no place on screen, so it is
                        // not repainted.
                        if (!(this.focusedDay is RecurringDateElement) || ((RecurringDateElement)this.focusedDay).Month == Month)
                        {
                            if (!(this.focusedDay is SpecificDateElement) || (((SpecificDateElement)this.focusedDay).Month == Month && ((SpecificDateElement)this.focusedDay).Year == Year))
                            {
                                this.focusedDay.SetRedraw(false, false);
                                this.focusedDay.Focus(false);
                                this.focusedDay.SetRedraw(true, false);
                                this.PaintIndividualDay(this.focusedDay, IsDaySelected(this.focusedDay));
                            }
                        }


                        this.focusedDay = (DayElement)sender;

                        if (this.ContainsFocus)
                        {
                            this.focusedDay.SetRedraw(false, false);
                            this.focusedDay.Focus(true);
                            this.focusedDay.SetRedraw(true, false);
                        }

                        this.PaintIndividualDay(this.focusedDay, IsDaySelected(this.focusedDay));
                    }
                    else
                    {
                        // Refocusing the same day only repaints it, unless the control is
                        // disposed.
                        if (! IsDisposed)
                        {
                            this.PaintIndividualDay(this.focusedDay, IsDaySelected(this.focusedDay));
                        }
                    }
                }
                else
                {
                    this.focusedDay = (DayElement)sender;

                    if (this.ContainsFocus)
                    {
                        this.focusedDay.SetRedraw(false, false);
                        this.focusedDay.Focus(true);
                        this.focusedDay.SetRedraw(true, false);
                    }
                    this.PaintIndividualDay(this.focusedDay, IsDaySelected(this.focusedDay));
                }
            }
        }

        /// <summary>
        /// Handles the DoubleClick event for both the month and year elements.
        /// </summary>
        /// <param name="sender"><see langword="null"/></param>
        /// <param name="e">Not used.</param>
        protected virtual void OnMouseRouterDoubleClick(object sender, EventArgs e)
        {
            // Click and DoubleClick are routed to whichever header received the last MouseDown.
            // Days are handled entirely on MouseDown.
            switch (mouseTarget)
            {
                case MouseTarget.Month:
                    MonthElement month = GetMonthElement();
                    month.DoDoubleClick(month, e);
                    break;

                case MouseTarget.Year:
                    YearElement year = GetYearElement();
                    year.DoDoubleClick(year, e);
                    break;
            }
        }

        /// <summary>
        /// Processes the click event for the month and year dropdown boxes.
        /// </summary>
        /// <param name="sender"><see langword="null"/></param>
        /// <param name="e">Not used.</param>
        /// <remarks>A Mouse Down event should be processed before this event is processed.</remarks>
        protected virtual void OnMouseRouterClick(object sender, EventArgs e)
        {
            switch (mouseTarget)
            {
                case MouseTarget.Month:
                    MonthElement month = GetMonthElement();
                    month.DoClick(month, e);
                    break;

                case MouseTarget.Year:
                    YearElement year = GetYearElement();
                    year.DoClick(year, e);
                    break;
            }
        }

        /// <summary>
        /// Processed the mouse up event for elements in the calendar.
        /// </summary>
        /// <param name="sender"><see langword="null"/></param>
        /// <param name="e">Information about the mouse click.</param>
        protected virtual void OnMouseRouterMouseUp(object sender, MouseEventArgs e)
        {
            switch (mouseTarget)
            {
                case MouseTarget.Day:
                    // A day has no mouse-up action of its own. Its pending mouse handling is
                    // cancelled so it does not act again.
                    mouseDownDay.CancelMouse = true;
                    break;

                case MouseTarget.Month:
                    MonthElement month = GetMonthElement();
                    month.DoMouseUp(month, e);
                    switch (month.ButtonStyle)
                    {
                        case ElementWithButtonsStyle.DropDown:
                            // The header buttons are reset to Normal after release so none stays
                            // drawn pressed.
                            if (month.DropDownButton.State != ElementState.Normal)
                            {
                                month.DropDownButton.State = ElementState.Normal;
                            }
                            break;
                        case ElementWithButtonsStyle.PopUp:
                            if (month.PopUpButton.State != ElementState.Normal)
                            {
                                month.PopUpButton.State = ElementState.Normal;
                            }
                            break;
                        case ElementWithButtonsStyle.Scroll:
                            if (month.ScrollDownButton.State != ElementState.Normal)
                            {
                                month.ScrollDownButton.State = ElementState.Normal;
                            }
                            if (month.ScrollUpButton.State != ElementState.Normal)
                            {
                                month.ScrollUpButton.State = ElementState.Normal;
                            }
                            break;
                    }
                    break;
                case MouseTarget.Year:
                    YearElement year = GetYearElement();
                    year.DoMouseUp(year, e);
                    switch (year.ButtonStyle)
                    {
                        case ElementWithButtonsStyle.DropDown:
                            if (year.DropDownButton.State != ElementState.Normal)
                            {
                                year.DropDownButton.State = ElementState.Normal;
                            }
                            break;
                        case ElementWithButtonsStyle.PopUp:
                            if (year.PopUpButton.State != ElementState.Normal)
                            {
                                year.PopUpButton.State = ElementState.Normal;
                            }
                            break;
                        case ElementWithButtonsStyle.Scroll:
                            if (year.ScrollDownButton.State != ElementState.Normal)
                            {
                                year.ScrollDownButton.State = ElementState.Normal;
                            }
                            if (year.ScrollUpButton.State != ElementState.Normal)
                            {
                                year.ScrollUpButton.State = ElementState.Normal;
                            }
                            break;
                    }
                    break;
            }
            
            // The target is cleared so a later Click or DoubleClick without a new MouseDown is not
            // routed to a header.
            mouseTarget = MouseTarget.Undefined;

            if (Capture)
            {
                Capture = false;
            }
        }

        /// <summary>
        /// Processed the mouse click event for elements in the calendar.
        /// </summary>
        /// <param name="sender"><see langword="null"/></param>
        /// <param name="e">Information about the mouse click.</param>
        protected virtual void OnMouseRouterMouseDown(object sender, MouseEventArgs e)
        {
            // The first visible element under the point wins and the loop ends. Elements earlier
            // in the collection take precedence where they overlap.
            foreach (IElement element in Elements.AllElements)
            {
                if (element.Visible)
                {
                    if (element.Rectangle.Contains(e.X, e.Y))
                    {
                        if (element is DayElement)
                        {
                            // The mouse is captured so the matching MouseUp reaches this control
                            // even if released outside it.
                            if (!Capture)
                            {
                                Capture = true;
                            }
                            mouseTarget = MouseTarget.Day;
                            mouseDownDay = (DayElement)element;

                            // A click on the current day in single-select only raises DaySelected
                            // with the same date and cancels the element's mouse handling, so the
                            // day stays selected.
                            if ((!multiSelect) && (mouseDownDay.Day == currentDate.Day) && (Month == currentDate.Month) && (Year == currentDate.Year))
                            {
                                DaySelectedEventArgs DSE = new DaySelectedEventArgs(currentDate, currentDate);
                                this.OnDaySelected(DSE);
                                mouseDownDay.CancelMouse = true;
                                break;
                            }

                            if (mouseDownDay.Selectable)
                            {
                                if ((this.multiSelect) && ((ModifierKeys & Keys.Shift) == Keys.Shift))
                                {
                                    // Shift-click range selection, with the same rule as
                                    // Shift+Space: days after currentDate up to the clicked day.
                                    for (int i = (currentDate.Day + 1); (i <= mouseDownDay.Day); i++)
                                    {
                                        DayElement d2 = GetDayElement(i);
                                        mouseDownDay.SetRedraw(false, false);
                                        d2.ToggleState();
                                        mouseDownDay.SetRedraw(true, false);
                                        ChangeSelectedDay(d2);
                                    }
                                }
                                else
                                {
                                    // Single-select does not toggle a click on the current day;
                                    // ChangeSelectedDay is still called to refresh focus.
                                    if ((this.multiSelect) || (mouseDownDay.Day != this.currentDate.Day))
                                    {
                                        mouseDownDay.SetRedraw(false, false);
                                        mouseDownDay.ToggleState();
                                        mouseDownDay.SetRedraw(true, false);
                                    }
                                    ChangeSelectedDay(mouseDownDay);

                                }
                            }
                            break;
                        }
                        else if (element is MonthElement)
                        {
                            if (!Capture)
                            {
                                Capture = true;
                            }
                            mouseTarget = MouseTarget.Month;
                            MonthElement month = (MonthElement)element;
                            // Touch scale and status are copied before the press, so the header
                            // can size its drop-down for touch.
                            month.TouchDropDownScale = this.TouchDropDownScale;
                            month.IsTouchStatus = this.IsTouchStatus;
                            month.DoMouseDown(month, e);
                            break;
                        }
                        else if (element is YearElement)
                        {
                            if (!Capture)
                            {
                                Capture = true;
                            }
                            mouseTarget = MouseTarget.Year;
                            YearElement year = (YearElement)element;
                            year.TouchDropDownScale = this.TouchDropDownScale;
                            year.IsTouchStatus = this.IsTouchStatus;
                            year.DoMouseDown(year, e);
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lays out the elements again when the font of the year element changes.
        /// </summary>
        /// <param name="sender">The year element.</param>
        /// <param name="e">Event data.</param>
        protected virtual void OnYearFontChanged(object sender, EventArgs e)
        {
            if ((sender != null) && (sender is YearElement))
            {
                this.AdjustClientArea();
            }
        }

        /// <summary>
        /// Lays out the elements again when the font of the month element changes.
        /// </summary>
        /// <param name="sender">The month element.</param>
        /// <param name="e">Event data.</param>
        protected virtual void OnMonthFontChanged(object sender, EventArgs e)
        {
            if ((sender != null) && (sender is MonthElement))
            {
                this.AdjustClientArea();
            }
        }

        /// <summary>
        /// Lays out the elements again when the font of the weekday header changes.
        /// </summary>
        /// <param name="sender">The weekdays element.</param>
        /// <param name="e">Event data.</param>
        protected virtual void OnWeekdaysFontChanged(object sender, EventArgs e)
        {
            if ((sender != null) && (sender is WeekdaysElement))
            {
                this.AdjustClientArea();
            }
        }

        /// <summary>
        /// Handles the loss of focus by a day element.
        /// </summary>
        /// <param name="sender">The day element.</param>
        /// <param name="e">Event data.</param>
        protected virtual void OnDayLostFocus(object sender, EventArgs e)
        {
            base.OnLostFocus(e);
            if ((sender != null) && (sender is DayElement))
            {
                if (!this.ContainsFocus)
                {
                    // Repaints the focused day when focus has left the whole calendar so its focus
                    // mark is removed.
                    this.focusedDay.Update();
                }
            }
        }

        /// <summary>
        /// Focuses the calendar when it is clicked.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnClick(EventArgs e)
        {
            if (!this.ContainsFocus && this.CanFocus)
            {
                this.Focus();
            }
            base.OnClick(e);
        }


        /// <summary>
        /// Processes windows messages, ignoring messages that arrive after the control was disposed.
        /// </summary>
        /// <param name="m">The <see cref="Message"/> associated with this event.</param>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true), SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected override void WndProc(ref Message m)
        {

            // Messages that reach the control after disposal are dropped instead of raising
            // ObjectDisposedException.
            try
            {
                base.WndProc(ref m);

            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Gets the element under the mouse pointer.
        /// </summary>
        /// <returns>The element under the mouse pointer, or null.</returns>
        public virtual IElement GetElementUnderMouse()
        {
            // The mouse position is converted to client coordinates; elements not derived from
            // ElementWindowless are not hit-tested.
            Point mousePoint = this.PointToClient(Control.MousePosition);
            foreach (Object curElement in Elements)
            {
                if (curElement is ElementWindowless)
                {
                    ElementWindowless element = (ElementWindowless)curElement;
                    if (element.Rectangle.Contains(mousePoint))
                    {
                        return element;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Handles the notification that the year is changing.
        /// </summary>
        /// <param name="o">The year element.</param>
        /// <param name="newYear">The new year.</param>
        /// <param name="previousYear">The previous year.</param>
        /// <returns>0 if the year was changed; otherwise 1.</returns>
        public int YearChangingNotify(object o, int newYear, int previousYear)
        {
            // Returns 0 when the year change was applied and 1 when it was refused or cancelled.
            // The element uses this to decide whether to keep the new year.
            if ((o != null) && (o is YearElement))
            {
                if (!this.bypassRangeCheck)
                {
                    // The range is checked against the shown month and the current day. Example
                    // with DateMin 2020-03-15: moving to 2020 while February is shown is refused,
                    // and so is moving there in March with day 10 current.
                    if (
                        newYear < dateMin.Year 
                       || newYear > dateMax.Year
                       || (newYear == dateMin.Year && Month < dateMin.Month)
                       || (newYear == dateMax.Year && Month > dateMax.Month)
                       || (newYear == dateMin.Year && Month == dateMin.Month && CurrentDate.Day < dateMin.Day)
                       || (newYear == dateMax.Year && Month == dateMax.Month && CurrentDate.Day > dateMax.Day)
                        )
                    {
                        return 1;
                    }
                }
                DateTime dt;
                try
                {
                    // Fails for a year outside 1-9999, which is reported as refused.
                    dt = new DateTime(newYear, Month, 1);
                }
                catch
                {
                    return 1;
                }

                YearChangingEventArgs YCE = new YearChangingEventArgs(newYear, previousYear);
                this.OnYearChanging(YCE);
                if (!YCE.Cancel)
                {
                    // Sets the year without raising the year changing notification again, so this
                    // handler is not re-entered.
                    YearPriv = newYear;

                    int selMonth = this.Month;

                    for (int i = 0; i < selectedDates.Count; i++)
                    {
                        DateTime dt2 = (DateTime)selectedDates[i];
                        DayElement d2 = this.GetDayElement(dt2.Day);
                        // Same highlight refresh as after a month change, using the already shown
                        // month.
                        if (d2.Visible)
                        {
                            d2.SetRedraw(false, false);
                            if ((selMonth == dt2.Month) && (newYear == dt2.Year))
                            {
                                d2.SetState(ElementState.Inverted);
                            }
                            else if (d2.State != ElementState.Inactive)
                            {
                                d2.SetState(ElementState.Normal);
                            }
                            d2.SetRedraw(true, false);
                        }
						
                    }
                    // The weekday of the 1st changes with the year, so day positions are
                    // recomputed.
                    this.SetDayElementBounds();

                }
                else
                {
                    return 1;
                }
                return 0;
            }
            return 1;

        }

        /// <summary>
        /// Handles the notification that the month is changing.
        /// </summary>
        /// <param name="o">The month element.</param>
        /// <param name="newMonth">The new month.</param>
        /// <param name="previousMonth">The previous month.</param>
        /// <returns>0 if the month was changed; otherwise 1.</returns>
        public int MonthChangingNotify(object o, int newMonth, int previousMonth)
        {
            // Both years start at the shown year. They differ only when the month steps past
            // December or before January.
            int newYear;
            int previousYear;

            newYear = previousYear = Year;

            if ((o != null) && (o is MonthElement))
            {
                // A request where both new and previous month are 12 is treated as a step forward
                // past December, to January of the next year. The range check rejects it when that
                // passes DateMax.
                if (newMonth == 12 && previousMonth == 12)
                {
                    // increment by a month since the year's going to be updated, too
                    newMonth = 1;
                    newYear++;
                    if (!this.bypassRangeCheck)
                    {
                        if (newYear > dateMax.Year || (newYear == dateMax.Year && newMonth > dateMax.Month))
                        {
                            return 1;
                        }
                    }

                }
                // Likewise, both months equal to 1 means a step back before January, to December
                // of the previous year.
                if (newMonth == 1 && previousMonth == 1)
                {
                    // decrement by a month since the year's going to be updated, too
                    newMonth = 12;
                    newYear--;
                    if (!this.bypassRangeCheck)
                    {
                        if (newYear < dateMin.Year || (newYear == dateMin.Year && newMonth < dateMin.Month))
                        {
                            return 1;
                        }
                    }
                }
                // Construct date.
                DateTime dt;
                // DateTime throws for years outside 1-9999. That is reported as a refused change
                // (1) instead of an exception.
                try
                {
                    dt = new DateTime(newYear, newMonth, 1);
                }
                catch
                {
                    return 1;
                }


                // Process MONTH changed event.
                MonthChangingEventArgs MCE = new MonthChangingEventArgs(newMonth, previousMonth, newYear, previousYear);
                // Handlers can cancel through MCE.Cancel. A cancelled change returns 1 and changes
                // nothing.
                this.OnMonthChanging(MCE);
                if (!MCE.Cancel)
                {
                    // change in year.

                    if (newYear != previousYear)
                    {
                        YearElement year = GetYearElement();
                        // Redraw is off while month and year change together, so the intermediate
                        // combination is not painted.
                        SetRedraw(false, false);
                        // The month is set before the year change is checked, because
                        // YearChangingNotify checks the range against the current Month.
                        MonthPriv = newMonth;
                        int err = YearChangingNotify(year, newYear, previousYear);
                        if (err == 0)
                        {
                            YearChangedNotify(year, newYear, previousYear);
                            SetRedraw(true, false);
                        }

                        else
                        {
                            SetRedraw(true, false);
                            // When the year change is refused, the month set above is put back so
                            // month and year stay consistent.
                            MonthPriv = previousMonth;
                            return 1;

                        }
                    }

                    // Verify the month does not exceed allowable specifications.
                    if ((newYear == dateMin.Year && newMonth < dateMin.Month) ||
                        (newYear == dateMax.Year && newMonth > dateMax.Month))
                    {
                        return 1;
                    }

                    MonthPriv = newMonth;
                    YearPriv = newYear;

                    // paint 'em all black, then highlight
                    for (int i = 0; i < selectedDates.Count; i++)
                    {
                        DateTime dt2 = (DateTime)selectedDates[i];
                        DayElement d2 = this.GetDayElement(dt2.Day);
                        // Hidden days (for example the 31st in a 30-day month) are skipped.
                        if (d2.Visible)
                        {
                            d2.SetRedraw(false, false);
                            if ((newMonth == dt2.Month) && (newYear == dt2.Year))
                            {
                                // This is out of bounds scenario.
                                if (newYear == dateMin.Year && newMonth == dateMin.Month && dt2.Day < dateMin.Day)
                                {
                                    GetDayElement(dateMin.Day).SetState(ElementState.Inverted);
                                }
                                // preserve selected day
                                else if (newYear == dateMax.Year && newMonth == dateMax.Month && CurrentDate.Day > dateMax.Day)
                                {
                                    GetDayElement(dateMax.Day).SetState(ElementState.Inverted);
                                }

                                else
                                {
                                    d2.SetState(ElementState.Inverted);
                                }
                            }
                            else if (d2.State != ElementState.Inactive)
                            {

                                d2.SetState(ElementState.Normal);
                            }
                            d2.SetRedraw(true, false);
                        }

                    }
                    // Lays out the days again for the new month; the column of day 1 and the
                    // number of visible days change.
                    SetDayElementBounds();

                }
                else
                {
                    return 1;
                }
                // 0 tells the month element the change was accepted. Every other path returns 1.
                return 0;
            }

            return 1;
        }
		
        /// <summary>
        /// Raises the MonthChanged event for a notification from the month element.
        /// </summary>
        /// <param name="o">The month element.</param>
        /// <param name="newMonth">The new month.</param>
        /// <param name="previousMonth">The previous month.</param>
        public void MonthChangedNotify(object o, int newMonth, int previousMonth)
        {
            if ((o != null) && (o is MonthElement))
            {
                MonthChangedEventArgs MCE = new MonthChangedEventArgs(newMonth, previousMonth);
                this.OnMonthChanged(MCE);
            }
        }

        /// <summary>
        /// Raises the YearChanged event for a notification from the year element.
        /// </summary>
        /// <param name="o">The year element.</param>
        /// <param name="newYear">The new year.</param>
        /// <param name="previousYear">The previous year.</param>
        public void YearChangedNotify(object o, int newYear, int previousYear)
        {
            if ((o != null) && (o is YearElement))
            {
                YearChangedEventArgs YCE = new YearChangedEventArgs(newYear, previousYear);
                this.OnYearChanged(YCE);

            }
        }

        /// <summary>
        /// Handles the notification that an element was added to the calendar.
        /// </summary>
        /// <param name="o">The sender of the notification.</param>
        /// <param name="element">The element that was added.</param>
        public void ElementNotify(object o, object element)
        {
            // Set during Reset so that adding the basic elements one by one does not relayout each
            // time.
            if (!suppressElementNotify)
            {
                // Recurring and specific dates take their bounds from the matching day at paint
                // time, so adding them needs no relayout.
                if (!(element is RecurringDateElement) && !(element is SpecificDateElement))
                {
                    if (element is DayElement)
                    {
                        // A new day needs only the day area laid out again; headers and others
                        // need the full layout.
                        SetDayElementBounds();
                    }
                    else
                    {
                        this.AdjustClientArea();
                    }
                }
                AttachEventHandlers(element);
                // Rebuilds the child controls so an element backed by a real control is hosted.
                Sync();
                PerformLayout();
            }
        }

        /// <summary>
        /// Handles the state notification from the day element.
        /// </summary>
        /// <param name="o">The day element that the state is being updated from.</param>
        public void StateNotify(object o)
        {
            ChangeSelectedDay(o);
        }

        /// <summary>
        /// Raises the <see cref="DaySelected"/> event.
        /// <para>
        /// Clients should invoke this method from within their derived class.
        /// </para>
        /// </summary>
        /// <param name="e">A <see cref="DaySelectedEventArgs"/> containing event data.</param>
        protected virtual void OnDaySelected(DaySelectedEventArgs e)
        {
            // Dates outside DateMin..DateMax are cancelled before any DaySelected handler runs, so
            // handlers only see dates in range.
            DateTime newDateStamp = e.SelectedDate;
            if (DateTime.Compare(newDateStamp, DateMin) < 0 ||
                DateTime.Compare(newDateStamp, DateMax) > 0)
            {
                e.Cancel = true;
                return;
            }
            if (DaySelected != null)
            {
                DaySelected(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="YearChanging"/> event.
        /// <para>
        /// Clients should invoke this method from within their derived class.
        /// </para>
        /// </summary>
        /// <param name="e">A <see cref="YearChangingEventArgs"/> containing event data.</param>
        protected virtual void OnYearChanging(YearChangingEventArgs e)
        {
            if (YearChanging != null)
            {
                YearChanging(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="MonthChanging"/> event.
        /// <para>
        /// Clients should invoke this method from within their derived class.
        /// </para>
        /// </summary>
        /// <param name="e">A <see cref="MonthChangingEventArgs"/> containing event data.</param>
        protected virtual void OnMonthChanging(MonthChangingEventArgs e)
        {
            if (MonthChanging != null)
            {
                MonthChanging(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="YearChanged"/> event.
        /// <para>
        /// Clients should invoke this method from within their derived class.
        /// </para>
        /// </summary>
        /// <param name="e">A <see cref="YearChangedEventArgs"/> containing event data.</param>
        protected virtual void OnYearChanged(YearChangedEventArgs e)
        {
            if (YearChanged != null)
            {
                YearChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="MonthChanged"/> event.
        /// <para>
        /// Clients should invoke this method from within their derived class.
        /// </para>
        /// </summary>
        /// <param name="e">A <see cref="MonthChangedEventArgs"/> containing event data.</param>
        protected virtual void OnMonthChanged(MonthChangedEventArgs e)
        {
            if (MonthChanged != null)
            {
                MonthChanged(this, e);
            }
        }	
    }
}
