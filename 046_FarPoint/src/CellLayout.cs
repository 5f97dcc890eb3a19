using System.Collections.Generic;

/// <summary>
/// The spans laid out in one pane of a view: each entry gives the cells a span covers and the
/// pixel rectangle it is drawn in. Cells are looked up the way CellSpanInfo holds them: its first
/// pair of values (Column, ColumnCount) is the row range the grid passes first, its second pair
/// (Row, RowCount) the column range, and its view values are x, y, width and height.
/// </summary>
internal class CellLayout : List<CellSpanInfo>
{
    /// <summary>
    /// Stands in a cell's span list for "no span": the cell is painted on its own.
    /// </summary>
    internal static readonly CellSpanInfo EmptySpan = new CellSpanInfo(-1, -1, 0, 0, 0, 0, 0, 0);

    /// <summary>The first span that covers the cell, or null.</summary>
    public CellSpanInfo GetSpan(int row, int column)
    {
        for (int i = 0; i < Count; i++)
        {
            CellSpanInfo span = this[i];
            if (span != null && span.ContainsCell(row, column))
                return span;
        }
        return null;
    }

    /// <summary>The first span whose drawn rectangle holds the pixel, or null.</summary>
    public CellSpanInfo GetSpanRange(int x, int y)
    {
        for (int i = 0; i < Count; i++)
        {
            CellSpanInfo span = this[i];
            if (span != null && span.ContainsViewCell(x, y))
                return span;
        }
        return null;
    }

    /// <summary>
    /// Every span that covers the cell, in layout order; a cell no span covers gets a list holding
    /// only <see cref="EmptySpan"/>, so the painters visit it once as a plain cell.
    /// </summary>
    public List<CellSpanInfo> GetSpans(int row, int column)
    {
        List<CellSpanInfo> spans = new List<CellSpanInfo>();
        for (int i = 0; i < Count; i++)
        {
            CellSpanInfo span = this[i];
            if (span != null && span.ContainsCell(row, column))
                spans.Add(span);
        }
        if (spans.Count == 0)
            spans.Add(EmptySpan);
        return spans;
    }
}
