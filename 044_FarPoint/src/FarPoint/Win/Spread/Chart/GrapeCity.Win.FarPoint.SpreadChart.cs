/// <summary>
/// Provides pieces of a chart editor: a series list box, a button that keeps the Tab key, event
/// data for segment changes, a date/time label-format editor with its plugin, a general-format
/// plugin, and parsers for Excel-style format codes. DateTimeFormatterPlugin creates one
/// DateTimeFormatEditor2 on first use and passes itself in, so the editor's selection handlers can
/// raise the plugin's FormatCodeChanged event. Writing a code into the editor runs
/// QuotedFormatCodeParser, which splits off a "[$-hex]" culture prefix and drops ';' and '@'; the
/// editor then selects the matching locale, calendar and pattern. Going the other way,
/// BuildFormatCode rebuilds that prefix from the chosen culture and calendar, and the plugin's
/// Clone joins that prefix to the pattern to copy its state. Inside the editor, the shared
/// ignoreSelectionChanged flag keeps the pattern and calendar handlers quiet while code changes the
/// selection, and the cached formatCode field is returned in preference to the selected pattern.
/// </summary>
internal class SeriesListBox : System.Windows.Forms.ListBox {
    /// <summary>
    /// The -1 that IndexOfSeries returns for "not found" is ignored here, so its result can be
    /// passed straight in without a check. Any other index goes to ListBox.RefreshItem.
    /// </summary>
    public void RefreshItemIfValid(int a) {
        if (a == -1) {
            return;
        }
        base.RefreshItem(a);
    }

    /// <summary>
    /// Linear scan that compares each item's Series by reference, so a different Series object with
    /// equal content does not match. Every item must be a SeriesSelection, or the cast throws. The
    /// first match wins, and -1 means no item holds the series.
    /// </summary>
    public int IndexOfSeries(FarPoint.Win.Chart.Series a) {
        for (int i = 0, c = this.Items.Count; i < c; i++) {
            if (object.ReferenceEquals(((FarPoint.Win.Spread.Chart.ChartSelectDataSource.SeriesSelection)this.Items[i]).Series, a)) {
                return i;
            }
        }
        return -1;
    }
}

internal class TabKeyButton : System.Windows.Forms.Button {
    /// <summary>
    /// Returning true for Tab makes the button receive the Tab key as input instead of letting
    /// focus move on. All other keys keep the base behaviour.
    /// </summary>
    protected override bool IsInputKey(System.Windows.Forms.Keys a) {
        if (a == System.Windows.Forms.Keys.Tab) {
            return true;
        }
        return base.IsInputKey(a);
    }
}

namespace FarPoint.Win.Spread.Chart {
    public class SegmentDataChangedEventArgs : System.EventArgs {
        public SegmentDataChangedEventArgs(bool countChanged) : this(countChanged, false) { }
        public SegmentDataChangedEventArgs(bool countChanged, bool formulaChanged) {
            // A formula change implies a count change: (false, true) gives CountChanged true and
            // FormulaChanged true. The other two flags are set later by the longer constructors.
            this._countChanged = countChanged | formulaChanged;
            this._formulaChanged = formulaChanged;
        }
        public bool CountChanged {
            get { return this._countChanged; }
        }
        public bool FormulaChanged {
            get { return this._formulaChanged; }
        }
        public bool RangeRemoved {
            get { return this._rangeRemoved; }
        }
        /// <summary>
        /// Shared instance with every flag false. No property has a setter, so one instance can
        /// serve all callers.
        /// </summary>
        public static readonly SegmentDataChangedEventArgs Empty = new SegmentDataChangedEventArgs(false, false);
        /// <summary>
        /// Chains through the three-argument constructor to the two-argument one, so the
        /// countChanged OR formulaChanged rule still applies before the removal flags are set.
        /// </summary>
        public SegmentDataChangedEventArgs(bool countChanged, bool formulaChanged, bool sheetRemoved, bool rangeRemoved) : this(countChanged, formulaChanged, sheetRemoved) {
            this._rangeRemoved = rangeRemoved;
        }
        public bool SheetRemoved {
            get { return this._sheetRemoved; }
        }
        public SegmentDataChangedEventArgs(bool countChanged, bool formulaChanged, bool sheetRemoved) : this(countChanged, formulaChanged) {
            this._sheetRemoved = sheetRemoved;
        }
        private bool _countChanged;
        private bool _formulaChanged;
        private bool _sheetRemoved;
        private bool _rangeRemoved;
    }
}

/// <summary>
/// Editor built from three combo boxes: pattern, locale and calendar. Choosing a locale refills the
/// calendars and then the patterns. Choosing a calendar refills the patterns. The formatCode field
/// caches the code the user last picked or that was last parsed.
/// </summary>
internal class DateTimeFormatEditor2 : System.Windows.Forms.UserControl {
    /// <summary>
    /// Orders cultures by DisplayName using string.CompareTo, which compares with the current
    /// culture's rules.
    /// </summary>
    private class CultureNameComparer : System.Collections.Generic.IComparer<System.Globalization.CultureInfo> {
        public int Compare(System.Globalization.CultureInfo a, System.Globalization.CultureInfo b) {
            return a.DisplayName.CompareTo(b.DisplayName);
        }
    }

    /// <summary>
    /// Wraps a culture so the combo box shows its DisplayName while SelectedItem still yields the
    /// CultureInfo.
    /// </summary>
    private class CultureItem {
        private System.Globalization.CultureInfo culture;
        public CultureItem(System.Globalization.CultureInfo a) {
            this.culture = a;
        }
        public System.Globalization.CultureInfo Culture {
            get {
                return this.culture;
            }
        }
        public override string ToString() {
            return this.culture.DisplayName;
        }
    }

    /// <summary>
    /// Orders calendars by the same text the combo box shows, so the list reads alphabetically.
    /// </summary>
    private class CalendarItemComparer : System.Collections.Generic.IComparer<DateTimeFormatEditor2.CalendarItem> {
        public int Compare(DateTimeFormatEditor2.CalendarItem a, DateTimeFormatEditor2.CalendarItem b) {
            return a.ToString().CompareTo(b.ToString());
        }
    }

    private class CalendarItem {
        private System.Globalization.Calendar calendar;
        public CalendarItem(System.Globalization.Calendar a) {
            this.calendar = a;
        }
        /// <summary>
        /// Display text is the calendar type's name without a trailing "Calendar", plus the value
        /// of a CalendarType property in parentheses when reflection finds one. For example, a
        /// GregorianCalendar whose CalendarType is Localized shows as "Gregorian (Localized)", and
        /// a type without that property shows only its trimmed name.
        /// </summary>
        public override string ToString() {
            System.Type a = this.calendar.GetType();
            string b = a.Name;
            // The match ignores case, and 8 is the length of "Calendar", so exactly that suffix is
            // cut.
            if (b.EndsWith("Calendar", System.StringComparison.OrdinalIgnoreCase)) {
                b = b.Substring(0, b.Length - 8);
            }
            System.Reflection.PropertyInfo c = a.GetProperty("CalendarType");
            if (c != null) {
                return string.Concat(new object[]{
                    b,
                    " (",
                    c.GetValue(this.calendar, null),
                    ")"
                });
            }
            return b;
        }
        public System.Globalization.Calendar Calendar {
            get {
                return this.calendar;
            }
        }
    }

