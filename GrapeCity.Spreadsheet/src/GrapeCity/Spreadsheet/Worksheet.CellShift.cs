using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    public partial class Worksheet
    {
        /// <summary>
        /// Inserts or deletes the cells of <paramref name="block"/>, moving the cells below it up or down (<paramref name="vertical"/>)
        /// or those right of it left or right, within the block's columns or rows only; formulas of the workbook that name moved
        /// cells follow them, references to deleted cells become #REF!.
        /// </summary>
        internal void ShiftCells(Reference block, bool vertical, bool delete)
        {
            int index = vertical ? block.Row : block.Column;
            int count = vertical ? block.RowCount : block.ColumnCount;
            int bandStart = vertical ? block.Column : block.Row, bandEnd = vertical ? block.Column2 : block.Row2;
            if (count <= 0) return;
            foreach (Worksheet s in Workbook.Worksheets)
                s.AdjustFormulas(this, vertical, index, count, delete, bandStart, bandEnd);
            var moved = new Dictionary<long, CellData>();
            foreach (var kv in cells)
            {
                int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                int b = vertical ? c : r, p = vertical ? r : c;
                if (b >= bandStart && b <= bandEnd)
                {
                    if (delete)
                    {
                        if (p >= index && p < index + count) continue;
                        if (p >= index + count) p -= count;
                    }
                    else if (p >= index)
                        p += count;
                    if (p >= (vertical ? RowCount : ColumnCount)) continue;
                }
                moved[vertical ? Key(p, c) : Key(r, p)] = kv.Value;
            }
            cells.Clear();
            foreach (var kv in moved) cells[kv.Key] = kv.Value;
            Workbook.Invalidate();
            Changed();
        }
    }
}
