/*
 * Lazily enumerates the visible, non-empty cells of one range on a sheet, yielding each as a
 * CellEntry of row, column and value while the caller iterates. The sheet is read only during
 * enumeration, not at construction.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Position and value of one yielded cell.
/// </summary>
internal class CellEntry
{
    public int Row;
    public int Column;
    public object Value;

    public CellEntry(int row, int column, object value)
    {
        Row = row;
        Column = column;
        Value = value;
    }
}

internal class RangeCellEnumerable : IEnumerable<CellEntry>
{
    private CellRange _range;
    private SheetView _sheet;

    public RangeCellEnumerable(CellRange range, SheetView sheet)
    {
        _range = range;
        _sheet = sheet;
    }

    public IEnumerator<CellEntry> GetEnumerator()
    {
        // A null range yields nothing. End indexes are inclusive, so Row 2 with RowCount 3 ends at
        // row 4.
        if (_range != null)
        {
            int rowEnd = _range.Row + _range.RowCount - 1;
            int colEnd = _range.Column + _range.ColumnCount - 1;
            bool hasMappedRange = _sheet.Models.IsAnyColumnViewIndexSet() || _sheet.Models.IsAnyRowViewIndexSet();
            var dataModel = _sheet.DataModel as WorksheetDataModel;
            // Without view-index mapping on rows or columns, and with a WorksheetDataModel, the
            // data model's range enumerator walks the range; otherwise every cell is read through
            // GetValue.
            if (!hasMappedRange && dataModel != null)
            {
                var dataEnumerator = WorksheetDataModel.WorksheetDataModelEnumerator.CreateEnumeratorForRange(dataModel, _range.Row, _range.Column, _range.Row + _range.RowCount - 1, _range.Column + _range.ColumnCount - 1, false);
                while (dataEnumerator.MoveNext())
                {
                    // A row counts as hidden if it is not Visible or has height 0, and its cells
                    // are skipped.
                    var isVisible = _sheet.Rows[dataEnumerator.RowIndex].Visible && _sheet.GetRowHeight(dataEnumerator.RowIndex) != 0;
                    if (!isVisible)
                        continue;
                    var item = dataEnumerator.Current;
                    // Null values and values whose ToString is empty are skipped, so blank cells
                    // never reach the counts or sums.
                    if (item == null || item.ToString().Equals(""))
                    {
                        continue;
                    }
                    yield return new CellEntry(dataEnumerator.RowIndex, dataEnumerator.ColumnIndex, item);
                }
            }
            else
            {
                for (int row = _range.Row; row <= rowEnd; row++)
                {
                    var isVisible = _sheet.Rows[row].Visible && _sheet.GetRowHeight(row) != 0;
                    if (!isVisible)
                        continue;
                    for (int col = _range.Column; col <= colEnd; col++)
                    {
                        var item = _sheet.GetValue(row, col);
                        if (item == null || item.ToString().Equals(""))
                        {
                            continue;
                        }
                        yield return new CellEntry(row, col, item);
                    }
                }
            }
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
