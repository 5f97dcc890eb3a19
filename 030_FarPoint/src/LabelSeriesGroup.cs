/// <summary>
/// Label segments, points and labels, all with the same length.
/// </summary>
internal class LabelSeriesGroup : LabelGroupBase
{
	private LabelSegment[] segments;
	private IndexedElement[] points;
	private PaddedTextElement[] labels;
	public LabelSeriesGroup(int count)
	{
		segments = new LabelSegment[count];
		points = new IndexedElement[count];
		labels = new PaddedTextElement[count];
	}
	public LabelSegment[] Segments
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
