namespace GrapeCity.Spreadsheet
{
    /// <summary>What has a sort (an auto filter, a table).</summary>
    public interface ISortOwner
    {
        Sort Sort { get; }
    }
}
