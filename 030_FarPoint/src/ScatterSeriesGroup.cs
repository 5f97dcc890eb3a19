/// <summary>
/// Segments, points and labels, all with the same length.
/// </summary>
internal class ScatterSeriesGroup : ChartGroupBase
{
	private ScatterSegment[] segments;
	private IndexedElement[] points;
	private PaddedTextElement[] labels;
	public ScatterSeriesGroup(int count)
	{
		segments = new ScatterSegment[count];
		points = new IndexedElement[count];
		labels = new PaddedTextElement[count];
	}
	public ScatterSegment[] Segments
	{
		get
		{
			return segments;
		}
	}
	public IndexedElement[] Points
	{
		get
		{
			return points;
		}
	}
	public PaddedTextElement[] Labels
	{
		get
		{
			return labels;
		}
	}
}
