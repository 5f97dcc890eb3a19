using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A data validation of the spreadsheet's own kinds: whole numbers, decimals, dates, times and text lengths
    /// compared with one or two formulas, a list of values (written out or a range), or a formula that must be true.
    /// </summary>
    public class BuiltInDataValidation : DataValidation, IValidation
    {
        private readonly string[] listItems;

        public BuiltInDataValidation(DataValidations owner, DataValidationType type, DataValidationOperator op, string formula1, string formula2)
            : base(owner)
        {
            Type = type;
            Operator = op;
            Formula1 = formula1;
            Formula2 = formula2;
        }

        /// <summary>A list validation offering <paramref name="items"/>.</summary>
        public BuiltInDataValidation(DataValidations owner, string[] items)
            : this(owner, DataValidationType.List, DataValidationOperator.Between, items == null ? null : string.Join(",", items), null)
        {
            listItems = items;
        }

        public DataValidationType Type { get; set; }

        public DataValidationOperator Operator { get; set; }

        public string Formula1 { get; set; }

        public string Formula2 { get; set; }

        /// <summary>
        /// Formula1 (<paramref name="first"/>) or Formula2 as written for the cell (row, column): the formulas are written
        /// for the top-left cell of the rule, so their relative references move with the cell.
        /// </summary>
        public string GetFormula(bool first, int row, int column)
        {
            var f = first ? Formula1 : Formula2;
            var sheet = Owner?.Worksheet;
            if (sheet == null || string.IsNullOrEmpty(f) || (Type == DataValidationType.List && !f.StartsWith("=", StringComparison.Ordinal))) return f;
            var e = Parse(sheet, f, row, column);
            if (e == null) return f;
            return (f.StartsWith("=", StringComparison.Ordinal) ? "=" : string.Empty) + sheet.Workbook.FormulaEngine.Unparse(e, sheet, row, column);
        }

        /// <summary>
        /// Rewrites Formula1 and Formula2 through <paramref name="adjust"/> (their references moved with cells inserted or deleted)
        /// for the rule's top-left cell afterwards, (newRow, newColumn); a formula whose text stays the same is kept as written.
        /// </summary>
        internal void AdjustFormulas(Func<Expression, Expression> adjust, int newRow, int newColumn)
        {
            var sheet = Owner?.Worksheet;
            if (sheet == null) return;
            ArrayHelper.FindTopLeft(GetRangeRefs(), out int top, out int left);
            top = Math.Max(top, 0);
            left = Math.Max(left, 0);
            string Adjust(string f)
            {
                if (string.IsNullOrEmpty(f) || (Type == DataValidationType.List && !f.StartsWith("=", StringComparison.Ordinal))) return f;
                var e = Parse(sheet, f, top, left);
                if (e == null) return f;
                var engine = sheet.Workbook.FormulaEngine;
                string text = engine.Unparse(adjust(e), sheet, newRow, newColumn);
                if (text == engine.Unparse(e, sheet, top, left)) return f;
                return (f.StartsWith("=", StringComparison.Ordinal) ? "=" : string.Empty) + text;
            }
            Formula1 = Adjust(Formula1);
            Formula2 = Adjust(Formula2);
        }

        /// <summary>
        /// The formula read as written for the top-left cell of the rule (for the cell (row, column) while the rule
        /// covers none), or null when it does not parse.
        /// </summary>
        private Expression Parse(Worksheet sheet, string formula, int row, int column)
        {
            ArrayHelper.FindTopLeft(GetRangeRefs(), out int top, out int left);
            string text = formula.StartsWith("=", StringComparison.Ordinal) ? formula : "=" + formula;
            return sheet.Workbook.FormulaEngine.TryParse(text, sheet, top < 0 ? row : top, left < 0 ? column : left, out var e) ? e : null;
        }

        /// <summary>The value of a formula at the cell (row, column) (the formula's text when it does not parse).</summary>
        private object Evaluate(Worksheet sheet, string formula, int row, int column)
        {
            if (string.IsNullOrEmpty(formula)) return null;
            var e = Parse(sheet, formula, row, column);
            return e == null ? formula : sheet.Workbook.FormulaEngine.Evaluate(e, sheet, row, column);
        }

        private IEnumerable<object> ListValues(Worksheet sheet, int row, int column)
        {
            if (listItems != null) { foreach (var i in listItems) yield return i.Trim(); yield break; }
            if (string.IsNullOrEmpty(Formula1)) yield break;
            if (!Formula1.StartsWith("=", StringComparison.Ordinal))
            {
                foreach (var i in Formula1.Split(',')) yield return i.Trim();
                yield break;
            }
            var v = Evaluate(sheet, Formula1, row, column);
            if (v is object[,] block)
            {
                foreach (var x in block) if (x != null) yield return x;
            }
            else if (v != null) yield return v;
        }

        public override DataValidationSuggestionList GetSuggestionList(int row, int column)
        {
            if (Type != DataValidationType.List || Owner == null) return null;
            var items = new List<DataValidationSuggestionItem>();
            foreach (var v in ListValues(Owner.Worksheet, row, column))
                items.Add(new DataValidationSuggestionItem(Convert.ToString(v, CultureInfo.CurrentCulture), v));
            return new DataValidationSuggestionList(items);
        }

        protected override bool CheckValue(Worksheet sheet, int row, int column, object value)
        {
            value = CellValue.Normalize(value);
            if (value == null || (value is string s0 && s0.Length == 0)) return IgnoreBlank;
            bool ok;
            switch (Type)
            {
                case DataValidationType.AnyValue: ok = true; break;
                case DataValidationType.List:
                    ok = false;
                    foreach (var item in ListValues(sheet, row, column))
                        if (ClassicCfRule.CompareValues(CellValue.Normalize(item), value) == 0 || string.Equals(Convert.ToString(item, CultureInfo.CurrentCulture), Convert.ToString(value, CultureInfo.CurrentCulture), StringComparison.CurrentCultureIgnoreCase)) { ok = true; break; }
                    break;
                case DataValidationType.Custom:
                    {
                        var r = CellValue.Normalize(Evaluate(sheet, Formula1, row, column));
                        ok = r is bool b ? b : r is double d && d != 0;
                        break;
                    }
                case DataValidationType.TextLength:
                    ok = Compare(Convert.ToString(value, CultureInfo.CurrentCulture).Length, sheet, row, column);
                    break;
                default:
                    if (!(value is double n)) { ok = false; break; }
                    if (Type == DataValidationType.WholeNumber && n != Math.Floor(n)) { ok = false; break; }
                    ok = Compare(n, sheet, row, column);
                    break;
            }
            return ok;
        }

        private bool Compare(double n, Worksheet sheet, int row, int column)
        {
            double a = ToNumber(Evaluate(sheet, Formula1, row, column));
            double b = ToNumber(Evaluate(sheet, Formula2, row, column));
            switch (Operator)
            {
                case DataValidationOperator.Between: return n >= Math.Min(a, b) && n <= Math.Max(a, b);
                case DataValidationOperator.NotBetween: return n < Math.Min(a, b) || n > Math.Max(a, b);
                case DataValidationOperator.EqualTo: return n == a;
                case DataValidationOperator.NotEqualTo: return n != a;
                case DataValidationOperator.GreaterThan: return n > a;
                case DataValidationOperator.LessThan: return n < a;
                case DataValidationOperator.GreaterThanOrEqualTo: return n >= a;
                default: return n <= a;
            }
        }

        private static double ToNumber(object v)
        {
            v = CellValue.Normalize(v);
            if (v is double d) return d;
            if (v is string s && double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d)) return d;
            if (v is string t && DateTime.TryParse(t, CultureInfo.CurrentCulture, DateTimeStyles.None, out var dt)) return dt.ToOADate();
            return 0;
        }
    }
}
