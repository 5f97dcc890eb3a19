namespace GrapeCity.Spreadsheet
{
    /// <summary>The filter of one column of an auto filter.</summary>
    public interface IFilter
    {
        object Criteria1 { get; }

        object Criteria2 { get; }

        bool On { get; }
    }
}
