/// <summary>
/// Holds eight table-state flags as internal fields set by internal code and exposed read-only
/// through public properties. IsPlain is true only when header, totals row, banded rows and filter
/// buttons are all off; the filtered, sorted, grouped and totaled flags don't affect it.
/// </summary>
internal class CellStateFlags
{
    internal bool Filtered;
    internal bool Sorted;
    internal bool Grouped;
    internal bool Totaled;
    internal bool HeaderShown;
    internal bool TotalsShown;
    internal bool BandedRows;
    internal bool FilterButtons;

    public bool IsFiltered { get => Filtered; }

    public bool IsSorted { get => Sorted; }

    public bool IsGrouped { get => Grouped; }

    public bool IsTotaled { get => Totaled; }

    public bool IsHeaderShown { get => HeaderShown; }

    public bool IsTotalsShown { get => TotalsShown; }

    public bool IsBandedRows { get => BandedRows; }

    public bool IsFilterButtons { get => FilterButtons; }

    internal bool IsPlain { get => !HeaderShown && !TotalsShown && !BandedRows && !FilterButtons; }

    public CellStateFlags()
    {
    }
}
