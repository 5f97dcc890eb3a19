using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The cells of a painted area whose text overflows into their neighbours: each entry is the
/// block of cells the text covers, with the cell the text belongs to (its anchor) and the column
/// limits the overflow was measured against (-1 when it has none). A block is kept once.
/// </summary>
internal class CellIterator
{
    private readonly List<ExtendedCellRange> ranges = new List<ExtendedCellRange>();
    private readonly HashSet<long> keys = new HashSet<long>();

    /// <summary>Adds a block whose text belongs to its own top-left cell.</summary>
    public void AddOverflow(int row, int column, int rowCount, int columnCount)
    {
        AddOverflowRange(row, column, rowCount, columnCount, row, column, -1, -1);
    }

    /// <summary>Adds a block whose text belongs to the anchor cell.</summary>
    public void AddOverflowRange(int row, int column, int rowCount, int columnCount, int anchorRow, int anchorColumn, int leftLimit, int rightLimit)
    {
        long key = ((long)row << 42) ^ ((long)column << 21) ^ ((long)rowCount << 11) ^ columnCount;
        if (keys.Add(key) || !Contains(row, column, rowCount, columnCount))
        {
            ranges.Add(new ExtendedCellRange(row, column, rowCount, columnCount, anchorRow, anchorColumn, leftLimit, rightLimit));
        }
    }

    /// <summary>The blocks that meet the given cells, in the order they were added.</summary>
    public IEnumerator GetEnumerator(int row, int column, int rowCount, int columnCount)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            if (ranges[i].Intersects(row, column, rowCount, columnCount))
            {
                yield return ranges[i];
            }
        }
    }

    private bool Contains(int row, int column, int rowCount, int columnCount)
    {
        foreach (ExtendedCellRange range in ranges)
        {
            if (range.Row == row && range.Column == column && range.RowCount == rowCount && range.ColumnCount == columnCount)
                return true;
        }
        return false;
    }
}
