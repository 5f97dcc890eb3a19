using System;

/// <summary>
/// A filter item that filters the rows from startRow to endRow of a column (-1: all rows).
/// </summary>
internal interface IIntegerFilterA
{
    /// <summary>
    /// Returns the rows of the range that match; the flag asks the item to also check rows
    /// already filtered out by another column.
    /// </summary>
    int[] Filter(int columnIndex, int startRow, int endRow, bool flag);
}
