using System;
using System.Globalization;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The formula parts of a worksheet: formulas over blocks, array formulas, typed input, parsing and unparsing.</summary>
    public partial class Worksheet
    {
        /// <summary>Sets one value on every cell of a block.</summary>
        public void SetValue(int row, int column, int row2, int column2, object value)
        {
            for (int r = row; r <= row2; r++)
                for (int c = column; c <= column2; c++)
                    SetCellValue(r, c, value);
            Changed();
            WorkbookSet?.UIManager?.NotifyDataChanged(this, row, column, row2, column2, ActionCategory.Value);
        }

        /// <summary>Gives every cell of a block a formula written for its first cell (relative references move with each cell).</summary>
        public ActionResult<object> SetFormula(int row, int column, int row2, int column2, string formula)
        {
            if (string.IsNullOrEmpty(formula))
            {
                SetValue(row, column, row2, column2, null);
                return ActionResult<object>.Succeeded(null);
            }
            if (!Workbook.FormulaEngine.TryParse(formula, this, row, column, out var e))
                return ActionResult<object>.Failed(this, ActionCategory.Value, new Reference(row, column, row2, column2),
                    Localization.Localizer.Exceptions.GetLocalizedText("Formula.Invalid"), typeof(FormatException));
            SetExpression(row, column, row2, column2, e);
            return ActionResult<object>.Succeeded(null);
        }

        public void SetExpression(int row, int column, int row2, int column2, Expression expression)
        {
            for (int r = row; r <= row2; r++)
                for (int c = column; c <= column2; c++)
                    SetExpression(r, c, expression);
            WorkbookSet?.UIManager?.NotifyDataChanged(this, row, column, row2, column2, ActionCategory.Formula);
        }

        /// <summary>
        /// Puts an array formula over a block: the formula is computed once as an array and each cell shows its element
        /// (a single value fills every cell). The block then changes only as a whole.
        /// </summary>
        public ActionResult<object> SetFormulaArray(int row, int column, int row2, int column2, string formula, bool notify)
        {
            if (!Workbook.FormulaEngine.TryParse(formula, this, row, column, out var e))
                return ActionResult<object>.Failed(this, ActionCategory.Value, new Reference(row, column, row2, column2),
                    Localization.Localizer.Exceptions.GetLocalizedText("Formula.Invalid"), typeof(FormatException));
            var block = new Reference(row, column, row2, column2);
            for (int r = row; r <= row2; r++)
                for (int c = column; c <= column2; c++)
                {
                    var cell = Get(r, c);
                    cell.Value = null;
                    cell.Formula = r == row && c == column ? e : null;
                    cell.ComputedVersion = -1;
                    cell.Array = block;
                    cell.InArray = true;
                }
            Changed();
            if (notify) WorkbookSet?.UIManager?.NotifyDataChanged(this, row, column, row2, column2, ActionCategory.Formula);
            return ActionResult<object>.Succeeded(null);
        }

        /// <summary>The element of an array formula's result for the cell (row, column) of its block.</summary>
        private object ArrayElement(CellData cell, int row, int column)
        {
            var a = cell.Array;
            var anchor = Find(a.Row, a.Column);
            if (anchor?.Formula == null) return null;
            object result = Compute(anchor, a.Row, a.Column, true);
            if (result is object[,] arr)
            {
                int i = row - a.Row, j = column - a.Column;
                if (arr.GetLength(0) == 1 && arr.GetLength(1) > j) i = 0;
                if (arr.GetLength(1) == 1 && arr.GetLength(0) > i) j = 0;
                return i < arr.GetLength(0) && j < arr.GetLength(1) ? arr[i, j] : CalcError.NotAvailable;
            }
            return result;
        }

        /// <summary>The formula of a cell and whether it is part of an array formula (the array's formula then).</summary>
        public Expression GetExpression2(int row, int column, out bool isArrayFormula)
        {
            var c = Find(row, column);
            isArrayFormula = c != null && c.InArray;
            if (isArrayFormula) return Find(c.Array.Row, c.Array.Column)?.Formula;
            return c?.Formula;
        }

        /// <summary>The formula of a cell as text (A1 when <paramref name="a1"/>, else R1C1), whether it is an array formula and its block.</summary>
        public string GetFormula(int row, int column, out bool isArrayFormula, out RangeReference arrayRange, bool a1, out bool isSpilled)
        {
            var e = GetExpression2(row, column, out isArrayFormula);
            isSpilled = false;
            var c = Find(row, column);
            arrayRange = isArrayFormula ? new RangeReference(c.Array.Row, c.Array.Column, c.Array.Row2, c.Array.Column2) : RangeReference.Empty;
            if (e == null) return null;
            int ar = isArrayFormula ? c.Array.Row : row, ac = isArrayFormula ? c.Array.Column : column;
            return "=" + UnparseFormula(e, ar, ac, a1);
        }

        /// <summary>The formula of a cell as text (its array's formula for a cell of an array), with whether the cell is part of a spill range.</summary>
        public string GetFormula(int row, int column, out bool isDynamicArrayFormula, bool a1)
            => GetFormula(row, column, out _, out _, a1, out isDynamicArrayFormula);

        /// <summary>An expression as formula text for the cell (row, column).</summary>
        public string GetFormula(int row, int column, Expression expression, bool a1) => expression == null ? null : "=" + UnparseFormula(expression, row, column, a1);

        public bool IsArrayExpression(Expression expression)
        {
            foreach (var kv in cells)
                if (kv.Value.InArray && ReferenceEquals(kv.Value.Formula, expression)) return true;
            return false;
        }

        /// <summary>The block of the array formula (row, column) is in; the cell itself when none.</summary>
        public Reference GetDynamicArrayRange(int row, int column, bool includeAnchor, bool checkSpill)
        {
            var c = Find(row, column);
            return c != null && c.InArray ? c.Array : new Reference(row, column);
        }

        /// <summary>True for a cell of an array formula other than its first.</summary>
        public bool IsSpilledCell(int row, int column)
        {
            var c = Find(row, column);
            return c != null && c.InArray && (c.Array.Row != row || c.Array.Column != column);
        }

        /// <summary>Parses a formula ("=" optional) written for (row, column), in A1 when <paramref name="a1"/>, else R1C1; null when not valid.</summary>
        public Expression ParseFormula(string formula, int row, int column, bool a1) => ParseFormula(formula, row, column, (bool?)a1, false);

        /// <summary>Parses a formula written for (row, column) in the workbook's reference style; null when not valid.</summary>
        public Expression ParseFormula(string formula, int row, int column) => ParseFormula(formula, row, column, (bool?)null, false);

        public Expression ParseFormula(string formula, int row, int column, bool? a1, bool throwOnError)
        {
            var engine = Workbook.FormulaEngine;
            bool wasA1 = engine.IsA1Reference;
            if (a1.HasValue) engine.IsA1Reference = a1.Value;
            try
            {
                string text = formula != null && formula.StartsWith("=", StringComparison.Ordinal) ? formula : "=" + formula;
                if (throwOnError) return engine.Parse(text, this, row, column);
                return engine.TryParse(text, this, row, column, out var e) ? e : null;
            }
            finally
            {
                engine.IsA1Reference = wasA1;
            }
        }

        /// <summary>An expression as formula text (without "=") for the cell (row, column), in A1 when <paramref name="a1"/>, else R1C1.</summary>
        public string UnparseFormula(Expression expression, int row, int column, bool a1)
        {
            var engine = Workbook.FormulaEngine;
            bool wasA1 = engine.IsA1Reference;
            engine.IsA1Reference = a1;
            try { return engine.Unparse(expression, this, row, column); }
            finally { engine.IsA1Reference = wasA1; }
        }

        /// <summary>Evaluates an expression as if in the cell (row, column).</summary>
        public void Evaluate(int row, int column, Expression expression, out IValue value, bool asArray)
        {
            var v = new CellValue();
            v.SetValue(null, Workbook.FormulaEngine.Evaluate(expression, this, row, column));
            value = v;
        }

        /// <summary>
        /// The value typed text stands for in a cell: a number, percentage, date or time as the cell's number format reads
        /// it, TRUE/FALSE, an error, or the text itself (a leading apostrophe keeps it text).
        /// </summary>
        public object ParseInput(int row, int column, string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            if (text[0] == '\'') return text.Substring(1);
            var formatter = GetStyleFormat(row, column, true).GetFormatter(Workbook, WorkbookSet?.Culture);
            if (formatter.FormatCode == "@") return text;
            return formatter.ParseText(text);
        }
    }
}