    /// <summary>
    /// Has two modes. A predefined item keeps a list and an index into it. A custom item keeps its
    /// own pattern and uses index -1, which is what IsCustom tests.
    /// </summary>
    private class DateFormatItem {
        private System.Globalization.CultureInfo culture;
        private int index;
        private System.Collections.Generic.List<string> patterns;
        private string pattern;
        /// <summary>
        /// The list is kept by reference: FillPatterns hands the same list to every item, so
        /// Pattern reads list[index] each time it is called.
        /// </summary>
        public DateFormatItem(System.Globalization.CultureInfo a, System.Collections.Generic.List<string> b, int c) {
            this.culture = a;
            this.index = c;
            this.pattern = null;
            this.patterns = b;
        }
        public DateFormatItem(System.Globalization.CultureInfo a, string b) {
            this.culture = a;
            this.index = -1;
            this.pattern = b;
        }
        public System.Globalization.CultureInfo Culture {
            get {
                return this.culture;
            }
        }
        public string Pattern {
            get {
                if (this.IsCustom) {
                    return this.pattern;
                }
                return this.patterns[this.index];
            }
        }
        public bool IsCustom {
            get {
                return this.index == -1;
            }
        }
        /// <summary>
        /// Preview text is the current time formatted with the pattern under this item's culture,
        /// so it changes each time the list is drawn. Custom items get a "*" prefix to set them
        /// apart.
        /// </summary>
        public override string ToString() {
            return (this.IsCustom ? "*" : string.Empty) + System.DateTime.Now.ToString(this.Pattern, this.culture.DateTimeFormat);
        }
    }

    /// <summary>
    /// InitializeComponent must run first because it creates the combo boxes and wires their
    /// handlers before FillLocales selects the first locale. LoadResources runs after it so its
    /// texts replace the designer defaults.
    /// </summary>
    public DateTimeFormatEditor2() {
        this.InitializeComponent();
        this.FillLocales();
        this.LoadResources();
    }

    /// <summary>
    /// Label texts come from the resource table by key. An Excel-conversion text key is reused for
    /// the last label.
    /// </summary>
    private void LoadResources() {
        System.Resources.ResourceManager riva = SpreadResources.ResourceStrings2;
        this.lblCalendarType.Text = riva.GetString("LabelDateTimeFormat.lblCalendarType.Text");
        this.lblLocale.Text = riva.GetString("LabelDateTimeFormat.lblLocale.Text");
        this.lblType.Text = riva.GetString("LabelDateTimeFormat.lblType.Text");
        this.lbAutomaticConvert.Text = riva.GetString("LabelNumberFormatDialog_LabelAutomaticConvert_Text");
    }

    /// <summary>
    /// Lists specific and installed Win32 cultures sorted by display name, then puts the current UI
    /// culture on top and selects it. That culture can therefore appear twice: once at the top and
    /// once in its sorted place.
    /// </summary>
    private void FillLocales() {
        // List all CultureInfo instances
        System.Globalization.CultureInfo[] cultures = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures | System.Globalization.CultureTypes.InstalledWin32Cultures);
        System.Collections.Generic.List<System.Globalization.CultureInfo> cultureList = new System.Collections.Generic.List<System.Globalization.CultureInfo>();
        cultureList.AddRange(cultures);

        // Sort
        cultureList.Sort(new DateTimeFormatEditor2.CultureNameComparer());

