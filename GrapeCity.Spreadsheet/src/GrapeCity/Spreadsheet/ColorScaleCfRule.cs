using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A rule that fills each cell with a colour between two or three colours, by where its value lies between the
    /// rule's thresholds (lowest, [middle,] highest).
    /// </summary>
    public class ColorScaleCfRule : CfRule
    {
        private List<Color> colors = new List<Color>();

        /// <summary>
        /// A scale of <paramref name="valueCount"/> (2 or 3) thresholds: lowest to highest value (with the 50th
        /// percentile between for three), red-yellow-green for three colours, white-green for two... as Excel's defaults.
        /// </summary>
        public ColorScaleCfRule(int valueCount = 3)
        {
            if (valueCount == 2)
            {
                SetValue(0, CfValue.Min);
                SetValue(1, CfValue.Max);
                SetColor(0, Color.FromArgb(0xF8, 0x69, 0x6B));
                SetColor(1, Color.FromArgb(0x63, 0xBE, 0x7B));
            }
            else
            {
                SetValue(0, CfValue.Min);
                SetValue(1, CfValue.FromPercentile(50));
                SetValue(2, CfValue.Max);
                SetColor(0, Color.FromArgb(0xF8, 0x69, 0x6B));
                SetColor(1, Color.FromArgb(0xFF, 0xEB, 0x84));
                SetColor(2, Color.FromArgb(0x63, 0xBE, 0x7B));
            }
        }

        /// <summary>A copy of <paramref name="other"/> (thresholds and colours), not on a sheet.</summary>
        protected ColorScaleCfRule(ColorScaleCfRule other)
        {
            for (int i = 0; i < other.GetValuesCount(); i++) SetValue(i, other.GetValue(i));
            colors = new List<Color>(other.colors);
            StopIfTrue = other.StopIfTrue;
        }

        /// <summary>The number of thresholds (2 or 3).</summary>
        public int GetValuesLength() => GetValuesCount();

        /// <summary>The colour of the index-th threshold; empty when none.</summary>
        public Color GetColor(int index) => index >= 0 && index < colors.Count ? colors[index] : Color.Empty;

        public void SetColor(int index, Color color)
        {
            if (index < 0) return;
            while (colors.Count <= index) colors.Add(Color.Empty);
            colors[index] = color;
            GetWorksheet()?.Workbook?.Invalidate();
        }

        public override CfRule Clone()
        {
            var copy = (ColorScaleCfRule)base.Clone();
            copy.colors = new List<Color>(colors);
            return copy;
        }

        internal override bool Execute(Worksheet sheet, int row, int column, ref CfExecutedResult result)
        {
            if (!(CellValue.Normalize(sheet.GetValue(row, column)) is double d)) return false;
            var nums = RangeNumbers(sheet);
            int n = Math.Min(GetValuesCount(), colors.Count);
            if (nums.Length == 0 || n < 2) return false;
            var theme = sheet.Workbook?.Theme?.Colors;
            var points = new double[n];
            for (int i = 0; i < n; i++)
                points[i] = GetValue(i).Resolve(sheet, row, column, nums[0], nums[nums.Length - 1], nums);
            int argb;
            if (d <= points[0]) argb = colors[0].ToArgb(theme);
            else if (d >= points[n - 1]) argb = colors[n - 1].ToArgb(theme);
            else
            {
                int k = 0;
                while (k < n - 2 && d > points[k + 1]) k++;
                double span = points[k + 1] - points[k];
                double t = span <= 0 ? 1 : (d - points[k]) / span;
                argb = Blend(colors[k].ToArgb(theme), colors[k + 1].ToArgb(theme), t);
            }
            // A rule of higher priority that set the fill keeps it.
            if (result.Format.Fill.IsEmpty()) result.Format.Fill = new Fill(Color.FromArgb(argb | unchecked((int)0xFF000000)));
            return true;
        }

        private static int Blend(int a, int b, double t)
        {
            int Channel(int shift) => (int)Math.Round(((a >> shift) & 0xFF) + ((((b >> shift) & 0xFF) - ((a >> shift) & 0xFF)) * t));
            return (Channel(16) << 16) | (Channel(8) << 8) | Channel(0);
        }
    }
}
