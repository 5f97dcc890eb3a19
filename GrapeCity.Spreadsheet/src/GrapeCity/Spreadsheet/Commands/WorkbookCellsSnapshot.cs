using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// The cells of every sheet of a workbook, kept before cells are inserted or deleted (they move, and formulas on any sheet
    /// may be rewritten); the sheet changed is kept <c>extra</c> rows and columns beyond its used cells, where cells move to,
    /// together with what moves with its cells (row and column styles, hyperlinks, conditions, sparklines, shapes, tables); and
    /// the formulas of every sheet's conditions.
    /// </summary>
    internal sealed class WorkbookCellsSnapshot
    {
        private readonly List<CellsSnapshot> sheets = new List<CellsSnapshot>();
        private readonly List<Tuple<Worksheet, object>> ruleFormulas = new List<Tuple<Worksheet, object>>();
        private readonly Worksheet changed;
        private readonly object moved;

        public WorkbookCellsSnapshot(Worksheet changed, int extraRows, int extraColumns)
        {
            this.changed = changed;
            moved = changed.SaveShiftState();
            foreach (Worksheet s in changed.Workbook.Worksheets)
            {
                ruleFormulas.Add(Tuple.Create(s, s.SaveRuleFormulas()));
                s.GetUsedBounds(out int lastRow, out int lastColumn);
                if (s == changed)
                {
                    lastRow = Math.Min(s.RowCount - 1, Math.Max(0, lastRow) + extraRows);
                    lastColumn = Math.Min(s.ColumnCount - 1, Math.Max(0, lastColumn) + extraColumns);
                }
                else if (lastRow < 0) continue;
                sheets.Add(new CellsSnapshot(s, new[] { new Reference(0, 0, lastRow, lastColumn) }));
            }
        }

        public void Restore()
        {
            foreach (var s in sheets) s.Restore();
            changed.RestoreShiftState(moved);
            foreach (var r in ruleFormulas) r.Item1.RestoreRuleFormulas(r.Item2);
        }
    }
}
