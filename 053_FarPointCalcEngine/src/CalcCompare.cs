/*
 * Compare fills an empty side from the other side's type, ranks both values by kind, and compares
 * contents only within one kind; AreEqual just tests for 0.
 */
using System;
using System.Globalization;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Orders values as the comparison operators and the lookup functions do: numbers before text
    /// before logical values (FALSE before TRUE), text without regard to case. An empty cell
    /// compares as 0, "" or FALSE, whichever the other side is.
    /// </summary>
    internal static class CalcCompare
    {
        /// <summary>
        /// Rank 0 covers numbers and any other unlisted type, and errors rank 3, so they sort after
        /// TRUE.
        /// </summary>
        private static int Kind(object value)
        {
            if (value is string)
            {
                return 1;
            }
            if (value is bool)
            {
                return 2;
            }
            if (value is CalcError)
            {
                return 3;
            }
            return 0;
        }

        private static object Normalize(object value, object other)
        {
            if (value != null && !(value is CalcMissingArgument))
            {
                return value;
            }
            if (other is string)
            {
                return string.Empty;
            }
            if (other is bool)
            {
                return false;
            }
            return 0.0;
        }

        internal static int Compare(object a, object b)
        {
            a = Normalize(a, b);
            // b is filled from the already filled a, so two empty values both become 0.0 and
            // compare equal.
            b = Normalize(b, a);
            int ka = Kind(a);
            int kb = Kind(b);
            if (ka != kb)
            {
                // Different kinds order by rank alone, so 5 against "1" gives -1 without reading
                // the text.
                return ka < kb ? -1 : 1;
            }
            switch (ka)
            {
                case 0:
                    double x = CalcConvert.ToDouble(a);
                    double y = CalcConvert.ToDouble(b);
                    return x.CompareTo(y);
                case 1:
                    return string.Compare((string)a, (string)b, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
                case 2:
                    return ((bool)a).CompareTo((bool)b);
                default:
                    // Errors order by their ERROR.TYPE number, so #NULL! comes first.
                    return ((CalcError)a).TypeNumber.CompareTo(((CalcError)b).TypeNumber);
            }
        }

        internal static bool AreEqual(object a, object b)
        {
            return Compare(a, b) == 0;
        }
    }
}
