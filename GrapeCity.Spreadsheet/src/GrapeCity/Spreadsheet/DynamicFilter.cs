/*
 * Decides whether a cell passes a filter that depends on the data or on today's date. Cells whose
 * value is not a number never match. Average types compare the cell with the mean of the column's
 * numbers, and month and quarter types test only the date's month. Every other type asks Period
 * for a date range around today. The mean or range used is kept in two fields, so GetValue and
 * GetMaxValue report the last cell checked.
 */
using System;
using System.Globalization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A filter that moves with time or the data: above/below average, today, this month, a quarter, a month...</summary>
    public class DynamicFilter : Filter
    {
        /// <summary>
        /// These hold the mean, or the range as OLE Automation dates. A non-number cell does not
        /// change them, and neither does a month or quarter type.
        /// </summary>
        private double value, maxValue;

        public DynamicFilter(DynamicFilterType type)
        {
            Type = type;
        }

        public DynamicFilterType Type { get; set; }

        /// <summary>The average (for above/below average) or the first day of the period the last filtering used.</summary>
        public double GetValue() => value;

        /// <summary>The day after the period the last filtering used.</summary>
        public double GetMaxValue() => maxValue;

        internal override bool IsMatch(Worksheet sheet, int row, int column, AutoFilterColumn columnFilters)
        {
            if (!(ValueOf(sheet, row, column) is double d)) return false;
            if (Type == DynamicFilterType.AboveAverage || Type == DynamicFilterType.BelowAverage)
            {
                // The mean is worked out again for each cell tested, and it is 0 when the column
                // has no numbers. The comparisons are strict, so a value equal to the mean passes
                // neither AboveAverage nor BelowAverage.
                var nums = columnFilters.Numbers();
                double sum = 0;
                foreach (var x in nums) sum += x;
                value = nums.Count == 0 ? 0 : sum / nums.Count;
                return Type == DynamicFilterType.AboveAverage ? d > value : d < value;
            }
            DateTime date;
            // A number outside the range FromOADate accepts throws ArgumentException and just
            // fails to match.
            try { date = DateTime.FromOADate(d); } catch (ArgumentException) { return false; }
            var name = Type.ToString();
            // The choice goes by the enum member's name: an M or Q followed by digits means a
            // fixed month or quarter of any year. For May, (5 - 1) / 3 + 1 = 2, so May falls in
            // quarter 2.
            if (name.Length >= 2 && (name[0] == 'M' || name[0] == 'Q') && char.IsDigit(name[1]))
            {
                int k = int.Parse(name.Substring(1), CultureInfo.InvariantCulture);
                return name[0] == 'M' ? date.Month == k : (date.Month - 1) / 3 + 1 == k;
            }
            Period(DateTime.Today, out DateTime from, out DateTime to);
            value = from.ToOADate();
            maxValue = to.ToOADate();
            // The range includes its start and excludes its end, so a date with a time on the last
            // day of the range still matches.
            return date >= from && date < to;
        }

        private void Period(DateTime today, out DateTime from, out DateTime to)
        {
            // DayOfWeek counts Sunday as 0, so weeks start on Sunday: on a Wednesday dow is 3, and
            // week is the Sunday three days back. For August, quarter starts in month (8 - 1) / 3
            // * 3 + 1 = 7, which is July 1.
            int dow = (int)today.DayOfWeek;
            var week = today.AddDays(-dow);
            var month = new DateTime(today.Year, today.Month, 1);
            var quarter = new DateTime(today.Year, (today.Month - 1) / 3 * 3 + 1, 1);
            var year = new DateTime(today.Year, 1, 1);
            switch (Type)
            {
                case DynamicFilterType.Today: from = today; to = today.AddDays(1); break;
                case DynamicFilterType.Yesterday: from = today.AddDays(-1); to = today; break;
                case DynamicFilterType.Tomorrow: from = today.AddDays(1); to = today.AddDays(2); break;
                case DynamicFilterType.ThisWeek: from = week; to = week.AddDays(7); break;
                case DynamicFilterType.LastWeek: from = week.AddDays(-7); to = week; break;
                case DynamicFilterType.NextWeek: from = week.AddDays(7); to = week.AddDays(14); break;
                case DynamicFilterType.ThisMonth: from = month; to = month.AddMonths(1); break;
                case DynamicFilterType.LastMonth: from = month.AddMonths(-1); to = month; break;
                case DynamicFilterType.NextMonth: from = month.AddMonths(1); to = month.AddMonths(2); break;
                case DynamicFilterType.ThisQuarter: from = quarter; to = quarter.AddMonths(3); break;
                case DynamicFilterType.LastQuarter: from = quarter.AddMonths(-3); to = quarter; break;
                case DynamicFilterType.NextQuarter: from = quarter.AddMonths(3); to = quarter.AddMonths(6); break;
                case DynamicFilterType.ThisYear: from = year; to = year.AddYears(1); break;
                case DynamicFilterType.LastYear: from = year.AddYears(-1); to = year; break;
                case DynamicFilterType.NextYear: from = year.AddYears(1); to = year.AddYears(2); break;
                // Any other type runs from January 1 up to the start of tomorrow.
                default: from = year; to = today.AddDays(1); break;
            }
        }
    }
}
