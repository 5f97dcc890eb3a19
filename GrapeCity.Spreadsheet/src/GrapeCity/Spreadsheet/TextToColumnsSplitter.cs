/*
 * Splits one cell's text into fields and reads each field as a value. The constructor fixes the
 * mode, the qualifier and the set of delimiters. Split cuts a text, and TypeOf gives the column
 * type for a field index. CountColumns runs both over many texts to size the output, and Convert
 * reads one field by its type. Fixed-width mode cuts at the positions in fieldInfo. Delimited mode
 * scans one character at a time and tracks whether it is inside a qualifier pair.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Splits the text of cells into fields as Excel's Text to Columns does: at fixed character positions, or at
    /// delimiters (tab, semicolon, comma, space, another character) with text qualifiers keeping delimiters inside a field.
    /// </summary>
    internal sealed class TextToColumnsSplitter
    {
        private readonly TextParsingType parsingType;
        private readonly TextQualifier qualifier;
        private readonly bool consecutiveAsOne;
        private readonly HashSet<char> delimiters = new HashSet<char>();
        /// <summary>
        /// Pairs of position and type: in fixed-width mode Item1 is the character offset where a
        /// field starts; in delimited mode it is the zero-based field index.
        /// </summary>
        private readonly Tuple<int, ColumnDataType>[] fieldInfo;

        public TextToColumnsSplitter(TextParsingType parsingType, TextQualifier qualifier, bool consecutiveAsOne, bool tab, bool semicolon,
                                     bool comma, bool space, bool other, char otherChar, Tuple<int, ColumnDataType>[] fieldInfo)
        {
            this.parsingType = parsingType;
            this.qualifier = qualifier;
            this.consecutiveAsOne = consecutiveAsOne;
            if (tab) delimiters.Add('\t');
            if (semicolon) delimiters.Add(';');
            if (comma) delimiters.Add(',');
            if (space) delimiters.Add(' ');
            if (other && otherChar != '\0') delimiters.Add(otherChar);
            this.fieldInfo = fieldInfo ?? new Tuple<int, ColumnDataType>[0];
        }

        /// <summary>
        /// Any qualifier other than SingleQuotation or None is read as the double quote; '\0' means
        /// no character qualifies.
        /// </summary>
        private char QuoteChar => qualifier == TextQualifier.SingleQuotation ? '\'' : qualifier == TextQualifier.None ? '\0' : '"';

        /// <summary>The fields of one text.</summary>
        public List<string> Split(string text)
        {
            var fields = new List<string>();
            if (text == null) return fields;
            if (parsingType == TextParsingType.FixedWidth)
            {
                var cuts = new List<int>();
                // Positions of 0 or less are dropped, since the first field starts at 0; for
                // "abcdefgh", cuts {5, 3} sort to {3, 5} and give "abc", "de", "fgh".
                foreach (var f in fieldInfo) if (f.Item1 > 0) cuts.Add(f.Item1);
                cuts.Sort();
                int start = 0;
                foreach (int cut in cuts)
                {
                    if (cut <= start) continue;
                    // A text shorter than a cut gives empty fields rather than throwing: "ab" with
                    // cuts {3, 5} gives "ab", "", "".
                    fields.Add(start < text.Length ? text.Substring(start, Math.Min(cut, text.Length) - start) : string.Empty);
                    start = cut;
                }
                fields.Add(start < text.Length ? text.Substring(start) : string.Empty);
                return fields;
            }
            char quote = QuoteChar;
            var current = new StringBuilder();
            bool quoted = false, lastWasDelimiter = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quote != '\0' && ch == quote)
                {
                    // Inside a qualified run, a doubled qualifier is one literal qualifier;
                    // otherwise the qualifier only toggles the state and is never kept, so
                    // "a""b",c gives a"b and c.
                    if (quoted && i + 1 < text.Length && text[i + 1] == quote) { current.Append(quote); i++; }
                    else quoted = !quoted;
                    // A qualifier breaks a run of delimiters, so consecutiveAsOne does not merge
                    // the delimiters around an empty quoted field.
                    lastWasDelimiter = false;
                    continue;
                }
                if (!quoted && delimiters.Contains(ch))
                {
                    // With consecutiveAsOne, "a,,b" gives "a", "b" instead of "a", "", "b"; a
                    // leading delimiter still makes one empty first field.
                    if (consecutiveAsOne && lastWasDelimiter) continue;
                    fields.Add(current.ToString());
                    current.Clear();
                    lastWasDelimiter = true;
                    continue;
                }
                current.Append(ch);
                lastWasDelimiter = false;
            }
            // The last field is always added, so an empty text gives one empty field and a
            // trailing delimiter gives a trailing empty one.
            fields.Add(current.ToString());
            return fields;
        }

        /// <summary>How the index-th field is read (General when not given).</summary>
        public ColumnDataType TypeOf(int index)
        {
            if (parsingType == TextParsingType.FixedWidth)
            {
                // Fixed width: the types follow the split positions in order, the first field starting at 0.
                var ordered = new List<Tuple<int, ColumnDataType>>(fieldInfo);
                ordered.Sort((a, b) => a.Item1.CompareTo(b.Item1));
                // When no position is 0, a General entry for the leading field is put first: {(4,
                // Text)} makes index 0 General and index 1 Text.
                if (ordered.Count > 0 && ordered[0].Item1 != 0) ordered.Insert(0, Tuple.Create(0, ColumnDataType.General));
                return index < ordered.Count ? ordered[index].Item2 : ColumnDataType.General;
            }
            foreach (var f in fieldInfo) if (f.Item1 == index) return f.Item2;
            return ColumnDataType.General;
        }

        /// <summary>The number of output columns the texts make (skipped fields left out).</summary>
        public int CountColumns(IEnumerable<string> texts)
        {
            int max = 0;
            foreach (var t in texts)
            {
                var fields = Split(t);
                int n = 0;
                // Skip fields make no column; the result is the largest count over all texts, or 0
                // when there are none.
                for (int i = 0; i < fields.Count; i++) if (TypeOf(i) != ColumnDataType.Skip) n++;
                max = Math.Max(max, n);
            }
            return max;
        }

        /// <summary>The value a field stands for, read as its column type.</summary>
        public object Convert(Worksheet sheet, int row, int column, string field, ColumnDataType type, char decimalSeparator, char thousandsSeparator, bool trailingMinus)
        {
            if (string.IsNullOrEmpty(field)) return null;
            switch (type)
            {
                case ColumnDataType.Text:
                    return field;
                // A date that does not parse is kept as its text.
                case ColumnDataType.DateDMY: return ParseDate(field, "dmy") ?? (object)field;
                case ColumnDataType.DateDYM: return ParseDate(field, "dym") ?? (object)field;
                case ColumnDataType.DateMDY: return ParseDate(field, "mdy") ?? (object)field;
                case ColumnDataType.DateMYD: return ParseDate(field, "myd") ?? (object)field;
                case ColumnDataType.DateYDM: return ParseDate(field, "ydm") ?? (object)field;
                case ColumnDataType.DateYMD: return ParseDate(field, "ymd") ?? (object)field;
            }
            string text = field.Trim();
            if (decimalSeparator != '\0' || thousandsSeparator != '\0')
            {
                var sb = new StringBuilder();
                foreach (char ch in text)
                {
                    if (thousandsSeparator != '\0' && ch == thousandsSeparator) continue;
                    // Thousands separators are dropped and the decimal separator becomes '.' for
                    // the invariant culture: with ',' as decimal and '.' as thousands, "1.234,5"
                    // becomes 1234.5, and with trailingMinus "1.234,5-" becomes -1234.5.
                    sb.Append(decimalSeparator != '\0' && ch == decimalSeparator ? '.' : ch);
                }
                string n = sb.ToString();
                bool negative = trailingMinus && n.EndsWith("-", StringComparison.Ordinal);
                if (negative) n = n.Substring(0, n.Length - 1);
                if (double.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return negative ? -d : d;
            }
            else if (trailingMinus && text.EndsWith("-", StringComparison.Ordinal) && double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Float, CultureInfo.CurrentCulture, out double t))
                return -t;
            // Text not read as a number above goes, trimmed, to the sheet's own input parsing for
            // that cell.
            return sheet.ParseInput(row, column, text);
        }

        private static object ParseDate(string text, string order)
        {
            // For example, "31.12.99" read as dmy gives the parts 31, 12 and 99.
            var parts = text.Split(new[] { '/', '-', '.', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3) return null;
            int d = 0, m = 0, y = 0;
            for (int i = 0; i < 3; i++)
            {
                if (!int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out int v)) return null;
                // Two-digit years below 30 go to the 2000s and the others to the 1900s: 5 gives
                // 2005 and 99 gives 1999.
                switch (order[i]) { case 'd': d = v; break; case 'm': m = v; break; default: y = v < 100 ? (v < 30 ? 2000 + v : 1900 + v) : v; break; }
            }
            // The month must be 1 to 12 and the day must fall within that month, so 29/02 passes
            // only in a leap year.
            if (m < 1 || m > 12 || d < 1 || d > DateTime.DaysInMonth(Math.Max(1, Math.Min(9999, y)), m)) return null;
            return new DateTime(y, m, d);
        }
    }
}
