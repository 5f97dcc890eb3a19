/*
 * Turns an Excel-style number format into a .NET date/time pattern and an optional culture. Both
 * parsers walk the text once, copy literal characters, and cut out one "[$currency-code]" tag,
 * whose hex code ParseCultureCode turns into a cloned culture with its calendar taken from bits 16
 * to 23. FormatEscapeNormalizer rewrites single- or double-quoted text and backslash escapes into
 * double-quoted runs, while FormatTextExtractor keeps escapes and quoted text as they are and
 * drops ';' and '@'. A malformed escape, quote or tag ends in a thrown Exception.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Forms;

    internal abstract class FormatParser
    {
        /// <summary>
        /// 从原始字符串中解析出格式化字符串和文化相关信息
        /// </summary>
        public abstract void ParseFormatString(string format, out string result, out CultureInfo ci);

        /// <summary>
        /// 解析文化相关信息字符串
        /// </summary>
        public void ParseCultureCode(string str, out CultureInfo ci)
        {
            int code;
            // The code is hex with optional surrounding spaces; for example "20409" gives 0x20409,
            // so LCID 0x0409 comes from the low 16 bits and calendar ID 2 from bits 16 to 23 after
            // clearing 0x80, which means 0x820409 also gives 2. Text that is not hex throws.
            if (int.TryParse(str, NumberStyles.HexNumber | NumberStyles.AllowLeadingWhite
                | NumberStyles.AllowTrailingWhite, null, out code))
            {
                int lcid = code & 0x0000ffff;
                // The clone is writable, so its calendar can be changed below without altering the
                // shared culture that GetCultureInfo returns.
                ci = (CultureInfo)CultureInfo.GetCultureInfo(lcid).Clone();
                int calendarID = (code & 0x00ff0000) >> 16;
                calendarID &= ~0x80;
                // ID 0 keeps the default calendar, and so does an ID that no optional calendar
                // matches, since the loop then falls through.
                if (calendarID > 0)
                {
                    PropertyInfo prop = null;
                    if (FarPoint.Win.Serializer.GetCalendarID(ci.DateTimeFormat.Calendar, ref prop) != calendarID)
                    {
                        foreach (System.Globalization.Calendar cal in ci.OptionalCalendars)
                        {
                            if (FarPoint.Win.Serializer.GetCalendarID(cal, ref prop) == calendarID)
                            {
                                ci.DateTimeFormat.Calendar = cal;
                                return;
                            }
                        }
                    }
                }
                return;
            }
            else
                throw new Exception("Culture Information is invalid: culture code");
        }

    }

    internal class FormatEscapeNormalizer : FormatParser
    {
        public override void ParseFormatString(string format, out string result, out CultureInfo culture)
        {
            culture = null;
            result = string.Empty;
            if (string.IsNullOrEmpty(format))
                return;
            int pos = 0;
            int length = format.Length;
            int last = length - 1;
            // A backslash at or before limit has room for two escapes in a row, the shortest run
            // handled as a group below.
            int limit = length - 4;
            char ch;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(length);
            do
            {
                ch = format[pos];
                switch (ch)
                {
                    // Searches for the same quote character; the text between is written inside
                    // double quotes, so 'at' and "at" both become "at", and a missing closing
                    // quote throws.
                    case '"':
                    case '\'':
                        bool found = false;
                        int end = pos + 1;
                        while (end <= last)
                        {
                            if (format[end++] == ch)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            sb.Append('"');
                            ++pos;
                            while (pos < end - 1)
                                sb.Append(format[pos++]);
                            sb.Append('"');
                            ++pos;
                            break;
                        }
                        throw new Exception("Escape character is invalid.");
                    case '\\':
                        // Consecutive backslash escapes merge into one quoted run: in "\h\:\m" the
                        // backslashes sit at 0, 2 and 4, pos jumps to 4 and then 6, and the
                        // characters at 1, 3 and 5 give "h:m" in quotes. A single escape becomes
                        // one quoted character, and a trailing backslash throws.
                        if (pos <= limit && format[pos + 2] == '\\')
                        {
                            int start = pos;
                            pos += 4;
                            while (pos < last && format[pos] == '\\')
                                pos += 2;
                            sb.Append('"');
                            for (int index = start + 1; index < pos; index += 2)
                                sb.Append(format[index]);
                            sb.Append('"');
                            break;
                        }
                        if (pos + 1 < length)
                        {
                            sb.Append('"');
                            sb.Append(format[pos + 1]);
                            sb.Append('"');
                            pos += 2;
                            break;
                        }
                        throw new Exception("Escape character is invalid.");
                    // Only one culture tag is allowed; it must begin with "[$" and its '-' must
                    // come before ']'; for example "[$-409]" has an empty currency part and code
                    // "409".
                    case '[':
                        if (culture != null)
                            throw new Exception("Culture Information is invalid: Appears more than one");
                        ++pos;
                        if (format[pos++] != '$')
                            throw new Exception("Culture Information is invalid: $");
                        int closeIndex = format.IndexOf(']', pos);
                        int minusIndex = format.IndexOf('-', pos);
                        if (closeIndex < minusIndex)
                            throw new Exception("Culture Information is invalid: closing appears minus");
                        
                        string currency = format.Substring(pos, minusIndex - pos);
                        string code = format.Substring(minusIndex + 1, closeIndex - minusIndex - 1);
                        // An empty code leaves culture null, so the tag is simply dropped and no
                        // culture is reported.
                        if (code.Length > 0)
                            ParseCultureCode(code, out culture);
                        // The tag text never reaches the output.
                        pos = closeIndex + 1;
                        break;
                    default:
                        sb.Append(ch);
                        ++pos;
                        break;
                }
            }
            while (pos < length);
            result = sb.ToString();
        }
    }

    internal class FormatTextExtractor : FormatParser
    {
        public override void ParseFormatString(string format, out string result, out CultureInfo culture)
        {
            culture = null;
            result = string.Empty;
            if (string.IsNullOrEmpty(format))
                return;
            int length = format.Length;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(length);
            int pos = 0;
            char ch = '\0';
            do
            {
                char current = format[pos];
                switch (current)
                {
                    // A backslash and the character after it are copied as they stand, so "\:"
                    // stays "\:"; a trailing backslash throws.
                    case '\\':
                        if (++pos >= length)
                            throw new Exception("Escape character is invalid.");
                        sb.Append('\\');
                        sb.Append(format[pos++]);
                        break;
                    // Double-quoted text is copied with its quotes; ch holds the last character
                    // read, so a string that ends before its closing quote throws. Single quotes
                    // count as ordinary characters in this parser.
                    case '"':
                        sb.Append('"');
                        pos = pos + 1;
                        while (pos < length)
                        {
                            ch = format[pos];
                            if (ch == '"')
                            {
                                ++pos;
                                break;
                            }
                            sb.Append(ch);
                            ++pos;
                        }
                        if (ch != '"')
                            throw new Exception("String is invalid.");
                        sb.Append('"');
                        break;
                    // Tag handling matches FormatEscapeNormalizer.
                    case '[':
                        if (culture != null)
                            throw new Exception("Culture Information is invalid: Appears more than one");
                        ++pos;
                        if (format[pos++] != '$')
                            throw new Exception("Culture Information is invalid: $");
                        int closeIndex = format.IndexOf(']', pos);
                        int minusIndex = format.IndexOf('-', pos);
                        if (closeIndex < minusIndex)
                            throw new Exception("Culture Information is invalid: closing appears minus");
					    string currency = format.Substring(pos, minusIndex - pos);
                        string code = format.Substring(minusIndex + 1, closeIndex - minusIndex - 1);
                        if (code.Length > 0)
                            ParseCultureCode(code, out culture);
                        pos = closeIndex + 1;
                        break;
                    // Section separators and '@' are dropped, so "[$-409]yyyy;@" yields "yyyy"
                    // with culture 0x409.
                    case ';':
                    case '@':
                        ++pos;
                        break;
                    default:
                        sb.Append(format[pos++]);
                        break;
                }
            }
            while (pos < length);
            result = sb.ToString();
        }
    }
