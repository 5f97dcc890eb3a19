namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// The cell ranges a chart (or one of its series) takes its category, series names and data
    /// from, as the sheet shows them while the chart is selected.
    /// </summary>
    public interface IIndicator
    {
        /// <summary>Gets the range of the category labels, or null.</summary>
        SheetCellRange Category { get; }

        /// <summary>Gets the range of the series names, or null.</summary>
        SheetCellRange SeriesName { get; }

        /// <summary>Gets the ranges of the data values.</summary>
        SheetCellRange[] Data { get; }

        /// <summary>Occurs when one of the ranges changes.</summary>
        event IndicatorChangedEventHandler IndicatorChanged;
    }
}
