/*
 * Orders and matches pivot item keys by one rule, so sorting, Distinct and hash sets agree. Group
 * keys come first, then numbers by value, then other values by their invariant text compared
 * ordinally, and null comes last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>Orders and matches pivot items: numbers first (by value), then text without case, empty last.</summary>
    internal sealed class KeyComparer : IComparer<object>, IEqualityComparer<object>
    {
        internal static readonly KeyComparer Instance = new KeyComparer();

        private static object Norm(object v)
        {
            v = GrapeCity.CalcEngine.CellValue.Normalize(v);
            // Upper-casing here makes "abc" and "ABC" compare equal and hash alike.
            return v is string s ? s.ToUpperInvariant() : v;
        }

        public int Compare(object x, object y)
        {
            // Groups come before the items left out of them.
            if (x is PivotGroupKey gx && y is PivotGroupKey gy) return gx.CompareTo(gy);
            if (x is PivotGroupKey) return -1;
            if (y is PivotGroupKey) return 1;
            x = Norm(x);
            y = Norm(y);
            // Null sorts after everything: Compare(null, 5.0) gives 1, Compare(5.0, null) gives
            // -1, and two nulls are equal.
            if (x == null || y == null) return x == null ? (y == null ? 0 : 1) : -1;
            if (x is double a && y is double b) return a.CompareTo(b);
            if (x is double) return -1;
            if (y is double) return 1;
            return string.CompareOrdinal(Convert.ToString(x, CultureInfo.InvariantCulture), Convert.ToString(y, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Equality goes through Compare, and GetHashCode uses the same normalization, so keys that
        /// compare equal land in one hash bucket.
        /// </summary>
        public new bool Equals(object x, object y) => Compare(x, y) == 0;

        public int GetHashCode(object obj)
        {
            var n = Norm(obj);
            return n == null ? 0 : n.GetHashCode();
        }
    }
}
