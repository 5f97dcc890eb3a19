/*
 * Decides whether a cell passes a top or bottom N filter by finding a threshold among the column's
 * numbers and comparing the cell's number with it.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A filter that shows the top or bottom N (or N percent) of the column's numbers.</summary>
    public class Top10Filter : Filter
    {
        public Top10Filter(bool topOrder, int value, bool filterByPercent)
        {
            TopOrder = topOrder;
            Value = value;
            FilterByPercent = filterByPercent;
        }

        public bool TopOrder { get; set; }

        public int Value { get; set; }

        public bool FilterByPercent { get; set; }

        /// <summary>The threshold the last filtering used.</summary>
        public double FilterValue { get; private set; }

        internal override bool IsMatch(Worksheet sheet, int row, int column, AutoFilterColumn columnFilters)
        {
            if (!(ValueOf(sheet, row, column) is double d)) return false;
            var nums = columnFilters.Numbers();
            if (nums.Count == 0) return false;
            // Percent mode floors the share but keeps at least 1 (7 numbers at 30 percent gives
            // floor(2.1) = 2); the count is then clamped to the numbers there are.
            int n = FilterByPercent ? Math.Max(1, (int)Math.Floor(nums.Count * Value / 100.0)) : Value;
            n = Math.Max(1, Math.Min(n, nums.Count));
            // Top takes the element N from the end and bottom the Nth from the start; values equal
            // to the threshold also pass, so ties can show more than N rows.
            FilterValue = TopOrder ? nums[nums.Count - n] : nums[n - 1];
            return TopOrder ? d >= FilterValue : d <= FilterValue;
        }
    }
}