        this.cbLocale.BeginUpdate();
        foreach (System.Globalization.CultureInfo cultureInfo in cultureList) {
            try {
                // Reading DateTimeFormat is only a probe. A culture for which it throws is left
                // out of the list.
                System.Globalization.DateTimeFormatInfo dfi = cultureInfo.DateTimeFormat;
                this.cbLocale.Items.Add(new DateTimeFormatEditor2.CultureItem(cultureInfo));
            } catch (System.Exception) {
            }
        }
        // Inserted at index 0 after sorting, so the current UI culture becomes the default
        // selection.
        this.cbLocale.Items.Insert(
            0, new DateTimeFormatEditor2.CultureItem(System.Globalization.CultureInfo.CurrentUICulture));
        // Selecting index 0 runs OnLocaleSelectedIndexChanged, which fills the calendar and
        // pattern lists for the first time.
        if (this.cbLocale.SelectedIndex == -1 && this.cbLocale.Items.Count > 0) {
            this.cbLocale.SelectedIndex = 0;
        }
        this.cbLocale.EndUpdate();
    }

    /// <summary>
    /// plugin is assigned only after this() returns. During the first fill it is still null, so no
    /// change event goes out.
    /// </summary>
    public DateTimeFormatEditor2(DateTimeFormatterPlugin a) : this() {
        this.plugin = a;
    }

    /// <summary>
    /// Gets the culture name through a non-public CultureName property found by reflection. When
    /// that property is absent, the locale is left as it is and only the calendar is matched. The
    /// locale is selected first because that refills the calendar list that SelectCalendar then
    /// searches.
    /// </summary>
    public void InitFromFormatInfo(System.Globalization.DateTimeFormatInfo a) {
        if (a == null) {
            return;
        }
        System.Reflection.PropertyInfo property = typeof(System.Globalization.DateTimeFormatInfo)
            .GetProperty("CultureName", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        if (property != null) {
            string cultureName = (string)property.GetValue(a, null);
            System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(cultureName);
            if (cultureInfo != null) {
                this.SelectLocale(cultureInfo.LCID);
            }
        }
        // A non-null calendar supplies its own ID, so the -1 is only used when no calendar is
        // given.
        this.SelectCalendar(a.Calendar, -1);
    }

    /// <summary>
    /// Reads FormatCode with the guard flag raised, then restores the earlier value instead of
    /// clearing it, so a caller that already set the flag finds it unchanged.
    /// </summary>
    public string ReadCurrentFormatCode() {
        bool savedIgnoreSelectedIndexChanged = this.ignoreSelectionChanged;
        this.ignoreSelectionChanged = true;
        string res = this.FormatCode;
        this.ignoreSelectionChanged = savedIgnoreSelectedIndexChanged;
        return res;
    }

    /// <summary>
    /// Empty when no pattern is selected. Otherwise the cached formatCode, which the pattern and
    /// calendar handlers and ApplyFormatCode set, takes priority over the selected item's pattern.
    /// </summary>
    public string FormatCode {
        get {
            if (this.cbDateTimePreDefine.SelectedIndex == -1) {
                return string.Empty;
            }
            DateTimeFormatEditor2.DateFormatItem obj = (DateTimeFormatEditor2.DateFormatItem)this.cbDateTimePreDefine.SelectedItem;
            if (this.formatCode != null) {
                return this.formatCode;
            }
            return obj.Pattern;
        }
        // Parses with QuotedFormatCodeParser. ApplyFormatCode catches parse errors and caches the
        // raw text, so this setter does not throw for a bad code.
        set {
            this.ApplyFormatCode(value, new QuotedFormatCodeParser());
        }
    }

    /// <summary>
    /// Uses an exact string comparison and takes the first match. If nothing matches, the selection
    /// is unchanged. Changing SelectedIndex runs the pattern handler unless ignoreSelectionChanged
    /// is set.
    /// </summary>
    private void SelectPattern(string formatPart) {
        for (int i = 0, c = this.cbDateTimePreDefine.Items.Count; i < c; i++) {
            if (((DateTimeFormatEditor2.DateFormatItem)this.cbDateTimePreDefine.Items[i]).Pattern == formatPart) {
                this.cbDateTimePreDefine.SelectedIndex = i;
                return;
            }
        }
    }

    /// <summary>
    /// Matches on calendar ID. The b argument is the target only when a is null. The same
    /// propertyInfo variable is passed by ref to every GetCalendarID call. If no item matches, the
    /// selection stays unchanged.
    /// </summary>
    private void SelectCalendar(System.Globalization.Calendar a, int b) {
        System.Reflection.PropertyInfo propertyInfo = null;

        // Calendar ID
        if (a != null) {
            b = FarPoint.Win.Serializer.GetCalendarID(a, ref propertyInfo);
        }

        foreach (DateTimeFormatEditor2.CalendarItem obj in this.cbCalendarType.Items) {
            if (FarPoint.Win.Serializer.GetCalendarID(obj.Calendar, ref propertyInfo) == b) {
                this.cbCalendarType.SelectedItem = obj;
                return;
            }
        }
    }

    /// <summary>
    /// Matches on LCID and stops at the first hit. For the current UI culture, that is the entry
    /// inserted at the top rather than its sorted duplicate.
    /// </summary>
    private void SelectLocale(int a) {
        foreach (DateTimeFormatEditor2.CultureItem obj in this.cbLocale.Items) {
            System.Globalization.CultureInfo cultureInfo = obj.Culture;
            if (cultureInfo.LCID == a) {
                this.cbLocale.SelectedItem = obj;
                return;
            }
        }
    }

    /// <summary>
    /// Calendars are filled first so the selected calendar can be written into a writable culture
    /// before FillPatterns reads that culture's patterns. Setting the calendar selection inside
    /// FillCalendars can also run the calendar handler, which refills the patterns itself unless
    /// the guard is set.
    /// </summary>
    private void OnLocaleSelectedIndexChanged(object a, System.EventArgs b) {
        System.Globalization.CultureInfo cultureInfo = ((DateTimeFormatEditor2.CultureItem)this.cbLocale.SelectedItem).Culture;
        this.FillCalendars(cultureInfo);

        if (cultureInfo.IsReadOnly == false && this.cbCalendarType.SelectedItem != null) {
            cultureInfo.DateTimeFormat.Calendar = ((DateTimeFormatEditor2.CalendarItem)this.cbCalendarType.SelectedItem).Calendar;
        }
        this.FillPatterns(cultureInfo);
    }

    /// <summary>
    /// The calendar row is shown only when the culture offers more than one calendar. Otherwise the
    /// row is hidden and emptied. Items are sorted by their text, and the selection is the one
    /// whose ID matches the culture's current calendar. For example, with three calendars where the
    /// current one sorts last, selectIndex is 2. If none matches, selectIndex stays at 0.
    /// </summary>
    private void FillCalendars(System.Globalization.CultureInfo a) {
        System.Globalization.Calendar[] optionalCalendars = a.OptionalCalendars;
        if (optionalCalendars.Length > 1) {
            this.lblCalendarType.Visible = true;
            this.cbCalendarType.BeginUpdate();
            this.cbCalendarType.Items.Clear();

            int selectIndex;
            var calendar = a.DateTimeFormat.Calendar;
            System.Reflection.PropertyInfo propertyInfo = null;
            int cLength = optionalCalendars.Length;
            System.Collections.Generic.List<DateTimeFormatEditor2.CalendarItem> calendarList = new System.Collections.Generic.List<DateTimeFormatEditor2.CalendarItem>(cLength);

            // Add Calendar
            for (int i = 0; i < cLength; i++) {
                var calendarInfo = optionalCalendars[i];
                calendarList.Add(new DateTimeFormatEditor2.CalendarItem(calendarInfo));
            }
            calendarList.Sort(new DateTimeFormatEditor2.CalendarItemComparer());
            foreach (var calendarType in calendarList) {
                cbCalendarType.Items.Add(calendarType);
            }

            // Select Calendar
            var selectedCalendar = FarPoint.Win.Serializer.GetCalendarID(calendar, ref propertyInfo);
            selectIndex = 0;
            // cLength equals calendarList.Count because one item was added per calendar, so
            // indexes line up with the sorted list.
            for (int i = 0; i < cLength; i++) {
                if (FarPoint.Win.Serializer.GetCalendarID(calendarList[i].Calendar, ref propertyInfo) == selectedCalendar) {
                    selectIndex = i;
                    break;
                }
            }

            this.cbCalendarType.Visible = true;
            this.cbCalendarType.SelectedIndex = selectIndex;
            this.cbCalendarType.EndUpdate();
            return;
        }
        this.lblCalendarType.Visible = false;
        this.cbCalendarType.Visible = false;
        this.cbCalendarType.Items.Clear();
    }

    /// <summary>
    /// Builds the pattern list from all patterns of the culture's current format: duplicates are
    /// removed, the rest is sorted, and item 0 is selected. For the current UI culture, two custom
    /// items come first: "M/d/yyyy" and the long date pattern.
    /// </summary>
    private void FillPatterns(System.Globalization.CultureInfo a) {
        int selectedIndex = -1;

        this.cbDateTimePreDefine.BeginUpdate();
        this.cbDateTimePreDefine.Items.Clear();

        string[] dateTimePatterns = a.DateTimeFormat.GetAllDateTimePatterns();
        System.Collections.Generic.List<string> formatList = new System.Collections.Generic.List<string>(dateTimePatterns.Length);
        formatList.AddRange(dateTimePatterns);

        // Keeps the first copy of each pattern. For ["a","b","a","a"], i=0 finds "a" at 2 and
        // removes it, then finds it at 2 again (formerly at 3) and removes it, leaving ["a","b"].
        // The inner index is not advanced after a removal because the later items shift down onto
        // it.
        for (int i = 0; i < formatList.Count; i++) {
            string format = formatList[i];
            for (int index = i + 1; index < formatList.Count; ) {
                if ((index = formatList.IndexOf(format, index)) == -1) {
                    break;
                }
                formatList.RemoveAt(index);
            }
        }
        formatList.Sort();
        selectedIndex = -1;
        var currentCuluture = System.Globalization.CultureInfo.CurrentUICulture;

        // Custom items are inserted before the predefined ones, which shifts those by two
        // positions in the combo box. The list indexes held by the items are not affected.
        if (a.LCID == currentCuluture.LCID) {
            this.cbDateTimePreDefine.Items.Add(new DateTimeFormatEditor2.DateFormatItem(a, "M/d/yyyy"));
            this.cbDateTimePreDefine.Items.Add(new DateTimeFormatEditor2.DateFormatItem(a, a.DateTimeFormat.LongDatePattern));
        }

        // selectedIndex is a combo-box position, but i is a list index. For the current UI culture
        // the first pass sets it to 0, which is the "M/d/yyyy" custom item. For other cultures it
        // stays -1 until the fallback below, so both cases select index 0 whenever any pattern
        // exists.
        for (int i = 0, c = formatList.Count; i < c; i++) {
            this.cbDateTimePreDefine.Items.Add(new DateTimeFormatEditor2.DateFormatItem(a, formatList, i));
            if (selectedIndex == -1 && a.LCID == currentCuluture.LCID) {
                selectedIndex = i;
            }
        }
        if (selectedIndex == -1 && dateTimePatterns.Length > 0) {
            selectedIndex = 0;
        }

        // Changing the selection runs the pattern handler, which caches the pattern and raises a
        // change unless the guard is set.
        this.cbDateTimePreDefine.SelectedIndex = selectedIndex;
        this.cbDateTimePreDefine.EndUpdate();
    }

    protected override void OnVisibleChanged(System.EventArgs a) {
        base.OnVisibleChanged(a);
    }

    /// <summary>
    /// For the current UI culture the code is the bare pattern, except a custom item equal to the
    /// long date or long time pattern gets the "[$-F800]" or "[$-F400]" prefix. Any other culture
    /// gets "[$-hex]" before the pattern, where the hex value is the LCID with the calendar ID
    /// shifted into bit 16 and up when the chosen calendar is not the culture's default.
    /// </summary>
    public string BuildFormatCode() {
        DateTimeFormatEditor2.DateFormatItem dateTimeFormatItem = (DateTimeFormatEditor2.DateFormatItem)this.cbDateTimePreDefine.SelectedItem;
        var currentCulture = System.Globalization.CultureInfo.CurrentUICulture;

        if (dateTimeFormatItem.Culture.LCID == currentCulture.LCID) {
            if (dateTimeFormatItem.IsCustom) {
                string format = dateTimeFormatItem.Pattern;
                System.Globalization.DateTimeFormatInfo dateTimeFormat = currentCulture.DateTimeFormat;

                if (format == dateTimeFormat.LongDatePattern) {
                    return "[$-F800]" + format;
                } else if (format == dateTimeFormat.LongTimePattern) {
                    return "[$-F400]" + format;
                } else {
                    return format;
                }
            } else {
                return dateTimeFormatItem.Pattern;
            }
        } else {
            // A visible calendar list with nothing selected yields an empty code and no prefix.
            if (this.cbCalendarType.Visible == true && this.cbCalendarType.SelectedItem == null) {
                return string.Empty;
            }

            int lcid = dateTimeFormatItem.Culture.LCID;
            // CultureInfo.Calendar is the culture's default calendar, not the
            // DateTimeFormat.Calendar that the handlers may have replaced. The comparison is
            // therefore made against the default.
            if (dateTimeFormatItem.Culture.OptionalCalendars.Length != 0 && this.cbCalendarType.Visible == true) {
                // Change Calendar
                System.Reflection.PropertyInfo propertyInfo = null;
                int newCID = FarPoint.Win.Serializer.GetCalendarID(((DateTimeFormatEditor2.CalendarItem)this.cbCalendarType.SelectedItem).Calendar, ref propertyInfo);
                int currentCID = FarPoint.Win.Serializer.GetCalendarID(dateTimeFormatItem.Culture.Calendar, ref propertyInfo);
                // The calendar bits are added only when the chosen calendar differs from the
                // culture's default one, so the default calendar gives a bare locale code.
                if (currentCID != newCID) {
                    int num2 = newCID << 0x10;
                    lcid = lcid | num2;
                }
            }
            // Formats in uppercase hex with no padding. For example, LCID 0x411 with calendar ID 3
            // gives 0x30411 and the text "[$-30411]" followed by the pattern.
            return string.Format("[$-{0}]{1}", lcid.ToString("X"), dateTimeFormatItem.Pattern);
        }
    }

    /// <summary>
    /// Does nothing while the guard is set, so selections made from code in ApplyFormatCode do not
    /// overwrite the code it has just parsed. Otherwise it caches the picked pattern and notifies
    /// the plugin.
    /// </summary>
    private void OnPatternSelectedIndexChanged(object a, System.EventArgs b) {
        if (this.ignoreSelectionChanged) {
            return;
        }
        this.formatCode = ((DateTimeFormatEditor2.DateFormatItem)this.cbDateTimePreDefine.SelectedItem).Pattern;
        if (this.plugin != null) {
            this.plugin.RaiseFormatCodeChanged();
        }
    }

    /// <summary>
    /// Writes the chosen calendar into a writable culture and refills the patterns. That refill's
    /// selection runs the pattern handler, which updates formatCode. The handler then notifies the
    /// plugin and reads FormatCode back into the cache.
    /// </summary>
    private void OnCalendarSelectedIndexChanged(object a, System.EventArgs b) {
        if (this.ignoreSelectionChanged) {
            return;
        }

        var culture = ((DateTimeFormatEditor2.CultureItem)this.cbLocale.SelectedItem).Culture;
        
        if (culture.IsReadOnly == false && this.cbCalendarType.SelectedItem != null) {
            // Reflecting the Calendar type to CultureInfo.
            culture.DateTimeFormat.Calendar = ((DateTimeFormatEditor2.CalendarItem)this.cbCalendarType.SelectedItem).Calendar;
        }
        this.FillPatterns(culture);
        if (this.plugin != null) {
            this.plugin.RaiseFormatCodeChanged();
            this.formatCode = FormatCode;
        }
    }

    /// <summary>
    /// The guard stays raised for the whole call and is restored in finally. The locale handler
    /// does not check it, so SelectLocale still refills the calendar and pattern lists that
    /// SelectCalendar and SelectPattern then search. Any exception ends in the catch block, which
    /// caches the raw input as the code and returns normally.
    /// </summary>
    private void ApplyFormatCode(string a, FormatCodeParser b) {
        System.Globalization.CultureInfo cultureInfo;
        bool oldFlg = this.ignoreSelectionChanged;

        try {
            this.ignoreSelectionChanged = true;
            // Initialize control from Excel format code.
            b.ParseFormatCode(a, out this.formatCode, out cultureInfo);
            // When parsing changed nothing there is no prefix, quote or escape to reflect, so
            // only the pattern is selected and no change is raised.
            if (this.formatCode != a) {
                // Different originalFormatCode and formatCode.
                if (cultureInfo != null) {
                    this.SelectLocale(cultureInfo.LCID);
                    // Passes 0 as the fallback ID, but the calendar itself is non-null here, so
                    // its own ID is used.
                    if (cultureInfo.DateTimeFormat.Calendar != null) {
                        this.SelectCalendar(cultureInfo.DateTimeFormat.Calendar, 0);
                    }
                }
                this.SelectPattern(this.formatCode);
                this.RaiseChanged(true);
            } else {
                this.SelectPattern(this.formatCode);
            }
            return;
        } catch {
            this.formatCode = a;
            return;
        } finally {
            this.ignoreSelectionChanged = oldFlg;
        }
    }

    /// <summary>
    /// raisingChange is true only while the plugin raises its event, and finally clears it even if
    /// a subscriber throws.
    /// </summary>
    private void RaiseChanged(bool a) {
        try {
            if (a) {
                this.raisingChange = true;
            }
            this.plugin.RaiseFormatCodeChanged();
        } finally {
            if (a) {
                this.raisingChange = false;
            }
        }
    }

    /// <summary>
    /// Returns null for the current UI culture. Otherwise it returns the format info of a clone of
    /// the selected culture, with the chosen calendar applied when it differs. The clone means the
    /// culture held by the locale list is not changed.
    /// </summary>
    internal System.Globalization.DateTimeFormatInfo GetFormatInfo() {
        System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentUICulture;
        var culture = ((DateTimeFormatEditor2.CultureItem)this.cbLocale.SelectedItem).Culture;

        if (culture.LCID != currentCulture.LCID) {
            var newCulture = (System.Globalization.CultureInfo)culture.Clone();
            System.Globalization.DateTimeFormatInfo dfi = newCulture.DateTimeFormat;

            if (this.cbCalendarType.Visible == true) {
                System.Reflection.PropertyInfo propertyInfo = null;
                var selectedCalendar = ((DateTimeFormatEditor2.CalendarItem)this.cbCalendarType.SelectedItem).Calendar;

                if (FarPoint.Win.Serializer.GetCalendarID(dfi.Calendar, ref propertyInfo) != FarPoint.Win.Serializer.GetCalendarID(selectedCalendar, ref propertyInfo)) {
                    // Set Calender
                    dfi.Calendar = selectedCalendar;
                }
            }
            return dfi;
        }
        return null;
    }

    protected override void Dispose(bool a) {
        if (a && (this.components != null)) {
            this.components.Dispose();
        }
        base.Dispose(a);
    }

    /// <summary>
    /// Builds the layout and wires the three SelectedIndexChanged handlers. The calendar label and
    /// list start hidden and are shown only by FillCalendars.
    /// </summary>
    private void InitializeComponent() {
        this.pnlDateTime = new System.Windows.Forms.Panel();
        this.lbAutomaticConvert = new System.Windows.Forms.Label();
        this.cbCalendarType = new System.Windows.Forms.ComboBox();
        this.lblCalendarType = new System.Windows.Forms.Label();
        this.cbLocale = new System.Windows.Forms.ComboBox();
        this.lblLocale = new System.Windows.Forms.Label();
        this.lblType = new System.Windows.Forms.Label();
        this.cbDateTimePreDefine = new System.Windows.Forms.ComboBox();
        this.pnlDateTime.SuspendLayout();
        this.SuspendLayout();
        this.pnlDateTime.Controls.Add(this.lbAutomaticConvert);
        this.pnlDateTime.Controls.Add(this.cbCalendarType);
        this.pnlDateTime.Controls.Add(this.lblCalendarType);
        this.pnlDateTime.Controls.Add(this.cbLocale);
        this.pnlDateTime.Controls.Add(this.lblLocale);
        this.pnlDateTime.Controls.Add(this.lblType);
        this.pnlDateTime.Controls.Add(this.cbDateTimePreDefine);
        this.pnlDateTime.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlDateTime.Location = new System.Drawing.Point(0, 0);
        this.pnlDateTime.Margin = new System.Windows.Forms.Padding(0);
        this.pnlDateTime.Name = "pnlDateTime";
        this.pnlDateTime.Size = new System.Drawing.Size(213, 142);
        this.pnlDateTime.TabIndex = 37;
        this.lbAutomaticConvert.AutoSize = true;
        this.lbAutomaticConvert.Location = new System.Drawing.Point(3, 121);
        this.lbAutomaticConvert.Name = "lbAutomaticConvert";
        this.lbAutomaticConvert.Size = new System.Drawing.Size(173, 13);
        this.lbAutomaticConvert.TabIndex = 6;
        this.lbAutomaticConvert.Text = "Automatically Convert Excel Format";
        this.cbCalendarType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbCalendarType.FormattingEnabled = true;
        this.cbCalendarType.Location = new System.Drawing.Point(6, 97);
        this.cbCalendarType.Name = "cbCalendarType";
        this.cbCalendarType.Size = new System.Drawing.Size(204, 21);
        this.cbCalendarType.TabIndex = 5;
        this.cbCalendarType.Visible = false;
        this.cbCalendarType.SelectedIndexChanged += new System.EventHandler(this.OnCalendarSelectedIndexChanged);
        this.lblCalendarType.AutoSize = true;
        this.lblCalendarType.Location = new System.Drawing.Point(3, 81);
        this.lblCalendarType.Name = "lblCalendarType";
        this.lblCalendarType.Size = new System.Drawing.Size(75, 13);
        this.lblCalendarType.TabIndex = 4;
        this.lblCalendarType.Text = "Cal&endar type:";
        this.lblCalendarType.Visible = false;
        this.cbLocale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbLocale.FormattingEnabled = true;
        this.cbLocale.Location = new System.Drawing.Point(6, 57);
        this.cbLocale.Name = "cbLocale";
        this.cbLocale.Size = new System.Drawing.Size(204, 21);
        this.cbLocale.TabIndex = 3;
        this.cbLocale.SelectedIndexChanged += new System.EventHandler(this.OnLocaleSelectedIndexChanged);
        this.lblLocale.AutoSize = true;
        this.lblLocale.Location = new System.Drawing.Point(3, 41);
        this.lblLocale.Name = "lblLocale";
        this.lblLocale.Size = new System.Drawing.Size(92, 13);
        this.lblLocale.TabIndex = 2;
        this.lblLocale.Text = "&Locale (Location):";
        this.lblType.AutoSize = true;
        this.lblType.Location = new System.Drawing.Point(3, 0);
        this.lblType.Name = "lblType";
        this.lblType.Size = new System.Drawing.Size(34, 13);
        this.lblType.TabIndex = 0;
        this.lblType.Text = "&Type:";
        this.cbDateTimePreDefine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbDateTimePreDefine.FormattingEnabled = true;
        this.cbDateTimePreDefine.Location = new System.Drawing.Point(6, 16);
        this.cbDateTimePreDefine.Name = "cbDateTimePreDefine";
        this.cbDateTimePreDefine.Size = new System.Drawing.Size(204, 21);
        this.cbDateTimePreDefine.TabIndex = 1;
        this.cbDateTimePreDefine.SelectedIndexChanged += new System.EventHandler(this.OnPatternSelectedIndexChanged);
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Controls.Add(this.pnlDateTime);
        this.Name = "LabelDateTimeFormat";
        this.Size = new System.Drawing.Size(213, 142);
        this.pnlDateTime.ResumeLayout(false);
        this.pnlDateTime.PerformLayout();
        this.ResumeLayout(false);
    }

    private System.Windows.Forms.Panel pnlDateTime;
    private System.Windows.Forms.Label lblLocale;
    private System.Windows.Forms.Label lblType;
    private System.Windows.Forms.ComboBox cbDateTimePreDefine;
    private System.Windows.Forms.ComboBox cbCalendarType;
    private System.Windows.Forms.Label lblCalendarType;
    private System.Windows.Forms.Label lbAutomaticConvert;
    /// <summary>
    /// Owner that receives change notifications. It is null when the parameterless constructor was
    /// used.
    /// </summary>
    private DateTimeFormatterPlugin plugin;
    private bool raisingChange;
    /// <summary>
    /// Cached code: null until first set, then returned by FormatCode in place of the selected
    /// pattern.
    /// </summary>
    private string formatCode;
    /// <summary>
    /// While true, the pattern and calendar handlers return at once. The locale handler does not
    /// read it.
    /// </summary>
    private bool ignoreSelectionChanged;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ComboBox cbLocale;
}

