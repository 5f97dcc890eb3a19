namespace GrapeCity.Spreadsheet
{
    /// <summary>A named look of tables and pivot tables.</summary>
    public interface ITableStyle
    {
        string Name { get; }

        bool IsPivotStyle { get; }

        bool IsTableStyle { get; }

        /// <summary>The parts of the style.</summary>
        ITableStyleElements TableStyleElements { get; }
    }
}
