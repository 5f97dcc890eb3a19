namespace GrapeCity.Spreadsheet
{
    /// <summary>The filters of an auto filter, one per column.</summary>
    public interface IFilters
    {
        int Count { get; }

        IFilter this[int index] { get; }
    }
}
