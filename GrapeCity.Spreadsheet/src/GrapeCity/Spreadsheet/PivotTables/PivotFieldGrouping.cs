using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// How a row or column field groups its items: numbers into ranges of an interval, dates by periods (years, quarters,
    /// months, days...), or chosen items under a group name. The table lays the field out by the groups.
    /// </summary>
    internal sealed class PivotFieldGrouping
    {
        private readonly double start, end, interval;
        private readonly PivotGroupPeriods[] periods;
        private readonly Dictionary<object, string> items;

        private PivotFieldGrouping(double start, double end, double interval, PivotGroupPeriods[] periods, Dictionary<object, string> items)
        {
            this.start = start;
            this.end = end;
            this.interval = interval <= 0 ? 1 : interval;
            this.periods = periods;
            this.items = items;
        }

        /// <summary>Numbers from <paramref name="start"/> to <paramref name="end"/> in ranges of <paramref name="interval"/> ("1-10", "11-20"...).</summary>
        public static PivotFieldGrouping Range(double start, double end, double interval) => new PivotFieldGrouping(start, end, interval, null, null);

        /// <summary>Dates (serials) from <paramref name="start"/> to <paramref name="end"/> by periods; days by <paramref name="days"/> when only days.</summary>
        public static PivotFieldGrouping Dates(double start, double end, double days, PivotGroupPeriods[] periods)
            => new PivotFieldGrouping(start, end, days, periods.Distinct().OrderByDescending(p => (int)p).ToArray(), null);

        /// <summary>The items named, each under its group.</summary>
        public static PivotFieldGrouping Items(Dictionary<object, string> groups) => new PivotFieldGrouping(0, 0, 1, null, groups);

        public bool IsItemGrouping => items != null;

        /// <summary>The groups of an item grouping (item to group name).</summary>
        public Dictionary<object, string> Groups => items;

        /// <summary>The group a source value falls in (the value itself when the grouping does not take it).</summary>
        public object Map(object value)
        {
            if (items != null)
                return value != null && items.TryGetValue(value, out var name) ? new PivotGroupKey(name, double.MinValue, Order(name)) : value;
            var v = GrapeCity.CalcEngine.CellValue.Normalize(value);
            if (!(v is double d)) return value;
            if (periods != null) return MapDate(d);
            if (d < start) return new PivotGroupKey("<" + Text(start), double.MinValue);
            if (d > end) return new PivotGroupKey(">" + Text(end), double.MaxValue);
            double lo = start + Math.Floor((d - start) / interval) * interval;
            bool integral = start == Math.Floor(start) && interval == Math.Floor(interval);
            double hi = integral ? lo + interval - 1 : lo + interval;
            return new PivotGroupKey(Text(lo) + "-" + Text(hi), lo);
        }

        private object MapDate(double serial)
        {
            var culture = CultureInfo.CurrentCulture;
            if (serial < Math.Floor(start)) return new PivotGroupKey("<" + Date(start).ToString("d", culture), double.MinValue);
            if (serial >= Math.Floor(end) + 1) return new PivotGroupKey(">" + Date(end).ToString("d", culture), double.MaxValue);
            var date = Date(serial);
            var parts = new List<string>();
            var order = new List<double>();
            foreach (var p in periods)
            {
                switch (p)
                {
                    case PivotGroupPeriods.Years: parts.Add(date.Year.ToString(culture)); order.Add(date.Year); break;
                    case PivotGroupPeriods.Quarters:
                        int q = (date.Month - 1) / 3 + 1;
                        parts.Add("Qtr" + q.ToString(culture)); order.Add(q); break;
                    case PivotGroupPeriods.Months: parts.Add(culture.DateTimeFormat.GetAbbreviatedMonthName(date.Month)); order.Add(date.Month); break;
                    case PivotGroupPeriods.Days:
                        if (periods.Length == 1)
                        {
                            // Only days: runs of the interval's days from the start date.
                            double first = Math.Floor(start) + Math.Floor((Math.Floor(serial) - Math.Floor(start)) / interval) * interval;
                            var from = Date(first);
                            string label = from.ToString("d-MMM", culture);
                            if (interval > 1) label += " - " + Date(first + interval - 1).ToString("d-MMM", culture);
                            parts.Add(label);
                            order.Add(first);
                        }
                        else
                        {
                            parts.Add(date.Day.ToString(culture));
                            order.Add(date.Day);
                        }
                        break;
                    case PivotGroupPeriods.Hours: parts.Add(date.ToString("h tt", culture)); order.Add(date.Hour); break;
                    case PivotGroupPeriods.Minutes: parts.Add(":" + date.Minute.ToString("00", culture)); order.Add(date.Minute); break;
                    default: parts.Add(":" + date.Second.ToString("00", culture)); order.Add(date.Second); break;
                }
            }
            return new PivotGroupKey(string.Join(" ", parts), order.ToArray());
        }

        private double Order(string name)
        {
            // Groups keep the order of their names' numbers ("Group1", "Group2"...), others after them.
            int i = name.Length;
            while (i > 0 && char.IsDigit(name[i - 1])) i--;
            return i < name.Length && double.TryParse(name.Substring(i), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : double.MaxValue;
        }

        private static DateTime Date(double serial) => GrapeCity.CalcEngine.CalcHelper.TryToDate(serial, false, true, out var d) ? d : DateTime.MinValue;

        private static string Text(double d) => d.ToString("G15", CultureInfo.CurrentCulture);
    }
}
