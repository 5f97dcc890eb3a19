/*
 * Turns values into display text by an Excel number format code, and reads typed text back into
 * values. The constructor splits the code once into sections at unquoted semicolons. Format and
 * FormatText both go through Render, which sends text to the fourth section and numbers through
 * SectionOf, FormatNumber and then General, FormatDate, FormatFraction or a .NET custom numeric
 * format built by ToNetNumeric. A "*x" fill travels through that text as the Fill mark followed by
 * x, and the callers at the end either locate it or drop it. The Contains and IsFormatted queries
 * inspect section bodies with brackets stripped, mostly skipping quoted and escaped characters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Formats values by an Excel number format code: up to four sections (positive;negative;zero;text, or chosen by
    /// their conditions such as [&gt;=1000]), digit placeholders 0 # ?, thousands separators, percent, exponent,
    /// fractions (# ?/?, ?/8), quoted and escaped literals, '@' for the text, colour brackets, '_x' spaces and a '*x'
    /// fill, and the date/time codes y m d h s AM/PM with elapsed [h] [m] [s] and fractions of seconds (ss.0).
    /// </summary>
    internal sealed class NumberFormatter : IFormatter
    {
        /// <summary>
        /// Supplies separators, the currency symbol, month and day names, and the rules for parsing
        /// numbers and dates.
        /// </summary>
        private readonly CultureInfo culture;
        /// <summary>
        /// Holds at least one element, because SplitSections always adds the last run, so an empty
        /// code gives a single empty section.
        /// </summary>
        private readonly string[] sections;

        internal NumberFormatter(string format, CultureInfo culture)
        {
            // A null code is stored as empty, which IsGeneral reads as General.
            FormatCode = format ?? string.Empty;
            this.culture = culture;
            sections = SplitSections(FormatCode);
        }

        public string FormatCode { get; }

        private string FormatString => FormatCode;

        public CultureInfo Culture => culture;

        public int SectionCount => sections.Length;

        /// <summary>
        /// Looks at the whole code only; a section that reads "General" inside a longer code is
        /// handled by FormatNumber instead.
        /// </summary>
        public bool IsGeneral() => FormatString.Length == 0 || string.Equals(FormatString, "General", StringComparison.OrdinalIgnoreCase);

        #region IFormatter

        public FormatResult Format(object value, FormatOptions options)
        {
            if (value == null && (options & FormatOptions.DoNotFormatNull) != 0) return FormatResult.Failed;
            // With Date1904 set, a DateTime becomes its OLE serial less 1462 days; it is then a
            // double, so Render formats it as a number, not through the DateTime path.
            if (value is DateTime dt && (options & FormatOptions.Date1904) != 0) value = dt.ToOADate() - 1462;
            // n only decides the style and the colour; a value other than text, bool, error or
            // null counts as a number only if CellValue.Normalize makes it a double.
            object n = value is string || value is bool || value is CalcError || value == null ? value : CellValue.Normalize(value);
            var style = n is double ? DisplayValueStyle.Number : n is bool || n is CalcError ? DisplayValueStyle.Logical : DisplayValueStyle.Default;
            // Render gets value, not n, so strings, bools, errors and DateTimes keep their own
            // paths.
            string text = Render(value);
            // A "*x" fill leaves its character where the fill goes: the painter repeats it across the cell when allowed.
            int repeat = text.IndexOf(Fill);
            if (repeat >= 0)
            {
                text = text.Remove(repeat, 1);
                if ((options & FormatOptions.AllowRepeat) == 0 && repeat < text.Length) { text = text.Remove(repeat, 1); repeat = -1; }
            }
            // Any later fill marks are erased. The repeat index is passed only while it still
            // points inside the text; with AllowRepeat it points at the character to repeat.
            return FormatResult.Create(text.Replace(Fill.ToString(), string.Empty), style, SectionColor(n), repeat < text.Length ? repeat : -1);
        }

        public FormatResult Format(double value, FormatOptions options) => Format((object)value, options);

        public FormatResult Format(string value, FormatOptions options) => Format((object)value, options);

        public FormatResult Format(bool value, FormatOptions options) => Format((object)value, options);

        public FormatResult Format(DateTime value, FormatOptions options) => Format((object)value, options);

        /// <summary>
        /// A TimeSpan is formatted as its total days, the same serial a time of day has.
        /// </summary>
        public FormatResult Format(TimeSpan value, FormatOptions options) => Format((object)value.TotalDays, options);

        public object ParseText(string input) => Parse(input);

        /// <summary>
        /// True only when the input parses and the kind it parses to is allowed by mode; text that
        /// stays a string, and blank input, give false.
        /// </summary>
        public bool Parse(string input, NumberFormatConvertMode mode)
        {
            var v = Parse(input);
            if (v is double) return (mode & NumberFormatConvertMode.AllowNumber) != 0;
            if (v is DateTime) return (mode & NumberFormatConvertMode.AllowDateTime) != 0;
            if (v is bool) return (mode & NumberFormatConvertMode.AllowBoolean) != 0;
            if (v is CalcError) return (mode & NumberFormatConvertMode.AllowError) != 0;
            return false;
        }

        /// <summary>
        /// An index out of range yields an empty body, so every query built on it answers false.
        /// </summary>
        private string Body(int section) => section >= 0 && section < sections.Length ? StripBrackets(sections[section], out _) : string.Empty;

        /// <summary>
        /// The character after '\', '_' or '*' is skipped as a literal, a space or a fill
        /// character. Example: in "0.0\%" the '%' is skipped, so ContainsPercentage is false.
        /// </summary>
        private static bool HasOutsideQuotes(string body, Func<char, bool> test)
        {
            bool quoted = false;
            for (int i = 0; i < body.Length; i++)
            {
                char c = body[i];
                if (c == '"') { quoted = !quoted; continue; }
                if (quoted) continue;
                if (c == '\\' || c == '_' || c == '*') { i++; continue; }
                if (test(c)) return true;
            }
            return false;
        }

        /// <summary>
        /// Searches the raw section, brackets and quotes included, for the culture's currency
        /// symbol or a "[$" locale tag.
        /// </summary>
        public bool ContainsCurrencyFormat(int section) => sections.Length > section && (sections[section].IndexOf(culture.NumberFormat.CurrencySymbol, StringComparison.Ordinal) >= 0 || sections[section].Contains("[$"));

        public bool ContainsGroupSeparator(int section) => HasOutsideQuotes(Body(section), c => c == ',');

        /// <summary>
        /// Date bodies are excluded because fractions of seconds such as "ss.0" contain '0'.
        /// </summary>
        public bool ContainsNumberFormat(int section) => !IsDateFormat(Body(section)) && HasOutsideQuotes(Body(section), c => c == '0' || c == '#' || c == '?');

        public bool ContainsPercentage(int section) => HasOutsideQuotes(Body(section), c => c == '%');

        /// <summary>
        /// A body that IsDateFormat reports as a date never counts, whatever 'E' it holds.
        /// </summary>
        public bool ContainsScientificFormat(int section) => HasOutsideQuotes(Body(section), c => c == 'E' || c == 'e') && !IsDateFormat(Body(section));

        /// <summary>
        /// Counts the placeholders that follow the first '.' in the body. Example: "#,##0.00_)"
        /// gives 2 and "0.0#" gives 2.
        /// </summary>
        public int GetDecimalPartLength(int section)
        {
            string b = Body(section);
            int dot = b.IndexOf('.');
            if (dot < 0) return 0;
            int n = 0;
            for (int i = dot + 1; i < b.Length && (b[i] == '0' || b[i] == '#' || b[i] == '?'); i++) n++;
            return n;
        }

        /// <summary>
        /// First section only. It is true when a y or d appears, or when a date body has no h or s,
        /// such as "mmm", where the m's can only be months.
        /// </summary>
        public bool ContainsDateFormat() => HasOutsideQuotes(Body(0), c => c == 'y' || c == 'Y' || c == 'd' || c == 'D') || (IsDateFormat(Body(0)) && !ContainsTimeFormat());

        /// <summary>
        /// 'm' is left out here because on its own it may mean months.
        /// </summary>
        public bool ContainsTimeFormat() => HasOutsideQuotes(Body(0), c => c == 'h' || c == 'H' || c == 's' || c == 'S');

        public bool ContainsDateTimeFormat() => IsDateFormat(Body(0));

        /// <summary>
        /// Date bodies are excluded because '/' separates their parts, as in "m/d/yy".
        /// </summary>
        public bool ContainsFraction() => !IsDateFormat(Body(0)) && HasOutsideQuotes(Body(0), c => c == '/');

        public bool IsDateGeneral() => IsGeneral();

        public bool IsExportCustomizable() => !IsGeneral();

        /// <summary>
        /// The number is sent to the section it would actually take, so conditional and negative
        /// sections are judged on their own.
        /// </summary>
        public bool IsFormattedAsNumeric(double value) => !IsFormattedAsText(value) && !IsDateFormat(Body(SectionOf(value, out _)));

        /// <summary>
        /// Only a code that is exactly "@" counts; the number itself is not looked at.
        /// </summary>
        public bool IsFormattedAsText(double value) => FormatCode == "@";

        public bool IsFormattedAsText(object value) => FormatCode == "@" || value is string;

        /// <summary>
        /// True when the second section has a bracket that SectionColorCode reads as a colour.
        /// </summary>
        public bool IsFormattedColorForNegativeValues() => sections.Length > 1 && sections[1].IndexOf('[') >= 0 && SectionColorCode(sections[1]) != FormatColorEnum.None;

        public bool IsFormattedWithDBNum() => FormatCode.IndexOf("[DBNum", StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// Looks at '(' outside quotes and escapes, so "#,##0_)" gives false while "(#,##0)" gives
        /// true.
        /// </summary>
        public bool IsFormattedWithParenthesesForPositiveValues() => sections.Length > 0 && HasOutsideQuotes(Body(0), c => c == '(');

        /// <summary>
        /// The section a number takes: by the conditions of the first two sections when they have any (the first whose
        /// condition holds, else the next without one), else positive;negative;zero. <paramref name="absolute"/>: the
        /// negative section shows the number without its sign.
        /// </summary>
        private int SectionOf(double d, out bool absolute)
        {
            absolute = false;
            var first = Condition(sections[0]);
            var second = sections.Length > 1 ? Condition(sections[1]) : null;
            if (first == null && second == null)
            {
                // Without conditions, a negative takes the second section when there is one and
                // shows there without its sign; with one section it stays in the first and keeps
                // its sign.
                absolute = d < 0 && sections.Length >= 2;
                // Zero takes the third section only when there are three or more; with two, zero
                // shows through the first.
                return absolute ? 1 : d == 0 && sections.Length >= 3 ? 2 : 0;
            }
            // The conditional paths never set absolute, so numbers reached through a condition
            // keep their sign.
            if (first != null && first(d)) return 0;
            if (second != null && second(d)) return 1;
            if (first == null) return 0;
            // Example: in "[<0]0;[>100]0;0", 50 fails both conditions and takes section 2; in
            // "[>=1000]0;0", 5 fails and takes section 1.
            return second != null ? Math.Min(2, sections.Length - 1) : Math.Min(1, sections.Length - 1);
        }

        /// <summary>The condition of a section ([&lt;&gt;0], [&gt;=1000]...), or null when it has none.</summary>
        private static Func<double, bool> Condition(string section)
        {
            bool quoted = false;
            for (int i = 0; i < section.Length; i++)
            {
                char c = section[i];
                // The quote state is flipped before the bracket test, so a '[' inside quotes is
                // never taken as a condition.
                if (c == '"') quoted = !quoted;
                if (quoted || c != '[') continue;
                int end = section.IndexOf(']', i);
                // An unclosed bracket ends the scan, and the section has no condition.
                if (end < 0) break;
                string inner = section.Substring(i + 1, end - i - 1).Trim();
                int n = 0;
                while (n < inner.Length && (inner[n] == '<' || inner[n] == '>' || inner[n] == '=')) n++;
                // The limit is parsed with the invariant culture, so it is always written with '.'
                // as the decimal point.
                if (n > 0 && double.TryParse(inner.Substring(n), NumberStyles.Float, CultureInfo.InvariantCulture, out double x))
                    switch (inner.Substring(0, n))
                    {
                        case "<": return v => v < x;
                        case "<=": return v => v <= x;
                        case ">": return v => v > x;
                        case ">=": return v => v >= x;
                        case "<>": return v => v != x;
                        // "=" and any other run, such as "=>" or "><", fall through to equality.
                        default: return v => v == x;
                    }
                i = end;
            }
            return null;
        }

        private FormatColorEnum SectionColor(object value)
        {
            if (value is double d) return SectionColorCode(sections[SectionOf(d, out _)]);
            // Text takes the fourth section's colour only when all four sections exist; bools,
            // errors and null have none.
            if (value is string && sections.Length >= 4) return SectionColorCode(sections[3]);
            return FormatColorEnum.None;
        }

        private static FormatColorEnum SectionColorCode(string section)
        {
            int i = section.IndexOf('[');
            while (i >= 0)
            {
                int end = section.IndexOf(']', i);
                if (end < 0) break;
                // Returns the first bracket whose text parses, ignoring case, as a FormatColorEnum
                // other than None; conditions and other brackets fail the parse and are passed
                // over.
                if (Enum.TryParse(section.Substring(i + 1, end - i - 1), true, out FormatColorEnum c) && c != FormatColorEnum.None) return c;
                i = section.IndexOf('[', end);
            }
            return FormatColorEnum.None;
        }

        #endregion

        /// <summary>The character a "*x" fill leaves in the text just before x.</summary>
        private const char Fill = '\u0001';

        /// <summary>
        /// Same text as Format, but the fill mark and its repeated character are always removed.
        /// Math.Min covers a mark at the very end, and any later marks are erased.
        /// </summary>
        internal string FormatText(object value)
        {
            string text = Render(value);
            int repeat = text.IndexOf(Fill);
            return repeat < 0 ? text : text.Remove(repeat, Math.Min(2, text.Length - repeat)).Replace(Fill.ToString(), string.Empty);
        }

        private string Render(object value)
        {
            switch (value)
            {
                case null: return string.Empty;
                // Text uses the fourth section when there are four. With one section holding '@'
                // it uses that section, so "\"Name: \"@" turns "Bob" into "Name: Bob". Otherwise
                // the text shows unchanged.
                case string s: return sections.Length >= 4 ? Apply(sections[3], s) : (FormatString.Contains("@") && sections.Length == 1 ? Apply(sections[0], s) : s);
                // Bools and errors ignore the code entirely.
                case bool b: return b ? "TRUE" : "FALSE";
                case CalcError e: return CalcErrors.ToText(e);
                // A DateTime is formatted as its OLE serial, flagged so that a General code shows
                // it as a short date.
                case DateTime dt: return FormatNumber(dt.ToOADate(), true);
            }
            object n = CellValue.Normalize(value);
            if (n is double d) return FormatNumber(d, false);
            // A value CellValue.Normalize does not make a double is shown by Convert.ToString in
            // the culture.
            return Convert.ToString(value, culture);
        }

        private string FormatNumber(double d, bool isDate)
        {
            if (IsGeneral())
                return isDate ? DateTime.FromOADate(d).ToString("d", culture) : General(d);
            // Colour, condition and locale brackets are stripped from the chosen section, while
            // [h]-style brackets stay for FormatDate.
            string body = StripBrackets(sections[SectionOf(d, out bool absolute)], out _);
            // Dates get d with its sign, so a negative serial reaches FormatDate, which shows '#'
            // for it.
            if (IsDateFormat(body))
                return FormatDate(d, body);
            // A blank section hides the value. Example: with "0;-0;;@", zero shows nothing.
            if (body.Trim().Length == 0) return string.Empty;
            // The negative section carries its own sign text. Example: -5 with "0;(0)" formats 5
            // by "(0)" and gives "(5)".
            double v = absolute ? Math.Abs(d) : d;
            if (string.Equals(body, "General", StringComparison.OrdinalIgnoreCase)) return General(v);
            if (HasOutsideQuotes(body, c => c == '/')) return FormatFraction(v, body);
            // The body, translated by ToNetNumeric, goes to .NET, whose custom numeric format
            // handles 0, #, ',', '.', '%' and E+ much as Excel does.
            return v.ToString(ToNetNumeric(body), culture);
        }

        private string General(double d)
        {
            // Whole numbers under 1e11 in magnitude print every digit, so 12345678901 stays
            // intact. Others use 10 significant digits, so 0.1+0.2 shows 0.3 and 1e12 shows 1E+12.
            if (d == Math.Floor(d) && Math.Abs(d) < 1e11) return d.ToString("0", culture);
            return d.ToString("G10", culture);
        }

        private static string[] SplitSections(string format)
        {
            var list = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c == '"') quoted = !quoted;
                // A backslash and the character it escapes are copied together, so "\;" does not
                // split a section and '\"' does not open a quote.
                if (c == '\\' && i + 1 < format.Length) { sb.Append(c).Append(format[++i]); continue; }
                // An unquoted ';' closes a section, so a trailing ';' adds an empty section.
                // Example: "0;-0;" has an empty third section, and zero then shows blank.
                if (c == ';' && !quoted) { list.Add(sb.ToString()); sb.Clear(); continue; }
                sb.Append(c);
            }
            list.Add(sb.ToString());
            return list.ToArray();
        }

        /// <summary>Drops [Red], [&gt;100] and locale brackets; keeps (and notes) [h] style elapsed time.</summary>
        private static string StripBrackets(string s, out bool elapsed)
        {
            elapsed = false;
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') quoted = !quoted;
                if (c == '[' && !quoted)
                {
                    int end = s.IndexOf(']', i);
                    // An unclosed bracket drops the rest of the section.
                    if (end < 0) break;
                    string inner = s.Substring(i + 1, end - i - 1).ToLowerInvariant();
                    // A bracket is kept, in lower case, only when its text is one of h, m or s
                    // repeated, such as "[hh]" or "[mm]". "[Red]", "[>=100]" and "[$-409]" are
                    // dropped.
                    if (inner.Length > 0 && "hms".IndexOf(inner[0]) >= 0 && inner.Trim(inner[0]).Length == 0) { elapsed = true; sb.Append('[').Append(inner).Append(']'); }
                    i = end;
                    continue;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        private static bool IsDateFormat(string s)
        {
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') { quoted = !quoted; continue; }
                if (quoted) continue;
                if (c == '\\') { i++; continue; }
                char l = char.ToLowerInvariant(c);
                // Any unquoted, unescaped y, d, h, s or m in either case marks a date or time
                // body; unlike HasOutsideQuotes, the character after '_' or '*' is still tested
                // here.
                if (l == 'y' || l == 'd' || l == 'h' || l == 's' || l == 'm') return true;
            }
            return false;
        }

        /// <summary>
        /// A serial date and time by date/time codes: the time is rounded to the seconds (or the fractions of seconds, ss.0)
        /// shown; [h], [m] and [s] give the hours, minutes or seconds elapsed in all, the codes after them what is left over.
        /// </summary>
        private string FormatDate(double d, string body)
        {
            // Quoted text is removed first, then the zeros after "s." or "s]." give the count of
            // fraction-of-second digits.
            var fraction = System.Text.RegularExpressions.Regex.Match(System.Text.RegularExpressions.Regex.Replace(body, "\"[^\"]*\"", ""), @"[sS]\]?\.(0+)");
            int digits = fraction.Success ? Math.Min(3, fraction.Groups[1].Length) : 0;
            long scale = (long)Math.Pow(10, digits);
            // The serial is converted to units of 1/scale seconds, rounded half away from zero.
            // Example: 12:00:00.5 with "hh:mm:ss" gives 43200.5, which rounds to 43201 and shows
            // 12:00:01; with "ss.0" it gives 432005 units, which shows 12:00:00.5.
            double units = Math.Round(d * 86400 * scale, MidpointRounding.AwayFromZero);
            // Negative serials and serials too large for a long show as eight '#'.
            if (d < 0 || units >= long.MaxValue) return new string('#', 8);
            long seconds = (long)units / scale, parts = (long)units % scale;
            DateTime dt;
            // seconds / 86400 is integer division, so dt is midnight of the date taken from the
            // rounded seconds. Example: 23:59:59.6 with no fraction digits rounds into the next
            // day at 00:00:00.
            try { dt = DateTime.FromOADate(seconds / 86400); }
            catch (ArgumentException) { return new string('#', 8); }
            int secondOfDay = (int)(seconds % 86400), hour = secondOfDay / 3600, minute = secondOfDay / 60 % 60, second = secondOfDay % 60;
            var sb = new StringBuilder();
            // afterSeconds marks that the previous token was seconds, so a following ".0" is read
            // as fractions of a second.
            bool ampm = body.IndexOf("AM/PM", StringComparison.OrdinalIgnoreCase) >= 0, afterSeconds = false;
            for (int i = 0; i < body.Length; i++)
            {
                char c = body[i];
                // The flag is cleared on every character, so only a '.' directly after the seconds
                // qualifies.
                bool seconds0 = afterSeconds;
                afterSeconds = false;
                if (c == '"')
                {
                    int end = body.IndexOf('"', i + 1);
                    // An unclosed quote runs to the end of the body.
                    if (end < 0) end = body.Length;
                    sb.Append(body, i + 1, end - i - 1);
                    i = end;
                    continue;
                }
                if (c == '\\' && i + 1 < body.Length) { sb.Append(body[++i]); continue; }
                if (c == '_' && i + 1 < body.Length) { sb.Append(' '); i++; continue; }
                // The fill mark is written before x so that Format and FormatText can find the
                // repeated character.
                if (c == '*' && i + 1 < body.Length) { sb.Append(Fill).Append(body[++i]); continue; }
                if (c == '[')
                {
                    int end = body.IndexOf(']', i);
                    string inner = body.Substring(i + 1, end - i - 1);
                    // inner is lower case because StripBrackets lowered it. Example: 1.5 days with
                    // "[h]:mm" gives 36 elapsed hours and 00 left-over minutes.
                    long elapsed = inner[0] == 'h' ? seconds / 3600 : inner[0] == 'm' ? seconds / 60 : seconds;
                    // The total is padded to the bracket's length, so [mm] for 90 seconds shows
                    // "01".
                    sb.Append(elapsed.ToString(new string('0', inner.Length), culture));
                    afterSeconds = inner[0] == 's';
                    i = end;
                    continue;
                }
                if (c == '.' && seconds0 && i + 1 < body.Length && body[i + 1] == '0')
                {
                    int n = 1;
                    while (i + 1 + n < body.Length && body[i + 1 + n] == '0') n++;
                    // Writes the decimal separator and then the first min(n, digits) digits of
                    // parts, zero-padded to digits. Example: 0.25 s with "ss.00" gives ".25".
                    sb.Append(culture.NumberFormat.NumberDecimalSeparator).Append(parts.ToString(new string('0', digits), culture), 0, Math.Min(n, digits));
                    i += n;
                    continue;
                }
                if (string.Compare(body, i, "AM/PM", 0, 5, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    sb.Append(hour < 12 ? "AM" : "PM");
                    // Steps past the other four characters of "AM/PM".
                    i += 4;
                    continue;
                }
                char l = char.ToLowerInvariant(c);
                int n2 = 1;
                while (i + n2 < body.Length && char.ToLowerInvariant(body[i + n2]) == l) n2++;
                switch (l)
                {
                    // One or two y's give a two-digit year; three or more give four digits.
                    case 'y': sb.Append(n2 <= 2 ? dt.ToString("yy", culture) : dt.Year.ToString("0000", culture)); break;
                    case 'd':
                        // One d gives the day, two give it zero-padded, three give the abbreviated
                        // weekday name and four or more the full name.
                        sb.Append(n2 == 1 ? dt.Day.ToString(culture) : n2 == 2 ? dt.Day.ToString("00", culture) : n2 == 3 ? culture.DateTimeFormat.GetAbbreviatedDayName(dt.DayOfWeek) : culture.DateTimeFormat.GetDayName(dt.DayOfWeek));
                        break;
                    case 'h':
                        // With AM/PM, hours run 1 to 12, so hours 0 and 12 both show 12.
                        int h = ampm ? (hour % 12 == 0 ? 12 : hour % 12) : hour;
                        sb.Append(n2 >= 2 ? h.ToString("00", culture) : h.ToString(culture));
                        break;
                    case 's':
                        sb.Append(n2 >= 2 ? second.ToString("00", culture) : second.ToString(culture));
                        afterSeconds = true;
                        break;
                    case 'm':
                        // IsMinute decides between minutes and months. Months follow the same 1,
                        // 2, 3, 4+ scheme as days, using the culture's month names.
                        if (IsMinute(body, i, n2))
                            sb.Append(n2 >= 2 ? minute.ToString("00", culture) : minute.ToString(culture));
                        else
                            sb.Append(n2 == 1 ? dt.Month.ToString(culture) : n2 == 2 ? dt.Month.ToString("00", culture) : n2 == 3 ? culture.DateTimeFormat.GetAbbreviatedMonthName(dt.Month) : culture.DateTimeFormat.GetMonthName(dt.Month));
                        break;
                    // Separators such as ':' '/' '-' and any other characters are copied as the
                    // whole run.
                    default: sb.Append(c, n2); break;
                }
                i += n2 - 1;
            }
            return sb.ToString();
        }

        /// <summary>'m' right after an hour or right before seconds means minutes.</summary>
        private static bool IsMinute(string body, int i, int n)
        {
            // Three or more m's always mean a month.
            if (n > 2) return false;
            // Looks back past non-letters to the nearest letter, so "h:mm" and "[h]:mm" both find
            // the 'h'.
            for (int j = i - 1; j >= 0; j--)
            {
                char c = char.ToLowerInvariant(body[j]);
                if (c == 'h') return true;
                if (char.IsLetter(c)) break;
            }
            // Looks ahead to the next letter. "mm:ss" gives minutes, while "m/d/yy" reaches 'd'
            // and stays a month.
            for (int j = i + n; j < body.Length; j++)
            {
                char c = char.ToLowerInvariant(body[j]);
                if (c == 's') return true;
                if (char.IsLetter(c)) break;
            }
            return false;
        }

        private static bool IsDigitPlaceholder(char c) => c == '0' || c == '#' || c == '?';

        /// <summary>
        /// A number as a fraction by a code like "# ?/?", "# ??/??" or "?/8": the whole number when the code has digits before the
        /// numerator, then the nearest fraction with as many denominator digits (or the fixed denominator), the numerator and
        /// denominator padded as their placeholders say ('?' a space, '0' a zero); a whole number shows blanks for its fraction.
        /// </summary>
        private string FormatFraction(double v, string body)
        {
            int slash = -1;
            bool quoted = false;
            for (int i = 0; i < body.Length && slash < 0; i++)
            {
                if (body[i] == '"') quoted = !quoted;
                else if (body[i] == '\\') i++;
                else if (body[i] == '/' && !quoted) slash = i;
            }
            // The numerator is the run of placeholders before the slash; the denominator is the
            // run of placeholders or digits after it. Example: "# ??/??" gives head "# ",
            // numerator "??" and denominator "??".
            int start = slash, end = slash + 1;
            while (start > 0 && IsDigitPlaceholder(body[start - 1])) start--;
            while (end < body.Length && (IsDigitPlaceholder(body[end]) || char.IsDigit(body[end]))) end++;
            string head = body.Substring(0, start), numerator = body.Substring(start, slash - start), denominator = body.Substring(slash + 1, end - slash - 1);
            // Without a placeholder in the head, as in "?/8", no whole part is split off. Example:
            // 1.625 with "?/?" gives 13/8.
            bool whole = HasOutsideQuotes(head, IsDigitPlaceholder);
            double a = Math.Abs(v), w = whole ? Math.Floor(a) : 0, f = a - w;
            long num = 0, den = 1;
            if (denominator.Length > 0 && denominator.All(char.IsDigit))
            {
                // A fixed denominator of zero is raised to 1. Example: 0.3 with "?/8" gives
                // round(2.4) = 2, so 2/8.
                den = Math.Max(1, long.Parse(denominator, CultureInfo.InvariantCulture));
                num = (long)Math.Round(f * den, MidpointRounding.AwayFromZero);
            }
            else
            {
                double best = double.MaxValue;
                // Every denominator up to 10^len − 1 (at least 9) is tried. The first one with the
                // smallest error is kept, and the search stops on an exact hit. Example: 0.333
                // with "?/?" keeps 1/3 over 3/9.
                long most = (long)Math.Pow(10, Math.Max(1, denominator.Length)) - 1;
                for (long q = 1; q <= most && best > 0; q++)
                {
                    long p = (long)Math.Round(f * q, MidpointRounding.AwayFromZero);
                    double error = Math.Abs(f - (double)p / q);
                    if (error < best) { best = error; num = p; den = q; }
                }
            }
            // A fraction that rounds to one carries into the whole number. Example: 0.99 with "#
            // ?/?" picks 1/1 and shows 1 followed by blanks.
            if (whole && num == den) { w++; num = 0; }
            // The sign shows only when something nonzero shows, so -0.01 with "# ?/?" gives no
            // '-'.
            var sb = new StringBuilder(v < 0 && (w > 0 || num > 0) ? culture.NumberFormat.NegativeSign : string.Empty);
            // When nothing at all is left, '#' becomes '0' so a 0 shows. Otherwise the head
            // formats w normally, so 0.5 with "# ?/?" gives " 1/2".
            if (whole) sb.Append(w.ToString(num == 0 && w == 0 ? ToNetNumeric(head).Replace('#', '0') : ToNetNumeric(head), culture));
            if (whole && num == 0)
                sb.Append(' ', numerator.Length + 1 + denominator.Length);
            else
            {
                string n = num.ToString(CultureInfo.InvariantCulture), d = den.ToString(CultureInfo.InvariantCulture);
                // For each unused numerator place, '?' pads a space, '0' pads a zero and '#' pads
                // nothing.
                for (int i = 0; i < numerator.Length - n.Length; i++) if (numerator[i] != '#') sb.Append(numerator[i] == '0' ? '0' : ' ');
                sb.Append(n).Append('/');
                int pad = Math.Max(0, denominator.Length - d.Length);
                // A '0' in the denominator pads zeros on the left; otherwise a '?' pads spaces on
                // the right. Example: 1/4 with "??/??" ends "1/4 ".
                if (denominator.IndexOf('0') >= 0) sb.Append('0', pad).Append(d);
                else sb.Append(d).Append(' ', denominator.IndexOf('?') >= 0 ? pad : 0);
            }
            // Whatever follows the denominator is rendered as literal text, with any '@' left
            // empty.
            return sb.Append(Apply(body.Substring(end), string.Empty)).ToString();
        }

        /// <summary>Excel numeric codes map onto .NET custom numeric formats; '?' becomes '#', '_x' a space, '*x' the fill mark and x.</summary>
        private static string ToNetNumeric(string body)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < body.Length; i++)
            {
                char c = body[i];
                if (c == '"')
                {
                    int end = body.IndexOf('"', i + 1);
                    if (end < 0) end = body.Length;
                    // Quoted Excel text becomes a single-quoted .NET literal.
                    sb.Append('\'').Append(body, i + 1, end - i - 1).Append('\'');
                    i = end;
                }
                else if (c == '_' && i + 1 < body.Length) { sb.Append(' '); i++; }
                else if (c == '*' && i + 1 < body.Length) sb.Append(Fill).Append('\\').Append(body[++i]);
                else if (c == '?') sb.Append('#');
                else if (c == '@') continue;
                else sb.Append(c);
            }
            return sb.ToString();
        }

        private string Apply(string section, string text)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < section.Length; i++)
            {
                char c = section[i];
                // Text sections are rendered without .NET: '@' takes the text, and placeholders
                // and other characters are copied as they stand.
                if (c == '@') sb.Append(text);
                else if (c == '"')
                {
                    int end = section.IndexOf('"', i + 1);
                    if (end < 0) end = section.Length;
                    sb.Append(section, i + 1, end - i - 1);
                    i = end;
                }
                else if (c == '\\' && i + 1 < section.Length) sb.Append(section[++i]);
                else if (c == '_' && i + 1 < section.Length) { sb.Append(' '); i++; }
                else if (c == '*' && i + 1 < section.Length) sb.Append(Fill).Append(section[++i]);
                else sb.Append(c);
            }
            return sb.ToString();
        }

        internal object Parse(string text)
        {
            // Null and blank input parse to null.
            if (text == null) return null;
            string t = text.Trim();
            if (t.Length == 0) return null;
            if (string.Equals(t, "TRUE", StringComparison.OrdinalIgnoreCase)) return true;
            if (string.Equals(t, "FALSE", StringComparison.OrdinalIgnoreCase)) return false;
            if (CalcErrors.TryParse(t, out CalcError e)) return e;
            // The "@" check comes after bools and errors, so "TRUE" still parses as a bool under a
            // text code; other input then stays the untrimmed string.
            if (FormatString == "@") return text;
            // A trailing '%' divides by 100. Example: "12.5%" gives 0.125.
            bool percent = t.EndsWith("%", StringComparison.Ordinal);
            string n = percent ? t.Substring(0, t.Length - 1) : t;
            // NumberStyles.Any accepts the culture's thousands separators, currency symbol,
            // parentheses and exponents.
            if (double.TryParse(n, NumberStyles.Any, culture, out double d))
                return percent ? d / 100 : d;
            if (DateTime.TryParse(t, culture, DateTimeStyles.None, out DateTime dt))
                return dt;
            // Text that is neither a number nor a date comes back untrimmed.
            return text;
        }
    }
}
