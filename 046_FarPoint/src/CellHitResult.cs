/// <summary>
/// Where a point falls on a table cell: which table edges the cell is on, and whether the point
/// is in the strip that selects the column, the row or the whole table, or on the table's
/// resize handle.
/// </summary>
internal class CellHitResult
{
    public bool IsHeaderRow;
    public bool IsTotalRow;
    public bool IsFirstColumn;
    public bool IsLastColumn;
    public bool InColumnSelectArea;
    public bool InRowSelectArea;
    public bool InTableSelectArea;
    public bool InResizeHandle;

    /// <summary>True when the point is in none of the select strips.</summary>
    public bool IsEmpty
    {
        get { return !this.InColumnSelectArea && !this.InRowSelectArea && !this.InTableSelectArea; }
    }
}
