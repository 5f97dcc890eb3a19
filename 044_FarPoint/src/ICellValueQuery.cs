/*
 * Mirrors the style query contract for values and formulas. It has boolean checks at cell, row and
 * column level, and separate checks for row formulas and column formulas. It also has next and
 * previous scans over a sorted index list within a row, for values and for formulas.
 */
using System.Collections.Generic;

internal interface ICellValueQuery
{
    bool HasCellGotValue(int row, int column);

    bool HasAnyCellInColumnGotValue(int column);

    bool HasAnyCellInRowGotValue(int row);

    bool IsSupportedFindingValueDataUsed();

    bool HasCellGotDirectFormula(int row, int column);

    bool HasAnyCellInColumnGotDirectFormula(int column);

    bool HasAnyCellInRowGotDirectFormula(int row);

    bool HasColumnGotColumnFormula(int column);

    bool HasRowGotRowFormula(int row);

    /// <summary>
    /// Each scan method takes listIndex by ref, which lets the implementation update the caller's
    /// position in sortedList from one call to the next.
    /// </summary>
    int GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(int row, List<int> sortedList, ref int listIndex);

    int GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, List<int> sortedList, ref int listIndex);

    int GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(int row, List<int> sortedList, ref int listIndex);

    int GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, List<int> sortedList, ref int listIndex);
}
