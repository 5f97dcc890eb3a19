using System;

/// <summary>
/// A filter item that filters the rows from startRow to endRow of a column (-1: all rows).
/// </summary>
internal interface IIntegerFilterB
{
    int[] Filter(int columnIndex, int startRow, int endRow);
}
