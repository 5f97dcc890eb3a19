/// <summary>
/// Layout values per line, with a label in the same slot.
/// </summary>
internal class LineGroup : ErrorBarHolder
{
	private LayoutMetrics[] lines;
	private PaddedTextElement[] labels;
	public LineGroup(int count)
	{
		lines = new LayoutMetrics[count];
		labels = new PaddedTextElement[count];
	}
	public LayoutMetrics[] Lines
	{
		get
		{
			return lines;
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
