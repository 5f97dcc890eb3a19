using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A threshold of a conditional format: a number, a percent or percentile of the range, the lowest or highest
    /// value, or a formula.
    /// </summary>
    [Serializable]
    public struct CfValue : IEquatable<CfValue>
    {
        private readonly object value;
        private readonly Expression formula;
        private readonly string formulaText;

        private CfValue(CfValueType type, object value, Expression formula, bool greaterThanOrEquals, string formulaText = null)
        {
            ValueType = type;
            this.value = value;
            this.formula = formula;
            GreaterThanOrEquals = greaterThanOrEquals;
            this.formulaText = formulaText;
        }

        public static readonly CfValue Undefined = default(CfValue);

        public static readonly CfValue Min = new CfValue(CfValueType.LowestValue, null, null, true);

        public static readonly CfValue Max = new CfValue(CfValueType.HighestValue, null, null, true);

        /// <summary>The lowest value, counting zero as the lowest when every value is positive (data bars).</summary>
        public static readonly CfValue AutoMin = new CfValue(CfValueType.AutoMin, null, null, true);

        public static readonly CfValue AutoMax = new CfValue(CfValueType.AutoMax, null, null, true);

        public static CfValue FromPrimitiveValue(double number, CfValueType type) => new CfValue(type, number, null, true);

        public static CfValue FromPrimitiveValue(string text) => new CfValue(CfValueType.Number, text, null, true);

        public static CfValue FromPercent(double percent) => new CfValue(CfValueType.Percent, percent, null, true);

        public static CfValue FromPercentile(double percentile) => new CfValue(CfValueType.Percentile, percentile, null, true);

        /// <summary>A value given by a formula ("=" optional), parsed by <paramref name="engine"/>.</summary>
        public static CfValue FromFormula(string formula, CfValueType type, FormulaEngine engine)
        {
            var expr = engine.Parse(formula.StartsWith("=", StringComparison.Ordinal) ? formula : "=" + formula);
            return new CfValue(type == CfValueType.None ? CfValueType.Formula : type, null, expr, true);
        }

        /// <summary>A value given by formula text not parsed yet (a rule not on a sheet); the host parses it when the rule is placed.</summary>
        public static CfValue FromFormulaText(string formula, CfValueType type)
            => new CfValue(type == CfValueType.None ? CfValueType.Formula : type, null, null, true, formula);

        /// <summary>The formula text of a value not parsed yet, or null.</summary>
        public string FormulaText => formulaText;

        public CfValueType ValueType { get; }

        /// <summary>True when a cell equal to the threshold passes it (&gt;=), false for &gt;.</summary>
        public bool GreaterThanOrEquals { get; }

        public CfValue WithGreaterThanOrEquals(bool value) => new CfValue(ValueType, this.value, formula, value, formulaText);

        public Expression Formula => formula;

        /// <summary>The value with another formula (its references moved).</summary>
        internal CfValue WithFormula(Expression formula) => new CfValue(ValueType, value, formula, GreaterThanOrEquals, formulaText);

        /// <summary>The constant of the threshold, or null for formulas and the range-given kinds.</summary>
        public IReadonlyPrimitiveValue Value => value == null ? null : new CellValue(value);

        /// <summary>The constant of the threshold (number or text), or its formula.</summary>
        public object GetValue() => (object)formula ?? formulaText ?? value;

        /// <summary>The value's formula as text (with "="), or null when it has none.</summary>
        public string GetFormula(FormulaEngine engine)
        {
            if (formula != null && engine != null) return "=" + engine.Unparse(formula, null, 0, 0);
            if (formulaText != null) return formulaText.StartsWith("=") ? formulaText : "=" + formulaText;
            return null;
        }

        /// <summary>The number the threshold stands for over a range whose numbers run from <paramref name="min"/> to <paramref name="max"/>.</summary>
        internal double Resolve(Worksheet sheet, int row, int column, double min, double max, double[] sorted)
        {
            switch (ValueType)
            {
                case CfValueType.LowestValue: return min;
                case CfValueType.HighestValue: return max;
                case CfValueType.AutoMin: return Math.Min(0, min);
                case CfValueType.AutoMax: return Math.Max(0, max);
                case CfValueType.Percent: return min + (max - min) * Number(sheet, row, column) / 100;
                case CfValueType.Percentile: return Percentile(sorted, Number(sheet, row, column) / 100);
                default: return Number(sheet, row, column);
            }
        }

        /// <summary>The number the value gives: its formula evaluated at the cell (row, column), or its constant.</summary>
        private double Number(Worksheet sheet, int row, int column)
        {
            if (formula != null)
            {
                var v = CellValue.Normalize(sheet.Workbook.FormulaEngine.Evaluate(formula, sheet, row, column));
                return v is double d ? d : 0;
            }
            return value is double n ? n : double.TryParse(Convert.ToString(value), out var p) ? p : 0;
        }

        private static double Percentile(double[] sorted, double k)
        {
            if (sorted == null || sorted.Length == 0) return 0;
            double pos = (sorted.Length - 1) * Math.Max(0, Math.Min(1, k));
            int lo = (int)Math.Floor(pos);
            int hi = Math.Min(lo + 1, sorted.Length - 1);
            return sorted[lo] + (sorted[hi] - sorted[lo]) * (pos - lo);
        }

        public bool Equals(CfValue other) => ValueType == other.ValueType && Equals(value, other.value) && ReferenceEquals(formula, other.formula) && formulaText == other.formulaText && GreaterThanOrEquals == other.GreaterThanOrEquals;

        public override bool Equals(object obj) => obj is CfValue v && Equals(v);

        public override int GetHashCode() => (int)ValueType ^ (value?.GetHashCode() ?? 0);
    }
}