/// <summary>
/// Plugin that edits date formats through one lazily created DateTimeFormatEditor2. It reads and
/// writes codes through the editor and builds a GeneralFormatter from the editor's current state.
/// </summary>
internal class DateTimeFormatterPlugin : FarPoint.Win.Chart.Design.ILabelFormatterPlugin, System.ICloneable, System.IDisposable {
    public DateTimeFormatterPlugin() { }

    #region Interface Define Method
    public string FormatterName {
        get {
            return SpreadResources.ResourceStrings2.GetString("LabelDateTimeFormatPlugin.DateFormatterName");
        }
    }

    /// <summary>
    /// Created on first access and given this plugin so it can raise FormatCodeChanged. After
    /// Dispose the field is null, so the next access creates a new editor.
    /// </summary>
    public System.Windows.Forms.Control EditingControl {
        get {
            if (this.editingControl == null) {
                this.editingControl = new DateTimeFormatEditor2(this);
            }
            return this.editingControl;
        }
    }

    public string GetFormatCode() {
        DateTimeFormatEditor2 dateTimeFormatControl = (DateTimeFormatEditor2)this.EditingControl;

        return dateTimeFormatControl.FormatCode;
    }

    /// <summary>
    /// Returns false only if the setter throws. Parse errors are caught inside the editor, so a bad
    /// code still returns true.
    /// </summary>
    public bool SetFormatCode(string a) {
        DateTimeFormatEditor2 dateTimeFormatControl = (DateTimeFormatEditor2)this.EditingControl;

        try {
            dateTimeFormatControl.FormatCode = a;
            return true;
        } catch {
            return false;
        }
    }

