/*
 * Converts worksheet values between text, numbers, logicals and dates in the engine's current
 * culture, and orders values for comparison. ToText and NumberToText print values, TryToNumber and
 * TryParseNumber read them back, and Compare ranks kinds before comparing within a kind.
 */
using System;
using System.Globalization;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The worksheet's conversions between numbers, text and logicals.
    /// </summary>
    internal static class Conversion
    {
        internal static CultureInfo Culture => FormulaEngine.CurrentCulture;

        /// <summary>The date of an OLE automation number (the smallest date when out of range).</summary>
        internal static DateTime FromOADate(double d)
        {
            // NaN and numbers outside these bounds give DateTime.MinValue, so DateTime.FromOADate
            // is handed only numbers within them.
            if (double.IsNaN(d) || d < -657434 || d > 2958465.99999999) return DateTime.MinValue;
            return DateTime.FromOADate(d);
        }

        internal static string ToText(object v)
        {
            switch (v)
            {
                case null: return string.Empty;
                case string s: return s;
                case bool b: return b ? "TRUE" : "FALSE";
                case double d: return NumberToText(d);
                case CalcError e: return CalcErrors.ToText(e);
                default: return Convert.ToString(v, Culture);
            }
        }

        internal static string NumberToText(double d)
        {
            // Whole numbers below 1e15 print without decimals, so 42.0 prints as "42"; others use
            // 15 significant digits, so 0.1+0.2 prints as "0.3" and 1e20 as "1E+20".
            if (d == Math.Floor(d) && Math.Abs(d) < 1e15)
                return d.ToString("0", Culture);
            return d.ToString("G15", Culture);
        }

        /// <summary>Number from a value; text is parsed as a number, a percentage or a date. False for other text and errors.</summary>
        internal static bool TryToNumber(object v, out double d)
        {
            d = 0;
            switch (v)
            {
                // Empty counts as 0 and a logical as 1 or 0; errors and other objects fail.
                case null: return true;
                case double x: d = x; return true;
                case bool b: d = b ? 1 : 0; return true;
                case string s: return TryParseNumber(s, out d);
                default: return false;
            }
        }

        internal static bool TryParseNumber(string s, out double d)
        {
            d = 0;
            if (s == null) return false;
            s = s.Trim();
            if (s.Length == 0) return false;
            // A trailing % divides by 100, so " 50% " gives 0.5 after trimming.
            bool percent = s.EndsWith("%", StringComparison.Ordinal);
            string t = percent ? s.Substring(0, s.Length - 1) : s;
            // The culture's form, with thousands separators and currency symbols, is tried first,
            // then the invariant form, so text the culture rejects can still parse.
            if (double.TryParse(t, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowCurrencySymbol, Culture, out d)
                || double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                if (percent) d /= 100.0;
                return true;
            }
            DateTime dt;
            // Only text that is not a number and has no % is tried as a date, and it yields its
            // OLE number.
            if (!percent && DateTime.TryParse(s, Culture, DateTimeStyles.None, out dt))
            {
                d = dt.ToOADate();
                return true;
            }
            return false;
        }

        /// <summary>Compares two values as the worksheet's =, &lt; and &gt; do: numbers before text before logicals, text without case.</summary>
        internal static int Compare(object a, object b)
        {
            // An empty side takes the empty form of the other side's kind: "" against text, FALSE
            // against a logical, otherwise 0; two empties compare equal.
            if (a == null) a = b is string ? (object)string.Empty : b is bool ? (object)false : 0.0;
            if (b == null) b = a is string ? (object)string.Empty : a is bool ? (object)false : 0.0;
            int ra = Rank(a), rb = Rank(b);
            // Different kinds order by Rank, so any number comes before any text: 5 < "a".
            if (ra != rb) return ra.CompareTo(rb);
            if (a is double x && b is double y) return x.CompareTo(y);
            if (a is bool p && b is bool q) return p.CompareTo(q);
            // Text of the same kind, and errors or other objects, compare as text ignoring case.
            return string.Compare(ToText(a), ToText(b), true, Culture);
        }

        private static int Rank(object v) => v is double ? 0 : v is string ? 1 : v is bool ? 2 : 3;
    }
}
