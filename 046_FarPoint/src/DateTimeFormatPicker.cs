/*
 * Lets a user pick a date/time display pattern by locale and, when a locale offers more than one
 * calendar, by calendar, and turns the choice into Excel-style format text. The locale list drives
 * the calendar list, and both drive the list of sample patterns; each selection handler rebuilds
 * the lists below it and reports to the optional owner listener. Formats set from outside are
 * parsed by a FormatParser into a pattern and a culture that steer the three lists, with
 * mIsAutomaticChanged raised so the handlers neither overwrite the parsed pattern nor notify.
 * mExcelFormat holds the pattern that SelectedPattern hands back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

	/// <summary>
	/// This UserControl is for custom format dialog of date and time.
	/// </summary>
	internal class DateTimeFormatPicker : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the DateTimeFormatPicker class.
		/// </summary>
		public DateTimeFormatPicker()
		{
            // Order matters: the designer code must create the combo boxes before the locale list
            // is filled, and selecting the first locale there already builds the calendar and
            // pattern lists; mOwner is still null at this point, so none of that reaches a
            // listener.
            InitializeComponent();
			InitializeLocaleItems();
			InitializeLanguage();
		}

		private void InitializeLanguage()
		{
			System.Resources.ResourceManager rm = SpreadResources.ResourceStrings2;
			this.lblCalendarType.Text = rm.GetString("NumberDateTimeFormat.lblCalendarType.Text");
			this.lblLocale.Text = rm.GetString("NumberDateTimeFormat.lblLocale.Text");
			this.lblType.Text = rm.GetString("NumberDateTimeFormat.lblType.Text");
			this.lbAutomaticConvert.Text = rm.GetString("NumberFormatPanel_LabelAutomaticConvert_Text");
		}

		/// <summary>
		/// Lists every specific or installed Win32 culture sorted by display name, then puts the
		/// current UI culture first so it is the default choice.
		/// </summary>
		private void InitializeLocaleItems()
		{ 
			CultureInfo[] cultures = System.Globalization.CultureInfo.GetCultures( System.Globalization.CultureTypes.SpecificCultures | System.Globalization.CultureTypes.InstalledWin32Cultures );
			List<CultureInfo> localeItems = new List<CultureInfo>();
			localeItems.AddRange(cultures);
			localeItems.Sort(new DisplayNameComparer());
			cbLocale.BeginUpdate();
			foreach (CultureInfo cultureInfo in localeItems)
			{
				try
				{
					// Reading DateTimeFormat works as a probe: a culture that throws here lands in
					// the empty catch and is left out of the list.
					var ignore = cultureInfo.DateTimeFormat;
					cbLocale.Items.Add(new CultureItem(cultureInfo));
				}
				catch
				{}
			}
			// The current UI culture can appear twice, here and in its sorted place;
			// SelectLocaleLCID stops at the first LCID match, so it picks this top entry.
			cbLocale.Items.Insert(0, new CultureItem(System.Globalization.CultureInfo.CurrentUICulture));
			// Setting SelectedIndex raises LocaleListItemSelChanged, which fills the calendar and
			// pattern lists.
			if (cbLocale.SelectedIndex == -1 && cbLocale.Items.Count > 0)
				cbLocale.SelectedIndex = 0;
			cbLocale.EndUpdate();
		}

		/// <summary>
		/// Initializes a new instance of the DateTimeFormatPicker class.
		/// </summary>
		/// <param name="owner">The listener notified when the format changes.</param>
		public DateTimeFormatPicker(FormatChangeListener owner) : this()
		{
			mOwner = owner;
		}


		/// <summary>
		/// Initializes the items in this control with the specified <see cref="T:System.Globalization.DateTimeFormatInfo"/> 
		/// and <see cref="T:System.Type">Calendar type.</see>
		/// </summary>
		/// <param name="dateTimeFormat">The system <see cref="T:System.Globalization.DateTimeFormatInfo"/> used to initialize items.</param>
		public void SelectFormat(DateTimeFormatInfo dateTimeFormat)
		{
			// A null format leaves all selections as they are.
			if (dateTimeFormat == null)
				return;
			// The culture name is read through a non-public DateTimeFormatInfo property by
			// reflection; when the property is absent the locale stays unchanged and only the
			// calendar is matched.
			PropertyInfo pi = typeof(DateTimeFormatInfo).GetProperty("CultureName",
				BindingFlags.NonPublic | BindingFlags.Instance);
			if (pi != null)
			{
				string cultureName = (string)pi.GetValue(dateTimeFormat, null);
				CultureInfo cultureInfo = CultureInfo.GetCultureInfo(cultureName);
				if (cultureInfo != null)
					SelectLocaleLCID(cultureInfo.LCID);
			}
			// The -1 fallback ID is used only when Calendar is null.
			SelectCalendar(dateTimeFormat.Calendar, -1);
		}

        /// <summary>
        /// Format string of displayed datetime
        /// </summary>
        /// <returns></returns>
        public string GetSelectedPatternSilently()
        {
            // Reads SelectedPattern with mIsAutomaticChanged raised and then puts back whatever
            // value the flag had before, so a raise made by a caller is kept.
            bool original = mIsAutomaticChanged;
            mIsAutomaticChanged = true;
            string result = SelectedPattern;
            mIsAutomaticChanged = original;
            return result;
        }

		/// <summary>
		/// Gets or sets format string.
		/// </summary>
		public string SelectedPattern
		{
			get
			{
				PatternItem preDefine = (PatternItem)cbDateTimePreDefine.SelectedItem;
				// Empty when no pattern row is selected; otherwise a stored mExcelFormat, whether
				// parsed text, a user pick or unparsable raw text, wins over the selected row's
				// own pattern.
				if (cbDateTimePreDefine.SelectedIndex == -1)
					return string.Empty;
                if (mExcelFormat != null)
                    return mExcelFormat;

                return preDefine.Pattern;
			}
			set
			{
                // Setting parses with FormatTextExtractor, so for example "[$-409]yyyy;@" selects
                // locale 0x409 and the row whose pattern is "yyyy", leaving "yyyy" in
                // mExcelFormat.
                Initialize(value, new FormatTextExtractor());
			}
		}

		private void SelectPredefineItem(string format)
		{
			// Exact, case-sensitive match on the first row with that pattern; with no match the
			// current selection stays.
			int count = cbDateTimePreDefine.Items.Count;
			for (int i = 0; i != count; ++i)
			{
                if (((PatternItem)cbDateTimePreDefine.Items[i]).Pattern == format)
                {
                    cbDateTimePreDefine.SelectedIndex = i;
                    return;
                }
			}
		}
		private void SelectCalendar(System.Globalization.Calendar cal, int calendarID)
        {
            PropertyInfo prop = null;
            // When cal is given, its ID replaces calendarID, so the second argument only serves a
            // null calendar. The first entry with an equal ID is selected, which raises
            // cbCalendarType_SelectedIndexChanged; no match leaves the selection as it is.
            if (cal != null)
                calendarID = FarPoint.Win.Serializer.GetCalendarID(cal, ref prop);
			foreach (CalendarItem item in cbCalendarType.Items)
			{
                bool v = FarPoint.Win.Serializer.GetCalendarID(item.Calendar, ref prop) == calendarID;
				if (v)
				{
					cbCalendarType.SelectedItem = item;
					return;
				}
			}
        }
		private void SelectLocaleLCID(int lcid)
		{
			// Matches by LCID only and the first hit wins; an LCID not in the list changes
			// nothing. Selecting raises LocaleListItemSelChanged, which rebuilds both dependent
			// lists.
			foreach (CultureItem item in cbLocale.Items)
			{
				CultureInfo current = item.Culture;
				if (current.LCID == lcid)
				{
					cbLocale.SelectedItem = item;
					return;
				}
			}
		}

		private void LocaleListItemSelChanged(object sender, EventArgs e)
		{
			// Rebuilds the calendar list first so its selection exists, copies that calendar onto
			// the culture when the culture can be written, and only then builds the patterns so
			// they render in that calendar.
			CultureInfo cultureInfo = ((CultureItem)cbLocale.SelectedItem).Culture;
			InitializeCalendarItems(cultureInfo);
			if (!cultureInfo.IsReadOnly && cbCalendarType.SelectedItem != null)
			{
				cultureInfo.DateTimeFormat.Calendar = ((CalendarItem)cbCalendarType.SelectedItem).Calendar;
			}
			InitializeBuiltInFormatItems(cultureInfo);
		}

		private void InitializeCalendarItems(CultureInfo cultureInfo)
		{
			// The calendar row is shown only for cultures with more than one optional calendar;
			// otherwise both calendar controls are hidden and the list is emptied, which
			// GetExcelFormat and GetSelectedFormatInfo treat as no calendar choice.
			System.Globalization.Calendar[] currentCalendars = cultureInfo.OptionalCalendars;
			if (currentCalendars.Length > 1)
			{
				this.lblCalendarType.Visible = true;
				cbCalendarType.BeginUpdate();
				cbCalendarType.Items.Clear();
				int index = 0;
				PropertyInfo prop = null;
				int calendarID, itemCalendarID;
                System.Globalization.Calendar current = cultureInfo.DateTimeFormat.Calendar;
                int count = currentCalendars.Length;
                List<CalendarItem> collection = new List<CalendarItem>(count);
                for (int i = 0; i < count; i++)
                {
                    System.Globalization.Calendar calendar = currentCalendars[i];
                    collection.Add(new CalendarItem(calendar));
                }
                // Entries are sorted by their display text, so list indices differ from the
                // OptionalCalendars order; the search below therefore walks the sorted collection.
                collection.Sort(new CalendarComparer());
                foreach (CalendarItem item in collection)
                    cbCalendarType.Items.Add(item);
                // Preselects the culture's current calendar by ID; if none matches, index stays 0,
                // the first sorted entry.
                calendarID = FarPoint.Win.Serializer.GetCalendarID(current, ref prop);
				for (int i = 0; i < count; ++i)
				{
                    itemCalendarID = FarPoint.Win.Serializer.GetCalendarID(collection[i].Calendar, ref prop);
					if (itemCalendarID == calendarID)
					{
						index = i;
						break;
					}
				}
				this.cbCalendarType.Visible = true;
				// This raises cbCalendarType_SelectedIndexChanged, which rebuilds the patterns and
				// notifies the owner unless mIsAutomaticChanged is set.
				cbCalendarType.SelectedIndex = index;
				cbCalendarType.EndUpdate();
			}
			else
			{
				this.lblCalendarType.Visible = false;
				this.cbCalendarType.Visible = false;
				cbCalendarType.Items.Clear();
			}
		}

		/// <summary>
		/// Fills the pattern list from the culture's own patterns, de-duplicated and sorted, and
		/// selects the first row.
		/// </summary>
		private void InitializeBuiltInFormatItems(CultureInfo cultureInfo)
		{
			int lastIndex = -1;
			cbDateTimePreDefine.BeginUpdate();
			cbDateTimePreDefine.Items.Clear();
			string[] resultSet = cultureInfo.DateTimeFormat.GetAllDateTimePatterns();
            List<string> collection = new List<string>(resultSet.Length);
            collection.AddRange(resultSet);
            // Removes later copies of each pattern so the first occurrence stays; for example [a,
            // b, a, c, a] becomes [a, b, c] before sorting.
            for (int i = 0; i < collection.Count; i++)
            {
                string pattern = collection[i];
                int j = i + 1; //从下一个开始查找
                int index;
                while (true)
                {
                    index = collection.IndexOf(pattern, j);
                    if (index == -1)
                        break;
                    collection.RemoveAt(index);
                }
            }
            // Sort uses the default string comparer, so the order follows the current culture's
            // collation.
            collection.Sort();
			lastIndex = -1;
			System.Globalization.CultureInfo currentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
			// For the current UI culture two custom rows, "M/d/yyyy" and the long date pattern, go
			// in front of the list; PatternItem marks them with "*" and GetExcelFormat treats them
			// separately.
			if (cultureInfo.LCID == currentUICulture.LCID)
			{
				cbDateTimePreDefine.Items.Add(new PatternItem(cultureInfo, "M/d/yyyy"));
				cbDateTimePreDefine.Items.Add(new PatternItem(cultureInfo, cultureInfo.DateTimeFormat.LongDatePattern));
			}
			for (int i = 0, length = collection.Count; i < length; i++)
			{
				cbDateTimePreDefine.Items.Add(new PatternItem(cultureInfo, collection, i));
				// lastIndex is a combo index: for the current UI culture it becomes 0 on the first
				// pass, which is the "M/d/yyyy" row; for other cultures it stays -1 until the
				// fallback below.
				if (lastIndex == -1 && cultureInfo.LCID == currentUICulture.LCID)
					lastIndex = i;
			}
			// With 30 distinct patterns the current UI culture gets 32 rows with row 0 selected,
			// and any other culture 30 rows with row 0; an empty pattern set leaves nothing
			// selected, even with the current UI culture's two custom rows present.
			if (lastIndex == -1 && resultSet.Length > 0)
				lastIndex = 0;
			// Raises cbDateTimePreDefine_SelectedIndexChanged.
			cbDateTimePreDefine.SelectedIndex = lastIndex;
			cbDateTimePreDefine.EndUpdate();
		}

		/// <summary>
		/// Overrides OnVisibleChanged.
		/// </summary>
		/// <param name="e">The arguments.</param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
		}

		/// <summary>
		/// Gets current excel format string.
		/// </summary>
		public string GetExcelFormat()
		{
			// For the current UI culture no locale tag is written, except that a custom row equal
			// to the long date or long time pattern gets the "[$-F800]" or "[$-F400]" prefix.
			PatternItem preDefine = (PatternItem)cbDateTimePreDefine.SelectedItem;
			if (preDefine.Culture.LCID == CultureInfo.CurrentUICulture.LCID)
			{
				if (preDefine.IsCustom)
				{
					string value = preDefine.Pattern;
					DateTimeFormatInfo dtf = CultureInfo.CurrentUICulture.DateTimeFormat;
					if (value == dtf.LongDatePattern)
						return "[$-F800]" + value;
					else if (value == dtf.LongTimePattern)
						return "[$-F400]" + value;
					else
						return value;
				}
				else
					return preDefine.Pattern;
			}
			else
			{
				// For other cultures the hex LCID goes into a "[$-…]" tag, with the calendar ID
				// shifted into bits 16 and up when the chosen calendar differs from the culture's
				// default; for example LCID 0x0409 with calendar ID 2 gives 0x20409 and
				// "[$-20409]" before the pattern. ParseCultureCode reads the same layout back. A
				// visible calendar list with no selection yields an empty string.
				if (cbCalendarType.Visible && cbCalendarType.SelectedItem == null)
					return string.Empty;
				int lcid = preDefine.Culture.LCID;
				if (preDefine.Culture.OptionalCalendars.Length != 0 && cbCalendarType.Visible)
				{
					PropertyInfo prop = null;
                    int calendarID = FarPoint.Win.Serializer.GetCalendarID(((CalendarItem)cbCalendarType.SelectedItem).Calendar, ref prop);
                    if (calendarID != FarPoint.Win.Serializer.GetCalendarID(preDefine.Culture.Calendar, ref prop))
					{
						int calendarLCID = (calendarID << 16);
						lcid = lcid | calendarLCID;
					}
				}
				return String.Format("[$-{0}]{1}", lcid.ToString("X"), preDefine.Pattern);
			}
		}


		private void cbDateTimePreDefine_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Changes made while mIsAutomaticChanged is set are ignored; a user pick replaces
			// mExcelFormat with the row's pattern, dropping any parsed text, and notifies the
			// owner.
			if (mIsAutomaticChanged)
				return;
			mExcelFormat = ((PatternItem)cbDateTimePreDefine.SelectedItem).Pattern;
			if (mOwner != null)
                mOwner.OnNumberFormatPropertyChanged();
		}

		private void cbCalendarType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Applies the chosen calendar to the selected culture when it is writable and rebuilds
			// the pattern list; that rebuild's own selection event can already update mExcelFormat
			// and notify, and then the owner is notified here before mExcelFormat is refreshed
			// from SelectedPattern.
			if (mIsAutomaticChanged)
				return;
			CultureInfo cultureInfo = ((CultureItem)cbLocale.SelectedItem).Culture;
			if (!cultureInfo.IsReadOnly && cbCalendarType.SelectedItem != null)
			{
				cultureInfo.DateTimeFormat.Calendar = ((CalendarItem)cbCalendarType.SelectedItem).Calendar;
			}

			InitializeBuiltInFormatItems(cultureInfo);
			if (mOwner != null)
			{
                mOwner.OnNumberFormatPropertyChanged();
				mExcelFormat = SelectedPattern;
			}

		}

        private void Initialize(string format, FormatParser parserImp)
        {
            CultureInfo cultureInfo;
            // Saves and raises mIsAutomaticChanged so the selection handlers fired below neither
            // overwrite mExcelFormat nor notify; the finally block restores the earlier value even
            // when parsing throws.
            bool original = mIsAutomaticChanged;
            try
            {
                mIsAutomaticChanged = true;
                // The parser writes straight into mExcelFormat.
                parserImp.ParseFormatString(format, out mExcelFormat, out cultureInfo);
                // When parsing changes nothing, no escapes or locale tag were present, so only
                // the pattern is selected.
                if (mExcelFormat != format)
                {
                    // With FormatTextExtractor the text changes only when a locale tag, ';' or '@'
                    // is removed, so "yyyy" takes the plain branch and "[$-409]yyyy;@" this one; a
                    // tag with an empty code still comes here with a null culture.
                    if (cultureInfo != null)
                    {
                        // The locale handler is not guarded by the flag, so this still rebuilds
                        // the calendar and pattern lists for the parsed culture before the pattern
                        // is looked up.
                        SelectLocaleLCID(cultureInfo.LCID);
                        // The fallback ID 0 goes unused here because the calendar is non-null, so
                        // its own ID is matched.
                        if (cultureInfo.DateTimeFormat.Calendar != null)
                            SelectCalendar(cultureInfo.DateTimeFormat.Calendar, 0);
                    }
                    SelectPredefineItem(mExcelFormat);
                    // The owner hears about a set format only on this branch, that is, when
                    // parsing changed the text.
                    DoExcelFormatChanged(true);//512851 po
                }
                else
                    SelectPredefineItem(mExcelFormat);
            }
            catch
            {
                // Any parse error keeps the raw text in mExcelFormat without touching the lists,
                // so SelectedPattern returns it unchanged while a row is selected.
                mExcelFormat = format;
            }
            finally
            {
                mIsAutomaticChanged = original;
            }
        }
        private void DoExcelFormatChanged(bool changeToOuter)
        {
            try
            {
                // mIsNotifyingOwner is true only for the duration of the owner callback when
                // changeToOuter is set, and the finally block resets it even if the callback
                // throws.
                if (changeToOuter)
                    mIsNotifyingOwner = true;
                if (mOwner != null)
                    mOwner.OnNumberFormatPropertyChanged();
            }
            finally
            {
                if (changeToOuter)
                    mIsNotifyingOwner = false;
            }
        }
		internal DateTimeFormatInfo GetSelectedFormatInfo()
		{
			CultureInfo ci = ((CultureItem)cbLocale.SelectedItem).Culture;
			// Returns null for the current UI culture's LCID. Otherwise it works on a clone, which
			// is writable, so switching its calendar leaves the listed culture untouched; the
			// calendar is swapped only when the visible list's choice has a different ID.
			if (ci.LCID != CultureInfo.CurrentUICulture.LCID)
			{
				CultureInfo tempCI = (CultureInfo)ci.Clone();
				DateTimeFormatInfo result = tempCI.DateTimeFormat;
				if (this.cbCalendarType.Visible)
				{
					PropertyInfo prop = null;
					System.Globalization.Calendar cal = ((CalendarItem)cbCalendarType.SelectedItem).Calendar;
					if (FarPoint.Win.Serializer.GetCalendarID(result.Calendar, ref prop) != FarPoint.Win.Serializer.GetCalendarID(cal, ref prop))
						result.Calendar = cal;
				}
				return result;
			}
			else
				return null;
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlDateTime = new System.Windows.Forms.TableLayoutPanel();
            this.lbAutomaticConvert = new System.Windows.Forms.Label();
            this.cbCalendarType = new System.Windows.Forms.ComboBox();
            this.lblCalendarType = new System.Windows.Forms.Label();
            this.cbLocale = new System.Windows.Forms.ComboBox();
            this.lblLocale = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.cbDateTimePreDefine = new System.Windows.Forms.ComboBox();
            this.pnlDateTime.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlDateTime
            // 
            this.pnlDateTime.ColumnCount = 1;
            this.pnlDateTime.RowCount = 7;
            this.pnlDateTime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlDateTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlDateTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlDateTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlDateTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlDateTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlDateTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlDateTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlDateTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDateTime.Location = new System.Drawing.Point(0, 0);
            this.pnlDateTime.Margin = new System.Windows.Forms.Padding(0);
            this.pnlDateTime.Name = "pnlDateTime";
            this.pnlDateTime.Size = new System.Drawing.Size(395, 250);
            this.pnlDateTime.TabIndex = 37;
            this.pnlDateTime.Controls.Add(this.lblType, 0, 0);
            this.pnlDateTime.Controls.Add(this.cbDateTimePreDefine, 0, 1);
            this.pnlDateTime.Controls.Add(this.lblLocale, 0, 2);
            this.pnlDateTime.Controls.Add(this.cbLocale, 0, 3);
            this.pnlDateTime.Controls.Add(this.lblCalendarType, 0, 4);
            this.pnlDateTime.Controls.Add(this.cbCalendarType, 0, 5);
            this.pnlDateTime.Controls.Add(this.lbAutomaticConvert, 0, 6);

            // 
            // lbAutomaticConvert
            // 
            this.lbAutomaticConvert.AutoSize = true;
            this.lbAutomaticConvert.Location = new System.Drawing.Point(3, 121);
            this.lbAutomaticConvert.Name = "lbAutomaticConvert";
            this.lbAutomaticConvert.Size = new System.Drawing.Size(173, 13);
            this.lbAutomaticConvert.TabIndex = 6;
            this.lbAutomaticConvert.Text = "Automatically Convert Excel Format";
            this.lbAutomaticConvert.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lbAutomaticConvert.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // cbCalendarType
            // 
            this.cbCalendarType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCalendarType.FormattingEnabled = true;
            this.cbCalendarType.Location = new System.Drawing.Point(6, 97);
            this.cbCalendarType.Name = "cbCalendarType";
            this.cbCalendarType.Size = new System.Drawing.Size(204, 21);
            this.cbCalendarType.TabIndex = 5;
            this.cbCalendarType.SelectedIndexChanged += new System.EventHandler(this.cbCalendarType_SelectedIndexChanged);
            this.cbCalendarType.Visible = false;
            this.cbCalendarType.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // lblCalendarType
            // 
            this.lblCalendarType.AutoSize = true;
            this.lblCalendarType.Location = new System.Drawing.Point(3, 81);
            this.lblCalendarType.Name = "lblCalendarType";
            this.lblCalendarType.Size = new System.Drawing.Size(75, 13);
            this.lblCalendarType.TabIndex = 4;
            this.lblCalendarType.Text = "Cal&endar type:";
            this.lblCalendarType.Visible = false;
            this.lblCalendarType.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblCalendarType.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // cbLocale
            // 
            this.cbLocale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLocale.FormattingEnabled = true;
            this.cbLocale.Location = new System.Drawing.Point(6, 57);
            this.cbLocale.Name = "cbLocale";
            this.cbLocale.Size = new System.Drawing.Size(204, 21);
            this.cbLocale.TabIndex = 3;
            this.cbLocale.SelectedIndexChanged += new System.EventHandler(this.LocaleListItemSelChanged);
            this.cbLocale.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // lblLocale
            // 
            this.lblLocale.AutoSize = true;
            this.lblLocale.Location = new System.Drawing.Point(3, 41);
            this.lblLocale.Name = "lblLocale";
            this.lblLocale.Size = new System.Drawing.Size(92, 13);
            this.lblLocale.TabIndex = 2;
            this.lblLocale.Text = "&Locale (Location):";
            this.lblLocale.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblLocale.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(3, 0);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(34, 13);
            this.lblType.TabIndex = 0;
            this.lblType.Text = "&Type:";
            this.lblType.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblType.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // cbDateTimePreDefine
            // 
            this.cbDateTimePreDefine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDateTimePreDefine.FormattingEnabled = true;
            this.cbDateTimePreDefine.Location = new System.Drawing.Point(6, 16);
            this.cbDateTimePreDefine.Name = "cbDateTimePreDefine";
            this.cbDateTimePreDefine.Size = new System.Drawing.Size(204, 21);
            this.cbDateTimePreDefine.TabIndex = 1;
            this.cbDateTimePreDefine.SelectedIndexChanged += new System.EventHandler(this.cbDateTimePreDefine_SelectedIndexChanged);
            this.cbDateTimePreDefine.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // NumberDateTimeFormat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlDateTime);
            this.Name = "NumberDateTimeFormat";
            this.Size = new System.Drawing.Size(213, 142);
            this.pnlDateTime.ResumeLayout(false);
            this.pnlDateTime.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

		private class DisplayNameComparer : IComparer<CultureInfo>
		{
			#region IComparer<CultureInfo> Members

			public int Compare(CultureInfo x, CultureInfo y)
			{
                // Sorts cultures by DisplayName with the culture-sensitive String.CompareTo.
                return x.DisplayName.CompareTo(y.DisplayName);
			}

			#endregion
		}

        /// <summary>
        /// Wraps a culture so the locale list shows its DisplayName.
        /// </summary>
        private class CultureItem
        {
            private CultureInfo culture;
            public CultureItem(CultureInfo c)
            {
                culture = c;
            }

            public CultureInfo Culture
            {
                get
                {
                    return culture;
                }
            }
            public override string ToString()
            {
                return culture.DisplayName;
            }
        }

        private class CalendarComparer : IComparer<CalendarItem>
        {
            public int Compare(CalendarItem x, CalendarItem y)
            {
                // Orders calendar entries by the same text the list shows.
                return x.ToString().CompareTo(y.ToString());
            }
        }
        private class CalendarItem
        {
            private System.Globalization.Calendar calendar;
            public CalendarItem(System.Globalization.Calendar cal)
            {
                calendar = cal;
            }

            public override string ToString()
            {
                // The display text is the type name without a trailing "Calendar" in any case,
                // plus the value of a public CalendarType property in parentheses when the type
                // has one; for example a GregorianCalendar set to Localized shows "Gregorian
                // (Localized)".
                Type type = calendar.GetType();
                string name = type.Name;
                if (name.EndsWith("Calendar", StringComparison.OrdinalIgnoreCase))
                    name = name.Substring(0, name.Length - 8);
                PropertyInfo prop = type.GetProperty("CalendarType");
                if (prop != null)
                {
                    return name + " (" + prop.GetValue(calendar, null) + ")";
                }
                else
                    return name;
            }

            public System.Globalization.Calendar Calendar
            {
                get { return calendar; }
            }
        }
        #region DateTime类
        /// <summary>
        /// A row is either list-backed, holding an index into the de-duplicated list shared by
        /// every row of one rebuild, or custom, with index -1 and its own pattern string.
        /// </summary>
        private class PatternItem
        {
            private CultureInfo culture;
            private int index;
            private List<string> patterns;
            private string pattern;
            public PatternItem(CultureInfo cultureInfo, List<string> patternList, int patternIndex)
            {
                culture = cultureInfo;
                index = patternIndex;
                pattern = null;
                patterns = patternList;
            }

            public PatternItem(CultureInfo cultureInfo, string customPattern)
            {
                culture = cultureInfo;
                index = -1;
                pattern = customPattern;
            }

            public CultureInfo Culture
            {
                get { return culture; }
            }

            public string Pattern
            {
                get
                {
                    if (!IsCustom)
                        return patterns[index];
                    return pattern;
                }
            }


            public bool IsCustom
            {
                get
                {
                    return index == -1;
                }
            }

            public override string ToString()
            {
                // The list shows the current time formatted with the pattern in the row's culture,
                // so the text is a live sample; custom rows get a leading "*".
                return (IsCustom ? "*" : string.Empty) + DateTime.Now.ToString(Pattern, culture.DateTimeFormat);
            }
        }
        #endregion

		#region Fields
		/// <summary>
		/// Pattern returned by SelectedPattern once set; written by parsing, by a user pick in the
		/// pattern list, or with the raw text when parsing fails.
		/// </summary>
		private string mExcelFormat;
		/// <summary>
		/// While true, both list selection handlers return at once; it is raised around
		/// programmatic changes.
		/// </summary>
		private bool mIsAutomaticChanged = false;
		/// <summary>
		/// Set only while DoExcelFormatChanged calls the owner.
		/// </summary>
		private bool mIsNotifyingOwner = false;
        private TableLayoutPanel pnlDateTime;
		private ComboBox cbCalendarType;
		private Label lblCalendarType;
		private ComboBox cbLocale;
		private Label lblLocale;
		private Label lblType;
		private ComboBox cbDateTimePreDefine;
		/// <summary>
		/// Receives change notifications; null when the parameterless constructor is used, and then
		/// nothing is reported.
		/// </summary>
		private FormatChangeListener mOwner;
        private System.ComponentModel.IContainer components;
        private Label lbAutomaticConvert;
		#endregion
    }
