/// <summary>
/// Bars, points and labels for one series. All three arrays have the same length.
/// </summary>
internal class BarGroup : ChartGroup
{
	private BarSeriesItem[] bars;
	private IndexedElement[] points;
	private PaddedTextElement[] labels;
	public BarGroup(int count)
	{
		bars = new BarSeriesItem[count];
		points = new IndexedElement[count];
		labels = new PaddedTextElement[count];
	}
	public BarSeriesItem[] Bars
	{
		get
		{
			return bars;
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
