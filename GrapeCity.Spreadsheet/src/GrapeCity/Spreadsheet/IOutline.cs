namespace GrapeCity.Spreadsheet
{
    /// <summary>Where the summary row and column of a sheet's row and column groups sit.</summary>
    public interface IOutline
    {
        SummaryRow SummaryRow { get; set; }

        SummaryColumn SummaryColumn { get; set; }
    }
}
