/// <summary>
/// Holds the line pieces drawn for one series.
/// </summary>
internal class LineSegmentGroup : SeriesItem
{
	private LineSegment[] lines;
	public LineSegmentGroup(int count)
	{
		lines = new LineSegment[count];
	}
	public LineSegment[] Lines
	{
		get
		{
			return lines;
		}
	}
}