    public override string ToString() {
        return this.FormatterName;
    }

    object System.ICloneable.Clone() {
        return this.Clone();
    }

    public void Dispose() {
        this.Dispose(true);
    }

    /// <summary>
    /// Runs once, guarded by disposed. From another thread, BeginInvoke queues Dispose on the
    /// editor's own thread; CrossAppDomainDelegate serves only as a parameterless void delegate
    /// type. The field is cleared in both cases.
    /// </summary>
    protected virtual void Dispose(bool a) {
        // dispose editing control
        if (!this.disposed) {
            if (a && this.editingControl != null) {
                if (this.editingControl.InvokeRequired) {
                    this.editingControl.BeginInvoke(new System.CrossAppDomainDelegate(this.editingControl.Dispose));
                } else {
                    this.editingControl.Dispose();
                }
                this.editingControl = null;
            }
            this.disposed = true;
        }
    }

    /// <summary>
    /// FormatCode returns the pattern without a culture prefix. When the editor's locale is not the
    /// current UI culture, the text up to the first ']' of BuildFormatCode is put in front. For
    /// example, "[$-411]yyyy" and "yyyy" give "[$-411]yyyy". With no ']', IndexOf gives -1 and the
    /// prefix is empty.
    /// </summary>
    public FarPoint.Win.Chart.Design.ILabelFormatterPlugin Clone() {
        // new instance
        DateTimeFormatterPlugin plugin = new DateTimeFormatterPlugin();

        // clone dat
        string code = this.GetFormatCode();
        if (((DateTimeFormatEditor2)this.EditingControl).GetFormatInfo() != null) {
            string uiCode = this.GetUIFormatCode();
            code = uiCode.Substring(0, uiCode.IndexOf(']') + 1) + code;
        }
        plugin.SetFormatCode(code);
        return plugin;
    }

