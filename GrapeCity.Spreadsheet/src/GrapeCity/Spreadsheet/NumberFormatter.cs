using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Formats values by an Excel number format code: up to four sections (positive;negative;zero;text),
    /// digit placeholders 0 # ?, thousands separators, percent, exponent, quoted and escaped literals, '@' for
    /// the text, colour and condition brackets (ignored), and the date/time codes y m d h s AM/PM.
    /// </summary>
    internal sealed class NumberFormatter : IFormatter
    {
        private readonly CultureInfo culture;
        private readonly string[] sections;

        internal NumberFormatter(string format, CultureInfo culture)
        {
            FormatCode = format ?? string.Empty;
            this.culture = culture;
            sections = SplitSections(FormatCode);
        }

        public string FormatCode { get; }

        private string FormatString => FormatCode;

        public CultureInfo Culture => culture;

        public int SectionCount => sections.Length;

        public bool IsGeneral() => FormatString.Length == 0 || string.Equals(FormatString, "General", StringComparison.OrdinalIgnoreCase);

        #region IFormatter

        public FormatResult Format(object value, FormatOptions options)
        {
            if (value == null && (options & FormatOptions.DoNotFormatNull) != 0) return FormatResult.Failed;
            if (value is DateTime dt && (options & FormatOptions.Date1904) != 0) value = dt.ToOADate() - 1462;
            object n = value is string || value is bool || value is CalcError || value == null ? value : CellValue.Normalize(value);
            var style = n is double ? DisplayValueStyle.Number : n is bool || n is CalcError ? DisplayValueStyle.Logical : DisplayValueStyle.Default;
            return FormatResult.Create(FormatText(value), style, SectionColor(n));
        }

        public FormatResult Format(double value, FormatOptions options) => Format((object)value, options);

        public FormatResult Format(string value, FormatOptions options) => Format((object)value, options);

        public FormatResult Format(bool value, FormatOptions options) => Format((object)value, options);

        public FormatResult Format(DateTime value, FormatOptions options) => Format((object)value, options);

        public FormatResult Format(TimeSpan value, FormatOptions options) => Format((object)value.TotalDays, options);

        public object ParseText(string input) => Parse(input);

        public bool Parse(string input, NumberFormatConvertMode mode)
        {
            var v = Parse(input);
            if (v is double) return (mode & NumberFormatConvertMode.AllowNumber) != 0;
            if (v is DateTime) return (mode & NumberFormatConvertMode.AllowDateTime) != 0;
            if (v is bool) return (mode & NumberFormatConvertMode.AllowBoolean) != 0;
            if (v is CalcError) return (mode & NumberFormatConvertMode.AllowError) != 0;
            return false;
        }

        private string Body(int section) => section >= 0 && section < sections.Length ? StripBrackets(sections[section], out _) : string.Empty;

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

        public bool ContainsCurrencyFormat(int section) => sections.Length > section && (sections[section].IndexOf(culture.NumberFormat.CurrencySymbol, StringComparison.Ordinal) >= 0 || sections[section].Contains("[$"));

        public bool ContainsGroupSeparator(int section) => HasOutsideQuotes(Body(section), c => c == ',');

        public bool ContainsNumberFormat(int section) => !IsDateFormat(Body(section)) && HasOutsideQuotes(Body(section), c => c == '0' || c == '#' || c == '?');

        public bool ContainsPercentage(int section) => HasOutsideQuotes(Body(section), c => c == '%');

        public bool ContainsScientificFormat(int section) => HasOutsideQuotes(Body(section), c => c == 'E' || c == 'e') && !IsDateFormat(Body(section));

        public int GetDecimalPartLength(int section)
        {
            string b = Body(section);
            int dot = b.IndexOf('.');
            if (dot < 0) return 0;
            int n = 0;
            for (int i = dot + 1; i < b.Length && (b[i] == '0' || b[i] == '#' || b[i] == '?'); i++) n++;
            return n;
        }

        public bool ContainsDateFormat() => HasOutsideQuotes(Body(0), c => c == 'y' || c == 'Y' || c == 'd' || c == 'D') || (IsDateFormat(Body(0)) && !ContainsTimeFormat());

        public bool ContainsTimeFormat() => HasOutsideQuotes(Body(0), c => c == 'h' || c == 'H' || c == 's' || c == 'S');

        public bool ContainsDateTimeFormat() => IsDateFormat(Body(0));

        public bool ContainsFraction() => !IsDateFormat(Body(0)) && HasOutsideQuotes(Body(0), c => c == '/');

        public bool IsDateGeneral() => IsGeneral();

        public bool IsExportCustomizable() => !IsGeneral();

        public bool IsFormattedAsNumeric(double value) => !IsFormattedAsText(value) && !IsDateFormat(Body(SectionOf(value)));

        public bool IsFormattedAsText(double value) => FormatCode == "@";

        public bool IsFormattedAsText(object value) => FormatCode == "@" || value is string;

        public bool IsFormattedColorForNegativeValues() => sections.Length > 1 && sections[1].IndexOf('[') >= 0 && SectionColorCode(sections[1]) != FormatColorEnum.None;

        public bool IsFormattedWithDBNum() => FormatCode.IndexOf("[DBNum", StringComparison.OrdinalIgnoreCase) >= 0;

        public bool IsFormattedWithParenthesesForPositiveValues() => sections.Length > 0 && HasOutsideQuotes(Body(0), c => c == '(');

        private int SectionOf(double d) => d < 0 && sections.Length >= 2 ? 1 : d == 0 && sections.Length >= 3 ? 2 : 0;

        private FormatColorEnum SectionColor(object value)
        {
            if (value is double d) return SectionColorCode(sections[SectionOf(d)]);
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
                if (Enum.TryParse(section.Substring(i + 1, end - i - 1), true, out FormatColorEnum c) && c != FormatColorEnum.None) return c;
                i = section.IndexOf('[', end);
            }
            return FormatColorEnum.None;
        }

        #endregion

        internal string FormatText(object value)
        {
            switch (value)
            {
                case null: return string.Empty;
                case string s: return sections.Length >= 4 ? Apply(sections[3], s) : (FormatString.Contains("@") && sections.Length == 1 ? Apply(sections[0], s) : s);
                case bool b: return b ? "TRUE" : "FALSE";
                case CalcError e: return CalcErrors.ToText(e);
                case DateTime dt: return FormatNumber(dt.ToOADate(), true);
            }
            object n = CellValue.Normalize(value);
            if (n is double d) return FormatNumber(d, false);
            return Convert.ToString(value, culture);
        }

        private string FormatNumber(double d, bool isDate)
        {
            if (IsGeneral())
                return isDate ? DateTime.FromOADate(d).ToString("d", culture) : General(d);
            string section = sections[0];
            bool negativeSection = false;
            if (d < 0 && sections.Length >= 2) { section = sections[1]; negativeSection = true; }
            else if (d == 0 && sections.Length >= 3) section = sections[2];
            string body = StripBrackets(section, out bool elapsed);
            if (IsDateFormat(body))
                return FormatDate(d, body);
            if (body.Trim().Length == 0) return string.Empty;
            double v = negativeSection ? Math.Abs(d) : d;
            if (string.Equals(body, "General", StringComparison.OrdinalIgnoreCase)) return General(v);
            return v.ToString(ToNetNumeric(body), culture);
        }

        private string General(double d)
        {
            if (d == Math.Floor(d) && Math.Abs(d) < 1e11) return d.ToString("0", culture);
            string s = d.ToString("G10", culture);
            return s;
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
                if (c == '\\' && i + 1 < format.Length) { sb.Append(c).Append(format[++i]); continue; }
                if (c == ';' && !quoted) { list.Add(sb.ToString()); sb.Clear(); continue; }
                sb.Append(c);
            }
            list.Add(sb.ToString());
            return list.ToArray();
        }

        /// <summary>Drops [Red], [&gt;100] and locale brackets; notes [h] style elapsed time.</summary>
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
                    if (end < 0) break;
                    string inner = s.Substring(i + 1, end - i - 1).ToLowerInvariant();
                    if (inner == "h" || inner == "hh" || inner == "m" || inner == "mm" || inner == "s" || inner == "ss") { elapsed = true; sb.Append(inner); }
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
                if (l == 'y' || l == 'd' || l == 'h' || l == 's' || l == 'm') return true;
            }
            return false;
        }

        private string FormatDate(double d, string body)
        {
            DateTime dt;
            try { dt = DateTime.FromOADate(d); }
            catch (ArgumentException) { return new string('#', 8); }
            var sb = new StringBuilder();
            bool ampm = body.IndexOf("AM/PM", StringComparison.OrdinalIgnoreCase) >= 0;
            for (int i = 0; i < body.Length; i++)
            {
                char c = body[i];
                if (c == '"')
                {
                    int end = body.IndexOf('"', i + 1);
                    if (end < 0) end = body.Length;
                    sb.Append(body, i + 1, end - i - 1);
                    i = end;
                    continue;
                }
                if (c == '\\' && i + 1 < body.Length) { sb.Append(body[++i]); continue; }
                if (string.Compare(body, i, "AM/PM", 0, 5, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    sb.Append(dt.Hour < 12 ? "AM" : "PM");
                    i += 4;
                    continue;
                }
                char l = char.ToLowerInvariant(c);
                int n = 1;
                while (i + n < body.Length && char.ToLowerInvariant(body[i + n]) == l) n++;
                switch (l)
                {
                    case 'y': sb.Append(n <= 2 ? dt.ToString("yy", culture) : dt.Year.ToString("0000", culture)); break;
                    case 'd':
                        sb.Append(n == 1 ? dt.Day.ToString(culture) : n == 2 ? dt.Day.ToString("00", culture) : n == 3 ? culture.DateTimeFormat.GetAbbreviatedDayName(dt.DayOfWeek) : culture.DateTimeFormat.GetDayName(dt.DayOfWeek));
                        break;
                    case 'h':
                        int h = ampm ? (dt.Hour % 12 == 0 ? 12 : dt.Hour % 12) : dt.Hour;
                        sb.Append(n >= 2 ? h.ToString("00", culture) : h.ToString(culture));
                        break;
                    case 's': sb.Append(n >= 2 ? dt.Second.ToString("00", culture) : dt.Second.ToString(culture)); break;
                    case 'm':
                        if (IsMinute(body, i, n))
                            sb.Append(n >= 2 ? dt.Minute.ToString("00", culture) : dt.Minute.ToString(culture));
                        else
                            sb.Append(n == 1 ? dt.Month.ToString(culture) : n == 2 ? dt.Month.ToString("00", culture) : n == 3 ? culture.DateTimeFormat.GetAbbreviatedMonthName(dt.Month) : culture.DateTimeFormat.GetMonthName(dt.Month));
                        break;
                    default: sb.Append(c, n); break;
                }
                i += n - 1;
            }
            return sb.ToString();
        }

        /// <summary>'m' right after an hour or right before seconds means minutes.</summary>
        private static bool IsMinute(string body, int i, int n)
        {
            if (n > 2) return false;
            for (int j = i - 1; j >= 0; j--)
            {
                char c = char.ToLowerInvariant(body[j]);
                if (c == 'h') return true;
                if (char.IsLetter(c)) break;
            }
            for (int j = i + n; j < body.Length; j++)
            {
                char c = char.ToLowerInvariant(body[j]);
                if (c == 's') return true;
                if (char.IsLetter(c)) break;
            }
            return false;
        }

        /// <summary>Excel numeric codes map onto .NET custom numeric formats; '?' becomes '#', '_x' a space, '*x' is dropped.</summary>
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
                    sb.Append('\'').Append(body, i + 1, end - i - 1).Append('\'');
                    i = end;
                }
                else if (c == '_' && i + 1 < body.Length) { sb.Append(' '); i++; }
                else if (c == '*' && i + 1 < body.Length) i++;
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
                else sb.Append(c);
            }
            return sb.ToString();
        }

        internal object Parse(string text)
        {
            if (text == null) return null;
            string t = text.Trim();
            if (t.Length == 0) return null;
            if (string.Equals(t, "TRUE", StringComparison.OrdinalIgnoreCase)) return true;
            if (string.Equals(t, "FALSE", StringComparison.OrdinalIgnoreCase)) return false;
            if (CalcErrors.TryParse(t, out CalcError e)) return e;
            if (FormatString == "@") return text;
            bool percent = t.EndsWith("%", StringComparison.Ordinal);
            string n = percent ? t.Substring(0, t.Length - 1) : t;
            if (double.TryParse(n, NumberStyles.Any, culture, out double d))
                return percent ? d / 100 : d;
            if (DateTime.TryParse(t, culture, DateTimeStyles.None, out DateTime dt))
                return dt;
            return text;
        }
    }
}
