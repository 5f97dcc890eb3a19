/*
 * Keep decides which items of a pivot field pass a filter, choosing a branch by filter type.
 * Caption types compare the items' text. Top and bottom types rank the items' totals. Manual types
 * compare those totals with one or two numbers. Every other type tests the items as dates. Totals
 * are read through Total, operands are coerced by Text and Number, and each call returns a new
 * set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    /// <summary>Which items of a field a label, value or date filter keeps.</summary>
    internal static class PivotFilterRules
    {
        /// <summary>
        /// items are the field's values, and totals maps an item to its total. value2 serves only
        /// as the second bound, and wholeDays only affects date tests.
        /// </summary>
        public static HashSet<object> Keep(PivotFilterType type, List<object> items, Dictionary<object, double> totals, object value1, object value2, bool wholeDays)
        {
            var keep = new HashSet<object>(KeyComparer.Instance);
            // This range test relies on the caption types lying contiguously in the enum from
            // CaptionEqual to CaptionDoesNotBetween. The manual range below relies on the same
            // ordering.
            if (type >= PivotFilterType.CaptionEqual && type <= PivotFilterType.CaptionDoesNotBetween)
            {
                foreach (var v in items) if (Caption(type, Text(v), Text(value1), Text(value2))) keep.Add(v);
                return keep;
            }
            if (type == PivotFilterType.TopCount || type == PivotFilterType.BottomCount || type == PivotFilterType.TopPercent
                || type == PivotFilterType.BottomPercent || type == PivotFilterType.TopSum || type == PivotFilterType.BottomSum)
            {
                bool top = type == PivotFilterType.TopCount || type == PivotFilterType.TopPercent || type == PivotFilterType.TopSum;
                // Items are sorted ascending and then reversed for top filters. OrderBy is stable,
                // so equal totals keep list order for bottom filters and reverse order for top
                // filters, which decides which tie gets cut.
                var ordered = items.OrderBy(v => Total(totals, v)).ToList();
                if (top) ordered.Reverse();
                double n = Number(value1);
                double all = items.Sum(v => Total(totals, v));
                double running = 0;
                int count = 0;
                foreach (var v in ordered)
                {
                    // The test runs before an item is added, so the last item taken may overshoot.
                    // TopSum with n 100 over totals 60, 50, 30 takes 60 (0 < 100) and 50 (60 <
                    // 100), then stops at 110. TopPercent with n 50 gets the bound 140 * 50 / 100
                    // = 70 and takes the same two. TopCount with n 2.5 takes three items.
                    bool take = type == PivotFilterType.TopCount || type == PivotFilterType.BottomCount ? count < n
                        : type == PivotFilterType.TopPercent || type == PivotFilterType.BottomPercent ? running < all * n / 100
                        : running < n;
                    if (!take) break;
                    keep.Add(v);
                    running += Total(totals, v);
                    count++;
                }
                return keep;
            }
            if (type >= PivotFilterType.ManualEqual && type <= PivotFilterType.ManualDoesNotBetween)
            {
                double a = Number(value1), b = Number(value2);
                // The between bounds are swapped by Math.Min and Math.Max, so 10 and 5 match the
                // same items as 5 and 10. An item with no total compares as 0.
                foreach (var v in items) if (Compare(type, Total(totals, v), a, b)) keep.Add(v);
                return keep;
            }
            // Date filters: the items whose dates fall in the period.
            var today = DateTime.Today;
            // today is read once, so every item is measured against the same day.
            foreach (var v in items)
            {
                // Only DateTime items, or positive doubles below 2958466 read as OLE Automation
                // dates, are tested. Text and null items are never kept by a date filter.
                DateTime? d = v is DateTime dt ? dt : v is double n && n > 0 && n < 2958466 ? DateTime.FromOADate(n) : (DateTime?)null;
                if (d.HasValue && InPeriod(type, d.Value, today, value1, value2, wholeDays)) keep.Add(v);
            }
            return keep;
        }

        /// <summary>
        /// A null item is looked up under string.Empty because a Dictionary key cannot be null. A
        /// missing key gives 0.
        /// </summary>
        private static double Total(Dictionary<object, double> totals, object v) => totals.TryGetValue(v ?? string.Empty, out double d) ? d : 0;

        private static string Text(object v) => v == null ? string.Empty : Convert.ToString(v, CultureInfo.CurrentCulture);

        /// <summary>
        /// A double passes through unchanged. Anything else is parsed as current-culture text, and
        /// null or unparseable input gives 0.
        /// </summary>
        private static double Number(object v) => v is double d ? d : double.TryParse(Text(v), NumberStyles.Float, CultureInfo.CurrentCulture, out double x) ? x : 0;

        private static bool Caption(PivotFilterType type, string s, string a, string b)
        {
            var cmp = StringComparison.CurrentCultureIgnoreCase;
            // c is computed for every type but used only by the equality, ordering and between
            // cases. All comparisons ignore case under the current culture.
            int c = string.Compare(s, a, cmp);
            switch (type)
            {
                case PivotFilterType.CaptionBeginsWith: return s.StartsWith(a, cmp);
                case PivotFilterType.CaptionDoesNotBeginWith: return !s.StartsWith(a, cmp);
                case PivotFilterType.CaptionEndsWith: return s.EndsWith(a, cmp);
                case PivotFilterType.CaptionDoesNotEndWith: return !s.EndsWith(a, cmp);
                case PivotFilterType.CaptionContains: return s.IndexOf(a, cmp) >= 0;
                case PivotFilterType.CaptionDoesNotContain: return s.IndexOf(a, cmp) < 0;
                case PivotFilterType.CaptionEqual: return c == 0;
                case PivotFilterType.CaptionNotEqual: return c != 0;
                case PivotFilterType.CaptionGreaterThan: return c > 0;
                case PivotFilterType.CaptionGreaterThanOrEqual: return c >= 0;
                case PivotFilterType.CaptionLessThan: return c < 0;
                case PivotFilterType.CaptionLessThanOrEqual: return c <= 0;
                // Between is inclusive at both ends and takes a as the lower bound without
                // swapping, so an a above b matches nothing.
                case PivotFilterType.CaptionIsBetween: return c >= 0 && string.Compare(s, b, cmp) <= 0;
                case PivotFilterType.CaptionDoesNotBetween: return c < 0 || string.Compare(s, b, cmp) > 0;
                default: return true;
            }
        }

        private static bool Compare(PivotFilterType type, double x, double a, double b)
        {
            switch (type)
            {
                case PivotFilterType.ManualEqual: return x == a;
                case PivotFilterType.ManualNotEqual: return x != a;
                case PivotFilterType.ManualGreaterThan: return x > a;
                case PivotFilterType.ManualGreaterThanOrEqual: return x >= a;
                case PivotFilterType.ManualLessThan: return x < a;
                case PivotFilterType.ManualLessThanOrEqual: return x <= a;
                case PivotFilterType.ManualBetween: return x >= Math.Min(a, b) && x <= Math.Max(a, b);
                case PivotFilterType.ManualDoesNotBetween: return x < Math.Min(a, b) || x > Math.Max(a, b);
                default: return true;
            }
        }

        private static bool InPeriod(PivotFilterType type, DateTime d, DateTime today, object value1, object value2, bool wholeDays)
        {
            // Quarters are 0-based: month 5 gives (5 - 1) / 3 = 1.
            int Quarter(DateTime t) => (t.Month - 1) / 3;
            // DayOfWeek counts Sunday as 0, so weeks start on Sunday; a Wednesday (3) steps back
            // three days.
            DateTime WeekStart(DateTime t) => t.AddDays(-(int)t.DayOfWeek).Date;
            // A missing or non-date operand leaves a at DateTime.MinValue and b at
            // DateTime.MaxValue, an open bound.
            DateTime a = value1 is DateTime x ? x : value1 is double n ? DateTime.FromOADate(n) : DateTime.MinValue;
            DateTime b = value2 is DateTime y ? y : value2 is double m ? DateTime.FromOADate(m) : DateTime.MaxValue;
            // b is left as MaxValue rather than truncated, so an open upper bound stays above
            // every date.
            if (wholeDays) { d = d.Date; a = a.Date; b = b == DateTime.MaxValue ? b : b.Date; }
            switch (type)
            {
                case PivotFilterType.Today: return d.Date == today;
                case PivotFilterType.Yesterday: return d.Date == today.AddDays(-1);
                case PivotFilterType.Tomorrow: return d.Date == today.AddDays(1);
                case PivotFilterType.ThisWeek: return WeekStart(d) == WeekStart(today);
                case PivotFilterType.LastWeek: return WeekStart(d) == WeekStart(today).AddDays(-7);
                case PivotFilterType.NextWeek: return WeekStart(d) == WeekStart(today).AddDays(7);
                case PivotFilterType.ThisMonth: return d.Year == today.Year && d.Month == today.Month;
                case PivotFilterType.LastMonth: { var l = today.AddMonths(-1); return d.Year == l.Year && d.Month == l.Month; }
                case PivotFilterType.NextMonth: { var l = today.AddMonths(1); return d.Year == l.Year && d.Month == l.Month; }
                case PivotFilterType.ThisQuarter: return d.Year == today.Year && Quarter(d) == Quarter(today);
                // Stepping back three months carries the year too, so in January the last quarter
                // is the fourth quarter of the year before.
                case PivotFilterType.LastQuarter: { var l = today.AddMonths(-3); return d.Year == l.Year && Quarter(d) == Quarter(l); }
                case PivotFilterType.NextQuarter: { var l = today.AddMonths(3); return d.Year == l.Year && Quarter(d) == Quarter(l); }
                case PivotFilterType.ThisYear: return d.Year == today.Year;
                case PivotFilterType.LastYear: return d.Year == today.Year - 1;
                case PivotFilterType.NextYear: return d.Year == today.Year + 1;
                case PivotFilterType.YearToDate: return d.Year == today.Year && d.Date <= today;
                case PivotFilterType.Q1: return Quarter(d) == 0;
                case PivotFilterType.Q2: return Quarter(d) == 1;
                case PivotFilterType.Q3: return Quarter(d) == 2;
                case PivotFilterType.Q4: return Quarter(d) == 3;
                case PivotFilterType.ValueEqual: return d == a;
                case PivotFilterType.ValueNotEqual: return d != a;
                case PivotFilterType.ValueLessThan: return d < a;
                case PivotFilterType.ValueLessThanOrEqual: return d <= a;
                case PivotFilterType.ValueGreaterThan: return d > a;
                case PivotFilterType.ValueGreaterThanOrEqual: return d >= a;
                case PivotFilterType.ValueBetween: return d >= a && d <= b;
                case PivotFilterType.ValueNotBetween: return d < a || d > b;
                default:
                    string name = type.ToString();
                    // A type named M followed by a number keeps that month in any year; for
                    // example, M3 keeps month 3. Any other type keeps every dated item.
                    if (name.Length >= 2 && name[0] == 'M' && int.TryParse(name.Substring(1), out int month)) return d.Month == month;
                    return true;
            }
        }
    }
}
