/// <summary>
/// Marks the series that lay out their own data over the whole plot area (box and whisker,
/// funnel, histogram, waterfall, treemap, sunburst); a plot area holding one takes no other
/// kind of series.
/// </summary>
internal interface IChartDataHost
{
}
