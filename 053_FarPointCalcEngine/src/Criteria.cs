/*
 * Parses one spreadsheet condition once, in the constructor, into an operator, a typed value and,
 * for wildcard text, a compiled regular expression, and then tests many cells against it through
 * Matches. The constructor strips a leading comparison operator. It then tries the rest as a
 * number, as TRUE or FALSE, as an error literal and finally as plain text, so the value's type
 * decides which branch of Matches runs. Test turns a comparison result into a verdict for the
 * stored operator and is shared by the text, number and boolean branches. Matches changes no
 * field, so one instance can test every record of a range.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A condition of COUNTIF, SUMIF, the ...IFS functions and the database functions: a value to
    /// equal (3, "apple", TRUE), or text starting with a comparison (">=10", "&lt;&gt;red", "=").
    /// Text is matched without regard to case, with * and ? as wildcards (~ escapes them). An empty
    /// criteria cell counts as 0.
    /// </summary>
    internal class Criteria
    {
        /// <summary>
        /// Defaults to "=" so that a bare value such as 3 or "apple" means equality.
        /// </summary>
        private string op = "=";
        private object value;
        /// <summary>
        /// Set only for "=" and "&lt;&gt;" text that contains *, ? or ~; when null, text equality
        /// is a plain case-insensitive comparison.
        /// </summary>
        private Regex pattern;

        public Criteria(object criteria)
        {
            criteria = CalcHelper.Scalar(criteria);
            if (criteria == null || criteria is CalcMissingArgument)
            {
                // A null or missing criteria acts as "=0", so it matches cells that equal 0.
                value = 0.0;
                return;
            }
            string text = criteria as string;
            if (text == null)
            {
                // Non-text criteria keep their type, but numeric types become double so that
                // Matches can compare them with d.CompareTo.
                value = CalcConvert.IsNumber(criteria) ? CalcConvert.ToDouble(criteria) : criteria;
                return;
            }
            // Two-character operators come first: if ">" were tried before ">=", then ">=5" would
            // leave the text "=5".
            foreach (string prefix in new string[] { ">=", "<=", "<>", "=", ">", "<" })
            {
                if (text.StartsWith(prefix, StringComparison.Ordinal))
                {
                    op = prefix;
                    text = text.Substring(prefix.Length);
                    break;
                }
            }
            double d = 0.0;
            CalcError error;
            // The length check keeps an empty remainder, as in "=" or "<>", out of the number
            // parser, so it stays as empty text.
            if (text.Length > 0 && CalcConvert.TryParseNumber(text, ref d))
            {
                value = d;
            }
            else if (string.Compare(text, "TRUE", true, CultureInfo.InvariantCulture) == 0)
            {
                value = true;
            }
            else if (string.Compare(text, "FALSE", true, CultureInfo.InvariantCulture) == 0)
            {
                value = false;
            }
            else if (CalcError.TryParse(text, out error))
            {
                value = error;
            }
            else
            {
                value = text;
                // Wildcards apply only to equality and inequality; ">a*" compares against the
                // literal text "a*".
                if ((op == "=" || op == "<>") && text.IndexOfAny(new char[] { '*', '?', '~' }) >= 0)
                {
                    // The anchors make the pattern cover the whole cell text, so "ap*" matches
                    // "Apple" but not "grape apple"; Singleline lets * run across line breaks.
                    pattern = new Regex("^" + WildcardToRegex(text) + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
                }
            }
        }

        /// <summary>
        /// Turns a wildcard text into a regular expression: * any run, ? one character, ~x the
        /// character x itself.
        /// </summary>
        internal static string WildcardToRegex(string text)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                // A trailing ~ has nothing to escape, so it falls through to the last branch and
                // becomes a literal ~.
                if (ch == '~' && i + 1 < text.Length)
                {
                    // The pre-increment consumes the escaped character so the loop does not read
                    // it again; "a~*" yields "a\*".
                    sb.Append(Regex.Escape(text[++i].ToString()));
                }
                else if (ch == '*')
                {
                    sb.Append(".*");
                }
                else if (ch == '?')
                {
                    sb.Append('.');
                }
                else
                {
                    // Escaping keeps regex metacharacters such as . and ( literal.
                    sb.Append(Regex.Escape(ch.ToString()));
                }
            }
            return sb.ToString();
        }

        public bool Matches(object cell)
        {
            string s = value as string;
            if (s != null)
            {
                if (s.Length == 0)
                {
                    // "=" (or an empty text) matches empty cells; "<>" matches every other cell.
                    bool empty = cell == null || cell is string && ((string)cell).Length == 0;
                    if (op == "=")
                    {
                        return empty;
                    }
                    if (op == "<>")
                    {
                        return !empty;
                    }
                    // Ordering operators against empty text, such as ">", never match.
                    return false;
                }
                string cellText = cell as string;
                if (op == "=" || op == "<>")
                {
                    // A cell that is not text is never equal to text criteria, so "<>apple"
                    // matches numbers and empty cells.
                    bool equal = cellText != null && (pattern != null ? pattern.IsMatch(cellText) : string.Compare(cellText, s, true, CultureInfo.CurrentCulture) == 0);
                    return op == "=" ? equal : !equal;
                }
                if (cellText == null)
                {
                    return false;
                }
                // Ordering compares text case-insensitively in the current culture; a cell that is
                // not text never satisfies a text ordering.
                return Test(string.Compare(cellText, s, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase));
            }
            if (value is double)
            {
                double d = 0.0;
                // Text that parses as a number counts only for "=": "=5" matches a cell holding
                // the text "5", but ">4" does not.
                bool isNumber = CalcConvert.IsNumber(cell) || op == "=" && cell is string && CalcConvert.TryParseNumber((string)cell, ref d);
                if (!isNumber)
                {
                    // A non-numeric cell fails every numeric test except "<>", which it always
                    // passes.
                    return op == "<>";
                }
                if (CalcConvert.IsNumber(cell))
                {
                    d = CalcConvert.ToDouble(cell);
                }
                return Test(d.CompareTo((double)value));
            }
            if (value is bool)
            {
                if (!(cell is bool))
                {
                    return op == "<>";
                }
                // bool.CompareTo orders false before true, so ">FALSE" matches TRUE cells.
                return Test(((bool)cell).CompareTo((bool)value));
            }
            if (value is CalcError)
            {
                bool equal = cell == value;
                // Errors support only "=" and "<>"; any other operator fails the test.
                return op == "<>" ? !equal : op == "=" && equal;
            }
            // A value of any other type matches nothing.
            return false;
        }

        private bool Test(int c)
        {
            // c is the sign of the cell compared with the criteria value; the default case serves
            // ">=", the only operator not listed.
            switch (op)
            {
                case "=":
                    return c == 0;
                case "<>":
                    return c != 0;
                case "<":
                    return c < 0;
                case ">":
                    return c > 0;
                case "<=":
                    return c <= 0;
                default:
                    return c >= 0;
            }
        }
    }
}
