namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Represents the method that handles the SeriesExpanded event of a chart.
    /// </summary>
    public delegate void ExpandSeriesEventHandler(object sender, ExpandSeriesEventArgs e);
}
