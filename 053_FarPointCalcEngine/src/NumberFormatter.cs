/*
 * Turns a double into text under a worksheet-style format string. Format tries the cases in a
 * fixed order: an empty format, then "General", then date formats. Any format that IsDateFormat
 * accepts is rewritten by ToDateFormat into a DateTime custom format. All other formats are
 * rewritten by ToNumberFormat into a .NET numeric custom format. Both rewrites format with the
 * current culture.
 */
using System;
using System.Globalization;
using System.Text;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Applies a worksheet number format to a number for TEXT: digit placeholders (0 # ,) and
    /// percent map onto .NET custom numeric formats; a format with date or time codes (y m d h s,
    /// AM/PM) formats the number as a date serial.
    /// </summary>
    internal static class NumberFormatter
    {
        /// <summary>
        /// The checks run in order, so "General" is matched before the scan for date letters.
        /// "General" contains no y, m, d, h or s, so it would not reach the date path in any case.
        /// </summary>
        internal static string Format(double value, string format)
        {
            // An empty format string returns an empty result.
            if (format.Length == 0)
            {
                return string.Empty;
            }
            // The comparison ignores case, so "general" and "GENERAL" match as well.
            if (string.Compare(format, "General", true, CultureInfo.InvariantCulture) == 0)
            {
                return CalcConvert.FormatNumber(value);
            }
            if (IsDateFormat(format))
            {
                // Negative serials, and serials from 2958466 up, return the #VALUE! error text.
                // This keeps DateTime.FromOADate from receiving a value past its upper limit.
                if (value < 0 || value >= 2958466)
                {
                    return CalcError.Value.ToString();
                }
                return DateTime.FromOADate(value).ToString(ToDateFormat(format), CultureInfo.CurrentCulture);
            }
            // The current culture supplies the decimal and group separators. For example,
            // "#,##0.00" applied to 1234.5 gives 1,234.50 under a culture that uses a comma for
            // grouping.
            return value.ToString(ToNumberFormat(format), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Returns true at the first unquoted, unescaped y, m, d, h or s, in either case. For
        /// example, "d-mmm" is a date format, while "0.0%" and "\"Total\" 0" are not, because the
        /// quoted letters are skipped.
        /// </summary>
        private static bool IsDateFormat(string format)
        {
            bool quoted = false;
            for (int i = 0; i < format.Length; i++)
            {
                char ch = format[i];
                if (ch == '"')
                {
                    quoted = !quoted;
                }
                else if (ch == '\\')
                {
                    // Skips the character after a backslash, so "\d" counts as a literal and not
                    // as a day code.
                    i++;
                }
                else if (!quoted && "ymdhsYMDHS".IndexOf(ch) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites date codes for DateTime.ToString: m after h or before s is minutes, otherwise
        /// months; h is 24-hour unless AM/PM appears.
        /// </summary>
        private static string ToDateFormat(string format)
        {
            // Any AM/PM or A/P anywhere in the format switches every h code to the 12-hour form.
            bool twelveHour = format.IndexOf("AM/PM", StringComparison.OrdinalIgnoreCase) >= 0 || format.IndexOf("A/P", StringComparison.OrdinalIgnoreCase) >= 0;
            StringBuilder sb = new StringBuilder();
            bool afterHour = false;
            for (int i = 0; i < format.Length; i++)
            {
                char ch = format[i];
                char lower = char.ToLowerInvariant(ch);
                // run counts how many times the current letter repeats, ignoring case. For
                // example, "YYyy" gives a run of 4, so the whole group is handled in one step.
                int run = 1;
                while (i + run < format.Length && char.ToLowerInvariant(format[i + run]) == lower)
                {
                    run++;
                }
                if (ch == '"')
                {
                    // An unterminated quote takes the rest of the format as literal text. Setting
                    // i to end lets the loop's increment step past the closing quote.
                    int end = format.IndexOf('"', i + 1);
                    if (end < 0)
                    {
                        end = format.Length;
                    }
                    // The text is wrapped in single quotes because a DateTime custom format treats
                    // text in single quotes as literal.
                    sb.Append('\'').Append(format, i + 1, end - i - 1).Append('\'');
                    i = end;
                    continue;
                }
                if (ch == '\\' && i + 1 < format.Length)
                {
                    sb.Append('\\').Append(format[i + 1]);
                    i++;
                    continue;
                }
                if (string.Compare(format, i, "AM/PM", 0, 5, true, CultureInfo.InvariantCulture) == 0)
                {
                    sb.Append("tt");
                    // Adding 4 here, plus the loop's own i++, skips all five characters of
                    // "AM/PM".
                    i += 4;
                    continue;
                }
                switch (lower)
                {
                    case 'y':
                        // One or two y's give a two-digit year. Three or more give four digits, so
                        // "yyy" becomes "yyyy".
                        sb.Append(run <= 2 ? "yy" : "yyyy");
                        afterHour = false;
                        break;
                    case 'd':
                        sb.Append(new string('d', Math.Min(run, 4)));
                        afterHour = false;
                        break;
                    case 'h':
                        // Runs of h longer than two are cut to two.
                        sb.Append(new string(twelveHour ? 'h' : 'H', Math.Min(run, 2)));
                        afterHour = true;
                        break;
                    case 's':
                        sb.Append(new string('s', Math.Min(run, 2)));
                        afterHour = false;
                        break;
                    case 'm':
                        // m means minutes when it has at most two letters and either follows an h
                        // code or comes before an s code. Otherwise it means months. Separators do
                        // not reset afterHour, so in "h:mm" the m is minutes. In "mm:ss"
                        // NextCodeIsSeconds makes it minutes. In "mmm d" it becomes "MMM".
                        bool minutes = afterHour && run <= 2 || run <= 2 && NextCodeIsSeconds(format, i + run);
                        sb.Append(new string(minutes ? 'm' : 'M', Math.Min(run, 4)));
                        afterHour = false;
                        break;
                    default:
                        // Letters, % and ' have their own meanings in a DateTime custom format, so
                        // they are escaped. Other characters, such as / and :, pass through; in
                        // .NET these act as the culture's date and time separators.
                        if (char.IsLetter(ch) || ch == '%' || ch == '\'')
                        {
                            sb.Append('\\').Append(ch);
                        }
                        else
                        {
                            sb.Append(ch);
                        }
                        // Resetting run to 1 makes the step below consume only this character.
                        run = 1;
                        break;
                }
                // Advances past the rest of a repeated code. The loop's increment then consumes
                // the last character of the run.
                i += run - 1;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Looks ahead from just after an m run. It returns true if an s appears before any y, m, d
        /// or h, and false if one of those comes first or nothing follows.
        /// </summary>
        private static bool NextCodeIsSeconds(string format, int from)
        {
            for (int i = from; i < format.Length; i++)
            {
                char lower = char.ToLowerInvariant(format[i]);
                if (lower == 's')
                {
                    return true;
                }
                if ("ymdh".IndexOf(lower) >= 0)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps the placeholders, separators, percent, exponent and quoted text, which .NET
        /// custom formats read the same way; drops colour and condition brackets.
        /// </summary>
        private static string ToNumberFormat(string format)
        {
            // Example: "[Red]#,##0_);?0.0" becomes "#,##0 ;#0.0". The bracket is dropped, "_)"
            // turns into a space, and ? becomes #.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < format.Length; i++)
            {
                char ch = format[i];
                if (ch == '[')
                {
                    // An unterminated bracket drops the rest of the format.
                    int end = format.IndexOf(']', i);
                    i = end < 0 ? format.Length : end;
                    continue;
                }
                if (ch == '_' || ch == '*')
                {
                    // Padding codes take the width of the next character; a space stands in.
                    sb.Append(ch == '_' ? " " : string.Empty);
                    // Consumes the character that follows the _ or * code. If the code is the last
                    // character of the format, this simply ends the loop.
                    i++;
                    continue;
                }
                if (ch == '?')
                {
                    // ? is mapped to the .NET # digit placeholder.
                    sb.Append('#');
                    continue;
                }
                sb.Append(ch);
            }
            return sb.ToString();
        }
    }
}
