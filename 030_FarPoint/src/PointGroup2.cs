/// <summary>
/// Fixed-size slots for points and their labels, one per data point.
/// </summary>
internal class PointGroup2 : ChartGroup
{
	private IndexedElement[] points;
	private PaddedTextElement[] labels;
	public PointGroup2(int count)
	{
		points = new IndexedElement[count];
		labels = new PaddedTextElement[count];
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
