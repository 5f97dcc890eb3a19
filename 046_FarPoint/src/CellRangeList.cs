/*
 * Keeps a list of cell ranges ordered by start row, then start column, and merges neighbouring
 * ranges into larger rectangles. AddCellRange places each new range by a linear scan. Consolidate
 * first joins ranges that sit side by side in the same rows, then joins ranges stacked in the same
 * columns. It rewrites this list in place and returns it.
 */
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;

internal class CellRangeList
{
    #region private field

    /// <summary>
    /// AddCellRange keeps this sorted, and Consolidate replaces merged entries inside this same
    /// list.
    /// </summary>
    private List<CellRange> _cellRanges;

    #endregion

    #region constructor

    public CellRangeList()
    {
        this._cellRanges = new List<CellRange>();
    }

    #endregion

    #region public method

    /// <summary>
    /// insert cell range
    /// </summary>
    public void AddCellRange(CellRange cellRange)
    {
        if (_cellRanges.Count == 0)
        {
            _cellRanges.Add(cellRange);
            return;
        }

        int index = GetInsertIndex(cellRange);
        _cellRanges.Insert(index, cellRange);
    }

    /// <summary>
    /// get the index of insert for specified cell range.
    /// </summary>
    private int GetInsertIndex(CellRange cellRange)
    {
        // Returns the first position whose range starts in a later row, or in the same row at a
        // later column, so a range with an equal start goes after the existing ones. For example,
        // starts (0,0) and (2,1) with a new (2,0) give index 1.
        for (int i = 0, count = _cellRanges.Count; i < count; i++)
        {
            CellRange cell = _cellRanges[i];
            if (cell.Row > cellRange.Row || (cell.Row == cellRange.Row && cell.Column > cellRange.Column))
            {
                return i;
            }
        }

        return _cellRanges.Count;
    }

    /// <summary>
    /// combine the cell ranges
    /// </summary>
    public List<CellRange> Consolidate()
    {
        int nIndex = 0;

        if (_cellRanges.Count == 1)
            return _cellRanges;

        while (nIndex < _cellRanges.Count - 1)
        {
            if (_cellRanges.Count == 1)
                return _cellRanges;

            CellRange b = _cellRanges[nIndex];
            CellRange c = _cellRanges[nIndex + 1];
            // Horizontal pass: only list neighbours merge, so (row 1, col 0, 1×2) and (row 1, col
            // 2, 1×3) become (row 1, col 0, 1×5). The scan restarts at 0 because the merged range
            // may now touch its new neighbour.
            if (b.Row == c.Row && b.RowCount == c.RowCount && (b.Column + b.ColumnCount == c.Column))
            {
                _cellRanges.Insert(nIndex, new CellRange(b.Row, b.Column, b.RowCount, b.ColumnCount + c.ColumnCount));
                _cellRanges.Remove(b);
                _cellRanges.Remove(c);
                nIndex = 0;
                continue;
            }

            nIndex++;
        }

        nIndex = 0;
        for (; nIndex < _cellRanges.Count; nIndex++)
        {
            if (_cellRanges.Count == 1) return _cellRanges;

            CellRange a = _cellRanges[nIndex];
            for (int sIndex = nIndex + 1; sIndex < _cellRanges.Count; sIndex++)
            {
                CellRange b = _cellRanges[sIndex];
                // Vertical pass: any later range with the same columns that starts on the row just
                // below a joins it. sIndex steps back so the loop looks at that position again,
                // which now holds the entry that followed b.
                if (a.Column == b.Column && a.ColumnCount == b.ColumnCount && (a.Row + a.RowCount == b.Row))
                {
                    CellRange c = new CellRange(a.Row, a.Column, a.RowCount + b.RowCount, a.ColumnCount);
                    _cellRanges.Insert(nIndex, c);
                    _cellRanges.Remove(a);
                    _cellRanges.Remove(b);
                    a = c;
                    sIndex--;
                }
            }
        }

        return _cellRanges;
    }

    #endregion
}
