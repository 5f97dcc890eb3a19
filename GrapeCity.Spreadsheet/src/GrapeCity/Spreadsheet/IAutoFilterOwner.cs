namespace GrapeCity.Spreadsheet
{
    /// <summary>What has an auto filter (a sheet, a table, a pivot field).</summary>
    public interface IAutoFilterOwner
    {
        AutoFilter AutoFilter { get; }
    }
}
