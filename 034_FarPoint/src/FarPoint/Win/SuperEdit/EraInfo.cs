/*
 * Describes eras and builds the era calendar used elsewhere. EraInfo holds one era's number, names
 * and inclusive start and end times. CalendarHelper builds one cached calendar from the eras in
 * EraConfigHolder.Default when any are configured; otherwise it reads era data by reflection out
 * of the framework's JapaneseCalendar. It can also read eras from the Windows registry. Each
 * EraInfo built is stored in a shared dictionary with its shortcuts, so GetEraShortcuts finds them
 * only after EraCalendar or ReadEraInfosFromRegistry has run. DateTimeFormatInfoEx patches a ja-JP
 * DateTimeFormatInfo's internal era tables with the configured eras.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Reflection;

namespace FarPoint.Win.SuperEdit
{
	/// <summary>
	/// Defines the end time of a year era.
	/// </summary>
	[
	Browsable(false),
	EditorBrowsable(EditorBrowsableState.Never)
	]
	public class EraInfo : ICloneable
	{
		#region [Declarations]
		/// <summary>
		/// Era number; the builders in CalendarHelper number eras from 1 in order of start date.
		/// </summary>
		private int _era;

		/// <summary>
		/// Both ends of the era are inclusive, as IsValid checks. The builders set each end to one
		/// tick before the next era's start, so neighbouring eras never overlap.
		/// </summary>
		private DateTime _startTime;
		private DateTime _endTime;
        private string _eraName;
        private string _abbreviatedEraName;

        private string _englishEraName;

        private string _symbolEraName;
        #endregion [Declarations]
        #region [Constructors]
        /// <summary>
		/// Initializes a new instance of the <see cref="EraInfo"/> class.
		/// </summary>
		/// <param name="era">Specifies the era value.</param>
		/// <param name="startTime">Specifies the start time of the era.</param>
		/// <param name="endTime">Specifies the end time of the era.</param>
		/// <param name="eraName">Specifies the name of the era.</param>
		/// <param name="abbreviatedEraName">Specifies the abbreviated name of the era.</param>
		/// <param name="englishEraName">Specifies the english name of the era.</param>
		public EraInfo(int era, DateTime startTime, DateTime endTime, string eraName, 
			string abbreviatedEraName, string englishEraName, string symbolEraName)
		{
			_era = era;
			_startTime = startTime;
			_endTime = endTime;
			_eraName = eraName;
			_abbreviatedEraName = abbreviatedEraName;
			_englishEraName = englishEraName;
			_symbolEraName = symbolEraName;
		}
        #endregion [Constructors]
        #region [Property]
        /// <summary>
        /// Gets the era index.
        /// </summary>
        /// <value>The era index.</value>
        public int Era
		{
			get
			{
				return _era;
			}
		}

		/// <summary>
		/// Gets the start time of the era.
		/// </summary>
		/// <value>The start time of the era.</value>
		public DateTime StartTime
		{
			get
			{
				return _startTime;
			}
		}

		/// <summary>
		/// Gets the end time of the era.
		/// </summary>
		/// <value>The end time of the era.</value>
		public DateTime EndTime
		{
			get
			{
				return _endTime;
			}
		}

		/// <summary>
		/// Gets the name of the era.
		/// </summary>
		/// <value>The name of the era.</value>
		public string EraName
		{
			get
			{
				return _eraName;
			}
		}

		/// <summary>
		/// Gets the abbreviated name of the era.
		/// </summary>
		/// <value>The abbreviated name of the era.</value>
		public string AbbreviatedEraName
		{
			get
			{
				return _abbreviatedEraName;
			}
		}

		/// <summary>
		/// Gets the Latin transcribed name of the era.
		/// </summary>
		/// <value>The Latin transcribed name of the era.</value>
		public string EnglishEraName
		{
			get
			{
				return _englishEraName;
			}
		}

		/// <summary>
		/// Gets the symbol name of the era.
		/// </summary>
		/// <value>The symbol name of the era.</value>
		public string SymbolEraName
		{
			get
			{
				return _symbolEraName;
			}
		}
        #endregion [Property]
        #region [Methods]
        /// <summary>
        /// Determines whether the specified <see cref="DateTime"/> is valid in the era or not.
        /// </summary>
        /// <param name="dateTime">The <see cref="DateTime"/> you want to determine.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <see cref="DateTime"/> is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValid(DateTime dateTime)
		{
			// Both bounds are inclusive, so the exact start and end ticks belong to the era.
			return (dateTime >= this.StartTime) && (dateTime <= this.EndTime);
		}

		/// <summary>
		/// Shallow copy; every field is a value type or a string, and strings can't be changed, so
		/// the copy shares nothing mutable.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
        #endregion [Methods]   
    }

    [
    Browsable(false),
    EditorBrowsable(EditorBrowsableState.Never)
   ]
    public sealed class CalendarHelper
    {
        #region [Declarations]
        private List<EraInfo> _eraInfos;

        /// <summary>
        /// Calendar cached by EraCalendar on its first build and returned on every later read.
        /// </summary>
        static Calendar _calendar;
        #endregion [Declarations]

        #region [Methods]
        /// <summary>
        /// Builds a calendar from the era table inside the framework's JapaneseCalendar by reading
        /// non-public fields by name, so the field names it looks up must exist in the running
        /// framework. Eras are numbered as the framework numbers them, and the newest one is left
        /// open-ended.
        /// </summary>
        static JapaneseEraCalendar CreateCalendarFromReflection()
        {
            JapaneseCalendar japaneseCalendar = new JapaneseCalendar();
            CultureInfo culture = new CultureInfo("ja-JP");
            DateTimeFormatInfo formatInfo;
            formatInfo = culture.DateTimeFormat;
            formatInfo.Calendar = japaneseCalendar;
            System.Type calendarType;
            calendarType = japaneseCalendar.GetType();
            // Looks for the helper field under two names, with and without a leading underscore.
            FieldInfo helperfield = calendarType.GetField("_helper", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
            if (helperfield == null)
                helperfield = calendarType.GetField("helper", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
            object helper = helperfield.GetValue(japaneseCalendar);
            System.Type type = helperfield.FieldType;
            FieldInfo eraInfoField = type.GetField("m_EraInfo", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
            Array eraInfo = (Array)eraInfoField.GetValue(helper);
            System.Type eraInfoValueType = eraInfo.GetValue(0).GetType();
            FieldInfo[] fields = eraInfoValueType.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
            if (fields == null)
                return null;

            int length = eraInfo.Length;
            string[] eraNames = new string[length];
            DateTime[] startTimes = new DateTime[length];
            EraInfo[] eraInfos = new EraInfo[length];
            string[] abbrevEraNames = new string[length];

            System.Type type1 = typeof(System.Globalization.DateTimeFormatInfo);
            // Reads the non-public AbbreviatedEnglishEraNames property to get each era's Latin
            // abbreviation, indexed by era number minus one.
            PropertyInfo pintAbbrevEraNames = type1.GetProperty("AbbreviatedEnglishEraNames", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
            abbrevEraNames = (string[])pintAbbrevEraNames.GetValue(formatInfo, null);

            for (int i = 0; i < eraInfo.Length; i++)
            {
                System.Type type2 = eraInfo.GetValue(i).GetType();
                FieldInfo[] eraFields = type2.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
                Int64 ticks = 0;
                int era = 0;
                int yearOffset = 0;
                string englishEraName = string.Empty;
                string abbrevEraName = string.Empty;
                // Copies out only the fields it knows by name and ignores the others; any of these
                // that is missing keeps its default, such as 0 for era.
                foreach (FieldInfo field in eraFields)
                {
                    object fieldValue = field.GetValue(eraInfo.GetValue(i));
                    switch (field.Name)
                    {
                        case "era":
                            {
                                era = (int)fieldValue;
                                break;
                            }
                        case "ticks":
                            {
                                ticks = (long)fieldValue;
                                break;
                            }
                        case "yearOffset":
                            {
                                yearOffset = (int)fieldValue;
                                break;
                            }
                        case "englishEraName":
                            {
                                englishEraName = (string)fieldValue;
                                break;
                            }
                        case "abbrevEraName":
                            {
                                abbrevEraName = (string)fieldValue;
                                break;
                            }
                    }
                }

                // When the framework supplies these names, they replace the values read from the
                // era entry.
                if (abbrevEraNames != null && era > 0)
                {
                    abbrevEraName = formatInfo.GetAbbreviatedEraName(era);
                    englishEraName = abbrevEraNames[era - 1];
                }
                string eraName = formatInfo.GetEraName(era);
                DateTime startTime = new DateTime(ticks);
                // Stores by era number rather than loop position, so era 1 lands at index 0
                // whatever order the framework keeps its table in.
                eraNames[era - 1] = eraName;
                abbrevEraNames[era - 1] = englishEraName;
                startTimes[era - 1] = startTime;
            }

            // Every era except the last ends one tick before the next one starts, so an era
            // followed by one that starts at midnight on day D ends at the last tick of the day
            // before D.
            for (int i = 0; i < (eraNames.Length - 1); i++)
            {
                DateTime start = startTimes[i];
                DateTime end = startTimes[i + 1].AddTicks(-1);
                
                EraInfo info = new EraInfo(i + 1, start, end, eraNames[i],
                    formatInfo.GetAbbreviatedEraName(i + 1),abbrevEraNames[i],abbrevEraNames[i]);
                eraInfos[i] = info;
                // Records the Latin abbreviation as the era's only shortcut.
                _eraShortcuts.Add(info, new string[]{ abbrevEraNames[i] });
            }
            int j = 99;
            j = Convert.ToInt32(new string('9', j.ToString(CultureInfo.CurrentCulture).Length));
            if (j + startTimes[length - 1].Year - 1 > DateTime.MaxValue.Year)
                j = DateTime.MaxValue.Year - startTimes[length - 1].Year + 1;

            // The newest era has no successor, so it runs to DateTime.MaxValue and gets the
            // highest era number, which equals length.
            DateTime lastStart = startTimes[length - 1];
            DateTime lastEnd = DateTime.MaxValue;
            EraInfo lastInfo = new EraInfo(length, lastStart, lastEnd, eraNames[length - 1],
                formatInfo.GetAbbreviatedEraName(length), abbrevEraNames[length-1],abbrevEraNames[length-1]);
            _eraShortcuts.Add(lastInfo, new string[]{ abbrevEraNames[length - 1] });
            eraInfos[length - 1] = lastInfo;

            // Marks the calendar as built by reflection, which IsGetFromReflection reports.
            _isFromReflection = true;

            return new JapaneseEraCalendar(eraInfos);
        }

        /// <summary>
        /// EraInfo doesn't override equality, so the lookup matches by reference: only the exact
        /// instances created while building a calendar are found, and any other EraInfo with the
        /// same values gives null. The stored array itself is returned, not a copy.
        /// </summary>
        public static string[] GetEraShortcuts(EraInfo eraInfo)
        {
            if (eraInfo == null)
                return null;
            string[] shortcuts;
            if (_eraShortcuts.TryGetValue(eraInfo, out shortcuts))
                return shortcuts;
            return null;
        }
        #endregion [Methods]

        #region [Property]
        /// <summary>
        /// While the flag is still false, reading EraCalendar builds the calendar if needed, which
        /// may set the flag. The flag is then read again, because &amp;&amp; evaluates its left
        /// side first.
        /// </summary>
        public static bool IsGetFromReflection
        {
            get
            {
                if (!_isFromReflection)
                    return EraCalendar != null && _isFromReflection;
                return _isFromReflection;
            }
        }

        /// <summary>
        /// Builds a ja-JP DateTimeFormatInfo and replaces the internal era table of its
        /// JapaneseCalendar with the configured eras, writing non-public framework fields through
        /// reflection. If neither era field is found, it returns the format info unchanged. If any
        /// step throws, it returns a ja-JP format info with a new, unmodified JapaneseCalendar.
        /// </summary>
        private static DateTimeFormatInfo CreateDateTimeFormatInfo()
        {
            JapaneseCalendar japaneseCalendar = new JapaneseCalendar();
            bool hasJapaneseEraInfo = false;
            CultureInfo culture = new CultureInfo("ja-JP");
            DateTimeFormatInfo formatInfo;
            formatInfo = culture.DateTimeFormat;
            formatInfo.Calendar = japaneseCalendar;
            System.Type calendarType = typeof(JapaneseCalendar);
            try
            {
                // Which of the two field names exists decides which constructor signature is used
                // for the framework's era entries below.
                FieldInfo Field0 = calendarType.GetField("japaneseEraInfo", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
                hasJapaneseEraInfo = Field0 != null;

                if (Field0 == null)
                    Field0 = calendarType.GetField("m_EraInfo", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);

                if (Field0 == null)
                    return formatInfo;

                //get the helper obj
                FieldInfo Field1 = calendarType.GetField("helper", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
                object helper = Field1.GetValue(formatInfo.Calendar);
                System.Type type = Field1.FieldType;

                FieldInfo eraInfoField = type.GetField("m_EraInfo", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
                Array eraInfo = (Array)eraInfoField.GetValue(helper);

                //get the length of the eraInfo
                int arrayLength = EraConfigHolder.Default.EraCount;
                //get the original eraInfoType
                System.Type eraInfoType = eraInfo.GetValue(0).GetType();
                //create an array to save the new erainfo obj
                Array newEraInfo = Array.CreateInstance(eraInfoType, arrayLength);

                DateTime[] times = EraConfigHolder.Default.StartDates;
                int[] eras = new int[arrayLength];

                // Eras go into the table newest first: era i+1 is stored at arrayLength - i - 1,
                // so with 3 eras era 1 goes to index 2 and era 3 to index 0.
                for (int i = 0; i < arrayLength - 1; i++)
                {
                    // Start and end are cut to whole days, and each end falls one tick before the
                    // next era's first day.
                    DateTime start = new DateTime(times[i].Year, times[i].Month, times[i].Day);
                    // Each entry is passed, in order, the era number, the start as year, month and
                    // day or as ticks (depending on the signature), the start year minus one, 1,
                    // and the span in years. For example, an era starting in 1989 and followed by
                    // one starting in 2019 gets 1988 and 31.
                    DateTime end = new DateTime(times[i + 1].Year, times[i + 1].Month, times[i + 1].Day).AddTicks(-1);

                    //use reflection to construct entity of eraInfoType with its architecture
                    if (hasJapaneseEraInfo)
                        newEraInfo.SetValue(eraInfoType.Assembly.CreateInstance(eraInfoType.FullName, false,
                        BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic,
                        null, new object[] { (i + 1), start.Year, start.Month, start.Day, start.Year - 1, 1, end.Year - start.Year + 1 }, culture, null),
                        arrayLength - i - 1);
                    else
                        newEraInfo.SetValue(eraInfoType.Assembly.CreateInstance(eraInfoType.FullName, false,
                        BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic,
                        null, new object[] { (i + 1), start.Ticks, start.Year - 1, 1, end.Year - start.Year + 1 }, culture, null),
                        arrayLength - i - 1);

                    // eras holds the era numbers in the same newest-first order, so with 3 eras it
                    // becomes [3, 2, 1].
                    eras[i] = arrayLength - i;
                }

                // The last configured era goes to index 0, and its span runs to 9999, the year of
                // DateTime.MaxValue; for a start in 2019 that span is 7981.
                DateTime lastStart = times[arrayLength - 1];
                DateTime lastEnd = DateTime.MaxValue;
                if (hasJapaneseEraInfo)
                    newEraInfo.SetValue(eraInfoType.Assembly.CreateInstance(eraInfoType.FullName, false,
                           BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic,
                           null, new object[] { arrayLength, lastStart.Year, lastStart.Month, lastStart.Day, lastStart.Year - 1, 1, lastEnd.Year - lastStart.Year + 1 }, culture, null),
                           0);
                else
                    newEraInfo.SetValue(eraInfoType.Assembly.CreateInstance(eraInfoType.FullName, false,
                            BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic,
                            null, new object[] { arrayLength, lastStart.Ticks, lastStart.Year - 1, 1, lastEnd.Year - lastStart.Year + 1 }, culture, null),
                            0);

                eras[arrayLength - 1] = 1;

                //set the existing erainfo to the new one
                eraInfoField.SetValue(helper, newEraInfo);

                //set the m_eras field
                FieldInfo erasField = type.GetField("m_eras", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
                // Overwrites m_EraInfo and m_eras on the helper object, so that object now reports
                // the configured eras.
                erasField.SetValue(helper, eras);

                System.Type formatInfoType = typeof(System.Globalization.DateTimeFormatInfo);
                FieldInfo eraNamesField = formatInfoType.GetField("m_eraNames", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
                // Names, abbreviations and symbols come from the configuration in oldest-first
                // order, unlike the era table above.
                eraNamesField.SetValue(formatInfo, EraConfigHolder.Default.EraNames);

                FieldInfo abbrevEraNamesField = formatInfoType.GetField("m_abbrevEraNames", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
                abbrevEraNamesField.SetValue(formatInfo, EraConfigHolder.Default.EraAbbreviations);

                FieldInfo abbrevEnglishEraNamesField = formatInfoType.GetField("m_abbrevEnglishEraNames", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
                abbrevEnglishEraNamesField.SetValue(formatInfo, EraConfigHolder.Default.EraSymbols);
            }
            catch
            {
                // Falls back to a ja-JP format info with a plain JapaneseCalendar, so callers
                // still get a usable value.
                formatInfo = culture.DateTimeFormat;
                formatInfo.Calendar = new JapaneseCalendar();
            }
            return formatInfo;
        }

        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public static DateTimeFormatInfo DateTimeFormatInfoEx
        {
            get
            {

                // Returns null when no eras are configured; otherwise it builds the format info
                // once and returns the cached instance on later reads.
                if (EraConfigHolder.Default.HasEras)
                {
                    if (_dateTimeFormatInfoEx == null)
                    {
                        _dateTimeFormatInfoEx = CreateDateTimeFormatInfo();
                    }
                    return _dateTimeFormatInfoEx;
                }
                else {
                    return null;
                }
            }
        }
    
        static internal Calendar EraCalendar
        {
            get
            {

                // The first read builds the calendar and caches it. The shortcut map is cleared
                // first, so entries added before this build are dropped.
                if (_calendar == null)
                {
                    _eraShortcuts.Clear();
                    if (EraConfigHolder.Default.HasEras)
                    {
                        int count = EraConfigHolder.Default.EraCount;
                        int j = 99;
                        EraInfo[] eraInfos = new EraInfo[count];
                        DateTime[] startDates = EraConfigHolder.Default.StartDates;
                        // Builds eras 1 to count-1 from consecutive configured start dates; each
                        // runs from its start day to one tick before the next era's start day. The
                        // symbol is passed as both the English name and the symbol name.
                        for (int i = 0; i < count - 1; i++)
                        {
                            DateTime start = new DateTime(startDates[i].Year, startDates[i].Month, startDates[i].Day);
                            DateTime end = new DateTime(startDates[i + 1].Year, startDates[i + 1].Month,
                                startDates[i + 1].Day).AddTicks(-1);
                            EraInfo info = new EraInfo(i + 1, start, end, EraConfigHolder.Default.EraNames[i], EraConfigHolder.Default.EraAbbreviations[i], EraConfigHolder.Default.EraSymbols[i], EraConfigHolder.Default.EraSymbols[i]);
                            eraInfos[i] = info;
                            _eraShortcuts.Add(info, EraConfigHolder.Default.EraShortcuts[i]);
                            int k = end.Year - start.Year + 1;
                            if (k > j)
                                j = k;
                        }
                        j = Convert.ToInt32(new string('9', j.ToString(CultureInfo.CurrentCulture).Length));
                        if (j + startDates[count - 1].Year - 1 > DateTime.MaxValue.Year)
                            j = DateTime.MaxValue.Year - startDates[count - 1].Year + 1;

                        // The newest configured era is left open-ended, up to DateTime.MaxValue.
                        DateTime lastStart = startDates[count - 1];
                        DateTime lastEnd = DateTime.MaxValue;
                        EraInfo lastInfo = new EraInfo(count, lastStart, lastEnd, EraConfigHolder.Default.EraNames[count - 1], EraConfigHolder.Default.EraAbbreviations[count - 1], EraConfigHolder.Default.EraSymbols[count - 1], EraConfigHolder.Default.EraSymbols[count - 1]);
                        eraInfos[count - 1] = lastInfo;
                        _eraShortcuts.Add(lastInfo, EraConfigHolder.Default.EraShortcuts[count - 1]);

                        _calendar = new JapaneseEraCalendar(eraInfos);
                    }
                    else
                    {
                        // With no configured eras, the calendar comes from the framework's own era
                        // table.
                        _calendar = CreateCalendarFromReflection();
                    }
                }
                return _calendar;
            }
        }
        
        /// <summary>
        /// Reads eras from the Windows registry under HKLM, where each value name is a start date
        /// "Y M D" and each value is name_abbreviation_symbol_shortcut. Returns null when the key
        /// is missing or empty, a name doesn't parse as a date, a value fails
        /// String_Array_Validate, or two eras share a name. Each EraInfo is added to the shared
        /// shortcut map, which this method doesn't clear first.
        /// </summary>
        internal static JapaneseEraCalendar ReadEraInfosFromRegistry()
        {
            //Use the Windows Registry
            Microsoft.Win32.RegistryKey erasKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                    @"System\CurrentControlSet\Control\Nls\Calendars\Japanese\eras");
            if (erasKey == null)
                return null;

            Dictionary<DateTime, string> erasByDate = new Dictionary<DateTime, string>();
            List<DateTime> startDates = new List<DateTime>();

            string[] valueNames = erasKey.GetValueNames();
            int length = valueNames.Length;
            if (length == 0)
                return null;

            //Fetch era entity
            int year, month, day;
            DateTime date;
            foreach (string valueName in valueNames)
            {
                string[] dateParts = valueName.Split(new char[]{' '});
                // The name must split on spaces into exactly three integers that form a real date,
                // such as "1989 1 8" or "1989 01 08"; any other name makes the whole read return
                // null.
                if (dateParts.Length == 3
                    && int.TryParse(dateParts.GetValue(0).ToString(), out year)
                    && int.TryParse(dateParts.GetValue(1).ToString(), out month)
                    && int.TryParse(dateParts.GetValue(2).ToString(), out day)
                    && DateTime.TryParse(year.ToString() + "-" + month.ToString() + "-" + day.ToString(),
                    DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out date))
                {
                    // Two value names that parse to the same date make Dictionary.Add throw an
                    // ArgumentException.
                    erasByDate.Add(date, erasKey.GetValue(valueName).ToString());
                    startDates.Add(date);
                }
                else
                    return null;
            }
            // Sorting the dates puts the eras oldest first; the dictionary then supplies each
            // date's value text.
            startDates.Sort();
            List<string> names = new List<string>();
            List<string> abbreviations = new List<string>();
            List<string> symbols = new List<string>();
            List<string> shortcuts = new List<string>();

            //Get era property by the start time of eras
            foreach (DateTime startDate in startDates)
            {
                string eraText = erasByDate[startDate];
                string[] eraParts = eraText.Split(new char[]{'_'});
                if (String_Array_Validate(eraParts))
                {
                    // A repeated era name rejects the whole registry list.
                    if (names.Contains(eraParts.GetValue(0).ToString()))
                        return null;
                    names.Add(eraParts.GetValue(0).ToString());
                    abbreviations.Add(eraParts.GetValue(1).ToString());
                    symbols.Add(eraParts.GetValue(2).ToString());
                    shortcuts.Add(eraParts.GetValue(3).ToString());
                }
                else
                    return null;
            }

            //Constructor all the eras
            EraInfo[] eraInfos = new EraInfo[length];

            // j starts at 99 and grows to the longest span in years of any era except the last; it
            // later decides how long the last era lasts.
            int j = 99;
            //Construct all the eras, except the last one
            for (int i = 0; i < length - 1; i++)
            {
                DateTime start = startDates[i];
                DateTime end = startDates[i + 1].AddTicks(-1);
                if (start > end)
                    return null;
                EraInfo info = new EraInfo(i + 1, start, end, names[i], abbreviations[i], symbols[i], shortcuts[i]);
                eraInfos[i] = info;
                _eraShortcuts.Add(info, new string[] {shortcuts[i]});
                int k = end.Year - start.Year + 1;
                if (k > j)
                    j = k;
            }

            // Rounds j up to the largest number with the same count of digits: 99 stays 99, and a
            // longest span of 120 gives 999.
            j = Convert.ToInt32(new string('9', j.ToString(CultureInfo.CurrentCulture).Length));
            // Caps j so the last era can't go past year 9999: with j at 999 and a last start in
            // 9500, j becomes 9999 - 9500 + 1 = 500.
            if (j + startDates[length - 1].Year - 1 > DateTime.MaxValue.Year)
                j = DateTime.MaxValue.Year - startDates[length - 1].Year + 1;

            DateTime lastStart = startDates[length - 1];
            DateTime lastEnd = DateTime.MaxValue;
            // When not capped, the last era ends one tick before January 1 of lastStart.Year + j,
            // so a start in 2019 with j at 99 ends at the last tick of 2117. When capped,
            // lastStart.Year + j - 1 is 9999 and the end stays DateTime.MaxValue.
            if (lastStart.Year + j - 1 != DateTime.MaxValue.Year)
                lastEnd = new DateTime(lastStart.Year + j, DateTime.MinValue.Month, DateTime.MinValue.Day).AddTicks(-1);
            EraInfo lastInfo = new EraInfo(length, lastStart, lastEnd, names[length - 1],
                abbreviations[length - 1], symbols[length - 1], shortcuts[length - 1]);
            eraInfos[length - 1] = lastInfo;
            // The last era's shortcuts also include its era number as text, such as "3" when there
            // are three eras.
            _eraShortcuts.Add(lastInfo, new string[] { length.ToString(), shortcuts[length - 1] });

            return new JapaneseEraCalendar(eraInfos);
        }

        /// <summary>
        /// Checks the split parts of one registry value. It needs at least four parts, a non-empty
        /// name and abbreviation, and either a non-empty symbol or shortcut or, when both are
        /// empty, a name or abbreviation longer than one character. Example: parts "A", "B", "", ""
        /// fail, while "Ab", "B", "", "" pass; parts after the fourth are ignored.
        /// </summary>
        static bool String_Array_Validate(string[] a)
        {
            if (a.Length < 4)
                return false;
            string name = a.GetValue(0).ToString();
            string abbreviation = a.GetValue(1).ToString();
            string symbol = a.GetValue(2).ToString();
            string shortcut = a.GetValue(3).ToString();

            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(abbreviation))
            {
                if (string.IsNullOrEmpty(symbol) && string.IsNullOrEmpty(shortcut))
                {
                    if (name.Length > 1 || abbreviation.Length > 1)
                        return true;
                }
                if (!string.IsNullOrEmpty(symbol) || !string.IsNullOrEmpty(shortcut))
                    return true;

                return false;
            }
            return false;
        }
        #endregion [Methods]

        #region [Declarations]
        /// <summary>
        /// Maps each EraInfo instance built by this class to its shortcut strings; filled by the
        /// builders and read by GetEraShortcuts.
        /// </summary>
        static Dictionary<EraInfo, string[]> _eraShortcuts = new Dictionary<EraInfo, string[]>();
        /// <summary>
        /// Set only by CreateCalendarFromReflection.
        /// </summary>
        static bool _isFromReflection = false;
        /// <summary>
        /// Cache for DateTimeFormatInfoEx, created on its first read when eras are configured.
        /// </summary>
        static System.Globalization.DateTimeFormatInfo _dateTimeFormatInfoEx = null;
        #endregion [Declarations]
    }
}
