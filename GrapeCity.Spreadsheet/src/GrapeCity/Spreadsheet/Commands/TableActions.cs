namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>The parts of a table's look a <see cref="TableActionsCommand"/> turns on or off.</summary>
    public enum TableActions
    {
        HeaderRowVisibility = 0,
        TotalRowVisibility = 1,
        BandedRowsVisibility = 2,
        BandedColumnsVisibility = 3,
        FirstColumnVisibility = 4,
        LastColumnVisibility = 5,
        FilterButtonVisibility = 6,
    }
}
