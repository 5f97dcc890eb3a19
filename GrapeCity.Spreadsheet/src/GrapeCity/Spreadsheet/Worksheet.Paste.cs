using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>What the grid asks of a sheet around a paste: the formulas of the pasted block, tables renamed in them, the active rich value.</summary>
    public partial class Worksheet
    {
        /// <summary>
        /// The cells holding formulas inside the block (row, column) of <paramref name="rowCount"/> x <paramref name="columnCount"/>;
        /// a negative row or column (or count) takes whole columns or rows.
        /// </summary>
        internal IEnumerable<(int row, int column, Expression formula)> FormulaCellsIn(int row, int column, int rowCount, int columnCount)
        {
            int r2 = row < 0 || rowCount < 0 ? int.MaxValue : row + rowCount - 1;
            int c2 = column < 0 || columnCount < 0 ? int.MaxValue : column + columnCount - 1;
            int r1 = Math.Max(0, row), c1 = Math.Max(0, column);
            return DataCells().Where(x => x.d.Formula != null && x.r >= r1 && x.r <= r2 && x.c >= c1 && x.c <= c2)
                .Select(x => (x.r, x.c, x.d.Formula)).ToList();
        }

        /// <summary>
        /// After a paste that made copies of tables (<paramref name="tables"/>: the name of each source table and the table made from
        /// it), the formulas of the pasted block name the copies instead of the sources in their structured references (Name[...]).
        /// </summary>
        public void RetargetStructuredReferenceExpressionInRange(int row, int column, int rowCount, int columnCount, Dictionary<string, Table> tables)
        {
            if (tables == null || tables.Count == 0) return;
            foreach (var cell in FormulaCellsIn(row, column, rowCount, columnCount))
            {
                string formula = GetFormula(cell.row, cell.column);
                string retargeted = RenameTables(formula, tables);
                if (!string.Equals(formula, retargeted, StringComparison.Ordinal))
                    SetFormula(cell.row, cell.column, retargeted);
            }
        }

        // Each table name standing as a word right before '[' outside string literals is replaced by the name of its copy.
        private static string RenameTables(string formula, Dictionary<string, Table> tables)
        {
            if (formula == null || formula.IndexOf('[') < 0) return formula;
            var sb = new StringBuilder(formula.Length);
            int i = 0;
            while (i < formula.Length)
            {
                char ch = formula[i];
                if (ch == '"')
                {
                    int end = formula.IndexOf('"', i + 1);
                    while (end >= 0 && end + 1 < formula.Length && formula[end + 1] == '"') end = formula.IndexOf('"', end + 2);
                    end = end < 0 ? formula.Length - 1 : end;
                    sb.Append(formula, i, end - i + 1);
                    i = end + 1;
                    continue;
                }
                if (char.IsLetter(ch) || ch == '_' || ch == '\\')
                {
                    int start = i;
                    while (i < formula.Length && (char.IsLetterOrDigit(formula[i]) || formula[i] == '_' || formula[i] == '.' || formula[i] == '\\')) i++;
                    string word = formula.Substring(start, i - start);
                    Table copy = null;
                    if (i < formula.Length && formula[i] == '[')
                        foreach (var kv in tables)
                            if (string.Equals(kv.Key, word, StringComparison.OrdinalIgnoreCase)) { copy = kv.Value; break; }
                    sb.Append(copy != null ? copy.Name : word);
                    continue;
                }
                sb.Append(ch);
                i++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// The rich value (a data type value with fields) in the active cell, or null; <paramref name="table"/> is the table the active
        /// cell is in (or null) and <paramref name="fieldIndex"/> the active cell's column inside it (-1 outside a table).
        /// </summary>
        public IRichValue GetRichValue(out Table table, out int fieldIndex)
        {
            View.GetActiveCell(out int row, out int column);
            table = Tables.Find(row, column);
            fieldIndex = table == null ? -1 : column - table.Location.Column;
            return GetValue(row, column) as IRichValue;
        }
    }
}
