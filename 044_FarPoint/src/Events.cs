/*
 * Keeps a list of cell ranges ordered by row and then by column, and merges them into fewer,
 * larger rectangles. Ranges go in through AddSorted, which places each one at its sorted position,
 * and Consolidate is then called once to join neighbours. SheetLocation holds a model row and
 * column and converts them to view coordinates through its optional sheet.
 */
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal sealed class CellRangeList
{
    private List<CellRange> _ranges;
    public CellRangeList()
    {
        _ranges = new List<CellRange>();
    }

    /// <summary>
    /// An empty list takes the range directly; otherwise it goes where IndexOfRange puts it, so the
    /// list stays ordered by (Row, Column).
    /// </summary>
    public void AddSorted(CellRange range)
    {
        if (_ranges.Count == 0)
        {
            _ranges.Add(range);
        }
        else
        {
            int index = IndexOfRange(range);
            _ranges.Insert(index, range);
        }
    }

    /// <summary>
    /// Returns the index of the first range that starts after the given one, or Count if none does.
    /// A range with the same row and column therefore goes after the existing one. Example: with
    /// starts (0,0), (0,5) and (2,1), adding (0,3) returns 1.
    /// </summary>
    private int IndexOfRange(CellRange range)
    {
        for (int i = 0, size = _ranges.Count; i < size; i++)
        {
            CellRange cellRange = _ranges[i];
            if (cellRange.Row > range.Row || (cellRange.Row == range.Row && cellRange.Column > range.Column))
            {
                return i;
            }
        }
        return _ranges.Count;
    }

    /// <summary>
    /// Changes the held list in place and returns that same list instance. An empty list skips both
    /// passes.
    /// </summary>
    public List<CellRange> Consolidate()
    {
        int i = 0;
        if (_ranges.Count == 1)
        {
            return _ranges;
        }
        // The first pass joins sorted neighbours that share a row span and touch side by side.
        // Example: (row 0, col 0, 1x2) and (row 0, col 2, 1x3) become (row 0, col 0, 1x5). After
        // each merge the scan restarts at 0 so the new range can merge again.
        while (i < _ranges.Count - 1)
        {
            if (_ranges.Count == 1)
            {
                return _ranges;
            }
            CellRange range1 = _ranges[i];
            CellRange range2 = _ranges[i + 1];

            if( range1.Row == range2.Row && range1.RowCount == range2.RowCount && range1.Column + range1.ColumnCount == range2.Column)
            {
                _ranges.Insert( i, new CellRange(range1.Row, range1.Column, range1.RowCount, range1.ColumnCount + range2.ColumnCount));
                _ranges.Remove(range1);
                _ranges.Remove(range2);
                i = 0;
            }
            else
            {
                i++;
            }
        }

        i = 0;

        // The second pass joins ranges that share a column span and touch vertically. It checks
        // every later range, not just the next one, because in row/column order the range below is
        // usually not adjacent in the list.
        for (; i < _ranges.Count; i++)
        {
            if (_ranges.Count == 1)
            {
                return _ranges;
            }
            CellRange range1 = _ranges[i];

            for (int j = i + 1; j < _ranges.Count; j++)
            {
                CellRange range2 = _ranges[j];
                if( range1.Column == range2.Column && range1.ColumnCount == range2.ColumnCount && range1.Row + range1.RowCount == range2.Row ) 
                {
                    CellRange range = new CellRange(range1.Row, range1.Column, range1.RowCount + range2.RowCount, range1.ColumnCount);
                    _ranges.Insert( i, range ); 
                    _ranges.Remove(range1);
                    _ranges.Remove(range2);
                    range1 = range;
                    // Both removals shift the list left, so stepping j back makes the next
                    // iteration look at the element that moved into slot j.
                    j--;
                }
             }
        }

        return _ranges;
    }
}

/// <summary>
/// With no sheet, the view coordinates are the same as the model coordinates.
/// </summary>
internal sealed class SheetLocation
{
    private int _row;
    private int _column;
    private SheetView _sheetView;

    public SheetLocation(int row, int column, SheetView sheetView)
    {
        _row = row;
        _column = column;
        _sheetView = sheetView;
    }

    public int ModelRow
    {
        get { return _row; }
        set { _row = value; }
    }

    public int ModelColumn
    {
        get { return _column; }
        set { _column = value; }
    }

    public int ViewRow
    {
        get 
        {
            if (_sheetView == null)
            {
                return _row;
            }
            return _sheetView.GetViewRowFromModelRow(_row); 
        }
    }

    public int ViewColumn
    {
        get
        {
            if (_sheetView == null)
            {
                return _column;
            }
            return _sheetView.GetViewColumnFromModelColumn(_column); 
        }
    }

    public SheetView Sheet
    {
        get { return _sheetView; }
    }
}
