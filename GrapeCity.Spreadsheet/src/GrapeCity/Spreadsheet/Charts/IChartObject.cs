namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>The frame a chart on a sheet sits in.</summary>
    public interface IChartObject
    {
        string Name { get; }

        IChart Chart { get; }

        /// <summary>True when the chart's frame shows.</summary>
        bool Visible { get; set; }

        /// <summary>Takes the chart (its frame) off the sheet.</summary>
        void Delete();
    }
}
