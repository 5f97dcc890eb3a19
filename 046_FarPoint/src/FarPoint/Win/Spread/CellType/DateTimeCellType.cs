/*
 * Provides a spreadsheet cell type for date and time values. It holds the display and input
 * settings: the format choice, custom day and month names, separators, AM/PM designators, date and
 * time limits, and the calendar. It pushes these into a MaskFormatter that the edit control uses,
 * and it builds a calendar or clock sub-editor when one is first needed. SetNewFormat is the
 * central step: most setters change a field, then update or rebuild the formatter and, when an
 * editor shows a non-empty value, redraw its mask. Binary serialization, XML serialization, the
 * copy constructor and Clone each load the fields and then rebuild the formatter's regional
 * settings in the same order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.SuperEdit;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.PluginCalendar.WinForms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Defines date and time value attributes and abilities that can be applied to a cell, column, row, or sheet object such as date or time formats, a date and/or time editor, and a calendar control.
    /// </summary>
    /// <remarks>Use the <b>DateTimeCellType</b> object to allow an end user to choose and edit date and time values in a cell through a calendar control (if available) or by typing the value.</remarks>
    [
    Serializable,
    FpDescription("DateTimeCellType"),
    System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.DateTimeCellTypeCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
    ]
    public class DateTimeCellType : EditBaseCellType, ISerializable, IDateTimeCellType, IReuseEditorControl2, IReuseEditorControl
    {
        /// <summary>
        /// Hands internal callers this instance's own DateTimeFormatInfo object, the same one that
        /// Format, IsValid, the name getters and the sub-editor constructors read. A change made
        /// through it therefore alters this cell type's parsing, naming and calendar at once,
        /// without any SetNewFormat call.
        /// </summary>
        internal DateTimeFormatInfo DateTimeFormatInfo
        { 
            get { return formatInfo; }
        }

        /// <summary>
        /// Gives the effective default used when editing starts on an empty cell. While
        /// useCurrentDate is true, each read rebuilds the date part from DateTime.Now and takes
        /// only the time of day from defaultDateTime. For example, a stored value whose time is
        /// 08:30 reads back as today at 08:30 on any day it is read. The setter stores the whole
        /// value and leaves useCurrentDate alone, so a later read may still swap the stored date
        /// for today's.
        /// </summary>
        private DateTime dateDefault
        {
            get
            {
                if (useCurrentDate)
                {
                    return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, defaultDateTime.Hour, defaultDateTime.Minute, defaultDateTime.Second, defaultDateTime.Millisecond);
                }
                return defaultDateTime;
            }
            set
            {
                defaultDateTime = value;
            }
        }

        /// <summary>
        /// Formats the object value according to the state of the <see cref="T:FarPoint.Win.Spread.CellType.DateTimeCellType" />.
        /// </summary>
        /// <param name="obj">The value object to format.</param>
        /// <returns>A formatted string.</returns>
        public override string Format(object obj)
        {
            // A string is tried as a date before base formatting, so text stored in the cell is
            // shown with the cell's pattern rather than verbatim. Only a non-empty string is
            // parsed; non-strings and the empty string go to base.Format unchanged.
            if (obj is string)
            {
                string value = (string)obj;
                if (value.Length > 0)
                {
                    // A clone of the current culture is writable, so this instance's formatInfo
                    // (calendar, names and patterns) can be attached for parsing without touching
                    // the thread's own culture object.
                    CultureInfo info = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                    info.DateTimeFormat = formatInfo;
                    DateTime result;
                    // First attempt is a lenient parse that uses the attached formatInfo. Each
                    // later attempt runs only if every earlier one failed, and the first success
                    // replaces obj with the parsed DateTime.
                    if (DateTime.TryParse(value, info, DateTimeStyles.None, out result))
                    {
                        obj = result;
                    }
                    else if (DateTime.TryParseExact(value, GetFormatString(), info, DateTimeStyles.None, out result))
                    {
                        obj = result;
                    }
                    else if (formatInfo.Calendar is System.Globalization.JapaneseCalendar)
                    {
                        DateTimeFormatInfo dateTimeFormat = Win.SuperEdit.CalendarHelper.DateTimeFormatInfoEx;
                        if (DateTime.TryParse(value, dateTimeFormat, DateTimeStyles.None, out result))
                        {
                            obj = result;
                        }
                    }
                }
            }
            // base.Format receives either the DateTime found above or the untouched original
            // value.
            return base.Format(obj);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current object.
        /// </summary>
        /// <returns>A new object that is a copy of this object.</returns>
        public override object Clone()
        {
            // Deep-copies the parts the copy must not share with this instance: the background
            // picture, the DateTimeFormatInfo, the calendar and the mask formatter. Everything
            // else is left as base.Clone produced it.
            DateTimeCellType dateTimeCellType = (DateTimeCellType)base.Clone();
            // base.Clone can hand back this very object. In that case there is nothing separate to
            // deep-copy, and the method returns it unchanged.
            if (dateTimeCellType == this)
            {
                return this;
            }
            // The picture is cloned only when one is set; a null background stays null on the
            // copy.
            if (BackgroundImage != null)
            {
                dateTimeCellType.BackgroundImage = (Picture)BackgroundImage.Clone();
            }
           
            // Cloning the format info keeps later calendar or name changes on the copy from
            // flowing back into this instance.
            dateTimeCellType.formatInfo = (DateTimeFormatInfo)formatInfo.Clone();
            // A new calendar object is made and assigned through the Calendar property. That
            // setter returns without change when the copy already holds a calendar of the same
            // type (and, for Gregorian, the same CalendarType). It also ignores any type that is
            // not among the current culture's optional calendars.
            if (formatInfo.Calendar is System.Globalization.GregorianCalendar)
            {
                // A Gregorian calendar carries a GregorianCalendarTypes value, such as Localized
                // or USEnglish, which a parameterless constructor would not restore, so it is
                // passed to the new instance explicitly.
                System.Globalization.GregorianCalendar g = new System.Globalization.GregorianCalendar(((System.Globalization.GregorianCalendar)formatInfo.Calendar).CalendarType);
                dateTimeCellType.Calendar = g;
            }
            else
            {
                Type cal = formatInfo.Calendar.GetType();
                // Every other calendar type is recreated by reflection from its full type name,
                // through its public parameterless constructor, in the assembly that defines the
                // type.
                dateTimeCellType.Calendar = (System.Globalization.Calendar)cal.Assembly.CreateInstance(cal.FullName);
            }

            // The copy gets its own formatter built from this instance's mask type and current
            // pattern, so input state held in this instance's formatter is not shared.
            dateTimeCellType.formatter = new MaskFormatter(maskType, GetNewFormat());

            // Regional settings (separators, designators and names) are cloned from this
            // instance's formatter when it has one. Without one, the copy keeps the defaults of
            // its new formatter.
            if(this.formatter != null)
                dateTimeCellType.formatter.RegionSettings = (IRegionalSettings)this.formatter.RegionSettings.Clone();

            // Points the copied regional settings at the copy's calendar. Otherwise the formatter
            // could keep this instance's calendar while the copy's formatInfo holds another.
            if( dateTimeCellType.formatter.RegionSettings != null )
                dateTimeCellType.formatter.RegionSettings.Calendar = dateTimeCellType.Calendar;

            // SetNewFormat settles the mask type and loads the default, minimum and maximum into
            // the new formatter's input manager. Without this call, the copy's formatter would
            // have no limits.
            dateTimeCellType.SetNewFormat();


            return dateTimeCellType;
        }
        /// <summary>
        /// Used by GetFormatString when DateTimeFormat is UserDefined but no user pattern is
        /// stored, including after UserDefinedFormat has dropped a pattern that failed to apply.
        /// </summary>
        private const string DefaultUserFormat = "MMMM/dd/yyyy hh:mm:ss tt";
        /// <summary>
        /// Starting value in GetFormatString; it is returned unchanged only when dateTimeFormat
        /// matches none of the switch cases.
        /// </summary>
        private const string DefaultDateFormat = "MMMM/dd/yyyy";
        /// <summary>
        /// Separators and AM/PM designators. Null means the value from
        /// RegionalSettings.DefaultSettings is used, and the property setters store null for empty
        /// text, so the Get...String helpers never see an empty override.
        /// </summary>
        private string amString;
        private string pmString;
        private string dateSeparator;
        private string timeSeparator;
        /// <summary>
        /// Pattern passed to the MaskFormatter constructors throughout the class. The
        /// DateTimeFormat setter keeps it in step with the chosen format and sets it to null for
        /// UserDefined, while SetNewFormat reads GetFormatString instead of this field.
        /// </summary>
        private string formatString;
        /// <summary>
        /// Chosen display style. It decides which pattern GetFormatString builds and, through
        /// SetNewFormat, which mask type the formatter gets.
        /// </summary>
        private DateTimeFormat dateTimeFormat;
        /// <summary>
        /// Custom pattern, kept null rather than empty; it affects formatting only while
        /// dateTimeFormat is UserDefined.
        /// </summary>
        private string userFormat;
        /// <summary>
        /// Custom names used for formatting. When set through the properties, each is a fresh array
        /// of 7 (days) or 13 (months) entries, with "" in the unused slots. Null means formatInfo's
        /// names are used.
        /// </summary>
        private string[] customShortDayNames;
        private string[] customShortMonthNames;
        private string[] customDayNames;
        private string[] customMonthNames;
        /// <summary>
        /// Names meant only for the calendar sub-editor, set by SetCalendarText. When non-null,
        /// they are passed to a new sub-editor in place of the merged custom names.
        /// </summary>
        private string[] calendarDayNames;
        private string[] calendarMonthNames;
        private string[] calendarShortDayNames;
        private string[] calendarShortMonthNames;
        /// <summary>
        /// Button captions for the calendar and clock dialogs. The parameterless constructor fills
        /// them from resource strings, and SetCalendarText can replace them.
        /// </summary>
        private string calendarOkText;
        private string calendarCancelText;
        private string calendarTodayText;
        /// <summary>
        /// Per-instance clone of a culture's DateTimeFormatInfo. It owns the calendar, since the
        /// Calendar property reads and writes formatInfo.Calendar, and it supplies fallback names
        /// and date patterns. Every constructor creates it from the culture current at that moment.
        /// </summary>
        private DateTimeFormatInfo formatInfo;
        private string clockNowText;
        /// <summary>
        /// Full limits used by IsValid and by the formatter's input manager. The date and time
        /// parts are set independently: MinimumDate and MaximumDate replace only the date, and
        /// MinimumTime and MaximumTime only the time of day. The defaults allow the whole DateTime
        /// range.
        /// </summary>
        private System.DateTime maxDateTime = DateTime.MaxValue;
        private System.DateTime minDateTime = DateTime.MinValue;
        /// <summary>
        /// Mask type given to newly built formatters. It is updated by the DateTimeFormat setter
        /// and, for user patterns, by SetNewFormat. InitializeSubEditorControlEx reads it to choose
        /// between a calendar and a clock sub-editor.
        /// </summary>
        private MaskType maskType = MaskType.Date;
        /// <summary>
        /// Backing value of dateDefault. The initializer captures the moment of construction, and
        /// the date part is ignored on read while useCurrentDate is true.
        /// </summary>
        private System.DateTime defaultDateTime = System.DateTime.Now;
        /// <summary>
        /// Version written into binary data by GetObjectData. The serialization constructor reads
        /// only the fields a given version carried, so any new field needs a higher number. For
        /// instance, data saved with version 3 holds no default date and no editor value setting.
        /// </summary>
        private const int SaveVersion = 8;
        /// <summary>
        /// Decides how GetEditorValue converts the editor's value: as formatted text, as a
        /// DateTime, or as an OLE Automation date number.
        /// </summary>
        private DateTimeEditorValue editorValue = DateTimeEditorValue.DateTime;
        /// <summary>
        /// Display pattern for the calendar dialog, initially taken from resource strings.
        /// SetCalendarFormat also pushes it to an existing dialog.
        /// </summary>
        private string calendarFormat = global::SpreadResources.ResourceStrings2.GetString("CalendarFormat");
        /// <summary>
        /// Calendar colours start as Color.Empty, which matches the empty DefaultValue declared on
        /// their properties. They are handed unchanged to the sub-editor constructors.
        /// </summary>
        private Color calendarDayBackColor = Color.Empty;
        private Color calendarDayForeColor = Color.Empty;
        private Color calendarWeekdayBackColor = Color.Empty;
        private Color calendarWeekdayForeColor = Color.Empty;
        private Color calendarYearBackColor = Color.Empty;
        private Color calendarYearForeColor = Color.Empty;
        private Color calendarMonthBackColor = Color.Empty;
        private Color calendarMonthForeColor = Color.Empty;
        /// <summary>
        /// Colour for days of neighbouring months, initially the system grey text colour.
        /// </summary>
        private Color surroundingDaysColor = SystemColors.GrayText;
        private Font calendarDayFont;
        private Font calendarWeekdayFont;
        private Font calendarYearFont;
        private Font calendarMonthFont;
        private WeekdayDock calendarWeekdayDock;
        /// <summary>
        /// Header heights start at 0, as their DefaultValue attributes state, and are passed
        /// unchanged to the sub-editor constructors.
        /// </summary>
        private int calendarWeekdayHeaderHeight;
        private HeaderDock calendarYearDock;
        private HeaderDock calendarMonthDock;
        private int calendarYearHeaderHeight;
        private int calendarMonthHeaderHeight;
        private HeaderStyle calendarYearHeaderStyle;
        private HeaderStyle calendarMonthHeaderStyle;
        private bool showSurroundingDays;
        /// <summary>
        /// Simple edit mode changes several paths. SetNewFormat and the DateTimeFormat setter
        /// choose the Simple mask types. Parse and GetEditorValue return raw text or
        /// IncompleteValue. IsValid no longer reads numbers as OLE Automation dates.
        /// </summary>
        private bool simpleEdit;
        private SingleLineHeader singleLineHeader = SingleLineHeader.None;
        /// <summary>
        /// True makes the default date follow today. The DateDefault setter clears it, and the
        /// internal dateNow property exposes it.
        /// </summary>
        private bool useCurrentDate = true;
        /// <summary>
        /// Sentinel returned by Parse and GetEditorValue in simple edit mode for text that fails
        /// IsValid. IsValid compares against it by reference and rejects it first, so this value
        /// never passes validation.
        /// </summary>
        public static readonly object IncompleteValue = "IncompleteValue";
        public DateTimeCellType()
        {
            // Captions come from resource strings, so the buttons follow the resource language
            // until SetCalendarText replaces them.
            calendarOkText = global::SpreadResources.ResourceStrings2.GetString("Calendar.OK");
            calendarCancelText = global::SpreadResources.ResourceStrings2.GetString("Calendar.Cancel");
            calendarTodayText = global::SpreadResources.ResourceStrings2.GetString("Calendar.Today");
            clockNowText = global::SpreadResources.ResourceStrings2.GetString("Clock.Now");
            // formatInfo must exist before GetFormatString runs, because the date formats read
            // their patterns from it.
            formatInfo = (DateTimeFormatInfo)CultureInfo.CurrentCulture.DateTimeFormat.Clone();
            formatString = GetFormatString();
            // The formatter starts with the initializer's Date mask type and the pattern just
            // built. SetNewFormat then aligns the mask type with the format and loads the default
            // and limit values.
            this.formatter = new MaskFormatter(maskType, formatString);
            enumeratedType = EnumeratedType.Custom_Cell_Type;
            this.SetNewFormat();
            dateNow = true;
        }
        /// <summary>
        /// Copy Constructor
        /// </summary>
        public DateTimeCellType(DateTimeCellType c)
        {
            // Copies c field by field instead of calling Clone. Name arrays, fonts and other
            // reference fields are assigned, so the new instance refers to the same array and font
            // objects as c. Only the sub-editor is duplicated, and only when it implements
            // ICloneable.
            StringTrim = c.StringTrim;
            negativeRed = c.negativeRed;
            spinButton = c.spinButton;
            this.TextOrientation = c.TextOrientation;
            TextRotationAngle = c.TextRotationAngle;
            spinWrap = c.spinWrap;
            spinIntegerIncrement = c.spinIntegerIncrement;
            spinDecimalIncrement = c.spinDecimalIncrement;
            BackgroundImage = c.BackgroundImage;
            AcceptsArrowKeys = c.AcceptsArrowKeys;
            enumeratedType = c.enumeratedType;
            if (c.subEditor is ICloneable)
            {
                // A cloned sub-editor is marked as not owned, while InitializeSubEditorControlEx
                // marks the sub-editors it creates as owned.
                base.subEditor = (ISubEditor)((ICloneable)(c.subEditor)).Clone();
                base.ownsSubEditor = false;
            }
            base.useTouchEditor = c.useTouchEditor;
            base.customEditController = c.customEditController;
            ReadOnly = c.ReadOnly;
            Static = c.Static;
            NullDisplay = c.NullDisplay;
            base.overflowChar = c.overflowChar;
            this.AutoCompleteMode = c.AutoCompleteMode;
            this.AutoCompleteSource = c.AutoCompleteSource;
            this.AutoCompleteCustomSource = c.AutoCompleteCustomSource;
            amString = c.amString;
            pmString = c.pmString;
            dateSeparator = c.dateSeparator;
            this.timeSeparator = c.timeSeparator;
            maxDateTime = c.maxDateTime;
            minDateTime = c.minDateTime;
            formatString = c.formatString;
            maskType = c.maskType;
            dateTimeFormat = c.dateTimeFormat;
            userFormat = c.userFormat;
            customShortDayNames = c.customShortDayNames;
            customShortMonthNames = c.customShortMonthNames;
            customDayNames = c.customDayNames;
            customMonthNames = c.customMonthNames;
            calendarDayNames = c.calendarDayNames;
            calendarMonthNames = c.calendarMonthNames;
            calendarShortDayNames = c.calendarShortDayNames;
            calendarShortMonthNames = c.calendarShortMonthNames;
            calendarOkText = c.calendarOkText;
            calendarCancelText = c.calendarCancelText;
            calendarTodayText = c.calendarTodayText;
            // formatInfo is rebuilt from the current culture, not copied from c. Only c's calendar
            // is carried over, so patterns or names changed on c's format info are not part of the
            // copy.
            formatInfo = (DateTimeFormatInfo)CultureInfo.CurrentCulture.DateTimeFormat.Clone();
            formatInfo.Calendar = c.Calendar;
            // This reads c's computed default, which is today's date when c follows the current
            // date. useCurrentDate is copied a few lines later, so in that case the copy also
            // keeps following today.
            dateDefault = c.dateDefault;
            editorValue = c.editorValue;
            clockNowText = c.clockNowText;
            useCurrentDate = c.useCurrentDate;
            calendarFormat = c.calendarFormat;
            calendarDayBackColor = c.calendarDayBackColor;
            calendarDayForeColor = c.calendarDayForeColor;
            calendarDayFont = c.calendarDayFont;
            calendarWeekdayBackColor = c.calendarWeekdayBackColor;
            calendarWeekdayForeColor = c.calendarWeekdayForeColor;
            calendarWeekdayFont = c.calendarWeekdayFont;
            calendarYearBackColor = c.calendarYearBackColor;
            calendarYearForeColor = c.calendarYearForeColor;
            calendarYearFont = c.calendarYearFont;
            calendarMonthBackColor = c.calendarMonthBackColor;
            calendarMonthForeColor = c.calendarMonthForeColor;
            calendarMonthFont = c.calendarMonthFont;
            calendarWeekdayDock = c.calendarWeekdayDock;
            calendarWeekdayHeaderHeight = c.calendarWeekdayHeaderHeight;
            calendarYearDock = c.calendarYearDock;
            this.calendarYearHeaderStyle = c.calendarYearHeaderStyle;
            calendarYearHeaderHeight = c.calendarYearHeaderHeight;
            calendarMonthDock = c.calendarMonthDock;
            this.calendarMonthHeaderStyle = c.calendarMonthHeaderStyle;
            calendarMonthHeaderHeight = c.calendarMonthHeaderHeight;
            showSurroundingDays = c.showSurroundingDays;
            surroundingDaysColor = c.surroundingDaysColor;
            singleLineHeader = c.singleLineHeader;
            simpleEdit = c.simpleEdit;
            base.EnableSubEditor = c.EnableSubEditor;
            base.FocusPosition = c.FocusPosition;
            // The formatter is rebuilt and given the calendar before ApplyParentRegionSettings.
            // Each regional value is then set from this instance's overrides, or from defaults
            // through the Get... helpers. The serialization constructor and Deserialize repeat
            // this same sequence, so a change to it belongs in each of them.
            formatter = new MaskFormatter(maskType, formatString);
            formatter.RegionSettings.Calendar = formatInfo.Calendar;
            ApplyParentRegionSettings();
            formatter.RegionSettings.AMDesignator = GetAMStringDesignator();
            formatter.RegionSettings.DateSeparator = GetDateSeparatorString();
            formatter.RegionSettings.DayNames = this.GetDayNames();
            formatter.RegionSettings.MonthNames = this.GetMonthNames();
            formatter.RegionSettings.PMDesignator = GetPMStringDesignator();
            formatter.RegionSettings.AbbreviatedDayNames = this.GetShortDayNames();
            formatter.RegionSettings.AbbreviatedMonthNames = this.GetShortMonthNames();
            formatter.RegionSettings.TimeSeparator = GetTimeSeparatorString();
            enumeratedType = EnumeratedType.Custom_Cell_Type;
            // SetNewFormat finally aligns the mask type, pattern and limits with the copied
            // DateTimeFormat and SimpleEdit values.
            this.SetNewFormat();
        }
        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        /// <param name="info">The serialization data.</param>
        /// <param name="context">The serialization context.</param>
        protected DateTimeCellType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Fields are read in groups gated by the stored version. Asking SerializationInfo for
            // a key the stream lacks makes the getter throw, which is why each newer group is
            // guarded.
            int saveVersion = info.GetInt32("DateTimeCellType_saveVersion");
            amString = info.GetString("mamstring");
            pmString = info.GetString("mpmstring");
            dateSeparator = info.GetString("mdateseparator");
            timeSeparator = info.GetString("mtimeseparator");
            maxDateTime = info.GetDateTime("dateMax");
            minDateTime = info.GetDateTime("dateMin");
            formatString = info.GetString("fmtString");
            maskType = (MaskType)info.GetValue("datetimeType", typeof(MaskType));
            dateTimeFormat = (DateTimeFormat)info.GetValue("mdatetimeFormat", typeof(DateTimeFormat));
            userFormat = info.GetString("userformatString");
            // Version 1 added the custom and calendar name arrays and the OK and Cancel captions.
            // Older data leaves the captions null, because they are normally filled by the
            // parameterless constructor, which does not run here.
            if (saveVersion >= 1)
            {
                customShortDayNames = (string[])info.GetValue("mshortdays", typeof(string[]));
                customShortMonthNames = (string[])info.GetValue("mshortmonths", typeof(string[]));
                customDayNames = (string[])info.GetValue("mdaynames", typeof(string[]));
                customMonthNames = (string[])info.GetValue("mmonthnames", typeof(string[]));
                calendarDayNames = (string[])info.GetValue("mcaldaynames", typeof(string[]));
                calendarMonthNames = (string[])info.GetValue("mcalmonthnames", typeof(string[]));
                calendarShortDayNames = (string[])info.GetValue("mcalshortdays", typeof(string[]));
                calendarOkText = info.GetString("mcaloktext");
                calendarCancelText = info.GetString("mcalcanceltext");
            }
            // Version 3 added the Today caption; older data leaves it null.
            if (saveVersion >= 3)
            {
                calendarTodayText = info.GetString("mcaltodaytext");
            }

            // formatInfo comes from the culture current at load time. Only the calendar is
            // restored from the data, and data older than version 2 gets a plain Gregorian
            // calendar.
            formatInfo = (DateTimeFormatInfo)CultureInfo.CurrentCulture.DateTimeFormat.Clone();
            if (saveVersion >= 2)
            {
                formatInfo.Calendar = (System.Globalization.Calendar)info.GetValue("mcalendar", typeof(System.Globalization.Calendar));
            }
            else
            {
                formatInfo.Calendar = new System.Globalization.GregorianCalendar();
            }
            // Versions 4 and later carry the default date, the editor value setting and the clock
            // caption. The follow-today flag exists only from version 8, so data from versions 4
            // to 7 keeps the initializer's true, and the loaded date part is replaced by today on
            // read.
            if (saveVersion > 3)
            {
                if (saveVersion > 7)
                {
                    useCurrentDate = info.GetBoolean("dateNow");
                }
                dateDefault = info.GetDateTime("dateDefault");
                editorValue = (DateTimeEditorValue)info.GetValue("meditorvalue", typeof(DateTimeEditorValue));
                // If the clock caption key is absent, GetString throws and the resource caption is
                // used instead.
                try
                {
                    clockNowText = info.GetString("mclknowtext");
                }
                catch // for old version...
                {
                    clockNowText = global::SpreadResources.ResourceStrings2.GetString("Clock.Now");
                }
            }
            // Later versions add, in order: the calendar display pattern (5); calendar colours,
            // fonts, docking, header heights and styles (6); and simple edit (7).
            if (saveVersion > 4)
            {
                calendarFormat = info.GetString("mcalFormat");
            }
            if (saveVersion > 5)
            {
                calendarDayBackColor = (Color)info.GetValue("calDayBackColor", typeof(Color));
                calendarDayForeColor = (Color)info.GetValue("calDayForeColor", typeof(Color));
                calendarDayFont = (Font)info.GetValue("calDayFont", typeof(Font));
                calendarWeekdayBackColor = (Color)info.GetValue("calWeekdayBackColor", typeof(Color));
                calendarWeekdayForeColor = (Color)info.GetValue("calWeekdayForeColor", typeof(Color));
                calendarWeekdayFont = (Font)info.GetValue("calWeekdayFont", typeof(Font));
                calendarYearBackColor = (Color)info.GetValue("calYearBackColor", typeof(Color));
                calendarYearForeColor = (Color)info.GetValue("calYearForeColor", typeof(Color));
                calendarYearFont = (Font)info.GetValue("calYearFont", typeof(Font));
                calendarMonthBackColor = (Color)info.GetValue("calMonthBackColor", typeof(Color));
                calendarMonthForeColor = (Color)info.GetValue("calMonthForeColor", typeof(Color));
                calendarMonthFont = (Font)info.GetValue("calMonthFont", typeof(Font));
                calendarWeekdayDock = (WeekdayDock)info.GetValue("calWeekdayDock", typeof(WeekdayDock));
                calendarWeekdayHeaderHeight = info.GetInt32("calWeekdayHeaderHeight");
                calendarYearDock = (HeaderDock)info.GetValue("calYearDock", typeof(HeaderDock));
                calendarYearHeaderStyle = (HeaderStyle)info.GetValue("calYearHeaderStyle", typeof(HeaderStyle));
                calendarYearHeaderHeight = info.GetInt32("calYearHeaderHeight");
                calendarMonthDock = (HeaderDock)info.GetValue("calMonthDock", typeof(HeaderDock));
                calendarMonthHeaderStyle = (HeaderStyle)info.GetValue("calMonthHeaderStyle", typeof(HeaderStyle));
                calendarMonthHeaderHeight = info.GetInt32("calMonthHeaderHeight");
                showSurroundingDays = info.GetBoolean("calShowSurroundingDays");
                surroundingDaysColor = (Color)info.GetValue("calSurroundingDaysColor", typeof(Color));
                singleLineHeader = (SingleLineHeader)info.GetValue("calSingleLineHeader", typeof(SingleLineHeader));
            }
            if (saveVersion > 6)
            {
                simpleEdit = info.GetBoolean("simpleEdit");
            }
            // After the fields are loaded, the formatter is rebuilt with the same calls and in the
            // same order as in the copy constructor.
            formatter = new MaskFormatter(maskType, formatString);
            formatter.RegionSettings.Calendar = formatInfo.Calendar;
            ApplyParentRegionSettings();
            formatter.RegionSettings.AMDesignator = GetAMStringDesignator();
            formatter.RegionSettings.DateSeparator = GetDateSeparatorString();
            formatter.RegionSettings.DayNames = this.GetDayNames();
            formatter.RegionSettings.MonthNames = this.GetMonthNames();
            formatter.RegionSettings.PMDesignator = GetPMStringDesignator();
            formatter.RegionSettings.AbbreviatedDayNames = this.GetShortDayNames();
            formatter.RegionSettings.AbbreviatedMonthNames = this.GetShortMonthNames();
            formatter.RegionSettings.TimeSeparator = GetTimeSeparatorString();
            enumeratedType = EnumeratedType.Custom_Cell_Type;
            this.SetNewFormat();
        }
        /// <summary>
        /// Populates the serialization data with the data of this cell type.
        /// </summary>
        /// <param name="info">The serialization data.</param>
        /// <param name="context">The serialization context.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Always writes every field under the current SaveVersion, so each key here must match
            // the key the serialization constructor reads for that version.
            base.GetObjectData(info, context);
            info.AddValue("DateTimeCellType_saveVersion", SaveVersion);
            info.AddValue("mamstring", amString);
            info.AddValue("mpmstring", pmString);
            info.AddValue("mdateseparator", dateSeparator);
            info.AddValue("mtimeseparator", timeSeparator);
            info.AddValue("dateMax", maxDateTime);
            info.AddValue("dateMin", minDateTime);
            info.AddValue("fmtString", formatString);
            info.AddValue("datetimeType", maskType);
            info.AddValue("mdatetimeFormat", dateTimeFormat);
            info.AddValue("userformatString", userFormat);
            info.AddValue("mshortdays", customShortDayNames);
            info.AddValue("mshortmonths", customShortMonthNames);
            info.AddValue("mdaynames", customDayNames);
            info.AddValue("mmonthnames", customMonthNames);
            info.AddValue("mcaldaynames", calendarDayNames);
            info.AddValue("mcalmonthnames", calendarMonthNames);
            info.AddValue("mcalshortdays", calendarShortDayNames);
            info.AddValue("mcaloktext", calendarOkText);
            info.AddValue("mcalcanceltext", calendarCancelText);
            info.AddValue("mcalendar", formatInfo.Calendar);
            info.AddValue("mcaltodaytext", calendarTodayText);
            info.AddValue("dateNow", useCurrentDate);
            // dateDefault is written as its computed value. With useCurrentDate set, the saved
            // date is the day of saving, and it is replaced by today again on load.
            info.AddValue("dateDefault", dateDefault);
            info.AddValue("meditorvalue", editorValue);
            info.AddValue("mclknowtext", clockNowText);
            info.AddValue("mcalFormat", calendarFormat);
            info.AddValue("calDayBackColor", calendarDayBackColor);
            info.AddValue("calDayForeColor", calendarDayForeColor);
            info.AddValue("calDayFont", calendarDayFont);
            info.AddValue("calWeekdayBackColor", calendarWeekdayBackColor);
            info.AddValue("calWeekdayForeColor", calendarWeekdayForeColor);
            info.AddValue("calWeekdayFont", calendarWeekdayFont);
            info.AddValue("calYearBackColor", calendarYearBackColor);
            info.AddValue("calYearForeColor", calendarYearForeColor);
            info.AddValue("calYearFont", calendarYearFont);
            info.AddValue("calMonthBackColor", calendarMonthBackColor);
            info.AddValue("calMonthForeColor", calendarMonthForeColor);
            info.AddValue("calMonthFont", calendarMonthFont);
            info.AddValue("calWeekdayDock", calendarWeekdayDock);
            info.AddValue("calWeekdayHeaderHeight", calendarWeekdayHeaderHeight);
            info.AddValue("calYearDock", calendarYearDock);
            info.AddValue("calYearHeaderStyle", calendarYearHeaderStyle);
            info.AddValue("calYearHeaderHeight", calendarYearHeaderHeight);
            info.AddValue("calMonthDock", calendarMonthDock);
            info.AddValue("calMonthHeaderStyle", calendarMonthHeaderStyle);
            info.AddValue("calMonthHeaderHeight", calendarMonthHeaderHeight);
            info.AddValue("calShowSurroundingDays", showSurroundingDays);
            info.AddValue("calSurroundingDaysColor", surroundingDaysColor);
            info.AddValue("calSingleLineHeader", singleLineHeader);
            info.AddValue("simpleEdit", simpleEdit);
        }
        /// <overload>
        /// <summary>
        /// Gets the preferred size for a cell in the specified row using the specified item as the current cell.
        /// </summary>
        /// </overload>
        /// <param name="g">A <see cref="T:System.Drawing.Graphics" /> for performing a manual layout routine.</param>
        /// <param name="size">The current size of the cell.</param>
        /// <param name="appearance">The cell appearance.</param>
        /// <param name="value">The cell value.</param>
        /// <param name="zoomFactor">The current scaling factor.</param>
        /// <remarks>Differs from the <see cref="M:System.Windows.Forms.Control.GetPreferredSize(System.Drawing.Size)" /> method by allowing the object to be aware of the Graphics, value, and zoomfactor.</remarks>
        /// <returns>A <see cref="T:System.Drawing.Size" />. Returns this control’s preferred size, which is always the size necessary to display the control’s entire contents. Users can override this method to provide additional layout support for custom cell types.</returns>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Graphics g, System.Drawing.Size size, Appearance appearance, object value, float zoomFactor)
        {
            // With a visible spin button, the base measurement is taken on a width reduced by one
            // scroll-bar width, and the same amount is added back afterwards. The width is scaled
            // by zoom and converted from the current DPI to 96. For example, a reported width of
            // 17, zoom 1.5 and a DPI of 144 give 17 × 1.5 × 96 / 144 = 17 pixels.
            if (SpinButton && !useTouchEditor && appearance.DrawSecondaryButton)
            {
                size.Width = size.Width - (int)(SystemInformation.VerticalScrollBarWidth * zoomFactor * 96 / DPISupporting.DPIUtils.CurrentDPI.Width);
            }
            System.Drawing.Size preferredSize = base.GetPreferredSize(g, size, appearance, value, zoomFactor);
            if (SpinButton && !useTouchEditor && appearance.DrawSecondaryButton)
            {
                // Adding back the same width makes the preferred size include room for the button
                // beside the measured content.
                preferredSize.Width = preferredSize.Width + (int)(SystemInformation.VerticalScrollBarWidth * zoomFactor * 96 / DPISupporting.DPIUtils.CurrentDPI.Width);
            }
            return preferredSize;
        }
        /// <summary>
        /// Gets the editor to display in edit mode.
        /// </summary>
        /// <param name="appearance">The cell appearance.</param>
        /// <param name="zoomFactor">The current scaling factor.</param>
        /// <remarks>This returns the <see cref="T:FarPoint.Win.Spread.CellType.GeneralEditor" /> including any associated or chained objects for editing in the cell.</remarks>
        /// <returns>A <see cref="T:System.Windows.Forms.Control" />. In this case, the <see cref="T:FarPoint.Win.Spread.CellType.GeneralEditor" /> is returned.</returns>
        public override System.Windows.Forms.Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // The sub-editor is prepared before the base class returns the editor control.
            InitializeSubEditorControlEx(appearance);
            return base.GetEditorControl(appearance, zoomFactor);
        }
        private void InitializeSubEditorControlEx(Appearance appearance)
        {
            // maxDateCompare ends at zero, which blocks the calendar sub-editor, when MaximumDate
            // equals the earliest DateTime. Otherwise it is recomputed by comparing
            // DateTime.MaxValue with the calendar minimum from GetCalendarMinimumDate.
            int maxDateCompare = DateTime.Compare(DateTime.MinValue, MaximumDate);
            if (maxDateCompare != 0)
            {
                maxDateCompare = DateTime.Compare(DateTime.MaxValue, GetCalendarMinimumDate());
            }
            
            // A calendar sub-editor is created only when none exists, sub-editors are enabled, the
            // mask is not the plain Time type, and maxDateCompare is non-zero. An existing
            // sub-editor is kept as it is, so the names and colours below apply only at creation.
            if (subEditor == null && EnableSubEditor && maskType != MaskType.Time && maxDateCompare != 0)
            {
                string[] fullDayNames = null;
                string[] shortDayNames = null;
                string[] fullMonthNames = null;
                string[] shortMonthNames = null;
                ownsSubEditor = true;

                int index;
                // Custom name arrays are merged with formatInfo: a null or empty custom entry
                // takes the culture name at the same index. For example, custom day names of {"",
                // "Lun", "", ...} yield the culture's Sunday name, "Lun", the culture's Tuesday
                // name, and so on. The loops assume exactly 7 or 13 entries, which the property
                // setters allocate. A null custom array leaves the local null.
                if (customDayNames != null)
                {
                    fullDayNames = new string[7];
                    for (index = 0; index < 7; index++)
                    {
                        if (customDayNames[index] == null || customDayNames[index].Length == 0)
                        {
                            fullDayNames[index] = formatInfo.DayNames[index];
                        }
                        else
                        {
                            fullDayNames[index] = customDayNames[index];
                        }
                    }
                }
                if (customShortDayNames != null)
                {
                    shortDayNames = new string[7];
                    for (index = 0; index < 7; index++)
                    {
                        if (customShortDayNames[index] == null || customShortDayNames[index].Length == 0)
                        {
                            shortDayNames[index] = formatInfo.AbbreviatedDayNames[index];
                        }
                        else
                        {
                            shortDayNames[index] = customShortDayNames[index];
                        }
                    }
                }
                if (customMonthNames != null)
                {
                    // Month arrays have 13 slots, like DateTimeFormatInfo.MonthNames, whose last
                    // entry serves calendars with thirteen months.
                    fullMonthNames = new string[13];
                    for (index = 0; index < 13; index++)
                    {
                        if (customMonthNames[index] == null || customMonthNames[index].Length == 0)
                        {
                            fullMonthNames[index] = formatInfo.MonthNames[index];
                        }
                        else
                        {
                            fullMonthNames[index] = customMonthNames[index];
                        }
                    }
                }
                if (customShortMonthNames != null)
                {
                    shortMonthNames = new string[13];
                    for (index = 0; index < 13; index++)
                    {
                        if (customShortMonthNames[index] == null || customShortMonthNames[index].Length == 0)
                        {
                            shortMonthNames[index] = formatInfo.AbbreviatedMonthNames[index];
                        }
                        else
                        {
                            shortMonthNames[index] = customShortMonthNames[index];
                        }
                    }
                }

                // The touch editor and the dialog get the same appearance arguments. The dialog
                // also gets the OK, Cancel and Today captions and the calendar display pattern.
                // Calendar-only names from SetCalendarText take precedence over the merged custom
                // names when they are set. A touch drop-down scale of 0 is treated as 1.
                if (useTouchEditor)
                {
                    subEditor = new global::CalendarEditor(calendarDayNames == null ? fullDayNames : calendarDayNames, calendarMonthNames == null ? fullMonthNames : calendarMonthNames, calendarShortDayNames == null ? shortDayNames : calendarShortDayNames, calendarShortMonthNames == null ? shortMonthNames : calendarShortMonthNames, formatInfo, appearance.VisualStyles, dateDefault, calendarDayBackColor, calendarDayForeColor, calendarDayFont, calendarWeekdayDock, calendarWeekdayHeaderHeight, calendarWeekdayBackColor, calendarWeekdayForeColor, calendarWeekdayFont, calendarYearDock, calendarYearHeaderHeight, calendarYearHeaderStyle, calendarYearBackColor, calendarYearForeColor, calendarYearFont, calendarMonthDock, calendarMonthHeaderHeight, calendarMonthHeaderStyle, calendarMonthBackColor, calendarMonthForeColor, calendarMonthFont, showSurroundingDays, surroundingDaysColor, singleLineHeader);
                    (subEditor as global::CalendarEditor).TouchDropDownScale = appearance.TouchDropDownScale == 0f ? 1f : appearance.TouchDropDownScale;
                }
                else
                    subEditor = new global::CalendarDialog(calendarDayNames == null ? fullDayNames : calendarDayNames, calendarMonthNames == null ? fullMonthNames : calendarMonthNames, calendarShortDayNames == null ? shortDayNames : calendarShortDayNames, calendarShortMonthNames == null ? shortMonthNames : calendarShortMonthNames, calendarOkText, calendarCancelText, calendarTodayText, formatInfo, appearance.VisualStyles, calendarFormat, dateDefault, calendarDayBackColor, calendarDayForeColor, calendarDayFont, calendarWeekdayDock, calendarWeekdayHeaderHeight, calendarWeekdayBackColor, calendarWeekdayForeColor, calendarWeekdayFont, calendarYearDock, calendarYearHeaderHeight, calendarYearHeaderStyle, calendarYearBackColor, calendarYearForeColor, calendarYearFont, calendarMonthDock, calendarMonthHeaderHeight, calendarMonthHeaderStyle, calendarMonthBackColor, calendarMonthForeColor, calendarMonthFont, showSurroundingDays, surroundingDaysColor, singleLineHeader);
            }
			// The clock offers seconds whenever the formatter's pattern contains a lowercase s
			// anywhere, so "hh:mm:ss tt" turns seconds on and "hh:mm tt" leaves them off.
			bool showSeconds = false;
            if (formatter.FormatString.IndexOf("s") != -1)
            {
                showSeconds = true;
            }
			// A clock sub-editor is used for the plain Time mask type. It is limited only by the
			// time-of-day parts, MinimumTime and MaximumTime.
			if (subEditor == null && EnableSubEditor && maskType == MaskType.Time)
			{
                ownsSubEditor = true;
                if (useTouchEditor)
                {
                    subEditor = new global::ClockEditor(formatInfo, dateDefault, MaximumTime, MinimumTime);
                    ((global::ClockEditor)subEditor).ShowSeconds = showSeconds;
                }
                else
                {
                    subEditor = new global::TimeDialog(calendarOkText, calendarCancelText, clockNowText, formatInfo, appearance.VisualStyles, dateDefault, MaximumTime, MinimumTime);
                    ((global::TimeDialog)subEditor).SetShowSeconds(showSeconds);
                }
            }
            // Date limits are pushed to a calendar dialog on every call, not just at creation, so
            // MinimumDate or MaximumDate changes made after the dialog exists still reach it.
            // Under the Japanese calendar, the lower limit is clamped by GetCalendarMinimumDate.
            if (subEditor != null && subEditor is global::CalendarDialog)
            {
                ((global::CalendarDialog)subEditor).SetMinDate(GetCalendarMinimumDate());
                ((global::CalendarDialog)subEditor).SetMaxDate(MaximumDate);
            }
            if (formatter == null)
            {
                formatter = new MaskFormatter(maskType, formatString);
            }

            // The touch sub-editor's control is scaled by ScaleDimensionX on both axes each time
            // this runs.
            if (useTouchEditor)
            {
                System.Windows.Forms.Control subEditorControl = subEditor != null ? subEditor.GetSubEditorControl() : null;
                if (subEditorControl != null) subEditorControl.Scale(new SizeF(appearance.ScaleDimensionX, appearance.ScaleDimensionX));
            }
        }
		
        /// <summary>
        /// Gets or sets the attributes that determine if the DateTime CellType operates in “simple mode.”
        /// </summary>
        /// <value>true/false, which is <see langword="true">true</see> if the values are validated as a date when the cell value changes. If the attributes are set, use the mask format string, otherwise use long or short date format based on the setting. Otherwise, validation ends when leaving the cell and the value is not a date. If the <see cref="P:FarPoint.Win.Spread.CellType.DateTimeCellType.SimpleEdit">SimpleEdit</see> property is set to <b>true</b>, the cell type considers all typed values as valid, including ”word dismissal” characters.</value>
        /// <remarks>Word dismissal characters are Space, Carriage Return, Colon (:), Comma (,), Period (.), Semi-colon (;), and Tab, which dismiss the characters typed before up to and including the word dismissal character.</remarks>
        [DefaultValue(false)]
        [FpDescription("DateTimeCellType.SimpleEdit")]
        public bool SimpleEdit
        {
            get { return simpleEdit; }
            set
            {
                // The flag is stored before SetNewFormat, so the Simple or normal mask type is
                // chosen from the new value.
                simpleEdit = value;
                SetNewFormat();
            }
        }

        /// <summary>
        /// Gets or sets the calendar’s background color.
        /// </summary>
        [DefaultValue(typeof(Color), ""),
        FpDescription("DateTimeCellType.CalendarDayBackColor")]
        public Color CalendarDayBackColor
        {
            // The calendar appearance setters only store values. A value reaches a sub-editor
            // through the constructor arguments in InitializeSubEditorControlEx, which builds one
            // only when none exists yet.
            get { return calendarDayBackColor; }
            set { calendarDayBackColor = value; }
        }
        /// <summary>
        /// Gets or sets the <b>ForeColor</b> property of the calendar within the cell. 
        /// </summary>
        [DefaultValue(typeof(Color), ""),
        FpDescription("DateTimeCellType.CalendarDayForeColor")]
        public Color CalendarDayForeColor
        {
            get { return calendarDayForeColor; }
            set { calendarDayForeColor = value; }
        }
        /// <summary>
        /// Gets or sets the font used to display calendar text. 
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.CalendarDayFont"),
        ]
        public Font CalendarDayFont
        {
            // Null means no font was chosen; the value is passed as is to the sub-editor
            // constructors and written by Serialize through the Serializer helpers.
            get { return calendarDayFont; }
            set { calendarDayFont = value; }
        }
        /// <summary>
        /// Gets or sets the weekday area’s background color. 
        /// </summary>
        [DefaultValue(typeof(Color), ""),
        FpDescription("DateTimeCellType.CalendarWeekdayBackColor"),
        ]
        public Color CalendarWeekdayBackColor
        {
            get { return calendarWeekdayBackColor; }
            set { calendarWeekdayBackColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the text in the weekday area. 
        /// </summary>
        [DefaultValue(typeof(Color), ""),
        FpDescription("DateTimeCellType.CalendarWeekdayForeColor"),
        ]
        public Color CalendarWeekdayForeColor
        {
            get { return calendarWeekdayForeColor; }
            set { calendarWeekdayForeColor = value; }
        }
        /// <summary>
        /// Gets or sets the font used by the <see cref="T:FarPoint.Win.Spread.CellType.DateTimeCellType" /> to display text in the weekday header. 
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.CalendarWeekdayFont"),
        ]
        public Font CalendarWeekdayFont
        {
            get { return calendarWeekdayFont; }
            set { calendarWeekdayFont = value; }
        }
        /// <summary>
        /// Gets or sets the background color of the year header area. 
        /// </summary>
        [DefaultValue(typeof(Color), ""),
        FpDescription("DateTimeCellType.CalendarYearBackColor"),
        ]
        public Color CalendarYearBackColor
        {
            get { return calendarYearBackColor; }
            set { calendarYearBackColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the text in the year header area. 
        /// </summary>
        [DefaultValue(typeof(Color), ""),
        FpDescription("DateTimeCellType.CalendarYearForeColor"),
        ]
        public Color CalendarYearForeColor
        {
            get { return calendarYearForeColor; }
            set { calendarYearForeColor = value; }
        }
        /// <summary>
        /// Gets or sets the attributes of the font used to display text in the year header. 
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.CalendarYearFont"),
        ]
        public Font CalendarYearFont
        {
            get { return calendarYearFont; }
            set { calendarYearFont = value; }
        }
        /// <summary>
        /// Gets or sets the background color of the month header area. 
        /// </summary>
        [DefaultValue(typeof(Color), ""),
        FpDescription("DateTimeCellType.CalendarMonthBackColor"),
        ]
        public Color CalendarMonthBackColor
        {
            get { return calendarMonthBackColor; }
            set { calendarMonthBackColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the text in the month header area. 
        /// </summary>
        [DefaultValue(typeof(Color), ""),
        FpDescription("DateTimeCellType.CalendarMonthForeColor"),
        ]
        public Color CalendarMonthForeColor
        {
            get { return calendarMonthForeColor; }
            set { calendarMonthForeColor = value; }
        }
        /// <summary>
        /// Gets or sets the attributes of the font used to display text in the month header. 
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.CalendarMonthFont")]
        public Font CalendarMonthFont
        {
            get { return calendarMonthFont; }
            set { calendarMonthFont = value; }
        }
        /// <summary>
        /// Gets or sets the docked position of the weekday header in the calendar. 
        /// </summary>
        [DefaultValue(WeekdayDock.Top),
        FpDescription("DateTimeCellType.CalendarWeekdayHeaderDock")
        ]
        public WeekdayDock CalendarWeekdayHeaderDock
        {
            get { return calendarWeekdayDock; }
            set { calendarWeekdayDock = value; }
        }
        /// <summary>
        /// Gets or sets the height of the weekday header in pixels. 
        /// </summary>
        [DefaultValue(0),
        FpDescription("DateTimeCellType.CalendarWeekdayHeaderHeight"),
        ]
        public int CalendarWeekdayHeaderHeight
        {
            get { return calendarWeekdayHeaderHeight; }
            set { calendarWeekdayHeaderHeight = value; }
        }
        /// <summary>
        /// Gets or sets the year header’s docked position in the calendar. 
        /// </summary>
        [DefaultValue(HeaderDock.Left),
        FpDescription("DateTimeCellType.CalendarYearHeaderDock")
        ]
        public HeaderDock CalendarYearHeaderDock
        {
            get { return calendarYearDock; }
            set { calendarYearDock = value; }
        }
        /// <summary>
        /// Gets or sets the month header’s docked position in the calendar. 
        /// </summary>
        [DefaultValue(HeaderDock.Left),
        FpDescription("DateTimeCellType.CalendarMonthHeaderDock")
        ]
        public HeaderDock CalendarMonthHeaderDock
        {
            get { return calendarMonthDock; }
            set { calendarMonthDock = value; }
        }
        /// <summary>
        /// Gets or sets the year header’s style.
        /// </summary>
        [DefaultValue(HeaderStyle.Scroll),
        FpDescription("DateTimeCellType.CalendarYearHeaderStyle")
        ]
        public HeaderStyle CalendarYearHeaderStyle
        {
            get { return calendarYearHeaderStyle; }
            set { calendarYearHeaderStyle = value; }
        }
        /// <summary>
        /// Gets or sets the month header’s style.
        /// </summary>
        [DefaultValue(HeaderStyle.Scroll),
        FpDescription("DateTimeCellType.CalendarMonthHeaderStyle"),
        ]
        public HeaderStyle CalendarMonthHeaderStyle
        {
            get { return calendarMonthHeaderStyle; }
            set { calendarMonthHeaderStyle = value; }
        }
        /// <summary>
        /// Gets or sets the height of the year header in pixels.
        /// </summary>
        [DefaultValue(0),
        FpDescription("DateTimeCellType.CalendarYearHeaderHeight"),
        ]
        public int CalendarYearHeaderHeight
        {
            get { return calendarYearHeaderHeight; }
            set { calendarYearHeaderHeight = value; }
        }
        /// <summary>
        /// Gets or sets the height of the month header in pixels.
        /// </summary>
        [DefaultValue(0),
        FpDescription("DateTimeCellType.CalendarMonthHeaderHeight"),
        ]
        public int CalendarMonthHeaderHeight
        {
            get { return calendarMonthHeaderHeight; }
            set { calendarMonthHeaderHeight = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether to display the days for the previous and the next month. 
        /// </summary>
        [DefaultValue(false),
        FpDescription("DateTimeCellType.CalendarShowSurroundingDays"),
        ]
        public bool CalendarShowSurroundingDays
        {
            get { return showSurroundingDays; }
            set { showSurroundingDays = value; }
        }
        /// <summary>
        /// Gets or sets the color of the surrounding days in the calendar.
        /// </summary>
        [FpDescription("DateTimeCellType.CalendarSurroundingDaysColor"),
        ]
        public Color CalendarSurroundingDaysColor
        {
            get { return surroundingDaysColor; }
            set { surroundingDaysColor = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating the single line header setting of the calendar.
        /// </summary>
        [DefaultValue(SingleLineHeader.None),
        FpDescription("DateTimeCellType.CalendarSingleLineHeader"),
        ]
        public SingleLineHeader CalendarSingleLineHeader
        {
            get { return singleLineHeader; }
            set { singleLineHeader = value; }
        }

        /// <summary>
        /// Gets or sets whether the DateTime Cell Type editor 
        /// returns a value as text, DateTime, or date serial number.
        /// </summary>
        /// <value>
        /// The text, DateTime, or date serial number. The contained GeneralEditor returns the value.
        /// </value>
        /// <remarks>Use the <b>EditorValue</b> property to retrieve the
        /// current value from the cell editor associated with this cell
        /// type. If the cell does not contain a cell editor, the value
        /// of this property is meaningless. The <b>EditorValue</b>
        /// property tells the cell type used to retrieve the information
        /// and format the data.</remarks>
        [DefaultValue(DateTimeEditorValue.DateTime),
        FpDescription("DateTimeCellType.EditorValue"),
        ]
        public DateTimeEditorValue EditorValue
        {
            // Read only by GetEditorValue; SetEditorValue displays values the same way whatever
            // this is set to.
            get { return editorValue; }
            set { editorValue = value; }
        }

        /// <summary>
        /// Converts a string representation of a value to a date culture-specific representation (date only, time only, or date and time, depending on the <b>DateTimeFormat</b> property), or to the <see cref="F:FarPoint.Win.Spread.CellType.DateTimeCellType.IncompleteValue" /> field.
        /// </summary>
        /// <param name="s">The string to be converted.</param>
        /// <remarks>If the <see cref="P:FarPoint.Win.Spread.CellType.DateTimeCellType.SimpleEdit" /> property is <b>true</b>, this returns the string as is or <b>null</b>. Derived cell type classes should override this method rather than handling the <see cref="E:FarPoint.Win.Spread.CellType.EditBaseCellType.Parsing" /> event. This will keep the provided event functionality intact for public access.</remarks>
        /// <returns>A <see cref="T:System.Object" />.</returns>
        public override object Parse(string s)
        {
            // In simple edit mode, non-empty text stays text: IsValid decides between returning
            // the string itself and the IncompleteValue sentinel. Null, empty text and all input
            // outside simple mode go to the base parser.
            if (SimpleEdit && !string.IsNullOrEmpty(s))
            {
                if (IsValid(s))
                    return s;
                else
                    return IncompleteValue;
            }
            return base.Parse(s);
        }

        /// <summary>
        /// Gets the value from the cell editor. 
        /// </summary>
        /// <remarks>This method retrieves values for common text representation, date serial, and <see cref="T:System.DateTime" /> editors. <see cref="T:System.Windows.Forms.TextBox" /> editors will respond with a string.</remarks>
        /// <returns>A <see cref="T:System.Object" />. The value in the cell editor.</returns>
        public override object GetEditorValue()
        {
            // Simple edit bypasses the conversion below: non-empty editor text is returned as is
            // when it is valid, and IncompleteValue otherwise.
            if (this.editor != null && editor.Text != string.Empty && this.SimpleEdit)
            {
                if (this.IsValid(this.editor.Text))
                    return this.editor.Text;
                else
                    return IncompleteValue;
            }
            object val = base.GetEditorValue();
            // Without a live editor there is nothing to compare against. The base value is
            // returned unless it is null or its text is empty, and both of those give null.
            if (this.editor == null || this.editor.IsDisposed)
            {
                if (val == null) return null;
                else if (val.ToString().Length != 0) return val;
                else return null;
            }
            else
            {
                // When the base value is the same object as the editor's CurrentValue, it is
                // returned without conversion.
                if (this.editor.CurrentValue == val) return val;
                else
                {
                    if (val != null)
                    {
                        try
                        {
                            // Conversion follows EditorValue. String formats the value through
                            // Format. DateTime passes a DateTime through and converts anything
                            // else with CalcConvert. DateSerial returns DateTime.ToOADate, where
                            // the fraction is the time of day, so any noon value ends in .5.
                            switch (editorValue)
                            {
                                case DateTimeEditorValue.String:
                                    return Format(val);
                                case DateTimeEditorValue.DateTime:
                                    if (val is DateTime)
                                        return val;
                                    else
                                        return CalcConvert.ToDateTime(val);
                                case DateTimeEditorValue.DateSerial:
                                    if (val is DateTime)
                                        return ((DateTime)val).ToOADate();
                                    else
                                        return CalcConvert.ToDateTime(val.ToString()).ToOADate();
                            }
                        }
                        catch
                        {
                            // Any exception during conversion makes the method return null instead
                            // of propagating.
                            return null;
                        }
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Internal alias for useCurrentDate, used by the DateDefault setter, the designer check
        /// and XML serialization.
        /// </summary>
        internal bool dateNow
        {
            get { return useCurrentDate; }
            set { useCurrentDate = value; }
        }
        private bool ShouldSerializeDateDefault()
        {
            // By the component model's ShouldSerialize naming convention, DateDefault is written
            // to designer code only when the default date is fixed rather than following today.
            return !dateNow;
        }
        /// <summary>
        /// Gets or sets the date setting for the new date when editing a null DateTimeCellType cell without triggering the UserFormattingNumber event.
        /// </summary>
        [FpDescription("DateTimeCellType.DateDefault"),
        TypeConverter(typeof(global::DefaultDateConverter)),
        Editor(typeof(Design.DefaultDateEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual DateTime DateDefault
        {
            get
            {
                // Returns the computed default, whose date is today while dateNow is true.
                return dateDefault;
            }
            set
            {
                // Setting a date stops the default from following today. Only the date of value is
                // used, and the time comes from the current default. For example, with a default
                // time of 08:30, assigning a value at 17:00 on some day stores that day at 08:30.
                dateNow = false;
                dateDefault = new DateTime(value.Year, value.Month, value.Day, dateDefault.Hour, dateDefault.Minute, dateDefault.Second, dateDefault.Millisecond);
                // SetNewFormat loads the new default into the formatter's input manager.
                SetNewFormat();
                // An open editor's own input manager also receives the new default directly, in
                // case the editor holds a different formatter.
                if (this.editor != null)
                {
                    this.editor.Formatter.ManageInput.InitialValue = dateDefault;
                }
            }
        }
        /// <summary>
        /// Gets or sets the time setting for the new time when editing a null DateTimeCellType cell without triggering the UserFormattingNumber event.
        /// </summary>
        [FpDescription("DateTimeCellType.TimeDefault")]
        public virtual DateTime TimeDefault
        {
            get
            {
                return dateDefault;
            }
            set
            {
                // Only the time of value is taken; the date comes from the current default, which
                // is today while dateNow is true. dateNow is left unchanged, so in that case the
                // stored date is replaced by today again on the next read.
                dateDefault = new DateTime(dateDefault.Year, dateDefault.Month, dateDefault.Day, value.Hour, value.Minute, value.Second, value.Millisecond);
                SetNewFormat();
                if (this.editor != null)
                {
                    this.editor.Formatter.ManageInput.InitialValue = dateDefault;
                }
            }
        }
        /// <summary>
        /// Sets the editor control’s value.
        /// </summary>
        /// <param name="value">An object that indicates the value to be assigned to the control through the <see cref="T:FarPoint.Win.Spread.CellType.GeneralEditor" />.</param>
        public override void SetEditorValue(object value)
        {
            if (this.editor != null)
            {
                // CurrentValue keeps the raw value, and GetEditorValue returns it unconverted when
                // the base value is that same object.
                this.editor.CurrentValue = value;
                if (value != null)
                {
                    // All three EditorValue settings display the value through Format; the setting
                    // matters only when the value is read back.
                    switch (editorValue)
                    {
                        case DateTimeEditorValue.String:
                            this.editor.Text = this.Format(value);
                            break;
                        case DateTimeEditorValue.DateTime:
                            this.editor.Text = this.Format(value);
                            break;
                        case DateTimeEditorValue.DateSerial:
                            this.editor.Text = this.Format(value);
                            break;
                    }
                }
                else
                {
                    this.editor.Text = null;
                }
                // The editor is marked modified even though the change came from code rather than
                // typing.
                this.editor.Modified = true;
                // The input manager's OriginalValue takes a DateTime directly. For any other
                // value, it takes the result of GetEditorValue, which reads back the text just
                // written and converts it according to EditorValue.
                if (this.editor.Formatter != null && this.editor.Formatter.ManageInput is IManageFmtInput2)
                {
                    IManageFmtInput2 imfi2 = (IManageFmtInput2)this.editor.Formatter.ManageInput;
                    if (value is DateTime)
                    {
                        imfi2.OriginalValue = value;
                    }
                    else
                    {
                        imfi2.OriginalValue = GetEditorValue();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value that indicates whether to display the spin button in edit mode.
        /// </summary>
        [DefaultValue(false),
        FpDescription("DateTimeCellType.SpinButton"),
        ]
        public bool SpinButton
        {
            get { return spinButton; }
            set
            {
                // An open editor switches between a spin button and no button at once.
                spinButton = value;
                if (this.editor != null)
                    this.editor.ButtonStyle = spinButton ? ButtonStyle.Spin : ButtonStyle.None;
            }
        }
        /// <summary>
        /// Gets or sets the custom format string for culture specific date and/or time strings.
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.UserDefinedFormat")
        ]
        public string UserDefinedFormat
        {
            get { return userFormat; }
            set
            {
                // Equal values, including null and null, change nothing. Empty text is stored as
                // null, so GetFormatString falls back to DefaultUserFormat.
                if (userFormat != value)
                {
                    try
                    {
                        // Any failure while applying the pattern is turned into ArgumentException
                        // and caught by the outer block. That block clears userFormat and
                        // reapplies the default pattern, so a pattern that fails to apply is
                        // dropped rather than reported to the caller.
                        try
                        {
                            userFormat = (value != null && value.Length > 0) ? value : null;
                            if (this.dateTimeFormat == DateTimeFormat.UserDefined)
                                this.SetNewFormat();
                        }
                        catch
                        {
                            throw new ArgumentException();
                        }
                    }
                    catch (ArgumentException)
                    {
                        userFormat = null;
                        if (this.dateTimeFormat == DateTimeFormat.UserDefined)
                            this.SetNewFormat();
                    }
                }
            }
        }
        /// <summary>
        /// Sets the day, month, and calendar button strings.
        /// </summary>
        /// <param name="dayNames">The string array containing the day names.</param>
        /// <param name="monthNames">The string array containing the month names.</param>
        /// <param name="shortdayNames">The string array containing the year as abbreviated day names.</param>
        /// <param name="shortmonthNames">The string array containing the year as abbreviated month names.</param>
        /// <param name="okText">The text displayed on the Ok button. The Ok button changes and exits the UI.</param>
        /// <param name="cancelText">The text displayed on the Cancel button. The Cancel button exits the UI without saving changes.</param>
        [FpDescription("DateTimeCellType.SetCalendarText"),
        System.ComponentModel.Browsable(false),
        ]
        public void SetCalendarText(string[] dayNames, string[] monthNames, string[] shortdayNames, string[] shortmonthNames, string okText, string cancelText)
        {
            // Keeps the current Today caption by forwarding it to the seven-argument overload.
            SetCalendarText(dayNames, monthNames, shortdayNames, shortmonthNames, okText, cancelText, calendarTodayText);
        }

        /// <summary>
        /// Sets the day, month, and calendar button strings.
        /// </summary>
        /// <param name="dayNames">The string array containing the day names.</param>
        /// <param name="monthNames">The string array containing the month names.</param>
        /// <param name="shortdayNames">The string array containing the year as abbreviated day names.</param>
        /// <param name="shortmonthNames">The string array containing the year as abbreviated month names.</param>
        /// <param name="okText">The text displayed on the Ok button. The Ok button changes and exits the UI.</param>
        /// <param name="cancelText">The text displayed on the Cancel button. The Cancel button exits the UI without saving changes.</param>
        /// <param name="currentText">The text displayed on the Today button. The Today button changes the calendar to display today’s date.</param>
        [FpDescription("DateTimeCellType.SetCalendarText"),
        System.ComponentModel.Browsable(false)]
        public void SetCalendarText(string[] dayNames, string[] monthNames, string[] shortdayNames, string[] shortmonthNames, string okText, string cancelText, string currentText)
        {
            // Stores the calendar-only names and captions. The arrays reach a sub-editor only when
            // InitializeSubEditorControlEx next creates one.
            calendarShortDayNames = shortdayNames;
            calendarShortMonthNames = shortmonthNames;
            calendarDayNames = dayNames;
            calendarMonthNames = monthNames;
            calendarOkText = okText;
            calendarCancelText = cancelText;
            calendarTodayText = currentText;
            // The Today caption also becomes the clock's Now caption, so one argument sets both.
            clockNowText = currentText;
            // An existing calendar sub-editor is updated at once, but with customMonthNames and
            // customShortDayNames rather than the arrays just passed in. The short day names are
            // sent only when they hold more than six entries, and null is sent otherwise. This
            // step is skipped when the mask type is Time.
            if (subEditor is global::CalendarDialog && maskType != MaskType.Time)
            {
                ((global::CalendarDialog)subEditor).MonthNames = customMonthNames;
                ((global::CalendarDialog)subEditor).DayNames = (customShortDayNames == null || customShortDayNames.Length <= 6) ? null : customShortDayNames;
            }
            else if (subEditor is global::CalendarEditor && maskType != MaskType.Time)
            {
                ((global::CalendarEditor)subEditor).MonthNames = customMonthNames;
                ((global::CalendarEditor)subEditor).DayNames = (customShortDayNames == null || customShortDayNames.Length <= 6) ? null : customShortDayNames;
            }
        }
        /// <summary>
        /// Sets the buttons that appear in edit mode on the <see cref="T:FarPoint.Win.Spread.CellType.DateTimeCellType" />.
        /// </summary>
        /// <param name="okText">The text displayed on the Ok button. The Ok button changes and exits the UI.</param>
        /// <param name="cancelText">The text displayed on the Cancel button. The Cancel button exits the UI without saving changes.</param>

        [FpDescription("DateTimeCellType.SetCalendarText4ButtonOnly"),
        System.ComponentModel.Browsable(false)]
        public void SetCalendarText(string okText, string cancelText)
        {
            // Passing null names clears all four calendar-only arrays, so the next sub-editor
            // built gets the merged custom names. The Today caption is kept.
            SetCalendarText(null, null, null, null, okText, cancelText);
        }
        /// <summary>
        /// Sets the default calendar format.
        /// </summary>
        /// <param name="calFormat">The date/time format string used by the calendar.</param>
        [FpDescription("DateTimeCellType.SetCalendarFormat"),
        System.ComponentModel.Browsable(false),
        ]
        public void SetCalendarFormat(string calFormat)
        {
            // The pattern is stored for dialogs created later and pushed to an existing calendar
            // dialog unless the mask type is Time.
            calendarFormat = calFormat;
            if (subEditor is global::CalendarDialog && maskType != MaskType.Time)
            {
                ((global::CalendarDialog)subEditor).DisplayFormat = calendarFormat;
            }
        }
        /// <summary>
        /// Gets or sets an array containing the short day names.
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.ShortDayNames"),
        ]
        public string[] ShortDayNames
        {
            // The getter returns the stored array itself, so writing an element changes the names
            // directly, and Deserialize fills slots this way. The setter compares arrays by
            // reference only.
            get { return customShortDayNames; }
            set
            {
                if (customShortDayNames != value)
                {
                    if (value == null)
                    {
                        customShortDayNames = value;
                    }
                    else
                    {
                        // A fresh 7-slot array is filled from value. Longer input is truncated,
                        // and missing slots stay "", so three names give three entries and four
                        // empty strings. The caller's array is never kept.
                        customShortDayNames = new string[] { "", "", "", "", "", "", "" };
                        System.Array.Copy(value, 0, customShortDayNames, 0, System.Math.Min(7, value.Length));
                    }
                    if (formatter == null)
                        formatter = new MaskFormatter(maskType, formatString);
                    // Only the abbreviated day names in the formatter are refreshed.
                    formatter.RegionSettings.AbbreviatedDayNames = this.GetShortDayNames();
                    // If an editor exists, it is rebound to the formatter. When it is visible and
                    // holds a value other than null or an empty string, its mask is redrawn with
                    // the value converted to a DateTime.
                    if (editor != null)
                    {
                        editor.Formatter = formatter;
                        if (editor.Value != null && editor.Visible)
                        {
                            bool isEmpty = false;
                            if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                            if (!isEmpty)
                            {
                                editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets an array containing the short month names.
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.ShortMonthNames"),
        ]
        public string[] ShortMonthNames
        {
            get { return customShortMonthNames; }
            set
            {
                if (customShortMonthNames != value)
                {
                    if (value == null)
                    {
                        customShortMonthNames = value;
                    }
                    else
                    {
                        // Thirteen slots, matching formatInfo, so twelve names leave the
                        // thirteenth as "".
                        customShortMonthNames = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "" };
                        System.Array.Copy(value, 0, customShortMonthNames, 0, System.Math.Min(13, value.Length));
                    }
                    if (formatter == null)
                        formatter = new MaskFormatter(maskType, formatString);
                    // Refreshes the abbreviated month names in the formatter, then the open
                    // editor, as in ShortDayNames.
                    formatter.RegionSettings.AbbreviatedMonthNames = this.GetShortMonthNames();
                    if (editor != null)
                    {
                        editor.Formatter = formatter;
                        if (editor.Value != null && editor.Visible)
                        {
                            bool isEmpty = false;
                            if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                            if (!isEmpty)
                            {
                                editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets an array containing long month names.
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.MonthNames"),
        ]
        public string[] MonthNames
        {
            get { return customMonthNames; }
            set
            {
                if (customMonthNames != value)
                {
                    if (value == null)
                    {
                        customMonthNames = value;
                    }
                    else
                    {
                        // Same copy-and-pad rule with 13 slots for the full month names.
                        customMonthNames = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "" };
                        System.Array.Copy(value, 0, customMonthNames, 0, System.Math.Min(13, value.Length));
                    }
                    if (formatter == null)
                        formatter = new MaskFormatter(maskType, formatString);
                    // Only the full month names in the formatter change; the abbreviated ones are
                    // untouched.
                    formatter.RegionSettings.MonthNames = this.GetMonthNames();
                    if (editor != null)
                    {
                        editor.Formatter = formatter;
                        if (editor.Value != null && editor.Visible)
                        {
                            bool isEmpty = false;
                            if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                            if (!isEmpty)
                            {
                                editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets an array containing the long day names.
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.DayNames"),
        ]
        public string[] DayNames
        {
            get { return customDayNames; }
            set
            {
                if (customDayNames != value)
                {
                    if (value == null)
                    {
                        customDayNames = value;
                    }
                    else
                    {
                        // Same copy-and-pad rule with 7 slots for the full day names.
                        customDayNames = new string[] { "", "", "", "", "", "", "" };
                        System.Array.Copy(value, 0, customDayNames, 0, System.Math.Min(7, value.Length));
                    }
                    if (formatter == null)
                        formatter = new MaskFormatter(maskType, formatString);
                    // Only the full day names in the formatter change, followed by the usual
                    // refresh of an open editor.
                    formatter.RegionSettings.DayNames = this.GetDayNames();
                    if (editor != null)
                    {
                        editor.Formatter = formatter;
                        if (editor.Value != null && editor.Visible)
                        {
                            bool isEmpty = false;
                            if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                            if (!isEmpty)
                            {
                                editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// GetDayNames
        /// </summary>
        protected virtual string[] GetDayNames()
        {
            // Returns the custom array as stored, so entries left as "" reach the formatter blank.
            // Only the sub-editor path in InitializeSubEditorControlEx fills empty entries from
            // formatInfo.
            if (customDayNames != null)
            {
                return customDayNames;
            }
            return formatInfo.DayNames;
        }
        /// <summary>
        /// GetMonthNames
        /// </summary>
        protected virtual string[] GetMonthNames()
        {
            // Same rule for month names: any non-null custom array is used as a whole.
            if (customMonthNames != null)
            {
                return customMonthNames;
            }
            return formatInfo.MonthNames;
        }
        /// <summary>
        /// GetShortDayNames
        /// </summary>
        protected virtual string[] GetShortDayNames()
        {
            // Same rule for abbreviated names; formatInfo supplies them only when no custom array
            // is set.
            if (customShortDayNames != null)
            {
                return customShortDayNames;
            }
            return formatInfo.AbbreviatedDayNames;
        }
        /// <summary>
        /// GetShortMonthNames
        /// </summary>
        protected virtual string[] GetShortMonthNames()
        {
            if (customShortMonthNames != null)
            {
                return customShortMonthNames;
            }
            return formatInfo.AbbreviatedMonthNames;
        }

        /// <summary>
        /// GetTimeFormat
        /// </summary>
        protected virtual string GetTimeFormat()
        {
            // The time pattern comes from RegionalSettings.DefaultSettings rather than formatInfo,
            // so this instance's calendar does not affect it.
            return RegionalSettings.DefaultSettings.TimeFormat;
        }
        /// <summary>
        /// GetShortDateFormat
        /// </summary>
        protected virtual string GetShortDateFormat()
        {
            // Date patterns come from formatInfo. The DateTimeFormat setter calls these
            // overridable methods, whereas GetFormatString reads formatInfo directly, so an
            // override changes formatString but not the pattern SetNewFormat applies.
            return formatInfo.ShortDatePattern;
        }
        /// <summary>
        /// GetLongDateFormat
        /// </summary>
        protected virtual string GetLongDateFormat()
        {
            return formatInfo.LongDatePattern;
        }

        /// <summary>
        /// Gets the format string for the current date and time format setting.
        /// </summary>
        protected internal string GetFormatString()
        {
            // Builds the pattern for the current choice. For example, with a short date pattern of
            // "M/d/yyyy" and a time format of "h:mm:ss tt", ShortDateWithTime gives "M/d/yyyy
            // h:mm:ss tt". SetNewFormat, Clone, Format and IsValid all use this result.
            string formatString = DefaultDateFormat;
            switch (dateTimeFormat)
            {
                case DateTimeFormat.ShortDate:
                    formatString = formatInfo.ShortDatePattern;
                    break;
                case DateTimeFormat.LongDate:
                    formatString = formatInfo.LongDatePattern;
                    break;
                case DateTimeFormat.ShortDateWithTime:
                    formatString = formatInfo.ShortDatePattern + " " + GetTimeFormat();
                    break;
                case DateTimeFormat.LongDateWithTime:
                    formatString = formatInfo.LongDatePattern + " " + GetTimeFormat();
                    break;
                case DateTimeFormat.TimeOnly:
                    formatString = GetTimeFormat();
                    break;
                case DateTimeFormat.UserDefined:
                    // An unset user pattern falls back to DefaultUserFormat rather than producing
                    // no pattern.
                    if (userFormat != null && userFormat.Length != 0)
                        formatString = userFormat;
                    else
                        formatString = DefaultUserFormat;
                    break;

            }

            return formatString;
        }
        /// <summary>
        /// Gets or sets the format and display of the date and time values.
        /// </summary>
        [DefaultValue(DateTimeFormat.ShortDate),
        FpDescription("DateTimeCellType.DateTimeFormat")
        ]
        public DateTimeFormat DateTimeFormat
        {
            get { return dateTimeFormat; }
            set
            {
                // The field is set first. Each case then updates formatString and maskType,
                // choosing the Simple variant when simpleEdit is on, and SetNewFormat at the end
                // applies both.
                dateTimeFormat = value;
                switch (dateTimeFormat)
                {
                    case DateTimeFormat.ShortDate:
                        formatString = this.GetShortDateFormat();
                        maskType = simpleEdit ? MaskType.SimpleDate : MaskType.Date;
                        break;
                    case DateTimeFormat.LongDate:
                        formatString = this.GetLongDateFormat();
                        maskType = simpleEdit ? MaskType.SimpleDate : MaskType.Date;
                        break;
                    case DateTimeFormat.ShortDateWithTime:
                        formatString = this.GetShortDateFormat() + " " + GetTimeFormat();
                        maskType = simpleEdit ? MaskType.SimpleDateTime : MaskType.DateTime;
                        break;
                    case DateTimeFormat.LongDateWithTime:
                        formatString = this.GetLongDateFormat() + " " + GetTimeFormat();
                        maskType = simpleEdit ? MaskType.SimpleDateTime : MaskType.DateTime;
                        break;
                    case DateTimeFormat.TimeOnly:
                        formatString = this.GetTimeFormat();
                        maskType = simpleEdit ? MaskType.SimpleTime : MaskType.Time;
                        // Switching to time only removes a calendar sub-editor, so
                        // InitializeSubEditorControlEx can build a clock sub-editor next time. An
                        // existing clock sub-editor is kept.
                        if (this.SubEditor != null)
                        {
                            if (this.SubEditor is global::CalendarDialog || this.SubEditor is global::CalendarEditor)
                                this.SubEditor = null;
                        }
                        break;
                    case DateTimeFormat.UserDefined:
                        // For user patterns, formatString is cleared and the mask type is a
                        // provisional DateTime; SetNewFormat refines it from the letters in the
                        // pattern.
                        formatString = null;
                        maskType = simpleEdit ? MaskType.SimpleDateTime : MaskType.DateTime;
                        break;
                }
                this.SetNewFormat();
            }
        }
        /// <summary>
        /// GetNewFormat
        /// </summary>
        protected string GetNewFormat()
        {
            // Protected indirection over GetFormatString, used by SetNewFormat and Clone.
            return this.GetFormatString();
        }
        /// <summary>
        /// Applies the current format, mask type and limits to the formatter and the editor.
        /// </summary>
        protected void SetNewFormat()
        {
            // Central step after any format-related change. It chooses the mask type, updates or
            // creates the formatter, reloads the default and limit values, and refreshes an open
            // editor.
            string newFormat = GetNewFormat();
            if (this.dateTimeFormat == DateTimeFormat.UserDefined && userFormat != null && userFormat.Length != 0)
            {
                char[] dateChars = new char[] { 'd', 'M', 'y' };
                char[] timeChars = new char[] { 'h', 'm', 's' };
                // User patterns are classified by letters. No d, M or y means time only;
                // otherwise, no h, m or s means date only; anything else is date and time. So
                // "hh:mm" is time, "yyyy/MM" is date because uppercase M is not a time letter, and
                // "yyyy HH" is also date because uppercase H is not checked.
                if (userFormat.IndexOfAny(dateChars) == -1)
                {
                    maskType = simpleEdit ? MaskType.SimpleTime : MaskType.Time;
                }
                else if (userFormat.IndexOfAny(timeChars) == -1)
                {
                    maskType = simpleEdit ? MaskType.SimpleDate : MaskType.Date;
                }
                else
                {
                    maskType = simpleEdit ? MaskType.SimpleDateTime : MaskType.DateTime;
                }
            }
            // With no formatter yet, one is built with a mask type derived from dateTimeFormat.
            // User patterns become time or date-and-time depending on the classification above.
            if (formatter == null)
            {
                MaskType t = MaskType.Date;
                switch (dateTimeFormat)
                {
                    case DateTimeFormat.ShortDate:
                        t = simpleEdit ? MaskType.SimpleDate : MaskType.Date;
                        break;
                    case DateTimeFormat.LongDate:
                        t = simpleEdit ? MaskType.SimpleDate : MaskType.Date;
                        break;
                    case DateTimeFormat.ShortDateWithTime:
                        t = simpleEdit ? MaskType.SimpleDateTime : MaskType.DateTime;
                        break;
                    case DateTimeFormat.LongDateWithTime:
                        t = simpleEdit ? MaskType.SimpleDateTime : MaskType.DateTime;
                        break;
                    case DateTimeFormat.TimeOnly:
                        t = simpleEdit ? MaskType.SimpleTime : MaskType.Time;
                        break;
                    case DateTimeFormat.UserDefined:
                        if (maskType == MaskType.Time || maskType == MaskType.SimpleTime)
                            t = simpleEdit ? MaskType.SimpleTime : MaskType.Time;
                        else
                            t = simpleEdit ? MaskType.SimpleDateTime : MaskType.DateTime;
                        break;
                }

                formatter = new MaskFormatter(t, newFormat);
            }
            else
            {
                // With an existing formatter, only MaskType and the pattern change. Here every
                // fixed format except TimeOnly gets the DateTime family, whereas the creation
                // branch gives ShortDate and LongDate the Date family.
                if (dateTimeFormat == DateTimeFormat.TimeOnly)
                {
                    formatter.MaskType = simpleEdit ? MaskType.SimpleTime : MaskType.Time;
                }
                else if (dateTimeFormat != DateTimeFormat.UserDefined)
                {
                    formatter.MaskType = simpleEdit ? MaskType.SimpleDateTime : MaskType.DateTime;
                }
                else
                {
                    if (maskType == MaskType.Time || maskType == MaskType.SimpleTime)
                        formatter.MaskType = simpleEdit ? MaskType.SimpleTime : MaskType.Time;
                    else
                        formatter.MaskType = simpleEdit ? MaskType.SimpleDateTime : MaskType.DateTime;
                }
                // ParseFormatString is called after the pattern is assigned, so the formatter
                // works from the new pattern.
                formatter.FormatString = newFormat;
                formatter.ParseFormatString();
            }

            // The default, minimum and maximum are reloaded on every call, which is how
            // DateDefault, TimeDefault and the limits reach the input manager through this method.
            if (formatter.ManageInput != null)
            {
                formatter.ManageInput.InitialValue = dateDefault;
                formatter.ManageInput.MaximumValue = maxDateTime;
                formatter.ManageInput.MinimumValue = minDateTime;
            }

            // An open editor is rebound to the formatter. If it is visible and holds something
            // other than null or an empty string, CalcConvert turns the value into a DateTime and
            // the mask is redrawn with it.
            if (editor != null)
            {
                editor.Formatter = formatter;
                if (editor.Visible && editor.Value != null)
                {
                    bool isEmpty = false;
                    if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                    if (!isEmpty)
                    {
                        editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the minimum time neglecting any date setting.
        /// </summary>
        [DefaultValue(typeof(TimeSpan), "00:00:00"),
        FpDescription("DateTimeCellType.MinimumTime"),
        Editor(typeof(global::TimeSpanEditor), typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(global::TimeSpanConverter))]
        public TimeSpan MinimumTime
        {
            get { return minDateTime.TimeOfDay; }
            set
            {
                // Accepts values from zero up to, but not including, one day: 864000000000 ticks
                // is 24 × 60 × 60 × 10,000,000. So 23:59:59 passes, while a negative TimeSpan or
                // one of a whole day throws.
                if (value < TimeSpan.Zero || value.Ticks >= 864000000000L)
                {
                    throw new System.ArgumentOutOfRangeException("value", global::SpreadResources.ResourceStrings2.GetString("RalraNo.MinimumTimeOutOfRange"));
                }
                // Only the time of day is replaced and the minimum date stays. The new limit goes
                // straight to the input manager without calling SetNewFormat.
                minDateTime = minDateTime.Date + value;
                if (formatter == null)
                    formatter = new MaskFormatter(maskType, formatString);
                formatter.ManageInput.MinimumValue = minDateTime;
                if (editor != null)
                {
                    editor.Formatter = formatter;
                    if (editor.Value != null && editor.Visible)
                    {
                        bool isEmpty = false;
                        if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                        if (!isEmpty)
                        {
                            editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the maximum time neglecting any date setting.
        /// </summary>
        [DefaultValue(typeof(TimeSpan), "23:59:59"),
        FpDescription("DateTimeCellType.MaximumTime"),
        Editor(typeof(global::TimeSpanEditor), typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(global::TimeSpanConverter))]
        public TimeSpan MaximumTime
        {
            get { return maxDateTime.TimeOfDay; }
            set
            {
                // Same range rule as MinimumTime: from zero up to, but not including, one day.
                if (value < TimeSpan.Zero || value.Ticks >= 864000000000L)
                {
                    throw new System.ArgumentOutOfRangeException("value", global::SpreadResources.ResourceStrings2.GetString("RalraNo.MaximumTimeOutOfRange"));
                }
                // Only the time of day of the maximum changes. With the default DateTime.MaxValue,
                // the date stays the last representable day and the time becomes value.
                maxDateTime = maxDateTime.Date + value;
                if (formatter == null)
                    formatter = new MaskFormatter(maskType, formatString);
                formatter.ManageInput.MaximumValue = maxDateTime;
                if (editor != null)
                {
                    editor.Formatter = formatter;
                    if (editor.Value != null && editor.Visible)
                    {
                        bool isEmpty = false;
                        if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                        if (!isEmpty)
                        {
                            editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the minimum date neglecting any time setting. 
        /// </summary>
        [DefaultValue(typeof(DateTime), "0001-01-01"),
        FpDescription("DateTimeCellType.MinimumDate"),
        Editor(typeof(global::DateEditor), typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(global::DateConverter))]
        public DateTime MinimumDate
        {
            // Returns only the date part, at midnight; the time-of-day limit is reported by
            // MinimumTime.
            get { return new DateTime(minDateTime.Year, minDateTime.Month, minDateTime.Day); }
            set
            {
                // The existing time-of-day limit is kept, so a minimum time of 09:00 stays 09:00
                // on the new date.
                minDateTime = value.Date + minDateTime.TimeOfDay;
                if (formatter == null)
                    formatter = new MaskFormatter(maskType, formatString);
                // The combined minimum goes directly to the input manager; IsValid reads
                // minDateTime itself.
                formatter.ManageInput.MinimumValue = minDateTime;
                if (editor != null)
                {
                    editor.Formatter = formatter;
                    if (editor.Value != null && editor.Visible)
                    {
                        bool isEmpty = false;
                        if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                        if (!isEmpty)
                        {
                            editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                        }
                    }
                }

            }
        }
        DateTime GetCalendarMinimumDate()
        {
            // Under the Japanese calendar, the lower limit is raised to the fixed date written
            // below whenever MinimumDate is earlier; every other calendar uses MinimumDate
            // unchanged. InitializeSubEditorControlEx uses this for the calendar dialog and its
            // maxDateCompare check.
            if (formatInfo.Calendar is System.Globalization.JapaneseCalendar)
            {
                DateTime minAvailableForLongDateTime = new DateTime(1868, 9, 8);
                if (this.MinimumDate.CompareTo(minAvailableForLongDateTime) < 0)
                {
                    return minAvailableForLongDateTime;
                }
                return this.MinimumDate;
            }
            return this.MinimumDate;
        }
        /// <summary>
        /// Gets or sets the maximum date neglecting any time setting.
        /// </summary>
        [DefaultValue(typeof(DateTime), "9999-12-31"),
        FpDescription("DateTimeCellType.MaximumDate"),
        Editor(typeof(global::DateEditor), typeof(System.Drawing.Design.UITypeEditor))
        ]
        public DateTime MaximumDate
        {
            // Date part only; the time-of-day limit is reported by MaximumTime.
            get { return new DateTime(maxDateTime.Year, maxDateTime.Month, maxDateTime.Day); }
            set
            {
                // Keeps the time-of-day limit and swaps in the date of value, then loads the
                // result into the input manager.
                maxDateTime = value.Date + maxDateTime.TimeOfDay;
                if (formatter == null)
                    formatter = new MaskFormatter(maskType, formatString);
                formatter.ManageInput.MaximumValue = maxDateTime;
                if (editor != null)
                {
                    editor.Formatter = formatter;
                    if (editor.Value != null && editor.Visible)
                    {
                        bool isEmpty = false;
                        if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                        if (!isEmpty)
                        {
                            editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the <see cref="T:System.Char" /> used to separate months, days, and years in the date.
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.DateSeparator"),
        ]
        public string DateSeparator
        {
            get { return dateSeparator; }
            set
            {
                // Only a changed value is applied. Empty text is stored as null, so
                // GetDateSeparatorString returns the default separator.
                if (dateSeparator != value)
                {
                    dateSeparator = (value != null && value.Length > 0) ? value : null;

                    if (formatter == null)
                        formatter = new MaskFormatter(maskType, formatString);
                    formatter.RegionSettings.DateSeparator = GetDateSeparatorString();
                    if (editor != null)
                    {
                        editor.Formatter = formatter;
                        if (editor.Value != null && editor.Visible)
                        {
                            bool isEmpty = false;
                            if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                            if (!isEmpty)
                            {
                                editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// GetDateSeparatorString
        /// </summary>
        protected string GetDateSeparatorString()
        {
            // Uses the override first, otherwise the separator from
            // RegionalSettings.DefaultSettings, not from formatInfo.
            if (dateSeparator != null)
                return dateSeparator;
            else return RegionalSettings.DefaultSettings.DateSeparator;
        }
        /// <summary>
        /// Gets or sets the <see cref="T:System.Char" /> used to separate hours, minutes, and seconds in the time.
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.TimeSeparator")
        ]
        public string TimeSeparator
        {
            get { return timeSeparator; }
            set
            {
                // Same rule as DateSeparator: empty text becomes null, and the formatter and an
                // open editor are refreshed.
                if (timeSeparator != value)
                {
                    timeSeparator = (value != null && value.Length > 0) ? value : null;

                    if (formatter == null)
                        formatter = new MaskFormatter(maskType, formatString);
                    formatter.RegionSettings.TimeSeparator = GetTimeSeparatorString();
                    if (editor != null)
                    {
                        editor.Formatter = formatter;
                        if (editor.Value != null && editor.Visible)
                        {
                            bool isEmpty = false;
                            if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                            if (!isEmpty)
                            {
                                editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// GetTimeSeparatorString
        /// </summary>
        protected string GetTimeSeparatorString()
        {
            // Uses the override first, otherwise the time separator from
            // RegionalSettings.DefaultSettings.
            if (timeSeparator != null)
                return timeSeparator;
            else return RegionalSettings.DefaultSettings.TimeSeparator;
        }
        /// <summary>
        /// Gets or sets the string that appears for the before noon hours format notation in the DateTime CellType user interface.
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.AMString"),
        ]
        public string AMString
        {
            get { return amString; }
            set
            {
                // Empty text becomes null, so GetAMStringDesignator falls back to the default
                // designator.
                if (amString != value)
                {
                    amString = (value != null && value.Length > 0) ? value : null;

                    if (formatter == null)
                        formatter = new MaskFormatter(maskType, formatString);
                    formatter.RegionSettings.AMDesignator = GetAMStringDesignator();
                    if (editor != null)
                    {
                        this.editor.Formatter = formatter;
                        if (editor.Value != null && editor.Visible)
                        {
                            bool isEmpty = false;
                            if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                            if (!isEmpty)
                            {
                                editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// GetAMStringDesignator
        /// </summary>
        protected string GetAMStringDesignator()
        {
            // Uses the override first, otherwise the AM designator from
            // RegionalSettings.DefaultSettings.
            if (amString != null)
                return amString;
            return RegionalSettings.DefaultSettings.AMDesignator;

        }
        /// <summary>
        /// Gets or sets the string that appears for the after noon hours format notation in the DateTime CellType user interface.
        /// </summary>
        [DefaultValue(null),
        FpDescription("DateTimeCellType.PMString"),
        ]
        public string PMString
        {
            get { return pmString; }
            set
            {
                // Same rule for the PM designator: empty text becomes null and the formatter is
                // refreshed.
                if (pmString != value)
                {
                    pmString = (value != null && value.Length > 0) ? value : null;
                    if (formatter == null)
                        formatter = new MaskFormatter(maskType, formatString);
                    formatter.RegionSettings.PMDesignator = GetPMStringDesignator();
                    if (editor != null)
                    {
                        this.editor.Formatter = formatter;
                        if (editor.Value != null && editor.Visible)
                        {
                            bool isEmpty = false;
                            if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                            if (!isEmpty)
                            {
                                editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// GetPMStringDesignator
        /// </summary>
        protected string GetPMStringDesignator()
        {
            // Uses the override first, otherwise the PM designator from
            // RegionalSettings.DefaultSettings.
            if (pmString != null)
                return pmString;
            else
                return RegionalSettings.DefaultSettings.PMDesignator;
        }
        /// <summary>
        /// Serializes this <see cref="T:FarPoint.Win.Spread.CellType.DateTimeCellType" /> as Xml to the specified <see cref="T:System.Xml.XmlTextWriter" />.
        /// </summary>
        /// <param name="w">The XML writer.</param>
        /// <returns>Always true.</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            // Writes XML elements that Deserialize reads back by name. Base settings come first.
            // Optional strings and name arrays are written only when non-empty, while limits,
            // flags, colours, fonts and layout values are always written.
            base.Serialize(w);
            if (amString != null && amString.Length > 0)
            {
                w.WriteElementString("AMString", amString);
            }
            // A Gregorian calendar is stored by its GregorianCalendarTypes name, and any other
            // calendar by its type name, which Deserialize turns back into an instance by
            // reflection.
            if (formatInfo.Calendar is System.Globalization.GregorianCalendar)
            {
                w.WriteElementString("GregorianCalendar", ((System.Globalization.GregorianCalendar)formatInfo.Calendar).CalendarType.ToString());
            }
            else
            {
                w.WriteElementString("Calendar", formatInfo.Calendar.GetType().ToString());
            }
            if (dateSeparator != null && dateSeparator.Length > 0)
            {
                w.WriteElementString("DateSeparator", dateSeparator);
            }
            Serializer.SerializeEnum(dateTimeFormat, "DateTimeFormat", w);
            // Dates use the invariant culture so the XML reads back the same under any culture.
            // TimeSpan.ToString uses its culture-independent constant format, which TimeSpan.Parse
            // accepts.
            w.WriteElementString("MaximumDate", MaximumDate.ToString(System.Globalization.CultureInfo.InvariantCulture));

            w.WriteElementString("MaximumTime", MaximumTime.ToString());
            w.WriteElementString("MinimumDate", MinimumDate.ToString(System.Globalization.CultureInfo.InvariantCulture));

            w.WriteElementString("MinimumTime", MinimumTime.ToString());
            if (pmString != null && pmString.Length > 0)
            {
                Serializer.SerializeString(pmString, "PMString", w);
            }
            if (timeSeparator != null && timeSeparator.Length > 0)
            {
                Serializer.SerializeString(timeSeparator, "TimeSeparator", w);
            }

            // TwoDigitYearMax is written only when it differs from the current culture's default
            // calendar.
            if (ShouldSerializeTwoDigitYearMax())
            {
                w.WriteElementString("TwoDigitYearMax", this.TwoDigitYearMax.ToString());
            }
            if (userFormat != null && userFormat.Length > 0)
            {
                Serializer.SerializeString(userFormat, "UserDefinedFormat", w);
            }
            w.WriteElementString("SpinButton", this.SpinButton.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // DateDefault and TimeDefault both hold the full computed default. On reading,
            // DateDefault sets the date and clears dateNow, the dateNow element written between
            // them restores the flag, and TimeDefault sets the time. This element order keeps all
            // three effects correct.
            w.WriteElementString("DateDefault", dateDefault.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("dateNow", dateNow.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("TimeDefault", dateDefault.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(editorValue, "EditorValue", w);
            // Each name array becomes a wrapper element with one child per entry, empty entries
            // included, so Deserialize can fill the slots by position.
            if (customShortDayNames != null && customShortDayNames.Length != 0)
            {
                w.WriteStartElement("ShortDayNames");
                for (int i = 0; i < customShortDayNames.Length; i++)
                {
                    Serializer.SerializeString(customShortDayNames[i], "ShortDayValue", w);
                }
                w.WriteEndElement();
            }
            if (customShortMonthNames != null && customShortMonthNames.Length != 0)
            {
                w.WriteStartElement("ShortMonthNames");
                for (int i = 0; i < customShortMonthNames.Length; i++)
                {
                    Serializer.SerializeString(customShortMonthNames[i], "ShortMonthValue", w);
                }
                w.WriteEndElement();
            }
            if (customDayNames != null && customDayNames.Length != 0)
            {
                w.WriteStartElement("DayNames");
                for (int i = 0; i < customDayNames.Length; i++)
                {
                    Serializer.SerializeString(customDayNames[i], "DayValue", w);
                }
                w.WriteEndElement();
            }
            if (customMonthNames != null && customMonthNames.Length != 0)
            {
                w.WriteStartElement("MonthNames");
                for (int i = 0; i < customMonthNames.Length; i++)
                {
                    Serializer.SerializeString(customMonthNames[i], "MonthValue", w);
                }
                w.WriteEndElement();
            }
            if (calendarShortDayNames != null && calendarShortDayNames.Length != 0)
            {
                w.WriteStartElement("CalendarShortDayNames");
                for (int i = 0; i < calendarShortDayNames.Length; i++)
                {
                    Serializer.SerializeString(calendarShortDayNames[i], "CalendarShortDayValue", w);
                }
                w.WriteEndElement();
            }
            if (calendarShortMonthNames != null && calendarShortMonthNames.Length != 0)
            {
                w.WriteStartElement("CalendarShortMonthNames");
                for (int i = 0; i < calendarShortMonthNames.Length; i++)
                {
                    Serializer.SerializeString(calendarShortMonthNames[i], "CalendarShortMonthValue", w);
                }
                w.WriteEndElement();
            }
            if (calendarDayNames != null && calendarDayNames.Length != 0)
            {
                w.WriteStartElement("CalendarDayNames");
                for (int i = 0; i < calendarDayNames.Length; i++)
                {
                    Serializer.SerializeString(calendarDayNames[i], "CalendarDayValue", w);
                }
                w.WriteEndElement();
            }
            if (calendarMonthNames != null && calendarMonthNames.Length != 0)
            {
                w.WriteStartElement("CalendarMonthNames");
                for (int i = 0; i < calendarMonthNames.Length; i++)
                {
                    Serializer.SerializeString(calendarMonthNames[i], "CalendarMonthValue", w);
                }
                w.WriteEndElement();
            }
            // Captions are written only when non-empty; when absent, the fields keep whatever
            // value they hold before Deserialize runs.
            if (calendarOkText != null && calendarOkText.Length > 0)
            {
                Serializer.SerializeString(calendarOkText, "CalendarOkText", w);
            }
            if (calendarCancelText != null && calendarCancelText.Length > 0)
            {
                Serializer.SerializeString(calendarCancelText, "CalendarCancelText", w);
            }
            if (calendarTodayText != null && calendarTodayText.Length > 0)
            {
                Serializer.SerializeString(calendarTodayText, "CalendarTodayText", w);
            }
            if (clockNowText != null && clockNowText.Length > 0)
            {
                Serializer.SerializeString(clockNowText, "ClockNowText", w);
            }
            // Colours and fonts are always written, including empty colours and null fonts, and
            // their encoding is left to the Serializer helpers.
            Serializer.SerializeColor(calendarDayBackColor, "CalendarDayBackColor", w);
            Serializer.SerializeColor(calendarDayForeColor, "CalendarDayForeColor", w);
            Serializer.SerializeFont(calendarDayFont, "CalendarDayFont", w);
            Serializer.SerializeColor(calendarWeekdayBackColor, "CalendarWeekdayBackColor", w);
            Serializer.SerializeColor(calendarWeekdayForeColor, "CalendarWeekdayForeColor", w);
            Serializer.SerializeFont(calendarWeekdayFont, "CalendarWeekdayFont", w);
            Serializer.SerializeColor(calendarYearBackColor, "CalendarYearBackColor", w);
            Serializer.SerializeColor(calendarYearForeColor, "CalendarYearForeColor", w);
            Serializer.SerializeFont(calendarYearFont, "CalendarYearFont", w);
            Serializer.SerializeColor(calendarMonthBackColor, "CalendarMonthBackColor", w);
            Serializer.SerializeColor(calendarMonthForeColor, "CalendarMonthForeColor", w);
            Serializer.SerializeFont(calendarMonthFont, "CalendarMonthFont", w);
            Serializer.SerializeEnum(calendarWeekdayDock, "CalendarWeekdayHeaderDock", w);
            w.WriteElementString("CalendarWeekdayHeaderHeight", calendarWeekdayHeaderHeight.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(calendarYearDock, "CalendarYearHeaderDock", w);
            Serializer.SerializeEnum(calendarYearHeaderStyle, "CalendarYearHeaderStyle", w);
            w.WriteElementString("CalendarYearHeaderHeight", calendarYearHeaderHeight.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(calendarMonthDock, "CalendarMonthHeaderDock", w);
            Serializer.SerializeEnum(calendarMonthHeaderStyle, "CalendarMonthHeaderStyle", w);
            w.WriteElementString("CalendarMonthHeaderHeight", calendarMonthHeaderHeight.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeColor(surroundingDaysColor, "CalendarSurroundingDaysColor", w);
            w.WriteElementString("CalendarShowSurroundingDays", showSurroundingDays.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(singleLineHeader, "CalendarSingleLineHeader", w);

            // The simple edit flag is written last. Deserialize stores it straight into the field,
            // and its closing SetNewFormat applies it.
            w.WriteElementString("SimpleEdit", simpleEdit.ToString(System.Globalization.CultureInfo.InvariantCulture));

            return true;
        }

        /// <summary>
        /// Deserializes Xml using the <see cref="T:System.Xml.XmlNodeReader" /> to set the values of this <see cref="T:FarPoint.Win.Spread.CellType.DateTimeCellType" />.
        /// </summary>
        /// <param name="r">The <see cref="T:System.Xml.XmlNodeReader" />.</param>
        /// <returns>Always true.</returns>

        public override bool Deserialize(XmlNodeReader r)
        {
            // The loop reads element, text and end-element nodes in turn. An element name sets a
            // flag, the following text node is applied to the flagged property, and the end
            // element clears the flag. String and font elements are read whole on the spot
            // instead.
            bool doName = true;
            bool gregorian = false;
            bool calendar = false;
            bool dateTimeFormat = false;
            bool maximumDate = false;
            bool maximumTime = false;
            bool minimumTime = false;
            bool minimumDate = false;
            bool shortDayNames = false;
            bool shortMonthNames = false;
            bool dayNames = false;
            bool monthNames = false;
            bool calShortDayNames = false;
            bool calShortMonthNames = false;
            bool calDayNames = false;
            bool calMonthNames = false;
            bool timeSeparator = false;
            bool twoDigitYearMax = false;
            bool spinButton = false;
            bool calDayBackColor = false;
            bool calDayForeColor = false;
            bool calWeekdayBackColor = false;
            bool calWeekdayForeColor = false;
            bool calYearBackColor = false;
            bool calYearForeColor = false;
            bool calMonthBackColor = false;
            bool calMonthForeColor = false;
            bool calWeekdayDock = false;
            bool calWeekdayHeaderHeight = false;
            bool calYearDock = false;
            bool calYearHeaderStyle = false;
            bool calYearHeaderHeight = false;
            bool calMonthDock = false;
            bool calMonthHeaderStyle = false;
            bool calMonthHeaderHeight = false;
            bool calShowSurroundingDays = false;
            bool calSurroundingDaysColor = false;
            bool calSingleLineHeader = false;
            bool dateNow = false;
            bool dateDefault = false;
            bool timeDefault = false;
            bool editorValue = false;
            bool simpleEdit = false;
            // Running positions into the name arrays, one per list. Each value element writes its
            // slot and advances the position.
            int si = 0;
            int ni = 0;
            int wi = 0;
            int qi = 0;
            int ji = 0;
            int ui = 0;
            int ei = 0;
            int zi = 0;

            // Base settings are read first. An empty element has no children, so there is nothing
            // more to read.
            base.Deserialize(r);
            if (r.IsEmptyElement == true) return true;

            while (true)
            {
                // After a font element is extracted, doName is false, so the loop handles the
                // reader's current node without calling Read first.
                if (doName) { if (!r.Read()) break; }
                else doName = true;
                switch (r.NodeType)
                {
                    // Element names are matched in order. ShortDayValue, DayValue and the other
                    // value elements write into the arrays returned by the properties, allocating
                    // them through the setters when they are null. Names not listed leave every
                    // flag unchanged.
                    case XmlNodeType.Element:
                        /*** element ***/
                        #region Element
                        if (r.Name.Equals("AMString")) { AMString = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("GregorianCalendar") && !r.IsEmptyElement) { gregorian = true; continue; }
                        else if (r.Name.Equals("Calendar") && !r.IsEmptyElement) { calendar = true; continue; }
                        else if (r.Name.Equals("DateSeparator")) { DateSeparator = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("DateTimeFormat")) { dateTimeFormat = true; continue; }
                        else if (r.Name.Equals("CalendarSingleLineHeader")) { calSingleLineHeader = true; continue; }
                        else if (r.Name.Equals("CalendarDayBackColor")) { calDayBackColor = true; continue; }
                        else if (r.Name.Equals("CalendarDayForeColor")) { calDayForeColor = true; continue; }
                        else if (r.Name.Equals("CalendarDayFont")) { CalendarDayFont = Serializer.DeserializeFont(Serializer.ExtractNode(r)); doName = false; continue; }
                        else if (r.Name.Equals("CalendarWeekdayBackColor")) { calWeekdayBackColor = true; continue; }
                        else if (r.Name.Equals("CalendarWeekdayForeColor")) { calWeekdayForeColor = true; continue; }
                        else if (r.Name.Equals("CalendarWeekdayFont")) { CalendarWeekdayFont = Serializer.DeserializeFont(Serializer.ExtractNode(r)); doName = false; continue; }
                        else if (r.Name.Equals("CalendarYearBackColor")) { calYearBackColor = true; continue; }
                        else if (r.Name.Equals("CalendarYearForeColor")) { calYearForeColor = true; continue; }
                        else if (r.Name.Equals("CalendarYearFont")) { CalendarYearFont = Serializer.DeserializeFont(Serializer.ExtractNode(r)); doName = false; continue; }
                        else if (r.Name.Equals("CalendarMonthBackColor")) { calMonthBackColor = true; continue; }
                        else if (r.Name.Equals("CalendarMonthForeColor")) { calMonthForeColor = true; continue; }
                        else if (r.Name.Equals("CalendarMonthFont")) { CalendarMonthFont = Serializer.DeserializeFont(Serializer.ExtractNode(r)); doName = false; continue; }
                        else if (r.Name.Equals("CalendarWeekdayHeaderDock")) { calWeekdayDock = true; continue; }
                        else if (r.Name.Equals("CalendarWeekdayHeaderHeight")) { calWeekdayHeaderHeight = true; continue; }
                        else if (r.Name.Equals("CalendarYearHeaderDock")) { calYearDock = true; continue; }
                        else if (r.Name.Equals("CalendarYearHeaderStyle")) { calYearHeaderStyle = true; continue; }
                        else if (r.Name.Equals("CalendarYearHeaderHeight")) { calYearHeaderHeight = true; continue; }
                        else if (r.Name.Equals("CalendarMonthHeaderDock")) { calMonthDock = true; continue; }
                        else if (r.Name.Equals("CalendarMonthHeaderStyle")) { calMonthHeaderStyle = true; continue; }
                        else if (r.Name.Equals("CalendarMonthHeaderHeight")) { calMonthHeaderHeight = true; continue; }
                        else if (r.Name.Equals("CalendarShowSurroundingDays")) { calShowSurroundingDays = true; continue; }
                        else if (r.Name.Equals("CalendarSurroundingDaysColor")) { calSurroundingDaysColor = true; continue; }
                        else if (r.Name.Equals("ShortDayNames")) { shortDayNames = true; continue; }
                        else if (r.Name.Equals("ShortMonthNames")) { shortMonthNames = true; continue; }
                        else if (r.Name.Equals("DayNames")) { dayNames = true; continue; }
                        else if (r.Name.Equals("MonthNames")) { monthNames = true; continue; }
                        else if (r.Name.Equals("CalendarShortDayNames")) { shortDayNames = true; continue; }
                        else if (r.Name.Equals("CalendarShortMonthNames")) { shortMonthNames = true; continue; }
                        else if (r.Name.Equals("CalendarDayNames")) { dayNames = true; continue; }
                        else if (r.Name.Equals("CalendarMonthNames")) { monthNames = true; continue; }
                        else if (r.Name.Equals("ShortDayValue")) { if (ShortDayNames == null) ShortDayNames = new string[] { "", "", "", "", "", "", "" }; ShortDayNames[si++] = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("ShortMonthValue")) { if (ShortMonthNames == null) ShortMonthNames = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "" }; ShortMonthNames[ni++] = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("DayValue")) { if (DayNames == null) DayNames = new string[] { "", "", "", "", "", "", "" }; DayNames[wi++] = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("MonthValue"))
                        {
                            // A null MonthNames is first replaced through the setter with 13 empty
                            // slots, and then each MonthValue writes the next slot through the
                            // getter.
                            if (MonthNames == null) MonthNames = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "" };
                            MonthNames[qi++] = Serializer.DeserializeString(r);
                            // Once the twelfth month name is in, the formatter is rebuilt with the
                            // full regional set, so the month names take effect before the rest of
                            // the XML is read.
                            if (qi == 12)
                            {
                                formatter = new MaskFormatter(maskType, formatString);
                                formatter.RegionSettings.Calendar = formatInfo.Calendar;
                                ApplyParentRegionSettings();
                                formatter.RegionSettings.AMDesignator = GetAMStringDesignator();
                                formatter.RegionSettings.DateSeparator = GetDateSeparatorString();
                                formatter.RegionSettings.DayNames = this.GetDayNames();
                                formatter.RegionSettings.MonthNames = this.GetMonthNames();
                                formatter.RegionSettings.PMDesignator = GetPMStringDesignator();
                                formatter.RegionSettings.AbbreviatedDayNames = this.GetShortDayNames();
                                formatter.RegionSettings.AbbreviatedMonthNames = this.GetShortMonthNames();
                                formatter.RegionSettings.TimeSeparator = GetTimeSeparatorString();
                                enumeratedType = EnumeratedType.Custom_Cell_Type;
                                this.SetNewFormat();
                            }
                            continue;
                        }
                        else if (r.Name.Equals("CalendarShortDayValue")) { if (calendarShortDayNames == null) calendarShortDayNames = new string[] { "", "", "", "", "", "", "" }; calendarShortDayNames[ui++] = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("CalendarShortMonthValue")) { if (calendarShortMonthNames == null) calendarShortMonthNames = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "" }; calendarShortMonthNames[ji++] = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("CalendarDayValue")) { if (calendarDayNames == null) calendarDayNames = new string[] { "", "", "", "", "", "", "" }; calendarDayNames[ei++] = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("CalendarMonthValue")) { if (calendarMonthNames == null) calendarMonthNames = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "" }; calendarMonthNames[zi++] = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("MaximumDate")) { maximumDate = true; continue; }
                        else if (r.Name.Equals("MaximumTime")) { maximumTime = true; continue; }
                        else if (r.Name.Equals("MinimumTime")) { minimumTime = true; continue; }
                        else if (r.Name.Equals("MinimumDate")) { minimumDate = true; continue; }
                        else if (r.Name.Equals("PMString")) { PMString = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("SpinButton")) { spinButton = true; continue; }
                        else if (r.Name.Equals("CalendarOkText")) { calendarOkText = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("CalendarCancelText")) { calendarCancelText = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("CalendarTodayText")) { calendarTodayText = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("ClockNowText")) { clockNowText = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("dateNow")) { dateNow = true; continue; }
                        else if (r.Name.Equals("DateDefault")) { dateDefault = true; continue; }
                        else if (r.Name.Equals("TimeDefault")) { timeDefault = true; continue; }
                        else if (r.Name.Equals("EditorValue")) { editorValue = true; continue; }
                        else if (r.Name.Equals("TimeSeparator")) { TimeSeparator = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("TwoDigitYearMax") && !r.IsEmptyElement) { twoDigitYearMax = true; continue; }
                        else if (r.Name.Equals("UserDefinedFormat")) { UserDefinedFormat = Serializer.DeserializeString(r); continue; }
                        else if (r.Name.Equals("SimpleEdit")) { simpleEdit = true; continue; }
                        #endregion
                        break;
                    // Text is applied for the first flag found set, through the property setters,
                    // so values get the same checks and formatter updates as when set in code;
                    // simpleEdit goes straight to its field. Serialize writes DateTimeFormat
                    // before UserDefinedFormat, so UserDefined is active when the pattern arrives.
                    // XmlConvert.ToBoolean accepts only lowercase true and false, while
                    // bool.ToString writes True or False, hence the ToLower calls.
                    case XmlNodeType.Text:
                        /*** text ***/
                        #region Text
                        if (gregorian) Calendar = new System.Globalization.GregorianCalendar((System.Globalization.GregorianCalendarTypes)Serializer.DeserializeEnumValue(r.Value, typeof(System.Globalization.GregorianCalendarTypes)));
                        else if (calendar) Calendar = (System.Globalization.Calendar)typeof(System.Globalization.Calendar).Assembly.CreateInstance(r.Value);
                        else if (dateTimeFormat) this.DateTimeFormat = (DateTimeFormat)Serializer.DeserializeEnumValue(r.Value, typeof(DateTimeFormat));
                        else if (maximumDate) MaximumDate = DateTime.Parse(r.Value, System.Globalization.CultureInfo.InvariantCulture);
                        else if (maximumTime) MaximumTime = TimeSpan.Parse(r.Value);
                        else if (minimumDate) MinimumDate = DateTime.Parse(r.Value, System.Globalization.CultureInfo.InvariantCulture);
                        else if (minimumTime) MinimumTime = TimeSpan.Parse(r.Value);
                        else if (spinButton) SpinButton = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        else if (dateNow) this.dateNow = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        else if (dateDefault) this.DateDefault = DateTime.Parse(r.Value, System.Globalization.CultureInfo.InvariantCulture);
                        else if (timeDefault) this.TimeDefault = DateTime.Parse(r.Value, System.Globalization.CultureInfo.InvariantCulture);
                        else if (editorValue) this.EditorValue = (DateTimeEditorValue)Serializer.DeserializeEnumValue(r.Value, typeof(DateTimeEditorValue));
                        else if (calDayBackColor) CalendarDayBackColor = Serializer.DeserializeColorValue(r.Value);
                        else if (calDayForeColor) CalendarDayForeColor = Serializer.DeserializeColorValue(r.Value);
                        else if (calWeekdayBackColor) CalendarWeekdayBackColor = Serializer.DeserializeColorValue(r.Value);
                        else if (calWeekdayForeColor) CalendarWeekdayForeColor = Serializer.DeserializeColorValue(r.Value);
                        else if (calYearBackColor) CalendarYearBackColor = Serializer.DeserializeColorValue(r.Value);
                        else if (calYearForeColor) CalendarYearForeColor = Serializer.DeserializeColorValue(r.Value);
                        else if (calMonthBackColor) CalendarMonthBackColor = Serializer.DeserializeColorValue(r.Value);
                        else if (calMonthForeColor) CalendarMonthForeColor = Serializer.DeserializeColorValue(r.Value);
                        else if (calWeekdayDock) CalendarWeekdayHeaderDock = (WeekdayDock)Serializer.DeserializeEnumValue(r.Value, typeof(WeekdayDock));
                        else if (calWeekdayHeaderHeight) CalendarWeekdayHeaderHeight = XmlConvert.ToInt32(r.Value);
                        else if (calYearDock) CalendarYearHeaderDock = (HeaderDock)Serializer.DeserializeEnumValue(r.Value, typeof(HeaderDock));
                        else if (calYearHeaderStyle) CalendarYearHeaderStyle = (HeaderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(HeaderStyle));
                        else if (calYearHeaderHeight) CalendarYearHeaderHeight = XmlConvert.ToInt32(r.Value);
                        else if (calMonthDock) CalendarMonthHeaderDock = (HeaderDock)Serializer.DeserializeEnumValue(r.Value, typeof(HeaderDock));
                        else if (calMonthHeaderStyle) CalendarMonthHeaderStyle = (HeaderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(HeaderStyle));
                        else if (calMonthHeaderHeight) CalendarMonthHeaderHeight = XmlConvert.ToInt32(r.Value);
                        else if (calShowSurroundingDays) CalendarShowSurroundingDays = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        else if (calSurroundingDaysColor) CalendarSurroundingDaysColor = Serializer.DeserializeColorValue(r.Value);
                        else if (calSingleLineHeader) CalendarSingleLineHeader = (SingleLineHeader)Serializer.DeserializeEnumValue(r.Value, typeof(SingleLineHeader));
                        else if (timeSeparator) TimeSeparator = r.Value;
                        else if (twoDigitYearMax) TwoDigitYearMax = XmlConvert.ToInt32(r.Value);
                        else if (simpleEdit) this.simpleEdit = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    #endregion

                    // Each end element clears its flag, so later text nodes are not applied to a
                    // property already read.
                    case XmlNodeType.EndElement:
                        /*** end element ***/
                        #region EndElement
                        if (r.Name.Equals("GregorianCalendar")) { gregorian = false; continue; }
                        else if (calendar && r.Name.Equals("Calendar")) { calendar = false; continue; }
                        else if (dateTimeFormat && r.Name.Equals("DateTimeFormat")) { dateTimeFormat = false; continue; }
                        else if (shortMonthNames && r.Name.Equals("ShortMonthNames")) { shortMonthNames = false; continue; }
                        else if (shortDayNames && r.Name.Equals("ShortDayNames")) { shortMonthNames = false; continue; }
                        else if (monthNames && r.Name.Equals("MonthNames")) { monthNames = false; continue; }
                        else if (dayNames && r.Name.Equals("DayNames")) { dayNames = false; continue; }
                        else if (calShortMonthNames && r.Name.Equals("CalendarShortMonthNames")) { calShortMonthNames = false; continue; }
                        else if (calShortDayNames && r.Name.Equals("CalendarShortDayNames")) { calShortMonthNames = false; continue; }
                        else if (calMonthNames && r.Name.Equals("CalendarMonthNames")) { calMonthNames = false; continue; }
                        else if (calDayNames && r.Name.Equals("CalendarDayNames")) { calDayNames = false; continue; }
                        else if (maximumDate && r.Name.Equals("MaximumDate")) { maximumDate = false; continue; }
                        else if (maximumTime && r.Name.Equals("MaximumTime")) { maximumTime = false; continue; }
                        else if (minimumDate && r.Name.Equals("MinimumDate")) { minimumDate = false; continue; }
                        else if (minimumTime && r.Name.Equals("MinimumTime")) { minimumTime = false; continue; }
                        else if (timeSeparator && r.Name.Equals("TimeSeparator")) { timeSeparator = false; continue; }
                        else if (twoDigitYearMax && r.Name.Equals("TwoDigitYearMax")) { twoDigitYearMax = false; continue; }
                        else if (spinButton && r.Name.Equals("SpinButton")) { spinButton = false; continue; }
                        else if (calDayBackColor && r.Name.Equals("CalendarDayBackColor")) { calDayBackColor = false; continue; }
                        else if (calDayForeColor && r.Name.Equals("CalendarDayForeColor")) { calDayForeColor = false; continue; }
                        else if (calWeekdayBackColor && r.Name.Equals("CalendarWeekdayBackColor")) { calWeekdayBackColor = false; continue; }
                        else if (calWeekdayForeColor && r.Name.Equals("CalendarWeekdayForeColor")) { calWeekdayForeColor = false; continue; }
                        else if (calYearBackColor && r.Name.Equals("CalendarYearBackColor")) { calYearBackColor = false; continue; }
                        else if (calYearForeColor && r.Name.Equals("CalendarYearForeColor")) { calYearForeColor = false; continue; }
                        else if (calMonthBackColor && r.Name.Equals("CalendarMonthBackColor")) { calMonthBackColor = false; continue; }
                        else if (calMonthForeColor && r.Name.Equals("CalendarMonthForeColor")) { calMonthForeColor = false; continue; }
                        else if (calWeekdayDock && r.Name.Equals("CalendarWeekdayHeaderDock")) { calWeekdayDock = false; continue; }
                        else if (calWeekdayHeaderHeight && r.Name.Equals("CalendarWeekdayHeaderHeight")) { calWeekdayHeaderHeight = false; continue; }
                        else if (calYearDock && r.Name.Equals("CalendarYearHeaderDock")) { calYearDock = false; continue; }
                        else if (calYearHeaderHeight && r.Name.Equals("CalendarYearHeaderHeight")) { calYearHeaderHeight = false; continue; }
                        else if (calYearHeaderStyle && r.Name.Equals("CalendarYearHeaderStyle")) { calYearHeaderStyle = false; continue; }
                        else if (calMonthDock && r.Name.Equals("CalendarMonthHeaderDock")) { calMonthDock = false; continue; }
                        else if (calMonthHeaderHeight && r.Name.Equals("CalendarMonthHeaderHeight")) { calMonthHeaderHeight = false; continue; }
                        else if (calMonthHeaderStyle && r.Name.Equals("CalendarMonthHeaderStyle")) { calMonthHeaderStyle = false; continue; }
                        else if (calSurroundingDaysColor && r.Name.Equals("CalendarSurroundingDaysColor")) { calSurroundingDaysColor = false; continue; }
                        else if (calShowSurroundingDays && r.Name.Equals("CalendarShowSurroundingDays")) { calShowSurroundingDays = false; continue; }
                        else if (calSingleLineHeader && r.Name.Equals("CalendarSingleLineHeader")) { calSingleLineHeader = false; continue; }
                        else if (dateNow && r.Name.Equals("dateNow")) { dateNow = false; continue; }
                        else if (dateDefault && r.Name.Equals("DateDefault")) { dateDefault = false; continue; }
                        else if (timeDefault && r.Name.Equals("TimeDefault")) { timeDefault = false; continue; }
                        else if (editorValue && r.Name.Equals("EditorValue")) { editorValue = false; continue; }
                        else if (r.Name.Equals("SimpleEdit")) { simpleEdit = false; continue; }
                        break;
                        #endregion
                }
            }
            // After the whole element is read, the formatter is rebuilt with all loaded regional
            // values. SetNewFormat then applies simpleEdit, which the loop stored only in the
            // field.
            formatter = new MaskFormatter(maskType, formatString);
            formatter.RegionSettings.Calendar = formatInfo.Calendar;
            ApplyParentRegionSettings();
            formatter.RegionSettings.AMDesignator = GetAMStringDesignator();
            formatter.RegionSettings.DateSeparator = GetDateSeparatorString();
            formatter.RegionSettings.DayNames = this.GetDayNames();
            formatter.RegionSettings.MonthNames = this.GetMonthNames();
            formatter.RegionSettings.PMDesignator = GetPMStringDesignator();
            formatter.RegionSettings.AbbreviatedDayNames = this.GetShortDayNames();
            formatter.RegionSettings.AbbreviatedMonthNames = this.GetShortMonthNames();
            formatter.RegionSettings.TimeSeparator = GetTimeSeparatorString();
            enumeratedType = EnumeratedType.Custom_Cell_Type;
            this.SetNewFormat();
            return true;
        }

        private void ApplyParentRegionSettings()
        {
            // Only a RegionalSettings instance can take a parent. The parent is built from a
            // writable clone of the current culture carrying formatInfo, and its names come from
            // formatInfo, so it reflects the calendar's and culture's names without the custom
            // overrides. Every caller runs this after assigning the formatter's calendar.
            if (formatter.RegionSettings is RegionalSettings settings)
            {
                System.Globalization.CultureInfo info = (System.Globalization.CultureInfo)CultureInfo.CurrentCulture.Clone();
                info.DateTimeFormat = formatInfo;
                settings.ParentRegionSettings = new RegionalSettings(info);
                settings.ParentRegionSettings.DayNames = formatInfo.DayNames;
                settings.ParentRegionSettings.AbbreviatedDayNames = formatInfo.AbbreviatedDayNames;
                settings.ParentRegionSettings.MonthNames = formatInfo.MonthNames;
                settings.ParentRegionSettings.AbbreviatedMonthNames = formatInfo.AbbreviatedMonthNames;
            }
        }
        // ********** Validator **********
        /// <summary>
        /// Determines whether the specified value is a valid date and is within range , if any.
        /// </summary>
        /// <param name="value">An object in any formula or database representation of a date or time.</param>
        /// <remarks>If the <see cref="P:FarPoint.Win.Spread.CellType.DateTimeCellType.SimpleEdit" /> property is <b>true</b>, non-empty values will be valid, including word dismissal characters.</remarks>
        /// <returns>true if the specified object is valid with the current cell type settings; otherwise, false.</returns>
        public override bool IsValid(object value)
        {
            // The sentinel is rejected before anything else.
            if (value == IncompleteValue) return false;
            // Null, DBNull and empty text count as valid, so an empty cell always passes.
            if (value == null || value == System.DBNull.Value || ((value is string) && (((string)value).Length == 0)))
            {
                return true;
            }
            System.DateTime tmpDate;
            try
            {
                // Each step runs only if the previous one threw. First comes an exact parse of
                // text against the current pattern, using the current culture rather than
                // formatInfo, and otherwise CalcConvert. Next, outside simple edit, a number is
                // read as an OLE Automation date, so "1.5" means noon on the day after that
                // scheme's base date. Last, text under the Japanese calendar is parsed with the
                // extended format info.
                try
                {
                    System.DateTime date;
                    if (value is string && DateTime.TryParseExact((string)value, this.GetFormatString(), CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                        tmpDate = date;
                    else
                        tmpDate = CalcConvert.ToDateTime(value);
                }
                catch
                {
                    try
                    {
                        // Simple edit skips the numeric reading by forcing the next fallback at
                        // once.
                        if (SimpleEdit) throw new System.ArgumentException();
                        tmpDate = System.DateTime.FromOADate(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    }
                    catch
                    {
                        // When this last fallback also fails, ArgumentException reaches the outer
                        // handler, so every failed conversion ends in false.
                        if (formatInfo.Calendar is System.Globalization.JapaneseCalendar && value is string)
                        {
                            DateTimeFormatInfo japaneseCalendarFormatInfo = Win.SuperEdit.CalendarHelper.DateTimeFormatInfoEx;
                            DateTime dt;
                            object result = null;
                            if (DateTime.TryParse(value.ToString(), japaneseCalendarFormatInfo, DateTimeStyles.None, out dt))
                            {
                                result = dt;
                            }
                            if (result is System.DateTime) tmpDate = (System.DateTime)result;
                            else throw new System.ArgumentException();
                        }
                        else
                            throw new System.ArgumentException();
                    }
                }
            }
            catch (System.ArgumentException)
            {
                return false;
            }
            // The range check uses the full limits and is inclusive at both ends. With a minimum
            // at 09:00 on some day, 08:59 that day fails and 09:00 passes.
            if (minDateTime <= tmpDate && tmpDate <= maxDateTime) return true;
            return false;
        }
        /// <summary>
        /// Gets or sets the calendar instance.
        /// </summary>
        /// <remarks>Derived <b>Calendar</b> classes are not supported. Only a calendar that is one of the optional calendars of the current culture can be set.</remarks>
        [FpDescription("DateTimeCellType.Calendar"),
        TypeConverter(typeof(global::CalendarConverter)),
        RefreshProperties(RefreshProperties.All)]
        public System.Globalization.Calendar Calendar
        {
            get
            {
                return formatInfo.Calendar;
            }
            set
            {
                // Null is rejected. A calendar of the same kind as the current one, and for
                // Gregorian also of the same CalendarType, changes nothing.
                if (value == null) throw (new ArgumentNullException("value"));
                if (value is System.Globalization.GregorianCalendar && formatInfo.Calendar is System.Globalization.GregorianCalendar)
                {
                    if (((System.Globalization.GregorianCalendar)value).CalendarType.Equals(
                        ((System.Globalization.GregorianCalendar)formatInfo.Calendar).CalendarType))
                        return;
                }
                else if (formatInfo.Calendar.GetType().Equals(value.GetType())) return;

                // Only a type among the current culture's optional calendars is accepted; any
                // other is ignored without an error.
                bool flag = false;
                foreach (System.Globalization.Calendar var in CultureInfo.CurrentCulture.OptionalCalendars)
                {
                    if (var.GetType().Equals(value.GetType()))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag) return;

                // After the calendar is assigned, SetNewFormat reapplies the format, and then the
                // formatter's regional settings and their parent are pointed at the new calendar.
                formatInfo.Calendar = value;
                if (!(value is System.Globalization.JapaneseCalendar))
                    formatInfo.Calendar.TwoDigitYearMax = this.TwoDigitYearMax;
                this.SetNewFormat();
                formatter.RegionSettings.Calendar = value;
                ApplyParentRegionSettings();
            }
        }

        /// <summary>
        /// Gets or sets the maximum year that can be entered in a two-digit year format. 
        /// </summary>
        [FpDescription("DateTimeCellType.TwoDigitYearMax")
        ]
        public int TwoDigitYearMax
        {
            get
            {
                // Read from whatever calendar formatInfo currently holds.
                return formatInfo.Calendar.TwoDigitYearMax;
            }
            set
            {
                // Japanese and Taiwan calendars ignore the value. The range is checked for
                // Gregorian, Korean and Julian (100 to 9999), Hijri (100 to 9666) and Hebrew (5343
                // to 6000), and any other calendar is not checked here. For example, with 2049 a
                // two-digit year of 49 means 2049 and 50 means 1950.
                if (formatInfo.Calendar is System.Globalization.JapaneseCalendar || formatInfo.Calendar is System.Globalization.TaiwanCalendar) return;
                if (formatInfo.Calendar is System.Globalization.GregorianCalendar || formatInfo.Calendar is System.Globalization.KoreanCalendar || formatInfo.Calendar is System.Globalization.JulianCalendar)
                {
                    if (value < 100 || value > 9999)
                        throw new ArgumentOutOfRangeException("value", value, global::SpreadResources.ResourceStrings2.GetString("RalraNo.GregorianCalendar.ValueOutOfRange"));
                }
                if (formatInfo.Calendar is System.Globalization.HijriCalendar)
                {
                    if (value < 100 || value > 9666)
                        throw new ArgumentOutOfRangeException("value", value, global::SpreadResources.ResourceStrings2.GetString("RalraNo.HijriCalendar.ValueOutOfRange"));
                }

                if (formatInfo.Calendar is System.Globalization.HebrewCalendar)
                {
                    if (value < 5343 || value > 6000)
                        throw new ArgumentOutOfRangeException("value", value, global::SpreadResources.ResourceStrings2.GetString("RalraNo.HebrewCalendar.ValueOutOfRange"));
                }
                // The value is stored in the calendar and copied to the formatter's regional
                // settings. An open, visible editor with a value is then refreshed as in the other
                // setters.
                formatInfo.Calendar.TwoDigitYearMax = value;
                if (formatter == null)
                    formatter = new MaskFormatter(maskType, formatString);
                formatter.RegionSettings.TwoDigitYearMax = value;
                if (editor != null)
                {
                    editor.Formatter = formatter;
                    if (editor.Value != null && editor.Visible)
                    {
                        bool isEmpty = false;
                        if (editor.Value is string) isEmpty = ((string)editor.Value).ToString().Length == 0;
                        if (!isEmpty)
                        {
                            editor.RefreshMaskFormat(CalcConvert.ToDateTime(editor.Value));
                        }
                    }
                }
            }
        }
        private bool ShouldSerializeTwoDigitYearMax()
        {
            // The comparison is with the culture's default calendar, not with a fresh calendar of
            // the same type. After a calendar switch, the value may therefore differ and be
            // written even if it was never set.
            System.Globalization.Calendar calendar = CultureInfo.CurrentCulture.DateTimeFormat.Calendar;
            return !(this.formatInfo.Calendar.TwoDigitYearMax == calendar.TwoDigitYearMax);
        }
        /// <summary>
        /// Determines whether the specified <see cref="T:System.Windows.Forms.Control" /> is a <see cref="T:FarPoint.Win.Spread.CellType.GeneralEditor" />.
        /// </summary>
        /// <param name="control">The <see cref="T:System.Windows.Forms.Control" /> to test.</param>
        /// <returns>true if the control is a <see cref="T:FarPoint.Win.Spread.CellType.GeneralEditor" />; otherwise, false.</returns>
        public bool IsReusable(System.Windows.Forms.Control control)
        {
            // Any GeneralEditor can be reused; nothing else about the control is checked.
            return control is GeneralEditor;
        }
        /// <summary>
        /// Initializes editor control.
        /// </summary>
        /// <param name="control">The generic control that contains <see cref="T:FarPoint.Win.Spread.CellType.GeneralEditor" /> control.</param>
        /// <param name="appearance">The scaleable appearance of cell.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        public override void InitializeEditorControl(System.Windows.Forms.Control control, Appearance appearance, float zoomFactor)
        {
            // The sub-editor is prepared first, as in GetEditorControl, so a reused editor still
            // has one built for this cell type, and a calendar dialog gets the current date
            // limits.
            this.InitializeSubEditorControlEx(appearance);
            base.InitializeEditorControl(control, appearance, zoomFactor);
        }

        /// <summary>
        /// Gets, or creates and initializes, an editor control associated with 
        /// this <see cref="T:FarPoint.Win.Spread.CellType.DateTimeCellType" />.
        /// </summary>
        /// <param name="parent">The control that contains Control.</param>
        /// <param name="appearance">The scaleable appearance of cell.</param>
        /// <param name="zoomFactor">The current zoom factor.</param>
        /// <returns>A cell editor.</returns>
        public virtual System.Windows.Forms.Control GetEditorControl(System.Windows.Forms.Control parent, Appearance appearance, float zoomFactor)
        {
            // Passes this instance, which implements the reuse interfaces, to
            // GetReusableEditorControl together with the parent, appearance and zoom factor.
            return GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }
    }
}
