namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>The frame a chart on a sheet sits in.</summary>
    public interface IChartObject
    {
        string Name { get; }

        IChart Chart { get; }
    }
}
