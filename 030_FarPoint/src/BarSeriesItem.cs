/// <summary>
/// Holds the bar pieces for one data point or series.
/// </summary>
internal class BarSeriesItem : SeriesItem
{
	private BarSegment[] segments;
	public BarSeriesItem(int count)
	{
		segments = new BarSegment[count];
	}
	public BarSegment[] Segments
	{
		get
		{
			return segments;
		}
	}
}
