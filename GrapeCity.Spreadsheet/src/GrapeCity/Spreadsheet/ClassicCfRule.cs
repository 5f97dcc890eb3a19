/*
 * Decides whether one cell meets a classic conditional-format rule and, if so, merges the rule's
 * differential format into the result being built. Execute calls Matches, which reads the cell's
 * normalized value and picks a test by RuleType. The test may be a value comparison, a formula
 * truth test, a text, blank or error test, a date period, an average, top/bottom N, or a count of
 * equal values over the rule's Ranges. Threshold supplies the rule's first or second value,
 * evaluating a formula at the tested cell, and CompareValues orders mixed values for the
 * comparisons.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A rule that formats matching cells: by comparing the value (between, greater...), by a formula, by text,
    /// blanks, errors, duplicates, above average or top/bottom N.
    /// </summary>
    public class ClassicCfRule : CfRule
    {
        /// <summary>
        /// Formatting is created here once and has no setter, so callers fill in this one
        /// DifferentialFormat rather than replacing it.
        /// </summary>
        public ClassicCfRule(ClassicCfRuleType ruleType)
        {
            RuleType = ruleType;
            Formatting = new DifferentialFormat();
        }

        public ClassicCfRuleType RuleType { get; set; }

        public Operator Operator { get; set; }

        public DifferentialFormat Formatting { get; }

        /// <summary>The text a ContainsText rule looks for.</summary>
        public string Text { get; set; }

        /// <summary>N of a Top10 rule (a percent when <see cref="Percent"/>).</summary>
        public int Rank { get; set; } = 10;

        public bool Percent { get; set; }

        public bool Bottom { get; set; }

        /// <summary>Below rather than above the average.</summary>
        public bool BelowAverage { get; set; }

        /// <summary>An average rule also matches values equal to its bound.</summary>
        public bool EqualsIncluded { get; set; }

        /// <summary>The standard deviations (0 to 3) an average rule's bound lies above (below) the average; 0 is the average.</summary>
        public int StdDev { get; set; }

        /// <summary>The dates a time period ("a date occurring") rule matches, relative to today.</summary>
        public Win.ConditionalFormatting.DateOperator DateOperator { get; set; }

        internal override bool Execute(Worksheet sheet, int row, int column, ref CfExecutedResult result)
        {
            // A cell that does not match returns false and leaves the result untouched.
            if (!Matches(sheet, row, column)) return false;
            var dxf = Formatting.StyleFormat;
            // The rules run by priority: a lower one only fills what a higher one left unset.
            result.Format.Merge(dxf, false);
            return true;
        }

        private bool Matches(Worksheet sheet, int row, int column)
        {
            // The value is normalized once and every case below tests that form; the duplicate
            // count normalizes each other cell the same way so that equal values compare equal.
            object v = CellValue.Normalize(sheet.GetValue(row, column));
            switch (RuleType)
            {
                case ClassicCfRuleType.CellValueCondition:
                case ClassicCfRuleType.CellHasValue:
                    return Compare(sheet, row, column, v);
                case ClassicCfRuleType.Expression:
                    // The formula is evaluated at this cell; only true or a nonzero number counts
                    // as a match, so text, errors and empty results do not.
                    return Truth(Threshold(sheet, row, column, 0));
                // A cell counts as blank when it is empty or holds only white space, e.g. a string
                // of two spaces.
                case ClassicCfRuleType.ContainsBlanks: return v == null || v is string s0 && s0.Trim().Length == 0;
                case ClassicCfRuleType.NotContainsBlanks: return !(v == null || v is string s1 && s1.Trim().Length == 0);
                case ClassicCfRuleType.ContainsErrors: return v is CalcError;
                case ClassicCfRuleType.NotContainsErrors: return !(v is CalcError);
                case ClassicCfRuleType.ContainsText:
                    // Text takes precedence; without it, the first threshold (a formula evaluated
                    // at this cell, or a constant) gives the text to look for, and the match
                    // ignores case.
                    return TextMatches(Convert.ToString(v) ?? string.Empty, Text ?? Convert.ToString(Threshold(sheet, row, column, 0)) ?? string.Empty);
                case ClassicCfRuleType.AboveAverage:
                    {
                        // Only numeric cells qualify; the bound is the mean plus or minus StdDev
                        // population standard deviations. With numbers 2, 4 and 6, the mean is 4,
                        // the squares sum to 8 and the deviation is sqrt(8/3) ≈ 1.633. With StdDev
                        // 1 the bound is 5.633, so 6 matches, and with BelowAverage the bound is
                        // 2.367, so 2 matches.
                        if (!(v is double d)) return false;
                        var nums = RangeNumbers(sheet);
                        if (nums.Length == 0) return false;
                        double sum = 0; foreach (var n in nums) sum += n;
                        double avg = sum / nums.Length, squares = 0;
                        foreach (var n in nums) squares += (n - avg) * (n - avg);
                        double bound = avg + (BelowAverage ? -StdDev : StdDev) * Math.Sqrt(squares / nums.Length);
                        return (EqualsIncluded && d == bound) || (BelowAverage ? d < bound : d > bound);
                    }
                case ClassicCfRuleType.TimePeriod:
                    // The serial is floored so that a time of day does not keep the cell from
                    // matching its day.
                    return v is double date && InPeriod(Math.Floor(date), DateTime.Today);
                case ClassicCfRuleType.Top10:
                    {
                        if (!(v is double d)) return false;
                        var nums = RangeNumbers(sheet);
                        // With Percent, N is that share of the count by integer division and at
                        // least 1: 7 numbers at 10 percent give 0, raised to 1. N is then capped
                        // at the count, so Rank 10 over 4 numbers selects all 4.
                        int n = Percent ? Math.Max(1, nums.Length * Rank / 100) : Rank;
                        if (n <= 0 || nums.Length == 0) return false;
                        n = Math.Min(n, nums.Length);
                        // The cell is compared with the entry at index n-1 (bottom) or n from the
                        // end (top), so a value tied with that entry also matches.
                        return Bottom ? d <= nums[n - 1] : d >= nums[nums.Length - n];
                    }
                case ClassicCfRuleType.DuplicateValues:
                case ClassicCfRuleType.UniqueValues:
                case ClassicCfRuleType.DuplicateOrUnique:
                    {
                        // The count includes the tested cell itself, so a count of 1 means the
                        // value is unique.
                        if (v == null) return false;
                        int count = 0;
                        foreach (var r in Ranges)
                        {
                            // Each range is clipped to the sheet's used bounds, so a whole-column
                            // range stops at the last used row and column.
                            sheet.GetUsedBounds(out int lr, out int lc);
                            for (int i = r.Row; i <= Math.Min(r.Row2, lr); i++)
                                for (int j = r.Column; j <= Math.Min(r.Column2, lc); j++)
                                    if (SameValue(CellValue.Normalize(sheet.GetValue(i, j)), v)) count++;
                        }
                        // UniqueValues, or any of these three kinds whose Operator is Unique,
                        // wants a count of exactly 1; otherwise two or more equal cells, with
                        // strings compared ignoring case, match.
                        bool unique = RuleType == ClassicCfRuleType.UniqueValues || Operator == Operator.Unique;
                        return unique ? count == 1 : count > 1;
                    }
                default:
                    return false;
            }
        }

        /// <summary>True when the date (a serial day) lies in the rule's period around <paramref name="today"/> (weeks from Sunday).</summary>
        private bool InPeriod(double day, DateTime today)
        {
            // week is the serial of the Sunday that starts this week, since DayOfWeek counts
            // Sunday as 0. On a Wednesday, for example, week = t - 3, and ThisWeek covers t - 3 up
            // to but not including t + 4.
            double t = today.ToOADate(), week = t - (int)today.DayOfWeek;
            int months = int.MinValue;
            // Serials outside the range DateTime.FromOADate accepts leave months at int.MinValue,
            // so no month operator matches them.
            if (day > -657435 && day < 2958466)
            {
                var date = DateTime.FromOADate(day);
                // months is the distance in calendar months: a December date seen from January of
                // the next year gives -12 + 12 - 1 = -1, which is a LastMonth match.
                months = (date.Year - today.Year) * 12 + date.Month - today.Month;
            }
            switch (DateOperator)
            {
                case Win.ConditionalFormatting.DateOperator.Yesterday: return day == t - 1;
                case Win.ConditionalFormatting.DateOperator.Today: return day == t;
                case Win.ConditionalFormatting.DateOperator.Tomorrow: return day == t + 1;
                // Last7Days includes today and the six days before it.
                case Win.ConditionalFormatting.DateOperator.Last7Days: return day > t - 7 && day <= t;
                case Win.ConditionalFormatting.DateOperator.LastWeek: return day >= week - 7 && day < week;
                case Win.ConditionalFormatting.DateOperator.ThisWeek: return day >= week && day < week + 7;
                case Win.ConditionalFormatting.DateOperator.NextWeek: return day >= week + 7 && day < week + 14;
                case Win.ConditionalFormatting.DateOperator.LastMonth: return months == -1;
                case Win.ConditionalFormatting.DateOperator.ThisMonth: return months == 0;
                // Any operator not listed above lands here and matches next month.
                default: return months == 1;
            }
        }

        private static bool SameValue(object a, object b)
        {
            // Strings are equal when they differ only in case; anything else uses object.Equals,
            // so the number 1 and true differ.
            if (a is string sa && b is string sb) return string.Equals(sa, sb, StringComparison.OrdinalIgnoreCase);
            return Equals(a, b);
        }

        private bool TextMatches(string text, string find)
        {
            switch (Operator)
            {
                case Operator.BeginsWith: return text.StartsWith(find, StringComparison.OrdinalIgnoreCase);
                case Operator.EndsWith: return text.EndsWith(find, StringComparison.OrdinalIgnoreCase);
                case Operator.DoesNotContain: return text.IndexOf(find, StringComparison.OrdinalIgnoreCase) < 0;
                // Contains, and any operator not listed above, looks for the text anywhere,
                // ignoring case.
                default: return text.IndexOf(find, StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        /// index 0 is the rule's first value and 1 its second (the upper bound of Between); a
        /// constant is returned as stored.
        /// </summary>
        private object Threshold(Worksheet sheet, int row, int column, int index)
        {
            var cv = GetValue(index);
            if (cv.Formula != null)
            {
                // Relative references of the formula are kept as offsets, so evaluating it at the cell moves them with it.
                return CellValue.Normalize(sheet.Workbook.FormulaEngine.Evaluate(cv.Formula, sheet, row, column));
            }
            return cv.GetValue();
        }

        private static bool Truth(object v)
        {
            if (v is bool b) return b;
            if (v is double d) return d != 0;
            return false;
        }

        private bool Compare(Worksheet sheet, int row, int column, object v)
        {
            // c1 orders the cell against the first threshold; an empty cell compares as 0 or as
            // empty text.
            object a = CellValue.Normalize(Threshold(sheet, row, column, 0));
            int c1 = CompareValues(v, a);
            switch (Operator)
            {
                case Operator.Between:
                case Operator.NotBetween:
                    {
                        object b = CellValue.Normalize(Threshold(sheet, row, column, 1));
                        int c2 = CompareValues(v, b);
                        // The bounds may come in either order: with a = 10 and b = 5, lowFirst is
                        // false and the test becomes 5 <= v <= 10.
                        bool lowFirst = CompareValues(a, b) <= 0;
                        bool inside = lowFirst ? c1 >= 0 && c2 <= 0 : c1 <= 0 && c2 >= 0;
                        return (Operator == Operator.Between) == inside;
                    }
                case Operator.EqualTo: return c1 == 0;
                case Operator.NotEqualTo: return c1 != 0;
                // An empty cell compares as 0 but never satisfies Greater or GreaterOrEqual, while
                // Less and LessOrEqual can still match it.
                case Operator.Greater: return c1 > 0 && v != null;
                case Operator.GreaterOrEqual: return c1 >= 0 && v != null;
                case Operator.Less: return c1 < 0;
                case Operator.LessOrEqual: return c1 <= 0;
                default: return false;
            }
        }

        /// <summary>Numbers before text before logicals, as the spreadsheet orders them; an empty cell counts as 0.</summary>
        internal static int CompareValues(object a, object b)
        {
            // A null takes the empty form of the other side, empty text against a string and 0
            // otherwise, so an empty cell sorts before 5 and equals "".
            if (a == null) a = b is string ? (object)string.Empty : 0.0;
            if (b == null) b = a is string ? (object)string.Empty : 0.0;
            int ra = Order(a), rb = Order(b);
            // Values of different kinds compare by rank alone: 1000 is less than "a", and "a" is
            // less than false. Other types rank last and compare as strings.
            if (ra != rb) return ra.CompareTo(rb);
            if (a is double da && b is double db) return da.CompareTo(db);
            if (a is bool ba && b is bool bb) return ba.CompareTo(bb);
            return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.OrdinalIgnoreCase);
        }

        private static int Order(object v) => v is double ? 0 : v is string ? 1 : v is bool ? 2 : 3;
    }
}
