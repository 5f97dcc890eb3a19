/*
 * Works out data bars for conditional formatting. The constructor sets the low and high thresholds
 * to automatic and fills in the default look. Execute takes a numeric cell, resolves both
 * thresholds against the numbers of the rule's range, and writes three things to the result: the
 * bar length as a fraction of the cell width, the axis position, and the rule itself. Cells whose
 * value is not a number, and ranges with no numbers, get no bar.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A rule that draws a bar in each cell, as long as the value is within the range's lowest to highest threshold.</summary>
    public class DatabarCfRule : CfRule
    {
        public DatabarCfRule()
        {
            // Threshold 0 is the low end of the scale and threshold 1 the high end; Execute reads
            // them back through GetValue(0) and GetValue(1).
            SetValue(0, CfValue.AutoMin);
            SetValue(1, CfValue.AutoMax);
            FillColor = Color.FromArgb(0x63, 0x8E, 0xC6);
            ShowValue = true;
            Gradient = true;
            MaxLength = 100;
        }

        public Color FillColor { get; set; }

        public Color BorderColor { get; set; }

        public Color NegativeFillColor { get; set; } = Color.FromArgb(255, 0, 0);

        public Color NegativeBorderColor { get; set; } = Color.FromArgb(255, 0, 0);

        public Color AxisColor { get; set; } = Color.FromArgb(0, 0, 0);

        public bool UseNegativeFillColor { get; set; } = true;

        public bool UseNegativeBorderColor { get; set; } = true;

        public bool ShowBorder { get; set; }

        public bool ShowValue { get; set; }

        public bool Gradient { get; set; }

        /// <summary>The shortest and longest bar, in percent of the cell width.</summary>
        public int MinLength { get; set; }

        public int MaxLength { get; set; }

        public DatabarAxisPosition AxisPosition { get; set; }

        public DatabarDirection Direction { get; set; }

        internal override bool Execute(Worksheet sheet, int row, int column, ref CfExecutedResult result)
        {
            if (!(CellValue.Normalize(sheet.GetValue(row, column)) is double d)) return false;
            var nums = RangeNumbers(sheet);
            if (nums.Length == 0) return false;
            // Each threshold is resolved with the first and last entries of the range's numbers,
            // plus the whole list.
            double lo = GetValue(0).Resolve(sheet, row, column, nums[0], nums[nums.Length - 1], nums);
            double hi = GetValue(1).Resolve(sheet, row, column, nums[0], nums[nums.Length - 1], nums);
            double minLen = MinLength / 100.0, maxLen = MaxLength / 100.0;
            double axis = 0;
            // An axis is drawn only when the thresholds straddle zero. For example, lo = -20 and
            // hi = 80 put the axis at 20 / 100 = 0.2 of the width, and Middle fixes it at 0.5.
            if (lo < 0 && hi > 0 && AxisPosition != DatabarAxisPosition.None)
                axis = AxisPosition == DatabarAxisPosition.Middle ? 0.5 : -lo / (hi - lo);
            double len;
            // With an axis, a value of 40 gives 40 / 80 * 0.8 = 0.4 and a value of -10 gives -10 /
            // -20 * 0.2 = 0.1, with no use of MinLength or MaxLength. Otherwise the value is
            // clamped into lo..hi and scaled between them, so lo = 0, hi = 100 and d = 25 with
            // lengths 0..100 give 0.25. A range where hi <= lo shows full-length bars.
            if (hi <= lo) len = maxLen;
            else if (axis > 0)
                len = d >= 0 ? Math.Min(d, hi) / hi * (1 - axis) : Math.Max(d, lo) / lo * axis;
            else
                len = minLen + (Math.Max(lo, Math.Min(hi, d)) - lo) / (hi - lo) * (maxLen - minLen);
            result.DataBarLength = len;
            result.DatabarAxisPosition = axis;
            result.DatabarRule = this;
            return true;
        }
    }
}
