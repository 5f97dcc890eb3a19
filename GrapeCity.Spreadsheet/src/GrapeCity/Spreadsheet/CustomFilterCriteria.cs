/*
 * Holds one comparison of a custom filter and tests cell values against it: the constructors keep
 * text, a number, or a date as its OLE Automation number, and IsMatch compares a cell value by the
 * operator, matching text with wildcards for equal and not equal.
 */
using System;
using System.Globalization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>One comparison of a custom filter: an operator and a value (text may hold * and ? wildcards).</summary>
    [Serializable]
    public struct CustomFilterCriteria
    {
        private readonly object value;

        public CustomFilterCriteria(CustomFilterOperator op, string value)
        {
            Operator = op;
            this.value = value;
        }

        public CustomFilterCriteria(CustomFilterOperator op, double value)
        {
            Operator = op;
            this.value = value;
        }

        public CustomFilterCriteria(CustomFilterOperator op, DateTime value)
        {
            Operator = op;
            // A date is kept as its OLE Automation day number, so it is compared like any double.
            this.value = value.ToOADate();
        }

        public static readonly CustomFilterCriteria None = default(CustomFilterCriteria);

        public CustomFilterOperator Operator { get; }

        public IReadonlyPrimitiveValue Value => new CellValue(value);

        /// <summary>True when the value is text with a * or ? wildcard.</summary>
        public bool GetStringContainWildcard() => value is string s && (s.IndexOf('*') >= 0 || s.IndexOf('?') >= 0);

        internal bool IsMatch(object cell)
        {
            if (Operator == CustomFilterOperator.None) return true;
            object criterion = value;
            // Text that parses as a number in the current culture, such as "12.5", is compared as
            // that number and so never reaches the wildcard branch.
            if (criterion is string cs && double.TryParse(cs, NumberStyles.Any, CultureInfo.CurrentCulture, out double n)) criterion = n;
            if (criterion is string text && (Operator == CustomFilterOperator.Equal || Operator == CustomFilterOperator.NotEqual))
            {
                if (text == " ")
                {
                    // " " stands for blank: (does not) equal an empty cell.
                    bool blank = cell == null || (cell is string t && t.Length == 0);
                    return Operator == CustomFilterOperator.Equal ? blank : !blank;
                }
                bool eq = WildcardMatcher.IsMatch(Convert.ToString(cell, CultureInfo.CurrentCulture) ?? string.Empty, text);
                return Operator == CustomFilterOperator.Equal ? eq : !eq;
            }
            // Past the text-equality branch, an empty cell passes only NotEqual.
            if (cell == null) return Operator == CustomFilterOperator.NotEqual;
            int cmp = ClassicCfRule.CompareValues(cell, criterion);
            // A number is never ordered against text: when exactly one side is a double only
            // NotEqual passes, so the cell "abc" against GreaterThan 5 fails.
            if ((cell is double) != (criterion is double)) return Operator == CustomFilterOperator.NotEqual;
            switch (Operator)
            {
                case CustomFilterOperator.Equal: return cmp == 0;
                case CustomFilterOperator.NotEqual: return cmp != 0;
                case CustomFilterOperator.GreaterThan: return cmp > 0;
                case CustomFilterOperator.GreaterThanOrEqual: return cmp >= 0;
                case CustomFilterOperator.LessThan: return cmp < 0;
                // The default arm is LessThanOrEqual, the one operator left.
                default: return cmp <= 0;
            }
        }
    }
}
