/// <summary>
/// Point and label slots for a scatter series.
/// </summary>
internal class ScatterGroup : ChartGroupBase
{
	private IndexedElement[] points;
	private PaddedTextElement[] labels;
	public ScatterGroup(int count)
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
