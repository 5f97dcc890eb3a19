using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread.Design;
using System.Drawing.Design;
using System.Reflection;
using FarPoint.Win.SuperEdit;
using FarPoint.PluginCalendar.WinForms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Provides the functionality of a cell to display and accept date and time values.
    /// </summary>
    /// <remarks>
    /// <para>The DateTimeCellType allows you to create and control cells that display and accept date and time values. You can control the type of date and time information (date, time, or both), how the values are displayed, and the range of acceptable values.</para>
    /// <para>Call the <see cref="EditBaseCellType.CellButtons" /> method to specify a spin button, clock, or calendar, with or without the basic cell editor, in the cell. You can change the appearance of the calendar or clock by setting the <see cref="CalendarDayBackColor" />, <see cref="CalendarDayForeColor" />, <see cref="CalendarWeekdayBackColor" />, <see cref="CalendarWeekdayForeColor" />, <see cref="CalendarYearBackColor" />, <see cref="CalendarYearForeColor" />, <see cref="CalendarMonthBackColor" />, <see cref="CalendarMonthForeColor" />, and <see cref="CalendarShowSurroundingDays" /> properties.</para>
    /// <para>Use the DateOnly constant of the MonthCalendarStyles enumeration to show the calendar with the date only, or use the Calendar constant to show the full calendar.</para>
    /// <para>To change the culture and calendar settings, such as date separators and calendars in the cell, get a copy of the reference DateTimeFormatInfo information, modify it, and use the information in the cell.</para>
    /// <para>To get a copy of the reference information for a given culture, call the <see cref="FarPoint.Win.Spread.DateTimeEditor.GetInfoCopy" /> method and set the Spread designer's <b>Calendar</b> property to the desired calendar.</para>
    /// <para>If you need a calendar other than the current calendar for the selected culture, call the <see cref="System.Globalization.CultureInfo.OptionalCalendars" /> method. You can specify the calendar of your choice.</para>
    /// <para>To change the date separator in the cell, use the Spread designer's <b>DateSeparator</b> property and specify the character to separate the date values.</para>
    /// <para>Custom date formats need to use the two-digit year format; for example, if you wish to use a four-digit format use the "yyyy" tag, and if you wish to use a two-digit format, use the "yy" tag in the cell.</para>
    /// <para>You can also group these elements and provide separator characters in order to format the cell values. See the MSDN Library for details.</para>
    /// <example>
    /// <para><b>Example 1</b></para>
    /// <para>This example changes the date separator for a specific cell or the entire sheet.</para>
    /// <code>
    /// <font color="#000000">Me.RalraNo1.Sheets(0).Cells(0, 0).SetValue(0, 0, System.DateTime.Now.ToString())
    /// Dim t As New FarPoint.Win.Spread.CellType.DateTimeCellType()
    /// t.DateSeparator = ":"
    /// Me.RalraNo1.Sheets(0).Cells(1, 0).CellType = t
    /// Me.RalraNo1.Sheets(0).Cells(1, 0).SetValue(0, 0, System.DateTime.Now.ToString())
    /// Dim cloneTest As FarPoint.Win.Spread.CellType.DateTimeCellType = CType(t.Clone(), FarPoint.Win.Spread.CellType.DateTimeCellType)
    /// Me.RalraNo1.Sheets(0).Cells(2, 0).CellType = cloneTest
    /// Me.RalraNo1.Sheets(0).Cells(2, 0).SetValue(0, 0, System.DateTime.Now.ToString())
    /// Dim culture As CultureInfo = CType(CultureInfo.InvariantCulture.Clone(), CultureInfo)
    /// Dim dateFormat As New DateTimeFormatInfo
    /// Dim d As FarPoint.Win.Spread.DateTimeEditor = New FarPoint.Win.Spread.DateTimeEditor(dateFormat)
    /// dateFormat.DateSeparator = "-"
    /// culture.DateTimeFormat = dateFormat
    /// Dim c As New FarPoint.Win.Spread.CellType.DateTimeCellType
    /// c.EditorValue = FarPoint.Win.Spread.CellType.DateTimeEditorValue.String
    /// c.SetAutoReformat(True)
    /// c.DateTimeFormat = FarPoint.Win.Spread.CellType.DateTimeFormat.ShortDate
    /// Me.RalraNo1.Sheets(0).Cells(3, 0).CellType = c
    /// Me.RalraNo1.Sheets(0).Cells(3, 0).SetValue(0, 0, "10/16/2005")
    /// Dim region As New FarPoint.Win.Spread.DateTimeEditor(culture.DateTimeFormat)
    /// Dim f As New FarPoint.Win.Spread.CellType.FormattedTextCellType
    /// f.RegionalSettings = region
    /// Me.RalraNo1.Sheets(0).Cells(4, 0).CellType = f
    /// Me.RalraNo1.Sheets(0).Cells(4, 0).SetValue(0, 0, "10/16/2005")
    /// </font>
    /// </code>
    /// </example>
    /// </remarks>
    [Serializable]

    [FarPoint.Win.Spread.FpDescription("DateTimeCellType")]
    [DesignerSerializer(typeof(FarPoint.Win.Spread.Design.DateTimeCellTypeCodeDomSerializer), typeof(CodeDomSerializer))]
    public class DateTimeCellType : FarPoint.Win.Spread.CellType.EditBaseCellType, ISerializable, IDateTimeCellType, IReuseEditorControl2, IReuseEditorControl
    {

        private string _amString;
        private string _pmString;
        private string _dateSeparator;
        private string _timeSeparator;
        private DateTime _dateMax = DateTime.MaxValue;
        private DateTime _dateMin = DateTime.MinValue;
        private string _fmtString;
        private MaskType _type = MaskType.Date;
        private DateTimeFormat _dateTimeFormat = DateTimeFormat.ShortDate;
        private string _userFmtString;
        private string[] _shortDays;
        private string[] _shortMonths;
        private string[] _days;
        private string[] _months;
        private string[] _clndrDays;
        private string[] _clndrMonths;
        private string[] _clndrShortDays;
        private string[] _clndrShortMonths;
        private string _okText;
        private string _cancelText;
        private string _todayText;
        private System.Globalization.DateTimeFormatInfo _pdtfi;

        internal System.Globalization.DateTimeFormatInfo DateTimeFormatInfo { get { return _pdtfi; } }
        private System.DateTime _dateDef = System.DateTime.Now;
        private DateTimeEditorValue _editorValue = DateTimeEditorValue.DateTime;
        private string _clnkTxt;
        private string _calFormat = ResourceHolder.Resources.GetString("CalendarFormat");

        private Color _colorCalendarDayBackColor = System.Drawing.Color.Empty;
        private Color _colorCalendarDayForeColor = System.Drawing.Color.Empty;
        private Font _fontCalendarDay;
        private Color _colorCalendarWeekdayBackColor = System.Drawing.Color.Empty;
        private Color _colorCalendarWeekdayForeColor = System.Drawing.Color.Empty;
        private Font _fontCalendarWeekday;
        private Color _colorCalendarYearBackColor = System.Drawing.Color.Empty;
        private Color _colorCalendarYearForeColor = System.Drawing.Color.Empty;
        private Font _fontCalendarYear;
        private Color _colorCalendarMonthBackColor = System.Drawing.Color.Empty;
        private Color _colorCalendarMonthForeColor = System.Drawing.Color.Empty;
        private Font _fontCalendarMonth;
        private WeekdayDock _calendarWeekdayHeaderDock = WeekdayDock.Top;
        private int _calendarWeekdayHeaderHeight;
        private HeaderDock _calendarYearHeaderDock = HeaderDock.Top;
        private HeaderDock _calendarMonthHeaderDock = HeaderDock.Top;
        private int _calendarYearHeaderHeight;
        private int _calendarMonthHeaderHeight;
        private HeaderStyle _calendarYearHeaderStyle = HeaderStyle.AlwaysShow;
        private HeaderStyle _calendarMonthHeaderStyle = HeaderStyle.AlwaysShow;
        private bool _calendarShowSurroundingDays = false;
        private Color _colorCalendarSurroundingDaysColor = SystemColors.GrayText;
        private SingleLineHeader _calendarSingleLineHeader = SingleLineHeader.Weekday;

        private bool _simpleEdit;

        private bool _dateNow = true;

        private const string DateFormatString = "MMMM/dd/yyyy hh:mm:ss tt";
        private const string DefaultFormatString = "MMMM/dd/yyyy";
        const int Version = 8;

        /// <summary>
        /// This is the start value handed to the editors and mask input when a cell has no value.
        /// Every read goes through this getter, so callers never see the raw field while the
        /// default follows today.
        /// </summary>
        private System.DateTime dateDefault
        {
            get
            {
                if (this._dateNow)
                {
                    // When the default follows today, only the date part comes from the clock; the
                    // hour, minute, second and millisecond stay as stored. With a stored
                    // 1999-05-01 14:30 and a clock reading 2024-03-10, the getter returns
                    // 2024-03-10 14:30.
                    return new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, this._dateDef.Hour, this._dateDef.Minute, this._dateDef.Second, this._dateDef.Millisecond);
                }
                // Once a fixed default date has been set, the stored value is returned unchanged,
                // date and time alike.
                return this._dateDef;
            }
            set { this._dateDef = value; }
        }


        /// <summary>
        /// Constructs the cell type using the basic cell editor.
        /// </summary>
        public DateTimeCellType()
        {
            _okText = ResourceHolder.Resources.GetString("Calendar.OK");
            _cancelText = ResourceHolder.Resources.GetString("Calendar.Cancel");
            _todayText = ResourceHolder.Resources.GetString("Calendar.Today");
            _clnkTxt = ResourceHolder.Resources.GetString("Clock.Now");
            // The format info is cloned so that later changes to the calendar, TwoDigitYearMax or
            // names affect only this cell type and never the thread's current culture.
            _pdtfi = (System.Globalization.DateTimeFormatInfo)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.Clone();
            // The format string has to exist before the mask formatter is built from it. It comes
            // from the cloned format info, so it follows the current culture's patterns.
            _fmtString = GetFormatString();
            this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
            this._editorType = EnumeratedType.Integer;
            // SetNewFormat fills in the initial, minimum and maximum values on the new formatter,
            // so it runs last, after the format info and formatter are in place.
            SetNewFormat();
            // A new cell type starts with a default that follows today's date.
            this._dateNow = true;

        }
        #region Clone

        internal bool dateNow
        {
            set { this._dateNow = value; }
            get { return this._dateNow; }
        }

        /// <summary>
        /// Creates a copy of this cell type.
        /// </summary>
        /// <returns>The copied cell type.</returns>
        public override object Clone()
        {
            // The base clone copies fields member by member, so reference fields such as the
            // format info still point at this instance's objects until they are replaced below.
            DateTimeCellType cellType = (DateTimeCellType)base.Clone();
            // If the base clone returns this same instance, nothing is copied, because replacing
            // the shared members would also change the original.
            if (cellType == this)
            {
                return this;
            }
            if (this.BackgroundImage != null)
            {
                cellType.BackgroundImage = (Picture)this.BackgroundImage.Clone();
            }
            // The clone gets its own format info, so setting the calendar or separators on one
            // instance leaves the other alone.
            cellType._pdtfi = (System.Globalization.DateTimeFormatInfo)this._pdtfi.Clone();
            // A Gregorian calendar is rebuilt with the same CalendarType, because the
            // parameterless constructor would reset it to the localized variant.
            if (this._pdtfi.Calendar is System.Globalization.GregorianCalendar)
            {
                cellType.Calendar = new System.Globalization.GregorianCalendar(((System.Globalization.GregorianCalendar)this._pdtfi.Calendar).CalendarType);
            }
            else
            {
                // Other calendars are rebuilt by reflection from their type name, using their
                // parameterless constructor. Any state set on the source calendar is not carried
                // over, apart from what the Calendar setter applies itself, such as
                // TwoDigitYearMax.
                Type calendarType = this._pdtfi.Calendar.GetType();
                // The assignment goes through the Calendar setter. That setter returns early if
                // the type already matches the cloned format info, and it ignores calendars that
                // the current culture does not list as optional.
                cellType.Calendar = (System.Globalization.Calendar)calendarType.Assembly.CreateInstance(calendarType.FullName);
            }
            // A fresh formatter is built for the clone so that the two instances do not share mask
            // state.
            cellType._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(this._type, GetNewFormat());
            if (this._subEdit != null)
            {
                // The regional settings are cloned as well, so later separator or name changes on
                // either instance stay local to that instance.
                cellType._subEdit.RegionSettings = (IRegionalSettings)((ICloneable)this._subEdit.RegionSettings).Clone();
            }
            if (cellType._subEdit.RegionSettings != null)
            {
                // The cloned regional settings must use the clone's calendar, not the source's, or
                // the mask would parse dates with the other instance's calendar.
                cellType._subEdit.RegionSettings.Calendar = cellType.Calendar;
            }
            // This reapplies the format string, the limits and the default to the clone's new
            // formatter.
            cellType.SetNewFormat();
            return cellType;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        public DateTimeCellType(DateTimeCellType cellType)
        {

            // The copy constructor copies base-class state through properties first, because the
            // formatter and regional settings below are rebuilt from the copied fields.
            this.StringTrim = cellType.StringTrim;
            this.MaxLength = cellType.MaxLength;
            this.SetCellButtonsUse(cellType.GetCellButtonsUse());
            this.TextOrientation = cellType.TextOrientation;
            this.TextRotationAngle = cellType.TextRotationAngle;
            this.ButtonStyle = cellType.ButtonStyle;
            this.ButtonAlign = cellType.ButtonAlign;
            this.ButtonWidth = cellType.ButtonWidth;
            this.BackgroundImage = cellType.BackgroundImage;
            this.AcceptsArrowKeys = cellType.AcceptsArrowKeys;
            this._editorType = cellType.EditorType;
            // The sub-editor is cloned only when it supports ICloneable. Otherwise it stays null
            // and is created again later, when the editor control is set up.
            if (cellType.subEditor is ICloneable)
            {
                this.subEditor = (ISubEditor)((ICloneable)cellType.subEditor).Clone();
                // Marks the sub-editor as one that was supplied, not one created automatically by
                // the cell type.
                this._b_defcelltype = false;
            }
            this._spinAllowLoop = cellType._spinAllowLoop;
            this._spinInterval = cellType._spinInterval;
            this.ReadOnly = cellType.ReadOnly;
            this.Static = cellType.Static;
            this.NullDisplay = cellType.NullDisplay;
            this.AllowEditorVerticalAlign = cellType.AllowEditorVerticalAlign;
            this.AutoCompleteMode = cellType.AutoCompleteMode;
            this.AutoCompleteSource = cellType.AutoCompleteSource;
            this.AutoCompleteCustomSource = cellType.AutoCompleteCustomSource;

            _amString = cellType._amString;
            _pmString = cellType._pmString;
            _dateSeparator = cellType._dateSeparator;
            _timeSeparator = cellType._timeSeparator;
            _dateMax = cellType._dateMax;
            _dateMin = cellType._dateMin;
            _fmtString = cellType._fmtString;
            _type = cellType._type;
            _dateTimeFormat = cellType._dateTimeFormat;
            _userFmtString = cellType._userFmtString;
            // The name arrays are shared by reference with the source, not copied, so changing an
            // element in one instance also shows in the other.
            _shortDays = cellType._shortDays;
            _shortMonths = cellType._shortMonths;
            _days = cellType._days;
            _months = cellType._months;
            _clndrDays = cellType._clndrDays;
            _clndrMonths = cellType._clndrMonths;
            _clndrShortDays = cellType._clndrShortDays;
            _okText = cellType._okText;
            _cancelText = cellType._cancelText;
            _todayText = cellType._todayText;
            // The copy starts from the current culture's patterns, not from the source's format
            // info. Only the calendar is taken from the source.
            this._pdtfi = (System.Globalization.DateTimeFormatInfo)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.Clone();

            this._pdtfi.Calendar = cellType.Calendar;

            // If the source's default follows today, the value read here already has today's date.
            // The dateNow flag is copied on the next line, so the copy keeps following today as
            // well.
            dateDefault = cellType.dateDefault;
            this._dateNow = cellType._dateNow;
            _editorValue = cellType._editorValue;
            _clnkTxt = cellType._clnkTxt;
            _calFormat = cellType._calFormat;

            _colorCalendarDayBackColor = cellType._colorCalendarDayBackColor;
            _colorCalendarDayForeColor = cellType._colorCalendarDayForeColor;
            _fontCalendarDay = cellType._fontCalendarDay;

            _colorCalendarWeekdayBackColor = cellType._colorCalendarWeekdayBackColor;
            _colorCalendarWeekdayForeColor = cellType._colorCalendarWeekdayForeColor;
            _fontCalendarWeekday = cellType._fontCalendarWeekday;

            _colorCalendarYearBackColor = cellType._colorCalendarYearBackColor;
            _colorCalendarYearForeColor = cellType._colorCalendarYearForeColor;
            _fontCalendarYear = cellType._fontCalendarYear;

            _colorCalendarMonthBackColor = cellType._colorCalendarMonthBackColor;
            _colorCalendarMonthForeColor = cellType._colorCalendarMonthForeColor;
            _fontCalendarMonth = cellType._fontCalendarMonth;

            _calendarWeekdayHeaderDock = cellType._calendarWeekdayHeaderDock;
            _calendarWeekdayHeaderHeight = cellType._calendarWeekdayHeaderHeight;
            _calendarYearHeaderDock = cellType._calendarYearHeaderDock;
            _calendarYearHeaderStyle = cellType._calendarYearHeaderStyle;
            _calendarYearHeaderHeight = cellType._calendarYearHeaderHeight;
            _calendarMonthHeaderDock = cellType._calendarMonthHeaderDock;
            _calendarMonthHeaderStyle = cellType._calendarMonthHeaderStyle;
            _calendarMonthHeaderHeight = cellType._calendarMonthHeaderHeight;

            _calendarShowSurroundingDays = cellType._calendarShowSurroundingDays;
            _colorCalendarSurroundingDaysColor = cellType._colorCalendarSurroundingDaysColor;

            _calendarSingleLineHeader = cellType._calendarSingleLineHeader;
            _simpleEdit = cellType._simpleEdit;
            this.EnableSubEditor = cellType.EnableSubEditor;
            this.FocusPosition = cellType.FocusPosition;

            // A new formatter is built from the copied mask type and format string, so the copy
            // never shares a formatter with the source.
            this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
            ((MaskFormatter)_subEdit).RegionSettings.Calendar = _pdtfi.Calendar;

            // The parent regional settings have to exist before the overrides below, because empty
            // overrides fall back to the names from the format info.
            SetRegionalSettingsArrays();

            ((MaskFormatter)_subEdit).RegionSettings.AMDesignator = GetAMStringDesignator();
            ((MaskFormatter)_subEdit).RegionSettings.DateSeparator = GetDateSeparatorString();
            ((MaskFormatter)_subEdit).RegionSettings.DayNames = GetDayNames();
            ((MaskFormatter)_subEdit).RegionSettings.MonthNames = GetMonthNames();
            ((MaskFormatter)_subEdit).RegionSettings.PMDesignator = GetPMStringDesignator();
            ((MaskFormatter)_subEdit).RegionSettings.AbbreviatedDayNames = GetShortDayNames();
            ((MaskFormatter)_subEdit).RegionSettings.AbbreviatedMonthNames = GetShortMonthNames();
            ((MaskFormatter)_subEdit).RegionSettings.TimeSeparator = GetTimeSeparatorString();
            // This runs after every regional setting is assigned, so that SetNewFormat parses the
            // format string against the final separators and names.
            this._editorType = EnumeratedType.Integer;
            SetNewFormat();
        }

        #endregion
        #region Implementation of ISerializable
        /// <summary>
        /// Constructor required by Serialization.
        /// </summary>
        /// <param name="info">Serialization Info</param>
        /// <param name="context">Streaming Context</param>
        protected DateTimeCellType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

            // The saved version decides which keys are present. Older streams lack the later keys,
            // and reading a missing key would throw.
            int v = info.GetInt32("DateTimeCellType_saveVersion");

            _amString = info.GetString("mamstring");
            _pmString = info.GetString("mpmstring");
            _dateSeparator = info.GetString("mdateseparator");
            _timeSeparator = info.GetString("mtimeseparator");
            _dateMax = info.GetDateTime("dateMax");
            _dateMin = info.GetDateTime("dateMin");
            _fmtString = info.GetString("fmtString");
            _type = (MaskType)info.GetValue("datetimeType", typeof(MaskType));
            _dateTimeFormat = (DateTimeFormat)info.GetValue("mdatetimeFormat", typeof(DateTimeFormat));
            _userFmtString = info.GetString("userformatString");

            // Version 1 added the name arrays and the button texts.
            if (v >= 1)
            {
                _shortDays = (string[])info.GetValue("mshortdays", typeof(string[]));
                _shortMonths = (string[])info.GetValue("mshortmonths", typeof(string[]));
                _days = (string[])info.GetValue("mdaynames", typeof(string[]));
                _months = (string[])info.GetValue("mmonthnames", typeof(string[]));
                _clndrDays = (string[])info.GetValue("mcaldaynames", typeof(string[]));
                _clndrMonths = (string[])info.GetValue("mcalmonthnames", typeof(string[]));
                _clndrShortDays = (string[])info.GetValue("mcalshortdays", typeof(string[]));
                _okText = info.GetString("mcaloktext");
                _cancelText = info.GetString("mcalcanceltext");
            }
            // The Today text was first saved in version 3. Older streams keep the value set by the
            // field initializers, which is null here, because the resource lookup runs only in the
            // public constructor.
            if (v >= 3)
            {
                _todayText = info.GetString("mcaltodaytext");
            }
            // The format info is always rebuilt from the current culture. Only the calendar comes
            // from the stream, from version 2 on.
            this._pdtfi = (System.Globalization.DateTimeFormatInfo)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.Clone();
            if (v >= 2)
            {
                this._pdtfi.Calendar = (System.Globalization.Calendar)info.GetValue("mcalendar", typeof(System.Globalization.Calendar));
            }
            else
            {
                // Streams from before version 2 did not store a calendar, so they are read with a
                // Gregorian calendar.
                this._pdtfi.Calendar = (System.Globalization.Calendar)new System.Globalization.GregorianCalendar();
            }

            // Versions 4 and later add the default date, the editor value kind and the clock Now
            // text.
            if (v > 3)
            {
                // The dateNow flag exists only from version 8 on. Earlier streams keep the field's
                // initial value of true, so their default follows today's date.
                if (v > 7)
                {
                    this._dateNow = info.GetBoolean("dateNow");
                }
                // This assignment goes through the dateDefault property, which writes the stored
                // date.
                dateDefault = (DateTime)info.GetDateTime("dateDefault");
                _editorValue = (DateTimeEditorValue)info.GetValue("meditorvalue", typeof(DateTimeEditorValue));
                // A missing Now text falls back to the localized resource string instead of
                // failing the whole load.
                try
                {
                    _clnkTxt = info.GetString("mclknowtext");
                }
                catch
                {
                    _clnkTxt = ResourceHolder.Resources.GetString("Clock.Now");
                }
            }
            // The calendar format string is present only from version 5 on. Older streams keep the
            // value from the field initializer.
            if (v > 4)
            {
                _calFormat = info.GetString("mcalFormat");
            }

            // All calendar appearance settings arrived together in version 6, so they are read as
            // one block.
            if (v > 5)
            {
                _colorCalendarDayBackColor = (Color)info.GetValue("calDayBackColor", typeof(Color));
                _colorCalendarDayForeColor = (Color)info.GetValue("calDayForeColor", typeof(Color));
                _fontCalendarDay = (Font)info.GetValue("calDayFont", typeof(Font));

                _colorCalendarWeekdayBackColor = (Color)info.GetValue("calWeekdayBackColor", typeof(Color));
                _colorCalendarWeekdayForeColor = (Color)info.GetValue("calWeekdayForeColor", typeof(Color));
                _fontCalendarWeekday = (Font)info.GetValue("calWeekdayFont", typeof(Font));

                _colorCalendarYearBackColor = (Color)info.GetValue("calYearBackColor", typeof(Color));
                _colorCalendarYearForeColor = (Color)info.GetValue("calYearForeColor", typeof(Color));
                _fontCalendarYear = (Font)info.GetValue("calYearFont", typeof(Font));

                _colorCalendarMonthBackColor = (Color)info.GetValue("calMonthBackColor", typeof(Color));
                _colorCalendarMonthForeColor = (Color)info.GetValue("calMonthForeColor", typeof(Color));
                _fontCalendarMonth = (Font)info.GetValue("calMonthFont", typeof(Font));

                _calendarWeekdayHeaderDock = (WeekdayDock)info.GetValue("calWeekdayDock", typeof(WeekdayDock));
                _calendarWeekdayHeaderHeight = info.GetInt32("calWeekdayHeaderHeight");
                _calendarYearHeaderDock = (HeaderDock)info.GetValue("calYearDock", typeof(HeaderDock));
                _calendarYearHeaderStyle = (HeaderStyle)info.GetValue("calYearHeaderStyle", typeof(HeaderStyle));
                _calendarYearHeaderHeight = info.GetInt32("calYearHeaderHeight");
                _calendarMonthHeaderDock = (HeaderDock)info.GetValue("calMonthDock", typeof(HeaderDock));
                _calendarMonthHeaderStyle = (HeaderStyle)info.GetValue("calMonthHeaderStyle", typeof(HeaderStyle));
                _calendarMonthHeaderHeight = info.GetInt32("calMonthHeaderHeight");

                _calendarShowSurroundingDays = info.GetBoolean("calShowSurroundingDays");
                _colorCalendarSurroundingDaysColor = (Color)info.GetValue("calSurroundingDaysColor", typeof(Color));

                _calendarSingleLineHeader = (SingleLineHeader)info.GetValue("calSingleLineHeader", typeof(SingleLineHeader));

            }
            // The SimpleEdit flag is present only from version 7 on.
            if (v > 6)
            {
                _simpleEdit = info.GetBoolean("simpleEdit");
            }


            // The formatter is rebuilt after every field is restored, so it uses the loaded mask
            // type, format string, calendar and names.
            this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
            ((MaskFormatter)_subEdit).RegionSettings.Calendar = _pdtfi.Calendar;

            SetRegionalSettingsArrays();

            ((MaskFormatter)_subEdit).RegionSettings.AMDesignator = GetAMStringDesignator();
            ((MaskFormatter)_subEdit).RegionSettings.DateSeparator = GetDateSeparatorString();
            ((MaskFormatter)_subEdit).RegionSettings.DayNames = GetDayNames();
            ((MaskFormatter)_subEdit).RegionSettings.MonthNames = GetMonthNames();
            ((MaskFormatter)_subEdit).RegionSettings.PMDesignator = GetPMStringDesignator();
            ((MaskFormatter)_subEdit).RegionSettings.AbbreviatedDayNames = GetShortDayNames();
            ((MaskFormatter)_subEdit).RegionSettings.AbbreviatedMonthNames = GetShortMonthNames();
            ((MaskFormatter)_subEdit).RegionSettings.TimeSeparator = GetTimeSeparatorString();
            this._editorType = EnumeratedType.Integer;
            // SetNewFormat comes last because it pushes the loaded limits and default into the new
            // formatter's input manager.
            SetNewFormat();

        }

        /// <summary>
        /// Fills in the SerializationInfo with the data necessary to serialize this instance.
        /// </summary>
        /// <param name="info">Serialization Info</param>
        /// <param name="context">Streaming Context</param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data must be written first, because the base deserialization constructor
            // reads it before this class reads its own keys.
            base.GetObjectData(info, context);
            // The version is always written as the current constant, and every key up to that
            // version follows. The reader checks this number before it reads any later key.
            info.AddValue("DateTimeCellType_saveVersion", DateTimeCellType.Version);
            info.AddValue("mamstring", this._amString);
            info.AddValue("mpmstring", this._pmString);
            info.AddValue("mdateseparator", this._dateSeparator);
            info.AddValue("mtimeseparator", this._timeSeparator);
            info.AddValue("dateMax", this._dateMax);
            info.AddValue("dateMin", this._dateMin);
            info.AddValue("fmtString", this._fmtString);
            info.AddValue("datetimeType", this._type);
            info.AddValue("mdatetimeFormat", this._dateTimeFormat);
            info.AddValue("userformatString", this._userFmtString);

            info.AddValue("mshortdays", this._shortDays);
            info.AddValue("mshortmonths", this._shortMonths);
            info.AddValue("mdaynames", this._days);
            info.AddValue("mmonthnames", this._months);
            info.AddValue("mcaldaynames", this._clndrDays);
            info.AddValue("mcalmonthnames", this._clndrMonths);
            info.AddValue("mcalshortdays", this._clndrShortDays);
            info.AddValue("mcaloktext", _okText);
            info.AddValue("mcalcanceltext", _cancelText);
            // The calendar object is serialized as a whole, so a non-Gregorian calendar keeps its
            // concrete type.
            info.AddValue("mcalendar", this._pdtfi.Calendar);
            info.AddValue("mcaltodaytext", this._todayText);

            // The dateNow flag is written before the default date, so on reading, a default that
            // follows today can be told apart from a fixed one.
            info.AddValue("dateNow", this._dateNow);
            // This writes the property value, not the field, so a default that follows today is
            // saved with today's date.
            info.AddValue("dateDefault", this.dateDefault);
            info.AddValue("meditorvalue", this._editorValue);
            info.AddValue("mclknowtext", this._clnkTxt);
            info.AddValue("mcalFormat", this._calFormat);

            info.AddValue("calDayBackColor", this._colorCalendarDayBackColor);
            info.AddValue("calDayForeColor", this._colorCalendarDayForeColor);
            info.AddValue("calDayFont", this._fontCalendarDay);

            info.AddValue("calWeekdayBackColor", _colorCalendarWeekdayBackColor);
            info.AddValue("calWeekdayForeColor", _colorCalendarWeekdayForeColor);
            info.AddValue("calWeekdayFont", _fontCalendarWeekday);

            info.AddValue("calYearBackColor", _colorCalendarYearBackColor);
            info.AddValue("calYearForeColor", _colorCalendarYearForeColor);
            info.AddValue("calYearFont", _fontCalendarYear);

            info.AddValue("calMonthBackColor", _colorCalendarMonthBackColor);
            info.AddValue("calMonthForeColor", _colorCalendarMonthForeColor);
            info.AddValue("calMonthFont", _fontCalendarMonth);

            info.AddValue("calWeekdayDock", _calendarWeekdayHeaderDock);
            info.AddValue("calWeekdayHeaderHeight", _calendarWeekdayHeaderHeight);
            info.AddValue("calYearDock", _calendarYearHeaderDock);
            info.AddValue("calYearHeaderStyle", _calendarYearHeaderStyle);
            info.AddValue("calYearHeaderHeight", _calendarYearHeaderHeight);
            info.AddValue("calMonthDock", _calendarMonthHeaderDock);
            info.AddValue("calMonthHeaderStyle", _calendarMonthHeaderStyle);
            info.AddValue("calMonthHeaderHeight", _calendarMonthHeaderHeight);


            info.AddValue("calShowSurroundingDays", _calendarShowSurroundingDays);
            info.AddValue("calSurroundingDaysColor", _colorCalendarSurroundingDaysColor);

            info.AddValue("calSingleLineHeader", _calendarSingleLineHeader);

            // Any new key must be added with a higher Version, and the constructor must read it
            // under a matching version check.
            info.AddValue("simpleEdit", this._simpleEdit);

        }
        #endregion
        #region Implementation of BaseCellType
        /// <summary>
        /// Computes the preferred spreadsheet cell size necessary to draw the cell type.
        /// </summary>
        /// <param name="g">The graphics context for the cell.</param>
        /// <param name="size">The width and height of the cell, not taking into account
        /// the insets of the BaseCellType.  
        /// In the spreadsheet, the (x,y) location of the cell does not matter.
        /// In other calls to GetPreferredSize,
        /// size will provide the width and height available for the cell - depending on the
        /// calling control.</param>
        /// <param name="appearance">The most specific appearance for the cell (renderer from
        /// cell, if specified; else column, if specified; else from row, if specified).  If the
        /// renderer's appearance data changes, CellType object should return a different or
        /// a new value of preferred size.</param>
        /// <param name="value">The data that will be displayed by the cell renderer.
        /// This is only used when the cell type is also the editor.</param>
        /// <param name="zoomFactor">zoom factor for proportional size switch and foncsize</param>
        /// <returns>
        /// The preferred size.  If this is the same as the space already available, this value
        /// can be ignored.
        /// </returns>
        /// <exception cref="ArgumentNullException">The graphics context cannot be null.</exception>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // With a spin button the base measures text in a narrower width, one scroll bar width
            // scaled by zoom and DPI. At 96 DPI, zoom 1 and a 17-pixel scroll bar, 17 pixels are
            // removed here.
            if (this.SpinButton && !this._spinAllowLoop && appearance.DrawSecondaryButton)
                size.Width -= (int)(System.Windows.Forms.SystemInformation.VerticalScrollBarWidth * zoomFactor * 96 / DPISupporting.DPIUtils.CurrentDPI.Width);
            // The condition also requires no looping spin and a drawn secondary button, so that
            // the width is reserved only when that button is actually drawn.
            Size retval = base.GetPreferredSize(g, size, appearance, value, zoomFactor);
            // The same amount is added back, so the preferred width covers both the text and the
            // button.
            if (this.SpinButton && !this._spinAllowLoop && appearance.DrawSecondaryButton)
                retval.Width += (int)(System.Windows.Forms.SystemInformation.VerticalScrollBarWidth * zoomFactor * 96 / DPISupporting.DPIUtils.CurrentDPI.Width);
            return retval;
        }
        /// <summary>
        /// Gets an appropriate Control initialized to the cell value for the cell display. 
        /// </summary>
        /// <param name="appearance"></param>
        /// <param name="zoomFactor"></param>
        /// <returns></returns>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            //issue #530 auto set control settings
            CellRenderer_AutoSetControlSettings(appearance);
            // Sub-editors are created before the base builds the control, so the base can attach
            // the calendar or clock drop-down.
            return base.GetEditorControl(appearance, zoomFactor);
        }


        /// <summary>
        /// This creates the calendar or clock sub-editor on demand, from the current names, colors,
        /// fonts and limits. A sub-editor that already exists is never replaced, only updated with
        /// new calendar limits.
        /// </summary>
        private void CellRenderer_AutoSetControlSettings(Appearance a)
        {
            // cmr is zero when MaximumDate equals DateTime.MinValue. Only when it is non-zero is
            // the minimum date also compared with DateTime.MaxValue.
            int cmr = DateTime.Compare(DateTime.MinValue, this.MaximumDate);
            if (cmr != 0)
            {
                // Either degenerate bound leaves cmr at zero, and then no calendar drop-down is
                // built.
                cmr = DateTime.Compare(DateTime.MaxValue, this.GetMinimumDateForCalendar());
            }
            // if we are allowed to have an editor and the Value Field is
            // not available yet, set the value and set the field.
            if (
          this.subEditor == null
          && EnableSubEditor
          && this._type != MaskType.Time
          && cmr != 0
        )
            {
                string[] weekdayData = null;
                string[] weekdayShortData = null;
                string[] monthData = null;
                string[] monthShortData = null;

                // Marks the sub-editor as one created automatically by this cell type, not
                // supplied by the caller.
                this._b_defcelltype = true;

                //Set the Weekday name and the abvname.

                if (_days != null)
                {
                    // Days always have seven slots, so a custom array shorter than seven would
                    // throw when indexed here. The setters pad arrays to seven slots to prevent
                    // this.
                    weekdayData = new string[7] { "", "", "", "", "", "", "" };
                    for (int i = 0; i < 7; i++)
                    {
                        // An empty or null custom name falls back to the culture's name for that
                        // slot, so partly filled arrays still show full text.
                        if (_days[i] == null || _days[i].Length == 0)
                        {
                            weekdayData[i] = _pdtfi.DayNames[i];
                        }
                        else
                        {
                            weekdayData[i] = _days[i];
                        }
                    }
                }

                if (_shortDays != null)
                {
                    weekdayShortData = new string[7] { "", "", "", "", "", "", "" };
                    for (int i = 0; i < 7; i++)
                    {
                        if (_shortDays[i] == null || _shortDays[i].Length == 0)
                        {
                            weekdayShortData[i] = _pdtfi.AbbreviatedDayNames[i];
                        }
                        else
                        {
                            weekdayShortData[i] = _shortDays[i];
                        }
                    }
                }

                //Set the Months names and the abv Months name.
                if (_months != null)
                {
                    // Month arrays have 13 slots, the same as DateTimeFormatInfo.MonthNames, where
                    // the last slot is for thirteen-month calendars and is usually empty.
                    monthData = new string[13] { "", "", "", "", "", "", "", "", "", "", "", "", "" };
                    for (int i = 0; i < 13; i++)
                    {
                        if (_months[i] == null || _months[i].Length == 0)
                        {
                            monthData[i] = _pdtfi.MonthNames[i];
                        }
                        else
                        {
                            monthData[i] = _months[i];
                        }
                    }
                }

                if (_shortMonths != null)
                {
                    monthShortData = new string[13] { "", "", "", "", "", "", "", "", "", "", "", "", "" };
                    for (int i = 0; i < 13; i++)
                    {
                        if (_shortMonths[i] == null || _shortMonths[i].Length == 0)
                        {
                            monthShortData[i] = _pdtfi.AbbreviatedMonthNames[i];
                        }
                        else
                        {
                            monthShortData[i] = _shortMonths[i];
                        }
                    }
                }

                // Without looping spin, the calendar opens as a form with OK, Cancel and Today
                // buttons. With looping spin, an embedded calendar sub-editor is used instead,
                // without those texts.
                if (this._spinAllowLoop == false)
                {
                    // Calendar-specific name arrays take precedence. The cell's own display names,
                    // already merged with the culture names, are used only when those arrays are
                    // null.
                    this.subEditor = new CalendarEditorForm(
                         (_clndrDays == null) ? weekdayData : _clndrDays
                        , (_clndrMonths == null) ? monthData : _clndrMonths
                        , (_clndrShortDays == null) ? weekdayShortData : _clndrShortDays
                        , (_clndrShortMonths == null) ? monthShortData : _clndrShortMonths
                        , _okText
                        , _cancelText
                        , _todayText
                        , this._pdtfi
                        , a.VisualStyles
                        , this._calFormat
                        , dateDefault
                        , this._colorCalendarDayBackColor
                        , this._colorCalendarDayForeColor
                        , this._fontCalendarDay
                        , this._calendarWeekdayHeaderDock
                        , this._calendarWeekdayHeaderHeight

                        , this._colorCalendarWeekdayBackColor
                        , this._colorCalendarWeekdayForeColor
                        , this._fontCalendarWeekday
                        , this._calendarYearHeaderDock
                        , this._calendarYearHeaderHeight
                        , this._calendarYearHeaderStyle
                        , this._colorCalendarYearBackColor
                        , this._colorCalendarYearForeColor
                        , this._fontCalendarYear
                        , this._calendarMonthHeaderDock
                        , this._calendarMonthHeaderHeight
                        , this._calendarMonthHeaderStyle
                        , this._colorCalendarMonthBackColor
                        , this._colorCalendarMonthForeColor
                        , this._fontCalendarMonth

                        , this._calendarShowSurroundingDays
                        , this._colorCalendarSurroundingDaysColor
                        , this._calendarSingleLineHeader
                        );

                }
                else
                {
                    this.subEditor = new CalendarSubEditor2(
                        (_clndrDays == null) ? weekdayData : _clndrDays
                        , (_clndrMonths == null) ? monthData : _clndrMonths
                        , (_clndrShortDays == null) ? weekdayShortData : _clndrShortDays
                        , (_clndrShortMonths == null) ? monthShortData : _clndrShortMonths
                        , this._pdtfi
                        , a.VisualStyles
                        , dateDefault
                        , this._colorCalendarDayBackColor
                        , this._colorCalendarDayForeColor
                        , this._fontCalendarDay
                        , this._calendarWeekdayHeaderDock
                        , this._calendarWeekdayHeaderHeight

                        , this._colorCalendarWeekdayBackColor
                        , this._colorCalendarWeekdayForeColor
                        , this._fontCalendarWeekday
                        , this._calendarYearHeaderDock
                        , this._calendarYearHeaderHeight
                        , this._calendarYearHeaderStyle
                        , this._colorCalendarYearBackColor
                        , this._colorCalendarYearForeColor
                        , this._fontCalendarYear
                        , this._calendarMonthHeaderDock
                        , this._calendarMonthHeaderHeight
                        , this._calendarMonthHeaderStyle
                        , this._colorCalendarMonthBackColor
                        , this._colorCalendarMonthForeColor
                        , this._fontCalendarMonth

                        , this._calendarShowSurroundingDays
                        , this._colorCalendarSurroundingDaysColor
                        , this._calendarSingleLineHeader
                        );
                    (this.subEditor as CalendarSubEditor2).TouchDropDownScale = (a.TouchDropDownScale == 0f) ? 1f : a.TouchDropDownScale;
                }
            }

            // Seconds are shown in the clock only when the format string contains an "s". The
            // check is case-sensitive, so a literal lowercase s in the text also switches seconds
            // on.
            bool showSeconds = false;
            if (((MaskFormatter)this._subEdit).FormatString.IndexOf("s") != -1)
            {
                showSeconds = true;
            }
            // A time-only mask type gets a clock instead of a calendar. This is the same condition
            // as the calendar branch, with the mask type test reversed.
            if (this.subEditor == null
                && EnableSubEditor
                && this._type == MaskType.Time
                )
            {
                this._b_defcelltype = true;
                if (this._spinAllowLoop == false)
                {
                    this.subEditor = new TimePickerEditorForm(
                         _okText
                        , _cancelText
                        , _clnkTxt
                        , this._pdtfi
                        , a.VisualStyles
                        , this.dateDefault
                        , this.MaximumTime
                        , this.MinimumTime
                        );
                    ((TimePickerEditorForm)this.subEditor).SetShowSeconds(showSeconds);
                }
                else
                {
                    this.subEditor = new ClockSubEditor(
                         this._pdtfi
                        , this.dateDefault
                        , this.MaximumTime
                        , this.MinimumTime

                        );
                    ((ClockSubEditor)this.subEditor).ShowSeconds = showSeconds;
                }
            }

            // A calendar form that already exists still gets its limits refreshed each time, so
            // changes to MinimumDate or MaximumDate after creation take effect. The
            // Japanese-calendar lower bound is applied here.
            if (this.subEditor != null
                && this.subEditor is CalendarEditorForm)
            {
                ((CalendarEditorForm)this.subEditor).SetMinDate(this.GetMinimumDateForCalendar());
                ((CalendarEditorForm)this.subEditor).SetMaxDate(this.MaximumDate);
            }



            // The formatter may have been cleared, so one is created again before the editor uses
            // it.
            if (this._subEdit == null)
            {
                this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(this._type, this._fmtString);
            }

            //After this CalendarEdit lifecycle, set the editor size
            //to normal scale.
            if (this._spinAllowLoop)
            {
                Control editor = (this.subEditor != null ? this.subEditor.GetSubEditorControl() : null);
                if (editor != null)
                    editor.Scale(new SizeF(a.ScaleDimensionX, a.ScaleDimensionX));
            }
        }

        // v8 SimpleEdit
        /// <summary>
        /// Gets or sets a value that tells whether to use the dropdown list.
        /// True will cause the dropdown list to be used.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.SimpleEdit")]
        public bool SimpleEdit
        {
            get
            {
                return this._simpleEdit;
            }

            // The mask type depends on SimpleEdit, so the formatter is rebuilt whenever the flag
            // changes.
            set
            {
                this._simpleEdit = value;
                this.SetNewFormat();
            }
        }

        /// <summary>
        /// Gets or sets the background color for the days of the month in the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Use the CalendarDayBackColor property to specify the background color for the days
        /// of the month portion of the calendar portion of the editor.
        /// If the background color is not set, the color is determined by the visual style
        /// (<see cref="VisualStyles" /> enumeration).
        /// </remarks>
        [System.ComponentModel.DefaultValue(typeof(Color), "")]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarDayBackColor")]
        public Color CalendarDayBackColor
        {
            get { return _colorCalendarDayBackColor; }
            set { _colorCalendarDayBackColor = value; }
        }

        /// <summary>
        /// Gets or sets the foreground color for the days of the month in the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Set the CalendarDayForeColor property to specify the foreground color for the days
        /// of the month portion of the calendar portion of the editor.
        /// <para> If the foreground color is not set, the color is determined by the
        /// visual style (<see cref="VisualStyles" /> ).</para>
        /// </remarks>
        [System.ComponentModel.DefaultValue(typeof(Color), "")]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarDayForeColor")]
        public Color CalendarDayForeColor
        {
            get
            {
                return _colorCalendarDayForeColor;
            }
            set
            {
                _colorCalendarDayForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the font for the days of the month in the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Set the CalendarDayFont property to specify the font for the days of the month portion
        /// of the calendar portion of the editor.
        /// </remarks>
        [System.ComponentModel.DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarDayFont")]
        public Font CalendarDayFont
        {
            get
            {
                return _fontCalendarDay;
            }
            set
            {
                _fontCalendarDay = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color for the weekday portion of the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Use the CalendarWeekdayBackColor property to specify the background color for the weekday
        /// portion of the calendar portion of the editor.
        /// <para> If the background color is not set, the color is determined by the visual style (<see cref="VisualStyles" /> ).</para>
        /// </remarks>
        [System.ComponentModel.DefaultValue(typeof(Color), "")]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarWeekdayBackColor")]
        public Color CalendarWeekdayBackColor
        {
            get
            {
                return _colorCalendarWeekdayBackColor;
            }
            set
            {
                _colorCalendarWeekdayBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color for the weekday portion of the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Set the CalendarWeekdayForeColor property to specify the foreground color for the weekday
        /// portion of the calendar portion of the editor.
        /// <para> If the foreground color is not set, the color is determined by the visual style (<see cref="VisualStyles" /> ).</para>
        /// </remarks>
        [System.ComponentModel.DefaultValue(typeof(Color), "")]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarWeekdayForeColor")]
        public Color CalendarWeekdayForeColor
        {
            get
            {
                return _colorCalendarWeekdayForeColor;
            }
            set
            {
                _colorCalendarWeekdayForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the font for the weekday portion of the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Set the CalendarWeekdayFont property to specify the font for the weekday
        /// portion of the calendar portion of the editor.
        /// </remarks>
        [System.ComponentModel.DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarWeekdayFont")]
        public Font CalendarWeekdayFont
        {
            get
            {
                return _fontCalendarWeekday;
            }
            set
            {
                _fontCalendarWeekday = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color for the year portion of the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Use the CalendarYearBackColor property to specify the background color for the year
        /// portion of the calendar portion of the editor.
        /// <para>If the background color is not set, the color is determined by the visual style (<see cref="VisualStyles" /> ).</para>
        /// </remarks>
        [System.ComponentModel.DefaultValue(typeof(Color), "")]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarYearBackColor")]
        public Color CalendarYearBackColor
        {
            get
            {
                return _colorCalendarYearBackColor;
            }
            set
            {
                _colorCalendarYearBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color for the year portion of the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Set the CalendarYearForeColor property to specify the foreground color for the year
        /// portion of the calendar portion of the editor.
        /// <para>If the foreground color is not set, the color is determined by the visual style (<see cref="VisualStyles" />).</para>
        /// </remarks>
        [System.ComponentModel.DefaultValue(typeof(Color), "")]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarYearForeColor")]
        public Color CalendarYearForeColor
        {
            get
            {
                return _colorCalendarYearForeColor;
            }
            set
            {
                _colorCalendarYearForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the font for the year portion of the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Set the CalendarYearFont property to specify the font for the year
        /// portion of the calendar portion of the editor.</remarks>
        [System.ComponentModel.DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarYearFont")]
        public Font CalendarYearFont
        {
            get
            {
                return _fontCalendarYear;
            }
            set
            {
                _fontCalendarYear = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color for the month portion of the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Use the CalendarMonthBackColor property to specify the background color for the month
        /// portion of the calendar portion of the editor.
        /// <para>If the background color is not set, the color is determined by the visual style (<see cref="VisualStyles" /> ) enumeration.</para>
        /// </remarks>
        [System.ComponentModel.DefaultValue(typeof(Color), "")]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarMonthBackColor")]
        public Color CalendarMonthBackColor
        {
            get
            {
                return _colorCalendarMonthBackColor;
            }
            set
            {
                _colorCalendarMonthBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color for the month portion of the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Set the CalendarMonthForeColor property to specify the foreground color for the month
        /// portion of the calendar portion of the editor.
        /// <para>If the foreground color is not set, the color is determined by the visual style (<see cref="VisualStyles" /> ) enumeration.</para>
        /// </remarks>
        [System.ComponentModel.DefaultValue(typeof(Color), "")]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarMonthForeColor")]
        public Color CalendarMonthForeColor
        {
            get
            {
                return _colorCalendarMonthForeColor;
            }
            set
            {
                _colorCalendarMonthForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the font for the month portion of the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Set the CalendarMonthFont property to specify the font for the month
        /// portion of the calendar portion of the editor.
        /// </remarks>
        [System.ComponentModel.DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarMonthFont")]
        public Font CalendarMonthFont
        {
            get
            {
                return _fontCalendarMonth;
            }
            set
            {
                _fontCalendarMonth = value;
            }
        }

        /// <summary>
        /// Gets or sets where the weekday headers are positioned in the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Use the CalendarWeekdayHeaderDock property to specify whether or not the days of the
        /// week are shown at the top or at the bottom of the calendar portion of the editor.
        /// </remarks>
        [DefaultValue(WeekdayDock.Top)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarWeekdayHeaderDock")]
        public WeekdayDock CalendarWeekdayHeaderDock
        {
            get
            {
                return _calendarWeekdayHeaderDock;
            }
            set
            {
                _calendarWeekdayHeaderDock = value;
            }
        }

        /// <summary>
        /// Gets or sets the height for the weekday headers in the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Set the CalendarWeekdayHeaderHeight property to specify the height (in pixels) of the
        /// weekday headers in the calendar portion of the editor.
        /// </remarks>
        [DefaultValue(0)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarWeekdayHeaderHeight")]
        public int CalendarWeekdayHeaderHeight
        {
            get
            {
                return _calendarWeekdayHeaderHeight;
            }
            set
            {
                _calendarWeekdayHeaderHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets where the year headers position in the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// <para>Use the CalendarYearHeaderDock property to specify whether or not the years are shown at </para>
        /// <para>the top or at the bottom of the calendar portion of the editor.</para> 
        /// </remarks>
        [DefaultValue(HeaderDock.Top)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarYearHeaderDock")]
        public HeaderDock CalendarYearHeaderDock
        {
            get
            {
                return _calendarYearHeaderDock;
            }
            set
            {
                _calendarYearHeaderDock = value;
            }
        }

        /// <summary>
        /// Gets or sets where the month headers are positioned in the calendar portion of the editor.
        /// </summary>
        /// <seealso cref="CalendarMonthHeaderStyle" />
        /// <seealso cref="CalendarMonthHeaderHeight" />
        /// <seealso cref="CalendarYearHeaderDock" />
        /// <seealso cref="CalendarYearHeaderStyle" />
        /// <seealso cref="CalendarYearHeaderHeight" />
        /// <seealso cref="CalendarWeekdayHeaderDock" />
        /// <seealso cref="CalendarWeekdayHeaderHeight" />
        [DefaultValue(HeaderDock.Top)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarMonthHeaderDock")]
        public HeaderDock CalendarMonthHeaderDock
        {
            get
            {
                return _calendarMonthHeaderDock;
            }
            set
            {
                _calendarMonthHeaderDock = value;
            }
        }

        /// <summary>
        /// Gets or sets the header style for the year of the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Use the CalendarYearHeaderStyle property to specify the header style (AlwaysShow, ShowOnHover, or MonthViewOnly)
        /// for the year portion of the calendar portion of the editor.
        /// </remarks>
        [DefaultValue(HeaderStyle.AlwaysShow)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarYearHeaderStyle")]
        public HeaderStyle CalendarYearHeaderStyle
        {
            get
            {
                return _calendarYearHeaderStyle;
            }
            set
            {
                _calendarYearHeaderStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the header style for the month of the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Use the CalendarMonthHeaderStyle property to specify the header style for the
        /// month of the calendar portion of the editor. Valid constants are AlwaysShow,
        /// ShowOnHover, and MonthViewOnly.
        /// </remarks>
        [DefaultValue(HeaderStyle.AlwaysShow)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarMonthHeaderStyle")]
        public HeaderStyle CalendarMonthHeaderStyle
        {
            get
            {
                return _calendarMonthHeaderStyle;
            }
            set
            {
                _calendarMonthHeaderStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the year header height for the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Set the CalendarYearHeaderHeight property to specify the year header height (in pixels)
        /// for the calendar portion of the editor.
        /// </remarks>
        [DefaultValue(0)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarYearHeaderHeight")]
        public int CalendarYearHeaderHeight
        {
            get
            {
                return _calendarYearHeaderHeight;
            }
            set
            {
                _calendarYearHeaderHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the month header height for the calendar portion of the editor.
        /// </summary>
        /// <remarks>
        /// Set the CalendarMonthHeaderHeight property to specify the month header height (in pixels)
        /// for the calendar portion of the editor.
        /// </remarks>
        [DefaultValue(0)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarMonthHeaderHeight")]
        public int CalendarMonthHeaderHeight
        {
            get
            {
                return _calendarMonthHeaderHeight;
            }
            set
            {
                _calendarMonthHeaderHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not the days in precedent and subsequent months are shown  in the calendar portion of the editor.
        /// </summary>
        [DefaultValue(false)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarShowSurroundingDays")]
        public bool CalendarShowSurroundingDays
        {
            get
            {
                return _calendarShowSurroundingDays;
            }
            set
            {
                _calendarShowSurroundingDays = value;
            }
        }

        /// <summary>
        /// Gets or sets the color for the display of surrounding days in the calendar portion of the editor.
        /// </summary>
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarSurroundingDaysColor")]
        public Color CalendarSurroundingDaysColor
        {
            get
            {
                return _colorCalendarSurroundingDaysColor;
            }
            set
            {
                _colorCalendarSurroundingDaysColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value for controlling what shows in the lower calendar area.
        /// </summary>
        [DefaultValue(SingleLineHeader.Weekday)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.CalendarSingleLineHeader")]
        public SingleLineHeader CalendarSingleLineHeader
        {
            get
            {
                return _calendarSingleLineHeader;
            }
            set
            {
                _calendarSingleLineHeader = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that controls the value that is sent to the cell when the cell is accepted.
        /// </summary>
        /// <remarks>
        /// Use the EditorValue property to specify a value type to be used when the value is returned from the editor to the cell.
        /// This allows you to return the value as a double containing days since December 30, 1899, a string, or a DateTime object.
        /// <para>For example, the day can be returned as a DateTime value that can be parsed and temporarily locked down as a serial number.</para>
        /// <para>Another reason for using the EditorValue property is if you want to return the value formatted as a string with a specific culture.</para>
        /// <para>To do this, you need to get a copy of the DateTimeFormatInfo, modify it, and return it as a string. Using this method, you are forced to treat the days like a string instead of a number.</para>
        /// </remarks>
        [DefaultValue(DateTimeEditorValue.DateTime)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.EditorValue")]
        public DateTimeEditorValue EditorValue
        {
            get
            {
                return _editorValue;
            }
            set
            {
                _editorValue = value;
            }
        }

        /// <summary>
        /// Converts the cell value to a day or a time depending on the value of the Type property that is in place when the value is specified.
        /// </summary>
        /// <param name="s">The value (as a string) to convert to a day.</param>
        /// <returns>The converted value of the string.</returns>
        /// <example>
        /// <code>
        /// Public Overrides Function Parse(ByVal s As String) As Object
        ///     System.Diagnostic.Debug.WriteLine("Called Parse for DateTime ")
        ///     Return CType(Convert.ToDateTime(s), DateTime)
        /// End Function
        /// </code>
        /// </example>
        /// <exception cref="ArgumentException">The value is not in a valid format.</exception>

        public override object Parse(string s)
        {
            // if we are using simple edit & the format is valid, don't bother upating the field anymore
            if (this.SimpleEdit && !string.IsNullOrEmpty(s))
            {
                // In simple-edit mode the typed text is kept as a string when it passes IsValid.
                // Any other text becomes the IncompleteValue marker, not a parse error.
                if (IsValid(s))
                {
                    return s;
                }
                else
                {
                    return DateTimeCellType.IncompleteValue;
                }
            }

            // Empty text, or text when SimpleEdit is off, goes through the base mask parsing.
            return base.Parse(s);
        }

        /// <summary>
        /// Gets a value back from the Editor Control. Takes into account if MaskFormatter conversion has been enabled, and if so attempts to convert the value that would be passed from the control ( as a string) back into a User defined type.
        /// </summary>
        /// <returns>An object representing the editor value</returns>
        public override object GetEditorValue()
        {
            // In simple-edit mode the raw editor text is returned, so the value keeps exactly what
            // the user typed.
            if (this._editor != null && this._editor.Text != String.Empty && this.SimpleEdit)
            {
                if (IsValid(this._editor.Text))
                {
                    return this._editor.Text;
                }
                else
                {
                    return DateTimeCellType.IncompleteValue;
                }
            }

            object editorValue = base.GetEditorValue();

            // With no live editor control, an empty string is turned into null so that an empty
            // cell stores no value.
            if (this._editor == null || this._editor.IsDisposed)
            {
                if (editorValue == null)
                    return null;
                if (editorValue.ToString().Length == 0)
                    return null;
                return editorValue;
            }
            // A reference-equal value means the editor did not change it, so it is returned
            // without converting it to the EditorValue kind.
            if (this._editor.EditorValue == editorValue)
            {
                return editorValue;
            }

            if (editorValue != null)
            {
                try
                {
                    switch (this._editorValue)
                    {
                        case DateTimeEditorValue.String:
                            // In String mode the value goes through Format, so the cell stores
                            // display text in this cell's culture and calendar.
                            return this.Format(editorValue);
                        case DateTimeEditorValue.DateTime:
                            if (editorValue is DateTime)
                            {
                                return (DateTime)editorValue;
                            }
                            return FarPoint.CalcEngine.CalcConvert.ToDateTime(editorValue);
                        case DateTimeEditorValue.DateSerial:
                            if (editorValue is DateTime)
                            {
                                // The DateSerial kind is the OLE Automation date: days since
                                // 1899-12-30. For example, 2000-01-01 00:00 gives 36526.0.
                                return ((DateTime)editorValue).ToOADate();
                            }
                            return FarPoint.CalcEngine.CalcConvert.ToDateTime(editorValue.ToString()).ToOADate();
                    }
                }
                catch
                {
                    // Any conversion failure turns into null, so a bad value clears the cell
                    // instead of throwing into the grid.
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// The default date is written only when it is fixed. When it follows today, writing
        /// today's date would fix it to the day of saving.
        /// </summary>
        private bool ShouldSerializeDateDefault()
        {
            return !this._dateNow;
        }

        /// <summary>
        /// Gets or sets the date the editor starts from when the cell has no value.
        /// </summary>
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.DateDefault")]
        [System.ComponentModel.TypeConverter(typeof(CellDateTimeConverter))]
        [System.ComponentModel.Editor(typeof(FarPoint.Win.Spread.Design.DefaultDateEditor), typeof(UITypeEditor))]
        public virtual DateTime DateDefault
        {
            get
            {
                return this.dateDefault;
            }
            set
            {
                // Setting a date fixes the default. From then on, the getter stops replacing the
                // date with today's.
                this.dateNow = false;
                // Only the date part is taken from the value. The time part of the existing
                // default is kept, so TimeDefault stays the same.
                this.dateDefault = new DateTime(value.Year, value.Month, value.Day, this.dateDefault.Hour, this.dateDefault.Minute, this.dateDefault.Second, this.dateDefault.Millisecond);
                SetNewFormat();
                if (this._editor != null)
                {
                    // An open editor gets the new start value at once, not only the next time it
                    // is created.
                    this._editor.Formatter.ManageInput.InitialValue = this.dateDefault;
                }
            }
        }

        /// <summary>
        /// Gets or sets the time the editor starts from when the cell has no value.
        /// </summary>
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.TimeDefault")]
        public virtual DateTime TimeDefault
        {
            get
            {
                return this.dateDefault;
            }
            set
            {
                // Only the time part is taken from the value. This does not change dateNow, so if
                // the default follows today, the date stays today's.
                this.dateDefault = new DateTime(this.dateDefault.Year, this.dateDefault.Month, this.dateDefault.Day, value.Hour, value.Minute, value.Second, value.Millisecond);
                SetNewFormat();
                if (this._editor != null)
                {
                    this._editor.Formatter.ManageInput.InitialValue = this.dateDefault;
                }
            }
        }

        /// <summary>
        /// Sets the value of the editor control.
        /// </summary>
        /// <param name="value">The value to put into the editor.</param>
        public override void SetEditorValue(object value)
        {
            if (this._editor != null)
            {
                // EditorValue is set before the text, so GetEditorValue can tell an unchanged
                // value by reference.
                this._editor.EditorValue = value;
                if (value != null)
                {
                    switch (this._editorValue)
                    {
                        case DateTimeEditorValue.String:
                        case DateTimeEditorValue.DateTime:
                        case DateTimeEditorValue.DateSerial:
                            // All three EditorValue kinds show the same formatted text. They
                            // differ only in what GetEditorValue returns.
                            this._editor.Text = this.Format(value);
                            break;
                    }
                }
                else
                {
                    this._editor.Text = null;
                }
                // Marked as modified so that the new value is committed even if the user does not
                // type.
                this._editor.Modified = true;
                if (this._editor.Formatter != null && this._editor.Formatter.ManageInput is IManageFmtInput2)
                {
                    IManageFmtInput2 manageInput = (IManageFmtInput2)this._editor.Formatter.ManageInput;
                    if (value is DateTime)
                    {
                        // A DateTime is recorded as the original value directly. Any other value
                        // is first converted through GetEditorValue, so later comparisons use the
                        // same kind.
                        manageInput.OriginalValue = value;
                        return;
                    }
                    manageInput.OriginalValue = GetEditorValue();
                }
            }
        }

        #endregion

        #region Implementation of IDateTimeCellType
        /// <summary>
        /// Formats the specified object value into a display string for this cell type to draw.
        /// </summary>
        /// <param name="obj">The date and time object for which to create a string representation.</param>
        /// <returns>
        /// A string that represents the specified date and time object suitable for drawing in the cell.
        /// The following table shows what is returned depending on the value of the DateTimeFormat property
        /// when the cell is using the default constant (returned when obj is a
        /// string or an integer or obj is null or empty).
        /// <para>(<b>O</b> = DateTimeFormat.TimeOnly; <b>A</b> = DateTimeFormat.LongDate; <b>P</b> = DateTimeFormat.LongDateWithTime; <b>U</b> = DateTimeFormat.ShortDate; <b>Y</b> = DateTimeFormat.ShortDateWithTime)</para>
        /// <para>O+ A+ P+ U+ Y+ = MMMM/dd/yyyy hh:mm:ss tt.</para>
        /// <para>O+ A+ P+ U+ Y- = MMMM/dd/yyyy.</para>
        /// <para>O+ A+ P+ U- Y+ = hh:mm:ss tt.</para>
        /// <para>O+ A+ P- U+ Y+ = Short date/Long date plus time if using Windows time-zone::</para> 
        /// <para>&nbsp;&nbsp; en-US = 10/17/2005 4:36:05 PM.</para>
        /// <para>&nbsp;&nbsp; fr-FR = 05-10-17 16:36:05.</para>
        /// <para>&nbsp;&nbsp; ja-JP = 2005/10/17 16:36:05.</para>
        /// <para>&nbsp;&nbsp; zh-HK = 2005/10/17 16:36:05</para>
        /// <para>O+ A+ P- U+ Y- = Short date/Long date with time excluded if using Windows time-zone:</para>
        /// <para>&nbsp;&nbsp; en-US = 10/17/2005.</para>
        /// <para>&nbsp;&nbsp; fr-FR = 05-10-17.</para>
        /// <para>&nbsp;&nbsp; ja-JP = 2005/10/17.</para>
        /// <para>&nbsp;&nbsp; zh-HK = 2005/10/17.</para>
        /// <para>O+ A+ P- U- Y+ = Time only if using Windows time-zone::</para>
        /// <para>&nbsp;&nbsp; en-US = 4:36:05 PM.</para>
        /// <para>&nbsp;&nbsp; fr-FR = 16:36:05.</para>
        /// <para>&nbsp;&nbsp; ja-JP = 16:36:05.</para>
        /// <para>&nbsp;&nbsp; zh-HK = 16:36:05.</para>
        /// <para>O+ A+ P- U- Y- = Null string.</para>
        /// <para>O+ A- P+ U+ Y+ = Long date with time.</para>
        /// <para>O+ A- P+ U+ Y- = Long date.</para>
        /// <para>O+ A- P+ U- Y+ = Long date with time.</para>
        /// <para>O+ A- P+ U- Y- = Long date</para>
        /// <para>O+ A- P- U+ Y+ = Short date with time.</para>
        /// <para>O+ A- P- U+ Y- = Short date.</para>
        /// <para>O+ A- P- U- Y+ = Short date with time.</para>
        /// <para>O+ A- P- U- Y- = Short date.</para>
        /// <para>O- A+ P+ U+ Y+ = Time only.</para>
        /// <para>O- A+ P+ U+ Y- = The DateTimeFormat property is set to (returns the first non-null constant):</para>
        /// <para>&nbsp;&nbsp; TimeOnly = Time only.</para>
        /// <para>&nbsp;&nbsp; LongDate = Long date.</para>
        /// <para>&nbsp;&nbsp; LongDateWithTime = Long date with time.</para>
        /// <para>&nbsp;&nbsp; ShortDate = Short date.</para>
        /// <para>&nbsp;&nbsp; ShortDateWithTime = Short date with time.</para>
        /// <para>O- A+ P+ U- Y+ = Time only.</para>
        /// <para>O- A+ P+ U- Y- = The DateTimeFormat property is set to (returns the first non-null constant):</para>
        /// <para>&nbsp;&nbsp; TimeOnly = Time only.</para>
        /// <para>&nbsp;&nbsp; LongDate = Long date.</para>
        /// <para>&nbsp;&nbsp; LongDateWithTime = Long date with time.</para>
        /// <para>&nbsp;&nbsp; ShortDate = Short date.</para>
        /// <para>&nbsp;&nbsp; ShortDateWithTime = Short date with time.</para>
        /// <para>O- A+ P- U+ Y+ = Time only.</para>
        /// <para>O- A+ P- U+ Y- = The DateTimeFormat property is set to (returns the first non-null constant):</para>
        /// <para>&nbsp;&nbsp; TimeOnly = Time only.</para>
        /// <para>&nbsp;&nbsp; LongDate = Long date.</para>
        /// <para>&nbsp;&nbsp; ShortDateWithTime = Short date with time.</para>
        /// <para>&nbsp;&nbsp; ShortDate = Short date.</para>
        /// <para>O- A+ P- U- Y+ = Time only.</para>
        /// <para>O- A+ P- U- Y- = The DateTimeFormat property is set to (returns the first non-null constant):</para>
        /// <para>&nbsp;&nbsp; TimeOnly = Time only.</para>
        /// <para>&nbsp;&nbsp; LongDate = Long date.</para>
        /// <para>&nbsp;&nbsp; ShortDate = Short date.</para>
        /// <para>&nbsp;&nbsp; ShortDateWithTime = Short date with time.</para>
        /// <para>O- A- P+ U+ Y+ = Long date with time.</para>
        /// <para>O- A- P+ U+ Y- = Long date.</para>
        /// <para>O- A- P+ U- Y+ = Long date with time.</para>
        /// <para>O- A- P+ U- Y- = Long date.</para>
        /// <para>O- A- P- U+ Y+ = Short date with time.</para>
        /// <para>O- A- P- U+ Y- = Short date.</para>
        /// <para>O- A- P- U- Y+ = Short date with time.</para>
        /// <para>O- A- P- U- Y- = Short date.</para>
        /// </returns>
        public override string Format(object obj)
        {
            if (obj is String)
            {
                String sObj = (string)obj;
                if (sObj.Length > 0)
                {
                    // A copy of the current culture with this cell's format info is used, so
                    // string values parse with the cell's calendar and names.
                    CultureInfo cr = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
                    cr.DateTimeFormat = this._pdtfi;

                    DateTime dt;
                    // Strings are parsed in order, from the loosest attempt to the strictest: a
                    // general parse with the cell's culture, then an exact parse with the current
                    // format string, then the Japanese fallback. Text that fails all three goes to
                    // the base Format as a string.
                    if (DateTime.TryParse(sObj, cr, DateTimeStyles.None, out dt))
                    {
                        obj = dt;
                    }
                    else
                        if (DateTime.TryParseExact(sObj, this.GetFormatString(), cr, DateTimeStyles.None, out dt))
                    {
                        obj = dt;
                    }
                    else
                    {
                        // Formatting source data with "yy/MM/dd" format
                        if (this.Calendar is System.Globalization.JapaneseCalendar)
                        {
                            // The extended Japanese format info lets abbreviated era-year text
                            // parse, which the other two attempts reject.
                            DateTimeFormatInfo dtfiEx = CalendarHelper.DateTimeFormatInfoEx;
                            if (DateTime.TryParse(sObj, dtfiEx, DateTimeStyles.None, out dt))
                            {
                                obj = dt;
                            }

                        }
                    }
                }
            }

            return base.Format(obj);
        }


        /// <summary>
        /// Gets or sets a value that determines if the spin button is to be activated for the cell to allow increasing and decreasing the day and time value.
        /// </summary>
        /// <remarks>
        /// When the SpinButton property is set with a value of true, the spin button is displayed on the cell.
        /// When the SpinButton property is set to with a value of false (default), the MaximumDate and the MinimumDate properties must be set with a date
        /// and the MaximumTime and the MinimumTime properties must be set to a time before the maximum date and time will have any affect on the cell display or editing controls.
        /// </remarks>
        /// <example>
        /// <code>
        /// Dim myDateTimeCellType1 As New FarPoint.Win.Spread.CellType.DateTimeCellType
        /// With myDateTimeCellType1
        ///     .DateSeparator = "-"
        ///     .DateTimeFormat = FarPoint.Win.Spread.CellType.DateTimeFormat.ShortDateWithTime
        ///     .MaximumDate = System.DateTime.Now.AddDays(2)
        ///     .MaximumTime = CType("23:59:59", System.TimeSpan)
        ///     .MinimumDate = System.DateTime.Now.Subtract(System.TimeSpan.FromDays(2))
        ///     .MinimumTime = CType("00:00:00", System.TimeSpan)
        ///     .SpinButton = True
        ///     .TimeSeparator = ":"
        /// End With
        /// RalraNo1.Sheets(0).Cells(1,1).Text = System.DateTime.Now.ToString()
        /// RalraNo1.Sheets(0).Cells(1,1).CellType = myDateTimeCellType1
        /// RalraNo1.ActiveSheet.Columns(1).Width = 145
        /// </code>
        /// </example>
        [DefaultValue(false)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.SpinButton")]
        public bool SpinButton
        {
            get
            {
                return this.GetCellButtonsUse();
            }
            set
            {
                // The spin button is stored as the base cell-button flag. An open editor changes
                // its button style at once.
                this.SetCellButtonsUse(value);
                if (this._editor != null)
                {
                    this._editor.ButtonStyle = (this.GetCellButtonsUse() ? ButtonStyle.SpinButton : ButtonStyle.None);

                }
            }
        }

        /// <summary>
        /// Gets or sets the user-defined date and time format for the editor.
        /// </summary>
        /// <remarks>
        /// You can use the UserDefinedFormat property to create your own format for dates and times.
        /// <para>Use the Custom constant of the <see cref="DateTimeFormat" /> enumeration to set your own date-time format.</para>
        /// Use valid year, month, day, hour, minute, second, and fraction of second format strings. The consistency  with the DateTimeFormat
        /// and UserDefinedFormat properties controls the behavior of the cell when it is in edit mode. If the DateTimeFormat property does
        /// not include a time and the UserDefinedFormat property does not include a time, the mask has no time-related segments.
        /// If the DateTimeFormat property does not include a date and the UserDefinedFormat property does not include a date, the mask will
        /// have no date segments.
        /// To prompt for both dates and times, the DateTimeFormat property must include both a date element and a time element.
        /// You can also use the UserDefinedFormat property to group and provide separator characters to format the cell values.
        /// </remarks>
        [DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.UserDefinedFormat")]
        public string UserDefinedFormat
        {
            get
            {
                return this._userFmtString;
            }

            set
            {
                if (this._userFmtString != value)
                {
                    try
                    {
                        // An empty string is stored as null, so that empty and unset mean the same
                        // thing and an empty format is never serialized.
                        if (value != null && value.Length > 0)
                            this._userFmtString = value;
                        else
                            this._userFmtString = null;

                        // The formatter is rebuilt only when the user-defined format is the one in
                        // use. Otherwise the value is stored for later use.
                        if (this._dateTimeFormat == Spread.CellType.DateTimeFormat.UserDefined)
                        {
                            SetNewFormat();
                        }

                    }
                    catch
                    {
                        // If rebuilding fails, the custom format is dropped and the built-in
                        // default pattern for UserDefined is used again.
                        this._userFmtString = null;
                        if (this._dateTimeFormat == Spread.CellType.DateTimeFormat.UserDefined)
                        {
                            SetNewFormat();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the buttons displayed in the calendar portion of the editor. 
        /// </summary>
        /// <param name="dayNames">A String array containing the names of the days of the week.</param>
        /// <param name="monthNames">A String array containing the names of the months.</param>
        /// <param name="shortdayNames">A String array containing the abbreviated names of the days of the week.</param>
        /// <param name="shortmonthNames">A String array containing the abbreviated names of the months.</param>
        /// <param name="okText">The text displayed in the OK button.</param>
        /// <param name="cancelText">The text displayed in the Cancel button.</param>
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.SetCalendarText")]
        [Browsable(false)]
        public void SetCalendarText(
                string[] dayNames
            , string[] monthNames
            , string[] shortdayNames
            , string[] shortmonthNames
            , string okText
            , string cancelText
            )
        {
            // The current Today text is kept when only the six-argument form is called.
            SetCalendarText(dayNames, monthNames, shortdayNames, shortmonthNames, okText, cancelText, this._todayText);
        }
        /// <summary>
        /// Sets the buttons displayed in the calendar portion of the editor. 
        /// </summary>
        /// <param name="dayNames">A String array containing the names of the days of the week.</param>
        /// <param name="monthNames">A String array containing the names of the months.</param>
        /// <param name="shortdayNames">A String array containing the abbreviated names of the days of the week.</param>
        /// <param name="shortmonthNames">A String array containing the abbreviated names of the months.</param>
        /// <param name="okText">The text displayed in the OK button.</param>
        /// <param name="cancelText">The text displayed in the Cancel button.</param>
        /// <param name="currentText">The text displayed in the Today button.</param>
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.SetCalendarText")]
        [Browsable(false)]
        public void SetCalendarText(
                string[] dayNames
            , string[] monthNames
            , string[] shortdayNames
            , string[] shortmonthNames
            , string okText
            , string cancelText
            , string currentText
            )
        {

            // These arrays are stored by reference and apply only to the calendar drop-down. The
            // formatter's names come from DayNames and friends instead.
            this._clndrShortDays = shortdayNames;
            this._clndrShortMonths = shortmonthNames;
            this._clndrDays = dayNames;
            this._clndrMonths = monthNames;
            this._okText = okText;
            this._cancelText = cancelText;
            this._todayText = currentText;
            // The same text serves as both the calendar's Today button and the clock's Now button.
            this._clnkTxt = currentText;
            // An existing calendar gets the cell's month names and abbreviated day names, not the
            // calendar arrays just passed in. Abbreviated day names are passed only when all seven
            // are present.
            if (this.subEditor is CalendarEditorForm
                && _type != MaskType.Time
                )
            {
                ((CalendarEditorForm)this.subEditor).MonthNames = this._months;
                ((CalendarEditorForm)this.subEditor).DayNames = (this._shortDays != null && this._shortDays.Length > 6) ? this._shortDays : null;

            }
            else
                if (this.subEditor is CalendarSubEditor2
                 && this._type != MaskType.Time
                )
            {
                ((CalendarSubEditor2)this.subEditor).MonthNames = this._months;
                ((CalendarSubEditor2)this.subEditor).DayNames = (this._shortDays != null && this._shortDays.Length > 6) ? this._shortDays : null;
            }



        }
        /// <summary>
        /// Sets the buttons displayed in the calendar portion of the editor when there are only two buttons displayed.
        /// </summary>
        /// <param name="okText">The text displayed in the OK button.</param>
        /// <param name="cancelText">The text displayed in the Cancel button.</param>
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.SetCalendarText4ButtonOnly")]
        [Browsable(false)]
        public void SetCalendarText(
                string okText
            , string cancelText
            )
        {
            // Passing null names keeps the calendar on the cell's own or the culture's names.
            SetCalendarText(null, null, null, null, okText, cancelText);
        }

        /// <summary>
        /// Sets how the day is displayed in the text on the cell.
        /// </summary>
        /// <param name="calFormat">A string specifying how the day is to be formatted on the editor.</param>
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.SetCalendarFormat")]
        [Browsable(false)]
        public void SetCalendarFormat(string calFormat)
        {
            // Only the calendar form shows this format. The embedded calendar and the clock ignore
            // it.
            this._calFormat = calFormat;
            if (this.subEditor is CalendarEditorForm
                && _type != MaskType.Time
                )
            {
                ((CalendarEditorForm)this.subEditor).DateFormat = this._calFormat;
            }
        }

        /// <summary>
        /// Gets or sets an abbreviated name for each day of the week.
        /// </summary>
        /// <remarks>
        /// Use the ShortDayNames property to set an abbreviated name for each day of the week.
        /// Specify an array of strings (days are entered one after the other, not a formatted
        /// string) containing the abbreviations you wish to use, beginning with index  zero
        /// (0), which is Sunday, to index 6, which is Saturday.
        /// </remarks>
        [DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.ShortDayNames")]
        public string[] ShortDayNames
        {
            get { return this._shortDays; }
            set
            {
                // A reference comparison, so assigning the same array after editing its elements
                // does nothing. Assign a new array to apply element changes.
                if (this._shortDays != value)
                {
                    if (value == null)
                        this._shortDays = value;
                    else
                    {
                        // The input is copied into a fresh seven-slot array, so a caller's later
                        // changes do not reach it. Shorter input leaves empty strings, which fall
                        // back to the culture's names. Longer input is cut to seven.
                        this._shortDays = new string[7] { "", "", "", "", "", "", "" };
                        Array.Copy(value, 0, this._shortDays, 0, Math.Min(7, value.Length));
                    }

                    if (this._subEdit == null)
                    {
                        this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                    }

                    ((MaskFormatter)this._subEdit).RegionSettings.AbbreviatedDayNames = GetShortDayNames();
                    if (this._editor != null)
                    {
                        this._editor.Formatter = this._subEdit;

                        // Applying the mask again redraws the visible value with the new names. An
                        // empty string is left alone so that null text is not turned into a date.
                        if (this._editor.Value != null && this._editor.Visible)
                        {
                            //fixed spr#325
                            //will not clear text when set textnull.
                            if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                            {
                                this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets an abbreviated name for each month of the year.
        /// </summary>
        /// <remarks>
        /// Use the ShortMonthNames property to set an abbreviated name for each month of the year.
        /// Specify an array of strings (months are entered one after the other, not as a formatted
        /// string) containing the abbreviations you wish to use, beginning with index 0, to a maximum
        /// 12 strings indicating the months of the year.
        /// </remarks>
        [DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.ShortMonthNames")]
        public string[] ShortMonthNames
        {
            get { return this._shortMonths; }
            set
            {

                if (this._shortMonths != value)
                {
                    if (value == null)
                        this._shortMonths = value;
                    else
                    {
                        // Thirteen slots match the culture's month arrays, and longer input is cut
                        // to thirteen.
                        this._shortMonths = new string[13] { "", "", "", "", "", "", "", "", "", "", "", "", "" };
                        Array.Copy(value, 0, this._shortMonths, 0, Math.Min(13, value.Length));
                    }

                    if (this._subEdit == null)
                    {
                        this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                    }
                    ((MaskFormatter)this._subEdit).RegionSettings.AbbreviatedMonthNames = GetShortMonthNames();
                    if (this._editor != null)
                    {
                        this._editor.Formatter = this._subEdit;

                        if (this._editor.Value != null && this._editor.Visible)
                        {
                            //fixed spr#325
                            //will not clear text when set textnull.
                            if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                            {
                                this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the full name of each month
        /// </summary>
        /// <remarks>
        /// Use the MonthNames property to set the name of each month (for example,
        /// "January,"February","March", etc.). Specify an array of strings (months are entered
        /// one after the other, not as a formatted string) containing the file names you wish to
        /// use for the months of the year, beginning with index 0, to a maximum 12 strings indicating
        /// the months of the year.
        /// <para>Be aware that the Microsoft .NET Framework might not allow all the names you might
        /// want to use; if this occurs, the framework supplies a default name.</para>
        /// </remarks>
        [DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.MonthNames")]
        public string[] MonthNames
        {
            get { return this._months; }
            set
            {

                if (this._months != value)
                {
                    if (value == null)
                        this._months = value;
                    else
                    {
                        this._months = new string[13] { "", "", "", "", "", "", "", "", "", "", "", "", "" };
                        Array.Copy(value, 0, this._months, 0, Math.Min(13, value.Length));
                    }

                    if (this._subEdit == null)
                    {
                        this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                    }
                    ((MaskFormatter)this._subEdit).RegionSettings.MonthNames = GetMonthNames();
                    if (this._editor != null)
                    {
                        this._editor.Formatter = this._subEdit;

                        if (this._editor.Value != null && this._editor.Visible)
                        {
                            //fixed spr#325
                            //will not clear text when set textnull.
                            if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                            {
                                this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the full name of each day of the week
        /// </summary>
        /// <remarks>
        /// Use the DayNames property to set the full name for each day of the week.
        /// Specify an array of strings (days are entered one after the other, not a formatted string)
        /// containing the names you wish to use for the days of the week, beginning with index 0,
        /// which is Sunday, to index 6, which is Saturday.
        /// </remarks>
        [DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.DayNames")]
        public string[] DayNames
        {
            get { return this._days; }
            set
            {

                if (this._days != value)
                {
                    if (value == null)
                        this._days = value;
                    else
                    {
                        this._days = new string[7] { "", "", "", "", "", "", "" };
                        Array.Copy(value, 0, this._days, 0, Math.Min(7, value.Length));
                    }

                    if (this._subEdit == null)
                    {
                        this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                    }
                    ((MaskFormatter)this._subEdit).RegionSettings.DayNames = GetDayNames();
                    if (this._editor != null)
                    {
                        this._editor.Formatter = this._subEdit;

                        if (this._editor.Value != null && this._editor.Visible)
                        {
                            //fixed spr#325
                            //will not clear text when set textnull.
                            if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                            {
                                this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns the list of day names.
        /// </summary>
        /// <returns></returns>
        protected virtual string[] GetDayNames()
        {
            if (_days != null)
            {
                return _days;
            }
            // Null custom names fall back to the format info, so a calendar change also changes
            // the names shown.
            return this._pdtfi.DayNames;
        }

        /// <summary>
        /// Returns the list of month names.
        /// </summary>
        /// <returns></returns>
        protected virtual string[] GetMonthNames()
        {
            if (_months != null)
            {
                return _months;
            }
            return this._pdtfi.MonthNames;
        }

        /// <summary>
        /// Returns the list of abbreviated day names.
        /// </summary>
        /// <returns></returns>
        protected virtual string[] GetShortDayNames()
        {
            if (_shortDays != null)
            {
                return _shortDays;
            }
            return this._pdtfi.AbbreviatedDayNames;
        }

        /// <summary>
        /// Returns the list of abbreviated month names.
        /// </summary>
        /// <returns></returns>
        protected virtual string[] GetShortMonthNames()
        {
            if (_shortMonths != null)
            {
                return _shortMonths;
            }
            return this._pdtfi.AbbreviatedMonthNames;
        }

        /// <summary>
        /// Returns the time format string.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetTimeFormat()
        {
            // The time pattern always comes from the global default regional settings, not from
            // this cell's format info, so it does not follow a calendar or culture set on the
            // cell.
            string tm = RegionalSettings.DefaultSettings.TimeFormat;
            return tm;
        }

        /// <summary>
        /// Returns the short date format.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetShortDateFormat()
        {
            string tm = this._pdtfi.ShortDatePattern;
            return tm;
        }

        /// <summary>
        /// Returns the long date format.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetLongDateFormat()
        {
            string tm = this._pdtfi.LongDatePattern;
            return tm;
        }

        /// <summary>
        /// This builds the pattern for the current DateTimeFormat. Date parts come from this cell's
        /// format info, and time parts come from GetTimeFormat.
        /// </summary>
        internal protected string GetFormatString()
        {
            string fmtString = DefaultFormatString;
            switch (this._dateTimeFormat)
            {
                case DateTimeFormat.ShortDate:
                    fmtString = this._pdtfi.ShortDatePattern;
                    break;
                case DateTimeFormat.LongDate:
                    fmtString = this._pdtfi.LongDatePattern;
                    break;
                case DateTimeFormat.ShortDateWithTime:
                    // A single space joins the date and time patterns, for example "M/d/yyyy" + "
                    // " + "h:mm:ss tt".
                    fmtString = this._pdtfi.ShortDatePattern + " " + GetTimeFormat();
                    break;
                case DateTimeFormat.LongDateWithTime:
                    fmtString = this._pdtfi.LongDatePattern + " " + GetTimeFormat();
                    break;
                case DateTimeFormat.TimeOnly:
                    fmtString = GetTimeFormat();
                    break;
                case DateTimeFormat.UserDefined:
                    if (this._userFmtString != null && this._userFmtString.Length != 0)
                    {
                        fmtString = this._userFmtString;
                    }
                    else
                    {
                        // UserDefined with no custom string falls back to the full date-and-time
                        // default pattern.
                        fmtString = DateFormatString;
                    }
                    break;
            }

            return fmtString;
        }

        /// <summary>
        /// Gets or sets the date and time format for the editor.
        /// </summary>
        /// <remarks>
        /// Use the DateTimeFormat property to specify the date and time format of the value.
        /// To create your own date-time format, use the <see cref="UserDefinedFormat"/> property.
        /// When the <see cref="SimpleEdit"/> property is set to true the masktype is auto-adjusted according to the formatstring that will be created based on the <see cref="DateTimeFormat"/> property.
        /// </remarks>
        [DefaultValue(DateTimeFormat.ShortDate)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.DateTimeFormat")]
        public DateTimeFormat DateTimeFormat
        {
            get { return this._dateTimeFormat; }
            set
            {
                this._dateTimeFormat = value;
                switch (this._dateTimeFormat)
                {
                    case DateTimeFormat.ShortDate:
                        _fmtString = this.GetShortDateFormat();
                        // Setting the format also chooses the mask type. SimpleEdit picks
                        // scrolling free text instead of segment editing.
                        this._type = this.SimpleEdit ? MaskType.ScrollingTextWithLiterals : MaskType.Date;
                        break;
                    case DateTimeFormat.LongDate:
                        _fmtString = this.GetLongDateFormat();
                        this._type = this.SimpleEdit ? MaskType.ScrollingTextWithLiterals : MaskType.Date;
                        break;
                    case DateTimeFormat.ShortDateWithTime:
                        _fmtString = this.GetShortDateFormat() + " " + this.GetTimeFormat();
                        this._type = this.SimpleEdit ? MaskType.ScrollingDateTime : MaskType.DateTime;
                        break;
                    case DateTimeFormat.LongDateWithTime:
                        _fmtString = this.GetLongDateFormat() + " " + GetTimeFormat();
                        this._type = this.SimpleEdit ? MaskType.ScrollingDateTime : MaskType.DateTime;
                        break;
                    case DateTimeFormat.TimeOnly:
                        _fmtString = GetTimeFormat();
                        this._type = this.SimpleEdit ? MaskType.ScrollingText : MaskType.Time;
                        // A calendar drop-down cannot edit a time-only value, so it is dropped. A
                        // clock is created in its place the next time the editor opens.
                        if (this.SubEditor != null)
                        {
                            if ((this.SubEditor is CalendarEditorForm) || (this.SubEditor is CalendarSubEditor2))
                            {
                                this.SubEditor = null;
                            }
                        }

                        break;
                    case DateTimeFormat.UserDefined:
                        // The format string is left null. SetNewFormat reads the user-defined
                        // pattern through GetFormatString, not through this field.
                        _fmtString = null;
                        this._type = this.SimpleEdit ? MaskType.ScrollingDateTime : MaskType.DateTime;
                        break;
                }
                SetNewFormat();
            }
        }

        /// <summary>
        /// Returns the format string.
        /// </summary>
        /// <returns></returns>
        protected string GetNewFormat()
        {
            string fmtString = GetFormatString();
            return fmtString;
        }

        /// <summary>
        /// Sets the date and time format for the editor.
        /// </summary>
        protected void SetNewFormat()
        {
            // The format string is computed first. The mask type for a user-defined format depends
            // on which tokens the string contains.
            string fmtString = GetNewFormat();

            // If using user-defined format, we set masktype flag to be used in FormatterControl based on user format
            if (this._dateTimeFormat == DateTimeFormat.UserDefined && this._userFmtString != null && this._userFmtString.Length != 0)
            {
                Char[] dayMonthYearChars = { 'd', 'M', 'y' };      // string containing any of day, month, and year format tokens
                Char[] timeChars = { 'h', 'm', 's' };            // string containing any of hour, minute, and second format tokens

                // The tokens are matched case-sensitively, so 'H' for 24-hour time and 'M' alone
                // are not counted as time. A format such as "HH:mm" still counts as time through
                // the 'm'.
                if (this._userFmtString.IndexOfAny(dayMonthYearChars) == -1)      // no date specification in format
                    this._type = this.SimpleEdit ? MaskType.ScrollingText : MaskType.Time;
                else if (this._userFmtString.IndexOfAny(timeChars) == -1)    // no time specification in format
                    this._type = this.SimpleEdit ? MaskType.ScrollingTextWithLiterals : MaskType.Date;
                else    // date and time specified in format
                    this._type = this.SimpleEdit ? MaskType.ScrollingDateTime : MaskType.DateTime;
            }

            // A new formatter is created with the mask type chosen here. An existing one is
            // changed in place and re-parsed, so the editor keeps the same formatter object.
            if (this._subEdit == null)
            {
                MaskType type = MaskType.Date;
                switch (this._dateTimeFormat)
                {
                    case DateTimeFormat.ShortDate:
                        type = this.SimpleEdit ? MaskType.ScrollingTextWithLiterals : MaskType.Date;
                        break;
                    case DateTimeFormat.LongDate:
                        type = this.SimpleEdit ? MaskType.ScrollingTextWithLiterals : MaskType.Date;
                        break;
                    case DateTimeFormat.ShortDateWithTime:
                        type = this.SimpleEdit ? MaskType.ScrollingDateTime : MaskType.DateTime;
                        break;
                    case DateTimeFormat.LongDateWithTime:
                        type = this.SimpleEdit ? MaskType.ScrollingDateTime : MaskType.DateTime;
                        break;
                    case DateTimeFormat.TimeOnly:
                        type = this.SimpleEdit ? MaskType.ScrollingText : MaskType.Time;
                        break;
                    case DateTimeFormat.UserDefined:
                        if (this._type == MaskType.Time || this._type == MaskType.ScrollingText)
                            type = this.SimpleEdit ? MaskType.ScrollingText : MaskType.Time;
                        else
                            type = this.SimpleEdit ? MaskType.ScrollingDateTime : MaskType.DateTime;
                        break;
                }
                this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(type, fmtString);

            }
            else
            {
                if (this._dateTimeFormat == DateTimeFormat.TimeOnly)
                {
                    ((MaskFormatter)this._subEdit).MaskType = this.SimpleEdit ? MaskType.ScrollingText : MaskType.Time;
                }
                else
                    if ((this._dateTimeFormat != DateTimeFormat.UserDefined))
                {
                    ((MaskFormatter)this._subEdit).MaskType = this.SimpleEdit ? MaskType.ScrollingDateTime : MaskType.DateTime;
                }
                else
                    if (this._type == MaskType.Time || this._type == MaskType.ScrollingText)
                {
                    ((MaskFormatter)this._subEdit).MaskType = this.SimpleEdit ? MaskType.ScrollingText : MaskType.Time;
                }
                else
                {
                    ((MaskFormatter)this._subEdit).MaskType = this.SimpleEdit ? MaskType.ScrollingDateTime : MaskType.DateTime;
                }
                ((MaskFormatter)this._subEdit).FormatString = fmtString;
                ((MaskFormatter)this._subEdit).ParseFormatString(); // force mask formatter to reinitialze according to the new format string 
            }

            // The limits and start value are applied on every format change, because a new
            // formatter starts without them.
            if (((MaskFormatter)this._subEdit).ManageInput != null)
            {
                ((MaskFormatter)this._subEdit).ManageInput.InitialValue = this.dateDefault;
                ((MaskFormatter)this._subEdit).ManageInput.MaximumValue = this._dateMax;
                ((MaskFormatter)this._subEdit).ManageInput.MinimumValue = this._dateMin;
            }

            if (this._editor != null)
            {
                this._editor.Formatter = this._subEdit;
                if (this._editor.Visible)
                {
                    // An empty string is not applied again, so an empty cell does not change into
                    // the default date.
                    if (this._editor.Value != null)
                    {
                        if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                        {
                            this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum 24-hour time that the cell can contain.
        /// </summary>
        /// <value>A Variant .NET value that represents make the minimum 24-hour time value in hh:mm:ss format. The default is 0:0:0.</value>
        /// <remarks>
        /// <para>Use the MinimumTime property to set the minimum time value that can be entered in the cell.</para> 
        /// <para>If you use this property to set the minimum time, you must also use the <see cref="MaximumTime" /> property to set the maximum time.</para>
        /// <para><c>Min(MinimumTime,MaximumTime) &lt;= Time(Now) &lt;= Max(MinimumTime,MaximumTime)</c>.</para>
        /// <para>If the reference date has a value, the time must also be considered for the expression <c>DateMin &lt;= DateTime(Now) &lt;= DateMax</c>.</para>
        /// </remarks>
        [DefaultValue(typeof(TimeSpan), "00:00:00")]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.MinimumTime")]
        [System.ComponentModel.Editor(typeof(ClockDropDownEditor), typeof(UITypeEditor))]
        [System.ComponentModel.TypeConverter(typeof(TimeSpanStringConverter))]
        public TimeSpan MinimumTime
        {
            get { return this._dateMin.TimeOfDay; }
            set
            {
                // The time must fall within one day: from 00:00:00 up to, but not including,
                // 24:00:00. For example, 23:59:59.999 is accepted and 1.00:00:00 is rejected.
                if (value < TimeSpan.Zero || value.Ticks >= TimeSpan.TicksPerDay)
                {
                    throw new ArgumentOutOfRangeException("value", SpreadResources.Strings.GetString("RalraNo.MinimumTimeOutOfRange"));
                }
                // Only the time part of the lower limit is changed. Its date part comes from
                // MinimumDate, so the limit is one combined moment.
                this._dateMin = this._dateMin.Date + value;
                if (this._subEdit == null)
                {
                    this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                }
                ((MaskFormatter)this._subEdit).ManageInput.MinimumValue = this._dateMin;
                if (this._editor != null)
                {
                    this._editor.Formatter = this._subEdit;
                    if (this._editor.Value != null && this._editor.Visible)
                    {
                        //fixed spr#325
                        //will not clear text when set textnull.
                        if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                        {
                            this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum 24-hour time that the cell can contain.
        /// </summary>
        /// <value>A Variant .NET value that represents the maximum 24-hour time value in hh:mm:ss format. The default is 23:59:59.</value>
        /// <remarks>
        /// <para>Use the MaximumTime property to set the maximum time value that can be entered in the cell.</para> 
        /// <para>If you use this property to set the maximum time, you must also use the <see cref="MinimumTime" /> property to set the minimum time.</para>
        /// <para><c>Min(MinimumTime,MaximumTime) &lt;= Time(Now) &lt;= Max(MinimumTime,MaximumTime)</c>.</para>
        /// <para>If the reference date has a value, the time must also be considered for the expression <c>DateMin &lt;= DateTime(Now) &lt;= DateMax</c>.</para>
        /// </remarks>
        [DefaultValue(typeof(TimeSpan), "23:59:59")]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.MaximumTime")]
        [System.ComponentModel.Editor(typeof(ClockDropDownEditor), typeof(UITypeEditor))]
        [System.ComponentModel.TypeConverter(typeof(TimeSpanStringConverter))]
        public TimeSpan MaximumTime
        {
            get { return this._dateMax.TimeOfDay; }
            set
            {
                if (value < TimeSpan.Zero || value.Ticks >= TimeSpan.TicksPerDay)
                {
                    throw new ArgumentOutOfRangeException("value", SpreadResources.Strings.GetString("RalraNo.MaximumTimeOutOfRange"));
                }
                // The upper limit's time is added to its date. With MaximumDate 2020-12-31 and
                // MaximumTime 18:00, values after 2020-12-31 18:00 fail IsValid.
                this._dateMax = this._dateMax.Date + value;
                if (this._subEdit == null)
                {
                    this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                }
                ((MaskFormatter)this._subEdit).ManageInput.MaximumValue = this._dateMax;
                if (this._editor != null)
                {
                    this._editor.Formatter = this._subEdit;

                    if (this._editor.Value != null && this._editor.Visible)
                    {
                        //fixed spr#325
                        //will not clear text when set textnull.
                        if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                        {
                            this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum date that the cell can contain.
        /// </summary>
        /// <value>A Variant .NET value that represents make the minimum date value in mm/dd/yyyy format. The default is 0001/1/1.</value>
        /// <remarks>
        /// <para>Use the MinimumDate property to set the minimum date value that can be entered in the cell.</para> 
        /// <para>If you use this property to set the minimum date, you must also use the <see cref="MaximumDate" /> property to set the maximum date.</para>
        /// <para><c>Min(MinimumDate,MaximumDate) &lt;= Date(Today) &lt;= Max(MinimumDate,MaximumDate)</c>.</para>
        /// <para>If the reference date has a value, the time must also be considered for the expression <c>DateMin &lt;= DateTime(Now) &lt;= DateMax</c>.</para>
        /// </remarks>
        [DefaultValue(typeof(DateTime), "0001-01-01")]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.MinimumDate")]
        [System.ComponentModel.Editor(typeof(CalendarDropDownEditor), typeof(UITypeEditor))]
        [System.ComponentModel.TypeConverter(typeof(ShortDateConverter))]
        public DateTime MinimumDate
        {
            // The date part only, without the time that MinimumTime set.
            get { return new DateTime(this._dateMin.Year, this._dateMin.Month, this._dateMin.Day); }
            set
            {
                // Only the date part is changed. The time part set through MinimumTime is kept.
                this._dateMin = value.Date + this._dateMin.TimeOfDay;
                if (this._subEdit == null)
                {
                    this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                }
                ((MaskFormatter)this._subEdit).ManageInput.MinimumValue = this._dateMin;
                if (this._editor != null)
                {
                    this._editor.Formatter = this._subEdit;
                    if (this._editor.Value != null && this._editor.Visible)
                    {
                        //fixed spr#325
                        //will not clear text when set textnull.
                        if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                        {
                            this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A Japanese calendar cannot show dates before its first era. A lower minimum is moved up
        /// to 1868-09-08 for the drop-down only, and the stored limit and IsValid do not change.
        /// </summary>
        private DateTime GetMinimumDateForCalendar()
        {
            if (this.Calendar is System.Globalization.JapaneseCalendar)
            {
                DateTime dtJapaneseCalStart = new DateTime(1868, 9, 8);
                //if selected Min Date is lower than looimit, changed the value to start date of Japanese calendar.
                //else return selected Min Date
                if (MinimumDate.CompareTo(dtJapaneseCalStart) < 0)
                {
                    return dtJapaneseCalStart;
                }
                else
                {
                    return MinimumDate;
                }
            }
            else
            {
                return MinimumDate;
            }
        }

        /// <summary>
        /// Gets or sets the maximum date that the cell can contain.
        /// </summary>
        /// <value>A Variant .NET value that represents the maximum date value in mm/dd/yyyy format. The default is 9999/12/31.</value>
        /// <remarks>
        /// <para>Use the MaximumDate property to set the maximum date value that can be entered in the cell.</para> 
        /// <para>If you use this property to set the maximum date, you must also use the <see cref="MinimumDate"/> property to set the minimum date.</para>
        /// <para><c>Min(MinimumDate,MaximumDate) &lt;= Date(Today) &lt;= Max(MinimumDate,MaximumDate)</c>.</para>
        /// <para>If the reference date has a value, the time must also be considered for the expression <c>DateMin &lt;= DateTime(Now) &lt;= DateMax</c>.</para>
        /// </remarks>
        [DefaultValue(typeof(DateTime), "9999-12-31")]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.MaximumDate")]
        [System.ComponentModel.Editor(typeof(CalendarDropDownEditor), typeof(UITypeEditor))]
        public DateTime MaximumDate
        {
            get { return new DateTime(this._dateMax.Year, this._dateMax.Month, this._dateMax.Day); }
            set
            {
                // Only the date part is changed. The time part set through MaximumTime is kept.
                this._dateMax = value.Date + this._dateMax.TimeOfDay;
                if (this._subEdit == null)
                {
                    this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                }
                ((MaskFormatter)this._subEdit).ManageInput.MaximumValue = this._dateMax;
                if (this._editor != null)
                {
                    this._editor.Formatter = this._subEdit;

                    if (this._editor.Value != null && this._editor.Visible)
                    {
                        //fixed spr#325
                        //will not clear text when set textnull.
                        if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                        {
                            this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the character used as a separator between the month, day, and year in the editing control of the cell.
        /// </summary>
        /// <remarks>
        /// <para>Use the DateSeparator property to set the character that is used to separate the month, day, and year in the editing control of the cell.</para> 
        /// <para>The default is slash "/", and other valid values are hyphen "-", period ".", and space " "; however the separator you specify can be any valid character.</para>
        /// </remarks>
        [DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.DateSeparator")]
        public string DateSeparator
        {
            get { return this._dateSeparator; }
            set
            {
                if (this._dateSeparator != value)
                {

                    // An empty separator is stored as null, which means the global default
                    // separator is used.
                    if (value != null && value.Length > 0)
                        this._dateSeparator = value;
                    else
                        this._dateSeparator = null;

                    if (this._subEdit == null)
                    {
                        this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                    }
                    ((MaskFormatter)this._subEdit).RegionSettings.DateSeparator = GetDateSeparatorString();
                    if (this._editor != null)
                    {
                        this._editor.Formatter = this._subEdit;
                        if (this._editor.Value != null && this._editor.Visible)
                        {
                            //fixed spr#325
                            //will not clear text when set textnull.
                            if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                            {
                                this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current date separator, based on local settings, if its not explicitly set
        /// </summary>
        /// <returns></returns>
        protected string GetDateSeparatorString()
        {
            if (this._dateSeparator != null)
            {
                return this._dateSeparator;
            }
            else
            {
                // The fallback is the global default regional settings, not this cell's format
                // info.
                return RegionalSettings.DefaultSettings.DateSeparator;
            }
        }

        /// <summary>
        /// Gets or sets the character used as a separator between the hour, minute, and second in the editing control of the cell.
        /// </summary>
        /// <remarks>
        /// <para>Use the TimeSeparator property to set the character that is used to separate the hour, minute, and second in the editing control of the cell.</para>  
        /// <para>The default is colon ":", and other valid values are hyphen "-", period ".", and space " ", however the separator you specify can be any valid character.</para>
        /// </remarks>
        [DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.TimeSeparator")]
        public string TimeSeparator
        {
            get { return this._timeSeparator; }
            set
            {
                if (this._timeSeparator != value)
                {

                    if (value != null && value.Length > 0)
                        this._timeSeparator = value;
                    else
                        this._timeSeparator = null;

                    if (this._subEdit == null)
                    {
                        this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                    }
                    ((MaskFormatter)this._subEdit).RegionSettings.TimeSeparator = GetTimeSeparatorString();
                    if (this._editor != null)
                    {
                        this._editor.Formatter = this._subEdit;
                        if (this._editor.Value != null && this._editor.Visible)
                        {
                            //fixed spr#325
                            //will not clear text when set textnull.
                            if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                            {
                                this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current time separator, based on local settings, if its not explicitly set
        /// </summary>
        /// <returns></returns>
        protected string GetTimeSeparatorString()
        {
            if (this._timeSeparator != null)
            {
                return this._timeSeparator;
            }
            else
            {
                return RegionalSettings.DefaultSettings.TimeSeparator;
            }
        }

        /// <summary>
        /// Gets or sets the string specifier to use when indicating the morning on a 12-hour clock.
        /// </summary>
        /// <remarks>
        /// <para>Use the AMString property to set the string specifier indicating the morning on a 12-hour clock.</para>  
        /// <para>The default is "AM"; however, you can specify any string specifier you want to indicate the morning hours. </para>
        /// </remarks>
        [DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.AMString")]
        public string AMString
        {
            get { return this._amString; }
            set
            {
                if (this._amString != value)
                {
                    if (value != null && value.Length > 0)
                        this._amString = value;
                    else
                        _amString = null;
                    if (this._subEdit == null)
                    {
                        this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                    }
                    ((MaskFormatter)this._subEdit).RegionSettings.AMDesignator = GetAMStringDesignator();
                    if (this._editor != null)
                    {
                        this._editor.Formatter = this._subEdit;
                        if (this._editor.Value != null && this._editor.Visible)
                        {
                            //fixed spr#325
                            //will not clear text when set textnull.
                            if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                            {
                                this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current AM designator, based on local settings, if its not explicitly set
        /// </summary>
        /// <returns></returns>
        protected string GetAMStringDesignator()
        {
            // A null designator falls back to the global defaults. An empty string is never
            // stored, because the setter turns it into null.
            if (this._amString != null)
            {
                return this._amString;
            }
            else
            {
                return RegionalSettings.DefaultSettings.AMDesignator;
            }
        }

        /// <summary>
        /// Gets or sets the string specifier to use when indicating that the time is on an after noon clock.
        /// </summary>
        /// <remarks>
        /// <para>Use the PMString property to set the string specifier indicating the PM on a 12-hour clock.</para>  
        /// <para>The default is "PM"; however, you can specify any string specifier you want to indicate the PM hours. </para>
        /// </remarks>
        [DefaultValue(null)]
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.PMString")]
        public string PMString
        {
            get { return this._pmString; }
            set
            {
                if (this._pmString != value)
                {
                    if (value != null && value.Length > 0)
                        this._pmString = value;
                    else
                        this._pmString = null;
                    if (this._subEdit == null)
                    {
                        this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                    }
                    ((MaskFormatter)this._subEdit).RegionSettings.PMDesignator = GetPMStringDesignator();
                    if (this._editor != null)
                    {
                        this._editor.Formatter = this._subEdit;
                        if (this._editor.Value != null && this._editor.Visible)
                        {
                            //fixed spr#325
                            //will not clear text when set textnull.
                            if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                            {
                                this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current PM designator, based on local settings, if its not explicitly set
        /// </summary>
        /// <returns></returns>
        protected string GetPMStringDesignator()
        {
            if (this._pmString != null)
            {
                return this._pmString;
            }
            else
            {
                return RegionalSettings.DefaultSettings.PMDesignator;
            }
        }
        #endregion
        #region Serialization

        /// <summary>
        /// Serialize the cell edit control properites.
        /// </summary>
        /// <param name="w">The XML-writer for write out the XML string.</param>
        /// <returns>True Indicates the serialization operation success.
        /// False Indicates failure.</returns>
        /// <example>
        /// public override bool Serialize(XmlTextWriter w)
        /// {
        ///    base.Serialize(w);
        ///    if (this._showButton)
        ///        w.WriteElementString("ShowButton", this._showButton.ToString());
        ///    if (this._maskControl != EditorType.Integer)
        ///        w.WriteElementString("MaskControl", this._maskControl.ToString());
        ///    if (this._validChar != ValidCharacterSet.Numeric)
        ///        w.WriteElementString("ValidCharacterSet", this._validChar.ToString());
        ///    if (this._maskString != null && this._maskString.Length > 0)
        ///        w.WriteElementString("MaskString", XmlTextWriter.Escape(this._maskString));
        ///    if (this._validString != null && this._validString.Length > 0)
        ///        w.WriteElementString("ValidString", XmlTextWriter.Escape(this._validString));
        ///    w.WriteElementString("Multiplier", this._multiplier.ToString());
        ///    w.WriteElementString("PromptChar", this._promptChar.ToString());
        ///    return true;
        /// }
        /// </example>

        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            // The base elements are written first, and Deserialize hands the same reader to the
            // base first, so the order must stay the same.
            base.Serialize(w);

            if (this._amString != null && this._amString.Length > 0)
                w.WriteElementString("AMString", _amString);

            // A Gregorian calendar is written by its CalendarType. Other calendars are written by
            // their full type name and rebuilt by reflection when read.
            if (this._pdtfi.Calendar is System.Globalization.GregorianCalendar)
                w.WriteElementString("GregorianCalendar", ((System.Globalization.GregorianCalendar)(this._pdtfi.Calendar)).CalendarType.ToString());
            else
                w.WriteElementString("Calendar", this._pdtfi.Calendar.GetType().ToString());

            if (this._dateSeparator != null && this._dateSeparator.Length > 0)
                w.WriteElementString("DateSeparator", _dateSeparator);

            Serializer.SerializeEnum(this._dateTimeFormat, "DateTimeFormat", w);

            // Dates are written with the invariant culture, so files read back the same on
            // machines with any locale.
            w.WriteElementString("MaximumDate", this.MaximumDate.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("MaximumTime", MaximumTime.ToString());
            w.WriteElementString("MinimumDate", this.MinimumDate.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("MinimumTime", MinimumTime.ToString());

            if (this._pmString != null && this._pmString.Length > 0)
                Serializer.SerializeString(_pmString, "PMString", w);

            if (this._timeSeparator != null && this._timeSeparator.Length > 0)
                Serializer.SerializeString(_timeSeparator, "TimeSeparator", w);
            // TwoDigitYearMax is written only when it differs from the current culture's calendar.
            // When it matches, reading the file on another machine keeps that machine's value.
            if (this.ShouldSerializeTwoDigitYearMax())
            {
                w.WriteElementString("TwoDigitYearMax", this.TwoDigitYearMax.ToString());
            }

            if (this._userFmtString != null && this._userFmtString.Length > 0)
                Serializer.SerializeString(_userFmtString, "UserDefinedFormat", w);

            w.WriteElementString("SpinButton", this.GetCellButtonsUse().ToString(CultureInfo.InvariantCulture));
            // DateDefault and TimeDefault hold the same value. On reading, each restores only its
            // own half.
            w.WriteElementString("DateDefault", this.dateDefault.ToString(CultureInfo.InvariantCulture));
            // This is written after DateDefault and is read back in document order. Setting
            // DateDefault while reading clears dateNow, so this later element has to set it back.
            w.WriteElementString("dateNow", this._dateNow.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("TimeDefault", this.dateDefault.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this._editorValue, "EditorValue", w);

            // Arrays are written as their elements in index order. The reader fills the slots by
            // counting elements, so empty slots must still be written to keep the positions.
            if (this._shortDays != null && this._shortDays.Length != 0)
            {
                w.WriteStartElement("ShortDayNames");
                for (int i = 0; i < this._shortDays.Length; i++)
                {
                    Serializer.SerializeString(this._shortDays[i], "ShortDayValue", w);
                }
                w.WriteEndElement();
            }

            if (this._shortMonths != null && this._shortMonths.Length != 0)
            {
                w.WriteStartElement("ShortMonthNames");
                for (int i = 0; i < this._shortMonths.Length; i++)
                {
                    Serializer.SerializeString(this._shortMonths[i], "ShortMonthValue", w);
                }
                w.WriteEndElement();
            }

            if (this._days != null && this._days.Length != 0)
            {
                w.WriteStartElement("DayNames");
                for (int i = 0; i < this._days.Length; i++)
                {
                    Serializer.SerializeString(this._days[i], "DayValue", w);
                }
                w.WriteEndElement();
            }

            if (this._months != null && this._months.Length != 0)
            {
                w.WriteStartElement("MonthNames");
                for (int i = 0; i < this._months.Length; i++)
                {
                    Serializer.SerializeString(this._months[i], "MonthValue", w);
                }
                w.WriteEndElement();
            }
            if (this._clndrShortDays != null && this._clndrShortDays.Length != 0)
            {
                w.WriteStartElement("CalendarShortDayNames");
                for (int i = 0; i < this._clndrShortDays.Length; i++)
                {
                    Serializer.SerializeString(this._clndrShortDays[i], "CalendarShortDayValue", w);
                }
                w.WriteEndElement();
            }

            if (this._clndrShortMonths != null && this._clndrShortMonths.Length != 0)
            {
                w.WriteStartElement("CalendarShortMonthNames");
                for (int i = 0; i < this._clndrShortMonths.Length; i++)
                {
                    Serializer.SerializeString(this._clndrShortMonths[i], "CalendarShortMonthValue", w);
                }
                w.WriteEndElement();
            }

            if (this._clndrDays != null && this._clndrDays.Length != 0)
            {
                w.WriteStartElement("CalendarDayNames");
                for (int i = 0; i < this._clndrDays.Length; i++)
                {
                    Serializer.SerializeString(this._clndrDays[i], "CalendarDayValue", w);
                }
                w.WriteEndElement();
            }

            if (this._clndrMonths != null && this._clndrMonths.Length != 0)
            {
                w.WriteStartElement("CalendarMonthNames");
                for (int i = 0; i < this._clndrMonths.Length; i++)
                {
                    Serializer.SerializeString(this._clndrMonths[i], "CalendarMonthValue", w);
                }
                w.WriteEndElement();
            }


            if (this._okText != null && this._okText.Length > 0)
                Serializer.SerializeString(_okText, "CalendarOkText", w);

            if (this._cancelText != null && this._cancelText.Length > 0)
                Serializer.SerializeString(_cancelText, "CalendarCancelText", w);

            if (this._todayText != null && this._todayText.Length > 0)
                Serializer.SerializeString(_todayText, "CalendarTodayText", w);

            if (this._clnkTxt != null && this._clnkTxt.Length > 0)
                Serializer.SerializeString(_clnkTxt, "ClockNowText", w);


            Serializer.SerializeColor(this._colorCalendarDayBackColor, "CalendarDayBackColor", w);
            Serializer.SerializeColor(this._colorCalendarDayForeColor, "CalendarDayForeColor", w);
            Serializer.SerializeFont(this._fontCalendarDay, "CalendarDayFont", w);

            Serializer.SerializeColor(this._colorCalendarWeekdayBackColor, "CalendarWeekdayBackColor", w);
            Serializer.SerializeColor(this._colorCalendarWeekdayForeColor, "CalendarWeekdayForeColor", w);
            Serializer.SerializeFont(this._fontCalendarWeekday, "CalendarWeekdayFont", w);

            Serializer.SerializeColor(this._colorCalendarYearBackColor, "CalendarYearBackColor", w);
            Serializer.SerializeColor(this._colorCalendarYearForeColor, "CalendarYearForeColor", w);
            Serializer.SerializeFont(this._fontCalendarYear, "CalendarYearFont", w);

            Serializer.SerializeColor(this._colorCalendarMonthBackColor, "CalendarMonthBackColor", w);
            Serializer.SerializeColor(this._colorCalendarMonthForeColor, "CalendarMonthForeColor", w);
            Serializer.SerializeFont(this._fontCalendarMonth, "CalendarMonthFont", w);

            Serializer.SerializeEnum(this._calendarWeekdayHeaderDock, "CalendarWeekdayHeaderDock", w);
            w.WriteElementString("CalendarWeekdayHeaderHeight", this._calendarWeekdayHeaderHeight.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this._calendarYearHeaderDock, "CalendarYearHeaderDock", w);
            Serializer.SerializeEnum(this._calendarYearHeaderStyle, "CalendarYearHeaderStyle", w);
            w.WriteElementString("CalendarYearHeaderHeight", this._calendarYearHeaderHeight.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this._calendarMonthHeaderDock, "CalendarMonthHeaderDock", w);
            Serializer.SerializeEnum(this._calendarMonthHeaderStyle, "CalendarMonthHeaderStyle", w);
            w.WriteElementString("CalendarMonthHeaderHeight", this._calendarMonthHeaderHeight.ToString(CultureInfo.InvariantCulture));

            Serializer.SerializeColor(this._colorCalendarSurroundingDaysColor, "CalendarSurroundingDaysColor", w);

            w.WriteElementString("CalendarShowSurroundingDays", this._calendarShowSurroundingDays.ToString(CultureInfo.InvariantCulture));

            Serializer.SerializeEnum(this._calendarSingleLineHeader, "CalendarSingleLineHeader", w);

            w.WriteElementString("SimpleEdit", this._simpleEdit.ToString(CultureInfo.InvariantCulture));

            return true;
        }

        /// <summary>
        /// Deserialize the cell edit control from the XML-node.
        /// </summary>
        /// <param name="r">The XML-reader to read the XML content.</param>
        /// <returns>The operation success or not.</returns>
        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Deserialize is a flag-driven state machine. An element's start sets its flag, its
            // text node applies the value, and its end element clears the flag. The flags are
            // tested in a fixed order, so two flags must never be set at once.
            bool nextRead = true;
            bool gregorianCalendar = false;
            bool calendar = false;
            bool Maximumdate = false;
            bool MaximumTime = false;
            bool MinimumDate = false;
            bool MinimumTime = false;
            bool TwoDigitYearMax = false;

            bool spinbuttonflag = false;

            bool dateNowFlg = false;
            bool dateDefaultFlg = false;
            bool timedefflg = false;
            bool editorVflg = false;

            bool datetimeFormat = false;

            bool calDayBackColorFlag = false;
            bool calDayForeColorFlag = false;

            bool calWeekdayBackColorFlag = false;
            bool calWeekdayForeColorFlag = false;

            bool calYearBackColorFlag = false;
            bool calYearForeColorFlag = false;

            bool calMonthBackColorFlag = false;
            bool calMonthForeColorFlag = false;

            bool calWeekdayHeaderDockFlag = false;
            bool calWeekdayHeaderHeightFlag = false;
            bool calYearHeaderDockFlag = false;
            bool calYearHeaderHeightFlag = false;
            bool calYearHeaderStyleFlag = false;
            bool calMonthHeaderDockFlag = false;
            bool calMonthHeaderHeightFlag = false;
            bool calMonthHeaderStyleFlag = false;

            bool calSurroundingDaysColorFlag = false;
            bool calShowSurroundingDaysFlag = false;
            bool calSingleLineHeaderFlag = false;

            int ishortdaycount = 0;
            int ishortmonthcount = 0;
            int idaycount = 0;
            int imonthcount = 0;
            int icalendarDay = 0;
            int icalendarMonth = 0;
            int icalendarShortday = 0;
            int icalendarShortmonth = 0;

            //v8
            bool simpleEdit = false;


            // The base reads its part first, which matches the order that Serialize writes.
            base.Deserialize(r);

            // ignore empty nodes
            if (r.IsEmptyElement)
                return true;

            // When a font element has been read by ExtractNode, the reader already points at the
            // next node, so the next Read is skipped to avoid losing an element.
            while (nextRead ? r.Read() : true)
            {
                nextRead = true;
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("AMString"))
                            this.AMString = Serializer.DeserializeString(r);
                        else
                            if (r.Name.Equals("GregorianCalendar") && !r.IsEmptyElement)
                                gregorianCalendar = true;
                            else
                                if (r.Name.Equals("Calendar") && !r.IsEmptyElement)
                                    calendar = true;
                                else
                                    if (r.Name.Equals("DateSeparator"))
                                        this.DateSeparator = Serializer.DeserializeString(r);
                                    else
                                        if (r.Name.Equals("DateTimeFormat"))
                                            datetimeFormat = true;
                                        else
                                            // v4 DateTimePicker properties
                                            if (r.Name.Equals("CalendarSingleLineHeader"))
                                                calSingleLineHeaderFlag = true;
                                            else
                                                if (r.Name.Equals("CalendarDayBackColor"))
                                                    calDayBackColorFlag = true;
                                                else
                                                    if (r.Name.Equals("CalendarDayForeColor"))
                                                        calDayForeColorFlag = true;
                                                    else
                                                        if (r.Name.Equals("CalendarDayFont"))
                                                        {
                                                            this.CalendarDayFont = Serializer.DeserializeFont(Serializer.ExtractNode(r));
                                                            nextRead = false;
                                                        }
                                                        else
                                                            if (r.Name.Equals("CalendarWeekdayBackColor"))
                                                                calWeekdayBackColorFlag = true;
                                                            else
                                                                if (r.Name.Equals("CalendarWeekdayForeColor"))
                                                                    calWeekdayForeColorFlag = true;
                                                                else
                                                                    if (r.Name.Equals("CalendarWeekdayFont"))
                                                                    {
                                                                        this.CalendarWeekdayFont = Serializer.DeserializeFont(Serializer.ExtractNode(r));
                                                                        nextRead = false;
                                                                    }
                                                                    else
                                                                        if (r.Name.Equals("CalendarYearBackColor"))
                                                                            calYearBackColorFlag = true;
                                                                        else
                                                                            if (r.Name.Equals("CalendarYearForeColor"))
                                                                                calYearForeColorFlag = true;
                                                                            else
                                                                                if (r.Name.Equals("CalendarYearFont"))
                                                                                {
                                                                                    this.CalendarYearFont = Serializer.DeserializeFont(Serializer.ExtractNode(r));
                                                                                    nextRead = false;
                                                                                }
                                                                                else
                                                                                    if (r.Name.Equals("CalendarMonthBackColor"))
                                                                                        calMonthBackColorFlag = true;
                                                                                    else
                                                                                        if (r.Name.Equals("CalendarMonthForeColor"))
                                                                                            calMonthForeColorFlag = true;
                                                                                        else
                                                                                            if (r.Name.Equals("CalendarMonthFont"))
                                                                                            {
                                                                                                this.CalendarMonthFont = Serializer.DeserializeFont(Serializer.ExtractNode(r));
                                                                                                nextRead = false;
                                                                                            }
                                                                                            else
                                                                                                if (r.Name.Equals("CalendarWeekdayHeaderDock"))
                                                                                                    calWeekdayHeaderDockFlag = true;
                                                                                                else
                                                                                                    if (r.Name.Equals("CalendarWeekdayHeaderHeight"))
                                                                                                        calWeekdayHeaderHeightFlag = true;
                                                                                                    else
                                                                                                        if (r.Name.Equals("CalendarYearHeaderDock"))
                                                                                                            calYearHeaderDockFlag = true;
                                                                                                        else
                                                                                                            if (r.Name.Equals("CalendarYearHeaderStyle"))
                                                                                                                calYearHeaderStyleFlag = true;
                                                                                                            else
                                                                                                                if (r.Name.Equals("CalendarYearHeaderHeight"))
                                                                                                                    calYearHeaderHeightFlag = true;
                                                                                                                else
                                                                                                                    if (r.Name.Equals("CalendarMonthHeaderDock"))
                                                                                                                        calMonthHeaderDockFlag = true;
                                                                                                                    else
                                                                                                                        if (r.Name.Equals("CalendarMonthHeaderStyle"))
                                                                                                                            calMonthHeaderStyleFlag = true;
                                                                                                                        else
                                                                                                                            if (r.Name.Equals("CalendarMonthHeaderHeight"))
                                                                                                                                calMonthHeaderHeightFlag = true;
                                                                                                                            else
                                                                                                                                if (r.Name.Equals("CalendarShowSurroundingDays"))
                                                                                                                                    calShowSurroundingDaysFlag = true;
                                                                                                                                else
                                                                                                                                    if (r.Name.Equals("CalendarSurroundingDaysColor"))
                                                                                                                                        calSurroundingDaysColorFlag = true;
                                                                                                                                    else
                                                                                                                                        if (r.Name.Equals("ShortDayValue"))
                                                                                                                                        {
                                                                                                                                            // Names are read through the property, which pads a
                                                                                                                                            // new array to seven slots. Each value element fills
                                                                                                                                            // the next slot in order.
                                                                                                                                            if (this.ShortDayNames == null)
                                                                                                                                                this.ShortDayNames = new string[7] { "", "", "", "", "", "", "" };
                                                                                                                                            this.ShortDayNames[ishortdaycount++] = Serializer.DeserializeString(r);
                                                                                                                                        }
                                                                                                                                        else
                                                                                                                                            if (r.Name.Equals("ShortMonthValue"))
                                                                                                                                            {
                                                                                                                                                if (this.ShortMonthNames == null)
                                                                                                                                                    this.ShortMonthNames = new string[13] { "", "", "", "", "", "", "", "", "", "", "", "", "" };
                                                                                                                                                this.ShortMonthNames[ishortmonthcount++] = Serializer.DeserializeString(r);
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                                if (r.Name.Equals("DayValue"))
                                                                                                                                                {
                                                                                                                                                    if (this.DayNames == null)
                                                                                                                                                        this.DayNames = new string[7] { "", "", "", "", "", "", "" };
                                                                                                                                                    this.DayNames[idaycount++] = Serializer.DeserializeString(r);
                                                                                                                                                }
                                                                                                                                                else
                                                                                                                                                    if (r.Name.Equals("MonthValue"))
                                                                                                                                                    {
                                                                                                                                                        if (this.MonthNames == null)
                                                                                                                                                            this.MonthNames = new string[13] { "", "", "", "", "", "", "", "", "", "", "", "", "" };
                                                                                                                                                        this.MonthNames[imonthcount++] = Serializer.DeserializeString(r);
                                                                                                                                                        // Reaching twelve month names rebuilds the formatter,
                                                                                                                                                        // and reading then goes on with the elements after the
                                                                                                                                                        // twelfth month name.
                                                                                                                                                        if (imonthcount == 12)
                                                                                                                                                        {

                                                                                                                                                            this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                                                                                                                                                            ((MaskFormatter)this._subEdit).RegionSettings.Calendar = this._pdtfi.Calendar;

                                                                                                                                                            SetRegionalSettingsArrays();

                                                                                                                                                            ((MaskFormatter)this._subEdit).RegionSettings.AMDesignator = GetAMStringDesignator();
                                                                                                                                                            ((MaskFormatter)this._subEdit).RegionSettings.DateSeparator = GetDateSeparatorString();
                                                                                                                                                            ((MaskFormatter)this._subEdit).RegionSettings.DayNames = GetDayNames();
                                                                                                                                                            ((MaskFormatter)this._subEdit).RegionSettings.MonthNames = GetMonthNames();
                                                                                                                                                            ((MaskFormatter)this._subEdit).RegionSettings.PMDesignator = GetPMStringDesignator();
                                                                                                                                                            ((MaskFormatter)this._subEdit).RegionSettings.AbbreviatedDayNames = GetShortDayNames();
                                                                                                                                                            ((MaskFormatter)this._subEdit).RegionSettings.AbbreviatedMonthNames = GetShortMonthNames();
                                                                                                                                                            ((MaskFormatter)this._subEdit).RegionSettings.TimeSeparator = GetTimeSeparatorString();
                                                                                                                                                            this._editorType = EnumeratedType.Integer;
                                                                                                                                                            SetNewFormat();


                                                                                                                                                            break;
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                    else
                                                                                                                                                        if (r.Name.Equals("CalendarShortDayValue"))
                                                                                                                                                        {
                                                                                                                                                            if (this._clndrShortDays == null)
                                                                                                                                                                this._clndrShortDays = new string[7] { "", "", "", "", "", "", "" };
                                                                                                                                                            this._clndrShortDays[icalendarShortday++] = Serializer.DeserializeString(r);
                                                                                                                                                        }
                                                                                                                                                        else
                                                                                                                                                            if (r.Name.Equals("CalendarShortMonthValue"))
                                                                                                                                                            {
                                                                                                                                                                if (this._clndrShortMonths == null)
                                                                                                                                                                    this._clndrShortMonths = new string[13] { "", "", "", "", "", "", "", "", "", "", "", "", "" };
                                                                                                                                                                this._clndrShortMonths[icalendarShortmonth++] = Serializer.DeserializeString(r);
                                                                                                                                                            }
                                                                                                                                                            else
                                                                                                                                                                if (r.Name.Equals("CalendarDayValue"))
                                                                                                                                                                {
                                                                                                                                                                    if (this._clndrDays == null)
                                                                                                                                                                        this._clndrDays = new string[7] { "", "", "", "", "", "", "" };
                                                                                                                                                                    this._clndrDays[icalendarDay++] = Serializer.DeserializeString(r);
                                                                                                                                                                }
                                                                                                                                                                else
                                                                                                                                                                    if (r.Name.Equals("CalendarMonthValue"))
                                                                                                                                                                    {
                                                                                                                                                                        if (this._clndrMonths == null)
                                                                                                                                                                            this._clndrMonths = new string[13] { "", "", "", "", "", "", "", "", "", "", "", "", "" };
                                                                                                                                                                        this._clndrMonths[icalendarMonth++] = Serializer.DeserializeString(r);
                                                                                                                                                                    }
                                                                                                                                                                    else
                                                                                                                                                                        if (r.Name.Equals("MaximumDate"))
                                                                                                                                                                            Maximumdate = true;
                                                                                                                                                                        else
                                                                                                                                                                            if (r.Name.Equals("MaximumTime"))
                                                                                                                                                                                MaximumTime = true;
                                                                                                                                                                            else
                                                                                                                                                                                if (r.Name.Equals("MinimumTime"))
                                                                                                                                                                                    MinimumTime = true;
                                                                                                                                                                                else
                                                                                                                                                                                    if (r.Name.Equals("MinimumDate"))
                                                                                                                                                                                        MinimumDate = true;
                                                                                                                                                                                    else
                                                                                                                                                                                        if (r.Name.Equals("PMString"))
                                                                                                                                                                                            this.PMString = Serializer.DeserializeString(r);
                                                                                                                                                                                        else
                                                                                                                                                                                            if (r.Name.Equals("SpinButton"))
                                                                                                                                                                                                spinbuttonflag = true;
                                                                                                                                                                                            else
                                                                                                                                                                                                if (r.Name.Equals("CalendarOkText"))
                                                                                                                                                                                                    this._okText = Serializer.DeserializeString(r);
                                                                                                                                                                                                else
                                                                                                                                                                                                    if (r.Name.Equals("CalendarCancelText"))
                                                                                                                                                                                                        this._cancelText = Serializer.DeserializeString(r);
                                                                                                                                                                                                    else
                                                                                                                                                                                                        if (r.Name.Equals("CalendarTodayText"))
                                                                                                                                                                                                            this._todayText = Serializer.DeserializeString(r);
                                                                                                                                                                                                        else
                                                                                                                                                                                                            if (r.Name.Equals("ClockNowText"))
                                                                                                                                                                                                                this._clnkTxt = Serializer.DeserializeString(r);
                                                                                                                                                                                                            else
                                                                                                                                                                                                                if (r.Name.Equals("dateNow"))
                                                                                                                                                                                                                    dateNowFlg = true;
                                                                                                                                                                                                                else
                                                                                                                                                                                                                    if (r.Name.Equals("DateDefault"))
                                                                                                                                                                                                                        dateDefaultFlg = true;
                                                                                                                                                                                                                    else
                                                                                                                                                                                                                        if (r.Name.Equals("TimeDefault"))
                                                                                                                                                                                                                            timedefflg = true;
                                                                                                                                                                                                                        else
                                                                                                                                                                                                                            if (r.Name.Equals("EditorValue"))
                                                                                                                                                                                                                                editorVflg = true;
                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                if (r.Name.Equals("TimeSeparator"))
                                                                                                                                                                                                                                    this.TimeSeparator = Serializer.DeserializeString(r);
                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                    if (r.Name.Equals("TwoDigitYearMax") && !r.IsEmptyElement)
                                                                                                                                                                                                                                        TwoDigitYearMax = true;
                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                        if (r.Name.Equals("UserDefinedFormat"))
                                                                                                                                                                                                                                            this.UserDefinedFormat = Serializer.DeserializeString(r);
                                                                                                                                                                                                                                        else if (r.Name.Equals("SimpleEdit"))//v8
                                                                                                                                                                                                                                            simpleEdit = true;

                        break;

                    case System.Xml.XmlNodeType.Text:
                        // Setting Calendar also goes through the setter's checks, so a calendar
                        // that the current culture does not support is ignored.
                        if (gregorianCalendar)
                            this.Calendar = new System.Globalization.GregorianCalendar((System.Globalization.GregorianCalendarTypes)Serializer.DeserializeEnumValue(r.Value, typeof(System.Globalization.GregorianCalendarTypes)));
                        else
                            if (calendar)
                                this.Calendar = (System.Globalization.Calendar)System.Reflection.Assembly.GetAssembly(typeof(System.Globalization.Calendar)).CreateInstance(r.Value);
                            else
                                if (datetimeFormat)
                                    this.DateTimeFormat = (DateTimeFormat)Serializer.DeserializeEnumValue(r.Value, typeof(DateTimeFormat));
                                else
                                    if (Maximumdate)
                                        this.MaximumDate = DateTime.Parse(r.Value, CultureInfo.InvariantCulture);
                                    else
                                        if (MaximumTime)
                                            this.MaximumTime = TimeSpan.Parse(r.Value);
                                        else
                                            if (MinimumDate)
                                                this.MinimumDate = DateTime.Parse(r.Value, CultureInfo.InvariantCulture);
                                            else
                                                if (MinimumTime)
                                                    this.MinimumTime = TimeSpan.Parse(r.Value);
                                                else
                                                    if (spinbuttonflag)
                                                        this.SpinButton = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                                    else
                                                        if (dateNowFlg)
                                                            dateNow = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                                        else
                                                            if (dateDefaultFlg)
                                                                this.DateDefault = DateTime.Parse(r.Value, CultureInfo.InvariantCulture);
                                                            else
                                                                if (timedefflg)
                                                                    this.TimeDefault = DateTime.Parse(r.Value, CultureInfo.InvariantCulture);
                                                                else
                                                                    if (editorVflg)
                                                                        this.EditorValue = (DateTimeEditorValue)Serializer.DeserializeEnumValue(r.Value, typeof(DateTimeEditorValue));
                                                                    else
                                                                        if (calDayBackColorFlag)
                                                                            this.CalendarDayBackColor = Serializer.DeserializeColorValue(r.Value);
                                                                        else
                                                                            if (calDayForeColorFlag)
                                                                                this.CalendarDayForeColor = Serializer.DeserializeColorValue(r.Value);
                                                                            else
                                                                                if (calWeekdayBackColorFlag)
                                                                                    this.CalendarWeekdayBackColor = Serializer.DeserializeColorValue(r.Value);
                                                                                else
                                                                                    if (calWeekdayForeColorFlag)
                                                                                        this.CalendarWeekdayForeColor = Serializer.DeserializeColorValue(r.Value);
                                                                                    else
                                                                                        if (calYearBackColorFlag)
                                                                                            this.CalendarYearBackColor = Serializer.DeserializeColorValue(r.Value);
                                                                                        else
                                                                                            if (calYearForeColorFlag)
                                                                                                this.CalendarYearForeColor = Serializer.DeserializeColorValue(r.Value);
                                                                                            else
                                                                                                if (calMonthBackColorFlag)
                                                                                                    this.CalendarMonthBackColor = Serializer.DeserializeColorValue(r.Value);
                                                                                                else
                                                                                                    if (calMonthForeColorFlag)
                                                                                                        this.CalendarMonthForeColor = Serializer.DeserializeColorValue(r.Value);
                                                                                                    else
                                                                                                        if (calWeekdayHeaderDockFlag)
                                                                                                            this.CalendarWeekdayHeaderDock = (WeekdayDock)Serializer.DeserializeEnumValue(r.Value, typeof(WeekdayDock));
                                                                                                        else
                                                                                                            if (calWeekdayHeaderHeightFlag)
                                                                                                                this.CalendarWeekdayHeaderHeight = XmlConvert.ToInt32(r.Value);
                                                                                                            else
                                                                                                                if (calYearHeaderDockFlag)
                                                                                                                    this.CalendarYearHeaderDock = (HeaderDock)Serializer.DeserializeEnumValue(r.Value, typeof(HeaderDock));
                                                                                                                else
                                                                                                                    if (calYearHeaderStyleFlag)
                                                                                                                        this.CalendarYearHeaderStyle = (HeaderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(HeaderStyle));
                                                                                                                    else
                                                                                                                        if (calYearHeaderHeightFlag)
                                                                                                                            this.CalendarYearHeaderHeight = XmlConvert.ToInt32(r.Value);
                                                                                                                        else
                                                                                                                            if (calMonthHeaderDockFlag)
                                                                                                                                this.CalendarMonthHeaderDock = (HeaderDock)Serializer.DeserializeEnumValue(r.Value, typeof(HeaderDock));
                                                                                                                            else
                                                                                                                                if (calMonthHeaderStyleFlag)
                                                                                                                                    this.CalendarMonthHeaderStyle = (HeaderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(HeaderStyle));
                                                                                                                                else
                                                                                                                                    if (calMonthHeaderHeightFlag)
                                                                                                                                        this.CalendarMonthHeaderHeight = XmlConvert.ToInt32(r.Value);
                                                                                                                                    else
                                                                                                                                        if (calShowSurroundingDaysFlag)
                                                                                                                                            this.CalendarShowSurroundingDays = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                                                                                                                        else
                                                                                                                                            if (calSurroundingDaysColorFlag)
                                                                                                                                                this.CalendarSurroundingDaysColor = Serializer.DeserializeColorValue(r.Value);
                                                                                                                                            else
                                                                                                                                                if (calSingleLineHeaderFlag)
                                                                                                                                                    this.CalendarSingleLineHeader = (SingleLineHeader)Serializer.DeserializeEnumValue(r.Value, typeof(SingleLineHeader));
                                                                                                                                                else
                                                                                                                                                        if (TwoDigitYearMax)
                                                                                                                                                            this.TwoDigitYearMax = XmlConvert.ToInt32(r.Value);
                                                                                                                                                        else if (simpleEdit)
                                                                                                                                                            this._simpleEdit = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));

                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        if (r.Name.Equals("GregorianCalendar"))
                            gregorianCalendar = false;
                        else
                            if (calendar && r.Name.Equals("Calendar"))
                                calendar = false;
                            else
                                if (datetimeFormat && r.Name.Equals("DateTimeFormat"))
                                    datetimeFormat = false;
                                else
                                                                    if (Maximumdate && r.Name.Equals("MaximumDate"))
                                                                        Maximumdate = false;
                                                                    else
                                                                        if (MaximumTime && r.Name.Equals("MaximumTime"))
                                                                            MaximumTime = false;
                                                                        else
                                                                            if (MinimumDate && r.Name.Equals("MinimumDate"))
                                                                                MinimumDate = false;
                                                                            else
                                                                                if (MinimumTime && r.Name.Equals("MinimumTime"))
                                                                                    MinimumTime = false;
                                                                                else
                                                                                        if (TwoDigitYearMax && r.Name.Equals("TwoDigitYearMax"))
                                                                                            TwoDigitYearMax = false;
                                                                                        else
                                                                                            if (spinbuttonflag && r.Name.Equals("SpinButton"))
                                                                                                spinbuttonflag = false;
                                                                                            else
                                                                                                if (calDayBackColorFlag && r.Name.Equals("CalendarDayBackColor"))
                                                                                                    calDayBackColorFlag = false;
                                                                                                else
                                                                                                    if (calDayForeColorFlag && r.Name.Equals("CalendarDayForeColor"))
                                                                                                        calDayForeColorFlag = false;
                                                                                                    else
                                                                                                        if (calWeekdayBackColorFlag && r.Name.Equals("CalendarWeekdayBackColor"))
                                                                                                            calWeekdayBackColorFlag = false;
                                                                                                        else
                                                                                                            if (calWeekdayForeColorFlag && r.Name.Equals("CalendarWeekdayForeColor"))
                                                                                                                calWeekdayForeColorFlag = false;
                                                                                                            else
                                                                                                                if (calYearBackColorFlag && r.Name.Equals("CalendarYearBackColor"))
                                                                                                                    calYearBackColorFlag = false;
                                                                                                                else
                                                                                                                    if (calYearForeColorFlag && r.Name.Equals("CalendarYearForeColor"))
                                                                                                                        calYearForeColorFlag = false;
                                                                                                                    else
                                                                                                                        if (calMonthBackColorFlag && r.Name.Equals("CalendarMonthBackColor"))
                                                                                                                            calMonthBackColorFlag = false;
                                                                                                                        else
                                                                                                                            if (calMonthForeColorFlag && r.Name.Equals("CalendarMonthForeColor"))
                                                                                                                                calMonthForeColorFlag = false;
                                                                                                                            else
                                                                                                                                if (calWeekdayHeaderDockFlag && r.Name.Equals("CalendarWeekdayHeaderDock"))
                                                                                                                                    calWeekdayHeaderDockFlag = false;
                                                                                                                                else
                                                                                                                                    if (calWeekdayHeaderHeightFlag && r.Name.Equals("CalendarWeekdayHeaderHeight"))
                                                                                                                                        calWeekdayHeaderHeightFlag = false;
                                                                                                                                    else
                                                                                                                                        if (calYearHeaderDockFlag && r.Name.Equals("CalendarYearHeaderDock"))
                                                                                                                                            calYearHeaderDockFlag = false;
                                                                                                                                        else
                                                                                                                                            if (calYearHeaderHeightFlag && r.Name.Equals("CalendarYearHeaderHeight"))
                                                                                                                                                calYearHeaderHeightFlag = false;
                                                                                                                                            else
                                                                                                                                                if (calYearHeaderStyleFlag && r.Name.Equals("CalendarYearHeaderStyle"))
                                                                                                                                                    calYearHeaderStyleFlag = false;
                                                                                                                                                else
                                                                                                                                                    if (calMonthHeaderDockFlag && r.Name.Equals("CalendarMonthHeaderDock"))
                                                                                                                                                        calMonthHeaderDockFlag = false;
                                                                                                                                                    else
                                                                                                                                                        if (calMonthHeaderHeightFlag && r.Name.Equals("CalendarMonthHeaderHeight"))
                                                                                                                                                            calMonthHeaderHeightFlag = false;
                                                                                                                                                        else
                                                                                                                                                            if (calMonthHeaderStyleFlag && r.Name.Equals("CalendarMonthHeaderStyle"))
                                                                                                                                                                calMonthHeaderStyleFlag = false;
                                                                                                                                                            else
                                                                                                                                                                if (calSurroundingDaysColorFlag && r.Name.Equals("CalendarSurroundingDaysColor"))
                                                                                                                                                                    calSurroundingDaysColorFlag = false;
                                                                                                                                                                else
                                                                                                                                                                    if (calShowSurroundingDaysFlag && r.Name.Equals("CalendarShowSurroundingDays"))
                                                                                                                                                                        calShowSurroundingDaysFlag = false;
                                                                                                                                                                    else
                                                                                                                                                                        if (calSingleLineHeaderFlag && r.Name.Equals("CalendarSingleLineHeader"))
                                                                                                                                                                            calSingleLineHeaderFlag = false;
                                                                                                                                                                        else if (dateNowFlg && r.Name.Equals("dateNow"))
                                                                                                                                                                            dateNowFlg = false;
                                                                                                                                                                        else if (dateDefaultFlg && r.Name.Equals("DateDefault"))
                                                                                                                                                                            dateDefaultFlg = false;
                                                                                                                                                                        else if (timedefflg && r.Name.Equals("TimeDefault"))
                                                                                                                                                                            timedefflg = false;
                                                                                                                                                                        else if (editorVflg && r.Name.Equals("EditorValue"))
                                                                                                                                                                            editorVflg = false;
                                                                                                                                                                        else if (r.Name.Equals("SimpleEdit"))
                                                                                                                                                                            simpleEdit = false;


                        break;
                }
            }

            // After all elements are read, the formatter is rebuilt from the loaded state, in the
            // same order as the deserialization constructor.
            this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
            ((MaskFormatter)this._subEdit).RegionSettings.Calendar = this._pdtfi.Calendar;

            SetRegionalSettingsArrays();

            ((MaskFormatter)this._subEdit).RegionSettings.AMDesignator = GetAMStringDesignator();
            ((MaskFormatter)this._subEdit).RegionSettings.DateSeparator = GetDateSeparatorString();
            ((MaskFormatter)this._subEdit).RegionSettings.DayNames = GetDayNames();
            ((MaskFormatter)this._subEdit).RegionSettings.MonthNames = GetMonthNames();
            ((MaskFormatter)this._subEdit).RegionSettings.PMDesignator = GetPMStringDesignator();
            ((MaskFormatter)this._subEdit).RegionSettings.AbbreviatedDayNames = GetShortDayNames();
            ((MaskFormatter)this._subEdit).RegionSettings.AbbreviatedMonthNames = GetShortMonthNames();
            ((MaskFormatter)this._subEdit).RegionSettings.TimeSeparator = GetTimeSeparatorString();
            this._editorType = EnumeratedType.Integer;
            SetNewFormat();

            return true;
        }
        #endregion

        /// <summary>
        /// The parent regional settings hold the names from the cell's format info. The formatter
        /// falls back to them wherever the cell's own names are unset.
        /// </summary>
        private void SetRegionalSettingsArrays()
        {
            // getting formatted names from the culture provided
            if (((MaskFormatter)this._subEdit).RegionSettings is RegionalSettings)
            {
                // A copy of the current culture carries this cell's format info, so the parent
                // settings use the cell's calendar.
                System.Globalization.CultureInfo cInfo = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
                cInfo.DateTimeFormat = this._pdtfi;
                ((RegionalSettings)((MaskFormatter)this._subEdit).RegionSettings).ParentRegionSettings = new RegionalSettings(cInfo);
                ((RegionalSettings)((MaskFormatter)this._subEdit).RegionSettings).ParentRegionSettings.DayNames = this._pdtfi.DayNames;
                ((RegionalSettings)((MaskFormatter)this._subEdit).RegionSettings).ParentRegionSettings.AbbreviatedDayNames = this._pdtfi.AbbreviatedDayNames;
                ((RegionalSettings)((MaskFormatter)this._subEdit).RegionSettings).ParentRegionSettings.MonthNames = this._pdtfi.MonthNames;
                ((RegionalSettings)((MaskFormatter)this._subEdit).RegionSettings).ParentRegionSettings.AbbreviatedMonthNames = this._pdtfi.AbbreviatedMonthNames;
            }
        }

        /// <summary>
        /// Determines if the value is valid for this cell type.
        /// </summary>
        /// <param name="value">The value to be checked that to comply with the MaximumDate and the MinimumDate properties.</param>
        /// <returns>True if the specified value is valid, false otherwise.</returns>
        public override bool IsValid(object value)
        {
            // The check is by reference, so only the marker object counts as incomplete. A string
            // that merely has the same text is not.
            if (value == DateTimeCellType.IncompleteValue)
            {
                return false;
            }

            // Null, DBNull and the empty string all mean an empty cell, and an empty cell is
            // always valid.
            if (value == null || value == DBNull.Value || (value is string && ((string)value).Length == 0))
                return true;

            DateTime d;
            try
            {
                // we need to parse the value to check if it is a valid date and not one that should be stored as a double.
                DateTime dt;
                // An exact parse with the current format is tried first. This keeps a formatted
                // date string from being read as a serial number.
                if (value is string && DateTime.TryParseExact((string)value, GetFormatString(), CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
                {
                    d = dt;
                }
                else
                {
                    d = FarPoint.CalcEngine.CalcConvert.ToDateTime(value);
                }
            }
            catch
            {
                try
                {
                    // In simple-edit mode a number is never accepted as an OADate serial. The
                    // throw jumps to the Japanese fallback below.
                    if (this.SimpleEdit)    // if dt contains more than 290308 year, OADate is negative.
                    {                       // for keeping compatibility, this code will make exception. 
                        throw new System.ArgumentException();
                    }
                    // A numeric value is read as an OLE Automation date: days since 1899-12-30, so
                    // 36526 is 2000-01-01.
                    d = System.DateTime.FromOADate(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                }
                catch
                {
                    // Incomplete value parse with Japanese culture valid but unable to
                    // parse the value using CalConvert.ToDateTime() in try block and 
                    // FromOADate() also return false as value is a non-OADateTime type value.
                    // So this block is added for inclomplete value casted to Japanese 
                    // culture year(6 is for a.d.), see CalendarHelper.cs.
                    if (this.Calendar is System.Globalization.JapaneseCalendar && value is string)
                    {
                        // The extended Japanese format info is a last attempt for era-style text
                        // that the other parses reject.
                        DateTimeFormatInfo dtfiEx = CalendarHelper.DateTimeFormatInfoEx;
                        DateTime tempDate;
                        Object retDate = null;
                        if (DateTime.TryParse(value.ToString(), dtfiEx, DateTimeStyles.None, out tempDate))
                        {
                            retDate = tempDate;
                        }

                        if (retDate is DateTime)
                        {
                            d = (DateTime)retDate;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // Both limits are inclusive and compare the full date and time. With the default
            // limits, any DateTime passes.
            if (_dateMin <= d && d <= _dateMax)
                return true;
            return false;
        }
        /// <summary>
        /// Gets or sets a value specifying the Calendar type the current cell type is to use.
        /// </summary>
        /// <remarks>Use the Calendar property to change the calendar the cell editor uses to parse values. The calendar also determines the range of values the cell will accept based upon its  <see cref="Calendar.MinSupportedDateTime" /> and <see cref="Calendar.MaxSupportedDateTime" /> properties.</remarks>
        /// <value>A <see cref="Calendar" /> object that represents the calendar the cell editor is to use when parsing values.</value>
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.Calendar")]
        [RefreshProperties(RefreshProperties.All)]
        [System.ComponentModel.TypeConverter(typeof(CalendarTypeConverter))]
        public System.Globalization.Calendar Calendar
        {
            get
            {
                return this._pdtfi.Calendar;
            }
            set
            {
                // A null calendar throws ArgumentNullException.
                if (value == null)
                    throw new ArgumentNullException("value");

                // Assigning a calendar of the same kind does nothing. For Gregorian calendars the
                // CalendarType must also match. This avoids rebuilding the formatter for no
                // change.
                if (value is System.Globalization.GregorianCalendar && this._pdtfi.Calendar is System.Globalization.GregorianCalendar)
                {
                    if (((System.Globalization.GregorianCalendar)value).CalendarType.Equals(((System.Globalization.GregorianCalendar)this._pdtfi.Calendar).CalendarType))
                        return;
                }
                else
                {
                    if (this._pdtfi.Calendar.GetType().Equals(value.GetType()))
                        return;
                }

                // Check value set is one of the optional calendars supported by a culture.
                bool isAvailableCalendar = false;
                // A calendar not listed among the current culture's optional calendars is ignored
                // without any error, so this property can silently keep its old value.
                foreach (System.Globalization.Calendar c in System.Globalization.CultureInfo.CurrentCulture.OptionalCalendars)
                {
                    if (c.GetType().Equals(value.GetType()))
                    {
                        isAvailableCalendar = true;
                        break;
                    }
                }
                if (!isAvailableCalendar)
                {
                    return;
                }

                this._pdtfi.Calendar = value;
                // The Japanese calendar gets no TwoDigitYearMax from here, because the
                // TwoDigitYearMax setter also skips Japanese and Taiwan calendars.
                if (!(value is System.Globalization.JapaneseCalendar))
                {
                    // The value carried over is the one read from the new calendar, through the
                    // getter. It is not the old calendar's setting.
                    this._pdtfi.Calendar.TwoDigitYearMax = this.TwoDigitYearMax;
                }
                // SetNewFormat runs before the regional settings are given the calendar, so
                // patterns come from the updated format info.
                SetNewFormat();
                ((MaskFormatter)this._subEdit).RegionSettings.Calendar = value;
                SetRegionalSettingsArrays();
            }
        }

        /// <summary>
        /// Gets or sets the maximum year value, based on the calendar, that can be entered for a 2-digit year.
        /// </summary>
        /// <remarks>
        /// <para>You can use the TwoDigitYearMax property to set the 100-year span for this calendar that the cell is to use when expanding two-digit year numbers into four-digit year numbers through the <see cref="DateTime.ToString()" /> method.</para>
        /// <para>This property is ignored for the <see cref="JapaneseCalendar" /> and <see cref="TaiwanCalendar" /> classes, with TwoDigitYearMax always set to 99, and any attempts to set it to a different value throws an ArgumentException exception.</para>
        /// <para>For all other <b>Calendar</b> classes, the valid range of values is 99 to <see cref="GregorianCalendar.MaxSupportedDateTime" />.</para>
        /// </remarks>
        [FarPoint.Win.Spread.FpDescription("DateTimeCellType.TwoDigitYearMax")]
        public int TwoDigitYearMax
        {
            get
            {
                return this._pdtfi.Calendar.TwoDigitYearMax;
            }
            set
            {
                // Japanese and Taiwan calendars are skipped without any error, so the assignment
                // has no effect.
                if (this._pdtfi.Calendar is System.Globalization.JapaneseCalendar || this._pdtfi.Calendar is System.Globalization.TaiwanCalendar)
                {
                    return;
                }
                if ((this._pdtfi.Calendar is System.Globalization.GregorianCalendar) || this._pdtfi.Calendar is System.Globalization.KoreanCalendar
                    || this._pdtfi.Calendar is System.Globalization.JulianCalendar)
                {
                    // Gregorian, Korean and Julian calendars accept 100 to 9999. Other calendars,
                    // apart from Hijri and Hebrew, have no range check here.
                    if (value < 100 || value > 9999)
                    {
                        throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.GregorianCalendar.ValueOutOfRange"));
                    }
                }
                if (this._pdtfi.Calendar is System.Globalization.HijriCalendar)
                {
                    if (value < 100 || value > 9666)
                    {
                        throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.HijriCalendar.ValueOutOfRange"));
                    }
                }
                if (this._pdtfi.Calendar is System.Globalization.HebrewCalendar)
                {
                    // The Hebrew calendar accepts 5343 to 6000. Values outside this range throw
                    // before the calendar is changed.
                    if (value < 5343 || value > 6000)
                    {
                        throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.HebrewCalendar.ValueOutOfRange"));
                    }
                }
                // The format info and the mask's regional settings both get the value, so display
                // and parsing agree.
                this._pdtfi.Calendar.TwoDigitYearMax = value;
                if (this._subEdit == null)
                {
                    this._subEdit = new FarPoint.Win.SuperEdit.MaskFormatter(_type, _fmtString);
                }
                ((MaskFormatter)this._subEdit).RegionSettings.TwoDigitYearMax = value;
                if (this._editor != null)
                {
                    this._editor.Formatter = this._subEdit;

                    if (this._editor.Value != null && this._editor.Visible)
                    {
                        //fixed spr#325
                        //will not clear text when set textnull.
                        if ((!(this._editor.Value is string)) || ((this._editor.Value).ToString().Length != 0))
                        {
                            this._editor.ApplyMaskValue(FarPoint.CalcEngine.CalcConvert.ToDateTime(this._editor.Value));
                        }
                    }
                }
            }
        }
        private bool ShouldSerializeTwoDigitYearMax()
        {
            // The comparison is with the thread culture's calendar, which may be of a different
            // kind than this cell's calendar.
            System.Globalization.Calendar c = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.Calendar;
            return !(this._pdtfi.Calendar.TwoDigitYearMax == c.TwoDigitYearMax);
        }

        /// <summary>
        /// Determines whether the specified control can be re-used by this dom cell type when the cell needs the editor control. 
        /// </summary>
        /// <param name="control">The control to test for re-use.</param>
        /// <returns>True if the control can be re-used; false otherwise. </returns>
        public bool IsReusable(Control control)
        {
            // Only a GeneralEditor can be reused, because that is the only control type this cell
            // type sets up.
            return (control is FarPoint.Win.Spread.GeneralEditor);
        }

        /// <summary>
        /// Initializes a control of type GeneralEditor to work with this cell type.
        /// </summary>
        /// <param name="control">Existing control or null to create control in area.</param>
        /// <param name="appearance">Appearance to use for control.</param>
        /// <param name="zoomFactor">Zooom.</param>
        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            // The sub-editor has to exist before the base sets up the reused control, just as it
            // does when a new editor control is created.
            this.CellRenderer_AutoSetControlSettings(appearance);
            base.InitializeEditorControl(control, appearance, zoomFactor);
        }

        /// <summary>
        /// Gets an editor control, re-using an existing one where possible.
        /// </summary>
        /// <param name="parent">The parent control.</param>
        /// <param name="appearance">Appearance to use for control.</param>
        /// <param name="zoomFactor">Zoom.</param>
        /// <returns>The editor control.</returns>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return this.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        /// <summary>
        /// Value when incomplete value is entered to the control
        /// </summary>
        public static readonly object IncompleteValue = "IncompleteValue";
    }
}
