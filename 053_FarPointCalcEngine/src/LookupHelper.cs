using System;
using System.Text.RegularExpressions;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// The search of MATCH, VLOOKUP, HLOOKUP and LOOKUP along one row or column of an array.
    /// </summary>
    internal static class LookupHelper
    {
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
            if (CalcConvert.IsNumber(value))
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Searches count values read by get(i). matchType 0 finds the first equal value (text
        /// without regard to case, with * and ? wildcards); 1 the last value not greater than the
        /// lookup value in an ascending list; -1 the last value not less than it in a descending
        /// list. Only values of the lookup value's kind (number, text, logical) are compared.
        /// Gives the index found, or -1.
        /// </summary>
        internal static int Find(object value, int count, Func<int, object> get, int matchType)
        {
            value = CalcHelper.Scalar(value);
            if (value == null)
            {
                value = 0.0;
            }
            int kind = Kind(value);
            if (matchType == 0)
            {
                Regex pattern = null;
                string text = value as string;
                if (text != null && text.IndexOfAny(new char[] { '*', '?', '~' }) >= 0)
                {
                    pattern = new Regex("^" + Criteria.WildcardToRegex(text) + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }
                for (int i = 0; i < count; i++)
                {
                    object v = get(i);
                    if (Kind(v) != kind)
                    {
                        continue;
                    }
                    if (pattern != null ? pattern.IsMatch((string)v) : CalcCompare.AreEqual(v, value))
                    {
                        return i;
                    }
                }
                return -1;
            }
            int found = -1;
            for (int i = 0; i < count; i++)
            {
                object v = get(i);
                if (Kind(v) != kind)
                {
                    continue;
                }
                int c = CalcCompare.Compare(v, value);
                if (matchType > 0 ? c <= 0 : c >= 0)
                {
                    found = i;
                    if (c == 0)
                    {
                        // A run of equal values gives its last position, as a sorted search does.
                        continue;
                    }
                }
                else
                {
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// VLOOKUP (vertical) and HLOOKUP: finds the value in the first column (row) of the table
        /// and gives the value of the index-th column (row) on that line.
        /// </summary>
        internal static object TableLookup(object[] args, bool vertical)
        {
            if (args[0] is CalcError)
            {
                return args[0];
            }
            CalcArray table = CalcHelper.ToArray(args[1]);
            double index;
            CalcError error = CalcHelper.TryNumber(args[2], out index);
            bool approximate = true;
            if (error == null && CalcHelper.IsGiven(args, 3))
            {
                error = CalcHelper.TryBool(args[3], out approximate);
            }
            if (error != null)
            {
                return error;
            }
            int line = (int)index;
            if (line < 1)
            {
                return CalcError.Value;
            }
            if (line > (vertical ? table.ColumnCount : table.RowCount))
            {
                return CalcError.Reference;
            }
            int count = vertical ? table.RowCount : table.ColumnCount;
            int found = Find(args[0], count, i => vertical ? table.GetValue(i, 0) : table.GetValue(0, i), approximate ? 1 : 0);
            if (found < 0)
            {
                return CalcError.NotAvailable;
            }
            return vertical ? table.GetValue(found, line - 1) : table.GetValue(line - 1, found);
        }
    }
}
