/*
 * Declares queries on whether a cell, row or column holds values or formulas, plus scans along a
 * row over a sorted column list.
 */
using System.Collections.Generic;

internal interface ICellContentQuery
{
    bool HasCellGotValue(int nRow, int nCol);
    bool HasAnyCellInColumnGotValue(int nCol);
    bool HasAnyCellInRowGotValue(int nRow);
    bool IsSupportedFindingValueDataUsed();
    bool HasCellGotDirectFormula(int nRow, int nCol);
    bool HasAnyCellInColumnGotDirectFormula(int nCol);
    bool HasAnyCellInRowGotDirectFormula(int nRow);
    bool HasColumnGotColumnFormula(int nCol);
    bool HasRowGotRowFormula(int nRow);
    /// <summary>
    /// nColSortedIndex is passed by ref so the implementation can update the caller's position in
    /// lstColSorted, letting a later call continue from there.
    /// </summary>
    int GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(int nRow, List<int> lstColSorted, ref int nColSortedIndex);
    int GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(int nRow, List<int> lstColSorted, ref int nColSortedIndex);
    int GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(int nRow, List<int> lstColSorted, ref int nColSortedIndex);
    int GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(int nRow, List<int> lstColSorted, ref int nColSortedIndex);
}
