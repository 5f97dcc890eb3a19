/*
 * Reports whether a direct, row or column style exists at a cell, row or column. It also scans a
 * sorted index list forward or backward for non-empty style entries in a row.
 */
using System.Collections.Generic;

internal interface ICellStyleQuery
{
    bool HasCellGotDirectStyle(int row, int column);

    bool HasAnyCellInColumnGotDirectStyle(int column);

    bool HasAnyCellInRowGotDirectStyle(int row);

    bool HasColumnGotColumnStyle(int column);

    bool HasRowGotRowStyle(int row);

    /// <summary>
    /// listIndex is passed by ref, so each call can move the caller's position within sortedList.
    /// </summary>
    int GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> sortedList, ref int listIndex);

    int GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> sortedList, ref int listIndex);
}
