using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// The sort state of the columns that were copied, put on the clipboard beside the copied cells,
/// so that pasting the columns elsewhere can move their sort indicators with them.
/// </summary>
[Serializable]
internal class ColumnSortClipInfo
{
    private readonly EnhancedSortSettings sortState;
    private readonly CellRange copiedRange;

    public ColumnSortClipInfo(EnhancedSortSettings sortState, CellRange copiedRange)
    {
        this.sortState = sortState;
        this.copiedRange = copiedRange;
    }

    /// <summary>
    /// The sort settings of the sheet when the cells were copied.
    /// </summary>
    public EnhancedSortSettings SortState
    {
        get { return sortState; }
    }

    /// <summary>
    /// The cells that were copied.
    /// </summary>
    public CellRange CopiedRange
    {
        get { return copiedRange; }
    }
}