    /// <summary>
    /// Adds and removes subscribers without a lock: the combined delegate is swapped in only if the
    /// field still holds the value read, and the loop retries otherwise.
    /// </summary>
    public event System.EventHandler FormatCodeChanged {
        add {
            System.EventHandler save;
            System.EventHandler comparand;

            save = this.formatCodeChanged;
            do {
                comparand = save;
                System.EventHandler handlers = (System.EventHandler)System.Delegate.Combine(comparand, value);
                save = System.Threading.Interlocked.CompareExchange(ref this.formatCodeChanged, handlers, comparand);
            } while (save != comparand);
        }
        remove {
            System.EventHandler save;
            System.EventHandler comparand;

            save = this.formatCodeChanged;
            do {
                comparand = save;
                System.EventHandler handlers = (System.EventHandler)System.Delegate.Remove(comparand, value);
                save = System.Threading.Interlocked.CompareExchange(ref this.formatCodeChanged, handlers, comparand);
            } while (save != comparand);
        }
    }

    /// <summary>
    /// Sends this plugin as sender with EventArgs.Empty. Does nothing when there are no
    /// subscribers.
    /// </summary>
    internal void RaiseFormatCodeChanged() {
        if (this.formatCodeChanged != null) {
            this.formatCodeChanged(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Builds a new GeneralFormatter on each read from the current code, read with the guard
    /// raised. Its DateTimeFormat is null when the locale is the current UI culture.
    /// </summary>
    public FarPoint.Win.ILabelFormatter Formatter {
        get {
            DateTimeFormatEditor2 dateTimeFormatControl = (DateTimeFormatEditor2)this.EditingControl;
            string formatCode = dateTimeFormatControl.ReadCurrentFormatCode();
            FarPoint.Win.Spread.Model.GeneralFormatter labelFormatter =
                new FarPoint.Win.Spread.Model.GeneralFormatter(formatCode, true, true);
            labelFormatter.DateTimeFormat = dateTimeFormatControl.GetFormatInfo();
            return labelFormatter;
        }
    }

    /// <summary>
    /// Looks up a DateTimeFormat property by reflection on any formatter type. When there is none,
    /// nothing changes. A null value is ignored by InitFromFormatInfo.
    /// </summary>
    public void Init(FarPoint.Win.ILabelFormatter a) {
        DateTimeFormatEditor2 dateTimeFormatControl = (DateTimeFormatEditor2)this.EditingControl;
        System.Reflection.PropertyInfo dateTimeFormatProperty = a.GetType().GetProperty("DateTimeFormat");
        if (dateTimeFormatProperty != null) {
            // set formatinfo
            System.Globalization.DateTimeFormatInfo dateInfo = (System.Globalization.DateTimeFormatInfo)dateTimeFormatProperty.GetValue(a, null);
            dateTimeFormatControl.InitFromFormatInfo(dateInfo);
        }
    }

    public string GetUIFormatCode() {
        DateTimeFormatEditor2 dateTimeFormatControl = (DateTimeFormatEditor2)this.EditingControl;
        return dateTimeFormatControl.BuildFormatCode();
    }

    /// <summary>
    /// Only a GeneralFormatter that reports a date format can be edited by this plugin.
    /// </summary>
    public bool CanEdit(FarPoint.Win.ILabelFormatter a) {
        if (a is FarPoint.Win.Spread.Model.GeneralFormatter) {
            var gFormatter = (FarPoint.Win.Spread.Model.GeneralFormatter)a;

            return gFormatter.IsDateFormat;
        }
        return false;
    }
    #endregion

    private DateTimeFormatEditor2 editingControl;
    private bool disposed;
    private System.EventHandler formatCodeChanged;
}

/// <summary>
/// Plugin with no editor, an empty name and an event that accepts subscribers but never raises. It
/// holds at most one GeneralFormatter, created by SetFormatCode or by the Formatter getter.
/// </summary>
internal class GeneralFormatterPlugin : FarPoint.Win.Chart.Design.ILabelFormatterPlugin, System.ICloneable, System.IDisposable {
    #region Interface Define Method
    /// <summary>
    /// Routes to the explicit interface implementation, so both Clone calls return a new plugin.
    /// </summary>
    public object Clone() {
        return ((FarPoint.Win.Chart.Design.ILabelFormatterPlugin)this).Clone();
    }

    public void Dispose() { }

    public string FormatterName {
        get { return string.Empty; }
    }

    public System.Windows.Forms.Control EditingControl {
        get { return null; }
    }

    public string GetUIFormatCode() {
        return this.GetFormatCode();
    }

    public string GetFormatCode() {
        if (this.formatter != null) {
            return this.formatter.FormatString;
        }
        return string.Empty;
    }

    /// <summary>
    /// Null or empty codes return false and leave any existing formatter as it is. The first valid
    /// code constructs the formatter, and later ones reset its format string.
    /// </summary>
    public bool SetFormatCode(string a) {
        if (string.IsNullOrEmpty(a)) {
            return false;
        }
        if (this.formatter == null) {
            this.formatter = new FarPoint.Win.Spread.Model.GeneralFormatter(a, false, true);
        } else {
            this.formatter.SetFormatString(a, false);
        }
        return true;
    }

    /// <summary>
    /// Copies the code only when a formatter exists. If that formatter's string is empty,
    /// SetFormatCode rejects it and the clone has no formatter.
    /// </summary>
    FarPoint.Win.Chart.Design.ILabelFormatterPlugin FarPoint.Win.Chart.Design.ILabelFormatterPlugin.Clone() {
        GeneralFormatterPlugin plugin = new GeneralFormatterPlugin();
        if (this.formatter != null) {
            plugin.SetFormatCode(this.GetFormatCode());
        }
        return plugin;
    }

    /// <summary>
    /// Created with the default constructor on first read, so this never returns null.
    /// </summary>
    public FarPoint.Win.ILabelFormatter Formatter {
        get {
            if (this.formatter == null) {
                this.formatter = new FarPoint.Win.Spread.Model.GeneralFormatter();
            }
            return this.formatter;
        }
    }

    public void Init(FarPoint.Win.ILabelFormatter a) { }

    public bool CanEdit(FarPoint.Win.ILabelFormatter a) {
        return false;
    }

    /// <summary>
    /// Handlers are discarded, so subscribers are never notified.
    /// </summary>
    event System.EventHandler FarPoint.Win.Chart.Design.ILabelFormatterPlugin.FormatCodeChanged {
        add { }
        remove { }
    }
    #endregion

    private FarPoint.Win.Spread.Model.GeneralFormatter formatter;
}

/// <summary>
/// Base for the two parsers. Each one splits a code into a pattern and an optional culture, and
/// ParseCultureCode turns the hex part of a "[$-hex]" prefix into that culture.
/// </summary>
internal abstract class FormatCodeParser {
    public abstract void ParseFormatCode(string a, out string b, out System.Globalization.CultureInfo c);

    // Convert culture code From Excel
    public void ParseCultureCode(string a, out System.Globalization.CultureInfo b) {
        // Parses hex: the low 16 bits are the LCID and bits 16 to 22 are the calendar ID. For
        // example, "30411" gives LCID 0x411 and calendar 3. The culture is cloned so its calendar
        // can be set. When the calendar ID is 0 or equals the default, or no optional calendar has
        // that ID, the culture keeps its default calendar. Text that is not hex throws.
        int lcid;
        if (int.TryParse(a, System.Globalization.NumberStyles.HexNumber, null, out lcid)) {
            int id = lcid & 0xFFFF;
            b = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.GetCultureInfo(id).Clone();
            int cid = (lcid & 0xFF0000) >> 0x10;
            cid = cid & 0x7F;

            if (cid > 0) {
                System.Reflection.PropertyInfo propertyInfo = null;

                // Set up Calendar ID
                if (FarPoint.Win.Serializer.GetCalendarID(b.DateTimeFormat.Calendar, ref propertyInfo) != cid) {
                    // Change to OtherCalendar
                    foreach (var calendar in b.OptionalCalendars) {
                        // Reads each optional calendar's ID through propertyInfo, the variable
                        // that was passed by ref to GetCalendarID just above.
                        if ((int)propertyInfo.GetValue(calendar, null) == cid) {
                            b.DateTimeFormat.Calendar = calendar;
                            return;
                        }
                    }
                }
            }
        } else {
            throw new System.Exception("Culture Information is invalid: culture code");
        }
    }
}

/// <summary>
/// Turns single- or double-quoted runs and backslash escapes into double-quoted literals, reads one
/// "[$-hex]" culture prefix and removes it, and copies every other character. Any malformed part
/// throws and ends the parse.
/// </summary>
internal class EscapedFormatCodeParser : FormatCodeParser {
    public override void ParseFormatCode(string a, out string b, out System.Globalization.CultureInfo c) {
        // Init
        c = null;
        b = string.Empty;

        if (string.IsNullOrEmpty(a)) {
            return;
        }
        int index = 0;
        int length = a.Length;
        int lenMinus1 = length - 1;
        int lenMinus4 = length - 4;

        char chr;
        System.Text.StringBuilder builder = new System.Text.StringBuilder(length);

        do {
            chr = a[index];
            switch (chr) {
                case '"':
                // Looks for the matching quote of the same kind and copies the text between as a
                // double-quoted literal. For "x'ab'y", tmplen stops at 5, "ab" is copied, and
                // index resumes at 5. An unclosed quote throws.
                case '\'': {
                    bool terminate = false;
                    int tmplen = index + 1;
                    while (tmplen <= lenMinus1) {
                        if (a[tmplen++] == chr) {
                            terminate = true;
                            break;
                        }
                    }

                    if (terminate) {
                        builder.Append('"');
                        index++;
                        while (index < tmplen - 1) {
                            builder.Append(a[index++]);
                        }
                        builder.Append('"');
                        index++;
                    } else {
                        throw new System.Exception("Escape character is invalid.");
                    }
                    break;
                }

                // Two or more escapes in a row become one literal. For "\a\b\c", index goes from 0
                // to 4, then to 6, and the characters at 1, 3 and 5 give "abc" in quotes. A single
                // escape quotes its one character. A backslash at the end of the text throws.
                case '\\': {
                    if (index <= lenMinus4 && a[index + 2] == '\\') {
                        int tmpInd = index;
                        index += 4;
                        while (index < lenMinus1 && a[index] == '\\') {
                            index += 2;
                        }
                        builder.Append('"');
                        for (int i = tmpInd + 1; i < index; i += 2) {
                            builder.Append(a[i]);
                        }
                        builder.Append('"');
                    } else if (index + 1 < length) {
                        builder.Append('"');
                        builder.Append(a[index + 1]);
                        builder.Append('"');
                        index += 2;
                    } else {
                        throw new System.Exception("Escape character is invalid.");
                    }
                    break;
                }

                // The prefix must start with "[$", and a ']' before the '-' throws. A second
                // prefix also throws. Only the hex after '-' is parsed, and only when it is not
                // empty. Parsing then resumes after ']', so "[$-411]yyyy" yields "yyyy" and
                // culture 0x411.
                case '[': {
                    if (c != null) {
                        throw new System.Exception("Culture Information is invalid: Appears more than one");
                    }
                    index++;
                    if (a[index++] != '$') {
                        throw new System.Exception("Culture Information is invalid: $");
                    }
                    int index3 = a.IndexOf(']', index);
                    int index4 = a.IndexOf('-', index);
                    if (index3 < index4) {
                        throw new System.Exception("Culture Information is invalid: closing appears minus");
                    }
                    string tmp1 = a.Substring(index, index4 - index);
                    string tmp2 = a.Substring(index4 + 1, index3 - index4 - 1);

                    if (tmp2.Length > 0) {
                        ParseCultureCode(tmp2, out c);
                    }
                    index = index3 + 1;
                    break;
                }
                default:
                    builder.Append(chr);
                    index++;
                    break;
            }
        } while (index < length);

        b = builder.ToString();
    }
}

/// <summary>
/// Keeps backslash escapes and double-quoted literals as they are, reads and removes one "[$-hex]"
/// prefix, and drops every ';' and '@'. Single quotes get no special treatment. For example,
/// "[$-411]yyyy;@" gives "yyyy" and culture 0x411, which differs from the input, so ApplyFormatCode
/// goes on to select that locale.
/// </summary>
internal class QuotedFormatCodeParser : FormatCodeParser {
    public override void ParseFormatCode(string a, out string b, out System.Globalization.CultureInfo c) {
        c = null;
        b = string.Empty;

        if (string.IsNullOrEmpty(a)) {
            return;
        }

        int length = a.Length;              // Obtain the original string length
        System.Text.StringBuilder builder;  // Result string
        int i = 0;                          // count variable
        int quartIndex = -1;                // Quart start position
        char chr = '\0';                    // Temporary char

        builder = new System.Text.StringBuilder(length);
        do {
            char current = a[i];
            switch (current) {
                // The backslash and the character after it are both kept. A backslash at the end
                // of the text throws.
                case '\\':
                    if (++i >= length) {
                        throw new System.Exception("Escape character is invalid.");
                    }
                    builder.Append('\\');
                    builder.Append(a[i++]);
                    break;

                // chr holds the last character read, so if the loop runs to the end without
                // meeting a closing quote the check below throws.
                case '"':
                    builder.Append('"');
                    // Bypass the first quote.
                    quartIndex = ++i;

                    for (; i < length; i++) {
                        chr = a[i];
                        if (chr == '"') {
                            // Skip the second quote
                            i++;
                            break;
                        }
                        builder.Append(chr);
                    }

                    if (chr != '"') {
                        // invalid string termination.
                        throw new System.Exception("String is invalid.");
                    }
                    builder.Append('"');
                    break;

                // Same prefix rules as the escaped parser: one prefix only, "$" required, and ']'
                // must not come before '-'.
                case '[':
                    if (c != null) {
                        throw new System.Exception("Culture Information is invalid: Appears more than one");
                    }
                    i++;
                    if (a[i++] != '$') {
                        throw new System.Exception("Culture Information is invalid: $");
                    }
                    int index1 = a.IndexOf(']', i);
                    int index2 = a.IndexOf('-', i);
                    if (index1 < index2) {
                        throw new System.Exception("Culture Information is invalid: closing appears minus");
                    } else {
                        string tmpstr1 = a.Substring(i, index2 - i);
                        string tmpstr2 = a.Substring(index2 + 1, index1 - index2 - 1);

                        if (tmpstr2.Length > 0) {
                            ParseCultureCode(tmpstr2, out c);
                        }
                        i = index1 + 1;
                    }
                    break;

                // Both characters are removed entirely, so "yyyy;@" becomes "yyyy".
                case ';':
                case '@':
                    i++;
                    break;

                default:
                    builder.Append(a[i++]);
                    break;
            }
        } while (i < length);
        b = builder.ToString();
        return;
    }
}
