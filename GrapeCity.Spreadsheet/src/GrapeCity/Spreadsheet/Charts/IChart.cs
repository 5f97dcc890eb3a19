namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>A chart as programs use it.</summary>
    public interface IChart
    {
        string Name { get; }

        /// <summary>Moves the chart to a new chart sheet (named <paramref name="name"/>) or back onto a sheet as an object.</summary>
        void Location(ChartLocation location, string name);
    }
}
