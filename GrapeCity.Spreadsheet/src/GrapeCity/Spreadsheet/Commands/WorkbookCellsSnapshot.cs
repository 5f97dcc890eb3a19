using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// The cells of every sheet of a workbook, kept before cells are inserted or deleted (they move, and formulas on any sheet
    /// may be rewritten); the sheet changed is kept <c>extra</c> rows and columns beyond its used cells, where cells move to.
    /// </summary>
    internal sealed class WorkbookCellsSnapshot
    {
        private readonly List<CellsSnapshot> sheets = new List<CellsSnapshot>();

        public WorkbookCellsSnapshot(Worksheet changed, int extraRows, int extraColumns)
        {
            foreach (Worksheet s in changed.Workbook.Worksheets)
            {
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
        }
    }
}
